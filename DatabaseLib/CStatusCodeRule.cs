/*
 * Holds one status-code rule row and resolves its stored codes into CStatusCode rows for a pickup
 * or shipment type. The rule keeps codes as plain strings: one default code and comma-separated
 * lists of available shipment codes and pickup codes. Both lookup methods query CStatusCode inside
 * CSQL.LockDb, try the active GUI language first, fall back to "en" when nothing matches, then
 * keep rows whose pxlSpecialMeaning contains psType and sort them by code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Util;
using Fennenix.Mobil.BaseLib;
using SQLite;

namespace DatabaseLib
{
    [System.Serializable]
    public class CStatusCodeRule
    {
        public enum ECheck
        {
            All = 0,
            Single = 1,
        }

        public enum EType
        {
            Pickup = 1,
            Shipment = 2,
            /// <summary>
            /// Both is 0, so a rule whose type was never set counts as Both.
            /// </summary>
            Both = 0
        }
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }       
        
        public int pi4RuleType { get; set; }        
        public string psAvailableShpStatusCodes { get; set; }        
        public string ps4DefaultStatusCode { get; set; }        
        public string psPuStatusCodes { get; set; }
        public ECheck peECheckType { get; set; }
        public EType peEType { get; set; }
        public bool pbIsShpStatusPropagationRule { get; set; }
        /// <summary>
        /// funktion zum ermitteln des Standard StatusCodes für die gegebene Art (PickUp oder Shipment)
        /// </summary>
        public CStatusCode pDefaultStatusCode(string psType)
        { //ORed List for regarding special meaning   
            var activeLanguage = GUILayer.PIResourceStrings.GetActiveLanguage();
            List<CStatusCode> lstStatusCode = new List<CStatusCode>();
            CStatusCode oRetVal = null;
            using (CSQL.LockDb())
            {
                lstStatusCode = CSQL.pDBLocked.Table<CStatusCode>().Where(s => s.ps4StatusCode == ps4DefaultStatusCode && s.psLanguage == activeLanguage).ToList(); ;
                // Falls back to English only when the active language has no row for the code at
                // all; if such rows exist but none lists psType, English is not tried and the
                // result is null.
                if (lstStatusCode.Count == 0)
                    lstStatusCode = CSQL.pDBLocked.Table<CStatusCode>().Where(s => s.ps4StatusCode == ps4DefaultStatusCode && s.psLanguage == "en").ToList();
            }
            if (lstStatusCode != null)
                oRetVal = lstStatusCode.Where(x => x.pxlSpecialMeaning.Contains(psType)).OrderBy(st => st.ps4StatusCode).FirstOrDefault();
            return oRetVal;
        }

        /// <summary>
        /// funktion zum ermitteln der verfügbaren StatusCodes für die gegebene Art (PickUp oder Shipment)
        /// </summary>
        public List<CStatusCode> pxlAvailableShpStatusCodesForType(string psType)
        { //ORed List for regarding special meaning   
            var activeLanguage = GUILayer.PIResourceStrings.GetActiveLanguage();
            List<CStatusCode> lstStatusCode = new List<CStatusCode>();
            var availableStatusCodeList = new List<string>();
            // Empty entries are dropped, so "10,,20," yields 10 and 20; psAvailableShpStatusCodes
            // must not be null, since Split is called on it directly.
            foreach (var item in psAvailableShpStatusCodes.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList())
            {
                availableStatusCodeList.Add(item);                
            }

            if (availableStatusCodeList != null)
            {
                using (CSQL.LockDb())
                {
                    lstStatusCode = CSQL.pDBLocked.Table<CStatusCode>().Where(s => availableStatusCodeList.Contains(s.ps4StatusCode) && s.psLanguage == activeLanguage).ToList();
                    // The English fallback runs only when none of the listed codes exist in the
                    // active language; if some do, the missing ones are not filled in from
                    // English.
                    if (lstStatusCode.Count == 0)
                    { lstStatusCode = CSQL.pDBLocked.Table<CStatusCode>().Where(s => availableStatusCodeList.Contains(s.ps4StatusCode) && s.psLanguage == "en").ToList(); }
                }                    
            }
            if (lstStatusCode != null)
                lstStatusCode = lstStatusCode.Where(x => x.pxlSpecialMeaning.Contains(psType)).OrderBy(st => st.ps4StatusCode).ToList();
            return lstStatusCode;
        }

        public List<string> pxlPUStatusCode
        {
            get
            {
                var activeLanguage = GUILayer.PIResourceStrings.GetActiveLanguage();
                List<CStatusCode> lstStatusCode = new List<CStatusCode>();
                // Rebuilt on every get from psPuStatusCodes with no database access; empty entries
                // are dropped the same way as above.
                return psPuStatusCodes.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            }
        }
    }
}
