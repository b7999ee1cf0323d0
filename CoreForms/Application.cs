/*
 * Bootstraps and holds global state for the Android app. ApplicationStarted runs first: it creates
 * the log file, grants permissions from an embedded XML resource and opens the SQLite database. It
 * also records app and database versions in a single CAppInfo row and wires push-notification
 * callbacks to database actions. FormOpened runs when the splash form first opens: it applies a
 * pending database migration, ensures the remaining tables and a config row exist, initialises
 * logging and the status bar icon, and constructs every background worker object. Most static
 * properties forward to instance fields of the current Application, so they work only once that
 * instance is PIApp.pCurrent.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Telephony;
using Android.Views;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using PermissionLibrary;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml;
using ThreadInterface;

namespace CoreForms
{
    /// <summary>
    /// The platform application subclass. Static accessors let any code reach its per-instance
    /// workers and flags without holding a reference to it.
    /// </summary>
    [GUILayer.ApplicationType]
    public class Application : PIApp
    {
        /// <summary>
        /// Backing field for psOrderAdapterLayout. It is static, so it needs no Application
        /// instance.
        /// </summary>
        private static string m_psOrderAdapterLayout;
        /// <summary>
        /// As a static auto-property, peCustomerSetting starts at NONE, the member with value 0,
        /// until code assigns another setting.
        /// </summary>
        public enum ECustomerSetting
        { 
            NONE, 
            QUAVEVIO,
            TEST,
            TEST2,
            BRIVEVIO,
            BRIRATIX,
            JALVARO
        }
        /// <summary>
        /// Created empty in ApplicationStarted, so it is null until startup has run.
        /// </summary>
        public static Dictionary<string, GUILayer.DataEntry> pxlDataEntries { get; set; }
        /// <summary>
        /// Set in FormOpened to the splash form. Nothing here clears it, so once set, the
        /// unhandled-exception handler always takes its short exit path.
        /// </summary>
        public PIForm pSplashForm { get; set; }

        public static string psRelNo
        {
            get { return m_psRelNo; }
            set { m_psRelNo = value; }
        }
        public static ECustomerSetting peCustomerSetting { get; set; }
        /// <summary>
        /// Casts PIApp.pCurrent with "as", so this yields null when the current app is not this
        /// type. Every static property that dereferences pApplication then throws a
        /// NullReferenceException.
        /// </summary>
        public static Application pApplication
        {
            get
            {
                return Application.pCurrent as Application;
            }
        }

        /// <summary>
        /// Stored on the instance rather than statically. ApplicationStarted assigns a fresh
        /// ELPermission before it grants the XML permissions.
        /// </summary>
        public static ELPermission pELPermission
        {
            get { return Application.pApplication.m_pELPermission; }
            set { Application.pApplication.m_pELPermission = value; }
        }


        /// <summary>
        /// Assigned a fixed value at the start of ApplicationStarted and otherwise only read
        /// elsewhere.
        /// </summary>
        public static DateTime pAppValidTime;

        /// <summary>
        /// The worker objects below stay null until the first splash form opens, because FormOpened
        /// constructs them all in one block.
        /// </summary>
        private MessageWorkerProcess m_MessageWorkerThread;
        private PushMessageWorkerProcess m_PushMessageWorkerThread;
        private MessageImageWorkerProcess m_MessageImageWorkerThread;
        private PushOrderWorkerProcess m_PushOrderWorkerThread;
        private PushMasterDateWorkerProcess m_PushMasterDateWorkerThread;
        private MasterDataUpdateWorkerProcess m_MasterDataUpdateWorkerThread;
        private ImageWorkerProcess m_ImageWorkerThread;
        private UpdateWorkerProcess m_UpdateWorkerThread;
        private BatterieCheckWorkerProcess m_BatterieCheckWorkerThread;
        private DeleteTOrderWorkerProcess m_DeleteTOrderWorkerThread;
        private MobileTrackPurger m_MobileTrackPurger;
        private MessagePurger m_MessagePurger;
        private ExtraLogWorkerProcess m_ExtraLogWorkerProcess;
        private LogfileWorkerProcess m_LogFileWorkerThread;
        private NetworkStatusWorkerProcess m_NetworkStatusWorkerThread;
        private DeviceStateInfoWorkerThread m_DeviceStateInfoWorkerThread;
        private CELGeoTrackingWorkerProcess m_ELGeoTrackingWorkerThread;
        private GeoTrackingCompassWorkerProcess m_GeoTrackingCompassWorkerThread;
        private PushUpdateOrderWorkerProcess m_PushUpdateOrderWorkerThread;
        private ForcePickupMessWorkerProcess m_ForcePickupMessWorkerThread;
        /// <summary>
        /// Exposed through pSignerList. Nothing in this class fills it.
        /// </summary>
        private List<CSigner> m_pxSignerList;
        private PIStatusBarIcon m_offlineIcon;
        /// <summary>
        /// Guards the one-time initialisation in FormOpened. It is set true only after every worker
        /// has been created.
        /// </summary>
        private bool m_bMainFormOpened;
        private bool m_pbIsInitialized;
        private bool m_pbKeyboardIsOpen;
        private bool m_pbUpdateIsAvailable;
        private bool m_pbIsDatabaseActualInserting;
        private bool m_pbUpdateIsRunning;
        private bool m_pbBatterieCheckIsRunning;
        private bool m_pbDeleteTOrderIsRunning;
        private bool m_pbMobileTrackPurgerIsRunning;
        private bool m_pbMessagePurgerIsRunning;
        private bool m_pbSucessfullyLogin;
        private bool m_pbMasterDataUpdate;
        private bool m_pbOrderImageCreate;
        private string m_pxsUpdateMasterDataXML;
        private string m_pxsUpdateMasterDataMTSettingsXML;
        private PIDevice.EConnectionModus m_connectionModus;
        private Fennenix.Mobil.BaseLib.XLog log;
        private COrder m_pLastSelectedOrder;
        private COrder m_pOrderForImage;
        private COrderImage m_pOrderImage;
        /// <summary>
        /// These static lists are created in ApplicationStarted, so code that touches them before
        /// startup sees null.
        /// </summary>
        private static List<string> m_pScannedBarcodes;
        private static bool m_RollCardISFinish;
        private static List<CBarcode> m_pNormalBarcodeScanned;
        /// <summary>
        /// Holds the threads that the unhandled-exception handler aborts before it exits the app.
        /// Created empty at startup.
        /// </summary>
        public static List<Thread> allThreads;
        public static List<IWorkerThread> allWorkerThreads;
        private CAppInfo appInfo;

        /// <summary>
        /// Returns the stored value unchanged when it is null or empty. Otherwise it returns only
        /// the first two characters, so a stored "de-DE" reads back as "de".
        /// </summary>
        public static string pAppLanguage
        {
            get 
            {
                if (string.IsNullOrEmpty(m_pAppLanguage))
                {
                    return m_pAppLanguage;
                }
                else
                {
                    return m_pAppLanguage.Substring(0, 2);
                }
                }
            set { m_pAppLanguage = value; }
        }

        /// <summary>
        /// Plain accessor over m_pxSignerList. It is instance-level, unlike most properties here.
        /// </summary>
        public List<CSigner> pSignerList
        {
            get
            { return m_pxSignerList; }
            set { m_pxSignerList = value; }
        }
        public static bool pbGeoServiceIsStarted { get; set; }
        public static int piPopupHeight { get; set; }
        public static EManufacturer peManufacturer { get; set; }

        /// <summary>
        /// Static pass-through to m_psOrderAdapterLayout.
        /// </summary>
        public static string psOrderAdapterLayout
        {
            get { return m_psOrderAdapterLayout; }
            set { m_psOrderAdapterLayout = value; } 
        }
        public static string psRelNoHidden
        {
            get { return m_psRelNoHidden; }
            set { m_psRelNoHidden = value; }
        }
        /// <summary>
        /// This property and those below read and write fields of the current Application instance
        /// through pApplication, so they throw if no Application is current.
        /// </summary>
        public static DivisWorkerProcess pDivisBackgroundTHread
        {
            get { return pApplication.m_DivisBackgroundThread; }
            set { pApplication.m_DivisBackgroundThread = value; }
        }
        public static DeleteTOrderWorkerProcess pDeleteTOrderWorkerThread
        {
            get { return pApplication.m_DeleteTOrderWorkerThread; }
            set { pApplication.m_DeleteTOrderWorkerThread = value; }
        }
        public static MessagePurger pMessagePurger
        {
            get { return pApplication.m_MessagePurger; }
            set { pApplication.m_MessagePurger = value; }
        }
        public static MobileTrackPurger pMobileTrackPurger
        {
            get { return pApplication.m_MobileTrackPurger; }
            set { pApplication.m_MobileTrackPurger = value; }
        }
        public static ForcePickupMessWorkerProcess pForcePickupMessWorker
        {
            get { return pApplication.m_ForcePickupMessWorkerThread; }
            set { pApplication.m_ForcePickupMessWorkerThread = value; }
        }
        /// <summary>
        /// Backed by public static fields, so these are usable before any Application instance
        /// exists.
        /// </summary>
        public static bool pbDivisWorkerProcessIsActive { get { return m_IsDivisWorkerProcessIsactive; } set { m_IsDivisWorkerProcessIsactive = value; } }
        public static bool pbRollcardIsFinish { get { return m_RollCardISFinish; } set { m_RollCardISFinish = value; } }
        public static string psDivisGate { get { return m_psDivisGate; } set { m_psDivisGate = value; } }
        public static List<string> pScannedBarcodes { get { return m_pScannedBarcodes; } set { m_pScannedBarcodes = value; } }
        public static List<CBarcode> pNormalBarcodeScanned { get { return m_pNormalBarcodeScanned; } set { m_pNormalBarcodeScanned = value; } }

        /// <summary>
        /// Static auto-property that the instance methods SetText2SpeechEnginePackageName and
        /// GetText2SpeechEnginePackageName wrap so they can be handed to forms as delegates.
        /// </summary>
        public static String Text2SpeechEnginePackageName
        {
            get;
            set;
        }
        /// <summary>
        /// Holds pending master-data XML on the instance, reached through pApplication.
        /// </summary>
        public static string pxsUpdateMasterDataMTSettingsXML
        {
            get { return pApplication.m_pxsUpdateMasterDataMTSettingsXML; }
            set { pApplication.m_pxsUpdateMasterDataMTSettingsXML = value; }
        }
        public static string pxsUpdateMasterDataXML
        {
            get { return pApplication.m_pxsUpdateMasterDataXML; }
            set { pApplication.m_pxsUpdateMasterDataXML = value; }
        }
        /// <summary>
        /// Records the current connection mode of the device on the instance.
        /// </summary>
        public static PIDevice.EConnectionModus eConnectionModus
        {
            get { return pApplication.m_connectionModus; }
            set { pApplication.m_connectionModus = value; }
        }
        /// <summary>
        /// Remembers the last order the user selected, stored per application instance.
        /// </summary>
        public static COrder pLastSelectedOrder

        {
            get { return pApplication.m_pLastSelectedOrder; }
            set { pApplication.m_pLastSelectedOrder = value; }
        }
        /// <summary>
        /// The order and image pair below carry state between order-image steps. pbOrderImageCreate
        /// flags that such a step is in progress.
        /// </summary>
        public static COrder pOrderForImage
        {
            get { return pApplication.m_pOrderForImage; }
            set { pApplication.m_pOrderForImage = value; }
        }
        public static COrderImage pOrderImage
        {
            get { return pApplication.m_pOrderImage; }
            set { pApplication.m_pOrderImage = value; }
        }
        public static bool pbOrderImageCreate
        {
            get { return pApplication.m_pbOrderImageCreate; }
            set { pApplication.m_pbOrderImageCreate = value; }
        }
        /// <summary>
        /// Each flag below is an instance bool reached statically. Its default is false until some
        /// caller sets it.
        /// </summary>
        public static bool pbKeyboardIsOpen { get { return pApplication.m_pbKeyboardIsOpen; } set { pApplication.m_pbKeyboardIsOpen = value; } }
        public static bool pbUpdateIsRunning { get { return pApplication.m_pbUpdateIsRunning; } set { pApplication.m_pbUpdateIsRunning = value; } }
        public static bool pbUpdateIsAvailable { get { return pApplication.m_pbUpdateIsAvailable; } set { pApplication.m_pbUpdateIsAvailable = value; } }
        /// <summary>
        /// Reads and writes m_pbMasterDataUpdate despite the different property name.
        /// </summary>
        public static bool pMasterDatabUpdateIsAvailable { get { return pApplication.m_pbMasterDataUpdate; } set { pApplication.m_pbMasterDataUpdate = value; } }
        public static bool pbBatterieCheckIsRunning { get { return pApplication.m_pbBatterieCheckIsRunning; } set { pApplication.m_pbBatterieCheckIsRunning = value; } }
        public static bool pbDeleteTOrderIsRunning { get { return pApplication.m_pbDeleteTOrderIsRunning; } set { pApplication.m_pbDeleteTOrderIsRunning = value; } }
        public static bool pbMobileTrackPurgerIsRunning { get { return pApplication.m_pbMobileTrackPurgerIsRunning; } set { pApplication.m_pbMobileTrackPurgerIsRunning = value; } }
        public static bool pbMessagePurgerIsRunning { get { return pApplication.m_pbMessagePurgerIsRunning; } set { pApplication.m_pbMessagePurgerIsRunning = value; } }
        public static bool pbSucessfullyLogin { get { return pApplication.m_pbSucessfullyLogin; } set { pApplication.m_pbSucessfullyLogin = value; } }
        public static bool pbIsConfigInitialized { get { return pApplication.m_pbIsInitialized; } set { pApplication.m_pbIsInitialized = value; } }
        public static bool pbIsDatabaseActualInserting { get { return pApplication.m_pbIsDatabaseActualInserting; } set { pApplication.m_pbIsDatabaseActualInserting = value; } }
        /// <summary>
        /// Accessors for the worker objects that FormOpened constructs. Each returns null before
        /// the first splash form has opened.
        /// </summary>
        public static BatterieCheckWorkerProcess pBatterieCheckWorkerThread
        {
            get { return pApplication.m_BatterieCheckWorkerThread; }
            set { pApplication.m_BatterieCheckWorkerThread = value; }
        }
        public static GeoTrackingCompassWorkerProcess pGeoTrackingCompassWorkerProcess
        {
            get { return pApplication.m_GeoTrackingCompassWorkerThread; }
            set { pApplication.m_GeoTrackingCompassWorkerThread = value; }
        }


        public static CELGeoTrackingWorkerProcess pELGeoTrackingThread
        {
            get { return pApplication.m_ELGeoTrackingWorkerThread; }
            set { pApplication.m_ELGeoTrackingWorkerThread = value; }
        }
        public static DeviceStateInfoWorkerThread pDeviceStateInfoWorkerThread
        {
            get { return pApplication.m_DeviceStateInfoWorkerThread; }
            set { pApplication.m_DeviceStateInfoWorkerThread = value; }
        }
        public static ImageWorkerProcess pImageWorkerThread
        {
            get { return pApplication.m_ImageWorkerThread; }
            set { pApplication.m_ImageWorkerThread = value; }
        }
        public static PushMessageWorkerProcess pPushMessageWorkerThread
        {
            get { return pApplication.m_PushMessageWorkerThread; }
            set { pApplication.m_PushMessageWorkerThread = value; }
        }
        public static MessageImageWorkerProcess pMessageImageWorkerThread
        {
            get { return pApplication.m_MessageImageWorkerThread; }
            set { pApplication.m_MessageImageWorkerThread = value; }
        }
        public static PushOrderWorkerProcess pPushOrderWorkerThread
        {
            get { return pApplication.m_PushOrderWorkerThread; }
            set { pApplication.m_PushOrderWorkerThread = value; }
        }
        public static PushUpdateOrderWorkerProcess pPushUpdateOrderWorkerThread
        {
            get { return pApplication.m_PushUpdateOrderWorkerThread; }
            set { pApplication.m_PushUpdateOrderWorkerThread = value; }
        }
        public static PushMasterDateWorkerProcess pPushMasterDataWorkerThread
        {
            get { return pApplication.m_PushMasterDateWorkerThread; }
            set { pApplication.m_PushMasterDateWorkerThread = value; }
        }
        public static MasterDataUpdateWorkerProcess pMasterDataUpdateWorkerThread
        {
            get { return pApplication.m_MasterDataUpdateWorkerThread; }
            set { pApplication.m_MasterDataUpdateWorkerThread = value; }
        }
        /// <summary>
        /// These two have no setter, so only FormOpened can replace the message and update workers.
        /// </summary>
        public static MessageWorkerProcess pMessageWorkerThread { get { return pApplication.m_MessageWorkerThread; } }
        public static UpdateWorkerProcess pUpdateWorkerThread { get { return pApplication.m_UpdateWorkerThread; } }
        public static LogfileWorkerProcess pLogFileWorkerThread { get { return pApplication.m_LogFileWorkerThread; } set { pApplication.m_LogFileWorkerThread = value; } }
        public static NetworkStatusWorkerProcess pNetworkStatusWorkerThread { get { return pApplication.m_NetworkStatusWorkerThread; } set { pApplication.m_NetworkStatusWorkerThread = value; } }
        /// <summary>
        /// Read-only view of the status bar icon created in FormOpened. It is null until then,
        /// which is why the exception handler checks it before removing it.
        /// </summary>
        public static PIStatusBarIcon pOfflineStatusIcon { get { return pApplication.m_offlineIcon; } }
        #region register

        /// <summary>
        /// Registers a StartReminder broadcast receiver for intents with the action "MyAction"
        /// through the platform application wrapper.
        /// </summary>
        internal static void internalRegister()
        {


            Android.Content.Intent broadcast =  new Android.Content.Intent("android.intent.action.SCREEN_ON").SetAction("android.intent.action.SCREEN_OFF");
            Android.Content.IntentFilter filter = new Android.Content.IntentFilter();
            filter.AddAction("android.intent.action.SCREEN_OFF");
            filter.AddAction("android.intent.action.SCREEN_ON");
            PIDeviceBroadcastReceiver receiver = new PIDeviceBroadcastReceiver();

            Android.Content.IntentFilter filter2 = new Android.Content.IntentFilter("MyAction");
            PIApp.AndroidApplication.RegisterBroadCastReceiver(new StartReminder(),filter2);
        }
        #endregion
        /// <summary>
        /// Package name used to build the on-device database path and passed to the database copy
        /// helper during migration.
        /// </summary>
        private string strPackageName = "de.fennenix.MobileTrack";
        /// <summary>
        /// setzt die Berechtigungen für die App
        /// </summary>
        public void SetPermissionsForApp()
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("CoreForms.Resources." + "fennenix_permissions.xml"))
            using (StreamReader srReader = new StreamReader(stream))
            {
                string strPermissions = srReader.ReadToEnd();
                XmlDocument aXmlDoc = new XmlDocument();
                aXmlDoc.LoadXml(strPermissions);
                PermissionLibrary.ELPermission.GrantPermissionByXml(PIApp.AndroidApplication.GetAppBaseContext(), aXmlDoc);
            }
        }

        /// <summary>
        /// Stores the name statically. FormOpened hands this method to the splash form as a
        /// delegate, so the form can report the engine it picked.
        /// </summary>
        public void SetText2SpeechEnginePackageName(String packageName)
        {
            Text2SpeechEnginePackageName = packageName;
        }
        /// <summary>
        /// Handed to every opened form as a delegate so forms can read the stored engine name.
        /// </summary>
        public String GetText2SpeechEnginePackageName()
        {
            return Text2SpeechEnginePackageName;
        }


        public static bool InitGPSLoactionStatusThread(LocationManager loc, string currentProvider)
        {
            return true;
		}

		public static void StopGeoLoactionThread()
		{
		}

		public static void ExitGeoLOcationThread()
		{
		}

		private static string m_psDivisGate;

		/// <summary>
		/// Maps Build.Manufacturer by exact, case-sensitive match. "samsung" and any unmatched name
		/// give Other with popup height 350, and "Honeywell" gives Dolphin with 190. "Unitech" and
		/// "Zebra Technologies" change only the manufacturer and leave piPopupHeight as it was. For
		/// example, "Samsung" with a capital S falls to the default branch: Other, 350.
		/// </summary>
		private void SetManufacturer(string sManufacturer)
		{
			if (!string.IsNullOrEmpty(sManufacturer))
			{
				switch (sManufacturer)
				{
					case "samsung":
				peManufacturer = EManufacturer.Other;
				piPopupHeight = 350;
				break;

					case "Honeywell":
				peManufacturer = EManufacturer.Dolphin;
				Application.piPopupHeight = 190;
				break;
					case "Unitech":
				peManufacturer = EManufacturer.Unitech;
				break;
					case "Zebra Technologies":
				peManufacturer = EManufacturer.Symbol;
				break;
					default:
				peManufacturer = EManufacturer.Other;
				piPopupHeight = 350;
				break;
				}
			}else
			{
				// A null or empty manufacturer sets Other but, unlike the default branch, leaves
				// the popup height untouched.
				peManufacturer = EManufacturer.Other;				
			}
		}
		/// <summary>
		/// SetManufacturer never assigns Intermec or CipherLab. Those values can only come from
		/// other writers of peManufacturer.
		/// </summary>
		public enum EManufacturer
		{
			Other,
			Unitech,
			Symbol,
			Dolphin,
			Intermec,
			CipherLab,
		}

		public static void StartGeoLoactionThread()
		{
		}

		// An error handler method.
		private void AndroidEnvironment_UnhandledExceptionRaiser (object sender, RaiseThrowableEventArgs e)
		{
			//In diesem Event werden alle Exceptions im main Thread angezeigt.
			Fennenix.Mobil.BaseLib.Logging.AddMessage (new Fennenix.Mobil.BaseLib.LogMessage (Fennenix.Mobil.BaseLib.Logging.LogLevel.ERROR, "Unhandled Exception Trace"));
			// Reads only the stack trace, so the exception message itself is not logged here.
			Fennenix.Mobil.BaseLib.Logging.AddMessage (new Fennenix.Mobil.BaseLib.LogMessage (Fennenix.Mobil.BaseLib.Logging.LogLevel.ERROR, e.Exception.StackTrace));

            // Once a splash form has been opened, the app exits straight away without aborting
            // threads or removing the icon.
            if (pSplashForm != null)
            {
                PIDevice.ExitApp();
                return;
            }
            Fennenix.Mobil.BaseLib.Logging.AddMessage(new Fennenix.Mobil.BaseLib.LogMessage(Fennenix.Mobil.BaseLib.Logging.LogLevel.DEBUG, "Exit application try again"));
            try
            {
                // Aborts every registered thread before exiting. An exception here or from icon
                // removal falls into the catch, which retries icon removal and exits anyway.
                Application.allThreads.ForEach(thread => { thread.Abort(); });
                Fennenix.Mobil.BaseLib.Logging.AddMessage(new Fennenix.Mobil.BaseLib.LogMessage(Fennenix.Mobil.BaseLib.Logging.LogLevel.DEBUG, "Exit try again- all threads abort"));
                if (pOfflineStatusIcon != null)
                {
                    pOfflineStatusIcon.RemoveIcon();
                    Fennenix.Mobil.BaseLib.Logging.AddMessage(new Fennenix.Mobil.BaseLib.LogMessage(Fennenix.Mobil.BaseLib.Logging.LogLevel.DEBUG, "Exit try again- icon removed"));
                }
                Fennenix.Mobil.BaseLib.Logging.AddMessage(new Fennenix.Mobil.BaseLib.LogMessage(Fennenix.Mobil.BaseLib.Logging.LogLevel.DEBUG, "Exit try again- before exit"));
                PIDevice.ExitApp();
            }
            catch (Exception ex)
            {
                // Last resort: logs the second failure, then still removes the icon and exits. No
                // exception escapes from this handler except one thrown by these final calls.
                Fennenix.Mobil.BaseLib.Logging.AddMessage(new Fennenix.Mobil.BaseLib.LogMessage(Fennenix.Mobil.BaseLib.Logging.LogLevel.ERROR, "After Exception Exit app last try:" + ex.StackTrace));
                if (pOfflineStatusIcon != null)
                {
                    pOfflineStatusIcon.RemoveIcon();
                }
                PIDevice.ExitApp();
            }
		}


		/// <summary>
		/// Order matters here. The log file comes first so later steps can log. The exception
		/// handler is attached early, and the shared collections exist before any form opens. The
		/// database connection is created before the tables that FormOpened and the push callbacks
		/// rely on.
		/// </summary>
		public override void ApplicationStarted()
		{
            pAppValidTime = new DateTime(2019, 10, 7);
            Fennenix.Mobil.BaseLib.Logging.TryToCreate().CreateLogFile();

            pELPermission = new ELPermission();
            SetPermissionsForApp();

            Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;
            // Names the UI thread only if it has no name yet, because a thread's name can be set
            // only once.
            if (string.IsNullOrEmpty(Thread.CurrentThread.Name))
            {
                Thread.CurrentThread.Name = "Main";
            }
            pxlDataEntries = new Dictionary<string, GUILayer.DataEntry>();
            pScannedBarcodes = new List<string>();

            SetManufacturer(Android.OS.Build.Manufacturer);
            pNormalBarcodeScanned = new List<CBarcode>();
            allThreads = new List<Thread>();
            allWorkerThreads = new List<IWorkerThread>();

            //baue die Datenbank und die Tabellen auf

            CSQL.CreateConnection("mobiletrack.db");

            // All table work happens inside one lock scope. pDBLocked is used only while the
            // disposable returned by LockDb is alive.
            using (CSQL.LockDb())
            {
                CSQL.pDBLocked.CreateTable<CAppInfo>();
                CSQL.pDBLocked.CreateTable<CAppColor>();
                CSQL.pDBLocked.CreateTable<CAppVersion>();
                CSQL.pDBLocked.CreateTable<CHIImage>();
                CSQL.pDBLocked.CreateTable<CToDoImage>();
                CSQL.pDBLocked.CreateTable<CLogging>();
                CSQL.pDBLocked.CreateTable<CGPSToDo>();
                CSQL.pDBLocked.CreateTable<CSigner>();
                CSQL.pDBLocked.CreateTable<CEncryptedFields>();
                CSQL.pDBLocked.CreateTable<CDefLanguage>();
                CSQL.pDBLocked.CreateTable<CDevice>();
                CAppDB.CreateEncryptedFields();
                // CAppInfo is kept as a single row. On first run it is inserted with only the new
                // version filled in, so psCurrentDatabaseVersion stays at its default. On later
                // runs the previously recorded new version moves into psCurrentDatabaseVersion.
                // For example, a stored new version of 3 with pDatabaseVersion now 4 gives current
                // 3 and new 4, which FormOpened then compares.
                appInfo = CSQL.pDBLocked.Table<CAppInfo>().FirstOrDefault();
                if (appInfo == null)
                {
                    appInfo = new CAppInfo();
                    appInfo.psDeviceInfo = Build.Model;
                    appInfo.psAppVersion = GUILayer.PIApp.pVersionNumber;
                    appInfo.psNewDatabaseVersion = GUILayer.PIApp.pDatabaseVersion;
                    CSQL.pDBLocked.Insert(appInfo);
                }
                else
                {
                    appInfo.psAppVersion = GUILayer.PIApp.pVersionNumber;
                    appInfo.psCurrentDatabaseVersion = appInfo.psNewDatabaseVersion;

                    appInfo.psDeviceInfo = Build.Model;
                    appInfo.psNewDatabaseVersion = GUILayer.PIApp.pDatabaseVersion;
                    CSQL.pDBLocked.Update(appInfo);
                }

                // Zuerst prüfen ob ein Update verfügbar war vorher

                try
                {
                    // GetTableInfo returns the table's columns and is empty when the table does
                    // not exist. This check therefore clears CAppVersion only when the table is
                    // present.
                    if (CSQL.pDBLocked.GetTableInfo(nameof(CAppVersion)).Count != 0)
                    {
                        CSQL.pDBLocked.DeleteAll<CAppVersion>();
                    }

                    // A pending update turns auto-login off in the config preference, the current
                    // driver and the platform preference, so the user must log in manually. Each
                    // table is touched only if it already exists.
                    if (appInfo.pbUpdateIsAvailable)
                    {

                        if (CSQL.pDBLocked.GetTableInfo(nameof(CConfigPreference)).Count != 0)
                        {
                            DatabaseLib.CConfigPreference pCOnfigPreference = DatabaseLib.CConfigPreference.GetConfigPreference();

                            pCOnfigPreference.pbAutoLogin = false;
                            CSQL.pDBLocked.Update(pCOnfigPreference);
                        }

                        if (CSQL.pDBLocked.GetTableInfo(nameof(CDriver)).Count != 0)
                        {
                            DatabaseLib.CDriver pDriver = DatabaseLib.CDriver.GetCurrentDriver();
                            pDriver.pbAutoLogin = false;
                            CSQL.pDBLocked.Update(pDriver);

                        }
                        GUILayer.PIDevice.SetPreference("PREF_LOGIN_AUTO", false);
                    }
                }
                catch (Exception)
                {
                }

            }
            // Push notifications from Firebase call straight into these database routines, so
            // incoming orders, tour starts, device state requests, messages and backup requests
            // all end up in CAppDB.
            FirebaseLib.ELFirebase.GetOrderAction = new Action(CAppDB.FillOrdersFromService);
            FirebaseLib.ELFirebase.GetUpdateOrderAction = new Action(CAppDB.UpdateOrdersFromService);
            FirebaseLib.ELFirebase.GetTourStartAction = new Action<int>(CAppDB.StartTour);
            FirebaseLib.ELFirebase.GetDeviceStateInfoAction = new Action<int>(CAppDB.SetDeviceStateInfo);
            FirebaseLib.ELFirebase.GetMessageAction = new Action(CAppDB.FillMessagesFromService);
            FirebaseLib.ELFirebase.GetBackupAction = new Action(CAppDB.BackupDB);

            // Lets the update screen trigger the download through this instance's StartUpdate.
            GUILayer.UpdateActivity.StartUpdate = StartUpdate;
		}
        public static void SetSucessfullyLoginFlag(bool flag)
        {
            Fennenix.Mobil.BaseLib.Logging.AddMessage(new Fennenix.Mobil.BaseLib.LogMessage(Fennenix.Mobil.BaseLib.Logging.LogLevel.DEBUG, "Login sucessful flag set"));
        }
        /// <summary>
        /// Shows a message box with a single Yes button on whichever form is currently on top.
        /// </summary>
        public static void ShowInfoDialog()
        {
            PIForm topForm = PIForm.pTopForm;

            topForm.MessageBox("huhu", "huhu", EMessageBoxButtons.Yes);
        }
        /// <summary>
        /// Does nothing unless some form has been created. Otherwise it marks an update as running
        /// before the download starts, then downloads and installs the package using the top form's
        /// main context.
        /// </summary>
        public void StartUpdate()
        {
            if (GUILayer.ELActivity.pLastCreatedForm != null)
            {
                Application.pbUpdateIsRunning = true;
                UpdateChecker updateChecker = new UpdateChecker();
                updateChecker.DownloadAndInstall("http://192.168.178.36/WebApplication2/MobileTrack.zip",
                                                 GUILayer.PIDevice.GetMainContext(PIForm.pTopForm));

            }
        }

        /// <summary>
        /// Removes the status bar icon created in FormOpened and logs the shutdown.
        /// </summary>
        public override void ApplicationEnded()
        {
            m_offlineIcon.RemoveIcon();
            Fennenix.Mobil.BaseLib.Logging.AddMessage(new Fennenix.Mobil.BaseLib.LogMessage(Fennenix.Mobil.BaseLib.Logging.LogLevel.DEBUG, "Application end"));
        }
        /// <summary>
        /// Public static backing field for pbDivisWorkerProcessIsActive. It starts false.
        /// </summary>
        public static bool m_IsDivisWorkerProcessIsactive = false;
		/// <summary>
		/// Created in FormOpened together with the other workers and exposed through
		/// pDivisBackgroundTHread.
		/// </summary>
		public DivisWorkerProcess m_DivisBackgroundThread;

		private static string m_pAppLanguage;
		private ELPermission m_pELPermission;
        private static string m_psRelNo;
        private static string m_psRelNoHidden;

        /// <summary>
        /// Runs for every opened form. A splash form is remembered in pSplashForm. The first splash
        /// form also triggers one-time initialisation, which needs ApplicationStarted to have set
        /// appInfo already. Every form, splash or not, receives the text-to-speech getter at the
        /// end.
        /// </summary>
        public override void FormOpened(PIForm Form)
		{
			base.FormOpened (Form);
            if (Form is frmSplashScreen)
            {
                pSplashForm = Form;
            }
			if (!this.m_bMainFormOpened && (Form as frmSplashScreen) != null)
			{
                GUILayer.ELActivity.pLastCreatedForm.SetText2SpeechEnginePackageName = SetText2SpeechEnginePackageName;
				// Migration runs only when an update has been installed and no further update is
				// pending, which ApplicationStarted recorded in appInfo.
				if (this.appInfo.isUpdateInstalled && !this.appInfo.pbUpdateIsAvailable)
				{
					Console.WriteLine("update install = true und update aviualable =false");
					// Full path of the database file the update scripts run against. It matches
					// the file name passed to CSQL.CreateConnection.
					string strDatabase = "//data//data//" + this.strPackageName + "//files//" + "mobiletrack.db";

					// A newer schema over an existing one, for example current 3 and new 4. The
					// open connection is closed so the helper can copy the file and run the
					// scripts from 3 to 4. If the copy fails, the connection is reopened on the
					// old database instead.
					if (this.appInfo.psNewDatabaseVersion > this.appInfo.psCurrentDatabaseVersion &&
						this.appInfo.psCurrentDatabaseVersion != 0)
					{
						using (CSQL.LockDb())
						{
							CSQL.pDBLocked.Close();
						}

						BaseLib.SQLUpdateHelper.InitUpdater(Form.GetMForm().ApplicationContext);
						var success =
							BaseLib.SQLUpdateHelper.CopyDatabaseToAppDirectory(strPackageName);
						if (success)
						{
							BaseLib.SQLUpdateHelper.ExecuteUpdateScripts(this.appInfo.psCurrentDatabaseVersion, this.appInfo.psNewDatabaseVersion,
								strDatabase);
						}
						else
						{
							CSQL.CreateConnection("mobiletrack.db");
						}

						// After this migration, auto-login is cleared on both the driver and the
						// config preference, plus the platform preference.
						using (CSQL.LockDb())
						{
							if (CSQL.pDBLocked.GetTableInfo(nameof(CDriver)).Count != 0)
							{
								CDriver pCurrentDriver = CDriver.GetCurrentDriver();
								pCurrentDriver.pbAutoLogin = false;
								CSQL.pDBLocked.Update(pCurrentDriver);
							}

							if (CSQL.pDBLocked.GetTableInfo(nameof(CConfigPreference)).Count != 0)
							{
								CConfigPreference
									pCOnfigPreference = CConfigPreference.GetConfigPreference();
								pCOnfigPreference.pbAutoLogin = false;
								CSQL.pDBLocked.Update(pCOnfigPreference);
							}

							GUILayer.PIDevice.SetPreference("PREF_LOGIN_AUTO", false);
						}
					}
					else if (this.appInfo.psNewDatabaseVersion == this.appInfo.psCurrentDatabaseVersion &&
						this.appInfo.psCurrentDatabaseVersion != 0)
					{
						Console.WriteLine("database versions are equal");

						using (CSQL.LockDb())
						{
							CSQL.pDBLocked.Close();
						}

						BaseLib.SQLUpdateHelper.InitUpdater(Form.GetMForm().ApplicationContext);
						var success =
							BaseLib.SQLUpdateHelper.CopyDatabaseToAppDirectory(strPackageName);
						if (success)
						{
							BaseLib.SQLUpdateHelper.ExecuteUpdateScripts(this.appInfo.psCurrentDatabaseVersion, this.appInfo.psNewDatabaseVersion,
								strDatabase);
						}
						else
						{
							CSQL.CreateConnection("mobiletrack.db");
						}


						using (CSQL.LockDb())
						{
							if (CSQL.pDBLocked.GetTableInfo(nameof(CConfigPreference)).Count != 0)
							{
								CConfigPreference
									pCOnfigPreference = CConfigPreference.GetConfigPreference();
								pCOnfigPreference.pbAutoLogin = false;
								CSQL.pDBLocked.Update(pCOnfigPreference);
							}

							GUILayer.PIDevice.SetPreference("PREF_LOGIN_AUTO", false);
						}
					}
					else
					{
						Console.WriteLine("Else set autologin false");
						using (CSQL.LockDb())
						{
							if (CSQL.pDBLocked.GetTableInfo(nameof(CConfigPreference)).Count != 0)
							{
								CConfigPreference
									pCOnfigPreference = CConfigPreference.GetConfigPreference();
								pCOnfigPreference.pbAutoLogin = false;
								CSQL.pDBLocked.Update(pCOnfigPreference);
							}

							GUILayer.PIDevice.SetPreference("PREF_LOGIN_AUTO", false);
						}
					}

					// Re-reads the row, because the connection may have been replaced above.
					// Clearing isUpdateInstalled makes this migration run only once per installed
					// update.
					using (CSQL.LockDb())
					{
						appInfo = CSQL.pDBLocked.Table<CAppInfo>().FirstOrDefault();
						appInfo.isUpdateInstalled = false;
						CSQL.pDBLocked.Update(appInfo);
					}
				}
				GUILayer.PIDevice.GetBatterieLevel();
				// Creates the tables needed after login. CConfigPreference is created only when
				// missing, and a default row is inserted when none exists, so later calls to
				// GetConfigPreference find one.
				using (CSQL.LockDb())
				{
					CSQL.pDBLocked.CreateTable<CDriver>();

					CSQL.pDBLocked.CreateTable<CLastDriver>();
					CSQL.pDBLocked.CreateTable<CTOrderSelected>();
					CSQL.pDBLocked.CreateTable<CTransportOrder>();
					if (CSQL.pDBLocked.GetTableInfo(nameof(CConfigPreference)).Count == 0)
					{
						CSQL.pDBLocked.CreateTable<CConfigPreference>();
					}

					if (DatabaseLib.CConfigPreference.GetConfigPreference() == null)
					{
						CConfigPreference pCOnfigPreference = new CConfigPreference();
						CSQL.pDBLocked.Insert(pCOnfigPreference);
					}
				}

				// Config must be loaded before the debug log is set up, because the log level
				// comes from CConfig.pCurrent.
				DatabaseLib.CConfig.InitConfig();

				log = new Fennenix.Mobil.BaseLib.XLog();
				Fennenix.Mobil.BaseLib.XLog.SetInstance(log);
				Fennenix.Mobil.BaseLib.XLog.InitDebugLog(DatabaseLib.CConfig.pCurrent.piLogDebugLevel);
				Fennenix.Mobil.BaseLib.XLog.DebugLog(Fennenix.Mobil.BaseLib.XLog.EDebugLogLevel.Debug, "Log initialized");
                // Erzeuge das PIStatusbar icon zum aufstarten

                m_offlineIcon = new PIStatusBarIcon(Form, "online_i");

				// A stored logging interval of zero is replaced with 180000 and written back. Any
				// non-zero value is kept.
				DatabaseLib.CConfigPreference backgroundTimerTime = DatabaseLib.CConfigPreference.GetConfigPreference();
				if (backgroundTimerTime != null)
				{
					if (backgroundTimerTime.pi4LoggingInterval == 0)
					{
						backgroundTimerTime.pi4LoggingInterval = 180000;
						using (CSQL.LockDb())
						{
							CSQL.pDBLocked.Update(backgroundTimerTime);
						}
					}
				}
				// Constructs every worker object in one place. The message worker also gets a
				// pi4Sleep of 20000. Nothing in this method starts them.
				m_LogFileWorkerThread = new LogfileWorkerProcess();
				m_NetworkStatusWorkerThread = new NetworkStatusWorkerProcess();
				m_MessageWorkerThread = new MessageWorkerProcess();
				m_MessageWorkerThread.pi4Sleep = 20000;
				m_PushMessageWorkerThread = new PushMessageWorkerProcess();
				m_MessageImageWorkerThread = new MessageImageWorkerProcess();
				m_PushUpdateOrderWorkerThread = new PushUpdateOrderWorkerProcess();
				m_PushOrderWorkerThread = new PushOrderWorkerProcess();
				m_PushMasterDateWorkerThread = new PushMasterDateWorkerProcess();
				m_MasterDataUpdateWorkerThread = new MasterDataUpdateWorkerProcess();
				m_DivisBackgroundThread = new DivisWorkerProcess();
				m_GeoTrackingCompassWorkerThread = new GeoTrackingCompassWorkerProcess();
				m_DeviceStateInfoWorkerThread = new DeviceStateInfoWorkerThread();
				m_UpdateWorkerThread = new UpdateWorkerProcess();
				m_ImageWorkerThread = new ImageWorkerProcess();
				m_ForcePickupMessWorkerThread = new ForcePickupMessWorkerProcess();
				m_BatterieCheckWorkerThread = new BatterieCheckWorkerProcess();
				m_MobileTrackPurger = new MobileTrackPurger();
				m_MessagePurger = new MessagePurger();
				m_DeleteTOrderWorkerThread = new DeleteTOrderWorkerProcess();
				m_ExtraLogWorkerProcess = new ExtraLogWorkerProcess();

				// The handler is attached before RefreshConfig, so any ConfigUpdated event raised
				// by the refresh is received.
				DatabaseLib.CConfig.pCurrent.ConfigUpdated += new EventHandler(OnConfigUpdated);
				DatabaseLib.CConfig.pCurrent.RefreshConfig();
				// Set last, so a second splash form does not repeat the initialisation.
				this.m_bMainFormOpened = true;
			}
			// Given to every form, not only the splash form, so any screen can read the engine
			// name stored earlier.
			GUILayer.ELActivity.pLastCreatedForm.GetText2SpeechEnginePackageName = GetText2SpeechEnginePackageName;
		}

		public static void IconError()
		{
		}
		public static void IconTransmitting()
		{
		}

		public static void IconImporting()
		{
		}

		public static void IconConnected()
		{
		}

		private void OnConfigUpdated(object sender, EventArgs e)
		{
		}
	}
}
