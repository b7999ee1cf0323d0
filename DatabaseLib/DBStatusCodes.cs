/*
 * Builds status-code lookups from the CStatusCode table for tree and text displays, and loads the
 * package statuses that a shipment status mapping lists. The shipment and position dictionary
 * properties query the database under CSQL.LockDb on every read. They take codes of status type 1
 * or 2 in the active language and fall back to "en" when none exist, and the parent and kid
 * properties filter those dictionaries. The two grouping methods turn a list of codes into
 * CPIStatusCode entries keyed by code, numbered in pi4Orderseq order, then copy each nested
 * child's position from its own entry. CStatusCodeMapping splits its comma-separated package codes
 * and loads the matching CStatus rows once, caching them for both of its list properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using Fennenix.Mobil.BaseLib;
using GUILayer;

namespace DatabaseLib
{
    [Serializable()]
    public class StatusCodeGroup
    {
        /// <summary>
        /// Gives each code whose pxlSpecialMeaning contains "Text" one nested child coded "T_" plus
        /// the code, labelled "Text"; every other code gets an entry without children.
        /// </summary>
        public static Dictionary<string, CPIStatusCode> GetStatusCodeGroupDictForText(List<CStatusCode> sortedStatusCodes)
        {
            Dictionary<string, CPIStatusCode> dicStatusCodeGroup = new Dictionary<string, CPIStatusCode>();

            // Counts positions in pi4Orderseq order, so the third code in that order gets position
            // 2 whatever order the input list had.
            int position = 0;
            foreach (CStatusCode oStatus in sortedStatusCodes.OrderBy(o =>o.pi4Orderseq).ToList())
            {
                // The flag passed on is true when "Invisible" appears in pxlSpecialMeaning.
                bool isVisible = false;
                //Adding new dictionary value so the tree element added will have default visible true or false
                isVisible = oStatus.pxlSpecialMeaning.Contains("Invisible");

                if (oStatus.pxlSpecialMeaning.Contains("Text"))
                {
                    //This is how the tree element is added
                    List<CPIStatusCode> oSC = new List<CPIStatusCode>();
                    oSC.Add(new CPIStatusCode("T_"+oStatus.ps4StatusCode, "Text", false, position, null,true));

                    // On a duplicate code the first entry in pi4Orderseq order is kept and later
                    // ones are dropped.
                    if (!dicStatusCodeGroup.ContainsKey(oStatus.ps4StatusCode))
                    {
                                                               
                        dicStatusCodeGroup.Add(oStatus.ps4StatusCode, new CPIStatusCode(oStatus.ps4StatusCode, oStatus.psAbbreviation, true, position, oSC, isVisible));

                    }
                }
                else
                {
                    if (!dicStatusCodeGroup.ContainsKey(oStatus.ps4StatusCode))
                    {
                        dicStatusCodeGroup.Add(oStatus.ps4StatusCode, new CPIStatusCode(oStatus.ps4StatusCode, oStatus.psAbbreviation, true, position, null, isVisible));
                    }
                }
                // Increments for skipped duplicates too, so positions can have gaps.
                position++;

            }
            // Second pass: a child's position is replaced by the position of the dictionary entry
            // keyed by the child's psStatusCode.
            foreach (KeyValuePair<string, CPIStatusCode> comp in dicStatusCodeGroup)
            {
                if (comp.Value.hasStatusCodes())
                {
                    foreach (CPIStatusCode statCode in comp.Value.pxlStatusCodes)
                    {
                        var item = dicStatusCodeGroup.Where(c => c.Key == statCode.psStatusCode).FirstOrDefault();
                        // FirstOrDefault on a KeyValuePair yields a pair with a null Value when no
                        // key matches, and the child then keeps the parent's position.
                        if (item.Value != null)
                        {
                            statCode.pi4Position = item.Value.pi4Position;
                        }
                    }
                }
            }
            return dicStatusCodeGroup;
        }

        /// <summary>
        /// Builds a one-level tree: a tree code whose psDepStatusCode equals its own code is a root
        /// holding every tree code that depends on it. Example: A (root), B (depends on A) and C
        /// (non-tree) give A at 0 with child B, B at 1 and C at 2. Roots and non-tree codes pass
        /// true as the third argument, dependent tree codes pass false.
        /// </summary>
        public static Dictionary<string, CPIStatusCode> GetStatusCodeGroupDict(List<CStatusCode> sortedStatusCodes)
        {
            Dictionary<string, CPIStatusCode> dicStatusCodeGroup = new Dictionary<string, CPIStatusCode>();

            int position = 0;
            List<CStatusCode> listSortedStatusCodes = sortedStatusCodes.OrderBy(o =>o.pi4Orderseq).ToList();
            foreach (CStatusCode oStatus in listSortedStatusCodes)
            {
                bool isVisible = false;
                isVisible = oStatus.pxlSpecialMeaning.Contains("Invisible");

                if (oStatus.pbIsTree)
                {
                    if (oStatus.psDepStatusCode == oStatus.ps4StatusCode)
                    {
                        List<CPIStatusCode> oSC = new List<CPIStatusCode>();
                        // Scans the whole sorted list, so children are found whether they sort
                        // before or after their root.
                        foreach (CStatusCode statCode in listSortedStatusCodes.Where(s => s.pbIsTree && s.psDepStatusCode == oStatus.ps4StatusCode && s.ps4StatusCode != oStatus.ps4StatusCode).ToList())
                        {
                            // Children are created with the root's position and the root's
                            // Invisible flag; the position is corrected in the second pass.
                            oSC.Add(new CPIStatusCode(statCode.ps4StatusCode, statCode.psAbbreviation, false, position, null,isVisible));
                        }

                        if (!dicStatusCodeGroup.ContainsKey(oStatus.ps4StatusCode))
                        {
                            dicStatusCodeGroup.Add(oStatus.ps4StatusCode, new CPIStatusCode(oStatus.ps4StatusCode, oStatus.psAbbreviation, true, position, oSC, isVisible));
                        }
                    }
                    else
                    {
                        // Dependent tree codes also get their own top-level entry, including those
                        // whose psDepStatusCode names no root.
                        if (!dicStatusCodeGroup.ContainsKey(oStatus.ps4StatusCode))
                        {
                            dicStatusCodeGroup.Add(oStatus.ps4StatusCode, new CPIStatusCode(oStatus.ps4StatusCode, oStatus.psAbbreviation, false, position, null, isVisible));
                        }
                    }
                }
                else
                {
                    if (!dicStatusCodeGroup.ContainsKey(oStatus.ps4StatusCode))
                    {
                        dicStatusCodeGroup.Add(oStatus.ps4StatusCode, new CPIStatusCode(oStatus.ps4StatusCode, oStatus.psAbbreviation, true, position, null, isVisible));
                    }
                }
                position++;

            }
            foreach (KeyValuePair<string, CPIStatusCode> comp in dicStatusCodeGroup)
            {
                if (comp.Value.hasStatusCodes())
                {
                    foreach (CPIStatusCode statCode in comp.Value.pxlStatusCodes)
                    {
                        var item = dicStatusCodeGroup.Where(c => c.Key == statCode.psStatusCode).FirstOrDefault();
                        // Each child was built from a code in the same list, and every code in
                        // that list gets a key in the first pass, so the lookup is expected to
                        // find an entry; this line has no null check.
                        statCode.pi4Position = item.Value.pi4Position;
                    }
                }
            }
            return dicStatusCodeGroup;
        }

        /// <summary>
        /// Each read queries the database again through pdicShipmentStatusCodes.
        /// </summary>
        public static List<CStatusCode> pxlShipmentStatusCodeParents
        {
            get
            {
                List<CStatusCode> parents = new List<CStatusCode>();
                // Roots are the tree codes that depend on themselves.
                foreach (var stat in pdicShipmentStatusCodes.Where(s => s.Value.pbIsTree && s.Value.psDepStatusCode == s.Value.ps4StatusCode))
                {
                    if (!parents.Contains(stat.Value))
                    {
                        parents.Add(stat.Value);
                    }
                }
                return parents;
            }
        }
        /// <summary>
        /// Kids are tree codes that depend on another code, in the order of
        /// pdicShipmentStatusCodes.
        /// </summary>
        public static List<CStatusCode> pxlShipmentStatusCodeKids
        {
            get
            {
                List<CStatusCode> kids = new List<CStatusCode>();
                foreach (var stat in pdicShipmentStatusCodes.Where(s => s.Value.pbIsTree && s.Value.psDepStatusCode != s.Value.ps4StatusCode))
                {
                    kids.Add(stat.Value);
                }
                return kids;
            }
        }
        /// <summary>
        /// Returns the shipment codes (status type 1) keyed by ps4StatusCode, built fresh on every
        /// read.
        /// </summary>
        public static Dictionary<string, CStatusCode> pdicShipmentStatusCodes
        {
            get
            {
                string activeLanguage = PIResourceStrings.GetActiveLanguage();
                Dictionary<string, CStatusCode> dicShipmentStatusCodes = new Dictionary<string, CStatusCode>();
                List<CStatusCode> lstShipmentStatus = null;

                // The queries run while the database lock is held and end before the dictionary is
                // built.
                using (CSQL.LockDb())
                {
                    lstShipmentStatus = CSQL.pDBLocked.Table<CStatusCode>().Where(status => (int)status.peStatusType == 1 && status.psLanguage == activeLanguage).ToList();

                    // Falls back to English only when the active language has no type 1 codes at
                    // all.
                    if (lstShipmentStatus.Count == 0)
                    {
                        lstShipmentStatus = CSQL.pDBLocked.Table<CStatusCode>().Where(status => (int)status.peStatusType == 1 && status.psLanguage == "en").ToList();
                    }
                }

                if (lstShipmentStatus != null)
                {
                    foreach (CStatusCode stat in lstShipmentStatus)
                    {
                        // Dictionary.Add throws ArgumentException if two rows share a
                        // ps4StatusCode.
                        dicShipmentStatusCodes.Add(stat.ps4StatusCode, stat);
                    }
                }
                // Builds a new dictionary by inserting entries in pi4Orderseq order.
                return dicShipmentStatusCodes.OrderBy(x => x.Value.pi4Orderseq).ToDictionary(x => x.Key, x => x.Value);
            }
        }
        // Load the position tracking status codes
        public static List<CStatusCode> pxlPositionStatusCodeParents
        {
            get
            {
                List<CStatusCode> parents = new List<CStatusCode>();
                foreach (var stat in pdicPositionStatusCodes.Where(s => s.Value.pbIsTree && s.Value.psDepStatusCode == s.Value.ps4StatusCode))
                {
                    parents.Add(stat.Value);
                }
                return parents;
            }
        }
        public static List<CStatusCode> pxlPositionStatusCodeKids
        {
            get
            {
                List<CStatusCode> kids = new List<CStatusCode>();
                foreach (var stat in pdicPositionStatusCodes.Where(s => s.Value.pbIsTree && s.Value.psDepStatusCode != s.Value.ps4StatusCode))
                {
                    kids.Add(stat.Value);
                }
                return kids;
            }
        }
        /// <summary>
        /// Returns the position-tracking codes (status type 2) by the same steps as
        /// pdicShipmentStatusCodes, including the fallback to "en".
        /// </summary>
        public static Dictionary<string, CStatusCode> pdicPositionStatusCodes
        {
            get
            {
                string activeLanguage = PIResourceStrings.GetActiveLanguage();
                Dictionary<string, CStatusCode> dicPositionStatusCodes = new Dictionary<string, CStatusCode>();
                List<CStatusCode> lstPositionStatus = null;

                using (CSQL.LockDb())
                {
                    lstPositionStatus = CSQL.pDBLocked.Table<CStatusCode>().Where(status => (int)status.peStatusType == 2 && status.psLanguage == activeLanguage).ToList();

                    if (lstPositionStatus.Count == 0)
                    {
                        lstPositionStatus = CSQL.pDBLocked.Table<CStatusCode>().Where(status => (int)status.peStatusType == 2 && status.psLanguage == "en").ToList();
                    }
                }

                if (lstPositionStatus != null)
                {
                    foreach (CStatusCode stat in lstPositionStatus)
                    {
                        dicPositionStatusCodes.Add(stat.ps4StatusCode, stat);
                    }
                }
                return dicPositionStatusCodes.OrderBy(x => x.Value.pi4Orderseq).ToDictionary(x => x.Key, x => x.Value);
            }
        }
    }
    [Serializable()]
    public class CStatusCodeMapping
    {
        private List<CStatus> m_xlStatus = null;
        private List<string> m_StatusCodes = null;

        public const int DEFAULTCODE = -1;
        public int piShipmentStatusCode { get;  set; }
        public string psPackageStatusCodes { get;  set; }
        public enum ECheck
        {
            All = 0,
            Single
        }
        public enum EType
        {
            Pickup = 0,
            Shipment,
            Both
        }
        public ECheck peECheckType { get;  set; }
        public EType peEType { get;  set; }
        public string psSpecialMeaning { get;  set; }

        /// <summary>
        /// Loads, on first read, the CStatus rows whose ps4StatusCode appears in
        /// psPackageStatusCodes; later reads return the cached list.
        /// </summary>
        public List<CStatus> pxlStatus
        {
            get
            { 
                // psPackageStatusCodes must be set, or Split throws NullReferenceException. Empty
                // entries are dropped but spaces are not trimmed, so "12,,15," gives "12" and "15"
                // while " 15" matches no "15".
                List<string> codes = new List<string>(psPackageStatusCodes.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList());
                // The codes are split again on every read but used only on the first load, so
                // changing psPackageStatusCodes afterwards does not refresh the cache.
                if (m_xlStatus == null)
                {
                    using (CSQL.LockDb())
                    {
                        m_xlStatus = CSQL.pDBLocked.Table<CStatus>().Where(
    p => (codes.Contains(p.ps4StatusCode.ToString()))).ToList();
                    }
                }
                return m_xlStatus;
            }
        }
        
        /// <summary>
        /// Shares the m_xlStatus cache with pxlStatus, so whichever property is read first loads
        /// it.
        /// </summary>
        public List<string> pilStatus
        {
            get
            {
                List<string> codes = new List<string>(psPackageStatusCodes.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList());
                if (m_xlStatus == null)
                {
                    using (CSQL.LockDb())
                    {
                        m_xlStatus = CSQL.pDBLocked.Table<CStatus>().Where(
    p => (codes.Contains(p.ps4StatusCode.ToString()))).ToList();
                    }
                }
                // Builds a new list of the loaded rows' codes on each read and stores it in
                // m_StatusCodes.
                m_StatusCodes = new List<string>();
                foreach (var code in m_xlStatus)
                {
                    m_StatusCodes.Add(code.ps4StatusCode);
                }
                return m_StatusCodes;
            }
        }
    }
}
