/*
 * Shows a non-cancellable dialog with an optional icon, a title, a message, a masked text field
 * and a row of buttons picked from EAlertBoxButtons flags. Show reads a keyboard flag from
 * advancedParams and wires the field so that typing enables the button tagged visibleButton and
 * copies the text into pStatus. It then passes each button the field's text through AddButton. The
 * field is kept in txtReason, which getSelectedVal and GetTextInput read after Show has run; Close
 * dismisses the inherited dialog through the base class.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace GUILayer
{
    public class PIAlertBoxWithPasswordTextInput : PIAlertBoxBase
    {
        /// <summary>
        /// Holds the instance built last; every constructor call replaces it.
        /// </summary>
        public static PIAlertBoxWithPasswordTextInput m_cInstance;

        /// <summary>
        /// Updated from the text field while the user types, but only when a button is tagged with
        /// visibleButton; clearing the field leaves the last non-empty text here.
        /// </summary>
        public string pStatus { get; set; }

        public string pPassword;

        public Action SetAction;

        /// <summary>
        /// Set from advancedParams in Show, and kept across calls on the same instance when a later
        /// call passes no bool.
        /// </summary>
        private bool bShowKeyboard;

        private EditText txtReason;

        /// <summary>
        /// Constructor
        /// </summary>
        public PIAlertBoxWithPasswordTextInput()
        {
            m_cInstance = this;

        }

        /// <summary>
        /// Closes alertbox
        /// </summary>
        public override void Close()
        {
            base.Close();
        }

        /// <summary>
        /// Get the user selected value
        /// </summary>
        /// <returns></returns>
        public string getSelectedVal()
        {
            // Returns an empty string, never null, when Show has not run yet or the field is
            // empty.
            if (txtReason != null && !string.IsNullOrEmpty(txtReason.Text))
            {
                return txtReason.Text;
            }
            else
            {
                return "";
            }
        }

        public override void ShowWithContext(Context form, string sTitle, string sText, EAlertBoxButtons eButtons,
            EDialogIcons dialogIcon, Action<AlertBoxBaseEventArgs> ButtonPressed = null, int visibleButton = -1, EAdvancedControls controls = EAdvancedControls.None,
            List<object> advancedParams = null)
        {

        }
        
        /// <summary>
        /// Rendering the screen
        /// </summary>
        /// <param name="form"></param>
        /// <param name="sTitle"></param>
        /// <param name="sText"></param>
        /// <param name="eButtons"></param>
        /// <param name="dialogIcon"></param>
        public override void Show(PIForm form, string sTitle, string sText, EAlertBoxButtons eButtons,
            EDialogIcons dialogIcon, Action<AlertBoxBaseEventArgs> ButtonPressed = null, int visibleButton = -1, EAdvancedControls controls = EAdvancedControls.None,
            List<object> advancedParams = null)
        {
            // advancedParams may be null. The last bool in it decides whether the soft keyboard is
            // forced open when the field gains focus.
            if (advancedParams != null)
            {
                foreach (var options in advancedParams)
                {
                    if (options is bool)
                    {
                        bShowKeyboard = (bool)options;
                    }
                }
            }

            Context context = form.m_form;
            LayoutInflater inflater = (LayoutInflater)context
                                            .GetSystemService(Context.LayoutInflaterService);
            View layout = inflater.Inflate(PIResources.GetLayoutResource("dialog_textinput"), null);

            layout.SetPadding(0, 0, 0, 0);
            alertDialog = new CustomAlertDialog(context);
            alertDialog.SetCancelable(false);
            //setting image for dialog
            ImageView okImg = layout.FindViewById<ImageView>(PIResources.GetIdResource("iconImage"));

            // Invisible hides the icon but still reserves its space in the layout.
            if (dialogIcon == EDialogIcons.None)
            {
                okImg.Visibility = ViewStates.Invisible;
            }
            else
            {
                okImg.Visibility = ViewStates.Visible;
                okImg.SetBackgroundResource(PIAlertBoxBase.GetResourceForDialogIcon(dialogIcon));
            }

            LinearLayout buttonView = layout.FindViewById<LinearLayout>(PIResources.GetIdResource("btnLayoutView"));
            

            //setting dialog title
            TextView titleView = layout.FindViewById<TextView>(PIResources.GetIdResource("txtTitle"));
            titleView.Text = sTitle.ToUpperInvariant();


            TextView alertLabel = layout.FindViewById<TextView>(PIResources.GetIdResource("txtText"));
            alertLabel.Text = sText.ToUpperInvariant();

            LinearLayout txtLayout = layout.FindViewById<LinearLayout>(PIResources.GetIdResource("btnTextFieldView"));
            txtReason = txtLayout.FindViewById<EditText>(PIResources.GetIdResource("txtReason"));
            // PasswordTransformationMethod masks the typed characters on screen; the text read
            // back from the field stays unmasked.
            txtReason.TransformationMethod = Android.Text.Method.PasswordTransformationMethod.Instance;
            if (txtReason != null)
            {
                txtReason.TextChanged += (sender2, ec) =>
                {
                    // A visibleButton of -1, the default, turns this off, so no button depends on
                    // the field's content.
                    if (visibleButton > -1)
                    {
                        // Looks up, inside this dialog's layout, the view whose tag equals
                        // visibleButton; if that view is not an ImageButton, nothing changes.
                        ImageButton btn = layout.FindViewWithTag(visibleButton) as ImageButton;
                        if (btn != null)
                        {
                            if (txtReason.Text != "")
                            {
                                pStatus = getSelectedVal();
                                btn.Enabled = true;
                            }
                            else
                            {
                                btn.Enabled = false;
                            }
                        }
                    }
                };
            }

            // valueFunc is invoked at each AddButton call below, so each button gets the field's
            // text as it stands while the dialog is being built.
            Func<string> valueFunc = () =>
            {
                if (txtReason != null)
                {
                    return txtReason.Text;
                }
                return null;
            };
            int count = 0;

            // With Special set, exactly Accept, Decline and Cancel are added, in that order with
            // indices 0, 1 and 2, and all other flags are ignored.
            if (eButtons.HasFlag(EAlertBoxButtons.Special))
            {
                //Adding middle button
                AddButton(buttonView, ButtonPressed, EAlertBoxButtons.Accept, count++, valueFunc());
                //Adding LEFT button
                AddButton(buttonView, ButtonPressed, EAlertBoxButtons.Decline, count++, valueFunc());
                //Adding Right Button
                AddButton(buttonView, ButtonPressed, EAlertBoxButtons.Cancel, count++, valueFunc());
            }
            else
            {
                // Without Special, buttons are added in the order of these checks, each taking the
                // next index from count; Yes and No alone give Yes 0 and No 1.
                if (eButtons.HasFlag(EAlertBoxButtons.Ok))
                {
                    //Adding LEFT button
                    AddButton(buttonView, ButtonPressed, EAlertBoxButtons.Ok, count++, valueFunc());
                }
                if (eButtons.HasFlag(EAlertBoxButtons.Yes))
                {
                    //Adding LEFT button
                    AddButton(buttonView, ButtonPressed, EAlertBoxButtons.Yes, count++, valueFunc());
                }
                if (eButtons.HasFlag(EAlertBoxButtons.No))
                {
                    //Adding LEFT button
                    AddButton(buttonView, ButtonPressed, EAlertBoxButtons.No, count++, valueFunc());
                }
                if (eButtons.HasFlag(EAlertBoxButtons.Cancel))
                {
                    AddButton(buttonView, ButtonPressed, EAlertBoxButtons.Cancel, count++, valueFunc());
                }
                if (eButtons.HasFlag(EAlertBoxButtons.Accept))
                {
                    //Adding left button
                    AddButton(buttonView, ButtonPressed, EAlertBoxButtons.Accept, count++, valueFunc());
                }
                if (eButtons.HasFlag(EAlertBoxButtons.OrderCancel))
                {
                    AddButton(buttonView, ButtonPressed, EAlertBoxButtons.OrderCancel, count++, valueFunc());
                }
                if (eButtons.HasFlag(EAlertBoxButtons.Decline))
                {
                    AddButton(buttonView, ButtonPressed, EAlertBoxButtons.Decline, count++, valueFunc());
                }
                if (eButtons.HasFlag(EAlertBoxButtons.AcceptOrderCancel))
                {
                    AddButton(buttonView, ButtonPressed, EAlertBoxButtons.AcceptOrderCancel, count++, valueFunc());
                }
                if (eButtons.HasFlag(EAlertBoxButtons.ResSentOrder))
                {
                    AddButton(buttonView, ButtonPressed, EAlertBoxButtons.ResSentOrder, count++, valueFunc());
                }
            }

            // Only when the flag is set: each time the field gains focus, the dialog window is
            // told to keep the soft keyboard visible.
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

            //Showing alert dialog
            alertDialog.SetView(layout);
            alertDialog.Show();
        }

        /// <summary>
        /// Returns the raw field text; unlike getSelectedVal, it needs Show to have run first,
        /// since txtReason is null before that.
        /// </summary>
        public string GetTextInput()
        {
            return this.txtReason.Text;
        }
        public Action getAction()
        {
            return this.SetAction;
        }
    }
}
