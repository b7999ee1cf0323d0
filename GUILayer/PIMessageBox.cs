using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Views;
using Android.Widget;

namespace GUILayer
{
    /// <summary>
    /// Button set of a PIMessageBox; MessageEventArgs.peButton carries the single button pressed.
    /// </summary>
    [Flags]
    public enum EMessageBoxButtons
    {
        Ok = 1,
        Yes = 2,
        No = 4,
        YesNo = Yes | No
    }

    /// <summary>
    /// The message box behind PIForm.MessageBox and its variants: a dialog of the form's activity
    /// with optional text field, status choice, radio choice or web page. Any button closes it and
    /// then reports itself to ButtonPressed with the typed text and the chosen status code.
    /// </summary>
    public class PIMessageBox
    {
        private AlertDialog m_Dialog;
        private Activity m_Activity;

        public void Close()
        {
            m_Activity.RunOnUiThread(() => m_Dialog.Dismiss());
        }

        internal static PIMessageBox Build(PIForm form, string sTitle, string sText, EMessageBoxButtons eButtons, string sIconName, View content, Func<EMessageBoxButtons, MessageEventArgs> result, Action<MessageEventArgs> ButtonPressed)
        {
            PIMessageBox box = new PIMessageBox { m_Activity = form.GetMForm() };
            AlertDialog.Builder builder = new AlertDialog.Builder(box.m_Activity).SetTitle(sTitle).SetCancelable(false);
            if (sText != null)
                builder.SetMessage(sText);
            if (!string.IsNullOrEmpty(sIconName))
                builder.SetIcon(PIResourceExternal.GetIdForResource(sIconName));
            if (content != null)
                builder.SetView(content);
            Action<EMessageBoxButtons> pressed = eButton => ButtonPressed?.Invoke(result != null ? result(eButton) : new MessageEventArgs(eButton));
            if (eButtons.HasFlag(EMessageBoxButtons.Ok))
                builder.SetPositiveButton(form.GetRes("Msg_Ok"), (s, e) => pressed(EMessageBoxButtons.Ok));
            else if (eButtons.HasFlag(EMessageBoxButtons.Yes))
                builder.SetPositiveButton(form.GetRes("Msg_Yes"), (s, e) => pressed(EMessageBoxButtons.Yes));
            if (eButtons.HasFlag(EMessageBoxButtons.No))
                builder.SetNegativeButton(form.GetRes("Msg_No"), (s, e) => pressed(EMessageBoxButtons.No));
            box.m_Dialog = builder.Create();
            box.m_Dialog.Show();
            return box;
        }

        /// <summary>
        /// With bWithTextInput a text field is shown (focused when bOpenKeyboard); with bCheckInput
        /// an empty text is not reported. lStatus or statusDict (code to text) add a status choice
        /// whose code comes back as psStatusCode. visibleButton is not used by this box.
        /// </summary>
        public static PIMessageBox Show(PIForm form, string sTitle, string sText, EMessageBoxButtons eButtons, string sIconName, Action<MessageEventArgs> ButtonPressed,
            bool bWithTextInput, bool bCheckInput, List<string> lStatus, int visibleButton, Dictionary<string, string> statusDict, bool bOpenKeyboard)
        {
            Activity context = form.GetMForm();
            LinearLayout content = new LinearLayout(context) { Orientation = Orientation.Vertical };
            EditText txtInput = null;
            Spinner cmbStatus = null;
            List<KeyValuePair<string, string>> xlStatus = statusDict != null ? statusDict.ToList() : lStatus?.Select(s => new KeyValuePair<string, string>(s, s)).ToList();
            if (xlStatus != null)
            {
                cmbStatus = new Spinner(context);
                cmbStatus.Adapter = new ArrayAdapter<string>(context, Android.Resource.Layout.SimpleSpinnerItem, xlStatus.Select(s => s.Value).ToList());
                content.AddView(cmbStatus);
            }
            if (bWithTextInput)
            {
                txtInput = new EditText(context);
                content.AddView(txtInput);
                if (bOpenKeyboard)
                    txtInput.RequestFocus();
            }
            Action<MessageEventArgs> reported = ButtonPressed;
            if (bCheckInput && txtInput != null && ButtonPressed != null)
                reported = args => { if (!string.IsNullOrEmpty(args.psText)) ButtonPressed(args); };
            return Build(form, sTitle, sText, eButtons, sIconName, content.ChildCount > 0 ? content : null,
                eButton => new MessageEventArgs(eButton, txtInput?.Text, cmbStatus != null && cmbStatus.SelectedItemPosition >= 0 ? xlStatus[cmbStatus.SelectedItemPosition].Key : "-1"), reported);
        }

