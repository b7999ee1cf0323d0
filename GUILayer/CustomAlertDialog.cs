/*
 * Wraps a platform dialog in the app's "Dialog" style and records in pbShowing whether Show or
 * Dismiss was last called through this class, which isShowing then reports to callers inside the
 * assembly.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;

namespace GUILayer
{
    public class CustomAlertDialog : Dialog
    {
        #region Properties

        public bool pbShowing { get; set; }

        #endregion

        #region Constructor

        public CustomAlertDialog(Context context)
            : base(context, PIResources.GetStyleResource("Dialog"))
        {
            pbShowing = false;
        }

        #endregion

        #region public Methods

        public void SetView(View view)
        {
            // AddContentView adds to any content already set, so each call stacks another
            // full-size view rather than replacing the earlier one.
            AddContentView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        public override void Show()
        {
            pbShowing = true;
            base.Show();
        }

        public override void Dismiss()
        {
            pbShowing = false;
            base.Dismiss();
        }

        internal bool isShowing()
        {
            return pbShowing;
        }
        #endregion
    }
}
