/*
 * Stores per-driver preferences, and GetConfigPreference loads the row for the current driver.
 */
using System;
using System.Linq;
using SQLite;

using Fennenix.Mobil.BaseLib;

namespace DatabaseLib
{
  [Serializable]
  public class CConfigPreference
  {
    private static CConfigPreference m_ConfigPreference;

    [PrimaryKey, AutoIncrement]
    public int pi4OId { get; set; }

    public int piDriverId { get; set; }

    public bool pbTextToSpeech { get; set; }

    public bool pbGPSLogging { get; set; }

    public bool pbAutoLogin { get; set; }

    public string psWebserviceUrl { get; set; }

    public int pi4LoggingInterval { get; set; }

    public ENavigationSystem peNavigationSystem { get; set; }

    public EBarcodeEngine peBarcodeEngine { get; set; }

    /// <summary>
    /// Returns null when there is no current driver or no row with that driver's id. Each call
    /// overwrites the static m_ConfigPreference with the result, null included, so the field only
    /// holds the last lookup.
    /// </summary>
    public static CConfigPreference GetConfigPreference()
    {
      CDriver driver = CDriver.GetCurrentDriver();
      if (driver == null)
        return null;

      using (CSQL.LockDb())
      {
        m_ConfigPreference = CSQL.pDBLocked.Table<CConfigPreference>().Where(cp => cp.piDriverId == driver.pi4OId).FirstOrDefault();
      }

      return m_ConfigPreference;
    }


    /// <summary>
    /// Google is 2 here but 0 in CConfig.ENavigationSystems, so values are not interchangeable
    /// between the two enums.
    /// </summary>
    public enum ENavigationSystem
    {
      Navigon = 1,
      Google = 2,
      TomTom = 3
    }

    public enum EBarcodeEngine
    {
      Fennenix = 0,
      ZXing = 1,
    }
  }
}
