/*
 * Hides a menu layout when an animation ends, then detaches itself from that animation so a later
 * run of it no longer hides anything.
 */
using Android.Views;
using Android.Views.Animations;
using GUILayer;
using Java.Lang;

namespace CoreForms
{
    internal class CloseLoginAnimationListener : Java.Lang.Object, Animation.IAnimationListener
  {
    private Android.Widget.LinearLayout pMenuLayout;

    public CloseLoginAnimationListener(PILinearLayout menuLayout)
    {
      // The wrapped view must be a LinearLayout, or this cast throws when the listener is built.
      this.pMenuLayout = (Android.Widget.LinearLayout)menuLayout.pView;
    }

    public void OnAnimationEnd(Animation animation)
    {
      this.pMenuLayout.Visibility = ViewStates.Gone;
      animation.SetAnimationListener((Animation.IAnimationListener) null);
    }

    public void OnAnimationRepeat(Animation animation)
    {
    }

    public void OnAnimationStart(Animation animation)
    {
    }
  }
}
