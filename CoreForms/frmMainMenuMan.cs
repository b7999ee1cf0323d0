using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Preferences;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.GridLayout.Widget;
using AndroidX.LocalBroadcastManager.Content;
using DatabaseLib;
using GeoLocationService;
using GUILayer;
using SQLite;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Timers;
using System.Xml;
using ThreadInterface;
using CLocation = Android.Locations.Location;
using GridLayout = AndroidX.GridLayout.Widget.GridLayout;
using Fennenix.Mobil.BaseLib;

namespace CoreForms
{

    public class frmMainMenuMan : PIForm, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        public enum EOrderImportResult
        {
            SUCCESS = 1,
            TRANSPORT_ORDER_TYPE_MISSMATCH = 2,
            ORDER_IS_ALREADY_IMPORTED = 3
        }

        /// <summary>
        /// Connects Android's bind callbacks to this form. When the service connects, it stores the
        /// service on the form, marks the form as bound, sets the application-wide started flag,
        /// and then runs startAction. Both pActivity and startAction must be assigned before
        /// FormBindService is called; InitForm does this before any FormOnStart can bind.
        /// </summary>
        private class CustomServiceConnection : Java.Lang.Object, IServiceConnection
        {
            /// <summary>
            /// The form whose Service and Bound fields the callbacks write. A null value here makes
            /// both callbacks throw.
            /// </summary>
            public frmMainMenuMan pActivity { get; set; }

            /// <summary>
            /// Runs once per connection, after the service reference has been stored. InitForm
            /// points it at StartAction.
            /// </summary>
            public Action startAction { get; set; }

            public void OnServiceConnected(ComponentName name, IBinder service)
            {
                // The binder is cast directly, so binding to a service whose binder is another
                // type throws InvalidCastException inside the callback.
                LocationUpdatesServiceBinder binder = (LocationUpdatesServiceBinder)service;
                pActivity.Service = binder.GetLocationUpdatesService();
                pActivity.Bound = true;
                // This flag lives on Application, not on the form, so a second instance of the
                // form sees the service as already started and does not bind again in FormOnStart.
                Application.pbGeoServiceIsStarted = true;
                // The location request starts only after Service and Bound are set, because
                // StartAction uses Service.
                startAction();
            }

            public void OnServiceDisconnected(ComponentName name)
            {
                // Clearing the service and the application flag here lets the next FormOnStart
                // bind again. FormOnStop checks Bound, so after a disconnect it does not try to
                // unbind.
                pActivity.Service = null;
                Application.pbGeoServiceIsStarted = false;
                pActivity.Bound = false;
            }
        }

        private class MyReceiver : BroadcastReceiver
        {
            public Context Context { get; set; }

            public override void OnReceive(Context context, Intent intent)
            {
            }
        }

        private frmWaitingDialog waitingDialog;

        private ArrayAdapter mRightAdapter;

        /// <summary>
        /// The order whose stops DataImported shows. It is set by the order import handler, by
        /// MainFormShown and by btnRefresh_Click before an update import starts. While it is null,
        /// the stop lookup searches every stop in the table.
        /// </summary>
        public CTransportOrder pActiveTransportOrder { get; set; }

        private PILayoutBurgerList changeBurgerList;

        private List<string> mRightDataSet;

        private PIListView left_drawer;

        /// <summary>
        /// Hosts the dashboard tiles built from the XML. SetButtonState finds tiles in it by tag,
        /// so it must be non-null and already filled whenever a tile state is changed.
        /// </summary>
        private GridLayout gridLayout;

        /// <summary>
        /// Created only when the dashboard XML contains an ELViewFlipper control. Several import
        /// handlers return early or skip their view work while it is null.
        /// </summary>
        private PIViewFlipper vFlipper;

        /// <summary>
        /// The compass tile, which exists only when the XML contains an ELNavigationCompass
        /// control. pUpdateCompassGeos and the target setting check it for null.
        /// </summary>
        private PINavigationImageView navigationView;

        private System.Timers.Timer myTimer;

        private PILinearLayout hiddenMenu;

        private PILinearLayout hiddenMenuWorkTime;

        /// <summary>
        /// Collects every button tile in creation order, both plain and status buttons. Later code
        /// finds the messages tile here by pName "btnDriver".
        /// </summary>
        private List<PIButtonWithText> buttonList;

        /// <summary>
        /// The compass target. It is set from the current stop's coordinates by the order import
        /// handler and by MainFormShown. Until it is set, incoming location updates do not redraw
        /// the compass.
        /// </summary>
        private Location targetLogation;

        /// <summary>
        /// Background colour for the popups and the drawer items. It must be a string that
        /// Color.ParseColor accepts, because InitForm parses it right after choosing it.
        /// </summary>
        private string pItemColor;

        /// <summary>
        /// Text colour handed to each drawer item in FillBurger.
        /// </summary>
        private string pTextColor;

        /// <summary>
        /// Background colour applied to every button and compass tile through Color.ParseColor, so
        /// an unparsable value throws while the grid is built.
        /// </summary>
        private string pButtonColor;

        public PIImage mainLogo;

        private MyReceiver myReceiver;

        /// <summary>
        /// Set by the connection callback and cleared on disconnect. StartAction calls into it
        /// without a null check, so it may only run after OnServiceConnected has stored it.
        /// </summary>
        private LocationUpdatesService Service;

        /// <summary>
        /// True only between a successful connect and either FormOnStop or a disconnect. It guards
        /// FormUnbindService so that an unbind without a prior bind is never attempted.
        /// </summary>
        private bool Bound;

        private CustomServiceConnection ServiceConnection;

        /// <summary>
        /// The scan forms are kept in fields so that the BarcodeReadingFinish delegates and
        /// GetTransportOrderAction can close the instance that is open.
        /// </summary>
        private frmDolphinTransportOrderScan tOrderDolphinScan;

        private frmTransportOrderScan tOrderScan;

        /// <summary>
        /// Set in InitForm. ExitApp goes through it, so calling ExitApp before any InitForm throws
        /// NullReferenceException.
        /// </summary>
        public static frmMainMenuMan pInstance { get; set; }

        /// <summary>
        /// Holds whatever barcode the last scan form reported, including null.
        /// GetTransportOrderAction reads psBarcode from it without a null check.
        /// </summary>
        public CBarcode pScanBarcode { get; set; }

        /// <summary>
        /// The steps must stay in this order. The colours are chosen first because the popups and
        /// tiles parse them. The connection object must exist before FormOnStart binds. buttonList
        /// must exist before ParseDocumentAndUpdateUi adds buttons to it. The grid must be filled
        /// before SetButtonState looks for the btnOrders tile, which must then exist.
        /// </summary>
        public override void InitForm()
        {
            mainLogo = GetControl<PIImage>("mainLogo");
            pInstance = this;
            // QUAVEVIO, TEST2 and JALVARO take colors from CAppColor, or the organisation unit colors
            // when there is none. The default branch falls back to the organisation unit colors for
            // each missing value.
            if (Application.peCustomerSetting == Application.ECustomerSetting.QUAVEVIO || Application.peCustomerSetting == Application.ECustomerSetting.TEST2)
            {
                // GetAppColor on the driver's organisation unit may return null, and only then are
                // the unit's own colours used.
                CAppColor appColor = CDriver.GetCurrentDriver().pOU.GetAppColor;
                if (appColor != null)
                {
                    // In this branch, each value is copied from the app colour as is. A null
                    // member is not replaced, unlike in the default branch below.
                    pItemColor = appColor.psPopupBackgroundColor;
                    pTextColor = appColor.psButtonTextColor;
                    pButtonColor = appColor.psButtonColor;
                }
                else
                {
                    pItemColor = CDriver.GetCurrentDriver().pOU.psColor;
                    pTextColor = CDriver.GetCurrentDriver().pOU.psTextColor;
                    pButtonColor = CDriver.GetCurrentDriver().pOU.psColor;
                }
                // The logo resource is chosen together with the customer setting. Every branch
                // sets it, so mainLogo must have been found by GetControl before this point.
                mainLogo.SetImageResource("quavevio_mainlogo");
            }
            else if (Application.peCustomerSetting == Application.ECustomerSetting.JALVARO)
            {
                CAppColor appColor2 = CDriver.GetCurrentDriver().pOU.GetAppColor;
                if (appColor2 != null)
                {
                    pItemColor = appColor2.psPopupBackgroundColor;
                    pTextColor = appColor2.psButtonTextColor;
                    pButtonColor = appColor2.psButtonColor;
                }
                else
                {
                    pItemColor = CDriver.GetCurrentDriver().pOU.psColor;
                    pTextColor = CDriver.GetCurrentDriver().pOU.psTextColor;
                    pButtonColor = CDriver.GetCurrentDriver().pOU.psColor;
                }
                mainLogo.SetImageResource("jalvaro_mainlogo");
            }
            else
            {
                mainLogo.SetImageResource("fennenixlogo");
                CAppColor appColor3 = CDriver.GetCurrentDriver().pOU.GetAppColor;
                if (appColor3 != null)
                {
                    // Each colour falls back on its own. For example, an app colour with a popup
                    // background but no button colour gives pItemColor from the app colour and
                    // pButtonColor from the unit's psColor.
                    pItemColor = ((appColor3.psPopupBackgroundColor == null) ? CDriver.GetCurrentDriver().pOU.psColor : appColor3.psPopupBackgroundColor);
                    pTextColor = ((appColor3.psButtonTextColor == null) ? CDriver.GetCurrentDriver().pOU.psTextColor : appColor3.psButtonTextColor);
                    pButtonColor = ((appColor3.psButtonColor == null) ? CDriver.GetCurrentDriver().pOU.psColor : appColor3.psButtonColor);
                }
                else
                {
                    pItemColor = CDriver.GetCurrentDriver().pOU.psColor;
                    pTextColor = CDriver.GetCurrentDriver().pOU.psTextColor;
                    pButtonColor = CDriver.GetCurrentDriver().pOU.psColor;
                }
            }
            // The device row stores the help XML. If no device row exists yet, one is created
            // here.
            using (CSQL.LockDb())
            {
                // Only the first device row is read and updated. Further rows, if any, keep their
                // old help XML.
                CDevice cDevice = CSQL.pDBLocked.Table<CDevice>().FirstOrDefault();
                // GetHelpXml measures the screen to choose its resource, so the activity window
                // must already be available at this point.
                string helpXml = GetHelpXml();
                if (cDevice != null)
                {
                    cDevice.psHelpXml = helpXml;
                    CSQL.pDBLocked.Update(cDevice);
                }
                else
                {
                    cDevice = new CDevice
                    {
                        psName = "Meins",
                        psHelpXml = helpXml
                    };
                    // The insert runs inside the same lock as the lookup, so a concurrent InitForm
                    // cannot slip in between the check and the insert.
                    CSQL.pDBLocked.Insert(cDevice);
                }
            }
            // The receiver is only created here. FormOnResume registers it and FormOnPause
            // unregisters it.
            myReceiver = new MyReceiver
            {
                Context = GetMForm()
            };
            ServiceConnection = new CustomServiceConnection
            {
                pActivity = this,
                startAction = StartAction
            };
            // This list is created before the grid is parsed, because CreateELButton and
            // CreateELButtonWithStatus add to it.
            buttonList = new List<PIButtonWithText>();
            // These subscriptions are undone in RemoveEventHandler. Adding them twice would run
            // each handler twice.
            AddEventHandler();
            // Both popup panels are coloured with pItemColor. OpenWorkTimePopUpDialog and
            // OpenErrroMessagePopUpDialog later find their buttons and label inside these panels.
            hiddenMenuWorkTime = GetControl<PILinearLayout>("HiddenMenuWorkTime");
            // pItemColor must hold a parsable color by now. ParseColor throws on null or invalid
            // text.
            hiddenMenuWorkTime.SetBackgroundColor(Android.Graphics.Color.ParseColor(pItemColor));
            hiddenMenu = GetControl<PILinearLayout>("HiddenMenu");
            hiddenMenu.SetBackgroundColor(Android.Graphics.Color.ParseColor(pItemColor));

            // MainFormShown does the work that depends on the visible form, such as badges,
            // workers and the tile contents. FormClosed detaches the drawer click delegate.
            FormShown += MainFormShown;
            FormClosed += FrmMainMenuBurger_FormClosed;
            left_drawer = GetControl<PIListView>("left_drawer");
            // The drawer items added by FillBurger are rendered through BurgerAdapter.
            left_drawer.SetAdapterType(typeof(BurgerAdapter));
            // EditClick is a static delegate shared by every form that uses the burger adapter.
            // Whichever form assigns it last receives the drawer clicks, which is why this form
            // sets it again in FormOnResume and MainFormShown.
            BurgerAdapter_Base.EditClick = (Action<int>)ClickMenu;
            // With no dashboardgrid view, no tiles are built, and vFlipper and navigationView stay
            // null. The handlers check for that.
            gridLayout = GetMForm().FindViewById<GridLayout>(PIResourceExternal.GetId("dashboardgrid"));
            if (gridLayout != null)
            {
                // Any children of the grid view are removed first, so the XML tiles are its only
                // content.
                gridLayout.RemoveAllViews();
                XmlDocument xmlDocument = LoadDataXML();
                if (xmlDocument != null)
                {
                    // The grid's row and column counts are set before any tile is added, so the
                    // cells that the tiles' specs name exist when the views are attached.
                    ConfigGrid(xmlDocument);
                    ParseDocumentAndUpdateUi(xmlDocument);
                }
            }
            CTransportOrder cTransportOrder = null;
            List<CTransportOrder> list = new List<CTransportOrder>();
            using (CSQL.LockDb())
            {
                // Only orders of the logged-in driver count for the btnOrders tile state.
                int icurrentDriverOId = CDriver.GetCurrentDriver().pi4OId;
                list = (from t in CSQL.pDBLocked.Table<CTransportOrder>()
                        where t.pi4DriverOId == icurrentDriverOId && (t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.New || t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Accept || t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active)
                        select t).ToList();
            }
            // An order that is already started (acceptedStarted) wins. Only when there is none is
            // the first new or assigned order taken. The same rule is repeated in the import
            // handlers and in MainFormShown.
            if (list.Any((CTransportOrder t) => t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active))
            {
                cTransportOrder = list.Where((CTransportOrder t) => t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active).FirstOrDefault();
            }
            else
            {
                cTransportOrder = list.Where((CTransportOrder t) => t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Accept || t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.New).FirstOrDefault();
            }
            if (cTransportOrder != null)
            {
                // The orders tile is dimmed and disabled when the current driver has no new,
                // accepted or active order.
                SetButtonState("btnOrders", state: true);
            }
            else
            {
                SetButtonState("btnOrders", state: false);
            }
            // FillBurger runs last, so the drawer reflects the orders and stops present after the
            // grid has been built.
            FillBurger();
        }

        private void StartAction()
        {
            Service.RequestLocationUpdates(GetMForm(), SaveGeoLocationInDB);
        }

        /// <summary>
        /// Unregisters the receiver that FormOnResume registered. The two calls must stay paired,
        /// because each resume registers it again.
        /// </summary>
        public void FormOnPause()
        {
            LocalBroadcastManager.GetInstance(GetMForm()).UnregisterReceiver(myReceiver);
        }

        public void FormOnResume()
        {
            // Local broadcasts with this action are delivered to myReceiver only between resume
            // and pause.
            LocalBroadcastManager.GetInstance(GetMForm()).RegisterReceiver(myReceiver, new IntentFilter("com.xamarin.LocUpdFgService.broadcast"));
            // EditClick is cleared when the form closes and restored here, so drawer clicks reach
            // this form again.
            if ((object)BurgerAdapter_Base.EditClick == null)
            {
                BurgerAdapter_Base.EditClick = (Action<int>)ClickMenu;
            }
            // The worker events that ClickMenu detached before opening another form are attached
            // again; removing them first keeps each handler attached once.
            RemoveEventHandler();
            AddEventHandler();
        }

        public void FormOnStart()
        {
            // The listener is registered on start and removed on stop, so preference changes reach
            // this form only while it is started.
            PreferenceManager.GetDefaultSharedPreferences(GetMForm()).RegisterOnSharedPreferenceChangeListener(this);
            // The service is bound only once per application. pbGeoServiceIsStarted is cleared
            // when the service disconnects.
            if (!Application.pbGeoServiceIsStarted)
            {
                Intent intent = new Intent(GetMForm(), typeof(LocationUpdatesService));
                // The binding is asynchronous. Service and Bound are only set later, when
                // OnServiceConnected runs.
                GetMForm().FormBindService(intent, ServiceConnection);
            }
        }

        /// <summary>
        /// Stops location service binding and preference listening for this form. It undoes what
        /// FormOnStart set up.
        /// </summary>
        public void FormOnStop()
        {
            // Unbinding happens only when a connection was made, because Bound is set in
            // OnServiceConnected.
            if (Bound)
            {
                GetMForm().FormUnbindService(ServiceConnection);
                Bound = false;
            }
            PreferenceManager.GetDefaultSharedPreferences(GetMForm()).UnregisterOnSharedPreferenceChangeListener(this);
        }

