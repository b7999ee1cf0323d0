/*
 * Stores an Alrira transport order as a SQLite row and turns finished orders into queued status
 * messages. FinishAlriraTransportOrder first marks every given order as ready and Sent. It then
 * builds one customer status per order, carrying the first "Stop" status code and, if enabled, the
 * device location. It inserts that status and passes it to CreateAlriraMessage, which sets the
 * order to Done when the status carries that Stop code and inserts a CToDo of type EXPORT_XML
 * built from the status. Each database read or write happens inside its own CSQL.LockDb() block.
 */
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;


namespace DatabaseLib {
    [Serializable()]
    public class CAlriraTransportOrder
    {   
        public const int IMPORT_XML = 133;
        public const int EXPORT_XML = 791;

        /// <summary>
        /// Explicit values are stored as integers and are matched against
        /// CMTSettings.peAlriraLANTEBEXTransportType by number in pSetting.
        /// </summary>
        public enum EAlriraTransportOrderType
        {
            DirectLoad = 1,
            UnitLoad = 2,
            DirectAssignLoad = 3
        }

        /// <summary>
        /// Members have implicit values counting up from New = 0, and sqlite-net stores enums as
        /// integers, so inserting or reordering members changes the meaning of rows already saved.
        /// FinishAlriraTransportOrder moves orders to Sent, and CreateAlriraMessage may then move
        /// them to Done.
        /// </summary>
        public enum ERecordState
        {
            /// <summary>
            /// Neuer Datensatz
            /// </summary>
            New,

            /// <summary>
            /// Datensatz wurde explizit abgelehnt und kann gelöscht werden
            /// </summary>
            Cancel,

            /// <summary>
            /// Datensatz wurde explizit angenommen und kann abgearbeitet werden
            /// </summary>
            Accept,

            /// <summary>
            /// Datensatz gilt als erledigt
            /// </summary>
            Done,

            /// <summary>
            /// Datensatz wird im Abgleich versendet
            /// </summary>
            Sent,

            /// <summary>
            /// Datensatz wartet
            /// </summary>
            Wait,

            /// <summary>
            /// Datensatz ist in der Bearbeitung
            /// </summary>
            Work,

            /// <summary>
            /// Datensatz ist im Eco-Mode
            /// </summary>
            Sleep
        }

        /// <summary>
        /// Filled by pSetting on first successful lookup; a null result is not cached, so the query
        /// runs again on the next read.
        /// </summary>
        private CMTSettings m_setting;
        /// <summary>
        /// Overwritten on every read of pxlAlriraStatus, so it only holds the result of the last
        /// query, not a cache.
        /// </summary>
        private List<CAlriraStatus> m_xlAlriraStatus;

        /// <summary>
        /// Assigned by SQLite on insert; CAlriraStatus rows point back to an order through
        /// pi4AlriraTOrderOId, so an order that was never inserted has 0 here and matches statuses
        /// with 0.
        /// </summary>
        [PrimaryKey, AutoIncrement()]
        public int pi4OId { get; set; }
        /// <summary>
        /// Copied into CAlriraStatus.pi4RollCardId when the order is finished and used in the wav
        /// file name that DeleteLinks removes.
        /// </summary>
        public int pi4ServerOId { get; set; }
        public string psReference { get; set; }
        public string psTransportStart { get; set; }
        public string psTransportEnd { get; set; }

        /// <summary>
        /// Is start driver on location
        /// </summary>
        public bool pbIsOnLocationStart { get; set; }

        /// <summary>
        /// Has leave start driver location
        /// </summary>
        public bool pbHasLeftLocationStart { get; set; }

        /// <summary>
        /// Has driver arrived end location
        /// </summary>
        public bool pbHasArrivedLocationEnd { get; set; }
        public string psImportTNAlias { get; set; }
        public int pi4ExternalOId { get; set; }
        /// <summary>
        /// Selects the CMTSettings row in pSetting by comparing both enum values as integers.
        /// </summary>
        public EAlriraTransportOrderType peTransportOrderType { get; set; }
        public string psLanguage { get; set; }
        /// <summary>
        /// Short description
        /// </summary>
        public string psReadableOrder { get; set; }
        public EAlriraStatus eAlriraStatus { get; set; }

