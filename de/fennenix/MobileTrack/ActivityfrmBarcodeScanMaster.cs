/*
 * Backs the portrait screen linked to CoreForms.frmBarcodeScanMaster and applies the shared app
 * language to the resources. It keeps CoreForms.Application.pxlDataEntries alive across
 * re-creation by writing each entry to the saved-state bundle and reading it back in OnCreateEL
 * and OnRestoreInstanceState. Permission results go straight to GUILayer.PIForm.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.DrawerLayout.Widget;
using AndroidX.Fragment.App;
using PermissionLibrary;
using CoreForms;
using GUILayer;
using Java.IO;


namespace de.fennenix.MobileTrack
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/MyTheme")]
    [LinkedPIForm(PIForm = typeof(CoreForms.frmBarcodeScanMaster))]
    public class ActivityfrmBarcodeScanMaster : ELActivity
    {
        Bundle theBundle;

        /// <summary>
        /// Hands the map of permission type to granted flag, unchanged, to the static PIForm
        /// handler.
        /// </summary>
        public override void PermissionsGranted(Dictionary<CPermissionItem.EELPermissionType, bool> requestDict)
        {
            GUILayer.PIForm.PermissionGrantend(requestDict);
        }

        protected internal override void OnCreateEL(Bundle bundle)
        {           

            Android.Content.Res.Configuration configuration = new Android.Content.Res.Configuration(this.Resources.Configuration);
            // Defaults a missing language to "de" and stores it in the shared setting before the
            // Java locale is built from it.
            if (CoreForms.Application.pAppLanguage == null) { CoreForms.Application.pAppLanguage = "de"; }
            configuration.Locale = new Java.Util.Locale(CoreForms.Application.pAppLanguage);
            Resources.UpdateConfiguration(configuration, Resources.DisplayMetrics);

            this.theBundle = bundle;
            // Runs only on re-creation with saved state. With a null bundle the shared dictionary
            // is left unchanged.
            if (bundle != null && CoreForms.Application.pxlDataEntries != null)
            {
                // A separate dictionary is filled so the one being enumerated is not modified.
                // Example: with shared keys X and Y and only Y in the bundle, the shared reference
                // ends up on a dictionary holding only Y with its bundle value.
                Dictionary<string, GUILayer.DataEntry> _tmp = new Dictionary<string, GUILayer.DataEntry>();
                foreach (KeyValuePair<string, GUILayer.DataEntry> de in CoreForms.Application.pxlDataEntries)
                {
                    if (bundle.ContainsKey(de.Key))
                    {
                        ISerializable dummy = bundle.GetSerializable(de.Key);
                        GUILayer.DataEntry tmp_de = (GUILayer.DataEntry)bundle.GetSerializable(de.Key);
                        _tmp.Add(de.Key, tmp_de);
                    }
                }

                CoreForms.Application.pxlDataEntries = _tmp;
            }

        }


        /// <summary>
        /// Called by Android only with a non-null bundle. The same filter runs again, and keys
        /// already matched against this bundle are all kept.
        /// </summary>
        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            System.Console.WriteLine("OnRestoreInstance reached");
            base.OnRestoreInstanceState(savedInstanceState);

            if (CoreForms.Application.pxlDataEntries != null)
            {
                Dictionary<String, GUILayer.DataEntry> _tmp = new Dictionary<String, GUILayer.DataEntry>();
                foreach (KeyValuePair<string, GUILayer.DataEntry> de in CoreForms.Application.pxlDataEntries)
                {
                    if (savedInstanceState.ContainsKey(de.Key))
                    {
                        _tmp.Add(de.Key, (GUILayer.DataEntry)savedInstanceState.GetSerializable(de.Key));
                    }
                }

                CoreForms.Application.pxlDataEntries = _tmp;
            }
        }

        /// <summary>
        /// Writes every entry under its own dictionary key, the keys the restore paths look up. The
        /// base call then adds the framework's view state to the same bundle.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            if (CoreForms.Application.pxlDataEntries != null)
            {
                foreach (KeyValuePair<string, GUILayer.DataEntry> de in CoreForms.Application.pxlDataEntries)
                {
                    outState.PutSerializable(de.Key, de.Value);
                }
            }

            base.OnSaveInstanceState(outState);
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
        }

    }
}
