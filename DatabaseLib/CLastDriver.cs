/*
 * Maps a table row holding an auto-incremented id and a release number, with a static
 * GetLastDriver reader that takes the CSQL database lock.
 */
using System;
using Fennenix.Mobil.BaseLib;
using SQLite;

namespace DatabaseLib
{
    [Serializable]
    public class CLastDriver
    {
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }

        public string psReleaseNumber { get; set; }

        public static CLastDriver GetLastDriver()
        {
            CLastDriver pLastDriver = null;
            using (CSQL.LockDb())
            {
            }
            return pLastDriver;
        }

    }
}
