/*
 * Hosts CoreForms.frmDolphinBarcodeScanMaster in portrait and carries the shared
 * CoreForms.Application.pxlDataEntries dictionary across activity re-creation. OnSaveInstanceState
 * writes every entry into the outgoing bundle under its own key. OnCreateEL and
 * OnRestoreInstanceState rebuild the dictionary from a bundle, keeping only keys the dictionary
 * already has. OnCreateEL also applies the language in CoreForms.Application.pAppLanguage to this
 * activity's resources.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using System.Collections.Generic;
using System.Timers;
using PermissionLibrary;
using ZXing;
using Android.Graphics;
using Android.Util;

using ZXing.QrCode;
using ZXing.Common;
using Java.Util;
using Android.Media;


namespace de.fennenix.MobileTrack
{
    /// <summary>
    /// Description of Activity_frmDolphinBarcodeScanMaster
    /// </summary>

    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/MyTheme")]
    [GUILayer.LinkedPIForm(PIForm = typeof(CoreForms.frmDolphinBarcodeScanMaster))]

    public class ActivityfrmDolphinBarcodeScanMaster : GUILayer.ELActivity
    {
        private Bundle theBundle;
        


        public override void PermissionsGranted(Dictionary<PermissionLibrary.CPermissionItem.EELPermissionType, bool> requestDict)
        {
            GUILayer.PIForm.PermissionGrantend(requestDict);
        }


        protected internal override void OnCreateEL(Bundle bundle)
        {
            SetContentView(Resource.Layout.activity_frmDolphinBarcodeScanMaster);

            //localization
            Android.Content.Res.Configuration conf = new Android.Content.Res.Configuration(Resources.Configuration);
            // A null language falls back to "de"; because the static field itself is written,
            // later readers of pAppLanguage also get "de".
            if (CoreForms.Application.pAppLanguage == null) { CoreForms.Application.pAppLanguage = "de"; }
            conf.Locale = new Java.Util.Locale(CoreForms.Application.pAppLanguage);
            // Applies the chosen locale to this activity's Resources, so resource lookups after
            // this call use that language.
            Resources.UpdateConfiguration(conf, this.Resources.DisplayMetrics);

            theBundle = bundle;
            // A null bundle means a fresh start with nothing to restore, so the shared dictionary
            // stays as it is.
            if (bundle != null)
            {
                if (CoreForms.Application.pxlDataEntries != null)
                {
                    // A new dictionary is built instead of editing the one being enumerated, since
                    // changing a Dictionary inside foreach throws. Example: entries {A, B} with
                    // only A in the bundle become {A: the bundle's A}; B is dropped, and bundle
                    // keys not already in the dictionary are ignored.
                    Dictionary<string, GUILayer.DataEntry> newDataEntries = new Dictionary<string, GUILayer.DataEntry>();
                    foreach (KeyValuePair<string, GUILayer.DataEntry> pair in CoreForms.Application.pxlDataEntries)
                    {
                        if (bundle.ContainsKey(pair.Key))
                        {
                            Java.IO.ISerializable state = bundle.GetSerializable(pair.Key);
                            // The cast throws InvalidCastException if the stored value is not a
                            // GUILayer.DataEntry.
                            GUILayer.DataEntry temp = (GUILayer.DataEntry)bundle.GetSerializable(pair.Key);
                            newDataEntries.Add(pair.Key, temp);
                        }
                    }
                    CoreForms.Application.pxlDataEntries = newDataEntries;
                }
            }



        }


        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            System.Console.WriteLine("OnRestoreInstance reached");
            base.OnRestoreInstanceState(savedInstanceState);

            if (CoreForms.Application.pxlDataEntries != null)
            {
                Dictionary<string, GUILayer.DataEntry> newDataEntries = new Dictionary<string, GUILayer.DataEntry>();
                foreach (KeyValuePair<string, GUILayer.DataEntry> pair in CoreForms.Application.pxlDataEntries)
                {
                    // Same filter as in OnCreateEL, so a second pass over the same bundle keeps
                    // every key and re-reads each value.
                    if (savedInstanceState.ContainsKey(pair.Key))
                    {
                        newDataEntries.Add(pair.Key, (GUILayer.DataEntry)savedInstanceState.GetSerializable(pair.Key));
                    }
                }
                CoreForms.Application.pxlDataEntries = newDataEntries;
            }

        }
        protected override void OnSaveInstanceState(Bundle outState)
        {
            if (CoreForms.Application.pxlDataEntries != null)
            {
                foreach (KeyValuePair<string, GUILayer.DataEntry> pair in CoreForms.Application.pxlDataEntries)
                {
                    // Each value is cast to Java.IO.ISerializable, which throws for a value that
                    // does not implement it; a null dictionary saves nothing.
                    outState.PutSerializable(pair.Key, (Java.IO.ISerializable)pair.Value);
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
