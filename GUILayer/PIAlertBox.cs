/*
 * Builds and shows one modal alert dialog at a time from the "customdialog" layout and keeps it in
 * a static field so that Close can dismiss it later. Each Show overload inflates the layout, sets
 * or hides the icon, upper-cases the title and text, and adds one image button per requested flag
 * through AddButton before showing the dialog. A button click passes an AlertBoxEventArgs with the
 * button type to the caller's callback, or closes the dialog when no callback was given. The
 * Context overload always replaces the stored dialog, while the PIForm overload does nothing if
 * the stored dialog is still showing.
 */
using System;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace GUILayer
{
	public  class PIAlertBox
	{
		/// <summary>
		/// None hides the icon with Invisible, which keeps its space in the layout.
		/// GetResourceForDialogIcon maps Info and Warning to the same drawable.
		/// </summary>
		public enum EDialogIcons
		{
			None,
			Info,
			Warning,
			Question
		}

        /// <summary>
        /// Each button is a bit of its own, so HasFlag matches only the buttons that were passed.
        /// </summary>
        [Flags]
        public enum EAlertBoxButtons
        {
            Ok = 1,
            Cancel = 2,
            Yes = 4,
            Accept = 16,
            Decline = 32,
            OrderCancel = 64,
            /// <summary>
            /// The order in which the values are declared has no effect; the left-to-right order of
            /// the buttons comes from the order of the checks in Show.
            /// </summary>
            No = 8,
            AcceptOrderCancel = 128,
            ResSentOrder = 256,
            /// <summary>
            /// Show treats Special as a preset: when it is set, every other flag is ignored and
            /// Accept, Decline and Cancel are added in that order, so Ok|Special (513) shows no Ok
            /// button.
            /// </summary>
            Special = 512
		}

		/// <summary>
		/// Shared by all calls: each Show that builds a dialog overwrites this field, so Close
		/// reaches only the most recently built dialog.
		/// </summary>
		static CustomAlertDialog alertDialog;

		/// <summary>
		/// Creates one image button for btnType, styles it by type, wires its click and appends it
		/// to btnLayoutView. The order of calls therefore sets the order of the buttons on screen.
		/// </summary>
		static void AddButton(LinearLayout btnLayoutView, Action<AlertBoxEventArgs> ButtonPressed,EAlertBoxButtons btnType)
		{
			ImageButton btnDynamic = new ImageButton(btnLayoutView.Context);
			// Only Cancel/No, Ok/Yes/Accept and Decline get a background and image here.
			// OrderCancel, AcceptOrderCancel and ResSentOrder keep the default ImageButton look.
			if (btnType == EAlertBoxButtons.Cancel || btnType == EAlertBoxButtons.No)
			{
                btnDynamic.SetBackgroundResource(PIResources.GetDrawableResource("back_button_red"));
                btnDynamic.SetImageResource (PIResources.GetDrawableResource("bms_btnexit"));
			}
			else if (btnType == EAlertBoxButtons.Ok || btnType == EAlertBoxButtons.Yes || btnType == EAlertBoxButtons.Accept)
			{
                btnDynamic.SetBackgroundResource(PIResources.GetDrawableResource("back_button_green"));
                btnDynamic.SetImageResource (PIResources.GetDrawableResource("bms_btnaccept"));
			}
			else if (btnType == EAlertBoxButtons.Decline)
			{
                btnDynamic.SetBackgroundResource(PIResources.GetDrawableResource("back_button_white"));
                btnDynamic.SetImageResource(PIResources.GetDrawableResource("mt_order_decline"));
			}

			// btnType is captured by the lambda, so each button reports its own type even though
			// every button shares the same callback.
			btnDynamic.Click += (object obj, EventArgs args) =>
			{ 
				// When a callback is given, the dialog stays open after the click and the callback
				// must call Close itself to dismiss it.
				if(ButtonPressed != null)
				{ 
					ButtonPressed(new AlertBoxEventArgs(btnType));
				}
				else
				{
					Close();
				}
			};
			// MatchParent combined with Weight 1 makes all buttons share the row width equally, so
			// three buttons each get a third.
			LinearLayout.LayoutParams btnLayParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			btnLayParams.Weight = 1;
			btnLayParams.Gravity = GravityFlags.Bottom;
			btnDynamic.LayoutParameters = btnLayParams;
			btnLayoutView.AddView(btnDynamic, btnLayParams);

		}

        /// <summary>
        /// The Context overload: it builds and shows a new dialog on every call.
        /// </summary>
        public static void Show(Context cont, string sTitle, string sText, EAlertBoxButtons eButtons, EDialogIcons dialogIcon, Action<AlertBoxEventArgs> ButtonPressed = null,int visibleButton = -1)
		{
            Context context = cont;

			View layout = ((LayoutInflater) context.GetSystemService("layout_inflater")).Inflate(PIResources.GetLayoutResource("customdialog"),
				null);
			layout.SetPadding(0,0,0,0);
			// Replaces the stored dialog without checking whether an earlier one is still showing,
			// unlike the PIForm overload.
			alertDialog = new CustomAlertDialog(context);
			// The dialog cannot be cancelled with the back key, so it closes only through a button
			// or Close.
			alertDialog.SetCancelable(false);
			ImageView ivIconImage = layout.FindViewById<ImageView>(PIResources.GetIdResource("iconImage"));
			if (dialogIcon == EDialogIcons.None)
			{
				ivIconImage.Visibility = ViewStates.Invisible;
			}
			else
			{
				ivIconImage.Visibility = ViewStates.Visible;
				ivIconImage.SetBackgroundResource(GetResourceForDialogIcon(dialogIcon)); 
			}
            LinearLayout btnLayoutView = layout.FindViewById<LinearLayout>(PIResources.GetIdResource("btnLayoutView"));

			TextView tvDlgTitle = layout.FindViewById<TextView>(PIResources.GetIdResource("txtTitle"));
			// ToUpperInvariant throws on null, so sTitle and sText must not be null. The invariant
			// culture keeps the upper-casing independent of the device locale.
			tvDlgTitle.Text = sTitle.ToUpperInvariant();
			TextView tvDlgText = layout.FindViewById<TextView>(PIResources.GetIdResource("txtText"));
			tvDlgText.Text = sText.ToUpperInvariant();

			if (eButtons.HasFlag(EAlertBoxButtons.Special))
            {
                AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.Accept);
                AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.Decline);
                AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.Cancel);
            }
            else
            {
                // Checks run in this fixed order, which sets the left-to-right order of the
                // buttons.
                if (eButtons.HasFlag(EAlertBoxButtons.Ok))
                {
                    AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.Ok);
                }
                if (eButtons.HasFlag(EAlertBoxButtons.Yes))
                {
                    AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.Yes);
                }
                if (eButtons.HasFlag(EAlertBoxButtons.No))
                {
                    AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.No);
                }
                if (eButtons.HasFlag(EAlertBoxButtons.Cancel))
                {
                    AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.Cancel);
                }
                if (eButtons.HasFlag(EAlertBoxButtons.Accept))
                {
                    AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.Accept);
                }
                if (eButtons.HasFlag(EAlertBoxButtons.OrderCancel))
                {
                    AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.OrderCancel);
                }
                if (eButtons.HasFlag(EAlertBoxButtons.Decline))
                {
                    AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.Decline);
                }
                if (eButtons.HasFlag(EAlertBoxButtons.AcceptOrderCancel))
                {
                    AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.AcceptOrderCancel);
                }
                if (eButtons.HasFlag(EAlertBoxButtons.ResSentOrder))
                {
                    AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.ResSentOrder);
                }
            }
            

            alertDialog.SetView(layout);
            alertDialog.Show();
		}

        /// <summary>
        /// Takes its context from form.m_form. If the stored dialog exists and is still showing,
        /// nothing is built or shown, so a second alert is dropped rather than stacked and the
        /// layout inflated above is discarded.
        /// </summary>
        public static void Show(PIForm form, string sTitle, string sText, EAlertBoxButtons eButtons, EDialogIcons dialogIcon, Action<AlertBoxEventArgs> ButtonPressed = null, int visibleButton = -1)
        {
            Context context = form.m_form;
            View layout = ((LayoutInflater)context.GetSystemService("layout_inflater")).Inflate(PIResources.GetLayoutResource("customdialog"),
                null);
            layout.SetPadding(0, 0, 0, 0);
            if (alertDialog == null || alertDialog.isShowing() == false)
            {
                alertDialog = new CustomAlertDialog(context);
                alertDialog.SetCancelable(false);
                ImageView ivIconImage = layout.FindViewById<ImageView>(PIResources.GetIdResource("iconImage"));
                if (dialogIcon == EDialogIcons.None)
                {
                    ivIconImage.Visibility = ViewStates.Invisible;
                }
                else
                {
                    ivIconImage.Visibility = ViewStates.Visible;
                    ivIconImage.SetBackgroundResource(GetResourceForDialogIcon(dialogIcon));
                }
                LinearLayout btnLayoutView = layout.FindViewById<LinearLayout>(PIResources.GetIdResource("btnLayoutView"));

                TextView tvDlgTitle = layout.FindViewById<TextView>(PIResources.GetIdResource("txtTitle"));
                tvDlgTitle.Text = sTitle.ToUpperInvariant();
                TextView tvDlgText = layout.FindViewById<TextView>(PIResources.GetIdResource("txtText"));
                tvDlgText.Text = sText.ToUpperInvariant();

                if (eButtons.HasFlag(EAlertBoxButtons.Special))
                {
                    AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.Accept);
                    AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.Decline);
                    AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.Cancel);
                }
                else
                {
                    if (eButtons.HasFlag(EAlertBoxButtons.Ok))
                    {
                        AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.Ok);
                    }
                    if (eButtons.HasFlag(EAlertBoxButtons.Yes))
                    {
                        AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.Yes);
                    }
                    if (eButtons.HasFlag(EAlertBoxButtons.No))
                    {
                        AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.No);
                    }
                    if (eButtons.HasFlag(EAlertBoxButtons.Cancel))
                    {
                        AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.Cancel);
                    }
                    if (eButtons.HasFlag(EAlertBoxButtons.Accept))
                    {
                        AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.Accept);
                    }
                    if (eButtons.HasFlag(EAlertBoxButtons.OrderCancel))
                    {
                        AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.OrderCancel);
                    }
                    if (eButtons.HasFlag(EAlertBoxButtons.Decline))
                    {
                        AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.Decline);
                    }
                    if (eButtons.HasFlag(EAlertBoxButtons.AcceptOrderCancel))
                    {
                        AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.AcceptOrderCancel);
                    }
                    if (eButtons.HasFlag(EAlertBoxButtons.ResSentOrder))
                    {
                        AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.ResSentOrder);
                    }
                }

                alertDialog.SetView(layout);
                alertDialog.Show();
            }
		}

		/// <summary>
		/// Returns -1 for None. Show never calls it with None because it hides the icon instead.
		/// </summary>
		static int GetResourceForDialogIcon(EDialogIcons dialogIcon)
		{
			if (dialogIcon == EDialogIcons.Info ||
			    dialogIcon == EDialogIcons.Warning)
			{
			    return PIResources.GetDrawableResource("ausrufezeichen");
			}
			else if (dialogIcon == EDialogIcons.Question)
			{
			    return PIResources.GetDrawableResource("fragezeichen");
			}
			else
			{
				return - 1;
			}
		}

		/// <summary>
		/// Does nothing if no dialog was ever built. The field keeps the dismissed dialog, so later
		/// calls dismiss the same dialog again.
		/// </summary>
		public static void Close()
		{
			if (alertDialog != null)
			{
				try
				{
					// pbShowing is cleared before Dismiss, so the flag is reset even when Dismiss
					// throws and the catch swallows the exception.
					alertDialog.pbShowing = false;
					alertDialog.Dismiss();
				}
				catch (Exception)
				{
				}
			}
		}
	}

    /// <summary>
    /// Buttons created by AddButton set only peButton, so psText stays null and iStatusCode stays
    /// -1 from the constructor defaults. The constructor is internal, so only code in this assembly
    /// can create these arguments.
    /// </summary>
    public class AlertBoxEventArgs : EventArgs
    {
        public PIAlertBox.EAlertBoxButtons peButton { get; set; }
        
        public string psText { get; set; }
        
        public int iStatusCode { get; set; }
        
        internal AlertBoxEventArgs(PIAlertBox.EAlertBoxButtons eButton, string sText = null, int statusCode = -1)
        {
            this.peButton = eButton;
            this.psText = sText;
            this.iStatusCode = statusCode;
        }
    }


}
