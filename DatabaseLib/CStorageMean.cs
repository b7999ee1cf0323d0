/*
 * Maps storage-mean rows, each a code with its text in one language, into two static lookups keyed
 * by code. Each property queries the table inside CSQL.LockDb on every read and replaces its
 * static backing field with a fresh collection, so collections returned earlier keep their old
 * contents.
 */
using Android.Util;
using Fennenix.Mobil.BaseLib;
using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace DatabaseLib
{
    [System.Serializable]
    public class CStorageMean
    {
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }
        public string psCode { get; set; }
        public string psCodeText { get; set; }
        public string psLanguage { get; set; }
        public bool pbIsChangeable{ get; set;     }

        private static List<string> m_changableStorageMeans;
        /// <summary>
        /// Unlike pdictStorageMeans this has no English fallback: when the active language has no
        /// changeable rows the list is empty.
        /// </summary>
        public static List<string> changeableStorageMeans
        {
            get
            {
                var activeLanguage = GUILayer.PIResourceStrings.GetActiveLanguage();
                m_changableStorageMeans = new List<string>();
                List<CStorageMean> lstStorageMeans = new List<CStorageMean>();
                using (CSQL.LockDb())
                {
                    lstStorageMeans = CSQL.pDBLocked.Table<CStorageMean>().Where(s => s.pbIsChangeable == true&&s.psLanguage==activeLanguage).ToList();
                }
                foreach (var stm in lstStorageMeans)
                {
                    // A code repeated across rows is added once, keeping first-seen order.
                    if (!m_changableStorageMeans.Contains(stm.psCode))
                        m_changableStorageMeans.Add(stm.psCode);
                }
                return m_changableStorageMeans;
            }
        }
        private static Dictionary<string, CStorageMean> m_dictStorageMeans;
        public static Dictionary<string, CStorageMean> pdictStorageMeans
        {
            get
            {
                var activeLanguage = GUILayer.PIResourceStrings.GetActiveLanguage();
                m_dictStorageMeans = new Dictionary<string, CStorageMean>();
                List<CStorageMean> lstStorageMeans = null;
                using (CSQL.LockDb())
                {
                    lstStorageMeans = CSQL.pDBLocked.Table<CStorageMean>().Where(s =>s.psLanguage == activeLanguage).ToList();
                    // English rows are used only when the active language has none at all.
                    if (lstStorageMeans.Count == 0)
                        lstStorageMeans = CSQL.pDBLocked.Table<CStorageMean>().Where(s=>s.psLanguage == "en") .ToList();
                }
                if ( lstStorageMeans != null)
                foreach (var stm in lstStorageMeans)
                {
                    // For a duplicate code the first row returned wins; later ones are skipped
                    // instead of making Add throw.
                    if (!m_dictStorageMeans.ContainsKey(stm.psCode))
                        m_dictStorageMeans.Add(stm.psCode, stm);
                }
                return m_dictStorageMeans;
            }
        }

    }
}
