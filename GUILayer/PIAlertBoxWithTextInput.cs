/*
 * Shows a non-cancelable Android dialog with an icon, an uppercased title and message, a text
 * field and a row of buttons chosen from flags. ShowWithContext and Show build the same dialog,
 * one from a Context and the other from a PIForm's m_form. Each call re-inflates the layout,
 * replaces the shared txtReason field and creates a new alertDialog. A text-changed handler
 * enables one tagged button only while the field is non-empty and copies the text into pStatus. An
 * optional bool in advancedParams keeps the soft keyboard visible once the field gains focus.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System.Collections.Generic;
using Android.Views.InputMethods;

namespace GUILayer
{
    public class PIAlertBoxWithTextInput : PIAlertBoxBase
    {
        /// <summary>
        /// Points to the most recently constructed instance; each constructor call overwrites it.
        /// </summary>
        public static PIAlertBoxWithTextInput m_cInstance;
        /// <summary>
        /// Set from advancedParams in each Show call. A call whose list has no bool keeps the value
        /// from the previous call.
        /// </summary>
        private bool bShowKeyboard = false;
        /// <summary>
        /// Holds the text field of the dialog shown last. Each Show call replaces it, and
        /// getSelectedVal reads whichever field is current.
        /// </summary>
        private EditText txtReason;

        public PIAlertBoxWithTextInput()
		{			
			m_cInstance = this;
		}
		public override void Close()
		{
			base.Close();
		}

        public Action SetAction;

        /// <summary>
        /// Holds the field text as of the last edit that left the field non-empty; an edit that
        /// empties the field does not reset it.
        /// </summary>
        public string pStatus { get; set; }
        /// <summary>
        /// Returns the current field text, or an empty string when no field was found or the field
        /// is empty, so the result is never null.
        /// </summary>
        public string getSelectedVal()
        {
            if (txtReason != null && (!string.IsNullOrEmpty(txtReason.Text)))
            {
                return txtReason.Text;
            }
            return "";

        }

        /// <summary>
        /// Builds and shows the dialog, using form directly as the Context. visibleButton is the
        /// tag of the button that typing enables, and -1 turns that behaviour off.
        /// </summary>
        public override void ShowWithContext(
		    Context form, 
		    string sTitle,
		    string sText, 
		    EAlertBoxButtons eButtons,
		    EDialogIcons dialogIcon,
		    Action<AlertBoxBaseEventArgs> ButtonPressed = null,
            int visibleButton = -1,
            EAdvancedControls controls = EAdvancedControls.None,
            List<object> advancedParams = null
			)
            {
            if (advancedParams != null)
            {
                // Only bool entries are read, and the last one wins when there are several: {true,
                // false} leaves the keyboard option off.
                foreach(object oJ in advancedParams)
                {
                    if(oJ is bool)
                    {
                        bShowKeyboard = (bool)oJ;
                    }
                }
            }
            
			 var alert = form;
            var inflater = (LayoutInflater)alert.GetSystemService(Context.LayoutInflaterService);

            View layout = inflater.Inflate(PIResources.GetLayoutResource("dialog_textinput"), null);
			layout.SetPadding(0,0,0,0);
			// A fresh dialog is stored in the inherited alertDialog on every call, so that field
			// always refers to the dialog shown last.
			alertDialog = new CustomAlertDialog(alert);
			alertDialog.SetCancelable(false);
         
			ImageView cIconImage = layout.FindViewById<ImageView>(PIResources.GetIdResource("iconImage"));
			// Invisible rather than Gone, so the icon keeps its space in the layout.
			if (dialogIcon == EDialogIcons.None)
			{
				cIconImage.Visibility = ViewStates.Invisible;
			}
			else
			{
				cIconImage.Visibility = ViewStates.Visible;
				cIconImage.SetBackgroundResource(GetResourceForDialogIcon(dialogIcon));
			}

			LinearLayout btnLayout = layout.FindViewById<LinearLayout>(PIResources.GetIdResource("btnLayoutView"));
			// ToUpperInvariant makes the displayed text independent of the device culture. A null
			// sTitle or sText throws here.
			layout.FindViewById<TextView>(PIResources.GetIdResource("txtTitle")).Text = sTitle.ToUpperInvariant();
			layout.FindViewById<TextView>(PIResources.GetIdResource("txtText")).Text = sText.ToUpperInvariant();

		    LinearLayout textBoxLayout = layout.FindViewById<LinearLayout>(PIResources.GetIdResource("btnTextFieldView"));

		    // txtReason is looked up inside btnTextFieldView, so that container must exist in the
		    // layout or this line throws.
		    txtReason = textBoxLayout.FindViewById<EditText>(PIResources.GetIdResource("txtReason"));
			if (txtReason != null)
			{
				txtReason.TextChanged += (sender2, ec) =>
				{
					// The check runs on every edit. With visibleButton 2, typing a character
					// enables the view tagged 2, and deleting back to empty disables it again. The
					// tagged view must be an ImageButton, and a missing one is ignored.
					if (visibleButton > -1)
					{
						var button = (ImageButton)layout.FindViewWithTag(visibleButton);
                        if (button != null)
						{
                            if (txtReason.Text != "") {
                                pStatus = getSelectedVal();
								button.Enabled = true;
							} else {
								button.Enabled = false;
							}
						}
					}
				};
			}
			// getText is invoked while the buttons are built, so each button receives the field
			// text as it is at that moment, not what the user types later. Later input is read
			// through getSelectedVal or pStatus.
			Func<string> getText = () =>
			{
				if (txtReason != null)
				{
                    return txtReason.Text;
				}
				return null;
			};

            // nButton is the position passed to AddButton. It counts from 0 in the order the
            // buttons are added.
            int nButton = 0;
			// Special ignores every other flag and adds Accept, Decline and Cancel as positions 0,
			// 1 and 2.
			if(eButtons.HasFlag(EAlertBoxButtons.Special))
			{
				AddButton(btnLayout, ButtonPressed, EAlertBoxButtons.Accept, nButton, getText());
				nButton++;

				AddButton(btnLayout, ButtonPressed, EAlertBoxButtons.Decline, nButton, getText());
				nButton++;

				AddButton(btnLayout, ButtonPressed, EAlertBoxButtons.Cancel, nButton, getText());
				nButton++;
			}
			else
			{
				// Otherwise the flags are tested in a fixed order. Yes|Cancel gives Yes position 0
				// and Cancel position 1, however the flags were combined.
				if(eButtons.HasFlag(EAlertBoxButtons.Ok))
				{
					AddButton(btnLayout, ButtonPressed, EAlertBoxButtons.Ok, nButton, getText());
					nButton++;
				}
				if(eButtons.HasFlag(EAlertBoxButtons.Yes))
				{
					AddButton(btnLayout, ButtonPressed, EAlertBoxButtons.Yes, nButton, getText());
					nButton++;
				}
				if(eButtons.HasFlag(EAlertBoxButtons.No))
				{
					AddButton(btnLayout, ButtonPressed, EAlertBoxButtons.No, nButton, getText());
					nButton++;
				}
				if(eButtons.HasFlag(EAlertBoxButtons.Cancel))
				{
					AddButton(btnLayout, ButtonPressed, EAlertBoxButtons.Cancel, nButton, getText());
					nButton++;
				}
				if(eButtons.HasFlag(EAlertBoxButtons.Accept))
				{
                    AddButton(btnLayout, ButtonPressed, EAlertBoxButtons.Accept, nButton, getText());
					nButton++;
				}
				if(eButtons.HasFlag(EAlertBoxButtons.OrderCancel))
				{
					AddButton(btnLayout, ButtonPressed, EAlertBoxButtons.OrderCancel, nButton, getText());
					nButton++;
				}
				if(eButtons.HasFlag(EAlertBoxButtons.Decline))
				{
					AddButton(btnLayout, ButtonPressed, EAlertBoxButtons.Decline, nButton, getText());
					nButton++;
				}
				if(eButtons.HasFlag(EAlertBoxButtons.AcceptOrderCancel))
				{
					AddButton(btnLayout, ButtonPressed, EAlertBoxButtons.AcceptOrderCancel, nButton, getText());
					nButton++;
				}
			    if (eButtons.HasFlag(EAlertBoxButtons.ResSentOrder))
			    {
			        AddButton(btnLayout, ButtonPressed, EAlertBoxButtons.ResSentOrder,nButton, getText());
			        nButton++;
			    }
			}

            // With the option set, the soft keyboard is forced visible whenever the field gains
            // focus. This needs txtReason to have been found.
            if (bShowKeyboard)
            {

                txtReason.FocusChange += (sender3, e3) =>
                {
                    if (e3.HasFocus)
                    {
                        alertDialog.Window.SetSoftInputMode(SoftInput.StateAlwaysVisible);
                    }
                };
            }

            // Handlers and buttons are wired before the view is set and the dialog is shown.
            alertDialog.SetView (layout);
			alertDialog.Show ();
		}

        /// <summary>
        /// Builds the same dialog as ShowWithContext, but takes the Context from form.m_form.
        /// </summary>
        public override void Show(
		    PIForm form,
		    string sTitle,
		    string sText,
		    EAlertBoxButtons eButtons,
		    EDialogIcons dialogIcon,
		    Action< AlertBoxBaseEventArgs > ButtonPressed = null,
            int visibleButton = -1,
            EAdvancedControls controls = EAdvancedControls.None,
            List<object> advancedParams = null
			)
		{
            if (advancedParams != null)
            {
                foreach (object oJ in advancedParams)
                {
                    if (oJ is bool)
                    {
                        bShowKeyboard = (bool)oJ;
                    }
                }
            }
            var alert = form.m_form;
            var inflater = (LayoutInflater)alert.GetSystemService(Context.LayoutInflaterService);

			View layout = inflater.Inflate(PIResources.GetLayoutResource("dialog_textinput"),null);
			layout.SetPadding(0,0,0,0);
			alertDialog = new CustomAlertDialog(alert);
			alertDialog.SetCancelable(false);
			ImageView cIconImage = layout.FindViewById<ImageView>(PIResources.GetIdResource("iconImage"));
			if (dialogIcon == EDialogIcons.None)
			{
				cIconImage.Visibility = ViewStates.Invisible;
			}
			else
			{
				cIconImage.Visibility = ViewStates.Visible;
				cIconImage.SetBackgroundResource(GetResourceForDialogIcon(dialogIcon));
			}
			LinearLayout btnLayout = layout.FindViewById<LinearLayout>(PIResources.GetIdResource("btnLayoutView"));
			layout.FindViewById<TextView>(PIResources.GetIdResource("txtTitle")).Text = sTitle.ToUpperInvariant();
			layout.FindViewById<TextView>(PIResources.GetIdResource("txtText")).Text = sText.ToUpperInvariant();
			LinearLayout textBoxLayout = layout.FindViewById<LinearLayout>(PIResources.GetIdResource("btnTextFieldView"));

		    txtReason = textBoxLayout.FindViewById<EditText>(PIResources.GetIdResource("txtReason"));
			if (txtReason != null)
			{
				txtReason.TextChanged += (sender2, ec) =>
				{
					if (visibleButton > -1)
					{
						var button = (ImageButton)layout.FindViewWithTag(visibleButton);
                        if (button != null)
						{
							if (txtReason.Text != "") {
                                pStatus = getSelectedVal();
								button.Enabled = true;
							} else {
								button.Enabled = false;
							}
						}
					}
				};
			}
			Func<string> getText = () =>
			{
				if (txtReason != null)
				{
    				return txtReason.Text;
				}
				return null;
			};

            int nButton = 0;
            if(eButtons.HasFlag(EAlertBoxButtons.Special))
			{
				AddButton(btnLayout, ButtonPressed, EAlertBoxButtons.Accept, nButton, getText());
				nButton++;

				AddButton(btnLayout, ButtonPressed, EAlertBoxButtons.Decline, nButton, getText());
				nButton++;

				AddButton(btnLayout, ButtonPressed, EAlertBoxButtons.Cancel, nButton, getText());
				nButton++;
			}
			else
			{
				if(eButtons.HasFlag(EAlertBoxButtons.Ok))
				{
					AddButton(btnLayout, ButtonPressed, EAlertBoxButtons.Ok, nButton, getText());
					nButton++;
				}
				if(eButtons.HasFlag(EAlertBoxButtons.Yes))
				{
					AddButton(btnLayout, ButtonPressed, EAlertBoxButtons.Yes, nButton, getText());
					nButton++;
				}
				if(eButtons.HasFlag(EAlertBoxButtons.No))
				{
					AddButton(btnLayout, ButtonPressed, EAlertBoxButtons.No, nButton, getText());
					nButton++;
				}
				if(eButtons.HasFlag(EAlertBoxButtons.Cancel))
				{
					AddButton(btnLayout, ButtonPressed, EAlertBoxButtons.Cancel, nButton, getText());
					nButton++;
				}
				if(eButtons.HasFlag(EAlertBoxButtons.Accept))
				{
                    AddButton(btnLayout, ButtonPressed, EAlertBoxButtons.Accept, nButton, getText());
					nButton++;
				}
				if(eButtons.HasFlag(EAlertBoxButtons.OrderCancel))
				{
					AddButton(btnLayout, ButtonPressed, EAlertBoxButtons.OrderCancel, nButton, getText());
					nButton++;
				}
				if(eButtons.HasFlag(EAlertBoxButtons.Decline))
				{
					AddButton(btnLayout, ButtonPressed, EAlertBoxButtons.Decline, nButton, getText());
					nButton++;
				}
				if(eButtons.HasFlag(EAlertBoxButtons.AcceptOrderCancel))
				{
					AddButton(btnLayout, ButtonPressed, EAlertBoxButtons.AcceptOrderCancel, nButton, getText());
					nButton++;
				}
                if (eButtons.HasFlag(EAlertBoxButtons.ResSentOrder))
                {
                    AddButton(btnLayout, ButtonPressed, EAlertBoxButtons.ResSentOrder, nButton, getText());
                    nButton++;
                }
			}

            if (bShowKeyboard)
            {
                txtReason.FocusChange += (sender3, e3) =>
                {
                    if (e3.HasFocus)
                    {
                        alertDialog.Window.SetSoftInputMode(SoftInput.StateAlwaysVisible);
                    }
                };
            }

            alertDialog.SetView (layout);
			alertDialog.Show ();
		}

        /// <summary>
        /// Returns the SetAction delegate as last assigned, or null if it was never set.
        /// </summary>
        public Action getAction()
        {
            return SetAction;
        }
    }
}