        /// <summary>
        /// Raised by the message worker after an import. It can only turn the badge on.
        /// MainFormShown is the place where the badge is also turned off.
        /// </summary>
        private void PPushMessageWorkerThread_pOnDataImported(object arg1, PushMessageWorkerProcess.NewDataEventArgs arg2)
        {
            // While the messages form is the last created form, no badge is raised.
            if (GUILayer.ELActivity.pLastCreatedForm.m_piForm is frmMessages)
            {
                return;
            }
            // The unread-message badge lives on the button whose id is btnDriver. The cast assumes
            // that button was created as ELButtonWithStatus.
            PIButtonWithTextAndStatusImage btnMessages = (PIButtonWithTextAndStatusImage)buttonList.Where((PIButtonWithText b) => b.pName == "btnDriver").FirstOrDefault();
            // This is null when the dashboard XML defines no btnDriver tile, and then nothing
            // happens.
            if (btnMessages != null)
            {
                using (CSQL.LockDb())
                {
                    RunOnUiThread(delegate
                    {
                        int icurrentDriverOId = CDriver.GetCurrentDriver().pi4OId;
                        // The badge is shown when at least one message of the current driver still
                        // has the New badge state.
                        if (CSQL.pDBLocked.Table<CMessage>().Where((CMessage m) => m.pi4DriverOId == icurrentDriverOId && m.peMessageBadgeState == EMessageBadgeState.New).ToList().Count > 0)
                        {
                            btnMessages.SetStatusImageVisible(visible: true);
                            btnMessages.BlinkImage(start: true);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Updates arrive on the worker thread. The compass is redrawn on the UI thread and only
        /// once both the view and a target stop exist.
        /// </summary>
        private void pUpdateCompassGeos(object arg1, GeoTrackingCompassWorkerProcess.GeoDataEventArgs arg2)
        {
            if (arg1 is Location)
            {
                // The location comes in as the sender argument. Other sender types are ignored.
                Location currentLocation = (Location)arg1;
                if (navigationView != null && targetLogation != null)
                {
                    RunOnUiThread(delegate
                    {
                        // The compass is given both the target and the current position on each
                        // update, so it recomputes from scratch every time.
                        navigationView.UpdateLocation(this, targetLogation, currentLocation);
                    });
                }
            }
        }

        /// <summary>
        /// Slides the work time panel down and then reports the pressed button. The action is
        /// invoked right away, without waiting for the animation to finish.
        /// </summary>
        private void CloseWorkTimePopUpDialog(bool status, Action<bool> action)
        {
            Animation anim = AnimationUtils.LoadAnimation(GetMForm(), PIResourceExternal.GetAnimationResource("bottom_down"));
            // CloseLoginAnimationListener receives the panel, so it can act on that panel when the
            // animation ends.
            anim.SetAnimationListener(new CloseLoginAnimationListener(hiddenMenuWorkTime));
            hiddenMenuWorkTime.StartAnimation(anim);
            action(status);
        }

        // The actions of the open popups; their buttons' handlers are attached at the first opening.
        private Action<bool> m_WorkTimeAction;
        private Action m_ErrorMessageAction;

        /// <summary>
        /// Slides the work time panel up. The start and stop click handlers are attached only on
        /// the first call, while the field is still null, so repeated openings do not stack
        /// handlers.
        /// </summary>
        private void OpenWorkTimePopUpDialog(string sErrorMessage, Action<bool> action)
        {
            Animation anim = AnimationUtils.LoadAnimation(GetMForm(), PIResourceExternal.GetAnimationResource("bottom_up"));
            if (m_WorkTimeAction == null)
            {
                ((PIControl)hiddenMenuWorkTime.GetControl<PIButton>("btnWorkTimeStart")).Click += delegate
                {
                    // The start button reports true and the stop button reports false to the
                    // stored action.
                    CloseWorkTimePopUpDialog(status: true, m_WorkTimeAction);
                };
                ((PIControl)hiddenMenuWorkTime.GetControl<PIButton>("btnWorkTimeStop")).Click += delegate
                {
                    CloseWorkTimePopUpDialog(status: false, m_WorkTimeAction);
                };
            }
            m_WorkTimeAction = action;
            hiddenMenuWorkTime.StartAnimation(anim);
        }

        /// <summary>
        /// Slides the info panel down and then runs the stored OK action right away.
        /// </summary>
        private void CloseErrorMessagePopUpDialog(Action action)
        {
            Animation anim = AnimationUtils.LoadAnimation(GetMForm(), PIResourceExternal.GetAnimationResource("bottom_down"));
            anim.SetAnimationListener(new CloseLoginAnimationListener(hiddenMenu));
            hiddenMenu.StartAnimation(anim);
            action();
        }

        /// <summary>
        /// Shows sErrorMessage in the InfoDialog label of the info panel and slides it up. The OK
        /// handler is attached only once, on the first call.
        /// </summary>
        private void OpenErrroMessagePopUpDialog(string sErrorMessage, Action action)
        {
            Animation anim = AnimationUtils.LoadAnimation(GetMForm(), PIResourceExternal.GetAnimationResource("bottom_up"));
            PILabel control = ((PIControl)hiddenMenu).GetControl<PILabel>("InfoDialog");
            // If the panel has no InfoDialog label, the popup still opens, but without a message
            // text.
            if (control != null)
            {
                control.pText = sErrorMessage;
            }
            if (m_ErrorMessageAction == null)
            {
                ((PIControl)hiddenMenu.GetControl<PIButton>("btnInfoDialogOk")).Click += delegate
                {
                    CloseErrorMessagePopUpDialog(m_ErrorMessageAction);
                };
            }
            m_ErrorMessageAction = action;
            hiddenMenu.StartAnimation(anim);
        }

        /// <summary>
        /// Runs as the OK action of the popup that reports a successful update import. It shows the
        /// current stop of pActiveTransportOrder in the tour view and then switches to the stop
        /// page.
        /// </summary>
        public void DataImported()
        {
            // A null pActiveTransportOrder makes the stop lookup search all stops in the database.
            CTourStop currentStop = GetCurrentActiveTourStop(pActiveTransportOrder);
            if (currentStop != null)
            {
                // The order is taken from the stop, not from pActiveTransportOrder, so the finish
                // flag matches the stop's own order, including when the lookup searched all stops.
                CTransportOrder tOrder = currentStop.pTransportOrder;
                RunOnUiThread(delegate
                {
                    // Started orders show the tour view with isFinish true.
                    if (tOrder.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active)
                    {
                        vFlipper.SetTourDataView(currentStop.psName, currentStop.GetShortAddressString(), currentStop.pi4Sequence, isFinish: true);
                    }
                    else
                    {
                        vFlipper.SetTourDataView(currentStop.psName, currentStop.GetShortAddressString(), currentStop.pi4Sequence, isFinish: false);
                    }
                });
            }
            // The stop page is shown even when no stop was found. In that case the view keeps
            // whatever tour data it showed before.
            RunOnUiThread(delegate
            {
                vFlipper.ShowChild("layTourStop");
            });
        }

        /// <summary>
        /// Raised by the update worker when an update import fails. The panel is made visible first
        /// and then animated up with the error text. DataError runs when OK is pressed.
        /// </summary>
        private void pPushUpdateOrderWorkerThread_pOnDataImportError(object arg1, PushUpdateOrderWorkerProcess.NewDataUpdateEventArgs arg2)
        {
            RunOnUiThread(delegate
            {
                ((PIControl)hiddenMenu).pbVisible = true;
                // GetRes looks up the text resource by key, so the popup text follows the app's
                // language.
                OpenErrroMessagePopUpDialog(GetRes("UpdateDataImportError"), DataError);
            });
        }

        private void DataError()
        {
            // After an update error, the stop page is shown again, replacing the loading view that
            // btnRefresh_Click showed.
            RunOnUiThread(delegate
            {
                vFlipper.ShowChild("layTourStop");
            });
        }

        /// <summary>
        /// Raised when an update import finds nothing new. The stop page is restored at once, and
        /// the OK action is DataNoImported.
        /// </summary>
        private void pPushUpdateOrderWorkerThread_pOnNoDataImported(object arg1, PushUpdateOrderWorkerProcess.NewDataUpdateEventArgs arg2)
        {
            RunOnUiThread(delegate
            {
                ((PIControl)hiddenMenu).pbVisible = true;
                OpenErrroMessagePopUpDialog(GetRes("NoUpdateDataImported"), DataNoImported);
                vFlipper.ShowChild("layTourStop");
            });
        }

        private void DataNoImported()
        {
        }

        /// <summary>
        /// Raised when an update import stored new data. The tour view is only refreshed when the
        /// user confirms the popup, through DataImported.
        /// </summary>
        private void pPushUpdateOrderWorkerThread_pOnDataImported(object arg1, PushUpdateOrderWorkerProcess.NewDataUpdateEventArgs arg2)
        {
            RunOnUiThread(delegate
            {
                ((PIControl)hiddenMenu).pbVisible = true;
                OpenErrroMessagePopUpDialog(GetRes("UpdateDataImported"), DataImported);
            });
        }

        /// <summary>
        /// Raised when a full order import found nothing. It decides between the tour view and the
        /// not-found page by what the database already holds for the current driver.
        /// </summary>
        private void pPushOrderWorkerThread_pOnNoDataImported(object arg1, PushOrderWorkerProcess.NewDataEventArgs arg2)
        {
            // Without a view flipper there is nothing to update. The orders tile state is also
            // left unchanged in that case.
            if (vFlipper == null)
            {
                return;
            }
            CTransportOrder cTransportOrder = null;
            List<CTransportOrder> source = new List<CTransportOrder>();
            using (CSQL.LockDb())
            {
                int icurrentDriverOId = CDriver.GetCurrentDriver().pi4OId;
                source = (from t in CSQL.pDBLocked.Table<CTransportOrder>()
                          where t.pi4DriverOId == icurrentDriverOId && (t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.New || t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Accept || t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active)
                          select t).ToList();
            }
            // This uses the same rule as InitForm: an active order is preferred, otherwise the
            // first new or accepted order is taken.
            if (source.Any((CTransportOrder t) => t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active))
            {
                cTransportOrder = source.Where((CTransportOrder t) => t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active).FirstOrDefault();
            }
            else
            {
                cTransportOrder = source.Where((CTransportOrder t) => t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Accept || t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.New).FirstOrDefault();
            }
            if (cTransportOrder != null)
            {
                RunOnUiThread(delegate
                {
                    // Placeholder values are shown while an open order exists but this import
                    // delivered nothing new.
                    vFlipper.SetTourDataView("", "", 0, isFinish: false);
                    SetButtonState("btnOrders", state: true);
                });
            }
            else
            {
                RunOnUiThread(delegate
                {
                    // When the driver has no open order at all, the not-found page is shown and
                    // the orders tile is disabled.
                    vFlipper.ShowChild("layNotFound");
                    SetButtonState("btnOrders", state: false);
                });
            }
            if (navigationView != null)
            {
                RunOnUiThread(delegate
                {
                    // Without fresh order data, the compass title shows the no-GPS text instead of
                    // a target.
                    navigationView.lblTitle.Text = GetRes("NoGPSDataLabel");
                });
            }
        }

        /// <summary>
        /// Disabled tiles stay visible at 20% opacity. A missing tag throws, because the view is
        /// not null-checked.
        /// </summary>
        private void SetButtonState(string button, bool state)
        {
            // FindViewWithTag matches the tag that was set on the tile view elsewhere, here the
            // button name such as btnOrders. Disabling sets Enabled to false, so the tile stops
            // reacting to touches.
            LinearLayout linearLayout = (LinearLayout)gridLayout.FindViewWithTag(button);
            if (!state)
            {
                linearLayout.Alpha = 0.2f;
                linearLayout.Enabled = state;
            }
            else
            {
                linearLayout.Alpha = 1f;
                linearLayout.Enabled = state;
            }
        }

        /// <summary>
        /// Besides the worker event, this is also called directly by the scan callbacks,
        /// GetTransportOrderAction and MainFormShown. It re-reads the driver's open orders, chooses
        /// one by the same preference as InitForm, and then queues the view updates. The database
        /// work runs on the calling thread, and only view changes go through RunOnUiThread.
        /// </summary>
        private void pPushOrderWorkerThread_pOnDataImported(object arg1, PushOrderWorkerProcess.NewDataEventArgs arg2)
        {
            CTransportOrder tOrder = null;
            List<CTransportOrder> source = new List<CTransportOrder>();
            using (CSQL.LockDb())
            {
                int icurrentDriverOId = CDriver.GetCurrentDriver().pi4OId;
                source = (from t in CSQL.pDBLocked.Table<CTransportOrder>()
                          where t.pi4DriverOId == icurrentDriverOId && (t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.New || t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Accept || t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active)
                          select t).ToList();
            }
            if (source.Any((CTransportOrder t) => t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active))
            {
                tOrder = source.Where((CTransportOrder t) => t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active).FirstOrDefault();
            }
            else
            {
                tOrder = source.Where((CTransportOrder t) => t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Accept || t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.New).FirstOrDefault();
            }
            if (tOrder != null)
            {
                // pActiveTransportOrder is updated even when no view flipper exists, so a later
                // DataImported call uses this order.
                pActiveTransportOrder = tOrder;
                if (vFlipper != null)
                {
                    // The stop is searched in the order's own stop list. For example, new stops
                    // with sequences 4 and 2 give the stop with sequence 2.
                    CTourStop currentStop = GetCurrentActiveTourStop(tOrder);
                    if (currentStop != null)
                    {
                        RunOnUiThread(delegate
                        {
                            if (tOrder.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active)
                            {
                                vFlipper.SetTourDataView(currentStop.psName, currentStop.GetShortAddressString(), currentStop.pi4Sequence, isFinish: true);
                            }
                            else
                            {
                                vFlipper.SetTourDataView(currentStop.psName, currentStop.GetShortAddressString(), currentStop.pi4Sequence, isFinish: false);
                            }
                            SetButtonState("btnOrders", state: true);
                            // The drawer is rebuilt only when a current stop exists. With an order
                            // but no stop, the drawer keeps its previous items.
                            FillBurger();
                        });
                    }
                    else
                    {
                        // An order without any new stop still enables the orders tile, so the
                        // driver can open the order.
                        RunOnUiThread(delegate
                        {
                            SetButtonState("btnOrders", state: true);
                        });
                    }
                    // Calls from the worker thread are posted in order, so this runs after the
                    // tour data queued above. The stop page therefore shows data that has already
                    // been filled in.
                    RunOnUiThread(delegate
                    {
                        vFlipper.ShowChild("layTourStop");
                        if (navigationView != null && currentStop != null)
                        {
                            // The target location for the compass comes from the current stop's
                            // coordinates.
                            targetLogation = new Location("B");
                            targetLogation.Longitude = currentStop.dLongitude;
                            targetLogation.Latitude = currentStop.dLatitude;
                        }
                    });
                }
            }
        }

        public void SaveGeoLocationInDB(Location location)
        {
            if (location != null)
            {
                CGPSToDo cGPSToDo = new CGPSToDo();
                cGPSToDo.dtCreationDate = DateTime.Now;
                cGPSToDo.pi4GeoType = 0;
                cGPSToDo.pi4type = 0;
                // Accuracy is a float in metres and is truncated by the cast. For example, 12.7
                // becomes 12.
                cGPSToDo.pi4GeoAccuracy = (int)location.Accuracy;
                cGPSToDo.pi4Status = 1;
                cGPSToDo.pdLatitude = location.Latitude;
                cGPSToDo.pdLongitude = location.Longitude;
                // The insert takes the database lock, so it waits while an import holds the lock.
                using (CSQL.LockDb())
                {
                    CSQL.pDBLocked.Insert(cGPSToDo);
                }
            }
        }

        private void CreateGeoTodo(Location location)
        {
            CGPSToDo cGPSToDo = new CGPSToDo();
            cGPSToDo.dtCreationDate = DateTime.Now;
            cGPSToDo.pi4GeoType = 0;
            cGPSToDo.pi4type = 0;
            cGPSToDo.pi4GeoAccuracy = (int)location.Accuracy;
            cGPSToDo.pi4Status = 1;
            cGPSToDo.pdLatitude = location.Latitude;
            cGPSToDo.pdLongitude = location.Longitude;
            using (CSQL.LockDb())
            {
                CSQL.pDBLocked.Insert(cGPSToDo);
            }
        }

        /// <summary>
        /// Returns the new stop with the lowest sequence, or null when there is none. With an
        /// order, only that order's loaded stop list is searched. Without one, every stop in the
        /// table is searched, whatever order it belongs to.
        /// </summary>
        private CTourStop GetCurrentActiveTourStop(CTransportOrder tOrder)
        {
            CTourStop result = null;
            if (tOrder != null)
            {
                // The orderby runs in memory over pxlTourStops. The else branch lets the database
                // sort.
                result = (from t in tOrder.pxlTourStops
                          where t.peStatus == CTourStop.EStatus.NEW
                          orderby t.pi4Sequence
                          select t).FirstOrDefault();
            }
            else
            {
                using (CSQL.LockDb())
                {
                    result = (from t in CSQL.pDBLocked.Table<CTourStop>()
                              where t.peStatus == CTourStop.EStatus.NEW
                              orderby t.pi4Sequence
                              select t).FirstOrDefault();
                }
            }
            return result;
        }

        public void btnNavigation_Click()
        {
        }

        /// <summary>
        /// Opens the scan form that fits the device manufacturer and waits for its result. After a
        /// non-null barcode, the form is closed and the dashboard is refreshed from the database.
        /// This body is the same as btnScanTransportOrder_Click.
        /// </summary>
        public void btnPackageScan_Click_Click()
        {
            if (Application.peManufacturer == Application.EManufacturer.Dolphin)
            {
                tOrderDolphinScan = (frmDolphinTransportOrderScan)CreateForm(typeof(frmDolphinTransportOrderScan));
                tOrderDolphinScan.BarcodeReadingFinish = delegate (CBarcode barcode)
                {
                    // The barcode is stored before the form closes, so pScanBarcode always holds
                    // the latest result, including a null one.
                    pScanBarcode = barcode;
                    tOrderDolphinScan.Close(closeActivity: true);
                    if (barcode != null)
                    {
                        // After a scan, the tile view is refreshed from the database as if an
                        // import had finished. The scan itself is not imported here.
                        pPushOrderWorkerThread_pOnDataImported(this, new PushOrderWorkerProcess.NewDataEventArgs(PushOrderWorkerProcess.NewDataEventArgs.EDataType.Orders));
                    }
                };
                // The form is shown non-modally, so this method returns at once and all further
                // work happens in the delegate.
                tOrderDolphinScan.Show(showModal: false);
            }
            else
            {
                tOrderScan = (frmTransportOrderScan)CreateForm(typeof(frmTransportOrderScan));
                tOrderScan.BarcodeReadingFinish = delegate (CBarcode barcode)
                {
                    pScanBarcode = barcode;
                    tOrderScan.Close(closeActivity: true);
                    if (barcode != null)
                    {
                        pPushOrderWorkerThread_pOnDataImported(this, new PushOrderWorkerProcess.NewDataEventArgs(PushOrderWorkerProcess.NewDataEventArgs.EDataType.Orders));
                    }
                };
                tOrderScan.Show(showModal: false);
            }
        }

        /// <summary>
        /// Same flow as btnPackageScan_Click_Click. The scanned barcode is stored in pScanBarcode,
        /// and the tile view is refreshed when it is not null.
        /// </summary>
        public void btnScanTransportOrder_Click()
        {
            if (Application.peManufacturer == Application.EManufacturer.Dolphin)
            {
                tOrderDolphinScan = (frmDolphinTransportOrderScan)CreateForm(typeof(frmDolphinTransportOrderScan));
                tOrderDolphinScan.BarcodeReadingFinish = delegate (CBarcode barcode)
                {
                    pScanBarcode = barcode;
                    tOrderDolphinScan.Close(closeActivity: true);
                    if (barcode != null)
                    {
                        pPushOrderWorkerThread_pOnDataImported(this, new PushOrderWorkerProcess.NewDataEventArgs(PushOrderWorkerProcess.NewDataEventArgs.EDataType.Orders));
                    }
                };
                tOrderDolphinScan.Show(showModal: false);
            }
            else
            {
                tOrderScan = (frmTransportOrderScan)CreateForm(typeof(frmTransportOrderScan));
                tOrderScan.BarcodeReadingFinish = delegate (CBarcode barcode)
                {
                    pScanBarcode = barcode;
                    tOrderScan.Close(closeActivity: true);
                    if (barcode != null)
                    {
                        pPushOrderWorkerThread_pOnDataImported(this, new PushOrderWorkerProcess.NewDataEventArgs(PushOrderWorkerProcess.NewDataEventArgs.EDataType.Orders));
                    }
                };
                tOrderScan.Show(showModal: false);
            }
        }

        /// <summary>
        /// Asks the service for a transport order by the scanned barcode, imports the XML it
        /// returns, reports the per-shipment codes, closes the waiting dialog and the scan form,
        /// and refreshes the tiles. Any return code other than Ok only closes the dialogs.
        /// </summary>
        private void GetTransportOrderAction()
        {
            // GetTransportOrderAction uses pScanBarcode and waitingDialog, so both must be set
            // before it runs.
            string transportOrderWithSearchFromService = PIDevice.GetTransportOrderWithSearchFromService(pScanBarcode.psBarcode);
            if (PIDevice.GetReturnCode(transportOrderWithSearchFromService) == PIDevice.EResultCodes.Ok)
            {
                // An Ok code with an empty result means nothing was found. The dialogs are closed
                // without a refresh.
                if (string.IsNullOrEmpty(transportOrderWithSearchFromService))
                {
                    waitingDialog.Close(closeActivity: true);
                    if (Application.peManufacturer == Application.EManufacturer.Dolphin)
                    {
                        tOrderDolphinScan.Close(closeActivity: true);
                        return;
                    }
                    tOrderScan.Close(closeActivity: true);
                    return;
                }
                // ImportTourOrdersXML returns null when no order in the reply has the expected
                // type or when the import failed. In both cases nothing is reported.
                List<string> list = ImportTourOrdersXML(transportOrderWithSearchFromService);
                if (list != null && list.Count > 0)
                {
                    // Each entry is "serverId|code", built by ImportOrdersXMLTour.
                    PIDevice.UpdateTodoStatus(list);
                }
                waitingDialog.Close(closeActivity: true);
                if (Application.peManufacturer == Application.EManufacturer.Dolphin)
                {
                    tOrderDolphinScan.Close(closeActivity: true);
                }
                else
                {
                    tOrderScan.Close(closeActivity: true);
                }
                pPushOrderWorkerThread_pOnDataImported(this, new PushOrderWorkerProcess.NewDataEventArgs(PushOrderWorkerProcess.NewDataEventArgs.EDataType.Orders));
            }
            else
            {
                waitingDialog.Close(closeActivity: true);
                if (Application.peManufacturer == Application.EManufacturer.Dolphin)
                {
                    tOrderDolphinScan.Close(closeActivity: true);
                }
                else
                {
                    tOrderScan.Close(closeActivity: true);
                }
            }
        }

        /// <summary>
        /// Checks the reply type before importing. If any TransportOrder node has the type name
        /// "TourStop Load", the whole document is imported by ImportOrdersXMLTour, including any
        /// other TransportOrder nodes in it. If none has that type, null is returned and nothing is
        /// written.
        /// </summary>
        private List<string> ImportTourOrdersXML(string resultXML)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // Setting XmlResolver to null keeps LoadXml from resolving external entities or DTDs
            // referenced in the server XML.
            xmlDocument.XmlResolver = null;
            xmlDocument.LoadXml(resultXML);
            foreach (XmlNode item in xmlDocument.SelectNodes("/TransportOrdersTourStop-XML/TransportOrder"))
            {
                // A TransportOrder without a TransportOrderType child gives a null node here, and
                // GetTextSafe is then called on that null node.
                if (item.SelectSingleNode("TransportOrderType").GetTextSafe("NameResourceValue") == "TourStop Load")
                {
                    return ImportOrdersXMLTour(resultXML);
                }
            }
            return null;
        }

        /// <summary>
        /// Writes each new TransportOrder of the document to the database, with its shipments,
        /// positions, package units, stops, trailer changes and stop addresses. It returns a list
        /// of "serverShipmentId|code" strings. Inserts happen one at a time under separate locks,
        /// so other threads can read a partly imported order between the steps.
        /// </summary>
        private List<string> ImportOrdersXMLTour(string resultXML)
        {
            Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Import transportorder with tour stopsxml"));
            List<string> list = new List<string>();
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(resultXML);
                foreach (XmlNode item in xmlDocument.SelectNodes("/TransportOrdersTourStop-XML/TransportOrder"))
                {
                    // The reference is the key used to detect an order that has already been
                    // imported.
                    string sReference = item.GetTextSafe("Reference");
                    CTransportOrder cTransportOrder = null;
                    using (CSQL.LockDb())
                    {
                        cTransportOrder = (from t in CSQL.pDBLocked.Table<CTransportOrder>()
                                           where t.psReference == sReference
                                           select t).FirstOrDefault();
                    }
                    // An order whose reference already exists locally is skipped entirely,
                    // together with its shipments and stops.
                    if (cTransportOrder != null)
                    {
                        continue;
                    }
                    // The order is created as New with type None. The shipments and stops below
                    // attach to it through its pi4OId, which is only available after the insert
                    // further down.
                    CTransportOrder to = new CTransportOrder
                    {
                        pi4DriverOId = CDriver.GetCurrentDriver().pi4OId,
                        pi4GeoUpdateInterval = ((item.GetTextSafe("GeoTrackInterval") == null) ? 900000 : item.GetTextSafe("GeoTrackInterval").ToInt(900000)),
                        peTransportOrderStatus = CTransportOrder.ETransportOrderStatus.New,
                        psReference = sReference,
                        psTrailerID = item.GetTextSafe("TrailerID"),
                        psVehicleID = item.GetTextSafe("VehicleID"),
                        pi4ServerOId = item.Attributes["ObjectId"].InnerText.ToInt(),
                        psImportTNAlias = item.GetTextSafe("ImportTNAlias"),
                        psTransportEnd = item.GetTextSafe("TransportEnd"),
                        psTransportStart = item.GetTextSafe("TransportStart"),
                        pbIsOnLocationStart = ((item.GetTextSafe("IsOnLocationStart") == "1") ? true : false),
                        pbHasArrivedLocationEnd = ((item.GetTextSafe("HasArrivedLocationEnd") == "1") ? true : false),
                        pbHasLeftLocationStart = ((item.GetTextSafe("HasLeftLocationStart") == "1") ? true : false),
                        pi2NoOfTrailerChanges = item.GetTextSafe("NoOfTrailerChanges").ToInt(),
                        pi4ExternalOId = item.GetTextSafe("ExternalOId").ToInt()
                    };
                    // The roll card letter is matched case-sensitively. "Z", "V" and "D" map to
                    // their enum values, and anything else, such as "z", maps to NONE.
                    string textSafe = item.GetTextSafe("RollkartenTyp");
                    if (!string.IsNullOrEmpty(textSafe))
                    {
                        switch (textSafe)
                        {
                            case "Z":
                                to.peRollcardType = CTransportOrder.ERollcardType.Z;
                                break;
                            case "V":
                                to.peRollcardType = CTransportOrder.ERollcardType.V;
                                break;
                            case "D":
                                to.peRollcardType = CTransportOrder.ERollcardType.D;
                                break;
                            default:
                                to.peRollcardType = CTransportOrder.ERollcardType.NONE;
                                break;
                        }
                    }
                    else
                    {
                        to.peRollcardType = CTransportOrder.ERollcardType.NONE;
                    }
                    to.peTransportOrderType = CTransportOrder.ETransportOrderType.None;
                    using (CSQL.LockDb())
                    {
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert new transport order"));
                        // The shipments, stops and trailer changes below use to.pi4OId, so this
                        // insert must come before them.
                        CSQL.pDBLocked.Insert(to);
                    }
                    bool flag = false;
                    using (CSQL.LockDb())
                    {
                        // Every transport order in the table is scanned. A single DirectAssignLoad
                        // order anywhere in the table turns the flag on for all shipments of this
                        // import.
                        foreach (CTransportOrder item2 in CSQL.pDBLocked.Table<CTransportOrder>().ToList())
                        {
                            if (item2.peTransportOrderType == CTransportOrder.ETransportOrderType.DirectAssignLoad)
                            {
                                flag = true;
                                break;
                            }
                        }
                    }
                    if (flag)
                    {
                        // In that case each shipment of the order gets a code-2 entry, whether or
                        // not it is imported below.
                        foreach (XmlNode item3 in item.SelectNodes("Shipment"))
                        {
                            int num = item3.Attributes["ObjectId"].InnerText.ToInt();
                            // The returned list holds "serverId|code" strings that
                            // GetTransportOrderAction passes to PIDevice.UpdateTodoStatus. Code 2
                            // is added for every shipment whenever any freieFahrt order exists
                            // locally. A shipment can therefore also receive a 1 or a 3 entry
                            // below.
                            list.Add($"{num}|2");
                        }
                    }
                    // flag2 is reset after each use, so a duplicate found for one shipment does
                    // not affect the next one.
                    bool flag2 = false;
                    foreach (XmlNode item4 in item.SelectNodes("Shipment"))
                    {
                        int pi4ObjectId = item4.Attributes["ObjectId"].InnerText.ToInt();
                        List<COrder> list2 = null;
                        using (CSQL.LockDb())
                        {
                            // First duplicate check, by the shipment's ObjectId compared with
                            // pi4OIdServer. Both the master and the clone rows carry this id.
                            list2 = CSQL.pDBLocked.Table<COrder>().Where((COrder o) => o.pi4OIdServer == pi4ObjectId).ToList();
                        }
                        if (list2.Count > 0)
                        {
                            flag2 = true;
                        }
                        if (flag2)
                        {
                            // Code 3 marks a shipment that already exists locally, matched by its
                            // ObjectId. For example, "4711|3". No order rows are created for it.
                            list.Add($"{pi4ObjectId}|3");
                            flag2 = false;
                            continue;
                        }
                        int tdId = item4.GetTextSafe("ServerOId").ToInt();
                        List<COrder> list3 = null;
                        using (CSQL.LockDb())
                        {
                            // The whole COrder table is loaded for each shipment, so the cost of
                            // the import grows with the number of stored orders.
                            list3 = CSQL.pDBLocked.Table<COrder>().ToList();
                        }
                        // This is a second duplicate check, this time by the dispatch server id.
                        // All COrder rows are loaded and filtered in memory.
                        if (list3 != null && list3.Count > 0 && list3.Where((COrder o) => o.pi4OIdTranspoDispoServer == tdId).ToList().Count > 0)
                        {
                            list.Add($"{pi4ObjectId}|3");
                            flag2 = false;
                            continue;
                        }
                        COrder cOrder = new COrder();
                        cOrder.pxtCreationDate = DateTime.Now;
                        List<CInstruction> list4 = new List<CInstruction>();
                        // Code 1 marks a shipment that is newly imported. It is added before any
                        // inserts, so a later exception still leaves this entry in the returned
                        // list.
                        list.Add($"{pi4ObjectId}|1");
                        // The order is linked to the transport order inserted above. The clone
                        // gets the same link, because Clone runs after this assignment.
                        cOrder.pi4OTransportOrderId = to.pi4OId;
                        cOrder.peOrderBadgeState = COrder.EOrderBadgeState.New;
                        cOrder.pi4SequenceOnTransportOrder = item4.GetTextSafe("SequenceOnTransportOrder").ToInt();
                        // A missing ShipmentType node or code reaches the cast through ToInt. For
                        // example, code 7, which is neither Pickup nor Shipment, is stored as
                        // Pickup by the check below.
                        COrder.EOrderType peOrderType = (COrder.EOrderType)item4.SelectSingleNode("ShipmentType").GetTextSafe("Code").ToInt();
                        // Any shipment type code other than avisieren or zustellen is stored as
                        // avisieren.
                        if (peOrderType != COrder.EOrderType.Pickup && peOrderType != COrder.EOrderType.Shipment)
                        {
                            peOrderType = COrder.EOrderType.Pickup;
                        }
                        cOrder.peOrderType = peOrderType;
                        // The mode letter is matched case-sensitively. "V" and "L" map directly,
                        // and any other value, or none, maps to NONE.
                        string textSafe2 = item4.GetTextSafe("ModeOfTransportation");
                        if (!string.IsNullOrEmpty(textSafe2))
                        {
                            switch (textSafe2)
                            {
                                case "V":
                                    cOrder.peModeOfTransportation = COrder.EModeOfTransportation.V;
                                    break;
                                case "L":
                                    cOrder.peModeOfTransportation = COrder.EModeOfTransportation.L;
                                    break;
                                default:
                                    cOrder.peModeOfTransportation = COrder.EModeOfTransportation.NONE;
                                    break;
                            }
                        }
                        else
                        {
                            cOrder.peModeOfTransportation = COrder.EModeOfTransportation.NONE;
                        }
                        // AutoAccept decides the record state. A missing value or the text "null"
                        // leaves the order unprocessed. "N" leaves it unprocessed except for
                        // zustellen orders. Any other value accepts the order.
                        if (item4.GetTextSafe("AutoAccept") == null || item4.GetTextSafe("AutoAccept").ToLower() == "null")
                        {
                            cOrder.peRecordState = COrder.ERecordState.New;
                        }
                        else if (item4.GetTextSafe("AutoAccept") != "N" || cOrder.peOrderType == COrder.EOrderType.Shipment)
                        {
                            cOrder.peRecordState = COrder.ERecordState.Accept;
                        }
                        else
                        {
                            cOrder.peRecordState = COrder.ERecordState.New;
                        }
                        // A transport order setting with pbPickupPVAutoAccept overrides the
                        // AutoAccept result above and always accepts the order.
                        if (to.pSetting != null && to.pSetting.pbPickupPVAutoAccept)
                        {
                            cOrder.peRecordState = COrder.ERecordState.Accept;
                        }
                        string textSafe3 = item4.GetTextSafe("ShipmentNo");
                        // ShipmentNo becomes the order's reference, which is the value shown for
                        // the order, not a duplicate key. Duplicates are detected by the server
                        // ids above.
                        cOrder.psReference = textSafe3;
                        // For BRIVEVIO, Referenz2 and WerkAbladeStelle are merged. When both are
                        // present, they are joined by a newline with Referenz2 first. When only
                        // one is present, that one is used.
                        if (Application.peCustomerSetting == Application.ECustomerSetting.BRIVEVIO)
                        {
                            if (string.IsNullOrEmpty(item4.GetTextSafe("WerkAbladeStelle")))
                            {
                                cOrder.psReference2 = item4.GetTextSafe("Referenz2");
                            }
                            else if (string.IsNullOrEmpty(item4.GetTextSafe("Referenz2")))
                            {
                                cOrder.psReference2 = item4.GetTextSafe("WerkAbladeStelle");
                            }
                            else
                            {
                                // For example, Referenz2 "R-1" and WerkAbladeStelle "Gate 7" give
                                // "R-1" and "Gate 7" on two lines.
                                cOrder.psReference2 = $"{item4.GetTextSafe("Referenz2")}\n{item4.GetTextSafe("WerkAbladeStelle")}";
                            }
                        }
                        else
                        {
                            cOrder.psReference2 = item4.GetTextSafe("Referenz2");
                        }
                        cOrder.psAvisNo = item4.GetTextSafe("AvisNo");
                        // The dispatch server id is stored here so that the second duplicate check
                        // can match it on later imports.
                        cOrder.pi4OIdTranspoDispoServer = item4.GetTextSafe("ServerOId").ToInt();
                        cOrder.pi4OIdServer = item4.Attributes["ObjectId"].InnerText.ToInt();
                        cOrder.psPostageCode = item4.GetTextSafe("PostageCode");
                        cOrder.pr4GrossWeight = item4.GetTextSafe("GrossWeightUnit").ToFloat();
                        cOrder.pi4GrossWeightUnit = item4.GetTextSafe("GrossWeightUnit").ToInt();
                        cOrder.pr4ValueOfGoods = item4.GetTextSafe("GoodsValueAmount").ToFloat();
                        cOrder.pr4InsuranceValue = item4.GetTextSafe("InsuranceValueAmount").ToFloat();
                        cOrder.pr4COD = item4.GetTextSafe("CODValueAmount").ToFloat();
                        cOrder.psFreetext = item4.GetTextSafe("Freetext");
                        // pbFirstView starts as true for every imported order. The clone inherits
                        // the value through Clone.
                        cOrder.pbFirstView = true;
                        // Instructions are numbered from 0 in document order. For example, three
                        // HInstruction nodes get sequences 0, 1 and 2.
                        XmlNodeList xmlNodeList = item4.SelectNodes("HandlingInstructions/HInstruction");
                        if (xmlNodeList != null)
                        {
                            int num2 = 0;
                            foreach (XmlNode item5 in xmlNodeList)
                            {
                                CInstruction cInstruction = new CInstruction();
                                cInstruction.pi4Sequence = num2;
                                cInstruction.psCode = item5.GetTextSafe("HICode");
                                cInstruction.psText = item5.GetTextSafe("Text");
                                string textSafe4 = item5.GetTextSafe("Date");
                                // An instruction without a date keeps its default pxsDate and is
                                // marked as having no date, so readers must check pbDateAvailable
                                // first.
                                if (string.IsNullOrEmpty(textSafe4))
                                {
                                    cInstruction.pbDateAvailable = false;
                                }
                                else
                                {
                                    cInstruction.pbDateAvailable = true;
                                    // The server wraps timestamps as {ts '...'}. The prefix, the
                                    // quotes and the closing brace are stripped before
                                    // DateTime.Parse. If parsing fails, it throws into the outer
                                    // catch and stops the import.
                                    textSafe4 = textSafe4.Replace("{ts ", "").Replace("'", "").Replace("}", "");
                                    cInstruction.pxsDate = DateTime.Parse(textSafe4);
                                }
                                num2++;
                                list4.Add(cInstruction);
                            }
                        }
                        // psDescription1 and psDescription2 are only set when their text is
                        // non-empty. Otherwise they keep the default value of a new COrder.
                        if (!string.IsNullOrEmpty(item4.GetTextSafe("DescText1")))
                        {
                            cOrder.psDescription1 = item4.GetTextSafe("DescText1");
                        }
                        if (!string.IsNullOrEmpty(item4.GetTextSafe("DescText2")))
                        {
                            cOrder.psDescription2 = item4.GetTextSafe("DescText2");
                        }
                        // The combined description is built from both texts and the places. For
                        // example, "Pallets", "Glass" and a LoadingPlace of "Gate 3" give "Pallets
                        // Glass Ladestelle:Gate 3".
                        cOrder.psDescription = item4.GetTextSafe("DescText1");
                        if (!string.IsNullOrEmpty(item4.GetTextSafe("DescText2")))
                        {
                            cOrder.psDescription += " " + item4.GetTextSafe("DescText2");
                        }
                        if (!string.IsNullOrEmpty(item4.GetTextSafe("LoadingPlace")))
                        {
                            cOrder.psDescription += " Ladestelle:" + item4.GetTextSafe("LoadingPlace");
                        }
                        if (!string.IsNullOrEmpty(item4.GetTextSafe("UnloadingPlace")))
                        {
                            cOrder.psDescription += " Entladestelle:" + item4.GetTextSafe("UnloadingPlace");
                        }
                        // pr4GrossWeight was set earlier from GrossWeightUnit. This line
                        // overwrites it with GrossWeightValue.
                        cOrder.pr4GrossWeight = item4.GetTextSafe("GrossWeightValue").ToFloat();
                        // Hazardous materials are flagged only for the exact text "1".
                        cOrder.pbHazardousMaterials = item4.GetTextSafe("HazardousMaterials") == "1";
                        XmlNode xmlNode = item4.SelectSingleNode("PremiumOrders");
                        string text = "";
                        if (xmlNode != null)
                        {
                            foreach (XmlNode item6 in xmlNode.SelectNodes("POrder"))
                            {
                                string textSafe5 = item6.GetTextSafe("POrderId");
                                string textSafe6 = item6.GetTextSafe("POrderText");
                                // Premium orders are joined as "id|text#" when text is present, or
                                // "id#" when it is not. For example, A1 with text "x" and B2
                                // without text give "A1|x#B2#".
                                text = ((textSafe6 != null && textSafe6 != "") ? (text + textSafe5 + "|" + textSafe6 + "#") : (text + textSafe5 + "#"));
                            }
                            if (text != "")
                            {
                                // The trailing '#' is removed, so "A1|x#B2#" becomes "A1|x#B2". An
                                // empty or missing PremiumOrders section leaves "".
                                text = text.Substring(0, text.Length - 1);
                            }
                        }
                        cOrder.psPremiumOrder = text;
                        // Without a TimeSlot node, or with both sides empty, the time slot is
                        // stored as an empty string.
                        XmlNode xmlNode2 = item4.SelectSingleNode("TimeSlot");
                        if (xmlNode2 != null)
                        {
                            string textSafe7 = xmlNode2.GetTextSafe("From");
                            string textSafe8 = xmlNode2.GetTextSafe("To");
                            // An empty time slot is stored only when both From and To are "".
                            // Otherwise the localized label is built even if one side is empty.
                            if (textSafe7 == "" && textSafe8 == "")
                            {
                                cOrder.psTimeSlot = "";
                            }
                            else
                            {
                                // For example, a From of "08:00" and an empty To give the slot
                                // label, the from label, "08:00", " - ", the to label and a
                                // trailing space.
                                cOrder.psTimeSlot = GetRes("OrderDetail_OrderTimeSlot") + " " + GetRes("OrderDetail_OrderTimeSlotFrom") + " " + textSafe7 + " - " + GetRes("OrderDetail_OrderTimeSlotTo") + " " + textSafe8;
                            }
                        }
                        else
                        {
                            cOrder.psTimeSlot = "";
                        }
                        // Every shipment is stored twice: the original row and a clone marked
                        // pbIsClone whose order type is flipped between avisieren and zustellen.
                        // The tour stop linking further down relies on both rows existing, one of
                        // each type.
                        COrder cOrder2 = COrder.Clone(cOrder);
                        cOrder2.pbIsClone = true;
                        // Any type other than Pickup becomes Pickup, so a Shipment master gets a
                        // Pickup clone, and a Pickup master gets a Shipment clone.
                        cOrder2.peOrderType = ((cOrder2.peOrderType == COrder.EOrderType.Pickup) ? COrder.EOrderType.Shipment : COrder.EOrderType.Pickup);
                        using (CSQL.LockDb())
                        {
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert new order"));
                            CSQL.pDBLocked.Insert(cOrder);
                            // The clone points to its master through pi4OId, which is read here,
                            // after the master has been inserted. Moving this above the first
                            // Insert would store the master id before the insert has assigned it.
                            cOrder2.pi4MasterOrderId = cOrder.pi4OId;
                            CSQL.pDBLocked.Insert(cOrder2);
                        }
                        // Instructions are linked only to the master order. The clone has no
                        // instruction rows of its own.
                        foreach (CInstruction item7 in list4)
                        {
                            // Instructions receive the order id only after the order has been
                            // inserted, so InsertAll must stay below the order insert.
                            item7.pi4OrderOId = cOrder.pi4OId;
                        }
                        using (CSQL.LockDb())
                        {
                            // InsertAll with an empty list inserts nothing, which is what happens
                            // for a shipment without handling instructions.
                            CSQL.pDBLocked.InsertAll(list4);
                        }
                        XmlNode xmlNode3 = null;
                        XmlNode xmlNode4 = null;
                        XmlNode xmlNode5 = null;
                        XmlNode xmlNode6 = null;
                        XmlNode xmlNode7 = null;
                        // Addresses are picked by their type name. The Consignee node fills both
                        // the recipient and the consignee address, and the Shipper node fills both
                        // the sender and the shipper address.
                        xmlNode3 = item4.SelectSingleNode("Address[AddressType/NameResourceValue='Consignee']");
                        xmlNode4 = item4.SelectSingleNode("Address[AddressType/NameResourceValue='Shipper']");
                        xmlNode6 = item4.SelectSingleNode("Address[AddressType/NameResourceValue='Consignor']");
                        xmlNode5 = item4.SelectSingleNode("Address[AddressType/NameResourceValue='Shipper']");
                        xmlNode7 = item4.SelectSingleNode("Address[AddressType/NameResourceValue='Consignee']");
                        if (xmlNode3 != null)
                        {
                            // ImportAddress only builds the CAddress objects. It does not insert
                            // them.
                            cOrder.pRecipientAddress = ImportAddress(xmlNode3);
                        }
                        if (xmlNode4 != null)
                        {
                            cOrder.pSenderAddress = ImportAddress(xmlNode4);
                        }
                        if (xmlNode5 != null)
                        {
                            cOrder.pShipperAddress = ImportAddress(xmlNode5);
                        }
                        if (xmlNode6 != null)
                        {
                            cOrder.pConsignorAddress = ImportAddress(xmlNode6);
                        }
                        if (xmlNode7 != null)
                        {
                            cOrder.pConsigneeAddress = ImportAddress(xmlNode7);
                        }
                        // Each ConsolidatedPu node becomes one position row for the master order
                        // and one for the clone. Its Pu children become package units for both.
                        foreach (XmlNode item8 in item4.SelectNodes("ConsolidatedPu"))
                        {
                            CPosition cPosition = new CPosition();
                            cPosition.pi4OrderOId = cOrder.pi4OId;
                            cPosition.psPackageCode = item8.GetTextSafe("PackageCode");
                            cPosition.psContentDesc = item8.GetTextSafe("ContentDesc");
                            cPosition.psTLPackageCode = item8.GetTextSafe("TLPackageCode");
                            cPosition.pr8GrossWeight = item8.GetTextSafe("GrossWeightValue").ToFloat();
                            cPosition.pi4NoPackagesOnPaletts = item8.GetTextSafe("NoPackagesOnPaletts").ToInt();
                            cPosition.pi4KindOfPackageOnPaletts = item8.GetTextSafe("KindOfPackageOnPaletts").ToInt();
                            cPosition.psSignAndNo = item8.GetTextSafe("SignAndNo");
                            cPosition.pr8FreightWeight = item8.GetTextSafe("PosWeight").ToFloat();
                            cPosition.pi4PosNo = item8.GetTextSafe("NumPu").ToInt();
                            // Each position needs an ObjectId attribute. Without it, the access
                            // throws, and the outer catch ends the import.
                            cPosition.pi4Server4OId = item8.Attributes["ObjectId"].InnerText.ToInt();
                            // Container type, amount, content and part number are read only in the
                            // PickupSheet application mode. In other modes they keep their
                            // defaults.
                            if (CConfig.pCurrent.peAppMode == CConfig.EApplicationMode.PickupSheet)
                            {
                                cPosition.psLoadUnit = item8.GetTextSafe("ContainerType");
                                cPosition.pi4Amount = item8.GetTextSafe("NumContainer").ToInt();
                                cPosition.pi4AmountUnits = item8.GetTextSafe("LoadingContent").ToInt();
                                cPosition.psPartNr = item8.GetTextSafe("PartNr");
                            }
                            // The clone is made after all fields are set, so it carries the same
                            // values, and only its order id is changed below.
                            CPosition cPosition2 = CPosition.Clone(cPosition);
                            // Each position is stored twice, once for the master order and once
                            // for the clone, so both order rows have their own positions.
                            cPosition2.pi4OrderOId = cOrder2.pi4OId;
                            using (CSQL.LockDb())
                            {
                                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert position"));
                                CSQL.pDBLocked.Insert(cPosition);
                                CSQL.pDBLocked.Insert(cPosition2);
                            }
                            List<CPackageUnit> list5 = new List<CPackageUnit>();
                            List<CPackageUnit> list6 = new List<CPackageUnit>();
                            // Every Pu node gives two package units with the same ObjectId and
                            // barcode, one per position. They are inserted as two batches after
                            // the loop.
                            foreach (XmlNode item9 in item8.SelectNodes("Pu"))
                            {
                                CPackageUnit cPackageUnit = new CPackageUnit();
                                // A Pu without an ObjectId attribute throws here, which ends the
                                // whole import.
                                cPackageUnit.pi4ObjectId = item9.Attributes["ObjectId"].InnerText.ToInt();
                                // Package units reference the positions inserted just above, so
                                // these ids are valid only after those inserts.
                                cPackageUnit.pi4PositionOId = cPosition.pi4OId;
                                cPackageUnit.pi4BarcodeType = item9.GetTextSafe("BarcodeType").ToInt();
                                cPackageUnit.psBarcode = item9.GetTextSafe("Barcode");
                                list5.Add(cPackageUnit);
                                CPackageUnit cPackageUnit2 = CPackageUnit.Clone(cPackageUnit);
                                cPackageUnit2.pi4PositionOId = cPosition2.pi4OId;
                                list6.Add(cPackageUnit2);
                            }
                            using (CSQL.LockDb())
                            {
                                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert package unit"));
                                CSQL.pDBLocked.InsertAll(list5);
                                CSQL.pDBLocked.InsertAll(list6);
                            }
                        }
                    }
                    // Stops are processed after all shipments, because the stop loop links
                    // shipments by looking up their stored rows.
                    foreach (XmlNode item10 in item.SelectNodes("TourStop"))
                    {
                        CTourStop cTourStop = new CTourStop();
                        // Every imported stop starts as entladeSchritt1. GetCurrentActiveTourStop
                        // picks the lowest sequence among stops in that status.
                        cTourStop.peStatus = CTourStop.EStatus.NEW;
                        // The stop's ObjectId becomes pi4ServerOId. It is not used as a duplicate
                        // check for stops.
                        int num3 = item10.Attributes["ObjectId"].InnerText.ToInt();
                        cTourStop.piTransportOrderOId = to.pi4OId;
                        cTourStop.psFreetext = item10.GetTextSafe("RemarkText");
                        cTourStop.psName = item10.GetTextSafe("Name");
                        cTourStop.pi4ServerOId = num3;
                        // The sequence decides which new stop GetCurrentActiveTourStop returns. A
                        // missing value goes through ToInt like the other numbers.
                        cTourStop.pi4Sequence = item10.GetTextSafe("Sequence").ToInt();
                        cTourStop.psDescription = item10.GetTextSafe("Description");
                        double dLatitude = 0.0;
                        double dLongitude = 0.0;
                        // Coordinates are parsed with the invariant culture, so "48.1" reads the
                        // same on any device locale. A missing or bad value leaves 0.0.
                        double.TryParse(item10.GetTextSafe("Latitude"), NumberStyles.Any, CultureInfo.InvariantCulture, out dLatitude);
                        cTourStop.dLatitude = dLatitude;
                        double.TryParse(item10.GetTextSafe("Longitude"), NumberStyles.Any, CultureInfo.InvariantCulture, out dLongitude);
                        cTourStop.dLongitude = dLongitude;
                        string textSafe9 = item10.GetTextSafe("RequestedArrivalTime");
                        if (!string.IsNullOrEmpty(textSafe9))
                        {
                            // This strips the same {ts '...'} wrapper as the instruction dates. An
                            // unparseable value aborts the remaining import.
                            textSafe9 = textSafe9.Replace("{ts ", "").Replace("'", "").Replace("}", "");
                            // For example, a RequestedArrivalTime of "{ts 'value'}" is reduced to
                            // value before parsing. The other three timestamps below follow the
                            // same steps.
                            cTourStop.dtRequestedArrivalTime = DateTime.Parse(textSafe9);
                        }
                        string textSafe10 = item10.GetTextSafe("ETAArrivalTime");
                        if (!string.IsNullOrEmpty(textSafe10))
                        {
                            textSafe10 = textSafe10.Replace("{ts ", "").Replace("'", "").Replace("}", "");
                            cTourStop.dtETAArrivalTime = DateTime.Parse(textSafe10);
                        }
                        string textSafe11 = item10.GetTextSafe("ArrivalTime");
                        if (!string.IsNullOrEmpty(textSafe11))
                        {
                            textSafe11 = textSafe11.Replace("{ts ", "").Replace("'", "").Replace("}", "");
                            cTourStop.dtArrivalTime = DateTime.Parse(textSafe11);
                        }
                        string textSafe12 = item10.GetTextSafe("DepartureTime");
                        if (!string.IsNullOrEmpty(textSafe12))
                        {
                            textSafe12 = textSafe12.Replace("{ts ", "").Replace("'", "").Replace("}", "");
                            cTourStop.dtDepartureTime = DateTime.Parse(textSafe12);
                        }
                        cTourStop.psLocationName = item10.GetTextSafe("LocationName");
                        using (CSQL.LockDb())
                        {
                            // The stop must be inserted before the trailer changes, the shipment
                            // links and the address below, because each of them stores
                            // cTourStop.pi4OId.
                            CSQL.pDBLocked.Insert(cTourStop);
                        }
                        // A stop can carry a pick trailer change, a drop trailer change, or both.
                        // Each one found sets pbHasTrailerChanges and updates the stop again.
                        XmlNode xmlNode8 = item10.SelectSingleNode("PickTrailerStopTourStopOfTrailerChange/TrailerChange");
                        // The trailer change references cTourStop.pi4OId, so it is created only
                        // after the stop has been inserted. The stop is updated to flag
                        // pbHasTrailerChanges.
                        if (xmlNode8 != null)
                        {
                            cTourStop.pbHasTrailerChanges = true;
                            using (CSQL.LockDb())
                            {
                                CSQL.pDBLocked.Update(cTourStop);
                            }
                            CTrailerChange cTrailerChange = new CTrailerChange();
                            cTrailerChange.pi4TourStopOId = cTourStop.pi4OId;
                            // DroppedPickup values "3" and "4" mean the trailer is dropped
                            // (abstellen). Every other value, including a missing one, means
                            // pickup.
                            if (xmlNode8.GetTextSafe("DroppedPickup") == "3" || xmlNode8.GetTextSafe("DroppedPickup") == "4")
                            {
                                cTrailerChange.peChangeType = CTrailerChange.EChangeType.SwapBody;
                            }
                            else
                            {
                                cTrailerChange.peChangeType = CTrailerChange.EChangeType.Normal;
                            }
                            // The change type and the location type are set separately.
                            // peChangeType comes from DroppedPickup, while peType is set to DROP
                            // here.
                            cTrailerChange.peType = CTrailerChange.EType.DROP;
                            double dLatitude2 = 0.0;
                            double dLongitude2 = 0.0;
                            double.TryParse(xmlNode8.GetTextSafe("FixLatitude"), NumberStyles.Any, CultureInfo.InvariantCulture, out dLatitude2);
                            // The stop coordinates are reassigned from the values the stop was
                            // parsed with. The fix coordinates go only to the trailer change.
                            cTourStop.dLatitude = dLatitude;
                            double.TryParse(xmlNode8.GetTextSafe("FixLongitude"), NumberStyles.Any, CultureInfo.InvariantCulture, out dLongitude2);
                            cTourStop.dLongitude = dLongitude;
                            cTrailerChange.pdFixLongitude = dLongitude2;
                            cTrailerChange.pdFixLatitude = dLatitude2;
                            cTrailerChange.psFixLocationText = xmlNode8.GetTextSafe("FixLocationText");
                            // Both booleans are true only for the exact text "1".
                            cTrailerChange.pbHasToChangeAtFixedLocation = ((xmlNode8.GetTextSafe("HasToChangeAtFixedLocation") == "1") ? true : false);
                            cTrailerChange.pbIsFreeTrailerChange = ((xmlNode8.GetTextSafe("IsFreeTrailerChange") == "1") ? true : false);
                            cTrailerChange.psRemarkDriver = xmlNode8.GetTextSafe("RemarkDriver");
                            using (CSQL.LockDb())
                            {
                                CSQL.pDBLocked.Insert(cTrailerChange);
                            }
                            // The Trailer child is required. Without it, xmlNode9 is null, the
                            // access throws, and the import ends in the outer catch.
                            XmlNode xmlNode9 = xmlNode8.SelectSingleNode("Trailer");
                            CTrailer cTrailer = new CTrailer();
                            cTrailer.pi4ServerOId = xmlNode9.Attributes["ObjectId"].InnerText.ToInt();
                            cTrailer.psTrailerID = xmlNode9.GetTextSafe("TrailerID");
                            cTrailer.psRemarkDispo = xmlNode9.GetTextSafe("RemarkDispo");
                            cTrailer.pbLocked = ((xmlNode9.GetTextSafe("Locked") == "1") ? true : false);
                            // The trailer is linked through the change's pi4OId, which is read
                            // after the change has been inserted.
                            cTrailer.piTrailerChangeOId = cTrailerChange.pi4OId;
                            using (CSQL.LockDb())
                            {
                                CSQL.pDBLocked.Insert(cTrailer);
                            }
                        }
                        // This block mirrors the pick block above for the drop side. It adds its
                        // own change and trailer rows, linked to the same stop.
                        XmlNode xmlNode10 = item10.SelectSingleNode("DropTrailerstopTourStopOfTrailerChange/TrailerChange");
                        if (xmlNode10 != null)
                        {
                            cTourStop.pbHasTrailerChanges = true;
                            using (CSQL.LockDb())
                            {
                                CSQL.pDBLocked.Update(cTourStop);
                            }
                            CTrailerChange cTrailerChange2 = new CTrailerChange();
                            cTrailerChange2.pi4TourStopOId = cTourStop.pi4OId;
                            cTrailerChange2.peType = CTrailerChange.EType.DROP;
                            if (xmlNode10.GetTextSafe("DroppedPickup") == "3" || xmlNode10.GetTextSafe("DroppedPickup") == "4")
                            {
                                cTrailerChange2.peChangeType = CTrailerChange.EChangeType.SwapBody;
                            }
                            else
                            {
                                cTrailerChange2.peChangeType = CTrailerChange.EChangeType.Normal;
                            }
                            double dLatitude3 = 0.0;
                            double dLongitude3 = 0.0;
                            double.TryParse(xmlNode10.GetTextSafe("FixLatitude"), NumberStyles.Any, CultureInfo.InvariantCulture, out dLatitude3);
                            cTourStop.dLatitude = dLatitude;
                            double.TryParse(xmlNode10.GetTextSafe("FixLongitude"), NumberStyles.Any, CultureInfo.InvariantCulture, out dLongitude3);
                            cTourStop.dLongitude = dLongitude;
                            cTrailerChange2.pdFixLongitude = dLongitude3;
                            cTrailerChange2.pdFixLatitude = dLatitude3;
                            cTrailerChange2.psFixLocationText = xmlNode10.GetTextSafe("FixLocationText");
                            cTrailerChange2.pbHasToChangeAtFixedLocation = ((xmlNode10.GetTextSafe("HasToChangeAtFixedLocation") == "1") ? true : false);
                            cTrailerChange2.pbIsFreeTrailerChange = ((xmlNode10.GetTextSafe("IsFreeTrailerChange") == "1") ? true : false);
                            cTrailerChange2.psRemarkDriver = xmlNode10.GetTextSafe("RemarkDriver");
                            using (CSQL.LockDb())
                            {
                                CSQL.pDBLocked.Insert(cTrailerChange2);
                            }
                            XmlNode xmlNode11 = xmlNode10.SelectSingleNode("Trailer");
                            CTrailer cTrailer2 = new CTrailer();
                            cTrailer2.pi4ServerOId = xmlNode11.Attributes["ObjectId"].InnerText.ToInt();
                            cTrailer2.psTrailerID = xmlNode11.GetTextSafe("TrailerID");
                            cTrailer2.psRemarkDispo = xmlNode11.GetTextSafe("RemarkDispo");
                            cTrailer2.pbLocked = ((xmlNode11.GetTextSafe("Locked") == "1") ? true : false);
                            cTrailer2.piTrailerChangeOId = cTrailerChange2.pi4OId;
                            using (CSQL.LockDb())
                            {
                                CSQL.pDBLocked.Insert(cTrailer2);
                            }
                        }
                        // Each shipment listed as loaded at this stop is linked to the Pickup row
                        // of that shipment. A shipment id with no stored row is skipped without a
                        // code.
                        foreach (XmlNode item11 in item10.SelectNodes("LoadingShpShipment/Shipment"))
                        {
                            int pi4ObjectId2 = item11.Attributes["ObjectId"].InnerText.ToInt();
                            using (CSQL.LockDb())
                            {
                                // Loading stops attach only to the avisieren row of a shipment,
                                // and unloading stops only to the zustellen row. This is why the
                                // clone above carries the opposite type.
                                COrder cOrder3 = (from o in CSQL.pDBLocked.Table<COrder>()
                                                  where o.pi4OIdServer == pi4ObjectId2 && o.peOrderType == COrder.EOrderType.Pickup
                                                  select o).FirstOrDefault();
                                if (cOrder3 != null)
                                {
                                    cOrder3.pi4TourStopOId = cTourStop.pi4OId;
                                    COrder cOrder4 = cOrder3;
                                    // psTourStopOIds grows as a comma-terminated list. A shipment
                                    // loaded at stop 12 and then at stop 15 ends up as "12,15,".
                                    // pi4TourStopOId keeps only the last stop.
                                    cOrder4.psTourStopOIds = cOrder3.psTourStopOIds + cTourStop.pi4OId + ",";
                                    CSQL.pDBLocked.Update(cOrder3);
                                }
                            }
                        }
                        // Each shipment listed as unloaded at this stop is linked to the Shipment
                        // row of that shipment, which is the master or the clone, depending on the
                        // master's type.
                        foreach (XmlNode item12 in item10.SelectNodes("UnloadingShpShipment/Shipment"))
                        {
                            int pi4ObjectId3 = item12.Attributes["ObjectId"].InnerText.ToInt();
                            using (CSQL.LockDb())
                            {
                                COrder cOrder5 = (from o in CSQL.pDBLocked.Table<COrder>()
                                                  where o.pi4OIdServer == pi4ObjectId3 && o.peOrderType == COrder.EOrderType.Shipment
                                                  select o).FirstOrDefault();
                                if (cOrder5 != null)
                                {
                                    cOrder5.pi4TourStopOId = cTourStop.pi4OId;
                                    COrder cOrder6 = cOrder5;
                                    // This follows the same comma-terminated format as the loading
                                    // side, so readers of psTourStopOIds can treat both the same
                                    // way.
                                    cOrder6.psTourStopOIds = cOrder5.psTourStopOIds + cTourStop.pi4OId + ",";
                                    CSQL.pDBLocked.Update(cOrder5);
                                }
                            }
                        }
                        // A stop without an Address element keeps no default address. The continue
                        // skips only the address step.
                        XmlNode xmlNode12 = item10.SelectSingleNode("Address");
                        if (xmlNode12 == null)
                        {
                            continue;
                        }
                        // ImportAddress always returns a new object, so this null check does not
                        // filter anything in the shown code.
                        CAddress cAddress = ImportAddress(xmlNode12);
                        if (cAddress != null)
                        {
                            using (CSQL.LockDb())
                            {
                                CSQL.pDBLocked.Insert(cAddress);
                            }
                            // The address is inserted first so that its pi4OId can be stored on
                            // the stop, which is then updated.
                            cTourStop.pi4DefaultAddressOId = cAddress.pi4OId;
                            using (CSQL.LockDb())
                            {
                                // This update also saves any pbHasTrailerChanges flag that was set
                                // above, because the whole stop is written again.
                                CSQL.pDBLocked.Update(cTourStop);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the whole import. Orders, shipments and stops inserted before
                // the failure remain in the database. No codes are returned, so none is reported
                // to the server. Only the stack trace is logged.
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Exception insert order xml: " + ex.StackTrace));
                return null;
            }
            return list;
        }

        /// <summary>
        /// Builds an unsaved CAddress from an address node. Missing child elements are read through
        /// GetTextSafe, and the CID key falls back to a combination of name, street, zip and city.
        /// </summary>
        private static CAddress ImportAddress(XmlNode AddressNode)
        {
            CAddress cAddress = new CAddress();
            string text = AddressNode.GetTextSafe("CID");
            cAddress.psName1 = AddressNode.GetTextSafe("Name1");
            cAddress.psName2 = AddressNode.GetTextSafe("Name2");
            cAddress.psStreet1 = AddressNode.GetTextSafe("Street1");
            cAddress.psStreet2 = AddressNode.GetTextSafe("Street2");
            cAddress.psZip = AddressNode.GetTextSafe("Zip");
            cAddress.psCity = AddressNode.GetTextSafe("City1");
            cAddress.psCountry = AddressNode.GetTextSafe("Country");
            cAddress.psTel = AddressNode.GetTextSafe("Tel");
            cAddress.psFax = AddressNode.GetTextSafe("Fax");
            cAddress.psContact = AddressNode.GetTextSafe("Contact");
            // Coordinates here go through ToFloat, unlike the invariant-culture double parsing
            // used for tour stops.
            cAddress.dLatitude = AddressNode.GetTextSafe("Latitude").ToFloat();
            cAddress.dLogitude = AddressNode.GetTextSafe("Longitude").ToFloat();
            try
            {
                // Without a CID, the key is built from name, street, zip and city. For example,
                // "Acme"+"Main St 1"+"12345"+"Town" gives "AcmeMain St 112345Town".
                if (string.IsNullOrEmpty(text) || text == "null")
                {
                    text = cAddress.psName1 + cAddress.psStreet1 + cAddress.psZip + cAddress.psCity;
                    cAddress.psCID = text;
                }
                else
                {
                    cAddress.psCID = text;
                }
            }
            catch (Exception)
            {
                // This is the fallback key used when building the CID throws.
                cAddress.psCID = Guid.NewGuid().ToString();
            }
            return cAddress;
        }

        /// <summary>
        /// Opens the work time popup with start and stop buttons. SetTimeManagerAction receives
        /// true for start and false for stop.
        /// </summary>
        public void btnTimeManager_Click()
        {
            RunOnUiThread(delegate
            {
                ((PIControl)hiddenMenuWorkTime).pbVisible = true;
                // The panel is made visible before the slide-up animation starts, because an
                // invisible view would not show the animation.
                OpenWorkTimePopUpDialog(GetRes("SetWorkTimeItemLabel"), SetTimeManagerAction);
            });
        }

        public void btnGate_Click()
        {
            RunOnUiThread(delegate
            {
                // The gate scan form is opened non-modally, and no result handling is attached
                // here.
                frmGateBarcode frmGateBarcode = (frmGateBarcode)CreateForm(typeof(frmGateBarcode));
                frmGateBarcode.Show(showModal: false);
            });
        }

        public void btnConfigTour_Click()
        {
            RunOnUiThread(delegate
            {
            });
        }

        private void SetTimeManagerAction(bool status)
        {
            if (status)
            {
                CAppDB.CreateStatusTodo(-1, "5E", CStatusCode.EStatusType.CustomerStatus, null);
            }
            else
            {
                CAppDB.CreateStatusTodo(-1, "6E", CStatusCode.EStatusType.CustomerStatus, null);
            }
        }

        /// <summary>
        /// Opens the order view. If any order is active, the first active one opens. With more than
        /// one order, a selection form lets the driver choose. With zero or one order, the details
        /// form opens for that order, or for null when there is none. Unlike the tile queries, this
        /// list is not restricted to the current driver.
        /// </summary>
        public void btnOrders_Click()
        {
            frmSelectTransportOrder selectTransportOrder;
            List<CTransportOrder> list = null;
            using (CSQL.LockDb())
            {
                list = (from t in CSQL.pDBLocked.Table<CTransportOrder>()
                        where t.peTransportOrderStatus != CTransportOrder.ETransportOrderStatus.End
                        select t).ToList();
            }
            if (list != null)
            {
                if (list.Any((CTransportOrder t) => t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active))
                {
                    CTransportOrder cTransportOrder = list.Where((CTransportOrder t) => t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active).FirstOrDefault();
                    frmTourDetails frmTourDetails = (frmTourDetails)CreateForm(typeof(frmTourDetails));
                    // Each details form gets its callbacks wired to its own methods before Show.
                    // The same wiring is repeated in every branch here and in ClickMenu.
                    frmTourDetails.BurgerItemSelected = frmTourDetails.BurgerMenuItemSelected;
                    frmTourDetails.BackAction = frmTourDetails.BackAction_Click;
                    frmTourDetails.FormResumeAction = frmTourDetails.FormOnResume;
                    frmTourDetails.pSelectedTransportOrder = cTransportOrder;
                    frmTourDetails.BackToOverviewAction = frmTourDetails.BackToOverviewAction_Click;
                    frmTourDetails.Show(showModal: false);
                }
                else if (list.Count > 1)
                {
                    selectTransportOrder = (frmSelectTransportOrder)CreateForm(typeof(frmSelectTransportOrder));
                    selectTransportOrder.pxlTransportOrders = list;
                    // The selection form is closed first. A null choice then opens nothing, and
                    // the driver simply returns to this form.
                    selectTransportOrder.pSelectAction = delegate (CTransportOrder tOrder)
                    {
                        selectTransportOrder.Close(closeActivity: true);
                        if (tOrder != null)
                        {
                            frmTourDetails frmTourDetails2 = (frmTourDetails)CreateForm(typeof(frmTourDetails));
                            frmTourDetails2.pSelectedTransportOrder = tOrder;
                            frmTourDetails2.FormResumeAction = frmTourDetails2.FormOnResume;
                            frmTourDetails2.BurgerItemSelected = frmTourDetails2.BurgerMenuItemSelected;
                            frmTourDetails2.BackAction = frmTourDetails2.BackAction_Click;
                            frmTourDetails2.BackToOverviewAction = frmTourDetails2.BackToOverviewAction_Click;
                            frmTourDetails2.Show(showModal: false);
                        }
                    };
                    selectTransportOrder.Show(showModal: false);
                }
                else
                {
                    frmTourDetails frmTourDetails3 = (frmTourDetails)CreateForm(typeof(frmTourDetails));
                    frmTourDetails3.BurgerItemSelected = frmTourDetails3.BurgerMenuItemSelected;
                    frmTourDetails3.BackAction = frmTourDetails3.BackAction_Click;
                    frmTourDetails3.FormResumeAction = frmTourDetails3.FormOnResume;
                    frmTourDetails3.pSelectedTransportOrder = list.FirstOrDefault();
                    frmTourDetails3.BackToOverviewAction = frmTourDetails3.BackToOverviewAction_Click;
                    frmTourDetails3.Show(showModal: false);
                }
            }
        }

        /// <summary>
        /// Opens the messages form only while the status image is visible. The lookup and cast
        /// expect a btnDriver tile of the status-button type. Without one, FirstOrDefault returns
        /// null and the property access throws.
        /// </summary>
        public void btnDriver_Click()
        {
            // The messages form opens only while the status image is visible, that is, while
            // unread messages exist.
            if (((PIButtonWithTextAndStatusImage)buttonList.Where((PIButtonWithText b) => b.pName == "btnDriver").FirstOrDefault()).pStatusImageView.Visibility == ViewStates.Gone)
            {
                return;
            }
            frmMessages frmMessages = (frmMessages)CreateForm(typeof(frmMessages));
            frmMessages.FormPauseAction = frmMessages.FormOnPause;
            frmMessages.FormResumeAction = frmMessages.FormOnResume;
            frmMessages.BurgerItemSelected = frmMessages.BurgerMenuItemSelected;
            frmMessages.BackAction = frmMessages.BackAction_Click;
            frmMessages.Show(showModal: false);
        }

        /// <summary>
        /// Starts a refresh from the loading view. With no open order of any driver, a full order
        /// import starts. Otherwise the first open order becomes pActiveTransportOrder and an
        /// update import starts. The worker's events then choose the popup and the page shown
        /// afterwards.
        /// </summary>
        public void btnRefresh_Click()
        {
            if (vFlipper != null)
            {
                CTransportOrder cTransportOrder = null;
                using (CSQL.LockDb())
                {
                    cTransportOrder = (from t in CSQL.pDBLocked.Table<CTransportOrder>()
                                       where t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Accept || t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.New || t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active
                                       select t).FirstOrDefault();
                }
                if (cTransportOrder == null)
                {
                    // The worker is started from the loading view's callback, so the loading page
                    // is already on screen when the import begins.
                    vFlipper.ShowLoadingDialog("layLoading", delegate
                    {
                        Application.pPushOrderWorkerThread.StartThread();
                    });
                }
                else
                {
                    pActiveTransportOrder = cTransportOrder;
                    vFlipper.ShowLoadingDialog("layUpdate", delegate
                    {
                        Application.pPushUpdateOrderWorkerThread.StartThread();
                    });
                }
            }
        }

        /// <summary>
        /// Reads only the rowcount and colcount children of /dashboard/config. Other children are
        /// ignored. For example, &lt;rowcount&gt;4&lt;/rowcount&gt; sets four rows.
        /// </summary>
        private void ConfigGrid(XmlDocument doc)
        {
            XmlNode xmlNode = doc.SelectSingleNode("/dashboard/config");
            if (xmlNode != null)
            {
                foreach (XmlNode childNode in xmlNode.ChildNodes)
                {
                    switch (childNode.Name)
                    {
                        case "rowcount":
                            {
                                int result = 0;
                                int.TryParse(childNode.InnerText, out result);
                                // An unparseable count becomes 0.
                                gridLayout.RowCount = result;
                                break;
                            }
                        case "colcount":
                            {
                                int result2 = 0;
                                int.TryParse(childNode.InnerText, out result2);
                                gridLayout.ColumnCount = result2;
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Creates an Android view by its simple class name. For example, "LinearLayout" finds
        /// Android.Widget.LinearLayout in the Mono.Android assembly and calls its constructor with
        /// the form as the context.
        /// </summary>
        private object MagicallyCreateInstance(string className)
        {
            // First throws when no type of that name exists in Mono.Android. The view is
            // constructed with the form as its context.
            return Activator.CreateInstance((from t in GetAssemblyNameContainingType("Mono.Android").GetTypes()
                                             where t.Name == className
                                             select t).First(), GetMForm());
        }

        /// <summary>
        /// Despite its parameter name, this matches the assembly's simple name, not a type. It
        /// returns null when no loaded assembly has that name, and MagicallyCreateInstance would
        /// then throw when it calls GetTypes.
        /// </summary>
        public static Assembly GetAssemblyNameContainingType(string typeName)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly assembly in assemblies)
            {
                if (assembly.GetName().Name.Equals(typeName))
                {
                    return assembly;
                }
            }
            return null;
        }

        /// <summary>
        /// Walks /dashboard/rows/row and each row's control children in document order. Placement
        /// in the grid comes from each tile's specs, not from the row element, so the row grouping
        /// only affects the order in which tiles are added.
        /// </summary>
        private void ParseDocumentAndUpdateUi(XmlDocument doc)
        {
            foreach (XmlNode item in doc.SelectNodes("/dashboard/rows/row"))
            {
                foreach (XmlNode item2 in item.SelectNodes("control"))
                {
                    View view = CreateControl(item2);
                    if (view != null)
                    {
                        gridLayout.AddView(view);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the type attribute to a factory method. The names are matched exactly and
        /// case-sensitively.
        /// </summary>
        private View CreateControl(XmlNode elementNode)
        {
            View result = null;
            // A missing "type" attribute throws. An unknown type returns null, and the caller
            // skips that control.
            switch (elementNode.Attributes["type"].Value)
            {
                case "ELNavigationCompass":
                    result = CreateELNavigationCompass(elementNode);
                    break;
                case "ELButtonWithStatus":
                    result = CreateELButtonWithStatus(elementNode);
                    break;
                case "ELButton":
                    result = CreateELButton(elementNode);
                    break;
                case "ELViewFlipper":
                    result = CreateELViewFlipper(elementNode);
                    break;
                case "ELLinearLayout":
                    result = CreateELLinearLayout(elementNode);
                    break;
                case "ELLabel":
                    // CreateELLabel returns the PILabel wrapper, so its view is unwrapped here,
                    // unlike the other factories, which already return a View.
                    result = CreateELLabel(elementNode).pView;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Inflates the compass layout and configures it from the node. The attributes click,
        /// textResource, caption, icon, textColor, textSize, width, height and isGridItem are all
        /// required, because Attributes returns null for a missing one and .Value then throws. Only
        /// paddingLeft and paddingRight may be left out.
        /// </summary>
        private View CreateELNavigationCompass(XmlNode elementNode)
        {
            LayoutInflater system = LayoutInflater.From(GetMForm());
            View root = system.Inflate(PIResources.GetLayoutResource("navigation_view"), null);
            // The wrapper is stored in navigationView, so the compass handlers and the target
            // setting can reach it. A second compass control in the XML replaces the first one in
            // this field.
            navigationView = PINavigationImageView.pPINavigationImageView(this, root, true);
            if (navigationView != null)
            {
                navigationView.psClick_Method = elementNode.Attributes["click"].Value;
                // An empty textResource uses the caption text as is. Otherwise the text is looked
                // up as a resource key.
                navigationView.pText = (string.IsNullOrEmpty(elementNode.Attributes["textResource"].Value) ? elementNode.Attributes["caption"].Value : GetRes(elementNode.Attributes["textResource"].Value));
                // The icon name is lowercased before the lookup, so "Compass" and "compass" find
                // the same drawable.
                navigationView.SetDrawableResource(elementNode.Attributes["icon"].Value.ToLower());
                navigationView.SetBackgroundColor(Android.Graphics.Color.ParseColor(pButtonColor));
                navigationView.pTextColor = elementNode.Attributes["textColor"].Value;
                navigationView.pTextSize = elementNode.Attributes["textSize"].Value;
            }
            GridLayout.LayoutParams layoutParams = new GridLayout.LayoutParams();
            int result = 0;
            int result2 = 0;
            // A width or height that does not parse stays 0.
            int.TryParse(elementNode.Attributes["width"].Value, out result);
            int.TryParse(elementNode.Attributes["height"].Value, out result2);
            layoutParams.Height = result2;
            layoutParams.Width = result;
            layoutParams.BottomMargin = 50;
            // Only grid items get cell specs. Other controls keep the default specs, and
            // GridLayout places them itself.
            if (elementNode.Attributes["isGridItem"].Value == "true")
            {
                int result3 = 0;
                int result4 = 0;
                int result5 = 0;
                float result6 = 0f;
                float result7 = 0f;
                int result8 = 0;
                int result9 = 0;
                int.TryParse(elementNode.Attributes["col"].Value, out result3);
                int.TryParse(elementNode.Attributes["row"].Value, out result4);
                int.TryParse(elementNode.Attributes["colSpan"].Value, out result5);
                float.TryParse(elementNode.Attributes["colWeight"].Value, out result6);
                float.TryParse(elementNode.Attributes["rowWeight"].Value, out result7);
                // Despite their names, these two values are applied as left and right margins, not
                // as padding. A missing attribute leaves the margin at 0.
                if (elementNode?.Attributes["paddingLeft"] != null)
                {
                    int.TryParse(elementNode?.Attributes["paddingLeft"].Value, out result8);
                }
                if (elementNode?.Attributes["paddingRight"] != null)
                {
                    int.TryParse(elementNode?.Attributes["paddingRight"].Value, out result9);
                }
                // A colSpan of 0, whether missing or unparseable, uses a spec without a span. Any
                // other value spans that many columns.
                if (result5 == 0)
                {
                    // For example, col 1 with colWeight 1 gives a one-cell column spec with weight
                    // 1. col 1, colSpan 2 and colWeight 1 span columns 1 and 2.
                    layoutParams.ColumnSpec = GridLayout.InvokeSpec(result3, result6);
                }
                else
                {
                    layoutParams.ColumnSpec = GridLayout.InvokeSpec(result3, result5, result6);
                }
                layoutParams.LeftMargin = result8;
                layoutParams.RightMargin = result9;
                // The row spec never spans. It uses only the row index and its weight.
                layoutParams.RowSpec = GridLayout.InvokeSpec(result4, result7);
            }
            navigationView.SetLayoutParamerter(layoutParams);
            return navigationView.pView;
        }

        /// <summary>
        /// Inflates the tour data view flipper and places it in the grid with the same attribute
        /// rules as the compass. The new wrapper replaces vFlipper, which the import handlers use.
        /// </summary>
        private View CreateELViewFlipper(XmlNode elementNode)
        {
            LayoutInflater system = LayoutInflater.From(GetMForm());
            // QUAVEVIO uses its own tour data layout. All other settings share
            // view_flipper_tourdata.
            View root = ((Application.peCustomerSetting != Application.ECustomerSetting.QUAVEVIO) ? system.Inflate(PIResources.GetLayoutResource("view_flipper_tourdata"), null) : system.Inflate(PIResources.GetLayoutResource("view_flipper_tourdatappt"), null));
            vFlipper = PIViewFlipper.pPIViewFlipper(this, root, true);
            GridLayout.LayoutParams layoutParams = new GridLayout.LayoutParams();
            int result = 0;
            int result2 = 0;
            int.TryParse(elementNode.Attributes["width"].Value, out result);
            int.TryParse(elementNode.Attributes["height"].Value, out result2);
            layoutParams.Height = result2;
            layoutParams.Width = result;
            layoutParams.BottomMargin = 50;
            if (elementNode.Attributes["isGridItem"].Value == "true")
            {
                int result3 = 0;
                int result4 = 0;
                int result5 = 0;
                float result6 = 0f;
                float result7 = 0f;
                int result8 = 0;
                int result9 = 0;
                int.TryParse(elementNode.Attributes["col"].Value, out result3);
                int.TryParse(elementNode.Attributes["row"].Value, out result4);
                int.TryParse(elementNode.Attributes["colSpan"].Value, out result5);
                float.TryParse(elementNode.Attributes["colWeight"].Value, out result6);
                float.TryParse(elementNode.Attributes["rowWeight"].Value, out result7);
                if (elementNode?.Attributes["paddingLeft"] != null)
                {
                    int.TryParse(elementNode?.Attributes["paddingLeft"].Value, out result8);
                }
                if (elementNode?.Attributes["paddingRight"] != null)
                {
                    int.TryParse(elementNode?.Attributes["paddingRight"].Value, out result9);
                }
                if (result5 == 0)
                {
                    layoutParams.ColumnSpec = GridLayout.InvokeSpec(result3, result6);
                }
                else
                {
                    layoutParams.ColumnSpec = GridLayout.InvokeSpec(result3, result5, result6);
                }
                layoutParams.LeftMargin = result8;
                layoutParams.RightMargin = result9;
                layoutParams.RowSpec = GridLayout.InvokeSpec(result4, result7);
            }
            vFlipper.SetLayoutParamerter(layoutParams);
            return vFlipper.pView;
        }

        /// <summary>
        /// Creates a linear layout with the given orientation and background colour, adds its child
        /// controls through CreateControl, and places it with a plain cell spec without span or
        /// weight. Nested layouts work the same way, because CreateControl can call back into this
        /// method.
        /// </summary>
        private View CreateELLinearLayout(XmlNode elementNode)
        {
            LinearLayout linearLayout = (LinearLayout)MagicallyCreateInstance("LinearLayout");
            PILinearLayout pILinearLayout = PILinearLayout.pPILinearLayout(this, linearLayout, true);
            if (pILinearLayout != null)
            {
                // Only the exact value "vertical" gives a vertical layout. Any other orientation
                // value gives a horizontal one.
                if (elementNode.Attributes["orientation"].Value.Equals("vertical"))
                {
                    pILinearLayout.SetOrientation(Orientation.Vertical);
                }
                else
                {
                    pILinearLayout.SetOrientation(Orientation.Horizontal);
                }
            }
            if (elementNode.HasChildNodes)
            {
                // Every child is cast to XmlElement, so a comment or text node inside a layout
                // element throws.
                foreach (XmlElement childNode in elementNode.ChildNodes)
                {
                    View view = CreateControl(childNode);
                    pILinearLayout.AddView(view);
                }
            }
            GridLayout.LayoutParams layoutParams = new GridLayout.LayoutParams();
            int result = 0;
            int result2 = 0;
            int.TryParse(elementNode.Attributes["width"].Value, out result);
            int.TryParse(elementNode.Attributes["height"].Value, out result2);
            layoutParams.Height = result2;
            layoutParams.Width = result;
            layoutParams.BottomMargin = 50;
            string value = elementNode.Attributes["backgroundColor"].Value;
            // A backgroundColor that Color.ParseColor cannot read throws, and the grid build stops
            // there.
            pILinearLayout.SetParseBackgroundColor(Android.Graphics.Color.ParseColor(value));
            if (elementNode.Attributes["isGridItem"].Value == "true")
            {
                int result3 = 0;
                int result4 = 0;
                int.TryParse(elementNode.Attributes["col"].Value, out result3);
                int.TryParse(elementNode.Attributes["row"].Value, out result4);
                layoutParams.ColumnSpec = GridLayout.InvokeSpec(result3);
                layoutParams.RowSpec = GridLayout.InvokeSpec(result4);
            }
            pILinearLayout.SetLayoutParamerter(layoutParams);
            return pILinearLayout.pView;
        }

        /// <summary>
        /// Creates a plain TextView with the text attribute used as literal text, not as a resource
        /// key. No layout parameters are set, so the parent's defaults apply.
        /// </summary>
        private PILabel CreateELLabel(XmlNode elementNode)
        {
            TextView targetComponent = (TextView)MagicallyCreateInstance("TextView");
            PILabel pILabel = PILabel.pPILabel(this, targetComponent, true);
            if (pILabel != null)
            {
                pILabel.pText = elementNode.Attributes["text"].Value;
            }
            return pILabel;
        }

        /// <summary>
        /// Inflates a text button tile, stores it in buttonList, and places it in the grid. The id
        /// attribute becomes pName, the name used by lookups such as the one for btnDriver.
        /// </summary>
        private View CreateELButton(XmlNode elementNode)
        {
            LayoutInflater system = LayoutInflater.From(GetMForm());
            View root = system.Inflate(PIResources.GetLayoutResource("textwithbutton"), null);
            PIButtonWithText pIButtonWithText = PIButtonWithText.pPIButton(this, root, true);
            if (pIButtonWithText != null)
            {
                pIButtonWithText.psClick_Method = elementNode.Attributes["click"].Value;
                pIButtonWithText.pName = elementNode.Attributes["id"].Value;
                // This uses the same text rule as the compass: an empty textResource falls back to
                // caption.
                pIButtonWithText.pText = (string.IsNullOrEmpty(elementNode.Attributes["textResource"].Value) ? elementNode.Attributes["caption"].Value : GetRes(elementNode.Attributes["textResource"].Value));
                pIButtonWithText.SetDrawableResource(elementNode.Attributes["icon"].Value.ToLower());
                pIButtonWithText.SetBackgroundColor(Android.Graphics.Color.ParseColor(pButtonColor));
                pIButtonWithText.pTextColor = elementNode.Attributes["textColor"].Value;
                pIButtonWithText.pTextSize = elementNode.Attributes["textSize"].Value;
            }
            // The button is recorded so that it can later be looked up by pName, for example
            // btnDriver.
            buttonList.Add(pIButtonWithText);
            GridLayout.LayoutParams layoutParams = new GridLayout.LayoutParams();
            int result = 0;
            int result2 = 0;
            int.TryParse(elementNode.Attributes["width"].Value, out result);
            int.TryParse(elementNode.Attributes["height"].Value, out result2);
            layoutParams.BottomMargin = 50;
            if (elementNode.Attributes["isGridItem"].Value == "true")
            {
                int result3 = 0;
                int result4 = 0;
                int result5 = 0;
                float result6 = 0f;
                float result7 = 0f;
                int result8 = 0;
                int result9 = 0;
                int.TryParse(elementNode.Attributes["col"].Value, out result3);
                int.TryParse(elementNode.Attributes["row"].Value, out result4);
                int.TryParse(elementNode.Attributes["colSpan"].Value, out result5);
                float.TryParse(elementNode.Attributes["colWeight"].Value, out result6);
                float.TryParse(elementNode.Attributes["rowWeight"].Value, out result7);
                if (elementNode?.Attributes["paddingLeft"] != null)
                {
                    int.TryParse(elementNode?.Attributes["paddingLeft"].Value, out result8);
                }
                if (elementNode?.Attributes["paddingRight"] != null)
                {
                    int.TryParse(elementNode?.Attributes["paddingRight"].Value, out result9);
                }
                if (result5 == 0)
                {
                    layoutParams.ColumnSpec = GridLayout.InvokeSpec(result3, result6);
                }
                else
                {
                    layoutParams.ColumnSpec = GridLayout.InvokeSpec(result3, result5, result6);
                }
                // For buttons, width and height are applied only to grid items. Other controls set
                // them always.
                layoutParams.Height = result2;
                layoutParams.Width = result;
                layoutParams.LeftMargin = result8;
                layoutParams.RightMargin = result9;
                layoutParams.RowSpec = GridLayout.InvokeSpec(result4, result7);
            }
            pIButtonWithText.SetLayoutParamerter(layoutParams);
            return pIButtonWithText.pView;
        }

        /// <summary>
        /// Works like CreateELButton, but also needs a statusImage attribute for the badge
        /// drawable. The resulting tile is the type the messages lookups cast to.
        /// </summary>
        private View CreateELButtonWithStatus(XmlNode elementNode)
        {
            LayoutInflater system = LayoutInflater.From(GetMForm());
            View root = system.Inflate(PIResources.GetLayoutResource("textwithbuttonandimageneu"), null);
            PIButtonWithTextAndStatusImage pIButtonWithTextAndStatusImage = PIButtonWithTextAndStatusImage.pPIButton(this, root, true);
            if (pIButtonWithTextAndStatusImage != null)
            {
                pIButtonWithTextAndStatusImage.psClick_Method = elementNode.Attributes["click"].Value;
                pIButtonWithTextAndStatusImage.pName = elementNode.Attributes["id"].Value;
                pIButtonWithTextAndStatusImage.pText = (string.IsNullOrEmpty(elementNode.Attributes["textResource"].Value) ? elementNode.Attributes["caption"].Value : GetRes(elementNode.Attributes["textResource"].Value));
                pIButtonWithTextAndStatusImage.SetStatusDrawableResource(elementNode.Attributes["statusImage"].Value.ToLower());
                pIButtonWithTextAndStatusImage.SetDrawableResource(elementNode.Attributes["icon"].Value.ToLower());
                pIButtonWithTextAndStatusImage.SetBackgroundColor(Android.Graphics.Color.ParseColor(pButtonColor));
                pIButtonWithTextAndStatusImage.pTextColor = elementNode.Attributes["textColor"].Value;
                pIButtonWithTextAndStatusImage.pTextSize = elementNode.Attributes["textSize"].Value;
            }
            buttonList.Add(pIButtonWithTextAndStatusImage);
            GridLayout.LayoutParams layoutParams = new GridLayout.LayoutParams();
            int result = 0;
            int result2 = 0;
            int.TryParse(elementNode.Attributes["width"].Value, out result);
            int.TryParse(elementNode.Attributes["height"].Value, out result2);
            layoutParams.BottomMargin = 50;
            if (elementNode.Attributes["isGridItem"].Value == "true")
            {
                int result3 = 0;
                int result4 = 0;
                int result5 = 0;
                float result6 = 0f;
                float result7 = 0f;
                int result8 = 0;
                int result9 = 0;
                int.TryParse(elementNode.Attributes["col"].Value, out result3);
                int.TryParse(elementNode.Attributes["row"].Value, out result4);
                int.TryParse(elementNode.Attributes["colSpan"].Value, out result5);
                float.TryParse(elementNode.Attributes["colWeight"].Value, out result6);
                float.TryParse(elementNode.Attributes["rowWeight"].Value, out result7);
                if (elementNode?.Attributes["paddingLeft"] != null)
                {
                    int.TryParse(elementNode?.Attributes["paddingLeft"].Value, out result8);
                }
                if (elementNode?.Attributes["paddingRight"] != null)
                {
                    int.TryParse(elementNode?.Attributes["paddingRight"].Value, out result9);
                }
                if (result5 == 0)
                {
                    layoutParams.ColumnSpec = GridLayout.InvokeSpec(result3, result6);
                }
                else
                {
                    layoutParams.ColumnSpec = GridLayout.InvokeSpec(result3, result5, result6);
                }
                layoutParams.Height = result2;
                layoutParams.Width = result;
                layoutParams.LeftMargin = result8;
                layoutParams.RightMargin = result9;
                layoutParams.RowSpec = GridLayout.InvokeSpec(result4, result7);
            }
            pIButtonWithTextAndStatusImage.SetLayoutParamerter(layoutParams);
            return pIButtonWithTextAndStatusImage.pView;
        }

        public string Truncate(string value, int maxChars)
        {
            // The value is cut to maxChars and "..." is appended. For example, "ABCDEFGHIJKL" with
            // 10 gives "ABCDEFGHIJ...". A null value throws.
            if (value.Length > maxChars)
            {
                return value.Substring(0, maxChars) + "...";
            }
            return value;
        }

        /// <summary>
        /// Parses the organisation unit's psMainDataXml as the dashboard layout. It either returns
        /// a parsed document or throws, so the null check in InitForm never fails in the shown
        /// code.
        /// </summary>
        private XmlDocument LoadDataXML()
        {
            CDriver currentDriver = CDriver.GetCurrentDriver();
            XmlDocument xmlDocument = new XmlDocument();
            // The dashboard layout comes from the organisation unit's main data XML. Invalid XML
            // throws from InitForm.
            xmlDocument.LoadXml(currentDriver.pOU.psMainDataXml);
            return xmlDocument;
        }

        /// <summary>
        /// The static drawer delegate is cleared on close, so drawer clicks no longer reach this
        /// form. FormOnResume and MainFormShown set it again.
        /// </summary>
        private void FrmMainMenuBurger_FormClosed(object sender, EventArgs e)
        {
            BurgerAdapter_Base.EditClick = null;
        }

        /// <summary>
        /// Handles drawer clicks by the id that FillBurger gave each item. An id without a case,
        /// such as 1, only closes the drawer.
        /// </summary>
        public void ClickMenu(int iValue)
        {
            frmFinishedStops frmFinishedStops = null;
            frmSettings frmSettings = null;
            frmTrailerChange frmTrailerChange = null;
            PIDrawerLayout control = GetControl<PIDrawerLayout>("drawer_layout");
            // The drawer is closed before navigating, so it is not left open behind the new form.
            if (control.IsBurgerOpen(left_drawer))
            {
                control.CloseBurger(left_drawer);
            }
            // Cases that open another form first detach the worker events with RemoveEventHandler,
            // so this form stops reacting while hidden.
            switch (iValue)
            {
                case 2:
                    {
                        RemoveEventHandler();
                        List<CTransportOrder> list = null;
                        using (CSQL.LockDb())
                        {
                            list = (from t in CSQL.pDBLocked.Table<CTransportOrder>()
                                    where t.peTransportOrderStatus != CTransportOrder.ETransportOrderStatus.End
                                    select t).ToList();
                        }
                        if (list != null)
                        {
                            if (list.Any((CTransportOrder t) => t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active))
                            {
                                frmTourDetails frmTourDetails = (frmTourDetails)CreateForm(typeof(frmTourDetails));
                                frmTourDetails.BurgerItemSelected = frmTourDetails.BurgerMenuItemSelected;
                                frmTourDetails.BackAction = frmTourDetails.BackAction_Click;
                                frmTourDetails.FormResumeAction = frmTourDetails.FormOnResume;
                                // When a started order exists, the started one is opened.
                                frmTourDetails.pSelectedTransportOrder = list.FirstOrDefault((CTransportOrder t) => t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active);
                                frmTourDetails.BackToOverviewAction = frmTourDetails.BackToOverviewAction_Click;
                                frmTourDetails.Show(showModal: false);
                            }
                            else if (list.Count > 1)
                            {
                                frmSelectTransportOrder selectTransportOrder = (frmSelectTransportOrder)CreateForm(typeof(frmSelectTransportOrder));
                                selectTransportOrder.pxlTransportOrders = list;
                                selectTransportOrder.pSelectAction = delegate (CTransportOrder tOrder)
                                {
                                    selectTransportOrder.Close(closeActivity: true);
                                    if (tOrder != null)
                                    {
                                        frmTourDetails frmTourDetails3 = (frmTourDetails)CreateForm(typeof(frmTourDetails));
                                        frmTourDetails3.pSelectedTransportOrder = tOrder;
                                        frmTourDetails3.FormResumeAction = frmTourDetails3.FormOnResume;
                                        frmTourDetails3.BurgerItemSelected = frmTourDetails3.BurgerMenuItemSelected;
                                        frmTourDetails3.BackAction = frmTourDetails3.BackAction_Click;
                                        frmTourDetails3.BackToOverviewAction = frmTourDetails3.BackToOverviewAction_Click;
                                        frmTourDetails3.Show(showModal: false);
                                    }
                                };
                                selectTransportOrder.Show(showModal: false);
                            }
                            else
                            {
                                frmTourDetails frmTourDetails2 = (frmTourDetails)CreateForm(typeof(frmTourDetails));
                                frmTourDetails2.BurgerItemSelected = frmTourDetails2.BurgerMenuItemSelected;
                                frmTourDetails2.BackAction = frmTourDetails2.BackAction_Click;
                                frmTourDetails2.FormResumeAction = frmTourDetails2.FormOnResume;
                                frmTourDetails2.pSelectedTransportOrder = list.FirstOrDefault();
                                frmTourDetails2.BackToOverviewAction = frmTourDetails2.BackToOverviewAction_Click;
                                frmTourDetails2.Show(showModal: false);
                            }
                        }
                        break;
                    }
                case 3:
                    // Case 3 does not detach the worker events, because it stays on this form.
                    ReloadTourStops();
                    break;
                case 4:
                    RemoveEventHandler();
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Starting finished stops"));
                    frmFinishedStops = (frmFinishedStops)CreateForm(typeof(frmFinishedStops));
                    frmFinishedStops.FormResumeAction = frmFinishedStops.FormOnResume;
                    frmFinishedStops.BurgerItemSelected = frmFinishedStops.BurgerMenuItemSelected;
                    frmFinishedStops.BackAction = frmFinishedStops.BackAction_Click;
                    frmFinishedStops.Show(showModal: false);
                    break;
                case 5:
                    RemoveEventHandler();
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Starting settings"));
                    frmSettings = (frmSettings)CreateForm(typeof(frmSettings));
                    frmSettings.BurgerItemSelected = frmSettings.BurgerMenuItemSelected;
                    frmSettings.FormResumeAction = frmSettings.FormOnResume;
                    frmSettings.BackAction = frmSettings.BackAction_Click;
                    frmSettings.Show(showModal: false);
                    break;
                case 6:
                    // Exit goes through the same confirmation dialog as the back button.
                    BackAction_Click();
                    break;
                case 7:
                    {
                        RemoveEventHandler();
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Starting messages"));
                        frmMessages frmMessages = (frmMessages)CreateForm(typeof(frmMessages));
                        frmMessages.FormPauseAction = frmMessages.FormOnPause;
                        frmMessages.FormResumeAction = frmMessages.FormOnResume;
                        frmMessages.BurgerItemSelected = frmMessages.BurgerMenuItemSelected;
                        frmMessages.BackAction = frmMessages.BackAction_Click;
                        frmMessages.Show(showModal: false);
                        break;
                    }
                case 8:
                    RemoveEventHandler();
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Starting trailertausch"));
                    frmTrailerChange = (frmTrailerChange)CreateForm(typeof(frmTrailerChange));
                    frmTrailerChange.pbInitialPick = true;
                    // The trailer change form calls back with itself when it closes. CloseAction
                    // then sends the pick to the server.
                    frmTrailerChange.CloseAction = (frmTrailerChange tChange) => CloseAction(tChange);
                    frmTrailerChange.BurgerItemSelected = frmTrailerChange.BurgerMenuItemSelected;
                    frmTrailerChange.BackAction = frmTrailerChange.BackAction_Click;
                    frmTrailerChange.Show(showModal: false);
                    break;
                case 9:
                    {
                        RemoveEventHandler();
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Starting help menu"));
                        frmTutorialOverview frmTutorialOverview = (frmTutorialOverview)CreateForm(typeof(frmTutorialOverview));
                        // pbIsDefaultHelp is false when the help comes from the menu.
                        frmTutorialOverview.pbIsDefaultHelp = false;
                        frmTutorialOverview.Show(showModal: false);
                        break;
                    }
            }
        }

        /// <summary>
        /// Closes the trailer change form and reports the pick to the server with the current
        /// position, the plate, the driver's remark and the current time. A null form returns
        /// before anything is sent.
        /// </summary>
        private void CloseAction(frmTrailerChange tChange)
        {
            // The location is read before the null check on tChange.
            CLocation pCurrentLocation = CELGeoTrackingWorkerProcess.pCurrentLocation;
            if (tChange == null)
            {
                return;
            }
            tChange.Close(true);
            // The en-GB culture gives a '.' decimal separator, so the server always receives the
            // same format. Without a location fix yet the coordinates are sent empty.
            string sLatitude = (pCurrentLocation == null) ? "" : ((decimal)pCurrentLocation.Latitude).ToString(new CultureInfo("en-GB"));
            string sLongitude = (pCurrentLocation == null) ? "" : ((decimal)pCurrentLocation.Longitude).ToString(new CultureInfo("en-GB"));
            // The remark field is read after Close. This only works as long as the form object and
            // its field stay readable after closing.
            string desc = ((TextView)(EditText)tChange.txtDriverRemark).Text;
            string sLicPlate = CreateLicencePlate(tChange);
            DateTime dtEventTime = DateTime.Now;
            string xml = PIDevice.SendTrailerChangePick(sLicPlate, sLatitude, sLongitude, dtEventTime, desc);
            PIDevice.EResultCodes returnCode = PIDevice.GetReturnCode(xml);
            // Any return code other than Ok ends the method silently. The pick is not retried
            // here.
            if (returnCode == PIDevice.EResultCodes.Ok)
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                try
                {
                    xmlDocument.LoadXml(xml);
                    XmlNode xmlNode = xmlDocument.SelectSingleNode("result");
                    int result = 0;
                    // A TransportOrderOId greater than 0 in the reply means an order was created,
                    // and the orders are fetched again. A parse failure is ignored.
                    int.TryParse(xmlNode.Attributes["TransportOrderOId"].Value, out result);
                    // A missing result node or TransportOrderOId attribute throws inside the try
                    // and is ignored, so no orders are fetched.
                    if (result > 0)
                    {
                        CAppDB.FillOrdersFromService();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Returns the plate text. In manual mode it is the manual field's text. Otherwise the
        /// texts of the plate fields are joined without separators, and objects that are not
        /// TextViews are skipped.
        /// </summary>
        private string CreateLicencePlate(frmTrailerChange tChange)
        {
            string text = "";
            if (tChange.isManuell)
            {
                text = ((TextView)tChange.txtManuellPlate).Text;
            }
            else
            {
                // The plate is built by concatenating the fields in order, so "AB" + "123" gives
                // "AB123". EditText is handled first because it is also a TextView.
                foreach (object pxlLicPlateField in tChange.pxlLicPlateFields)
                {
                    if (pxlLicPlateField is EditText)
                    {
                        text += ((TextView)(EditText)pxlLicPlateField).Text;
                    }
                    else if (pxlLicPlateField is TextView)
                    {
                        text += ((TextView)pxlLicPlateField).Text;
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// Attaches the seven worker subscriptions of this form. Every line here has a matching
        /// line in RemoveEventHandler, and the two lists must be kept in step.
        /// </summary>
        private void AddEventHandler()
        {
            Application.pPushOrderWorkerThread.pOnDataImported += pPushOrderWorkerThread_pOnDataImported;
            Application.pPushOrderWorkerThread.pOnNoDataImported += pPushOrderWorkerThread_pOnNoDataImported;
            Application.pPushUpdateOrderWorkerThread.pOnDataImported += pPushUpdateOrderWorkerThread_pOnDataImported;
            Application.pPushUpdateOrderWorkerThread.pOnNoDataImported += pPushUpdateOrderWorkerThread_pOnNoDataImported;
            Application.pPushUpdateOrderWorkerThread.pOnDataImportError += pPushUpdateOrderWorkerThread_pOnDataImportError;
            Application.pGeoTrackingCompassWorkerProcess.pOnGeoUpdate += pUpdateCompassGeos;
            Application.pPushMessageWorkerThread.pOnDataImported += PPushMessageWorkerThread_pOnDataImported;
        }

        /// <summary>
        /// Detaches exactly the handlers that AddEventHandler attached. ClickMenu and the exit
        /// confirmation call it, and FormOnResume calls it before attaching again.
        /// </summary>
        public void RemoveEventHandler()
        {
            Application.pPushOrderWorkerThread.pOnDataImported -= pPushOrderWorkerThread_pOnDataImported;
            Application.pPushOrderWorkerThread.pOnNoDataImported -= pPushOrderWorkerThread_pOnNoDataImported;
            Application.pPushUpdateOrderWorkerThread.pOnDataImported -= pPushUpdateOrderWorkerThread_pOnDataImported;
            Application.pPushUpdateOrderWorkerThread.pOnNoDataImported -= pPushUpdateOrderWorkerThread_pOnNoDataImported;
            Application.pPushUpdateOrderWorkerThread.pOnDataImportError -= pPushUpdateOrderWorkerThread_pOnDataImportError;
            Application.pGeoTrackingCompassWorkerProcess.pOnGeoUpdate -= pUpdateCompassGeos;
            Application.pPushMessageWorkerThread.pOnDataImported -= PPushMessageWorkerThread_pOnDataImported;
        }

        private void ReloadTourStops()
        {
        }

        /// <summary>
        /// Reaches the form through the static pInstance, so other code can trigger the exit dialog
        /// without holding a reference to the form.
        /// </summary>
        public static void ExitApp()
        {
            pInstance.BackAction_Click();
        }

        /// <summary>
        /// Asks for confirmation. Yes detaches the events, aborts every registered thread, removes
        /// the offline icon, finishes all activities and exits. No only closes the alert box.
        /// </summary>
        public void BackAction_Click()
        {
            StandardAlertBox(GetRes("Main_Exit"), GetRes("Main_ExitMsg"), PIAlertBox.EAlertBoxButtons.Yes | PIAlertBox.EAlertBoxButtons.No, PIAlertBox.EDialogIcons.Question, delegate (AlertBoxEventArgs args)
            {
                if (args.peButton == PIAlertBox.EAlertBoxButtons.Yes)
                {
                    RemoveEventHandler();
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Close all threads"));
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Exit application"));
                    try
                    {
                        // All registered threads are aborted before the activities are finished.
                        // The catch repeats the abort and the exit so that a failing step still
                        // ends the app.
                        Application.allThreads.ForEach(delegate (Thread thread)
                        {
                            thread.Abort();
                        });
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Application threads abort"));
                        // The first attempt does not check the icon for null. A null icon throws,
                        // and the catch then retries the exit with a null check.
                        Application.pOfflineStatusIcon.RemoveIcon();
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Application icon remove"));
                        ELActivity.FinishAllActivities();
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Application activities finish"));
                        PIDevice.ExitApp();
                    }
                    catch (Exception ex)
                    {
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Exception Exit app Mainmenu:" + ex.StackTrace));
                        Application.allThreads.ForEach(delegate (Thread thread)
                        {
                            thread.Abort();
                        });
                        if (Application.pOfflineStatusIcon != null)
                        {
                            Application.pOfflineStatusIcon.RemoveIcon();
                        }
                        PIDevice.ExitApp();
                    }
                }
                else
                {
                    PIAlertBox.Close();
                }
            });
        }

        /// <summary>
        /// Rebuilds the drawer from scratch. The main menu, messages, trailer pick, settings and
        /// exit items are always added. The tour overview is added only when an open order exists,
        /// the finished stops item only when a finished stop exists, and help only for BRIVEVIO and
        /// JALVARO.
        /// </summary>
        private void FillBurger()
        {
            left_drawer.Clear();
            CTransportOrder cTransportOrder = null;
            using (CSQL.LockDb())
            {
                // The open-order check is not restricted to the current driver, unlike the tile
                // queries in InitForm.
                cTransportOrder = (from t in CSQL.pDBLocked.Table<CTransportOrder>()
                                   where t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.New || t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Accept || t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active
                                   select t).FirstOrDefault();
            }
            List<CTourStop> list = new List<CTourStop>();
            using (CSQL.LockDb())
            {
                // The finished stops are only counted here. Their order has no effect on the
                // drawer.
                list = (from t in CSQL.pDBLocked.Table<CTourStop>()
                        where t.peStatus == CTourStop.EStatus.END
                        orderby t.pi4Sequence
                        select t).ToList();
            }
            // The numeric ids here must match the cases in ClickMenu: 2 tours, 4 finished stops, 5
            // settings, 6 exit, 7 messages, 8 trailer pick, 9 help. Id 1 has no case.
            left_drawer.Add(new BurgerListViewItem(1, "burgermenue_bms_start_base", GetRes("AppMainMenu"), first: true, pItemColor, pTextColor));
            if (cTransportOrder != null)
            {
                left_drawer.Add(new BurgerListViewItem(2, "burgermenue_mt_lkw_base", GetRes("TitleLabelTourOverview"), first: false, pItemColor, pTextColor));
            }
            if (list != null && list.Count > 0)
            {
                left_drawer.Add(new BurgerListViewItem(4, "burgermenue_mt_finishedstops_base", GetRes("TitleLabelFinishedStops"), first: false, pItemColor, pTextColor));
            }
            left_drawer.Add(new BurgerListViewItem(7, "nachricht_senden_base", GetRes("TitleLabelMessages"), first: false, pItemColor, pTextColor));
            left_drawer.Add(new BurgerListViewItem(8, "burgermenue_mt_lkw_base", GetRes("TrailerChangePickTitle"), first: false, pItemColor, pTextColor));
            left_drawer.Add(new BurgerListViewItem(5, "burgermenue_bms_einstellungen_base", GetRes("TitleLabelSettings"), first: false, pItemColor, pTextColor));
            if (Application.peCustomerSetting == Application.ECustomerSetting.BRIVEVIO || Application.peCustomerSetting == Application.ECustomerSetting.JALVARO)
            {
                left_drawer.Add(new BurgerListViewItem(9, "help", GetRes("HelpTitle"), first: false, pItemColor, pTextColor));
            }
            // Exit is added last, so it is always the bottom item. For example, with no orders and
            // no finished stops, the drawer shows the main menu, messages, trailer pick, settings
            // and exit.
            left_drawer.Add(new BurgerListViewItem(6, "burgermenue_bms_beenden_base", GetRes("TitleLabelExit"), first: false, pItemColor, pTextColor));
        }

        /// <summary>
        /// Returns the default display's width in pixels as reported by GetMetrics. For example, a
        /// 720-pixel-wide screen gives 720, and GetHelpXml then chooses help_1.xml.
        /// </summary>
        public int getFullScreenWidth()
        {
            Display defaultDisplay = ((Activity)GetMForm()).Window.WindowManager.DefaultDisplay;
            DisplayMetrics displayMetrics = new DisplayMetrics();
            defaultDisplay.GetMetrics(displayMetrics);
            int widthPixels = displayMetrics.WidthPixels;
            return widthPixels;
        }

        /// <summary>
        /// Reads the help XML from an embedded resource and checks that it parses. A resource name
        /// that does not exist gives a null stream, and the StreamReader constructor then throws.
        /// </summary>
        private string GetHelpXml()
        {
            string text = "";
            // Screens up to 720 pixels wide get the alternate help file help_1.xml.
            text = ((getFullScreenWidth() <= 720) ? "CoreForms.Resources.help_1.xml" : "CoreForms.Resources.help.xml");
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(text))
            {
                using (StreamReader streamReader = new StreamReader(stream))
                {
                    string text2 = streamReader.ReadToEnd();
                    try
                    {
                        // This parse only validates the resource. A malformed file throws out of
                        // InitForm instead of being stored.
                        new XmlDocument().LoadXml(text2);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    return text2;
                }
            }
        }

        /// <summary>
        /// Forwards only the toolbar home button to PIForm.OptionSelected. Every other menu item is
        /// ignored here.
        /// </summary>
        public void BurgerMenuItemSelected(IMenuItem item)
        {
            PIListView control = GetControl<PIListView>("left_drawer");
            PIDrawerLayout control2 = GetControl<PIDrawerLayout>("drawer_layout");
            // 16908332 is Android's android.R.id.home, the toolbar home button.
            if (item.ItemId == 16908332)
            {
                PIForm.OptionSelected.Invoke(item);
            }
        }

        /// <summary>
        /// Runs each time the form is shown. It starts the message worker if needed, sets the
        /// message badge, starts or retunes the device state worker, reclaims the drawer clicks,
        /// shows the current order, sets the compass target, and labels the btnDriver tile.
        /// </summary>
        private void MainFormShown(object sender, EventArgs e)
        {
            // pbRunning keeps a second show from starting the message worker again.
            if (!Application.pPushMessageWorkerThread.pbRunning)
            {
                Application.pPushMessageWorkerThread.StartThread();
            }
            PIButtonWithTextAndStatusImage pIButtonWithTextAndStatusImage = (PIButtonWithTextAndStatusImage)buttonList.Where((PIButtonWithText b) => b.pName == "btnDriver").FirstOrDefault();
            if (pIButtonWithTextAndStatusImage != null)
            {
                using (CSQL.LockDb())
                {
                    int icurrentDriverOId = CDriver.GetCurrentDriver().pi4OId;
                    // Here the badge is both switched on and switched off, so it matches the
                    // unread count each time the form is shown.
                    if (CSQL.pDBLocked.Table<CMessage>().Where((CMessage m) => m.pi4DriverOId == icurrentDriverOId && m.peMessageBadgeState == EMessageBadgeState.New).ToList().Count > 0)
                    {
                        pIButtonWithTextAndStatusImage.SetStatusImageVisible(visible: true);
                        pIButtonWithTextAndStatusImage.BlinkImage(start: true);
                    }
                    else
                    {
                        pIButtonWithTextAndStatusImage.BlinkImage(start: false);
                        pIButtonWithTextAndStatusImage.SetStatusImageVisible(visible: false);
                    }
                }
            }
            try
            {
                // A missing settings object throws here. It is only logged, and the rest of the
                // form setup continues.
                if (CDriver.GetCurrentDriver().pGeneralSettings.pi4DeviceStateInfoInterval > 0)
                {
                    // A worker that is already running only gets its new sleep time. Whether it
                    // uses the new value before its next sleep depends on the worker.
                    if (!Application.pDeviceStateInfoWorkerThread.isRunning())
                    {
                        // The interval is configured in seconds and the worker sleeps in
                        // milliseconds. For example, 30 becomes 30000.
                        Application.pDeviceStateInfoWorkerThread.pi4Sleep = CDriver.GetCurrentDriver().pGeneralSettings.pi4DeviceStateInfoInterval * 1000;
                        Application.pDeviceStateInfoWorkerThread.StartThread();
                    }
                    else
                    {
                        Application.pDeviceStateInfoWorkerThread.pi4Sleep = CDriver.GetCurrentDriver().pGeneralSettings.pi4DeviceStateInfoInterval * 1000;
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "MainFormShow:" + ex.StackTrace));
            }
            Console.WriteLine("BMS MainForm show");
            // This runs on every show, so the drawer works again after another form has taken over
            // the static click delegate.
            BurgerAdapter_Base.EditClick = (Action<int>)ClickMenu;
            CTransportOrder cTransportOrder = null;
            using (CSQL.LockDb())
            {
                int icurrentDriverOId = CDriver.GetCurrentDriver().pi4OId;
                List<CTransportOrder> list = (from t in CSQL.pDBLocked.Table<CTransportOrder>()
                                              where t.pi4DriverOId == icurrentDriverOId && (t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.New || t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Accept || t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active)
                                              select t).ToList();
                // With no open order for this driver, the loading view is shown and a fresh order
                // import is started.
                if (list.Count == 0)
                {
                    if (vFlipper != null)
                    {
                        vFlipper.ShowLoadingDialog("layLoading", delegate
                        {
                            Application.pPushOrderWorkerThread.StartThread();
                        });
                    }
                }
                else if (list.Any((CTransportOrder t) => t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active))
                {
                    cTransportOrder = list.Where((CTransportOrder t) => t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active).FirstOrDefault();
                }
                else
                {
                    cTransportOrder = list.Where((CTransportOrder t) => t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Accept || t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.New).FirstOrDefault();
                }
            }
            if (cTransportOrder != null)
            {
                pActiveTransportOrder = cTransportOrder;
                // The order is passed as the sender and is ignored there. The handler re-queries
                // the database itself.
                pPushOrderWorkerThread_pOnDataImported(cTransportOrder, new PushOrderWorkerProcess.NewDataEventArgs(PushOrderWorkerProcess.NewDataEventArgs.EDataType.Orders));
            }
            else if (vFlipper != null)
            {
                vFlipper.ShowLoadingDialog("layLoading", delegate
                {
                    Application.pPushOrderWorkerThread.StartThread();
                });
            }
            if (cTransportOrder != null && navigationView != null)
            {
                // The compass target is taken from the chosen order's lowest new stop. If that
                // order has no new stop, the previous target stays.
                CTourStop cTourStop = GetCurrentActiveTourStop(cTransportOrder);
                if (cTourStop != null)
                {
                    targetLogation = new Location("B");
                    targetLogation.Longitude = cTourStop.dLongitude;
                    targetLogation.Latitude = cTourStop.dLatitude;
                }
            }
            PIButtonWithText pIButtonWithText = buttonList.Where((PIButtonWithText b) => b.pName == "btnDriver").FirstOrDefault();
            CDriver cDriver = CDriver.GetCurrentDriver();
            // For example, a name of "ABCDEFGHIJKL" shows as "ABCDEFGHIJ...". A positive int
            // server id has at most 10 digits, so it is never cut.
            if (pIButtonWithText != null && cDriver != null && cDriver.psName != null)
            {
                // The driver name is preferred. The server id is used only when the name is null,
                // and both are truncated to 10 characters.
                pIButtonWithText.pText = Truncate(cDriver.psName, 10);
            }
            else if (pIButtonWithText != null && cDriver != null && cDriver.pi4ServerOId > 0)
            {
                pIButtonWithText.pText = Truncate(cDriver.pi4ServerOId.ToString(), 10);
            }
            else if (pIButtonWithText != null)
            {
                // With no name and no positive server id, the tile text is cleared, so no earlier
                // driver's label stays visible.
                pIButtonWithText.pText = "";
            }
        }

        private void OnTimeEvent(object sender, ElapsedEventArgs e)
        {
            // The timer fires once: it is stopped before the import starts.
            myTimer.Stop();
            Application.pPushOrderWorkerThread.StartThread();
        }

        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
        {
        }

        public override int FormTag => 1005;

        /// <summary>
        /// The application's own list object is returned, not a copy, so changes made through it
        /// affect Application.allThreads, which the exit dialog iterates.
        /// </summary>
        public override List<Thread> AllApplicationThreads()
        {
            return Application.allThreads;
        }

        /// <summary>
        /// As with the threads, the returned list is Application.allWorkerThreads itself.
        /// </summary>
        public override List<IWorkerThread> AllApplicationWorkerThreads()
        {
            return Application.allWorkerThreads;
        }

        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
        }
    }

}
