/*
 * Holds one address row stored through SQLite-net, tied to an order by pi4OrderId and typed by the
 * nested EType. The pOrder property loads that order from the database on first read and caches it
 * in m_Order.
 */
using System;
using SQLite;

using Fennenix.Mobil.BaseLib;

namespace DatabaseLib
{
  [Serializable]
  public class CAddress
  {
    [PrimaryKey, AutoIncrement]
    public int pi4OId { get; set; }

		public string psCID { get; set; }

    public string psName1 { get; set; }
    public string psName2 { get; set; }

    public string psStreet1 { get; set; }
    public string psStreet2 { get; set; }

    public string psPlace { get; set; }
    public string psCity { get; set; }
    public string psZip { get; set; }

    public string psTel { get; set; }
    public string psFax { get; set; }

    public string psContact { get; set; }
    public string psCountry { get; set; }
    public string psEmail { get; set; }

    public float dLogitude { get; set; }
    public float dLatitude { get; set; }

    /// <summary>
    /// Two indexes named Order, with positions 0 and 1, form one composite index on order id and
    /// then address type, for finding one order's addresses by type.
    /// </summary>
    [Indexed("Order", 0)]
    public int pi4OrderId { get; set; }
    [Indexed("Order", 1)]
    public EType peAddressType { get; set; }
    public enum EType
    {
      Recipient = 1, //Empfänger
      /// <summary>
      /// Sender is 0, so a row whose type is never set counts as a sender.
      /// </summary>
      Sender = 0, //Absender

      Shipper = 2, //Versender
      Consignor = 3, //Auftraggeber
      Consignee = 4 //Abnehmer
    }

    private COrder m_Order;
    public CAddress() { }

    public CAddress(string sCID, string sName1, string sStreet1, string sCity, string sZip, string sCountry)
    {
			psCID = sCID;
			psName1 = sName1;
      psStreet1 = sStreet1;
      psCity = sCity;
      psZip = sZip;
      psCountry = sCountry;
    }
    /// <summary>
    /// Takes the database lock and fetches the order by pi4OrderId only while m_Order is null;
    /// after that the cached object is returned even if pi4OrderId changes.
    /// </summary>
    public object pOrder
    {
      get
      {
        if (m_Order == null)
        {
          using (CSQL.LockDb())
          {
            m_Order = CSQL.pDBLocked.Get<COrder>(pi4OrderId);
          }
        }
          
        return m_Order;
      }
    }
  }
}
