/*
 * Hides a menu ViewFlipper once an Android view animation finishes, and clears the shared
 * frmTourDetails.status flag. The start and repeat callbacks do nothing.
 */
using System;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using Android.Views;
using ELGeoLocationLib;
using Android.Graphics;
using Android.Widget;
using Android.Content;
using Android.OS;
using Android.Animation;

namespace CoreForms {
    internal class CloseAnimationListener : Java.Lang.Object, Android.Views.Animations.Animation.IAnimationListener
    {
        private Android.Widget.ViewFlipper pMenuLayout;
        public CloseAnimationListener(PIViewFlipper menuLayout)
        {
            // Unwraps the platform view from the PIViewFlipper wrapper. The cast throws if pView
            // holds anything other than an Android ViewFlipper.
            pMenuLayout = (Android.Widget.ViewFlipper)menuLayout.pView;
        }
        public void OnAnimationEnd(Android.Views.Animations.Animation animation)
        {
            // Gone removes the menu from layout, so after closing it takes no space.
            pMenuLayout.Visibility = ViewStates.Gone;
            frmTourDetails.status = false;
        }

        public void OnAnimationRepeat(Android.Views.Animations.Animation animation)
        {
            
        }

        public void OnAnimationStart(Android.Views.Animations.Animation animation)
        {
            
        } 
    }

}
