/*
 * Holds predefined message texts per language as SQLite rows. A static dictionary, shared by all
 * callers, maps pi4Position to message for the active language. The dictionary is built on first
 * read, and ClearCache discards it so the next read rebuilds it with whatever language is active
 * then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using Fennenix.Mobil.BaseLib;



namespace DatabaseLib
{
    [Serializable]
    public class CPredefinedMessage
    {
        /// <summary>
        /// Null means not loaded yet. Once built, it is returned unchanged until ClearCache.
        /// </summary>
        private static Dictionary<int, CPredefinedMessage> m_dicPredefinedMessages;

        [PrimaryKey][AutoIncrement]
        public int pi4OId { get; set; }
         
        public int pi4Position { get; set; }
        public string psText { get; set; }
        public bool pbExtaMessageValue { get; set; }
        public string psLanguage { get; set; }

        public CPredefinedMessage(string language, int i4Position, string sText, bool extraMessageValue)
        {
            pi4Position = i4Position;
            psText = sText;
            psLanguage = language;
            this.pbExtaMessageValue = extraMessageValue;
        }
        public CPredefinedMessage()
        {
        }


        public static Dictionary<int, CPredefinedMessage> pdicMessages
        {
            get
            {
                if (m_dicPredefinedMessages == null)
                {
                    string activeLanguage = GUILayer.PIResourceStrings.GetActiveLanguage();

                    m_dicPredefinedMessages = new Dictionary<int, CPredefinedMessage>();

                    List<CPredefinedMessage>lstMessages = null;
                        
                    using (CSQL.LockDb()) 
                    {
                        // English rows are fetched only when the active language has no rows at
                        // all. A language with even one row gets no English fill-in.
                        lstMessages = CSQL.pDBLocked.Table<CPredefinedMessage>().Where(status => status.psLanguage == activeLanguage).ToList(); 
                            
                        if (lstMessages.Count == 0)
                        {
                            lstMessages = CSQL.pDBLocked.Table<CPredefinedMessage>().Where(status => status.psLanguage == "en").ToList();                    
                            
                        }
                    }

                    if(lstMessages != null)
                    {
                        foreach (CPredefinedMessage c in lstMessages) 
                        {
                            // Two rows sharing a pi4Position make Add throw ArgumentException. By
                            // then the dictionary is already assigned to the static field.
                            m_dicPredefinedMessages.Add(c.pi4Position, c);
                        }
                    }
                }
                return m_dicPredefinedMessages;
            }
        }
        public static void ClearCache()
        {
            m_dicPredefinedMessages = null;
        }
    }
}
