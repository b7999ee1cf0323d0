/*
 * Shows the driver's current position on a Google map and offers a side drawer menu for moving to
 * other forms or leaving the app. InitForm subscribes the form events, fills the drawer, builds
 * the MapView and starts location logging with UpdateGui as the callback. Each location is
 * marshalled to the UI thread and handed to redrawLine, which draws only once OnMapReady has
 * stored the map. Drawer taps reach ClickMenu through the static BurgerAdapter_Base.EditClick,
 * which this form sets when it starts or is shown and clears when it closes.
 */
using Android.App;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Views;
using Fennenix.Mobil.BaseLib;
using DatabaseLib;
using GUILayer;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using ThreadInterface;
using static Android.Gms.Maps.GoogleMap;
using static Fennenix.Mobil.BaseLib.Logging;
using System.Threading;
using Thread = System.Threading.Thread;

namespace CoreForms
{
    public partial class frmDriverInfo : PIForm, IOnMapReadyCallback
    {
        /// <summary>
        /// ExitApp calls through this property, so it must be assigned before ExitApp is used.
        /// </summary>
        public static frmDriverInfo pInstance { get; set; }

        private List<LatLng> points;
        /// <summary>
        /// Null until OnMapReady runs; redrawLine checks it before any map call.
        /// </summary>
        private GoogleMap pGoogleMap = null;
        PIListView left_drawer;
        MapView mapView;

        public override void InitForm()
        {
            // The shown and closed handlers keep the shared static drawer click handler pointing
            // at this form only while it is active.
            this.FormClosed += FrmDriverInfo_FormClosed;
            this.FormShown += FrmDriverInfo_FormShown;

            left_drawer = GetControl<PIListView>("left_drawer");
            left_drawer.SetAdapterType(typeof(BurgerAdapter));
            // EditClick is static, so assigning it here sends drawer taps from any form using the
            // adapter to this form's ClickMenu.
            BurgerAdapter_Base.EditClick = new Action<int>(ClickMenu);
            FillBurger();

            CreateMap();

            // UpdateGui receives each location; the first argument, 10000, is the interval handed
            // to the location logger.
            new ELGeoLocationLib.ELGeoLocation(10000, GetMForm()).StartGeoLocationLogging(UpdateGui);
        }

        private void CreateMap()
        {

            GoogleMapOptions mapOptions = new GoogleMapOptions();
            mapOptions.InvokeMapType(1);
            mapOptions.InvokeCompassEnabled(false);
            mapOptions.InvokeRotateGesturesEnabled(false);
            mapOptions.InvokeTiltGesturesEnabled(false);
            // The camera starts at latitude 0, longitude 0 with zoom 3, tilt 0 and bearing 0 until
            // the first location moves it.
            CameraPosition pos = new CameraPosition(new Android.Gms.Maps.Model.LatLng(0, 0), 3, 0, 0);
            mapOptions.InvokeCamera(pos);

            mapView = new MapView(GetMForm(), mapOptions);
            Android.Widget.LinearLayout maplayout = ((Activity)GetMForm()).FindViewById<Android.Widget.LinearLayout>(PIResourceExternal.GetId("maplayout"));

            // If the layout is missing, the map is still created and requested but never becomes
            // visible.
            if (maplayout != null)
                maplayout.AddView(mapView);


            // GetMapAsync registers this form as the callback, so OnMapReady later supplies the
            // GoogleMap; OnCreate forwards the saved bundle to the MapView.
            mapView.GetMapAsync(this);
            mapView.OnCreate(GetMForm().currentBundle);
        }

        public void OnMapReady(GoogleMap googleMap)
        {
            pGoogleMap = googleMap;
        }

