/*
 * Carries a list of status records and converts it to and from one string property. Each record
 * holds a barcode, a code, a status date kept as plain text and an integer flag. Reading the
 * property gives Base64 of the UTF-8 JSON of the list, while writing it parses the text as JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TSPuStatus
{
  public class CTSPuStatus
  {
    public CTSPuStatus()
    {
    }

    public string pslPuStatus
    {
      get
      {
        string slResult = "";

        // Guards against a null list, which the setter can leave behind, so serialization always
        // has a list to write.
        if( lPuStatus == null )
          lPuStatus = new List<CPuStatusData>();

        slResult = JsonConvert.SerializeObject( lPuStatus );

        return Convert.ToBase64String( System.Text.Encoding.UTF8.GetBytes( slResult ) );
      }
      set
      {
        try
        {
          // If parsing fails, the empty catch swallows the exception and this empty list remains.
          lPuStatus = new List<CPuStatusData>();
          lPuStatus = JsonConvert.DeserializeObject<List<CPuStatusData>>( value );
        }
        catch
        {
        }
      }
    }

    public List<CPuStatusData> lPuStatus = new List<CPuStatusData>();

    public class CPuStatusData
    {
      string m_sBarcode = "";
      string m_sCode = "";
      string m_sStatusDate = "";
      int m_i4CreatedDuringScan = 0;

      public CPuStatusData()
      {
      }

      public CPuStatusData( string sBarcode, string sCode, string sStatusDate, int i4CreatedDuringScan )
      {
        m_sBarcode = sBarcode;
        m_sCode = sCode;
        m_sStatusDate = sStatusDate;
        m_i4CreatedDuringScan = i4CreatedDuringScan;
      }

      public string psBarcode
      {
        get { return m_sBarcode; }
        set { m_sBarcode = value; }
      }

      public string psCode
      {
        get { return m_sCode; }
        set { m_sCode = value; }
      }

      public string psStatusDate
      {
        get { return m_sStatusDate; }
        set { m_sStatusDate = value; }
      }

      public int pi4CreatedDuringScan
      {
        get { return m_i4CreatedDuringScan; }
        set { m_i4CreatedDuringScan = value; }
      }
    }
  }
}
