/*
 * Wraps an Android EditText as a PILabel subclass, adding HTML text, a hint, input-type and length
 * limits, and text-change callbacks. The keyboard helpers work either through the
 * InputMethodManager of a given activity or of ELActivity.pLastCreatedForm, or by setting that
 * activity window's soft-input mode, so they can act on a different activity from the one holding
 * this box. MyTextWatcher forwards each finished text change to a plain Action.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views.Animations;
using Android.Views.InputMethods;
using Android.Graphics;
using Java.Util;
using Java.IO;
using Android.Util;


namespace GUILayer
{
    public class PITextBox : PILabel
    {
        /// <summary>
        /// Null when the wrapped view is a TextView that is not an EditText, which FromView permits
        /// for PITextBox. In that case the members below that use it throw.
        /// </summary>
        EditText pTextBox => pView as EditText;


        private PITextBox(PIForm parent, View v)
            : base(parent, v)
        {

        }
        public EditText pEditText
        {
            get
            {
                {
                    return pTextBox;
                }
            }
        }




        public void ClearFocus()
        {
            pTextBox.ClearFocus();
        }


        /// <summary>
        /// The setter parses HTML into styled text. The getter returns the plain Text, so setting
        /// "&lt;b&gt;Hi&lt;/b&gt;" reads back "Hi".
        /// </summary>
        public string pHtmlText
        {
            get
            {
                {
                    return pTextBox.Text;
                }
            }
            set
            {
                pTextBox.TextFormatted = (Java.Lang.ICharSequence)Android.Text.Html.FromHtml(value);
            }
        }

        /// <summary>
        /// Sets StateAlwaysHidden on the last created activity's window. This replaces the window's
        /// whole soft-input mode, including any Adjust value set by SetPanMode or SetSpecialMode.
        /// </summary>
        public void HideKeyboard()
        {
            ELActivity.pLastCreatedForm.Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
        }

        // hide shown Keyboard
        public void HideSpecialKeyboard(ELActivity activity)
        {
            {
                var imm = activity.GetSystemService(Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
                // ToggleSoftInput flips the current state, so it hides the keyboard only if it is
                // shown; otherwise it shows it.
                imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, 0);
            }
        }


        // hide shown Keyboard
        public void CloseKeyboard()
        {
            {
                var imm = ELActivity.pLastCreatedForm.GetSystemService(Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
                // Also a toggle, so calling this while no keyboard is shown brings one up.
                imm.ToggleSoftInput(0, 0);
            }
        }

        // show Keyboard
        public void ShowSpecialKeyboard(ELActivity activity)
        {
            // Focus is requested first because the input method serves only the focused view;
            // ShowSoftInput then targets that view.
            if (activity != null && pView != null)
            {
                pView.RequestFocus();
                var imm = activity.GetSystemService(Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
                imm.ShowSoftInput(pView, Android.Views.InputMethods.ShowFlags.Forced);
                //Auf diese weise wird der Keyboard als OnScreen Keyboard angezeigt
                imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);
            }
        }


        // show ActiveKeyboard
        public void ShowKeyboard(ELActivity activity)
        {
            {
                var imm = activity.GetSystemService(Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
                // Asks the given activity's input method to show the keyboard for this EditText,
                // forced.
                imm.ShowSoftInput(pTextBox, Android.Views.InputMethods.ShowFlags.Forced);
            }
        }


        // show ActiveKeyboard
        public void ShowKeyboard()
        {
            {
                var imm = ELActivity.pLastCreatedForm.GetSystemService(Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
                // Same as the overload above, but uses the last created activity instead of one
                // passed in.
                imm.ShowSoftInput(pTextBox, Android.Views.InputMethods.ShowFlags.Forced);
            }
        }



        public void SetPanMode()
        {
            {
                // AdjustPan moves the window to keep the focused field visible. Setting it
                // replaces the whole mode, so an earlier StateAlwaysHidden is dropped.
                ELActivity.pLastCreatedForm.Window.SetSoftInputMode(SoftInput.AdjustPan);
            }
        }


        public void SetSpecialMode()
        {
            {
                // AdjustResize shrinks the window's content to make room for the keyboard. It also
                // replaces any mode set before.
                ELActivity.pLastCreatedForm.Window.SetSoftInputMode(SoftInput.AdjustResize);
            }
        }


        public void DisableKeyboard()
        {
            ELActivity.pLastCreatedForm.Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
        }

        public void SetNumericMode()
        {
            {
                // These are input classes, not flags: ClassNumber (2) OR ClassPhone (3) gives 3,
                // which equals ClassPhone, so the field gets the phone keypad.
                pTextBox.InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.ClassPhone;
            }
        }


        /// <summary>
        /// Write-only. Each assignment also sets the hint colour to gray.
        /// </summary>
        public string pHint
        {
            set
            {
                {
                    pTextBox.Hint = value;
                    pTextBox.SetHintTextColor(Android.Graphics.Color.Gray);
                }
            }
        }

        public void SelectAll()
        {
            pTextBox.SelectAll();
        }

        public void SetSelectFocus(bool value)
        {
            pTextBox.SetSelectAllOnFocus(value);
        }


        public void SetOnTextChangedListener(Action onTextChangedAction)
        {
            // Adds a new watcher on each call and keeps the earlier ones, so calling this twice
            // runs both actions on every change.
            pTextBox.AddTextChangedListener(new MyTextWatcher(onTextChangedAction));
        }


        public void SetMaxChar(int maxLength)
        {
            // Replaces all existing input filters with this single length filter. With maxLength
            // 10, input beyond 10 characters is rejected.
            pTextBox.SetFilters(new Android.Text.IInputFilter[] { new Android.Text.InputFilterLengthFilter(maxLength) });
        }


    }

    /// <summary>
    /// Forwards only AfterTextChanged. The action takes no arguments, so the callback has to read
    /// the new text from the box itself.
    /// </summary>
    class MyTextWatcher : Java.Lang.Object, Android.Text.ITextWatcher
    {
        Action m_onTextChangedAction;

        public MyTextWatcher(Action onTextChangendAction)
        {
            m_onTextChangedAction = onTextChangendAction;
        }

        public void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after)
        {
            //Want it but don't do anything
        }

        public void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count)
        {
            //Don't need it
        }

        public void AfterTextChanged(IEditable s)
        {
            m_onTextChangedAction();
        }
    }
}
