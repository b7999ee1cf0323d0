/*
 * Records a status entry with codes, comment, creation time, GPS coordinates, accuracy and
 * provider, plus links by id to an order, position, package unit and address. The linked rows are
 * loaded on demand by getters that take the CSQL database lock and query CSQL.pDBLocked. The
 * order, position and address getters keep the first non-null result per instance, while the
 * package unit getter queries on every read.
 */
using System;
using System.Linq;
using SQLite;
using Fennenix.Mobil.BaseLib;

namespace DatabaseLib
{
    [Serializable]
    public class CLoadingStatus
    {
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }

        public int pi4OIdTranspoDispoServer { get; set; }

        public int pi4OIdLANTEBEX { get; set; }

        public string ps4StatusCode { get; set; }

        public string psMsgTextExtra { get; set; }

        public DateTime pxtCreatedOn { get; set; }

        public string psComment { get; set; }

        public int pi4OrderOId { get; set; }

        public int pi4PositionOId { get; set; }

        public int pi4PUOId { get; set; }

        public int pi4AddressOId { get; set; }

        public double psCoordinateLongitude { get; set; }

        public double psCoordinateLatitude { get; set; }

        public string psCoordinateSite { get; set; }

        public float pfAccuracy { get; set; }

        public int piProviderType { get; set; }

        public EStatusType peStatusType { get; set; }

        public bool pbIsManuelAdded { get; set; }

        /// <summary>
        /// Members carry explicit numbers; since sqlite-net stores enums as integers by default,
        /// renumbering them would change how saved rows read back.
        /// </summary>
        public enum EStatusType
        {
            OrderStatus = 1,

            PositionStatus = 2,

            CustomerStatus = 3,

            Reason = 4,

            None = 5
        }

        private COrder m_Order;

        public COrder pOrder
        {
            get
            {
                // A zero id skips the query and returns null; a lookup that finds nothing leaves
                // the field null, so the next read queries again. Once a row is cached, a later
                // change to pi4OrderOId is not reflected.
                if (m_Order == null && pi4OrderOId != 0)
                {
                    using (CSQL.LockDb())
                    {
                        m_Order = CSQL.pDBLocked.Table<COrder>().Where(pos => pos.pi4OId == pi4OrderOId).FirstOrDefault();
                    }
                }
                return m_Order;
            }
        }

        private CPosition m_Position;

        public CPosition pPosition
        {
            get
            {
                if (m_Position == null && pi4PositionOId != 0)
                {
                    using (CSQL.LockDb())
                    {
                        m_Position = CSQL.pDBLocked.Table<CPosition>().Where(pos => pos.pi4OId == pi4PositionOId).FirstOrDefault();
                    }
                }
                return m_Position;
            }
        }

        private CPackageUnit m_PU;

        public CPackageUnit pPU
        {
            get
            {
                using (CSQL.LockDb())
                {
                    // Unlike its neighbours this getter neither caches nor checks for a zero id,
                    // so every read runs a query and the field holds only the latest result.
                    m_PU = CSQL.pDBLocked.Table<CPackageUnit>().Where(pos => pos.pi4OId == pi4PUOId).FirstOrDefault();
                }
                return m_PU;
            }
        }

        private CAddress m_Address;

        public CAddress pAddress
        {
            get
            {
                if (m_Address == null && pi4AddressOId != 0)
                {
                    using (CSQL.LockDb())
                    {
                        m_Address = CSQL.pDBLocked.Table<CAddress>().Where(addr => addr.pi4OId == pi4AddressOId).FirstOrDefault();
                    }
                }
                return m_Address;
            }
        }

        public int pi4RollCardId { get; set; }

        public bool pbTransmitted { get; set; }
    }
}
