/*
 * Launcher entry point of the app, because its Activity attribute sets MainLauncher, shown in
 * portrait with its own label and icon; it only sets the splash layout and forwards permission
 * results to GUILayer.PIForm.PermissionGrantend.
 */
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Net;
using Java.IO;
using ELGeoLocationService;

namespace de.fennenix.MobileTrack
{
    [Activity(Label = "MOBILE TRACK", MainLauncher = true, Icon = "@drawable/iconmt1", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    [GUILayer.LinkedPIForm(PIForm = typeof(CoreForms.frmSplashScreen))]
    public class ActivitySplash : GUILayer.ELActivity
    {
        const int RequestLocationId = 0;

        public override void PermissionsGranted(Dictionary<PermissionLibrary.CPermissionItem.EELPermissionType, bool> requestDict)
        {
            GUILayer.PIForm.PermissionGrantend(requestDict);
        }

        /// <summary>
        /// Sets only the content view; the saved-state bundle is not read.
        /// </summary>
        protected internal override void OnCreateEL(Bundle bundle)
        {
            SetContentView(Resource.Layout.activity_SplashScreen);
        }
    }
}
