/*
 * Represents one status code row of the local table that CSQL.pDBLocked.Table<CStatusCode>()
 * queries, and offers static lookups over those rows. Each dictionary property reads the rows of
 * one peStatusType in the active language under CSQL.LockDb(). When that read is empty it reads
 * the "en" rows instead, keys the rows by ps4StatusCode and returns a new dictionary built from
 * them in pi4Orderseq order. The named helpers scan such a dictionary for a row whose
 * semicolon-separated psSpecialMeaning holds a given token, and return its entry or null. The
 * package unit properties search the position codes in the same way but keep the found code in
 * static fields, so their database reads stop after the first match.
 */
using GUILayer;
using System;
using System.Collections.Generic;
using System.Linq;
using Fennenix.Mobil.BaseLib;

namespace DatabaseLib
{
	/// <summary>
	/// Statuscodes werden für verschiedene Evaluierungen im System verwendet.
	/// </summary>
    [Serializable]
    public class CStatusCode
    {
        /// <summary>
        /// Sentinel for the cached package unit codes below: while a field still holds it, the
        /// getter searches again on every read, and it is also what the getter returns when no row
        /// carries the token.
        /// </summary>
        public const string DEFAULTCODE = "-1";

        /// <summary>
        /// 1=OrderStatus;2=PositionStatus;3=CustomerStatus;4=Reason
        /// </summary>
        public enum EStatusType
        {
            /// <summary>
            /// The queries compare these as ints: 1 feeds the three shipment dictionaries, 2 the
            /// position dictionary, 3 the customer dictionary and 4 the package dictionary.
            /// </summary>
            OrderStatus = 1,
            PositionStatus = 2,
            CustomerStatus = 3,
            Reason = 4
        }

        public enum ECommentField
        {
            Visible,
            Invisible,
            Mandatory
        }
        public enum EAction
        {
            None,
            Signature,
            Photo
        }

        /// <summary>
        /// Key of every dictionary built below. Two rows with the same code, type and chosen
        /// language make Dictionary.Add throw, so each code must be unique per type and language.
        /// </summary>
        public string ps4StatusCode { get; set; }
        public string psDescription { get; set; }
        public ECommentField peCommentField { get; set; }
        public EAction peAction { get; set; }
        public string psAbbreviation { get; set; }
        /// <summary>
        /// Stored as an enum but filtered through an int cast against the literal numbers 1 to 4 in
        /// the queries.
        /// </summary>
        public EStatusType peStatusType { get; set; }
        public bool pbExtaMessageValue { get; set; }
        /// <summary>
        /// Sort key for every dictionary property. DefaultShipmentStatusCode treats the shipment
        /// code with sequence 0 as the default.
        /// </summary>
        public int pi4Orderseq { get; set; }
        /// <summary>
        /// Bedeutung
        /// </summary>
        public string psSpecialMeaning { get; set; }
        /// <summary>
        /// Compared for equality with PIResourceStrings.GetActiveLanguage() and with the literal
        /// "en" used as fallback.
        /// </summary>
        public string psLanguage { get; set; }
        public string psDepStatusCode { get; set; }
        public bool pbIsTree { get; set; }

        private List<string> m_xlSpecialMeaning;
        /// <summary>
        /// Never null: yields an empty list when psSpecialMeaning is null or empty, and builds a
        /// new list on every read, so lookups that call it per row split the string again each
        /// time.
        /// </summary>
        public List<string> pxlSpecialMeaning
        {
            get
            {
                m_xlSpecialMeaning = new List<string>();
                if (!string.IsNullOrEmpty(psSpecialMeaning))
                {
                    // Example: "DM;Special2;" gives ["DM", "Special2"] because empty entries are
                    // dropped. The lookups then use List.Contains, an exact and case-sensitive
                    // element match, so a search for "DM" does not hit a row whose only token is
                    // "HDM".
                    m_xlSpecialMeaning = psSpecialMeaning.Split(new[] { ";" },StringSplitOptions.RemoveEmptyEntries).ToList();
                }

                return m_xlSpecialMeaning;
            }
        }

        /// <summary>
        /// Each helper of this form rebuilds the shipment dictionary from the database and returns
        /// the first entry whose tokens hold the searched one. FirstOrDefault on a dictionary gives
        /// a default pair when nothing matches, so the result is then null rather than an
        /// exception.
        /// </summary>
        public static CStatusCode DeliveryMainStatus()
        {
            return pdicShipmentStatusCodes.Where(c => c.Value.pxlSpecialMeaning.Contains("DM")).FirstOrDefault().Value;
        }

