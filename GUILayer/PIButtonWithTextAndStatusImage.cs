/*
 * Extends the text button with a second, smaller status image, found by its own resource id
 * alongside the title and main image that the base constructor already located. The status image
 * can be shown or removed from the layout, given a bitmap downsampled toward 100 by 100, or faded
 * through its background alpha. It can also be made to blink with a repeating fade animation that
 * a later call stops.
 */
using System;
using Android.Widget;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Graphics;
using Android.Util;
using TSPuStatus;
using AndroidX.GridLayout.Widget;
using Android.Views.Animations;
using Android.Graphics.Drawables;

namespace GUILayer
{
    public class PIButtonWithTextAndStatusImage : PIButtonWithText
    {
        View v;

        public TextView lblStatusCount;
        Context mContext;
        public ImageView pStatusImageView;

        public static PIButtonWithTextAndStatusImage pPIButton(PIForm parent, Android.Views.View btn, bool intern)
        {
            return new PIButtonWithTextAndStatusImage(parent, btn);
        }

        public PIButtonWithTextAndStatusImage(PIForm parent, Android.Views.View view)
            : base(parent, view)
        {
            pParent = parent;
            mContext = parent.GetMForm();
            v = view;

            lblTitle = view.FindViewById<TextView>(PIResources.GetIdResource("lblTitle"));
            pImageView = view.FindViewById<ImageView>(PIResources.GetIdResource("btnImageView"));
            pStatusImageView = view.FindViewById<ImageView>(PIResources.GetIdResource("imgStatusView"));
        }

        void Button_Click(object sender, EventArgs e)
        {
            System.Reflection.MethodInfo mi = pParent.GetType().GetMethod(psClick_Method);
            if (mi != null)
                mi.Invoke(((PIButtonWithText)sender).pParent, null);

        }

        #region Properties

        public string pStatusText
        {
            set { lblStatusCount.Text = value; }
        }
        #endregion Properties

        public void SetStatusImageResource(string imageSource)
        {
            if (pStatusImageView != null)
            {
                // Uses the base class's two-pass decode with a 100 by 100 target, and is skipped
                // when the layout has no imgStatusView.
                BitmapDrawable bitmapDrawable = new BitmapDrawable(decodeSampledBitmapFromResource(PIResources.GetDrawableResource(imageSource), 100, 100));

                pStatusImageView.SetBackgroundDrawable(bitmapDrawable);
            }
        }

        public void SetStatusDrawableResource(string imageSource)
        {
            pStatusImageView.SetImageResource(PIResources.GetDrawableResource(imageSource));
        }

        public void SetStatusImageVisible(bool visible)
        {
            if (visible )
            {
                pStatusImageView.Visibility = ViewStates.Visible;
            }
            else
            {
                // Gone, unlike Invisible, also frees the space the image took in the layout.
                pStatusImageView.Visibility = ViewStates.Gone;
            }
        }

        public void BlinkImage(bool start)
        {
            if (start)
            {
                Animation animation = new AlphaAnimation(1, 0); // Change alpha from fully visible to invisible
                animation.Duration = 1000; // duration - one second
                animation.Interpolator = new LinearInterpolator(); // do not alter animation rate
                animation.RepeatCount = Animation.Infinite; // Repeat animation infinitely
                animation.RepeatMode = RepeatMode.Reverse; // Reverse animation at the end so the button will fade back in

                // Starting again replaces any animation already running on the view, so repeated
                // calls do not stack.
                pStatusImageView.StartAnimation(animation);
            }
            else
            {
                // Stopping reads back whatever animation the view is running; when none is
                // attached the call does nothing. Cancel, Reset and ClearAnimation together end
                // the fade and leave the image at its normal, fully visible alpha.
                Animation animation = pStatusImageView.Animation;
                if (animation != null)
                {
                    animation.Cancel();
                    animation.Reset();
                    pStatusImageView.ClearAnimation();
                }
            }
        }


        public void SetStatusBackgroundAlpha(int alpha)
        {
            // As in the base class, alpha is 0 to 255 and the status image must already have a
            // background.
            pStatusImageView.Background.SetAlpha(alpha);
        }

    }
}
