/*
 * Pairs a table name with a psFields string in a row keyed by an auto-incremented id.
 */
using BaseLib;
using System.Security.Cryptography;
using SQLite;

using Fennenix.Mobil.BaseLib;

namespace DatabaseLib
{
  public class CEncryptedFields
  {
    [PrimaryKey, AutoIncrement]
    public int pi4OId { get; set; }

    public string psTableName { get; set; }
    public string psFields { get; set; }
  }
}
