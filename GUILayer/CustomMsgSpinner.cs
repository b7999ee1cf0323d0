/*
 * Replaces the spinner's built-in dropdown with an alert dialog that holds a list and an accept
 * button, built from the customspinner layout. Each tap runs PerformClick, which builds and shows
 * a new dialog around the spinner's own adapter, wrapped in DropDownMsgAdapter. Tapping a list
 * item calls back into OnItemClick, which selects that position and dismisses the dialog. The
 * accept button's listener has to be set through setBtnAcceptClickListener before the tap, because
 * it is attached only while the dialog is being built.
 */
using System;
using Android.Content;
using Android.Widget;
using Android.Util;
using Android.Views;
using Android.App;
using Android.Runtime;

namespace GUILayer
{
    public class CustomMsgSpinner : Spinner, AdapterView.IOnItemClickListener
    {
        /// <summary>
        /// The dialog currently shown, or null; OnItemClick dismisses and clears it, while Close
        /// only dismisses it and keeps the reference.
        /// </summary>
        AlertDialog _PopUp = null;
        View.IOnClickListener btnAcceptClickListener = null;

        public CustomMsgSpinner(Context context) : base(context) { }

        public CustomMsgSpinner(Context context, IAttributeSet attrs) : base (context, attrs) { }

        public CustomMsgSpinner(Context context, SpinnerMode mode) : base(context, mode) { }

        public CustomMsgSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public CustomMsgSpinner(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        public CustomMsgSpinner(Context context, IAttributeSet attrs, int defStyle, SpinnerMode mode) : base(context, attrs, defStyle, mode) { }

        public void setBtnAcceptClickListener(View.IOnClickListener listener)
        {
            btnAcceptClickListener = listener;
        }

        public void Close()
        {
            if (_PopUp != null)
            {
                _PopUp.Dismiss();
            }
        }

        public override bool PerformClick()
        {
            var context = Context;
            var builder = new AlertDialog.Builder(context);
            var lvRootView = LayoutInflater.From(Context).Inflate(PIResources.GetLayoutResource("customspinner"), null);
            var list = (ListView)lvRootView.FindViewById(PIResources.GetIdResource("list"));

            // The wrapped adapter is the spinner's own, so the list in the dialog shows the same
            // items the spinner holds.
            list.Adapter = new DropDownMsgAdapter(Adapter);
            list.OnItemClickListener = this;

            var btnAccept = (ImageButton)lvRootView.FindViewById(PIResources.GetIdResource("btnAccept"));
            // The listener stored now is the one attached; if it is changed after the dialog
            // opens, the open dialog keeps the old one.
            btnAccept.SetOnClickListener(btnAcceptClickListener);

            if (Prompt != null)
                builder.SetTitle(Prompt);

            // Base PerformClick is never called, so the stock spinner popup does not appear; only
            // this dialog does.
            _PopUp = builder.SetView(lvRootView).Create();
            _PopUp.Show();
            return true;
        }

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            // Positions match the spinner's adapter because the dialog's list wraps that adapter.
            SetSelection(position);

            if (_PopUp != null)
            {
                _PopUp.Dismiss();
                _PopUp = null;
            }
        }
    }
}
