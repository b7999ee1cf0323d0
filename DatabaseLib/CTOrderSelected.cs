/*
 * Stores which transport orders are selected as rows holding each selected order's pi4OId, and
 * turns them back into CTransportOrder rows. Reads and deletes run inside CSQL.LockDb.
 */
using SQLite;
using System.Collections.Generic;
using Fennenix.Mobil.BaseLib;
using System.Linq;

namespace DatabaseLib
{
    [System.Serializable]
    public class CTOrderSelected
    {
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get;set; }
        /// <summary>
        /// Refers to CTransportOrder.pi4OId; DeleteObjectsByOId matches on this field, not on
        /// pi4OId.
        /// </summary>
        public int pi4SelectedTOOId { get; set; }

        public static List<CTransportOrder> pxlSelectedTOs
        {
            get
            { 
                using (CSQL.LockDb())
                {                    
                    var xlSelTOs = CSQL.pDBLocked.Table<CTOrderSelected>().ToList();
                    if (xlSelTOs.Count > 0)
                    {                        
                        // Both queries share one lock; selected ids with no matching transport
                        // order are simply left out of the result.
                        List<int> xlSelTOSOId = xlSelTOs.Select(t => t.pi4SelectedTOOId).ToList();                       
                        return CSQL.pDBLocked.Table<CTransportOrder>().Where(t=>xlSelTOSOId.Contains(t.pi4OId)).ToList();                    
                    }
                    return new List<CTransportOrder>();
                }            
            }         
        }
        public static void DeleteObjectsByOId(List<int> oids)
        {
            using (CSQL.LockDb())
            {
                // The oids argument holds transport-order ids, so [7] removes every selection row
                // pointing at order 7, whatever its own key.
                List<CTOrderSelected> aItemsToDelete = CSQL.pDBLocked.Table<CTOrderSelected>().Where(t => oids.Contains(t.pi4SelectedTOOId)).ToList();
                if (aItemsToDelete != null)
                {
                    foreach (CTOrderSelected item in aItemsToDelete)
                    {
                        CSQL.pDBLocked.Delete(item);
                    }
                }
            }
        }

        public static void DeleteAll()
        {
            using (CSQL.LockDb())
            {
                CSQL.pDBLocked.DeleteAll<CTOrderSelected>();
            }
        }
    }
}
