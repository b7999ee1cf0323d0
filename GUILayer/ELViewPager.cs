/*
 * A ViewPager whose swiping can be switched off: touch handling, touch interception and
 * horizontal-scroll queries all return false unless the flag set through setPagingEnabled is true.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Util;

namespace GUILayer
{
    public class ELViewPager : AndroidX.ViewPager.Widget.ViewPager
    {
        /// <summary>
        /// Starts false, so paging stays off until setPagingEnabled(true) is called.
        /// </summary>
        private bool enabled;

        public ELViewPager(Context context) : base(context)
        {
        }
        public ELViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
        public ELViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }
        public override bool OnTouchEvent(MotionEvent e)
        {
            return this.enabled && base.OnTouchEvent(e);

        }
        public override bool CanScrollHorizontally(int direction)
        {
            return this.enabled && base.CanScrollHorizontally(direction);

        }
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Returning false here lets touches pass on to child views instead of being taken as a
            // page swipe.
            return this.enabled && base.OnInterceptTouchEvent(ev);

        }

        public void setPagingEnabled(bool enabled)
        {
            this.enabled = enabled;
        }
    }
}