        public static void ShowMessageBoxWithWebView(PIForm form, string sTitle, string sUrl, EMessageBoxButtons eButtons, string sIconName, Action<MessageEventArgs> ButtonPressed)
        {
            Android.Webkit.WebView webView = new Android.Webkit.WebView(form.GetMForm());
            webView.LoadUrl(sUrl);
            Build(form, sTitle, null, eButtons, sIconName, webView, null, ButtonPressed);
        }

        /// <summary>
        /// The checked radio entry comes back as psText.
        /// </summary>
        public static void ShowWithRadio(PIForm form, string sTitle, string sText, EMessageBoxButtons eButtons, string sIconName, Action<MessageEventArgs> ButtonPressed, List<string> radio)
        {
            RadioGroup group = new RadioGroup(form.GetMForm());
            foreach (string sEntry in radio ?? new List<string>())
                group.AddView(new RadioButton(form.GetMForm()) { Text = sEntry });
            Build(form, sTitle, sText, eButtons, sIconName, group,
                eButton => new MessageEventArgs(eButton, (group.FindViewById(group.CheckedRadioButtonId) as RadioButton)?.Text), ButtonPressed);
        }

        /// <summary>
        /// One line per entry (the value is shown); a tap closes the box and reports the key.
        /// </summary>
        public static void ShowOptions(PIForm form, string sTitle, Dictionary<string, string> dicItems, Action<string> OptionSelected)
        {
            LinearLayout content = new LinearLayout(form.GetMForm()) { Orientation = Orientation.Vertical };
            PIMessageBox box = Build(form, sTitle, null, 0, null, content, null, null);
            foreach (KeyValuePair<string, string> item in dicItems)
            {
                TextView option = new TextView(form.GetMForm()) { Text = item.Value };
                option.Click += (s, e) => { box.Close(); OptionSelected(item.Key); };
                content.AddView(option);
            }
        }

        /// <summary>
        /// Shows the message while the thread runs; when it has ended the box closes and
        /// finishAction runs on the UI thread.
        /// </summary>
        public static void ShowProgressDialog(PIForm form, string sMessage, Action finishAction, Thread delegaterThread)
        {
            PIMessageBox box = Build(form, "", sMessage, 0, null, new ProgressBar(form.GetMForm()), null, null);
            new Thread(() =>
            {
                delegaterThread.Start();
                delegaterThread.Join();
                box.m_Activity.RunOnUiThread(() =>
                {
                    box.m_Dialog.Dismiss();
                    finishAction?.Invoke();
                });
            }).Start();
        }
    }

    /// <summary>
    /// A modal "please wait" box shown while the given thread starts the next form; the next
    /// form closes it when it is shown.
    /// </summary>
    public static class PIWaitingBox
    {
        private static PIMessageBox m_Box;

        public static void Show(PIForm form, Thread thread)
        {
            m_Box = PIMessageBox.Build(form, "", null, 0, null, new Android.Widget.ProgressBar(form.GetMForm()), null, null);
            thread.Start();
        }

        public static void Close()
        {
            m_Box?.Close();
            m_Box = null;
        }
    }
}
