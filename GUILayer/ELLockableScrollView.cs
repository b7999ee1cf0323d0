using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;

namespace GUILayer
{
    public class ELLockableScrollView : ScrollView
    {
        /// <summary>
        /// Starts true, so the view scrolls like a normal ScrollView until disabled.
        /// </summary>
        bool mScrollable = true;

        public ELLockableScrollView(Context context) : base(context)
        {
        }

        public ELLockableScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ELLockableScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public ELLockableScrollView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public void setScrollingEnabled(bool enabled)
        {
            mScrollable = enabled;
        }

        public bool isScrollable()
        {
            return mScrollable;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                // Only the initial touch is blocked when locked; later events of the same gesture
                // still go to the base class.
                case MotionEventActions.Down:
                    // if we can scroll pass the event to the superclass
                    if (mScrollable) return base.OnTouchEvent(e);
                    // only continue to handle the touch event if scrolling enabled
                    return mScrollable; // mScrollable is always false at this point
                default:
                    return base.OnTouchEvent(e);
            }
        }

        /// <summary>
        /// Overrides the hover hook but passes the event on to the touch interception path.
        /// </summary>
        public override bool OnInterceptHoverEvent(MotionEvent e)
        {
            // Don't do anything with intercepted touch events if
            // we are not scrollable
            if (!mScrollable) return false;
            else return base.OnInterceptTouchEvent(e);
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Don't intercept touch events if we are not scrollable
            if (!mScrollable) return false;
            else return base.OnInterceptTouchEvent(ev);
        }
    }
}
