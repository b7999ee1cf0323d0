/*
 * Runs the finished-stops screen as an Android activity with an optional navigation drawer, and
 * keeps the shared CoreForms.Application.pxlDataEntries dictionary through recreation.
 * OnSaveInstanceState stores the drawer state and every data entry in the outgoing bundle.
 * OnCreateEL and then OnRestoreInstanceState narrow the shared dictionary to the entries that
 * bundle holds. mDrawerToggle gates OptionSelected, OnPostResume, OnConfigurationChanged and the
 * drawer-state save. OnPause disposes it and sets it to null, so those calls do nothing until it
 * is set again.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.DrawerLayout.Widget;
using CoreForms;
using DeviceStateInfoLib;
using ELGeoLocationLib;
using GUILayer;
using Java.Lang;
using System;
using System.Collections.Generic;
using static PermissionLibrary.CPermissionItem;

namespace de.fennenix.MobileTrack
{
    using Canvas = global::Android.Graphics.Canvas;
    using Color = global::Android.Graphics.Color;
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/MyTheme")]
	[LinkedPIForm(PIForm = typeof(CoreForms.frmFinishedStops))]
    public class ActivityfrmFinishedStops : GUILayer.ELActivity
	{
	    private global::AndroidX.AppCompat.Widget.Toolbar mToolbar;
		/// <summary>
		/// Every use checks for null, because OnPause disposes this field and clears it.
		/// </summary>
		private MyActionBarDrawerToggle mDrawerToggle;
		private DrawerLayout mDrawerLayout;
        private Bundle theBundle;
        private ListView mLeftDrawer;
		public override void PermissionsGranted(Dictionary<EELPermissionType, bool> requestDict)
		{
		    // Passes the permission results, unchanged, to the linked form.
		    PIForm.PermissionGrantend(requestDict);
		}
        protected internal override void OnCreateEL(Bundle bundle)
        {
            theBundle = bundle;
            this.SetContentView(Resource.Layout.frmFinishedStops);

            Android.Content.Res.Configuration config = new Android.Content.Res.Configuration(Resources.Configuration);

            // Falls back to "de" and stores it in the shared setting, so the next activity skips
            // this branch.
            if (CoreForms.Application.pAppLanguage == null)
            {
                CoreForms.Application.pAppLanguage = "de";
            }

            config.Locale = new Java.Util.Locale(CoreForms.Application.pAppLanguage);
            Resources.UpdateConfiguration(config, Resources.DisplayMetrics);
            
            //Restore instance
            if (bundle != null && CoreForms.Application.pxlDataEntries != null)
            {
                // A key survives only if the bundle also has it, so entries {A, B} with only A
                // saved end as {A}. Keys that are in the bundle but not in the dictionary, such as
                // DrawerState, are ignored.
                Dictionary<string, DataEntry> xlReplacementDict = new Dictionary<string, DataEntry>();
                foreach (KeyValuePair<string, DataEntry> xlEntry in CoreForms.Application.pxlDataEntries)
                {
                    //was instance state restored?
                    if (bundle.ContainsKey(xlEntry.Key))
                    {
                        Java.IO.ISerializable xlSerializable = bundle.GetSerializable(xlEntry.Key);
                        DataEntry xlPotentialDataEntry = (DataEntry)bundle.GetSerializable(xlEntry.Key);
                        xlReplacementDict.Add(xlEntry.Key, xlPotentialDataEntry);
                    }
                }
                	
				CoreForms.Application.pxlDataEntries = xlReplacementDict;
            }
        }
        

        /// <summary>
        /// Android calls this only with a saved bundle, after OnStart. It repeats the OnCreateEL
        /// filter over the already narrowed dictionary, so the same keys remain.
        /// </summary>
        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
			
			Console.WriteLine("OnRestoreInstance reached");
			base.OnRestoreInstanceState(savedInstanceState);
			

            //Restore instance
            if (CoreForms.Application.pxlDataEntries != null)
            {
                Dictionary<string, DataEntry> xlReplacementDict = new Dictionary<string, DataEntry>();
                foreach (KeyValuePair<string,DataEntry> xlEntry  in CoreForms.Application.pxlDataEntries)
                {
                	//was instance state restored?
                    if (savedInstanceState.ContainsKey(xlEntry.Key) )
                    {
						xlReplacementDict.Add(xlEntry.Key, (DataEntry)savedInstanceState.GetSerializable(xlEntry.Key));
                    }
                }
                	
				CoreForms.Application.pxlDataEntries = xlReplacementDict;
            }
		}		
		
		
        /// <summary>
        /// Forwards a menu item to the drawer toggle. The toggle's boolean result is discarded, so
        /// a caller cannot tell whether the item was handled.
        /// </summary>
        public void OptionSelected(IMenuItem item)
        {
            if (mDrawerToggle != null)
            {
                mDrawerToggle.OnOptionsItemSelected(item);
            }
        }
		
        protected override void OnPostResume()
        {
            base.OnPostResume();
			if (mDrawerToggle != null)
				mDrawerToggle.SyncState();
        }

        protected override void OnPause()
        {
            base.OnPause();
			// On every pause this releases the action bar's managed peer and the drawer toggle.
			// The toggle is detached from the layout before it is disposed, then nulled so later
			// callbacks skip it.
			SupportActionBar.UnregisterFromRuntime();
			mDrawerLayout?.RemoveDrawerListener(mDrawerToggle);
			mDrawerToggle?.Dispose();
			mDrawerToggle = null;
			SupportActionBar.Dispose();
         }

		
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.mn_LeftMenu, menu);
            return base.OnCreateOptionsMenu(menu);
        }
		
		protected override void OnSaveInstanceState(Bundle outState)
		{
			// Writes "Opened" or "Closed" under "DrawerState" only while a toggle exists. If
			// OnPause has already cleared it, no drawer state is written.
			if (mDrawerToggle != null)
			{
				if (mDrawerLayout.IsDrawerOpen((int)GravityFlags.Left))
					outState.PutString("DrawerState", "Opened");
				else
					outState.PutString("DrawerState", "Closed");
			}
     		
			if (CoreForms.Application.pxlDataEntries != null)    		
        	{
				foreach (KeyValuePair<string,DataEntry> xlEntry  in CoreForms.Application.pxlDataEntries)
				{
				    outState.PutSerializable(xlEntry.Key, xlEntry.Value);
				}
			}
                  
			// Runs after the entries are written, so the framework's own state goes into the same
			// bundle.
			base.OnSaveInstanceState(outState);
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            if (mDrawerToggle != null)
                mDrawerToggle.OnConfigurationChanged(newConfig);
        }
    }
}