        public static CStatusCode HalfDeliveryMainStatus()
        {
            return pdicShipmentStatusCodes.Where(c => c.Value.pxlSpecialMeaning.Contains("HDM")).FirstOrDefault().Value;
        }

        public static CStatusCode DamageDeliveryMainStatus()
        {
            return pdicShipmentStatusCodes.Where(c => c.Value.pxlSpecialMeaning.Contains("DDM")).FirstOrDefault().Value;
        }

        public static CStatusCode PickupStatus()
        {
            return pdicShipmentStatusCodes.Where(c => c.Value.pxlSpecialMeaning.Contains("PickupEnd")).FirstOrDefault().Value;
        }

        public static CStatusCode DeliveredStatus()
        {
            return pdicShipmentStatusCodes.Where(c => c.Value.pxlSpecialMeaning.Contains("DeliveryEnd")).FirstOrDefault().Value;
        }

        public static CStatusCode PutInPlaceStatus()
        {
            return pdicShipmentStatusCodes.Where(c => c.Value.pxlSpecialMeaning.Contains("Special2")).FirstOrDefault().Value;
        }

        /// <summary>
        /// Unlike the single-result helpers, returns every shipment code carrying "Special3", keyed
        /// by code. The result is an empty dictionary when none carry it.
        /// </summary>
        public static Dictionary<string, CStatusCode> NotDeliveredStatus()
        {
            return pdicShipmentStatusCodes.Where(c => c.Value.pxlSpecialMeaning.Contains("Special3")).ToDictionary(t => t.Key, t => t.Value);
        }

        /// <summary>
        /// Searches customer status codes, not shipment codes, as do AlriraStopp/Start and the
        /// AcceptPickup lookups below.
        /// </summary>
        public static CStatusCode LoadingEndStatus()
        {
            return pDicCustomerStatusCodes.Where(c => c.Value.pxlSpecialMeaning.Contains("MobileTrackLoadingScanClose")).FirstOrDefault().Value;
        }

        public static CStatusCode UnloadingEndStatusPickup()
        {
            return pdicShipmentStatusCodes.Where(c => c.Value.pxlSpecialMeaning.Contains("UnloadingScanPickup")).FirstOrDefault().Value;
        }

        public static CStatusCode UnloadingEndStatusDelivery()
        {
            return pdicShipmentStatusCodes.Where(c => c.Value.pxlSpecialMeaning.Contains("UnloadingScanDelivery")).FirstOrDefault().Value;
        }

        public static CStatusCode AlriraStoppStatus()
        {
            return pDicCustomerStatusCodes.Where(c => c.Value.pxlSpecialMeaning.Contains("Stop")).FirstOrDefault().Value;
        }

        public static CStatusCode AlriraStartStatus()
        {
            return pDicCustomerStatusCodes.Where(c => c.Value.pxlSpecialMeaning.Contains("Start")).FirstOrDefault().Value;
        }

        public static CStatusCode AcceptPickupStatus()
        {
            return pDicCustomerStatusCodes.Where(c => c.Value.pxlSpecialMeaning.Contains("AcceptPickup")).FirstOrDefault().Value;
        }

        /// <summary>
        /// Searches pdicShipmentAllStatusCodes, so a shipment code flagged "DontShowInApp" can
        /// still be returned here, though it is hidden from pdicShipmentStatusCodes.
        /// </summary>
        public static CStatusCode AcceptPickupShipmentStatus()
        {
            return pdicShipmentAllStatusCodes.Where(c => c.Value.pxlSpecialMeaning.Contains("AcceptPickup")).FirstOrDefault().Value;
        }

        /// <summary>
        /// Token matching is exact, so this finds "NotAcceptPickup" rows only, and
        /// AcceptPickupStatus does not pick them up either.
        /// </summary>
        public static CStatusCode NotAcceptPickupStatus()
        {
            return pDicCustomerStatusCodes.Where(c => c.Value.pxlSpecialMeaning.Contains("NotAcceptPickup")).FirstOrDefault().Value;
        }

        public static CStatusCode NoFinish()
        {
            return pdicShipmentStatusCodes.Where(c => c.Value.pxlSpecialMeaning.Contains("NoFinish")).FirstOrDefault().Value;
        }

