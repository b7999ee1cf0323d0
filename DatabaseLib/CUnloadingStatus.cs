/*
 * Records one status entry with its code, comment and position fix, plus the ids of the order,
 * position, package unit and address it refers to. Each reference property loads its row from
 * SQLite inside a LockDb scope on first access and keeps it in a private field. An id of 0 means
 * there is no reference, and the property then returns null without querying.
 */
using System;
using System.Linq;
using Fennenix.Mobil.BaseLib;
using SQLite;

namespace DatabaseLib
{
    [Serializable]
    public class CUnloadingStatus
    {
        /// <summary>
        /// sqlite-net stores this enum as its integer value, so existing rows depend on the numbers
        /// 1 to 5 staying as they are.
        /// </summary>
        public enum EStatusType 
        {
            OrderStatus = 1,
            PositionStatus = 2,
            CustomerStatus = 3,
            Reason = 4,
            None = 5
        }

        /// <summary>
        /// Datensatz ID
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }
        /// <summary>
        /// ID  auf der TranspoDispo 
        /// </summary>
        public int pi4OIdTranspoDispoServer { get; set; }
        /// <summary>
        /// ID in der LANTEBEX
        /// </summary>
        public int pi4OIdLANTEBEX { get; set; }

        /// <summary>
        /// Foreign keys for the lazy properties below; a value of 0 disables the matching lookup.
        /// </summary>
        public int pi4OrderOId { get; set; }
        public int pi4PositionOId { get; set; }
        public int pi4PUOId { get; set; }
        public int pi4AddressOId { get; set; }

        /// <summary>
        /// Caches for the lazy properties; a lookup that finds nothing leaves its field null, so
        /// that query repeats on each later read.
        /// </summary>
        private COrder m_Order = null;
        private CPosition m_Position = null;
        private CPackageUnit m_PU = null;
        private CAddress m_Address = null;

        /// <summary>
        /// Statuscode
        /// </summary>
        public string ps4StatusCode { get; set; }
        /// <summary>
        /// Status Code Text
        /// </summary>
        public string psMsgTextExtra { get; set; }
        public DateTime pxtCreatedOn { get; set; }
        /// <summary>
        /// Kommentar
        /// </summary>
        public string psComment { get; set; }
        public double psCoordinateLongitude { get; set; }
        public double psCoordinateLatitude { get; set; }
        public string psCoordinateSite { get; set; }
        public float pfAccuracy { get; set; }
        public int piProviderType { get; set; }

        /// <summary>
        /// No default is set here, so a new instance holds 0, which is not one of the declared
        /// EStatusType values.
        /// </summary>
        public EStatusType peStatusType { get; set; }

        public bool pbIsManuelAdded { get; set; }

        public int pi4RollCardId { get; set; }

        public COrder pOrder
        {
            get
            {
                // Example: with pi4OrderOId 0, no query runs and null is returned. With 17, the
                // first COrder whose pi4OId is 17 is loaded once and reused, even if pi4OrderOId
                // later changes.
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

        public CPackageUnit pPU
        {
            get
            {
                if (m_PU == null && pi4PUOId != 0)
                {
                    using (CSQL.LockDb())
                    {
                        m_PU = CSQL.pDBLocked.Table<CPackageUnit>().Where(pos => pos.pi4OId == pi4PUOId).FirstOrDefault();
                    }
                }
                return m_PU;
            }
        }

        public CAddress pAddress
        {
            get
            {
                // Same pattern as the other references, keyed on pi4AddressOId.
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

        public bool pbTransmitted { get; set; }
    }
}
