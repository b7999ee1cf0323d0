/*
 * Stores one configuration key/value row. The constructor marks new entries as client settings,
 * and pAdvancedConfigList skips entries marked that way.
 */
using System;
using SQLite;

using Fennenix.Mobil.BaseLib;

namespace DatabaseLib
{
  [Serializable]
  public class CConfigEntry
  {
    [PrimaryKey, AutoIncrement]
    public int pi4OId { get; set; }
    public string psKey { get; set; }
    public string psValue { get; set; }
    public string psFormat { get; set; }
    public bool pbClientSetting { get; set; }


    public CConfigEntry()
    {
      pbClientSetting = true;
    }
  }
}