        /// <summary>
        /// Reads pdicShipmentStatusCodes while already holding CSQL.LockDb(), and that getter takes
        /// the same lock again for its own queries.
        /// </summary>
        public static CStatusCode DefaultShipmentStatusCode()
        {
            CStatusCode code = null;
            using (CSQL.LockDb())
            {
                try
                {
                    // A missing sequence 0 gives a default pair whose Value is null, so null comes
                    // back without an exception.
                    code = pdicShipmentStatusCodes.Where(s => s.Value.pi4Orderseq == 0).FirstOrDefault().Value;
                }
                catch (System.Exception)
                {
                    // Any exception from building the dictionary, for example a duplicate code in
                    // Add, is swallowed, and the caller gets null.
                    return code;
                }
            }

            return code;
        }

        /// <param name="type">
        ///  1=Auftrag
        ///  2=Position
        ///  3=Kunde
        /// </param>
        public static CStatusCode GetStatusForCode(string code, EStatusType type)
        {
            // The active language is read once before querying, so both lookups below use the same
            // value.
            var activeLanguage = PIResourceStrings.GetActiveLanguage();

            CStatusCode status = null;
            using (CSQL.LockDb())
                status = CSQL.pDBLocked.Table<CStatusCode>().Where(s => s.ps4StatusCode == code && s.psLanguage == activeLanguage && (int)s.peStatusType == (int)type).FirstOrDefault();

            // Falls back to the English row only when no row exists for the active language. A
            // code missing in both languages yields null.
            if (status == null)
                using (CSQL.LockDb())
                    status = CSQL.pDBLocked.Table<CStatusCode>().Where(s => s.ps4StatusCode == code && s.psLanguage == "en" && (int)s.peStatusType == (int)type).FirstOrDefault();
            return status;
        }

        public static CStatusCode GetStatusForCodeWithLanguage(string code, EStatusType type, int activeLanguage)
        {
            CStatusCode status = null;
            using (CSQL.LockDb())
            {
                string sLang = "";
                // Loads the whole language table and filters it in memory, mapping the numeric
                // language id to its language string.
                var defLang = CSQL.pDBLocked.Table<CDefLanguage>().ToList().Where(l => l.piLanguageId == activeLanguage).FirstOrDefault();
                if (defLang != null)
                    sLang = defLang.psLanguage;
                else
                    sLang = "en";
                // No second attempt in English here. A code missing in the resolved language
                // returns null, unlike GetStatusForCode.
                status = CSQL.pDBLocked.Table<CStatusCode>().Where(s => s.ps4StatusCode == code && s.psLanguage == sLang && (int)s.peStatusType == (int)type).FirstOrDefault();
            }
            return status;


        }

        /// <summary>
        /// Shipment codes without any flagged "DontShowInApp". The filter runs in memory after the
        /// table query.
        /// </summary>
        public static Dictionary<string, CStatusCode> pdicShipmentStatusCodesWithNotPickupSendStatus
        {
            get
            {
                var activeLanguage = PIResourceStrings.GetActiveLanguage();

                var dicShipmentStatusCodes = new Dictionary<string, CStatusCode>();
                List<CStatusCode> _list = null;

                // The token filter runs after ToList because pxlSpecialMeaning is computed in code
                // from psSpecialMeaning.
                using (CSQL.LockDb())
                    _list = CSQL.pDBLocked.Table<CStatusCode>().Where(status => (int)status.peStatusType == 1 && status.psLanguage == activeLanguage).ToList().Where(status => !status.pxlSpecialMeaning.Contains("DontShowInApp")).ToList();
                // The fallback tests the already filtered list. Example: if every active-language
                // order code is flagged "DontShowInApp", the English codes are read and filtered
                // instead.
                if (_list.Count == 0)
                {
                    using (CSQL.LockDb())
                        _list = CSQL.pDBLocked.Table<CStatusCode>().Where(status => (int)status.peStatusType == 1 && status.psLanguage == "en").ToList().Where(status => !status.pxlSpecialMeaning.Contains("DontShowInApp")).ToList();
                }
                if (_list != null)
                {
                    foreach (CStatusCode status in _list)
                    {
                        // Add throws ArgumentException on a duplicate ps4StatusCode, which would
                        // abort the whole getter.
                        dicShipmentStatusCodes.Add(status.ps4StatusCode, status);
                    }
                }

                // Rebuilt into a new dictionary in ascending pi4Orderseq order. The local dictionary
                // is only working storage, built on every read.
                return dicShipmentStatusCodes.OrderBy(x => x.Value.pi4Orderseq).ToDictionary(x => x.Key, x => x.Value);

            }
        }
        /// <summary>
        /// Same as pdicShipmentStatusCodes but without dropping rows flagged "DontShowInApp".
        /// </summary>
        public static Dictionary<string, CStatusCode> pdicShipmentAllStatusCodes
        {
            get
            {
                var activeLanguage = PIResourceStrings.GetActiveLanguage();

                var dicShipmentStatusCodes = new Dictionary<string, CStatusCode>();
                List<CStatusCode> _list = null;

                using (CSQL.LockDb())
                    _list = CSQL.pDBLocked.Table<CStatusCode>().Where(status => (int)status.peStatusType == 1 && status.psLanguage == activeLanguage).ToList();
                if (_list.Count == 0)
                {
                    using (CSQL.LockDb())
                        _list = CSQL.pDBLocked.Table<CStatusCode>().Where(status => (int)status.peStatusType == 1 && status.psLanguage == "en").ToList();
                }
                if (_list != null)
                {
                    foreach (CStatusCode status in _list)
                    {
                        dicShipmentStatusCodes.Add(status.ps4StatusCode, status);
                    }
                }

                return dicShipmentStatusCodes.OrderBy(x => x.Value.pi4Orderseq).ToDictionary(x => x.Key, x => x.Value);

            }
        }

