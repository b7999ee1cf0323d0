/*
 * Maps a message row with server and to-do ids, state, type, badge and record state, sender and
 * recipient details, text, read and resent flags, creation time, coordinates and a photo
 * reference. Its order is loaded lazily from COrder by pi4OrderOId under the CSQL database lock.
 */
using System;
using System.Linq;
using DatabaseLib;
using SQLite;
using System.Xml.Serialization;
using Fennenix.Mobil.BaseLib;

namespace DatabaseLib
{
    [Serializable]
    public class CMessage
    {
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }

        public int pi4ServerObjectId { get; set; }

        public int pi4ToDoId { get; set; }

        public EMessageState peMessageState { get; set; }

        public EMessageType peMessageType { get; set; }

        public EMessageBadgeState peMessageBadgeState { get; set; }

        public COrder.ERecordState peRecordState { get; set; }

        public string psTNRecipient { get; set; }

        public string psTNSender { get; set; }

        public string psMsgText { get; set; }

        public string psMsgTextExtra { get; set; }

        public bool pbRead { get; set; }

        public bool pbReSent { get; set; }

        /// <summary>
        /// Ignore keeps this flag out of the table, so it exists only on the in-memory object and
        /// is false on every row read back.
        /// </summary>
        [Ignore]
        public bool pbChecked { get; set; }

        public DateTime pxtCreationDate { get; set; }

        public int pi4OrderOId { get; set; }

        public double psCoordinateLongitude { get; set; }

        public double psCoordinateLatitude { get; set; }

        public string psCoordinateSite { get; set; }

        public string psSenderPhoneNumber { get; set; }

        public float pfAccuracy { get; set; }

        public int piProviderType { get; set; }

        public string psPhotoGuid { get; set; }

        public string psSenderName { get; set; }

        public int pi4DriverOId { get; set; }

        /// <summary>
        /// Table&lt;CMessage&gt;() in sqlite-net requires a parameterless constructor to build
        /// objects from rows.
        /// </summary>
        public CMessage() 
        { 
        }

        private COrder m_Order;
        public COrder pOrder
        {
            get
            {
                // There is no zero-id check, so an unset pi4OrderOId still runs a query; a miss
                // leaves the field null and is retried on the next read.
                if (m_Order == null)
                {
                    using (CSQL.LockDb())
                    {
                        m_Order = CSQL.pDBLocked.Table<COrder>().Where(pos => pos.pi4OId == pi4OrderOId).FirstOrDefault();
                    }
                }
                return m_Order;
            }
        }
    }
}
