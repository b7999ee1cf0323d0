/*
 * Shows the waiting layout as a portrait activity and carries the app-wide data entry map across
 * Android state saves. OnCreateEL sets the layout, applies the app language and rebuilds the map
 * from any saved bundle. OnSaveInstanceState writes each entry by key, and OnRestoreInstanceState
 * repeats the rebuild from the restored bundle.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Java.Lang;
using Java.Util;
using AlertDialog = Android.App.AlertDialog;
using Application = CoreForms.Application;
using Exception = System.Exception;
using String = System.String;
using System.IO;
using File = Java.IO.File;
using PermissionLibrary;
using CoreForms;
using AndroidX.AppCompat.Widget;
using AndroidX.DrawerLayout.Widget;
using AndroidX.AppCompat;
using AndroidX.DrawerLayout;
using Color = Android.Graphics.Color;
using Camera = Android.Hardware.Camera;
using Rect = Android.Graphics.Rect;
using GUILayer;
using DrawerLayout = AndroidX.DrawerLayout.Widget.DrawerLayout;

namespace de.fennenix.MobileTrack
{
    /// <summary>
    /// Keeps portrait orientation and links the activity to its form type.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/MyTheme")]
    [LinkedPIForm(PIForm = typeof(CoreForms.frmWaitingDialog))]
    public class ActivityfrmWaitingDialog : GUILayer.ELActivity
    {

        /// <summary>
        /// Saves the bundle passed to OnCreateEL, which can be null.
        /// </summary>
        Bundle theBundle;


        public override void PermissionsGranted(System.Collections.Generic.Dictionary<CPermissionItem.EELPermissionType, bool> requestDict)
        {
            // The permission results are passed to the shared form layer unchanged.
            GUILayer.PIForm.PermissionGrantend(requestDict);
        }



        protected internal override void OnCreateEL(Bundle bundle)
        {
            theBundle = bundle;

            SetContentView(Resource.Layout.activity_fragment_wait);

            // Default system language
            var config = new Android.Content.Res.Configuration(Resources.Configuration);
            // A null language becomes "de" in the shared static setting, so later screens keep
            // that default.
            if (CoreForms.Application.pAppLanguage == null)
            {
                CoreForms.Application.pAppLanguage = "de";
            }

            // Applies the locale for the language code to this activity's resources.
            config.Locale = new Java.Util.Locale(CoreForms.Application.pAppLanguage);
            Resources.UpdateConfiguration(config, Resources.DisplayMetrics);


            // If state is resumed from background
            if (bundle != null)
            {
                // Lookups use the shared map's existing keys, so a null map restores nothing.
                // Example: with keys G and H and only H saved, the map ends up holding H alone.
                if (CoreForms.Application.pxlDataEntries != null)
                {
                    Dictionary<string, DataEntry> newPxlDataEntries = new Dictionary<string, DataEntry>();
                    foreach (KeyValuePair<string, DataEntry> item in CoreForms.Application.pxlDataEntries)
                    {
                        if (bundle.ContainsKey(item.Key))
                        {
                            Java.IO.ISerializable oldDataEntry = bundle.GetSerializable(item.Key);
                            DataEntry dataEntry = (DataEntry)bundle.GetSerializable(item.Key);
                            newPxlDataEntries.Add(item.Key, dataEntry);
                        }
                    }
                    // A new dictionary is assigned because changing the one under foreach would
                    // throw.
                    CoreForms.Application.pxlDataEntries = newPxlDataEntries;
                }
            }
        


        }





        protected override void OnSaveInstanceState(Bundle outState)
        {

            if (CoreForms.Application.pxlDataEntries != null)
            {
                // Writes each entry as a serializable under its key, and an empty map writes
                // nothing.
                foreach (KeyValuePair<string, DataEntry> item in CoreForms.Application.pxlDataEntries)
                {
                    outState.PutSerializable(item.Key, item.Value);
                }
            }


            base.OnSaveInstanceState(outState);
        }


        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            Console.WriteLine("OnRestoreInstance reached");
            // When OnCreateEL already rebuilt from this bundle, all keys are present again, so
            // this pass only refreshes the values.
            base.OnRestoreInstanceState(savedInstanceState);

            if (CoreForms.Application.pxlDataEntries != null)
            {
                Dictionary<string, DataEntry> newPxlDataEntries = new Dictionary<string, DataEntry>();
                foreach (KeyValuePair<string, DataEntry> item in CoreForms.Application.pxlDataEntries)
                {
                    // A key that is missing from the bundle is dropped from the shared map.
                    if (savedInstanceState.ContainsKey(item.Key))
                    {
                        newPxlDataEntries.Add(item.Key, (DataEntry)savedInstanceState.GetSerializable(item.Key));
                    }


                }
                CoreForms.Application.pxlDataEntries = newPxlDataEntries;
            }

        }

    }
}
