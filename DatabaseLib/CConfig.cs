/*
 * Holds the app settings in one shared instance that InitConfig creates and pCurrent returns, and
 * RefreshConfig fills from the key/value rows of the CConfigEntry table. RefreshConfig reads every
 * row under the database lock, indexes the rows by key and copies each known key into its
 * property, turning strings into integers or enum values. A missing key leaves its property as it
 * was. It then builds the service URL, passes it with the credentials to CServerConnector, raises
 * ConfigUpdated and sets up logging, so InitConfig must run before any refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Fennenix.Mobil.BaseLib;
using SQLite;
using GUILayer;

namespace DatabaseLib
{
    public class CConfig
    {
        public int pi4TransmissionInterval { get; set; }

        /// <summary>
        /// Properties with private setters are written only by RefreshConfig, so callers see the
        /// values from the last refresh.
        /// </summary>
        public string pServerAddress { get; private set; }
        public string pServerPath { get; private set; }
        public string pUser { get; private set; }
        public string pPassword { get; private set; }
        public int pi4LogLevel { get; private set; }
        public string psURL { get; private set; }
        public string psFtpAddress { get; private set; }
        public string psFTPUser { get; set; }
        public string psFTPPassword { get; set; }
        public string psTNHandy { get; set; }
        public string psTNServer { get; set; }
        public bool pbTextToSpeech { get; set; }

        public string psOrderCellType { get; set; }

        public int pi4OrderDefaultState { get; private set; }
        public int pi4ScanDetailDefaultState { get; private set; }
        public ENavigationSystems peNavigationSystem { get; set; }

        public EApplicationMode peAppMode { get; set; }

        public EDemoCustomer peDemoCustomerMode { get; private set; }

        public ECommunicationMode peCommMode { get; private set; }

        public int pi4DBVersion { get; private set; }

        public int pi4LogUploadThreshold { get; private set; }

        public int pi4VolumeBeep { get; private set; }

        //Wait Time Tracker
        public int piGeoLocationSendInterval { get; set; }
        public string psWaitTimeStatusCode { get; set; }
        public string psWaitTimeStatusCodeEnd { get; set; }

        //Config Checkboxes
        public int piChkSignature { get; set; }
        public int piChkSignatory { get; set; }
        public int piChkShipmentStatus { get; set; }
        public int piChkDamagePattern { get; set; }
        public int piChkStatusCloseAllowed { get; set; }
        public int piChkShowLoadingPackageView { get; set; }

        public int piLogDebugLevel { get; set; }

        public int piSaveGeoCoords { get; set; }

        public int piSavedLanguagpsWaitTimeStatusCodee { get; set; }

        public EActiveView peOrderLayerView { get; set; }

        public int piSingleBarcodeScan { get; set; }

        public int piSavedLanguage { get; set; }

        public string psWebserviceUrl { get; set; }

        /// <summary>
        /// RefreshConfig raises this with null event args after the server connector has its new
        /// data and before logging is set up; handlers run synchronously on the refreshing thread.
        /// </summary>
        public event EventHandler ConfigUpdated;

        /// <summary>
        /// Static, and RefreshConfig never sets it; pLanguage looks up this id, so with the default
        /// of 0 only a language row with id 0 matches.
        /// </summary>
        public static int piCmbRecipientLanguage;
        
        #region Events
        /// <summary>
        /// Private, so the only instance is the one InitConfig stores in m_current.
        /// </summary>
        private CConfig()
        { }

        public void RefreshConfig()
        {
            // Starts empty, so if reading the table throws, the exception is swallowed and the
            // refresh goes on with no entries; only the fixed defaults, the URL and the calls at
            // the end still apply.
            List<CConfigEntry> lAllConfig = new List<CConfigEntry>();
            try
            {
                using (CSQL.LockDb())
                {
                    lAllConfig = CSQL.pDBLocked.Table<CConfigEntry>().OfType<CConfigEntry>().ToList();
                }
            }
            catch
            {
            }

            // Indexing by key makes each lookup below one probe; when two rows share a key, the
            // row read later overwrites the earlier one.
            Dictionary<string, CConfigEntry> dConfig = new Dictionary<string, CConfigEntry>();
            foreach(CConfigEntry config in lAllConfig)
            {
                dConfig[config.psKey] = config;
            }

            // Reset on every refresh: the log level falls back to Int32.MaxValue unless a LogLevel
            // row exists, and the demo customer mode is always GS because no entry sets it.
            pi4LogLevel = Int32.MaxValue;

            peDemoCustomerMode = EDemoCustomer.GS;

            CConfigEntry value;
            if (dConfig.TryGetValue("User", out value))
                pUser = value.psValue;

            if (dConfig.TryGetValue("Password", out value))
                pPassword = value.psValue;

            if (dConfig.TryGetValue("ServerAddress", out value))
                pServerAddress = value.psValue;

            if (dConfig.TryGetValue("ChkSignature", out value))
                piChkSignature = value.psValue.ToInt();

            if (dConfig.TryGetValue("SyncTime", out value))
                pi4TransmissionInterval = value.psValue.ToInt();

            if (dConfig.TryGetValue("SingleBarcodeScan", out value))
                piSingleBarcodeScan = value.psValue.ToInt();

            if (dConfig.TryGetValue("LogDebugLevel", out value))
                piLogDebugLevel = value.psValue.ToInt();

            if (dConfig.TryGetValue("ChkSignatory", out value))
                piChkSignatory = value.psValue.ToInt();

            if (dConfig.TryGetValue("ChkShipmentStatus", out value))
                piChkShipmentStatus = value.psValue.ToInt();

            if (dConfig.TryGetValue("ChkDamagePattern", out value))
                piChkDamagePattern = value.psValue.ToInt();

            if (dConfig.TryGetValue("ChkStatusClosedAllowed", out value))
                piChkStatusCloseAllowed = value.psValue.ToInt();

            if (dConfig.TryGetValue("ChkShowLoadingPackageView", out value))
                piChkShowLoadingPackageView = value.psValue.ToInt();

            if (dConfig.TryGetValue("ChkConfigSaveGeoCoords", out value))
                piSaveGeoCoords = value.psValue.ToInt();

            if (dConfig.TryGetValue("ServerPath", out value))
                pServerPath = value.psValue;

            if (dConfig.TryGetValue("FTPAddress", out value))
                psFtpAddress = value.psValue;

            if (dConfig.TryGetValue("FTPUser", out value))
                psFTPUser = value.psValue;

            if (dConfig.TryGetValue("FTPPassword", out value))
                psFTPPassword = value.psValue;

            if (dConfig.TryGetValue("WaitTimeStatusCode", out value))
                psWaitTimeStatusCode = "1050";

            if (dConfig.TryGetValue("WaitTimeStatusCodeEnd", out value))
                psWaitTimeStatusCodeEnd = "1060";

            if (dConfig.TryGetValue("GeoLocationSendTimeSek", out value))
                piGeoLocationSendInterval = value.psValue.ToInt(10);

            if (dConfig.TryGetValue("TNSender", out value))
                psTNHandy = value.psValue;

            if (dConfig.TryGetValue("TNRecipient", out value))
                psTNServer = value.psValue;

            // SyncTime already wrote this property above, so when both keys exist this later
            // TransmissionInterval value is the one kept.
            if (dConfig.TryGetValue("TransmissionInterval", out value))
                pi4TransmissionInterval = value.psValue.ToInt(60);

            if (dConfig.TryGetValue("LogLevel", out value))
                pi4LogLevel = value.psValue.ToInt(Int32.MaxValue);

            if (dConfig.TryGetValue("VolumeBeep", out value))
                pi4VolumeBeep = value.psValue.ToInt(1);

            if (dConfig.TryGetValue("AllowedBarcodes", out value))
                pi4AllowedBarcodes = value.psValue.ToInt(1);

            // Only the exact, case-sensitive value "tx" selects Stueckgut with cell type
            // order_type_2; any other value, even an empty one, selects PickupSheet with
            // order_type_1.
            if (dConfig.TryGetValue("AppMode", out value))
            {
                if (value.psValue == "tx")
                {
                    peAppMode = EApplicationMode.Stueckgut;
                    psOrderCellType = "order_type_2";
                }
                else
                {
                    peAppMode = EApplicationMode.PickupSheet;
                    psOrderCellType = "order_type_1";
                }
            }

            // Maps 1 to StatusAndOrder and 2 to Order; every other number, such as 0 or 3, falls
            // through to Status.
            if (dConfig.TryGetValue("ViewActive", out value))
            {
                int active = value.psValue.ToInt(1);
                if (active == 1)
                {
                    peOrderLayerView = EActiveView.StatusAndOrder;
                }
                else if (active == 2)
                {
                    peOrderLayerView = EActiveView.Order;
                }
                else
                {
                    peOrderLayerView = EActiveView.Status;
                }
            }

            // Same test as AppMode: exactly "tx" gives TranspoExpress, and anything else gives
            // WebService.
            if (dConfig.TryGetValue("CommMode", out value))
            {
                if (value.psValue == "tx")
                {
                    peCommMode = ECommunicationMode.TranspoExpress;
                }
                else
                {
                    peCommMode = ECommunicationMode.WebService;
                }
            }

            if (dConfig.TryGetValue("DBVersion", out value))
            {
                pi4DBVersion = value.psValue.ToInt(0);
            }

            if (dConfig.TryGetValue("LogDBLimit", out value))
                pi4LogUploadThreshold = value.psValue.ToInt(100);

            if (dConfig.TryGetValue("OrderDefaultState", out value))
                pi4OrderDefaultState = value.psValue.ToInt(0);

            if (dConfig.TryGetValue("ScanDetailDefaultState", out value))
                pi4ScanDetailDefaultState = value.psValue.ToInt(0);

            psURL = "http://" + pServerAddress + "/" + pServerPath + "/Operator.svc/";

            // The values are read through pCurrent, which is this object because InitConfig is the
            // only place an instance is created.
            Fennenix.Mobil.Connector.CServerConnector.SetServerData(CConfig.pCurrent.psURL, CConfig.pCurrent.pUser, CConfig.pCurrent.pPassword, PIDevice.GetDeviceId());

            if (ConfigUpdated != null)
                ConfigUpdated(this, null);

            // Logging starts with the configured level, or Int32.MaxValue when there is no
            // LogLevel row.
            XLog.InitLog(pi4LogLevel);
            pi4LogLevel = Int32.MaxValue;
        }

        /// <summary>
        /// Does not catch errors, unlike RefreshConfig. The filter runs in memory after OfType, so
        /// every row is read, and the result holds only entries marked as non-client settings whose
        /// key starts with Chk, such as ChkSignature.
        /// </summary>
        public static List<CConfigEntry> pAdvancedConfigList()
        {
            List<CConfigEntry> lAllConfig = new List<CConfigEntry>();
            using (CSQL.LockDb())
            {
                lAllConfig = CSQL.pDBLocked.Table<CConfigEntry>().OfType<CConfigEntry>().Where(o => !o.pbClientSetting && o.psKey.StartsWith("Chk")).ToList();
            }

            return lAllConfig;
        }

        #endregion

        #region Properties

        public enum EDemoCustomer
        {
            GS = 0,
            PACT = 1
        }

        /// <summary>
        /// Alias for piSavedLanguage; writing either one changes the same value.
        /// </summary>
        public int piLang
        {
            get
            {
                return piSavedLanguage;
            }
            set
            {
                piSavedLanguage = value;
            }
        }

        /// <summary>
        /// Queries the database under the lock on every read and returns an empty string when no
        /// row matches piCmbRecipientLanguage.
        /// </summary>
        public static string pLanguage
        {
            get
            {

                CDefLanguage lang = null;
                using (CSQL.LockDb())
                {
                    lang = CSQL.pDBLocked.Table<CDefLanguage>().Where(c => c.piLanguageId == piCmbRecipientLanguage).FirstOrDefault();
                }

                if (lang != null)
                    return lang.psLanguage;

                return "";
            }
        }


        /// <summary>
        /// The numbering differs from CConfigPreference.ENavigationSystem, where Google is 2, so
        /// values of one enum cannot be cast into the other.
        /// </summary>
        public enum ENavigationSystems
        {
            Google = 0,
            Navigon = 1,
            TomTom = 2
        }

        public enum EActiveView
        {
            StatusAndOrder = 1,
            Order = 2,
            Status = 3
        }

        public enum EApplicationMode
        {
            Stueckgut = 0,
            PickupSheet = 1
        }

        public enum ECommunicationMode
        {
            TranspoExpress = 0,
            WebService = 1
        }

        /// <summary>
        /// Null until InitConfig runs, and pCurrent returns it as is, so reads before then get
        /// null.
        /// </summary>
        private static CConfig m_current;
        public static CConfig pCurrent
        {
            get
            {
                return m_current;
            }
        }
        #endregion

        
        /// <summary>
        /// Each call replaces the shared instance with a fresh one whose properties keep their
        /// defaults until RefreshConfig runs on it; handlers attached to ConfigUpdated on the old
        /// instance do not carry over.
        /// </summary>
        public static void InitConfig()
        {
            m_current = new CConfig();
        }
        public int pi4AllowedBarcodes { get; set; }
    }
}
