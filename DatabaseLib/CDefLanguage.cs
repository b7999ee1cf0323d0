/*
 * Maps the language definition rows stored in SQLite by language id, and looks up a language name
 * from an id; every read queries the table again inside a LockDb scope.
 */
using Fennenix.Mobil.BaseLib;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DatabaseLib
{
    [Serializable]
    public class CDefLanguage
    {
        private static Dictionary<int, CDefLanguage> m_dicDefLanguages;
        /// <summary>
        /// Datensatz ID
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; } 

        public int piLanguageId { get; set; }

        public string psLanguage { get; set; }

        public string psImageResId { get; set; }

        public static Dictionary<int, CDefLanguage> pdicDefLanguages
        {
            get
            {
                // The static dictionary is rebuilt on every get, so callers see the current table
                // contents, but each access costs a full table read.
                m_dicDefLanguages = new Dictionary<int, CDefLanguage>();
                List<CDefLanguage> xlDefLanguages = null;
                using (CSQL.LockDb())
                {
                    xlDefLanguages = CSQL.pDBLocked.Table<CDefLanguage>().ToList();
                }
                if (xlDefLanguages != null)
                {
                    foreach (var defLang in xlDefLanguages)
                    {
                        // When several rows share a piLanguageId, only the first one returned by
                        // the table is kept, rather than throwing on a duplicate key.
                        if (!m_dicDefLanguages.ContainsKey(defLang.piLanguageId))
                        {
                            m_dicDefLanguages.Add(defLang.piLanguageId, defLang);
                        }
                    }
                }
                return m_dicDefLanguages;
            }
        }
        /// <summary>
        /// Gibt die Sprache(Deutsch oder EN) zurück - anhand der User_Code
        /// </summary>
        /// <returns></returns>
        public static string GetLanguageCode(int code)
        {
            // An id of 0 is treated as 1 before the lookup.
            if (code == 0)
                code = 1; //Deutsch
            CDefLanguage oDefLang = null;
            using (CSQL.LockDb())
            {
                oDefLang = CSQL.pDBLocked.Table<CDefLanguage>().Where(c => c.piLanguageId == code).FirstOrDefault();
            }
            if (oDefLang != null)
            {
                return oDefLang.psLanguage;
            }
            // When no row matches, an empty string is returned rather than null.
            return "";
        }

    }
}