        /// <summary>
        /// Relies on OnMapReady having set pGoogleMap; a location arriving before the map is ready
        /// is skipped.
        /// </summary>
        void redrawLine(LatLng point)
        {
            if (pGoogleMap == null)
                return;

            // Clearing first removes the previous marker, so only the latest position is shown.
            pGoogleMap.Clear();

            PolylineOptions options = new PolylineOptions();
            options.InvokeColor((int)Android.Graphics.Color.Blue);
            options.InvokeWidth(5);
            options.Geodesic(true);

            pGoogleMap.MapType = GoogleMap.MapTypeNormal;

            pGoogleMap.AddMarker(new MarkerOptions().SetPosition(point).SetTitle("MEIN STANDORT")); ;

            // Only the camera target changes, so the current zoom is kept while the view is
            // centred on the new point.
            pGoogleMap.MoveCamera(CameraUpdateFactory.NewLatLng(point));
            mapView.Invalidate();

        }

        private void UpdateGui(Android.Locations.Location loc)
        {
            // Map objects are touched only on the UI thread, whatever thread delivers the
            // location.
            RunOnUiThread(() =>
            {
                LatLng ll = new LatLng(loc.Latitude, loc.Longitude);
                redrawLine(ll);
            });
        }

        public void BurgerMenuItemSelected(IMenuItem item)
        {
            PIListView left_drawer = GetControl<PIListView>("left_drawer");
            PIDrawerLayout drawer_layout = GetControl<PIDrawerLayout>("drawer_layout");
            // Only the Home item is forwarded to OptionSelected; any other item is ignored.
            if (item.ItemId == Android.Resource.Id.Home)
                OptionSelected(item);
        }


        #region BURGER

        private void FrmDriverInfo_FormShown(object sender, EventArgs e)
        {
            // Another form may have replaced the shared static handler while this one was hidden,
            // so it is set again on every show.
            BurgerAdapter_Base.EditClick = new Action<int>(ClickMenu);
        }

        private void FrmDriverInfo_FormClosed(object sender, EventArgs e)
        {
            // Clearing the static handler stops drawer taps from reaching a closed form.
            BurgerAdapter_Base.EditClick = null;
        }

        public void ClickMenu(int iValue)
        {
            PIDrawerLayout drawer_layout = GetControl<PIDrawerLayout>("drawer_layout");
            // The drawer is closed before acting, so it is not left open behind a newly shown
            // form.
            if (drawer_layout.IsBurgerOpen(left_drawer))
                drawer_layout.CloseBurger(left_drawer);

            // The values match the ids given in FillBurger; id 1 has no case, so tapping it only
            // closes the drawer.
            switch (iValue)
            {
                case 2:
                    // Each new form has its callbacks wired to its own methods before Show(false)
                    // displays it.
                    var fMainMenu = (frmMainMenuMan)CreateForm(typeof(frmMainMenuMan));
                    fMainMenu.BurgerItemSelected = fMainMenu.BurgerMenuItemSelected;
                    fMainMenu.BackAction = fMainMenu.BackAction_Click;
                    fMainMenu.FormPauseAction = fMainMenu.FormOnPause;
                    fMainMenu.FormResumeAction = fMainMenu.FormOnResume;
                    fMainMenu.FormStartAction = fMainMenu.FormOnStart;
                    fMainMenu.FormStopAction = fMainMenu.FormOnStop;
                    fMainMenu.Show(false);
                    break;
                case 3:
                    var fTourDetails = (frmTourDetails)CreateForm(typeof(frmTourDetails));
                    fTourDetails.BurgerItemSelected = fTourDetails.BurgerMenuItemSelected;
                    fTourDetails.BackAction = fTourDetails.BackAction;
                    fTourDetails.FormResumeAction = fTourDetails.FormOnResume;
                    fTourDetails.Show(false);
                    break;
                case 4:
                    AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Starting finished stops"));
                    var fFinishedStops = (frmFinishedStops)CreateForm(typeof(frmFinishedStops));
                    fFinishedStops.BurgerItemSelected = fFinishedStops.BurgerMenuItemSelected;
                    fFinishedStops.FormResumeAction = fFinishedStops.FormOnResume;
                    fFinishedStops.BackAction = fFinishedStops.BackAction_Click;
                    fFinishedStops.Show(false);
                    break;
                case 5:
                    ReloadTourStops();
                    break;
                case 6:
                    BackAction_Click();
                    break;
            }
        }

