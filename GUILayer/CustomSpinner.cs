/*
 * Replaces the spinner's built-in dropdown with an AlertDialog holding a list from the
 * "customspinner" layout and an accept button. PerformClick builds and shows a new dialog on each
 * click and keeps it in mDialog. Tapping a list row selects that position and dismisses the
 * dialog, and Close dismisses it from outside.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace GUILayer
{
    public class CustomSpinner : Spinner , AdapterView.IOnItemClickListener
    {
        private AlertDialog mDialog;
        private IOnClickListener btnAcceptClickListener;

        public CustomSpinner(Context context, Android.Util.IAttributeSet attrs)
            : base(context, attrs)
        {
        }


        /// <summary>
        /// Must be set before the spinner is clicked, since PerformClick hands the stored listener
        /// to the accept button when it builds the dialog.
        /// </summary>
        public void setBtnAcceptClickListener(IOnClickListener listener)
        {
            btnAcceptClickListener = listener;
        }

        public void Close()
        {
            if (mDialog != null)
                mDialog.Dismiss();
        }

        public override bool PerformClick()
        {
            var passSpinner = Context;

            View view = LayoutInflater.From(Context).Inflate(PIResources.GetLayoutResource("customspinner"), null);
            ListView listView = (ListView)view.FindViewById(PIResources.GetIdResource("list"));
            listView.Adapter = new DropDownAdapter(Adapter);
            listView.OnItemClickListener = this;

            // Accept Listener
            ImageButton btnAccept = view.FindViewById<ImageButton>(PIResources.GetIdResource("btnAccept"));
            btnAccept.SetOnClickListener(btnAcceptClickListener);

            AlertDialog.Builder builder = new AlertDialog.Builder(passSpinner);

            if (Prompt != null)
            {
                builder.SetTitle(Prompt);
            }

            mDialog = builder.SetView(view).Create();
            mDialog.Show();

            // Returning true reports the click as handled without opening the base spinner's own
            // popup.
            return true;
        }

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            SetSelection(position);
            if (mDialog != null)
            {
                mDialog.Dismiss();
                mDialog = null;
            }
        }
    }
}
