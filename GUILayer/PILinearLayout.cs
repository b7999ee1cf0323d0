/*
 * Wraps an Android LinearLayout as a PIControl, forwarding background, orientation, weight, layout
 * parameter, animation, touch and child-view calls to it. Every member goes through pLinearLayout,
 * a cast of pView that is null when the wrapped view is not a LinearLayout, so calls then throw a
 * NullReferenceException.
 */
using Android.Views;
using Android.Graphics;
using static Android.Views.ViewGroup;
using Android.Widget;
using Android.Content;
using Android.Views.Animations;
using Android.App;
using Android.Graphics.Drawables;
using Android.Util;
using AndroidX.GridLayout.Widget;

namespace GUILayer
{
    public class PILinearLayout : PIControl
    {
        #region Proprietaries

        private LinearLayout pLinearLayout => pView as LinearLayout;

        #endregion

        #region Constructor

        private PILinearLayout(PIForm parent, View btn) : base(parent, btn)
        {
        }
        #endregion

        #region public Methods

        /// <summary>
        /// Factory that calls the private constructor, wrapping linearLay under parent.
        /// </summary>
        public static PILinearLayout pPILinearLayout(PIForm parent, LinearLayout linearLay, bool v)
        {
            return new PILinearLayout(parent, linearLay);
        }

        public void SetGestureListener()
        {
            pLinearLayout.SetOnTouchListener(new PIGestureListener());
        }

        public void SetHTMLBackgroundColor(string html)
        {
            // Color.ParseColor takes forms such as "#RRGGBB", "#AARRGGBB" or a color name, and
            // throws on anything else.
            pLinearLayout.SetBackgroundColor(Color.ParseColor(html));
        }

        public void StartAnimation(Animation animation)
        {
            pLinearLayout.StartAnimation(animation);
        }

        public void SetLayoutParamerter(LinearLayout.LayoutParams lParams)
        {
            pLinearLayout.LayoutParameters = lParams;
        }

        /// <summary>
        /// This overload serves layouts placed inside a GridLayout, whose parent expects its own
        /// layout parameter type.
        /// </summary>
        public void SetLayoutParamerter(AndroidX.GridLayout.Widget.GridLayout.LayoutParams lParams)
        {
            pLinearLayout.LayoutParameters = lParams;
        }

        public void SetWeightSum(float sum)
        {
            pLinearLayout.WeightSum = sum;
        }

        public void Clear()
        {
            // Removes only the child views; settings such as orientation and background stay.
            pLinearLayout.RemoveAllViews();
        }

        public void SetOrientation(Orientation orientation)
        {
            pLinearLayout.Orientation = orientation;
        }

        public void AddView(View childView)
        {
            pLinearLayout.AddView(childView);
        }

        public void SetParseBackgroundColor(Color color)
        {
            pLinearLayout.SetBackgroundColor(color);
        }

        #endregion
    }
}
