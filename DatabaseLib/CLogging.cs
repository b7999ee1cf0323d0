/*
 * Maps a log entry with level, date and message, and exposes a driver loaded lazily under the CSQL
 * database lock.
 */
using System;
using System.Linq;
using SQLite;
using Fennenix.Mobil.BaseLib;

namespace DatabaseLib
{
    [Serializable]
    public class CLogging
    {
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }

        public ELogLevel peLogLevel { get; set; }

        public enum ELogLevel
        {
            Info = 1,

            Debug = 2,

            Error = 3,

            Exception = 4,

            Warning = 5,

            All = 6
        }

        public DateTime pLogDate { get; set; }

        public string psLogMessage { get; set; }

        private CDriver m_Driver;

        public CDriver pDriver
        {
            get
            {
                if (m_Driver == null)
                {
                    using (CSQL.LockDb())
                    {
                        // Takes the first CDriver row in the table, not one linked to this entry;
                        // a null result is not kept, so later reads query again.
                        m_Driver = CSQL.pDBLocked.Table<CDriver>().FirstOrDefault();
                    }
                }
                return m_Driver;
            }
        }
    }
}
