using System;
using System.Linq;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using SQLite;

namespace DatabaseLib
{
    [Serializable()]
    public class CReference
    {
       	[PrimaryKey, AutoIncrement()]
        public int pi4OId { get; set; }

        [Indexed()]
        public int pi4ToDoId { get; set; }

        public int pi4OrderOId { get; set; }
        public int pi4OrderLANTEBEXId { get; set; }
        public int pi4MessageOId { get; set; }

        #region Reference COrder
        /// <summary>
        /// Cache for pOrder; stays null while no matching order exists.
        /// </summary>
        COrder m_Order;
        [Ignore()]
        public COrder pOrder
        {
            get
            {
                // The order is loaded once by pi4OrderOId and then reused; a missing order returns
                // null and is queried again on the next read.
                if (m_Order == null)
                {
                    using (CSQL.LockDb())
                    {
                        m_Order = CSQL.pDBLocked.Table<COrder>().Where(pos => pos.pi4OId == this.pi4OrderOId).FirstOrDefault();
                    }
                }

                return m_Order;
            }
        }
        #endregion Reference COrder

        #region Reference CMessage
        /// <summary>
        /// Cache for pMessage; stays null while no matching message exists.
        /// </summary>
        CMessage m_Message;
        [Ignore()]
        public CMessage pMessage
        {
            get
            {
                // Loaded once by pi4MessageOId and reused; a missing message returns null and is
                // queried again on the next read.
                if (m_Message == null)
                {
                    using (CSQL.LockDb())
                    {
                        m_Message = CSQL.pDBLocked.Table<CMessage>().Where(msg => msg.pi4OId == this.pi4MessageOId).FirstOrDefault();
                    }
                }

                return m_Message;
            }
        }
        #endregion Reference CMessage
    }
}
