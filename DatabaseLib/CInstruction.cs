using System;
using System.Linq;
using SQLite;
using GUILayer;
using Fennenix.Mobil.BaseLib;
using System.Xml.Serialization;

namespace DatabaseLib
{
    [Serializable]
    public class CInstruction
    {
        private CHandlingInstruction m_pHandlingInstractions;

        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }

        public string psCode { get; set; }

        public string psText { get; set; }

        public DateTime pxsDate { get; set; }

        public bool pbDateAvailable { get; set; }

        public int pi4Sequence { get; set; }

        public int pi4OrderOId { get; set; }

        /// <summary>
        /// Re-queried on every read. The field only holds the latest result. Returns the handling
        /// instruction with an equal psCode in the active language, else the first with an equal
        /// psCode, or null.
        /// </summary>
        public CHandlingInstruction pHandlingInstractions
        {
            get
            {
                string pLanguage = PIResourceStrings.GetActiveLanguage();
                using (CSQL.LockDb())
                {
                    m_pHandlingInstractions = CSQL.pDBLocked.Table<CHandlingInstruction>().Where(hi => hi.psCode == psCode && hi.psLanguage == pLanguage).FirstOrDefault()
                        ?? CSQL.pDBLocked.Table<CHandlingInstruction>().Where(hi => hi.psCode == psCode).FirstOrDefault();
                }
                return m_pHandlingInstractions;
            }
        }  
    }
}
