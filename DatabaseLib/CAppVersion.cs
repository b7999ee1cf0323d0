/*
 * Describes an app release in a database row, and GetAppVersion returns the release flagged for
 * installation.
 */
using SQLite;
using System;
using System.Linq;
using Fennenix.Mobil.BaseLib;

namespace DatabaseLib
{
    [Serializable]
    public class CAppVersion
    {
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }
        public string psAppVersion { get; set; }
        public int pi4DBVersion { get; set; }
        public string ptReleaseDate { get; set; }
        public string psDownloadLink { get; set; }

        public string psMinOSVersion { get; set; }
        public string psReleaseNotes { get; set; }
        public bool ToBeInstalled { get; set; }


        /// <summary>
        /// Reads under the database lock and returns the first row with ToBeInstalled set, or null
        /// if none is set; without an ordering, which row comes first among several is not defined.
        /// </summary>
        public static CAppVersion GetAppVersion()
        {
            CAppVersion appVersion = null;
            using (CSQL.LockDb())
            {
                appVersion = CSQL.pDBLocked.Table<CAppVersion>().Where(a => a.ToBeInstalled == true).FirstOrDefault();
            }

            return appVersion;
        }
    }
}
