/*
 * Stores sync to-do records that link to a transport order and an order by id. Static helpers
 * select to-dos by status, and two reference properties load the linked rows from SQLite inside a
 * LockDb scope. pTransportOrder queries again on each read, while pOrder keeps its first non-null
 * result in m_Order.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using SQLite;
using System.Collections.Generic;
using Fennenix.Mobil.BaseLib;

namespace DatabaseLib
{
    [Serializable]
    public class CDivisTodo
    {
        /// <summary>
        /// Cache for pOrder, filled on the first successful lookup.
        /// </summary>
        private COrder m_Order;
        private CTransportOrder m_pTransportOrder = null;

        /// <summary>
        /// Datensatz ID
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int pi4OId 
        {
            get;
            set;
        }

        /// <summary>
        /// Priorität
        /// </summary>
        public int pi4Priority
        {
            get;
            set;
        }

        /// <summary>
        /// Prozess ID
        /// </summary>
        public int pi4ProcessId
        {
            get;
            set;
        }

        /// <summary>
        /// Status
        /// </summary>
        public int pi4Status
        {
            get;
            set;
        }

        /// <summary>
        /// Typ
        /// </summary>
        public int pi4Type
        {
            get;
            set;
        }

        /// <summary>
        /// Zusatzinformation
        /// </summary>
        public String psAdditionalInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Fehler
        /// </summary>
        public String psErrorText
        {
            get;
            set;
        }

        /// <summary>
        /// guid
        /// </summary>
        public String psGuid
        {
            get;
            set;
        }

        /// <summary>
        /// Anzahl der Sync-Versuche
        /// </summary>
        public int pi4TryCount
        {
            get;
            set;
        }

        /// <summary>
        /// ID des Transportauftrags
        /// </summary>
        public int pi4TransportOrderId
        {
            get;
            set;
        }

        /// <summary>
        /// ID des Auftrags
        /// </summary>
        [Indexed("Order", 0)]
        public int pi4OrderId
        {
            get;
            set;
        }

        /// <summary>
        /// Schreibgeschützt
        /// </summary>
        public bool pbReadOnly
        {
            get;
            set;
        }

        /// <summary>
        /// Erfolgreich übertragen
        /// </summary>
        public bool pbSuccessfullySent
        {
            get;
            set;
        }

        /// <summary>
        /// Auftragsdaten nach dieser ToDo-Bearbeitung löschen
        /// </summary>
        public bool pbOrdersDeleted
        {
            get;
            set;
        }

        /// <summary>
        /// Referenz auf Transportauftrag
        /// </summary>
        public CTransportOrder pTransportOrder
        {
            get
            {
                // No caching here: every read runs a new lookup by pi4TransportOrderId and
                // overwrites m_pTransportOrder, returning null when no row has that id.
                using (CSQL.LockDb())
                {
                    m_pTransportOrder = CSQL.pDBLocked.Table<CTransportOrder>().Where(r => r.pi4OId == pi4TransportOrderId).FirstOrDefault();
                }
                
                return m_pTransportOrder; 
            }
        }

        /// <summary>
        /// Fragt alle aktiven ToDos ab
        /// </summary>
        /// <param name="i4Type">ToDo-Typ</param>
        public static List<CDivisTodo> GetActiveDivisToDos(int i4Type)
        {
            List<CDivisTodo> xlOrders = null;

            using (CSQL.LockDb())
            {
                // Selects the rows with pi4Status 1 and pi4Type equal to i4Type. sqlite-net
                // translates the lambda into SQL, and the ToList inside the lock completes the
                // query before the scope ends.
                xlOrders = CSQL.pDBLocked.Table<CDivisTodo>().Where(ToDo => ToDo.pi4Status == 1 && ToDo.pi4Type == i4Type).ToList();
            }

            // An empty list, not null, is returned when nothing matches.
            return xlOrders;
        }


        public static List<CDivisTodo> GetDoneToDos(int i4Type)
        {
            List<CDivisTodo> xlOrders = null;

            using (CSQL.LockDb())
            {
                // Selects all to-dos whose pi4Status is 6.
                xlOrders = CSQL.pDBLocked.Table<CDivisTodo>().Where(ToDo => ToDo.pi4Status == 6).ToList();
            }

            return xlOrders;
        }

        /// <summary>
        /// The property is typed as object, so callers must cast the result to COrder; a lookup
        /// that finds nothing leaves m_Order null, so the query repeats on the next read.
        /// </summary>
        public object pOrder
        {
            get
            {
                // Because m_Order is checked first, changing pi4OrderId after a successful read
                // still returns the order loaded earlier.
                if (m_Order == null)
                {
                    using (CSQL.LockDb())
                    {
                        m_Order = CSQL.pDBLocked.Table<COrder>().Where(o => o.pi4OId == pi4OrderId).FirstOrDefault();
                    }
                }
                return m_Order;
            }
        }
    }
}
