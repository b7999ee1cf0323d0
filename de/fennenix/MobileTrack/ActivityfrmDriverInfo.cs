/*
 * Hosts CoreForms.frmDriverInfo in portrait with the MenuEarly options menu and a drawer toggle
 * used only while set. OnCreateEL sets the layout, applies the app language and, given a saved
 * bundle, rebuilds the shared CoreForms.Application.pxlDataEntries dictionary.
 * OnRestoreInstanceState repeats that rebuild and OnSaveInstanceState writes the entries back out.
 * OnPause unhooks and disposes the toggle and the support action bar.
 */
using System;
using Android.App;
using Android.Widget;
using Android.OS;
using System.Collections.Generic;
using PermissionLibrary;
using Android.Content.PM;
using Android.Util;
using Android.Content.Res;
using Android.Views;
using Java.Interop;

namespace de.fennenix.MobileTrack
{
    /// <summary>
    /// Description of Activity_frmDriverInfo
    /// </summary>

    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/MyTheme")]
    [GUILayer.LinkedPIForm(PIForm = typeof(CoreForms.frmDriverInfo))]
    public class ActivityfrmDriverInfo : GUILayer.ELActivity
    {
        /// <summary>
        /// Null until something assigns it and null again after OnPause, so every use checks for
        /// null first.
        /// </summary>
        private global::AndroidX.AppCompat.Widget.Toolbar mToolbar;
        /// <summary>
        /// Set to null in OnPause after being unhooked and disposed, so each use checks for null.
        /// </summary>
        private MyActionBarDrawerToggle mDrawerToggle;
        private global::AndroidX.DrawerLayout.Widget.DrawerLayout mDrawerLayout;
        private Bundle theBundle;
        private ListView mLeftDrawer;

        public override void PermissionsGranted(Dictionary<PermissionLibrary.CPermissionItem.EELPermissionType, bool> requestDict)
        {
            GUILayer.PIForm.PermissionGrantend(requestDict);
        }

        protected internal override void OnCreateEL(Bundle bundle)
        {
            SetContentView(Resource.Layout.activity_frmDriverInfo);

            //localization
            Android.Content.Res.Configuration conf = new Android.Content.Res.Configuration(Resources.Configuration);
            // Falls back to "de" and stores it in the shared static, so later activities read "de"
            // too.
            if (CoreForms.Application.pAppLanguage == null) { CoreForms.Application.pAppLanguage = "de"; }
            conf.Locale = new Java.Util.Locale(CoreForms.Application.pAppLanguage);
            // Updates this activity's Resources, so lookups after this call use the chosen
            // language.
            Resources.UpdateConfiguration(conf, this.Resources.DisplayMetrics);

            theBundle = bundle;
            if (bundle != null)
            {
                if (CoreForms.Application.pxlDataEntries != null)
                {
                    // A fresh dictionary avoids changing the one being enumerated. Only keys
                    // present both in pxlDataEntries and in the bundle survive, with the bundle's
                    // values: {A, B} plus a bundle holding A gives {A}.
                    Dictionary<string, GUILayer.DataEntry> newDataEntries = new Dictionary<string, GUILayer.DataEntry>();
                    foreach (KeyValuePair<string, GUILayer.DataEntry> pair in CoreForms.Application.pxlDataEntries)
                    {
                        if (bundle.ContainsKey(pair.Key))
                        {
                            Java.IO.ISerializable state = bundle.GetSerializable(pair.Key);
                            GUILayer.DataEntry temp = (GUILayer.DataEntry)bundle.GetSerializable(pair.Key);
                            newDataEntries.Add(pair.Key, temp);
                        }
                    }
                    CoreForms.Application.pxlDataEntries = newDataEntries;
                }
            }
        }

        /// <summary>
        /// Passes the item to the drawer toggle and drops its bool result; with no toggle the item
        /// is ignored.
        /// </summary>
        public void OptionSelected(Android.Views.IMenuItem item)
        {
            if (mDrawerToggle != null) mDrawerToggle.OnOptionsItemSelected(item);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.MenuInflater.Inflate(Resource.Menu.MenuEarly, menu);

            // The MenuEarly items are already in the menu; the base result decides whether the
            // menu is shown.
            return base.OnCreateOptionsMenu(menu);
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
                    // Same rule as in OnCreateEL; on a dictionary already rebuilt from this
                    // bundle, every key stays and each value is read again.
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
            if (mDrawerToggle != null)
            {
                // Records the left drawer as "Opened" or "Closed" under "DrawerState", but only
                // while the toggle exists.
                if (mDrawerLayout.IsDrawerOpen((int)GravityFlags.Left)) outState.PutString("DrawerState", "Opened");
                else outState.PutString("DrawerState", "Closed");
            }
            if (CoreForms.Application.pxlDataEntries != null)
            {
                foreach (KeyValuePair<string, GUILayer.DataEntry> pair in CoreForms.Application.pxlDataEntries)
                {
                    // Writes each entry under its own key; a value that is not a
                    // Java.IO.ISerializable makes the cast throw.
                    outState.PutSerializable(pair.Key, (Java.IO.ISerializable)pair.Value);
                }
            }
            base.OnSaveInstanceState(outState);
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);

        }


        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // Pass any configuration change to the drawer toggles

            if (mDrawerToggle != null)
            {
                mDrawerToggle.OnConfigurationChanged(newConfig);
                return;
            }
        }

        protected override void OnPostResume()
        {
            base.OnPostResume();
            if (mDrawerToggle != null)
            {
                // Re-syncs the toggle's indicator with the drawer's current open or closed state
                // after resume.
                mDrawerToggle.SyncState();
                return;
            }

        }

        protected override void OnPause()
        {
            base.OnPause();
            this.SupportActionBar.UnregisterFromRuntime();
            // Detaches the toggle from the layout before disposing it, so the layout holds no
            // listener to a disposed object; clearing the field then makes the null checks skip
            // drawer work.
            mDrawerLayout?.RemoveDrawerListener(mDrawerToggle);
            mDrawerToggle?.Dispose();
            mDrawerToggle = null;
            this.SupportActionBar.Dispose();
        }
    }
}