        /// <summary>
        /// The shipment dictionary most helpers search. Hidden rows are removed only after the
        /// language choice, so a language whose order codes are all flagged "DontShowInApp" yields
        /// an empty dictionary with no English fallback.
        /// </summary>
        public static Dictionary<string, CStatusCode> pdicShipmentStatusCodes
        {
            get
            {
                var activeLanguage = PIResourceStrings.GetActiveLanguage();

                var dicShipmentStatusCodes = new Dictionary<string, CStatusCode>();
                List<CStatusCode> _list = null;

                using (CSQL.LockDb())
                    _list = CSQL.pDBLocked.Table<CStatusCode>().Where(status => (int)status.peStatusType == 1 && status.psLanguage == activeLanguage).ToList();
                if (_list.Count == 0)
                {
                    using (CSQL.LockDb())
                        _list = CSQL.pDBLocked.Table<CStatusCode>().Where(status => (int)status.peStatusType == 1 && status.psLanguage == "en").ToList();
                }
                if (_list != null)
                {
                    foreach (CStatusCode status in _list)
                    {
                        // Rows whose tokens include "DontShowInApp" never enter the dictionary, so
                        // helpers searching it cannot return them.
                        if (status.pxlSpecialMeaning == null || ! status.pxlSpecialMeaning.Contains("DontShowInApp"))
                            dicShipmentStatusCodes.Add(status.ps4StatusCode, status);
                    }
                }

                return dicShipmentStatusCodes.OrderBy(x => x.Value.pi4Orderseq).ToDictionary(x => x.Key, x => x.Value);

            }
        }

        /// <summary>
        /// Despite the package name, this reads type 4 (Reason) rows, while the package unit
        /// properties below search position codes (type 2).
        /// </summary>
        public static Dictionary<string, CStatusCode> pdicPackageStatusCodes
        {
            get
            {
                var activeLanguage = PIResourceStrings.GetActiveLanguage();

                var dicPackageStatusCodes = new Dictionary<string, CStatusCode>();
                List<CStatusCode> _list = null;

                using (CSQL.LockDb())
                    _list = CSQL.pDBLocked.Table<CStatusCode>().Where(status => (int)status.peStatusType == 4 && status.psLanguage == activeLanguage).ToList();
                if (_list.Count == 0)
                {
                    using (CSQL.LockDb())
                        _list = CSQL.pDBLocked.Table<CStatusCode>().Where(status => (int)status.peStatusType == 4 && status.psLanguage == "en").ToList();
                }
                if (_list != null)
                {
                    foreach (CStatusCode status in _list)
                    {
                        dicPackageStatusCodes.Add(status.ps4StatusCode, status);
                    }
                }

                return dicPackageStatusCodes.OrderBy(x => x.Value.pi4Orderseq).ToDictionary(x => x.Key, x => x.Value);

            }
        }

