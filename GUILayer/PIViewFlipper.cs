using System;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

namespace GUILayer
{
    /// <summary>
    /// Wrapper of a ViewFlipper: pages are its children, shown by id or in turn. The height at
    /// wrapping time is the default height the menu goes back to.
    /// </summary>
    public class PIViewFlipper : PIControl
    {
        private readonly int m_i4DefaultHeight;

        private ViewFlipper pViewFlipper => pView as ViewFlipper;

        private PIViewFlipper(PIForm parent, View view) : base(parent, view)
        {
            m_i4DefaultHeight = view.LayoutParameters != null ? view.LayoutParameters.Height : ViewGroup.LayoutParams.WrapContent;
        }

        /// <summary>
        /// Wraps a flipper that was inflated by code rather than found in the form's layout.
        /// </summary>
        public static PIViewFlipper pPIViewFlipper(PIForm form, View view, bool create)
        {
            return create ? FromView<PIViewFlipper>(form, view) : null;
        }

        public void ShowNext() => pViewFlipper.ShowNext();

        public void ShowPrevious() => pViewFlipper.ShowPrevious();

        /// <summary>
        /// Shows the child page with the given id.
        /// </summary>
        public void ShowChild(string sChildId)
        {
            View child = pView.FindViewById(PIResources.GetIdResource(sChildId));
            pViewFlipper.DisplayedChild = pViewFlipper.IndexOfChild(child);
        }

        /// <summary>
        /// Shows the waiting page, then starts the work that will replace it.
        /// </summary>
        public void ShowLoadingDialog(string sChildId, Action action)
        {
            ShowChild(sChildId);
            action();
        }

        /// <summary>
        /// Fills the tour stop page (name, address, stop number) and shows it; a started tour
        /// (isFinish) shows the stop in the "finish" colour.
        /// </summary>
        public void SetTourDataView(string sName, string sAddress, int i4Sequence, bool isFinish)
        {
            View page = pView.FindViewById(PIResources.GetIdResource("layTourStop"));
            page.FindViewById<TextView>(PIResources.GetIdResource("lblTourStop")).Text = sName;
            page.FindViewById<TextView>(PIResources.GetIdResource("lblAddress")).Text = sAddress;
            TextView lblStop = page.FindViewById<TextView>(PIResources.GetIdResource("lblStop"));
            lblStop.Text = i4Sequence > 0 ? i4Sequence.ToString() : "";
            lblStop.SetTextColor(isFinish ? Android.Graphics.Color.Green : Android.Graphics.Color.White);
            ShowChild("layTourStop");
        }

        public void SetHeight(int i4DPHeight)
        {
            pView.LayoutParameters.Height = PIDevice.GetPixel(i4DPHeight);
            pView.RequestLayout();
        }

        public void SetDefaultHeight()
        {
            pView.LayoutParameters.Height = m_i4DefaultHeight;
            pView.RequestLayout();
        }

        /// <summary>
        /// The signature pad takes half of the screen, or all of it.
        /// </summary>
        public void SetDefaultSignatureHeight()
        {
            pView.LayoutParameters.Height = PIResources.DisplayMetrics.HeightPixels / 2;
            pView.RequestLayout();
        }

        public void SetFullScreenSignatureHeight(PIForm form)
        {
            pView.LayoutParameters.Height = form.GetMForm().Resources.DisplayMetrics.HeightPixels;
            pView.RequestLayout();
        }

        public void SetLayoutParamerter(ViewGroup.LayoutParams lParams)
        {
            pView.LayoutParameters = lParams;
        }

        public void StartAnimation(Animation animation)
        {
            pView.StartAnimation(animation);
        }
    }
}
