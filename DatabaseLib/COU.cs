/*
 * An SQLite row holding a name, logo bytes, several XML text blobs and colour strings. GetAppColor
 * finds the CAppColor row whose pi4OuId equals this row's pi4OId.
 */
using SQLite;
using Fennenix.Mobil.BaseLib;
using System.Linq;

using System;

namespace DatabaseLib
{
   [Serializable]
public class COU
{

	[PrimaryKey][AutoIncrement]
	public int pi4OId { get; set; }
	
	public int pi4ServerOId { get; set; }
	public string psName { get; set; }
	
	public byte[] psImageLogo { get; set; }
	
	public string psMainDataXml { get; set; }
	public string psHelpXml { get; set; }
	public string psPopupDataXml { get; set; }

	public string psDemoDataXml { get; set; }
	public string psColor { get; set; }
	public string psTextColor { get; set; }

	public CAppColor GetAppColor
    {
		get
        {
			CAppColor appColor = null;

			// This property queries on every read without caching, and yields null when no
			// CAppColor row matches.
			using (CSQL.LockDb())
            {
				appColor = CSQL.pDBLocked.Table<CAppColor>().Where(a => a.pi4OuId == pi4OId).FirstOrDefault();
			}
			return appColor;
		}
	}
	}
}