        /// <summary>
        /// Order is finished and could sent to server
        /// </summary>
        public bool pbReadyToSent { get; set; }

        /// <summary>
        /// State handle
        /// </summary>
        public ERecordState peRecordState { get; set; }

        /// <summary>
        /// Explicit values starting at 0, stored as integers, so renumbering changes the meaning of
        /// saved rows.
        /// </summary>
        public enum EAlriraStatus
        {
            Started = 0,
            Stopped = 1,
            None = 2
        }

        /// <summary>
        /// Removes only the wav file for this order and the currently active language, e.g. server
        /// id 42 with active language "de" gives MobileTrack/lantebex_tts_42_de.wav; files for
        /// other languages stay. A missing file is skipped silently, and delete errors are logged
        /// with their stack trace instead of being thrown.
        /// </summary>
        public void DeleteLinks()
        {
            // The Java file object is turned into its path string when concatenated below;
            // building this path lies outside the try, so errors here reach the caller.
            var file = new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, "MobileTrack");

            string WavPath = file + "/" + "lantebex_tts_" + pi4ServerOId.ToString()+"_"+
                 PIResourceStrings.GetActiveLanguage() + ".wav";

            try
            {
                System.IO.FileInfo fileDeleteTE = new System.IO.FileInfo(WavPath);
                if (fileDeleteTE.Exists)
                {
                    fileDeleteTE.Delete();
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Delete successfully wav file " + WavPath));
                }
            }

