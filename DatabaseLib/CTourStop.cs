/*
 * CTourStop is the SQLite row for one stop of a tour, with its timing, position and forwarding
 * fields, and it reaches related rows through properties. Every lookup takes CSQL.LockDb() in a
 * using block and queries CSQL.pDBLocked, so the lock is held only for that query. The order lists
 * match orders on pi4TourStopOId. They also test this.pi4OId > 0, so a stop whose pi4OId is 0 or
 * negative yields an empty list. Only pTransportOrder keeps its result; the other link getters
 * query again on every read.
 */
using Fennenix.Mobil.BaseLib;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DatabaseLib {
    [Serializable]
    public class CTourStop {

        // OID der Tourstop-Tabelle
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }
        /// OID des Backend-Systems
        public int pi4ServerOId { get; set; }
        /// <summary>
        /// pTransportOrder finds its CTransportOrder by comparing this value with
        /// CTransportOrder.pi4OId.
        /// </summary>
        public int piTransportOrderOId { get; set; } // OID des Backend-Systems
        public string psName { get; set; }
        public int pi4Sequence { get; set; }
        public string psDescription { get; set; }
        public double dLongitude { get; set; }
        public double dLatitude { get; set; }
        /// <summary>
        /// Requested Arrival Time 
        /// (=Angeforderte Zeit)
        /// </summary>
        public DateTime dtRequestedArrivalTime { get; set; }

        /// <summary>
        /// ETA Arrival Time 
        /// (= voraussichtliche Ankunftszeit)
        /// </summary>
        public DateTime dtETAArrivalTime { get; set; }
        
        /// <summary>
        /// Arrival Time 
        /// (= tatsächliche Ankunftszeit)
        /// </summary>
        public DateTime dtArrivalTime { get; set; }

        /// <summary>
        /// Departure Time 
        /// (= tatsächliche Abfahrtszeit)
        /// </summary>
        public DateTime dtDepartureTime { get; set; }

        public string psLocationName { get; set; }
        /// <summary>
        /// OID der Tabelle Address
        /// </summary>
        public int pi4DefaultAddressOId { get; set; }


        // aus der Kategorie: Forwarding
        public DateTime dtPickupFromTime { get; set; }
        public DateTime dtPichupToTime { get; set; }
        public DateTime dtDeliveryFromTime { get; set; }
        public DateTime dtDevliveryToTime { get; set; }
        public string psFreetext { get; set; }

        public string psLastStatusIcon { get; set; }
        public Boolean isSelected { get; set; }

        /// <summary>
        /// [Ignore] stops SQLite from mapping this property to a column, so the linked object is
        /// never stored with the stop.
        /// </summary>
        [Ignore]
        public CTransportOrder pTransportOrder
        {
            get {
                // The result is cached only once a row has been found. While no match exists,
                // every read runs the query again. After a match, changing piTransportOrderOId
                // does not refresh the cached order.
                if (m_transportOrder == null)
                {
                    // Disposing the lock at the end of the using block releases the database
                    // before the getter returns.
                    using (CSQL.LockDb())
                    {
                        m_transportOrder = CSQL.pDBLocked.Table<CTransportOrder>().Where(t => t.pi4OId == this.piTransportOrderOId).FirstOrDefault();
                    }
                }

                return m_transportOrder;
            }
        }

        /// <summary>
        /// Unlike pTransportOrder, this getter queries on each read and returns null when no
        /// CAddress has pi4OId equal to pi4DefaultAddressOId.
        /// </summary>
        [Ignore]
        public CAddress pDefaultAddress
        {
            get
            {
                using (CSQL.LockDb())
                {
                    m_pDefaultAddress = CSQL.pDBLocked.Table<CAddress>().Where(t => t.pi4OId == this.pi4DefaultAddressOId).FirstOrDefault();
                }

                return m_pDefaultAddress;
            }
        }

        /// <summary>
        /// reads the first 3 address Lines from the address and returns a string with LF
        /// </summary>
        /// <returns></returns>
        public String GetShortAddressString()
        {
            // Stays empty when no matching address row exists, so callers get "" rather than null.
            String strAddress = "";
            using (CSQL.LockDb())
            {
                var addr = CSQL.pDBLocked.Table<CAddress>().Where(a => a.pi4OId == this.pi4DefaultAddressOId).FirstOrDefault();
                if (addr != null)
                {
                    // Each part ends with "\n": name, street, then zip and city joined by one
                    // space, then country. For zip Z and city C the third line is "Z C\n". Contact
                    // and telephone each add a line only when they are non-empty.
                    strAddress += addr.psName1 + "\n";
                    strAddress += addr.psStreet1 + "\n";
                    strAddress += addr.psZip + " " + addr.psCity + "\n";
                    strAddress += addr.psCountry + "\n";
                    if (!string.IsNullOrEmpty(addr.psContact))
                        strAddress += addr.psContact + "\n";
                    if (!string.IsNullOrEmpty(addr.psTel))
                        strAddress += addr.psTel + "\n";
                }
            }
            return strAddress;
        }

        /// <summary>
        /// Reads pDefaultAddress once and builds the HTML from that instance, so only one address
        /// query is made.
        /// </summary>
        public String GetHTMLAddressString()
        {
            string htmlAddressString;
            CAddress address = this.pDefaultAddress;

            if (address == null)
            {
                // With no address, the text is the localized resource "OrderDetail_NoAddress"
                // rather than HTML.
                htmlAddressString = GetRes("OrderDetail_NoAddress");
            }
            else
            {
                htmlAddressString = "<b>" + address.psName1 + "</b><br />" + address.psStreet1;

                // A blank or whitespace-only city leaves the result at name and street. Country is
                // appended only when psContact has a value. For example, name N, street S, zip Z,
                // city C and an empty contact give "<b>N</b><br />S, Z C".
                if (!string.IsNullOrWhiteSpace(address.psCity))
                {
                    if (string.IsNullOrEmpty(address.psContact))
                    {
                        htmlAddressString += ", " + address.psZip + " " + address.psCity;
                    }
                    else
                    {
                        htmlAddressString += ", " + address.psZip + " " + address.psCity + ", " + address.psCountry;
                    }
                }
            }

            return htmlAddressString;
        }

        public string GetRes(string res)
        {
            // A new PIResourceStrings is created on every call; nothing is kept between lookups.
            GUILayer.PIResourceStrings cResourceStrings = new GUILayer.PIResourceStrings();
            return cResourceStrings.GetStringResource(res);
        }

        public enum EStatus
        {
            NEW = 1,
            END = 2,  // Tatsächliche Rampenzeit gesetzt
            STORNO = 3   // Ladestelle mit Zeitfenster storniert
        }

        /// <summary>
        /// Stored with the row as one of the EStatus values NEW, END or STORNO.
        /// </summary>
        public EStatus peStatus { get; set; }

        public Boolean pbHasTrailerChanges { get; set; }
        #region LINKS
        /// <summary>
        /// Returns the first CTrailerChange whose pi4TourStopOId equals this stop's pi4OId, or null
        /// when none exists. The query runs again on every read.
        /// </summary>
        public CTrailerChange pTrailerChange
        {
            get
            {
                using (CSQL.LockDb())
                {
                    m_xlTrailerChange = CSQL.pDBLocked.Table<CTrailerChange>().Where(pitem => pitem.pi4TourStopOId == this.pi4OId).FirstOrDefault();
                }

                return m_xlTrailerChange;
            }
        }

        /// <summary>
        /// The empty list created first is replaced by the query result, and ToList yields an empty
        /// list when no orders match.
        /// </summary>
        public List<COrder> pxlShipments
        {
            get
            {
                m_xlShipments = new List<COrder>();
                using (CSQL.LockDb())
                {
                    // Select all the shipments belonging to this tour stop (shipment or loading and/or unloading belonging to the shipment)
                    m_xlShipments = CSQL.pDBLocked.Table<COrder>().Where(pitem => pitem.pi4TourStopOId == this.pi4OId && this.pi4OId > 0).ToList();
                }

                return m_xlShipments;
            }
        }

        /// <summary>
        /// Same as pxlShipments, but keeps only orders whose isSelected flag is true.
        /// </summary>
        public List<COrder> pxlSelectedShipments
        {
            get
            {
                m_xlShipments = new List<COrder>();
                using (CSQL.LockDb())
                {
                    // Select all the shipments belonging to this tour stop 
                    // (shipment or loading and/or unloading belonging to the shipment
                    // and the shipments are selected for processing
                    var lstShipment = CSQL.pDBLocked.Table<COrder>().Where(pitem => pitem.pi4TourStopOId == this.pi4OId &&
                            pitem.isSelected == true && this.pi4OId > 0).ToList();

                    m_xlShipments = lstShipment;
                }

                return m_xlShipments;
            }
        }

        /// <summary>
        /// Gibt die Liste der zu einem Tourstop selektierten Shipments zurück. Die Shipments werden nur zurückgegeben,
        /// wenn sie noch keinen Status haben.
        /// </summary>
        public List<COrder> pxlSelectedShipmentsWithOutStatus
        {
            // The selection filter runs in the query. The hasShipmentStatus filter then runs in
            // memory on the loaded list, while the lock is still held.
            get
            {
                m_xlShipments = new List<COrder>();
                using (CSQL.LockDb())
                {
                    // Alle selektierten Shipments holen
                    var lstShipment = CSQL.pDBLocked.Table<COrder>().Where(pitem => pitem.pi4TourStopOId == this.pi4OId &&
                            pitem.isSelected == true && this.pi4OId > 0).ToList();

                    if (lstShipment != null)
                    {
                        // Noch alle selektierten Shipments filtern, die noch keinen Status haben
                        m_xlShipments = lstShipment.Where(o => o.hasShipmentStatus == false).ToList();
                    }
                }

                return m_xlShipments;
            }
        }

        /// <summary>
        /// Loading orders are those of type Pickup. The enum values are compared as int on both
        /// sides.
        /// </summary>
        public List<COrder> pxlLoadingShipments
        {
            get
            {
                m_xlShipments = new List<COrder>();
                using (CSQL.LockDb())
                {
                    m_xlShipments = CSQL.pDBLocked.Table<COrder>().Where(pitem => (int)pitem.peOrderType == (int)COrder.EOrderType.Pickup && pitem.pi4TourStopOId == this.pi4OId && this.pi4OId > 0).ToList();
                }

                return m_xlShipments;
            }
        }

        /// <summary>
        /// Unloading orders are those of type Shipment. The result is kept in its own field,
        /// separate from m_xlShipments.
        /// </summary>
        public List<COrder> pxlUnloadingShipments
        {
            get
            {
                m_xlUnloadingShipments = new List<COrder>();
                using (CSQL.LockDb())
                {
                    m_xlUnloadingShipments = CSQL.pDBLocked.Table<COrder>().Where(pitem => (int)pitem.peOrderType == (int)COrder.EOrderType.Shipment && pitem.pi4TourStopOId == this.pi4OId && this.pi4OId > 0).ToList();
                }

                return m_xlUnloadingShipments;
            }
        }

        /// <summary>
        /// Looks a stop up by its backend OId rather than its local key. It returns null when none
        /// matches, and the using block releases the lock after the return value is read.
        /// </summary>
        public static CTourStop GetTourStopByServerOID(int iChoose)
        {
            using (CSQL.LockDb())
            {
                return CSQL.pDBLocked.Table<CTourStop>().Where(t => t.pi4ServerOId == iChoose).FirstOrDefault();
            }
        }

        #endregion
        #region members
        /// <summary>
        /// These are backing fields for the link properties. Most are overwritten on each read, and
        /// only m_transportOrder is read back as a cache.
        /// </summary>
        private CAddress m_pDefaultAddress;
        /// <summary>
        /// Shared by pxlShipments, pxlSelectedShipments, pxlSelectedShipmentsWithOutStatus and
        /// pxlLoadingShipments, so it holds whichever of these lists was read last.
        /// </summary>
        private List<COrder> m_xlShipments;
        private List<COrder> m_xlUnloadingShipments;
        private CTransportOrder m_transportOrder;
        private CTrailerChange m_xlTrailerChange;
        #endregion
    }
}
