/*
 * Runs the login screen as a portrait activity with an optional navigation drawer, and carries the
 * app-wide data entry map across Android state saves. OnCreateEL sets the layout, applies the app
 * language and rebuilds the shared map from a supplied bundle. OnSaveInstanceState writes the
 * entries and the drawer state out, and OnRestoreInstanceState rebuilds the map again. The drawer
 * toggle is used only while it is non-null, and each pause disposes and clears it.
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
    /// Locks the screen to portrait and links this activity to the login form type.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/MyTheme")]
    [LinkedPIForm(PIForm = typeof(CoreForms.frmLoginScreen))]
    public class ActivityLogin : ELActivity
    {
        AndroidX.AppCompat.Widget.Toolbar mToolbar;
        /// <summary>
        /// Every handler below checks the toggle for null first, because OnPause disposes it and
        /// sets it back to null.
        /// </summary>
        MyActionBarDrawerToggle mDrawerToggle;
        AndroidX.DrawerLayout.Widget.DrawerLayout mDrawerLayout;
        Bundle theBundle;
        ListView mLeftDrawer;

        public override void PermissionsGranted(System.Collections.Generic.Dictionary<CPermissionItem.EELPermissionType, bool> requestDict)
        {
            // Passes the per-permission results unchanged to the shared form layer.
            GUILayer.PIForm.PermissionGrantend(requestDict);
        }


        protected internal override void OnCreateEL(Bundle bundle)
        {
            SetContentView(Resource.Layout.activity_login_drawer);

            // Default system language
            var config = new Android.Content.Res.Configuration(Resources.Configuration);
            // A null language falls back to "de", and the fallback is written back to the shared
            // static setting, so later screens start from it too.
            if (CoreForms.Application.pAppLanguage == null)
            {
                CoreForms.Application.pAppLanguage = "de";
            }

            // The locale built from the language code is applied to this activity's resources and
            // display metrics.
            config.Locale = new Java.Util.Locale(CoreForms.Application.pAppLanguage);
            Resources.UpdateConfiguration(config, Resources.DisplayMetrics);

            theBundle = bundle;
            // If state is resumed from background
            if (bundle != null)
            {
                // The map's current keys decide what is read back, so a null map skips restoring
                // altogether. Example: the map holds A and B and the bundle holds only A, so the
                // map becomes just A, with the value read from the bundle.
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
                    // A new dictionary is built and swapped in because a dictionary cannot be
                    // changed while foreach is enumerating it.
                    CoreForms.Application.pxlDataEntries = newPxlDataEntries;
                }
            }

            
            



        }

        public void OptionSelected(IMenuItem item)
        {
            // Menu clicks reach the drawer toggle only while one exists, so after OnPause they do
            // nothing.
            if (mDrawerToggle != null)
                mDrawerToggle.OnOptionsItemSelected(item);

        }



        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The main menu is inflated first, and the base call's result decides whether the menu
            // is shown.
            MenuInflater.Inflate(Resource.Menu.mainmenu, menu);

            
            return base.OnCreateOptionsMenu(menu);
        }

        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            Console.WriteLine("OnRestoreInstance reached");
            // When OnCreateEL already rebuilt the map from the same bundle, every remaining key is
            // in the bundle, so this pass keeps the same keys and only re-reads their values.
            base.OnRestoreInstanceState(savedInstanceState);

            if (CoreForms.Application.pxlDataEntries != null)
            {
                Dictionary<string, DataEntry> newPxlDataEntries = new Dictionary<string, DataEntry>();
                foreach (KeyValuePair<string, DataEntry> item in CoreForms.Application.pxlDataEntries)
                {
                    if (savedInstanceState.ContainsKey(item.Key))
                    {
                        newPxlDataEntries.Add(item.Key, (DataEntry)savedInstanceState.GetSerializable(item.Key));
                    }


                }
                CoreForms.Application.pxlDataEntries = newPxlDataEntries;
            } 
            
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            // Records whether the left drawer is open, as "Opened" or "Closed" under
            // "DrawerState".
            if (mDrawerToggle != null)
            {
                // Component drawer state 
                if (mDrawerLayout.IsDrawerOpen((int) GravityFlags.Left))
                {
                    outState.PutString("DrawerState", "Opened");
                }
                else
                {
                    outState.PutString("DrawerState", "Closed");
                }

               
            }

            if (CoreForms.Application.pxlDataEntries != null)
            {
                // Each entry goes in as a serializable under its dictionary key, and an empty map
                // adds nothing.
                foreach (KeyValuePair<string, DataEntry> item in CoreForms.Application.pxlDataEntries)
                {
                    outState.PutSerializable(item.Key, item.Value);
                }
            }

            
            base.OnSaveInstanceState(outState);
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {

            // Call super
            base.OnPostCreate(savedInstanceState);



        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            if (mDrawerToggle != null)
            {
                mDrawerToggle.OnConfigurationChanged(newConfig);
            }
    
        }

        protected override void OnPostResume()
        {
            base.OnPostResume();

            // Sync the toggle state after onRestoreInstanceState has occurred.
            if (mDrawerToggle != null)
                mDrawerToggle.SyncState();
        }


    

        /// <summary>
        /// Releases the toggle and action bar each pause.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();

            SupportActionBar.UnregisterFromRuntime();
            // The toggle stops listening to the layout before it is disposed, so the layout holds
            // no disposed listener.
            mDrawerLayout?.RemoveDrawerListener(mDrawerToggle);
            mDrawerToggle?.Dispose();
            // Clearing the toggle makes the other handlers skip drawer work until a new toggle is
            // assigned.
            mDrawerToggle = null;


            SupportActionBar.Dispose();
        }

    }
}
