/*
 * Holds a list of integer pairs and exposes it as one string property. Reading the property turns
 * the list into JSON and then into Base64 of its UTF-8 bytes. Writing it parses the given text as
 * JSON into a new list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TSPuStatus
{
  public class CTSConsPuChange
  {
    public CTSConsPuChange()
    {
    }

    public string pslConsPuChange
    {
      get
      {
        string slResult = "";

        // A null list, such as the setter leaves after parsing the JSON text null, is replaced
        // here so the getter returns the Base64 of an empty array.
        if( lConsPuChangeData == null )
          lConsPuChangeData = new List<CConsPuChangeData>();

        slResult = JsonConvert.SerializeObject( lConsPuChangeData );

        return Convert.ToBase64String( System.Text.Encoding.UTF8.GetBytes( slResult ) );
      }
      set
      {
        try
        {
          // Assigned first so that, if parsing throws and the empty catch swallows it, the list
          // ends up empty rather than keeping old entries.
          lConsPuChangeData = new List<CConsPuChangeData>();
          lConsPuChangeData = JsonConvert.DeserializeObject<List<CConsPuChangeData>>( value );
        }
        catch
        {
        }
      }
    }

    public List<CConsPuChangeData> lConsPuChangeData = new List<CConsPuChangeData>();

    public class CConsPuChangeData
    {
      int m_i4ConsPuOId = 0;
      int m_i4ConsPuNumPuChange = 0;

      public CConsPuChangeData()
      {
      }

      public CConsPuChangeData( int i4ConsPuOId, int i4ConsPuNumPuChange )
      {
        m_i4ConsPuOId = i4ConsPuOId;
        m_i4ConsPuNumPuChange = i4ConsPuNumPuChange;
      }

      public int pi4ConsPuOId
      {
        get { return m_i4ConsPuOId; }
        set { m_i4ConsPuOId = value; }
      }

      public int pi4ConsPuNumPuChange
      {
        get { return m_i4ConsPuNumPuChange; }
        set { m_i4ConsPuNumPuChange = value; }
      }
    }
  }
}
