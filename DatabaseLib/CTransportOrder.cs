using System.Collections.Generic;
using Android.Database;
using System;
using System.Linq;
using Fennenix.Mobil.BaseLib;
using System.IO;
using GUILayer;
using SQLite;
using Android.OS;
using Java.IO;
using Android.Net;

namespace DatabaseLib
{

    /// <summary>
    /// Database class: TransportOrder
    /// </summary>
    [Serializable()]
    public class CTransportOrder
    {

        /// <summary>
        /// Enums
        /// </summary>
        public enum ETransportOrderStatus
        {
            /// <summary>
            /// Values are stored in the database as integers, so existing numbers must not be
            /// renumbered.
            /// </summary>
            New             = 1,
            LoadingFinish   = 2,
            Accept          = 3,
            Cancel          = 4,
            End             = 5,
            Active          = 6,
        }
        public enum ERollcardType
        {
            V               = 1,
            Z               = 2,
            D               = 3,
            NONE            = 4,
        }
        public enum ETransportOrderType
        {
            None            = 0,
            DirectLoad      = 1,
            UnitLoad        = 2,
            DirectAssignLoad= 3,
        }
        #region Properties

        #region TableOid
        /// <summary>
        ///primary key in table
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }
        /// <summary>
        /// server primary key in table --> Specification requirement
        /// </summary>
        public int pi4ServerOId  { get; set; }
        #endregion

        #region Functional Fields
        /// <summary>
        /// Assigned driver OId
        /// </summary>
        public int pi4DriverOId { get; set; }
        /// <summary>
        /// Typical vorgangsnummer of customer
        /// </summary>
        public string psReference { get; set; }
        /// <summary>
        /// Point in Time the assignment starts
        /// </summary>
        public string psTransportStart { get; set; }
        /// <summary>
        /// Point in Time the assignment ends
        /// </summary>
        public string psTransportEnd { get; set; }
        /// <summary>
        /// It becomes <true> when a driver has arrived at <FirstPickUpAddress>
        /// </summary>
        public bool pbIsOnLocationStart { get; set; }
        /// <summary>
        /// It becomes <true> when a driver has left <LastDropAddress>.
        /// </summary>
        public bool pbHasLeftLocationStart { get; set; }
        /// <summary>
        /// It becomes <true> when a driver has arrived at <LastDropAddress>.
        /// </summary>
        public bool pbHasArrivedLocationEnd { get; set; }
        /// <summary>
        /// SQL: IMP_Tournummer_Ankommend / MOBITRACK: Alias eines Import-ThreadNodes 
        /// </summary>
        public string psImportTNAlias { get; set; }
        /// <summary>
        /// TransportOrder force to import again, then we set ExternalOId to 0
        /// </summary>
        public int pi4ExternalOId { get; set; }
        /// <summary>
        /// DirectLoad or UnitLoad
        /// </summary>
        public ETransportOrderType peTransportOrderType { get; set; }
        public string psLanguage { get; set; }
        /// <summary>
        /// ReadableOrder as ThirdLine on Worklist
        /// </summary>
        public string psReadableOrder { get; set; }
        /// <summary>
        /// bei Direktladung: V = Vorbereitung, Z = Zustellung, D = Direktladung
        /// from SQLField: SYSTEM_GeoFenceError_Count
        /// </summary>
        public ERollcardType peRollcardType { get; set; }
        /// <summary>
        /// If is set, allows us to match a specific ID to the trailer by reading barcode/RFID
        /// </summary>
        public string psTrailerID { get; set; }
        /// <summary>
        /// If is set, allows us to match a specific ID to the vehicle by reading barcode/RFID
        /// </summary>
        public string psVehicleID { get; set; }
        /// <summary>
        /// this update interval is taken for the EFence eval. and must be saved for this reason
        /// from SQLField: SYSTEM_GeoFenceNextEval
        /// </summary>
        public int pi4GeoUpdateInterval { get; set; }
        /// <summary>
        /// Indicator for Cleanup after open own tours (the flag will be reset before open tours)
        /// </summary>
        public bool pbIsChecked { get; set; }
        /// <summary>
        /// Status of transport order
        /// </summary>
        public ETransportOrderStatus peTransportOrderStatus { get; set; }
        /// <summary>
        /// Demo data for trial version
        /// </summary>
        public bool pbIsDemoData { get; set; }
        /// <summary>
        /// Store number of trailer changes in own tours
        /// </summary>
        public int pi2NoOfTrailerChanges { get; set; }
        #endregion

