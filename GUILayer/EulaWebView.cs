/*
 * Web view that raises pOnScrollReached whenever a scroll ends within mMinDistance pixels of the
 * bottom of the rendered page. NewDataEventArgs carries a data-type tag with the event, and the
 * scroll check always sends Orders. setOnBottomReachedListener stores a listener and sets the
 * distance threshold used by that check.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using System;
using static Android.Webkit.WebView;

namespace GUILayer
{
    public class EulaWebView : WebView
    {
        public class NewDataEventArgs : EventArgs
        {
            public enum EDataType
            {
                Messages,
                Orders,
                Status
            };

            public EDataType peDataType { get; set; }

            public NewDataEventArgs(EDataType eDataType)
            {
                peDataType = eDataType;
            }
        }

        public event Action<object, NewDataEventArgs> pOnScrollReached;

        public EulaWebView(Context context) : base (context) { }

        public OnBottomReachedListener mOnBottomReachedListener;
        /// <summary>
        /// Defaults to 0 until setOnBottomReachedListener sets it, so the event then fires only
        /// when the page is scrolled fully to the bottom.
        /// </summary>
        private int mMinDistance;

        public interface OnBottomReachedListener
        {
            void onBottomReached(View v);
        }

        public void setOnBottomReachedListener(OnBottomReachedListener bottomReachedListener, int allowedDifference)
        {
            mOnBottomReachedListener = bottomReachedListener;
            mMinDistance = allowedDifference;
        }

        protected override void OnScrollChanged(int left, int top, int oldLeft, int oldTop)
        {
            // ContentHeight is scaled by density to get pixels, and top + Height is the bottom
            // edge of the visible area; e.g. ContentHeight 1000 at density 2 gives 2000, and top
            // 1250 with Height 700 gives 1950, a gap of 50, so the event fires when mMinDistance
            // is 50 or more.
            if (ContentHeight * Resources.DisplayMetrics.Density - (top + Height) <= mMinDistance)
            {
                pOnScrollReached?.Invoke(this, new NewDataEventArgs(NewDataEventArgs.EDataType.Orders));
            }

            base.OnScrollChanged(left, top, oldLeft, oldTop);
        }

    }
}
