/*
 * Defines a serializable SQLite row for a status record, with ids of related order, position,
 * package unit and address rows plus coordinates, codes and flags. Each of the four read-only
 * object properties loads its row on first read, but only when its cached field is null and its id
 * is non-zero. It then takes CSQL.LockDb, queries that table by pi4OId and keeps the first match.
 * A found object is reused on later reads, so changing the id afterwards does not reload it. A
 * zero id or a missing row returns null, and a miss is queried again on the next read.
 */
using System;
using Fennenix.Mobil.BaseLib;
using System.Linq;
using SQLite;
using DatabaseLib;
using System.Xml.Serialization;
namespace DatabaseLib
{
    [Serializable()]
    public class CStatus
    {

        // Felder für die Abfrage nach der Order, Position, Address Table

        private COrder m_Order = null;
        private CPosition m_Position = null;
        private CPackageUnit m_PU = null;
        private CAddress m_Address = null;

        /// <summary>
        /// These attributes apply to pi4OId below despite the blank line, making it the primary key
        /// that SQLite fills in on insert.
        /// </summary>
        [PrimaryKeyAttribute, AutoIncrementAttribute]

        public Int32 pi4OId { get; set; }
        public Int32 pi4OIdTranspoDispoServer { get; set; }
        public Int32 pi4OIdLANTEBEX { get; set; }
        public String ps4StatusCode { get; set; }        
        public String psMsgTextExtra { get; set; }
        public DateTime pxtCreatedOn { get; set; }        
        public String psComment { get; set; }             
        /// <summary>
        /// The four OId properties from here hold ids of related rows, and zero means none, so the
        /// matching property returns null without querying.
        /// </summary>
        public Int32 pi4OrderOId { get; set; }        
        public Int32 pi4PositionOId { get; set; }        
        public Int32 pi4PUOId { get; set; }        
        public Int32 pi4AddressOId { get; set; }
        public Double psCoordinateLongitude { get; set; }
        public Double psCoordinateLatitude { get; set; }
        public String psCoordinateSite { get; set; }
        public float pfAccuracy { get; set; }
        public Int32 piProviderType { get; set; }

        public EStatusType peStatusType { get; set; } 

        public EInternStatusType peTourStopStatusType { get; set; }

        public Boolean pbIsManuelAdded { get; set; }
        public Boolean pbIsHiddenStatus { get; set; }
        public Boolean pbIsShipStatus { get; set; }
        public String psRemark { get; set; }

        // collice statusse
        public Int32 pi4RollCardId { get; set; }

        // Entladung
        public Boolean pbUnloading { get; set; }

        // verfügbare Tabellenobjekte

        public COrder pOrder
        {
            get
            {
                if (m_Order == null && pi4OrderOId != 0)
                {
                    // The lock object from LockDb is disposed by the using block, so pDBLocked is
                    // only touched while it is held, and FirstOrDefault runs the query before
                    // release.
                    using (CSQL.LockDb())
                    {
                        // FirstOrDefault gives null when no order has this id, leaving m_Order
                        // null so the next read repeats the query.
                        m_Order = CSQL.pDBLocked.Table<COrder>().Where(pos => pos.pi4OId == pi4OrderOId).FirstOrDefault();
                    }
                };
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
                };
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
                };
                return m_PU;
            }
        }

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
                };
                return m_Address;
            }
        }

        public Boolean pbTransmitted { get; set; }

        public enum EInternStatusType : int
        {
            Shipmentstatus = 0,
            TourStopStatus = 1,
            TransportOrderStatus = 2,
        }

        /// <summary>
        /// EStatusType starts at 1, so a default value of 0 in peStatusType matches no named
        /// member, not even None, which is 5.
        /// </summary>
        public enum EStatusType : int
        {
            OrderStatus = 1,
            PositionStatus = 2,
            CustomerStatus = 3,
            Reason = 4,
            None = 5,
            TourStop = 6,
        }
    }
}