        /// <summary>
        /// Source for all package unit status properties below. It is rebuilt from the database on
        /// every read, like the other dictionaries.
        /// </summary>
        public static Dictionary<string, CStatusCode> pdicPositionStatusCodes
        {
            get
            {
                var activeLanguage = PIResourceStrings.GetActiveLanguage();

                var dicPositionStatusCodes = new Dictionary<string, CStatusCode>();
                List<CStatusCode> _list = null;
                using (CSQL.LockDb())
                    _list = CSQL.pDBLocked.Table<CStatusCode>().Where(status => (int)status.peStatusType == 2 && status.psLanguage == activeLanguage).ToList();
                if (_list.Count == 0)
                {
                    using (CSQL.LockDb())
                        _list = CSQL.pDBLocked.Table<CStatusCode>().Where(status => (int)status.peStatusType == 2 && status.psLanguage == "en").ToList();
                }
                if (_list != null)
                {
                    foreach (CStatusCode status in _list)
                    {
                        dicPositionStatusCodes.Add(status.ps4StatusCode, status);
                    }
                }

                return dicPositionStatusCodes.OrderBy(x => x.Value.pi4Orderseq).ToDictionary(x => x.Key, x => x.Value);
            }
        }

        /// <summary>
        /// Customer codes (type 3). LoadingEndStatus, the AlriraStopp/Start lookups and
        /// AcceptPickupStatus/NotAcceptPickupStatus search this dictionary.
        /// </summary>
        public static Dictionary<string, CStatusCode> pDicCustomerStatusCodes
        {
            get
            {
                var activeLanguage = PIResourceStrings.GetActiveLanguage();

                var dicCustomerStatusCodes = new Dictionary<string, CStatusCode>();
                List<CStatusCode> _list = null;
                using (CSQL.LockDb())
                    _list = CSQL.pDBLocked.Table<CStatusCode>().Where(status => (int)status.peStatusType == 3 && status.psLanguage == activeLanguage).ToList();
                if (_list.Count == 0)
                {
                    using (CSQL.LockDb())
                        _list = CSQL.pDBLocked.Table<CStatusCode>().Where(status => (int)status.peStatusType == 3 && status.psLanguage == "en").ToList();
                }
                if (_list != null)
                {
                    foreach (CStatusCode status in _list)
                    {
                        dicCustomerStatusCodes.Add(status.ps4StatusCode, status);
                    }
                }

                return dicCustomerStatusCodes.OrderBy(x => x.Value.pi4Orderseq).ToDictionary(x => x.Key, x => x.Value);
            }
        }

        #region Package status codes

        #region Private class members
        /// <summary>
        /// Per-process caches, written only by the matching getters below. Once set from a match
        /// they stay fixed for the process, even if the active language changes later.
        /// </summary>
        private static string m_psStatusNotScannedPackage = DEFAULTCODE;
        private static string m_psStatusOtherOrderPackage = DEFAULTCODE;
        private static string m_psStatusOkPackage = DEFAULTCODE;
        private static string m_psStatusOvercountPackage = DEFAULTCODE;
        private static string m_psStatusMissingPackage = DEFAULTCODE;
        private static string m_psStatusDmgPackage = DEFAULTCODE;
        #endregion

        #region Public properties and methods

        /// <summary>
        /// Retrieves the STATUS_OK package unit status code from the configuration.
        /// </summary>
        public static string pi4PackageUnitStatusOk
        {
            get
            {
                // Only the unresolved sentinel triggers a search. A code found once is returned on
                // later reads without touching the database.
                if (m_psStatusOkPackage == DEFAULTCODE)
                {
                    // FirstOrDefault on the pairs returns a default pair when nothing matches, and
                    // the conversion to the nullable type wraps that pair too, so a missing match
                    // shows up as a pair with a null Value.
                    KeyValuePair<string, CStatusCode>? keyValuePair = pdicPositionStatusCodes.Where(pair => pair.Value.pxlSpecialMeaning.Contains("OK")).FirstOrDefault();
                    // Without a match the field keeps "-1", so the getter returns "-1" and
                    // searches again on the next read.
                    if (keyValuePair.HasValue && keyValuePair.Value.Value != null)
                    {
                        m_psStatusOkPackage = keyValuePair.Value.Value.ps4StatusCode;
                    }
                }

                // Returns the code string only, not the CStatusCode row.
                return m_psStatusOkPackage;
            }
        }

