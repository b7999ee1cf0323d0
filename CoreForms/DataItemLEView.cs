/*
 * Wraps one entry of a layout list. It holds either a single position, loaded from the database by
 * its id, or a grouped entry made of a string key and its list of positions. Both constructors
 * start the entry unselected.
 */
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using System.Collections.Generic;
using System.Linq;

namespace CoreForms
{
    public class DataItemLEView : GUILayer.PILayoutListLE.DataItemLE
    {
        public GUILayer.PIButton pStatusButton { get; set; }

        public int pi4pPosOId { get; set; }
        public CPosition pPos { get; set; }

        public KeyValuePair<string, List<CPosition>> pPosItem { get; set; }

        public bool isSelected { get; set; }
        public int pi4ChangedPosNum { get; set; }
   

        public DataItemLEView() : base()
        {

        }

        public DataItemLEView(int oidPu)
        {
            isSelected = false;
            pi4pPosOId = oidPu;
            // The database lock is held only for the lookup. pPos stays null when no row has that
            // id.
            using (CSQL.LockDb())
            {
                pPos = CSQL.pDBLocked.Table<CPosition>().Where(o => o.pi4OId == this.pi4pPosOId)
                .FirstOrDefault();
            }
            

        }

        public DataItemLEView(KeyValuePair<string, List<CPosition>> item)
        {
            isSelected = false;
            pPosItem = item;
        }
    }
}