        #region List references
        /// <summary>
        /// List of embedded shipments
        /// </summary>
        private List<COrder> m_xlShipments = null;
        /// <summary>
        /// Loaded once on first access and cached; later inserts or deletes of shipments are not
        /// seen by this instance.
        /// </summary>
        public List<COrder> pxlShipments
        {
            get
            {
                // Querying by pi4OId means an order not yet inserted (OId 0) gets an empty list,
                // and that empty list is cached.
                if (m_xlShipments == null)
                {
                    // The shared connection is only used while the lock is held.
                    using (CSQL.LockDb())
                    {
                        m_xlShipments = CSQL.pDBLocked.Table<COrder>().Where(pitem => pitem.pi4OTransportOrderId == this.pi4OId).ToList();
                    }
                }
                return m_xlShipments;
            }
        }

        /// <summary>
        /// List of embedded tourstops
        /// </summary>
        private List<CTourStop> m_xlTourStops = null;
        /// <summary>
        /// Cached like the shipments: loaded once per instance and not refreshed afterwards.
        /// </summary>
        public List<CTourStop> pxlTourStops
        {
            get
            {
                if (m_xlTourStops == null)
                {
                    using (CSQL.LockDb())
                    {
                        // Stops are linked by the local OId, not by pi4ServerOId.
                        m_xlTourStops = CSQL.pDBLocked.Table<CTourStop>().Where(pitem => pitem.piTransportOrderOId == this.pi4OId).ToList();
                    }
                }
                return m_xlTourStops;
            }
        }
        #endregion

        #region reference
        /// <summary>
        /// Cached setting matching this order's type; stays null when no setting row has the same
        /// type value.
        /// </summary>
        private CMTSettings m_setting = null;

        /// <summary>
        /// Ignored so SQLite-net does not try to map the settings object as a column.
        /// </summary>
        [Ignore]
        public CMTSettings pSetting
        {
            get
            {
                if (m_setting == null)
                {
                    using (CSQL.LockDb())
                    {
                        // Both enums are compared as integers, so the setting table and
                        // ETransportOrderType must keep the same numbering.
                        m_setting = CSQL.pDBLocked.Table<CMTSettings>().Where(s => (int)s.peLANTEBEXTransportType == (int)peTransportOrderType).FirstOrDefault();
                    }
                }
                return m_setting;
            }
        }


        #endregion

        #endregion
        /// <summary>
        /// delete links in folder MobileTrack
        /// </summary>

        public void DeleteLinks()
        {
            // The audio file sits in the MobileTrack folder on external storage.
            Java.IO.File file = new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, "MobileTrack");
            // The name uses the server OId and the active language, e.g. server OId 42 with
            // language "de" gives lantebex_tts_42_de.wav; only the file for the current language is
            // removed.
            string filepath = file + "/lantebex_tts_" + pi4ServerOId + "_" + PIResourceStrings.GetActiveLanguage() + ".wav";
            try
            {
                // Errors are logged, not rethrown, so a failed delete never stops the caller.
                FileInfo fwav = new FileInfo(filepath);
                // A missing file is skipped without a log entry.
                if (fwav.Exists)
                {
                    fwav.Delete();
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Delete successfully wav file " + filepath));
                }
            }
            catch (Exception e)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Delete wav file is not finished: " + e.StackTrace)); 
            
            }
        }
        /// <summary>
        /// Reset the field <IsChecked> to <false> for every (detached) TransportOrder.
        /// </summary>
        public static void ResetIsCheckedFlag()
        {
            // The whole loop runs under one lock, so no other database access interleaves with the
            // reset.
            using (CSQL.LockDb())
            {
                // Every row is written back one at a time, including rows that are already false.
                foreach (var lTrans in CSQL.pDBLocked.Table<CTransportOrder>())
                {
                    lTrans.pbIsChecked = false;
                    CSQL.pDBLocked.Update(lTrans);
                }

                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "All TransportOrder flags (IsChecked) reset to <false>."));
            }
        }
        /// <summary>
        /// the OId of the current Transpororder
        /// </summary>
        /// <returns></returns>
        public static int GetCurrentOid()
        {
            // Returns the server OId, not the local pi4OId, of the first order that is accepted,
            // loading-finished or active; 0 when none exists.
            using (CSQL.LockDb())
            {
                // With several matching orders, which one is returned depends on the table's row
                // order.
                var lex = CSQL.pDBLocked.Table<CTransportOrder>().Where(t => t.peTransportOrderStatus == ETransportOrderStatus.Accept
                                                                            || t.peTransportOrderStatus ==ETransportOrderStatus.LoadingFinish 
                                                                            || t.peTransportOrderStatus == ETransportOrderStatus.Active).
                                                                            FirstOrDefault();

                if (lex != null)
                {
                    return lex.pi4ServerOId;
                }
                return 0;
            } 
        }

    }
}