        private void ReloadTourStops()
        {

        }

        /// <summary>
        /// Static entry point that lets other code raise this form's exit prompt.
        /// </summary>
        public static void ExitApp()
        {
            pInstance.BackAction_Click();
        }

        public void BackAction_Click()
        {
            // The Yes and No flags are combined so the box shows both buttons; the callback checks
            // which one was pressed.
            StandardAlertBox(GetRes("Main_Exit"), GetRes("Main_ExitMsg"), (PIAlertBox.EAlertBoxButtons)(PIAlertBox.EAlertBoxButtons.Yes | PIAlertBox.EAlertBoxButtons.No), PIAlertBox.EDialogIcons.Info, (args)
                =>
            {
                if (args.peButton == PIAlertBox.EAlertBoxButtons.Yes)
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Close all threads"));
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Exit application"));
                    try
                    {
                        // Exit runs in this order: abort every thread in the shared list, remove
                        // the offline status icon, finish all activities, then exit the device
                        // app.
                        Application.allThreads.ForEach(thread => { thread.Abort(); });
                        Application.pOfflineStatusIcon.RemoveIcon();
                        GUILayer.ELActivity.FinishAllActivities();
                        GUILayer.PIDevice.ExitApp();
                    }
                    catch (Exception ex)
                    {
                        // After logging, the whole exit sequence runs again from the start.
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.EXCEPTION, "Exception Exit app:" + ex.StackTrace));
                        Application.allThreads.ForEach(thread => { thread.Abort(); });
                        Application.pOfflineStatusIcon.RemoveIcon();
                        GUILayer.ELActivity.FinishAllActivities();
                        GUILayer.PIDevice.ExitApp();
                    }

                }
                else
                {
                    // Choosing No only closes the box and leaves the app running.
                    PIAlertBox.Close();
                }
            });
        }
        
        private void FillBurger()
        {
            var pTransportOrder = default(CTransportOrder);
            // The row is read while the database lock is held; only whether an order exists
            // matters here.
            using (CSQL.LockDb())
            {
                pTransportOrder = CSQL.pDBLocked.Table<CTransportOrder>().FirstOrDefault();
            }
            left_drawer.Add(new BurgerListViewItem(1, "burgermenue_bms_einstellungen", GetRes("TitleLabelSettings"), true, "", ""));
            left_drawer.Add(new BurgerListViewItem(2, "burgermenue_bms_start", GetRes("AppMainMenu"), false, "", ""));
            // Tour overview (3) and finished stops (4) are added only when at least one transport
            // order exists.
            if (pTransportOrder != null)
            {
                left_drawer.Add(new BurgerListViewItem(3, "burgermenue_mt_lkw", GetRes("TitleLabelTourOverview"), false, "", ""));
                left_drawer.Add(new BurgerListViewItem(4, "burgermenue_mt_finishedstops", GetRes("TitleLabelFinishedStops"), false, "", ""));
            }
            left_drawer.Add(new BurgerListViewItem(5, "startseite_mt_refresh", GetRes("TitleLabelRefresh"), false , "", ""));
            left_drawer.Add(new BurgerListViewItem(6, "burgermenue_bms_beenden", GetRes("TitleLabelExit"), false, "", ""));
        }

        #endregion

        public override int FormTag
        {
            get { return 1119; }
        }

        public override List<Thread> AllApplicationThreads()
        {
            // Returns the shared application list itself, so the base form sees threads added
            // elsewhere.
            return Application.allThreads;
        }

        public override List<IWorkerThread> AllApplicationWorkerThreads()
        {
            return Application.allWorkerThreads;
        }

        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
        {
            // Intentionally a no-op for this form.
            return;
        }
    }
}
