/*
 * Builds Android alert dialogs on a form's m_form for confirmations and status errors, with
 * captions and messages looked up through GetRes. Three confirmation dialogs share one shape,
 * differ at most in icon, and run the given action on Yes, while No only closes. The status-closed
 * pair lists the missing mandatory fields. The not-allowed variant also asks for text and passes
 * it to its callback on Yes. Each call returns right after showing; actions run later, when a
 * button is tapped.
 */
using System;
using PermissionLibrary;
using Android.Media;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Java.IO;
using Android;
using Android.Telephony;
using Android.Content;
using Java.Util;
using Android.Graphics;
using Android.Provider;
using Android.Net;
using Android.Webkit;
using Java.Interop;

namespace GUILayer
{
    public class PIExtraMessageBox : object
    {
        /// <summary>
        /// Yes invokes action; No does nothing beyond the default dismissal.
        /// </summary>
        public static void ShowWarningMessage(PIForm parent, string title, string text, Action action)
        {
            Android.App.AlertDialog LocalAlert = new Android.App.AlertDialog.Builder(parent.m_form).SetMessage(text).SetTitle(title).SetIcon(PIResourceExternal.GetIdForResource("question")).SetPositiveButton(GetRes("Msg_Yes"), (sender, args) =>
            {
                action();
            }).SetNegativeButton(GetRes("Msg_No"), (sender, args) =>
            {

            }).Create();

            LocalAlert.Show();
            // Disposing right after Show only drops the managed wrapper; the Java dialog stays
            // displayed by its window.
            LocalAlert.Dispose();
        }

        /// <summary>
        /// Same flow as ShowWarningMessage, with the warning icon.
        /// </summary>
        public static void RemoveOrderMessage(PIForm parent, string title, string text, Action action)
        {
            Android.App.AlertDialog LocalAlert = new Android.App.AlertDialog.Builder(parent.m_form).SetMessage(text).SetTitle(title).SetIcon(PIResourceExternal.GetIdForResource("warning")).SetPositiveButton(GetRes("Msg_Yes"), (sender, args) =>
            {
                action();
            }).SetNegativeButton(GetRes("Msg_No"), (sender, args) =>
            {

            }).Create();

            LocalAlert.Show();
            LocalAlert.Dispose();
        }

        public static void RejectOrderMessage(PIForm parent, string title, string text, Action action)
        {
            Android.App.AlertDialog LocalAlert = new Android.App.AlertDialog.Builder(parent.m_form).SetMessage(text).SetTitle(title).SetIcon(PIResourceExternal.GetIdForResource("question")).SetPositiveButton(GetRes("Msg_Yes"), (sender, args) =>
            {
                action();
            }).SetNegativeButton(GetRes("Msg_No"), (sender, args) =>
            {

            }).Create();

            LocalAlert.Show();
            LocalAlert.Dispose();
        }

        /// <summary>
        /// Informational only: a single OK button and no callback. mandatoryFields is appended
        /// as-is to the localized error text, so any separators or line breaks must come from the
        /// caller.
        /// </summary>
        public static void StatusClosedAllowedMessage(PIForm parent , string mandatoryFields)
        {
            Android.App.AlertDialog LocalAlert = new Android.App.AlertDialog.Builder(parent.m_form).SetMessage(GetRes("OrderWorkStatusErrorMsg") + mandatoryFields).SetTitle(GetRes("OrderWorkStatusError")).SetIcon(PIResourceExternal.GetIdForResource("warning")).SetPositiveButton(GetRes("Msg_Ok"), (sender, args) =>
                   {

                   }).Create();

            LocalAlert.Show();
            LocalAlert.Dispose();
        }

        public static void StatusClosedNotAllowedMessage(PIForm parent , Action<string> action, string mandatoryFields)
        {
            Android.App.AlertDialog alert = null;

            // An empty mandatoryFields string shows no dialog at all, so action is never called in
            // that case.
            if(mandatoryFields != "")
            {
                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(parent.m_form);
                builder = builder.SetMessage(GetRes("OrderWorkStatusErrorMsg") + mandatoryFields + "\n" + GetRes("OrderWorkStatus_CloseOrderStatus"));
                builder = builder.SetTitle(GetRes("OrderWorkStatusError"));
                builder = builder.SetIcon(PIResourceExternal.GetIdForResource("warning"));

                EditText editText = null;
                editText = new EditText(parent.m_form);
                editText.Id = 9000;

                // alert is captured by the lambda and only assigned after Create. This holds
                // because the field can only be edited once the dialog is shown. Typing enables
                // Yes, and clearing the text disables it again.
                editText.TextChanged += (sender2, ec) => {
                    if (editText.Text != "")
                    {
                        alert.GetButton((int)DialogButtonType.Positive).Enabled = true;
                    }
                    else
                    {
                        alert.GetButton((int)DialogButtonType.Positive).Enabled = false;
                    }
                };

                builder.SetView(editText);
                // Reads the field at click time, so the callback gets whatever the user typed
                // last.
                Func<string> getText = () =>
                {
                    return editText != null ? editText.Text : null;
                };

                builder = builder.SetPositiveButton(GetRes("Msg_Yes"), (sender, args) =>
                {
                    // Yes hands the entered text to the callback, then disposes the managed dialog
                    // wrapper.
                    action(getText());
                    alert.Dispose();
                });

                builder = builder.SetNegativeButton(GetRes("Msg_No"), (sender, args) =>
                {
                    alert.Dispose();
                });

                alert = builder.Create();
                alert.Show();

                // Must follow Show, because AlertDialog.GetButton returns the button only once the
                // dialog has been shown. Starting disabled forces a non-empty entry before Yes can
                // be tapped.
                alert.GetButton((int)DialogButtonType.Positive).Enabled = false; ;
            }
        }

        /// <summary>
        /// Creates a new PIResourceStrings on every call and returns the string it resolves for the
        /// key.
        /// </summary>
        public static String GetRes(String res)
        {
            PIResourceStrings Provider = new PIResourceStrings();
            return Provider.GetStringResource(res);
        }
    }
}