        /// <summary>
        /// Retrieves the position status code for overcount from the configuration.
        /// </summary>
        public static string pi4PackageUnitStatusOvercount
        {
            get
            {
                if (m_psStatusOvercountPackage == DEFAULTCODE)
                {
                    KeyValuePair<string, CStatusCode>? keyValuePair = pdicPositionStatusCodes.Where(pair => pair.Value.pxlSpecialMeaning.Contains("Overcount")).FirstOrDefault();
                    if (keyValuePair.HasValue && keyValuePair.Value.Value != null)
                    {
                        m_psStatusOvercountPackage = keyValuePair.Value.Value.ps4StatusCode;
                    }
                }

                return m_psStatusOvercountPackage;
            }
        }

        /// <summary>
        /// Retrieves the position status code for missings from the configuration.
        /// </summary>
        public static string pi4PackageUnitStatusMissing
        {
            get
            {
                if (m_psStatusMissingPackage == DEFAULTCODE)
                {
                    KeyValuePair<string, CStatusCode>? keyValuePair = pdicPositionStatusCodes.Where(pair => pair.Value.pxlSpecialMeaning.Contains("Missing")).FirstOrDefault();
                    if (keyValuePair.HasValue && keyValuePair.Value.Value != null)
                    {
                        m_psStatusMissingPackage = keyValuePair.Value.Value.ps4StatusCode;
                    }
                }

                return m_psStatusMissingPackage;
            }
        }

        /// <summary>
        /// Retrieves the STATUS_OTHER_ORDER package unit status code from the configuration.
        /// </summary>
        public static string pi4PackageUnitStatusOtherOrder
        {
            get
            {
                if (m_psStatusOtherOrderPackage == DEFAULTCODE)
                {
                    KeyValuePair<string, CStatusCode>? keyValuePair = pdicPositionStatusCodes.Where(pair => pair.Value.pxlSpecialMeaning.Contains("OtherOrder")).FirstOrDefault();
                    if (keyValuePair.HasValue && keyValuePair.Value.Value != null)
                    {
                        m_psStatusOtherOrderPackage = keyValuePair.Value.Value.ps4StatusCode;
                    }
                }

                return m_psStatusOtherOrderPackage;
            }
        }

        /// <summary>
        /// Retrieves the position status code for not scanned from the configuration.
        /// </summary>
        public static string pi4PackageUnitStatusNotScanned
        {
            get
            {
                if (m_psStatusNotScannedPackage == DEFAULTCODE)
                {
                    KeyValuePair<string, CStatusCode>? keyValuePair = pdicPositionStatusCodes.Where(pair => pair.Value.pxlSpecialMeaning.Contains("NotScanned")).FirstOrDefault();
                    if (keyValuePair.HasValue && keyValuePair.Value.Value != null)
                    {
                        m_psStatusNotScannedPackage = keyValuePair.Value.Value.ps4StatusCode;
                    }
                }

                return m_psStatusNotScannedPackage;
            }
        }

        /// <summary>
        /// Retrieves the status code a damaged package unit from the configuration.
        /// </summary>
        public static string pi4PackageUnitDamaged
        {
            get
            {
                if (m_psStatusDmgPackage == DEFAULTCODE)
                {
                    // Searches position codes for the "Damage" token. Shipment codes flagged "DDM"
                    // are a separate lookup, DamageDeliveryMainStatus.
                    KeyValuePair<string, CStatusCode>? keyValuePair = pdicPositionStatusCodes.Where(pair => pair.Value.pxlSpecialMeaning.Contains("Damage")).FirstOrDefault();
                    if (keyValuePair.HasValue && keyValuePair.Value.Value != null)
                    {
                        m_psStatusDmgPackage = keyValuePair.Value.Value.ps4StatusCode;
                    }
                }

                return m_psStatusDmgPackage;
            }
        }

        /// <summary>
        /// Has nothing to reset: every dictionary property builds its own dictionary on each read.
        /// </summary>
        public static void ClearCache()
        {
        }

        /// <summary>
        /// Collects every visible shipment code carrying the "UnloadScan" token, and returns an
        /// empty list when none do.
        /// </summary>
        internal static List<CStatusCode> DeliveredCategoryStatus()
        {
            List<CStatusCode> status = new List<CStatusCode>();
            // Exact token match: a row tagged only "UnloadingScanPickup" or
            // "UnloadingScanDelivery" is not included.
            foreach (var pair in pdicShipmentStatusCodes.Where(c => c.Value.pxlSpecialMeaning.Contains("UnloadScan")))
            {
                status.Add(pair.Value);
            }

            return status;
        }
        #endregion
        #endregion
    }
}
