/*
 * Reads the single row of the CAppInfo table under the database lock to answer version, device and
 * update questions. Each getter falls back to false, -1 or an empty string when the table is
 * empty. CheckForDowngrade compares the stored app version with the one CAppVersion reports.
 */
using BaseLib;
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

using Fennenix.Mobil.BaseLib;

namespace DatabaseLib
{
  [Serializable]
	public class CAppInfo
	{
		[PrimaryKey, AutoIncrement]
		public int pi4OId { get; set; }
	public int psCurrentDatabaseVersion { get; set; }
		public int psNewDatabaseVersion { get; set; }

		public string psAppVersion { get; set; }
    public bool pbUpdateIsAvailable { get; set; }
	  public bool isUpdateInstalled { get; set; }
	  public string psDeviceInfo { get; set; }

	  public static bool IsXcover3()
	  {
	    CAppInfo ai = null;
      using (CSQL.LockDb())
      {
        // Only the first row is read; every static reader below does the same.
        ai = CSQL.pDBLocked.Table<CAppInfo>().FirstOrDefault();
      }

      // Matches the exact device info string stored in the row; any other value, or no row, gives
      // false.
      if (ai != null && ai.psDeviceInfo == "SM-G388F")
	    {
	      return true;
	    }

	    return false;
	  }
    public static bool IsUpdateAvailable()
    {
      CAppInfo ai = null;
      using (CSQL.LockDb())
      {
        ai = CSQL.pDBLocked.Table<CAppInfo>().FirstOrDefault();
      }
      
      if (ai != null && ai.pbUpdateIsAvailable)
      {
        return true;
      }

      return false;
    }

    public static int GetNewDatabaseVersion()
		{
      CAppInfo ai = null;
      using (CSQL.LockDb())
      {
        ai = CSQL.pDBLocked.Table<CAppInfo>().FirstOrDefault();
      }

			if (ai != null)
			{
        return ai.psNewDatabaseVersion;
			}

			return -1;
		}

		public static int GetCurrentDatabaseVersion()
		{
      CAppInfo ai = null;
      using (CSQL.LockDb())
      {
        ai = CSQL.pDBLocked.Table<CAppInfo>().FirstOrDefault();
      }

			if (ai != null)
			{
			  return ai.psCurrentDatabaseVersion;
			}
			
			return -1;
		}

		public static string GetCurrentVersion()
		{
      CAppInfo ai = null;
      using (CSQL.LockDb())
      {
        ai = CSQL.pDBLocked.Table<CAppInfo>().FirstOrDefault();
      }

			if (ai != null)
			{
			  return ai.psAppVersion;
			}
			
			return "";
		}

    public static bool CheckForDowngrade()
    {
        bool downgrade = false;

        // Every V is removed, and the parts are split on dots, padded with 0 to three entries and
        // compared part by part with ToInt(0); parts after the third are ignored.
        string currentVersion = GetCurrentVersion().Replace("V", "");
        var appVersion = CAppVersion.GetAppVersion();
        // Without an app version nothing is compared and false is returned.
        if (appVersion == null)
        {
            return downgrade;
        }
        string newVersion = appVersion.psAppVersion.Replace("V", "");
        List<string> current = new List<string>();
        List<string> newVers = new List<string>();

        current = currentVersion.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        newVers = newVersion.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        while (current.Count < 3) current.Add("0");
        while (newVers.Count < 3) newVers.Add("0");

        // Example: stored V2.10 against app V2.9.5 gives [2,10,0] and [2,9,5]; the first parts tie
        // and 10 > 9 returns true. Equal versions, or a stored version below the app one, return
        // false.
        if(current[0].ToInt(0) > newVers[0].ToInt(0))
        {
            return true;
        }
        if (current[0].ToInt(0) < newVers[0].ToInt(0))
        {
            return false;
        }
        if (current[1].ToInt(0) > newVers[1].ToInt(0))
        {
            return true;
        }
        if (current[1].ToInt(0) < newVers[1].ToInt(0))
        {
            return false;
        }
        if (current[2].ToInt(0) > newVers[2].ToInt(0))
        {
            return true;
        }
        return downgrade;
    }

    public CAppInfo()
    {
    }
	}
}
