using System;
using System.Collections.Generic;
using System.Linq;
using Fennenix.Mobil.BaseLib;
using SQLite;

namespace DatabaseLib
{
    [Serializable()]
    public class CScanToDo
    {
        /// <summary>
        /// Cache for pOrder; stays null while no matching order exists.
        /// </summary>
        COrder m_Order = null;
        /// <summary>
        /// Overwritten on every read of pRollcard, so it holds only the last lookup.
        /// </summary>
        CTransportOrder m_pRollcard;

        [PrimaryKey, AutoIncrement()]
        public int pi4OId { get; set; }
        public int pi4Priority { get; set; }
        public int pi4ProcessId { get; set; }
        public int pi4Status { get; set; }
        public int pi4Type { get; set; }
        public string psAdditionalInfo { get; set; }
        public string psErrorText { get; set; }
        public string psGuid { get; set; }
        public int pi4TryCount { get; set; }
        public int pi4RollCardId { get; set; } // Ref
        /// <summary>
        /// Named index "Order" with this column at position 0, speeding up lookups by order id.
        /// </summary>
        [Indexed("Order", 0)]
        public int pi4OrderId { get; set; } // Ref

        public bool pbReadOnly { get; set; }

        public bool pbSuccessfullySent { get; set; }
        public bool pbOrdersDeleted { get; set; }
        [Ignore()]
        public CTransportOrder pRollcard
        {
            get
            {
                // Queries on every read by pi4RollCardId and returns null when no transport order
                // matches.
                using (CSQL.LockDb())
                {
                    m_pRollcard = CSQL.pDBLocked.Table<CTransportOrder>().Where(r => r.pi4OId == this.pi4RollCardId).FirstOrDefault();
                }

                return m_pRollcard;
            }
        }

        static public List<CScanToDo> GetActiveToDos(int i4Type)
        {
        List<CScanToDo> xScanToDos = null;
            using (CSQL.LockDb())
                xScanToDos = CSQL.pDBLocked.Table<CScanToDo>().Where(ToDo => (ToDo.pi4Status == CToDo.EToDoStatus.New || ToDo.pi4Status == CToDo.EToDoStatus.Pending) && ToDo.pi4Type == i4Type).ToList();
                return xScanToDos;
        }

        static public List<CScanToDo> GetDoneToDos(int i4Type)
        {
            List<CScanToDo> xScanToDos = null;
            using (CSQL.LockDb())
                xScanToDos = CSQL.pDBLocked.Table<CScanToDo>().Where(ToDo => ToDo.pi4Status == CToDo.EToDoStatus.Done & ToDo.pi4Type == i4Type).ToList();
            return xScanToDos;
        }


        [Ignore()]
        public object pOrder
        {
            get
            {
                // The order is loaded once by pi4OrderId and returned as object; a missing order
                // yields null and is queried again next time.
                if (m_Order == null)
                {
                    using (CSQL.LockDb())
                    {
                        m_Order = CSQL.pDBLocked.Table<COrder>().Where(o => o.pi4OId == this.pi4OrderId).FirstOrDefault();
                    }
                }
                return m_Order;
            }
        }
    }
}