            catch (Exception ex)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Delete wav file is not finished: " + ex.StackTrace));
            }


        }

        /// <summary>
        /// Produces an ODBC timestamp escape of the form {ts 'yyyy-MM-dd HH:mm:ss.00'} using a
        /// 24-hour clock and the invariant culture, so the output does not depend on device locale;
        /// the fraction is always ".00", so milliseconds are dropped.
        /// </summary>
        public static string FormatAsTNDate(DateTime dt)
        {
            return "{ts '" + dt.ToString("yyyy\\-MM\\-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + ".00'}";
        }

        #region Reference LANTEBEXSettings

        /// <summary>
        /// Ignore keeps this property out of the table; the lookup returns the first settings row
        /// with the same transport type, or null if none exists. Once a row is cached, later
        /// changes to peTransportOrderType do not refresh it.
        /// </summary>
        [Ignore()]
        public CMTSettings pSetting
        {
            get
            {
                if (m_setting == null)
                {
                    using (CSQL.LockDb())
                    {
                        m_setting = CSQL.pDBLocked.Table<CMTSettings>().Where(s => (int) s.peAlriraLANTEBEXTransportType == (int) this.peTransportOrderType).FirstOrDefault();
                    }
                }
                return m_setting;
            }
        }
        #endregion Reference LANTEBEXSettings


        #region Reference CAlriraStatus

        /// <summary>
        /// Queries the database on every read and returns a new list of statuses linked by pi4OId,
        /// empty when none exist.
        /// </summary>
        [Ignore()]
        public List<CAlriraStatus> pxlAlriraStatus
        {
            get
            {
                using (CSQL.LockDb())
                {
                    m_xlAlriraStatus = CSQL.pDBLocked.Table<CAlriraStatus>().Where(s => s.pi4AlriraTOrderOId == this.pi4OId).ToList();
                }
                return m_xlAlriraStatus;
            }
        }
        #endregion Reference CAlriraStatus

        public static void FinishAlriraTransportOrder(List<CAlriraTransportOrder> pxlReapronetTransportOrder)
        {
            using (CSQL.LockDb())
            {
                foreach (var real in pxlReapronetTransportOrder)
                {
                    real.pbReadyToSent = true;
                    real.peRecordState = ERecordState.Sent;
                    CSQL.pDBLocked.Update(real);
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "DB Update alrira order"));
                }
            }

            foreach (var real in pxlReapronetTransportOrder)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Create scan message for alrira order:" + real.psReference));
                //StopStatus
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Create a new status for alrira"));
                // The location is read once per order, so each status gets the position at the
                // moment it is built.
                PIGeoCoordinateData location = PIDevice.GetLocation();
                var newAlriraStatus = new CAlriraStatus();
                newAlriraStatus.peStatusType = CAlriraStatus.EStatusType.CustomerStatus;
                newAlriraStatus.pi4RollCardId = real.pi4ServerOId;
                // Takes the first customer status code whose special meanings contain "Stop". If
                // none exists the status is stored with no code, and CreateAlriraMessage then
                // leaves the order at Sent.
                var statecode = CStatusCode.pDicCustomerStatusCodes.Where(c => c.Value.pxlSpecialMeaning.Contains("Stop")).FirstOrDefault();
                // FirstOrDefault on a dictionary yields a default pair whose Value is null when
                // nothing matches, hence the check on Value rather than on the pair.
                if (statecode.Value != null)
                {
                    newAlriraStatus.ps4StatusCode = statecode.Value.ps4StatusCode;
                }
                newAlriraStatus.pxtCreatedOn = DateTime.Now;

                if (location != null && CConfig.pCurrent.piSaveGeoCoords == 1)
                {
                    newAlriraStatus.psCoordinateLatitude = location.psLatitude;
                    newAlriraStatus.psCoordinateLongitude = location.psLongitude;
                    newAlriraStatus.piProviderType = location.piProviderType;
                    newAlriraStatus.pfAccuracy = location.pfAccuracy;
                }

                // The status must be inserted before CreateAlriraMessage, which copies its fields
                // but does not save it.
                using (CSQL.LockDb())
                {
                    CSQL.pDBLocked.Insert(newAlriraStatus);
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "DB insert new alrira status"));
                }

                CreateAlriraMessage(newAlriraStatus, real);
                    

            }
        }

        internal static void CreateAlriraMessage(CAlriraStatus status, CAlriraTransportOrder real)
        {
            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Create alrira status message"));

            var statuscode = CStatusCode.pDicCustomerStatusCodes.Where(c => c.Value.pxlSpecialMeaning.Contains("Stop")).FirstOrDefault();
            if (statuscode.Value != null)
            {
                if (status.ps4StatusCode == statuscode.Value.ps4StatusCode)
                {
                    using (CSQL.LockDb())
                    {
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Set alrira order to done"));
                        real.peRecordState = CAlriraTransportOrder.ERecordState.Done;
                        CSQL.pDBLocked.Update(real);
                    }

                }
            }


            try
            {
                // The roll card id is sent as text in psLANTEBEXIds and the creation time as the
                // timestamp escape in psAdditionalInfo.
                var newtoDo = new CToDo()
                {
                    pi4Type = EXPORT_XML,
                    psStatusCode = status.ps4StatusCode,
                    psCoordinateLatitude = status.psCoordinateLatitude,
                    psCoordinateLongitude = status.psCoordinateLongitude,
                    piProviderType = status.piProviderType,
                    pfAccuracy = status.pfAccuracy,
                    psAdditionalInfo = FormatAsTNDate(status.pxtCreatedOn),
                    psLANTEBEXIds = status.pi4RollCardId.ToString(),
                    eMessageType = CToDo.EMessageType.AlriraStatusMessage,
                    pi4Status = CToDo.EToDoStatus.New
                };

                using (CSQL.LockDb())
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "DB Insert new todo"));
                    CSQL.pDBLocked.Insert(newtoDo);
                }
            }
            catch (Exception xcp)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Status message for alrira cannot created."));
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, xcp.StackTrace));
            }
        }

        internal static void CreateAlriraMessage(CStatus status)
        {
            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Create alrira status message"));

            try
            {
                var newtoDo = new CToDo()
                {
                    pi4Type = EXPORT_XML,
                    psStatusCode = status.ps4StatusCode,
                    psExtraValue = status.psMsgTextExtra,
                    psCoordinateLatitude = status.psCoordinateLatitude,
                    psCoordinateLongitude = status.psCoordinateLongitude,
                    piProviderType = status.piProviderType,
                    pfAccuracy = status.pfAccuracy,
                    psAdditionalInfo = FormatAsTNDate(status.pxtCreatedOn),
                    psLANTEBEXIds = status.pi4RollCardId.ToString(),
                    eMessageType = CToDo.EMessageType.AlriraStatusMessage,
                    pi4Status = CToDo.EToDoStatus.New
                };

                using (CSQL.LockDb())
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "DB Insert new todo"));
                    CSQL.pDBLocked.Insert(newtoDo);
                }
            }
            catch (Exception xcp)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Status message for alrira cannot created."));
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, xcp.StackTrace));
            }
        }

    }
}
