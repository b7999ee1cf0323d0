/*
 * Stores one delivery order as a SQLite-net row and reaches its related rows through property
 * getters that query the database under CSQL.LockDb: addresses, positions, package units,
 * statuses, instructions, images and its transport order. Only the address getters and
 * pTransportOrder keep their result while it is non-null; the other list getters query again on
 * every read. A clone order reads its addresses and instructions from the master order that
 * pi4MasterOrderId names. The state methods (Accept, Cancel, WorkOrder, FinishOrder and others)
 * save the row first and then build XML messages. Most messages are queued as CToDo rows typed
 * EXPORT_XML, together with CToDoImage rows for pictures; SendPackageMessage instead hands its XML
 * to PIDevice directly. DeleteOrderLinks and SetDefaultOrder remove or reset the dependent rows
 * and files.
 */
using GUILayer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using SQLite;
using Fennenix.Mobil.BaseLib;
using System.Diagnostics;

namespace DatabaseLib
{
    /// <summary>
    /// A delivery order row in the local SQLite database; the address, status and position lists
    /// are loaded on demand through CSQL, and every write is done inside LockDb.
    /// </summary>
    [Serializable]
    public class COrder
    {

        /// <summary>
        /// Stored as an integer in peOrderBadgeState. The numbering starts at 1, so a column value
        /// of 0 matches no named member.
        /// </summary>
        public enum EOrderBadgeState
        {
            New = 1,
            Read = 2,
            Scan = 3
        }

        /// <summary>
        /// Numbers are what the peOrderType column holds, so the values must stay as they are;
        /// Pickup is 1 and Shipment 2 even though Shipment is listed first. Much of the class tests
        /// only for Pickup or Shipment and treats every other type like one of them.
        /// </summary>
        public enum EOrderType
        {
            None = 0,
            Shipment = 2,
            Pickup = 1,
            FTL = 3,
            Loading = 4,
            Unloading = 5
        }

        /// <summary>
        /// New instances start as NORMAL through the initializer on peOrderViewType.
        /// </summary>
        public enum EOrderViewType
        {
            NORMAL = 1,
            OVERLOAD = 2,
            MISSING = 3
        }

        /// <summary>
        /// Returns a deep copy of source made by writing it to a memory stream and reading it back
        /// with the same serializer.
        /// </summary>
        public static T Clone<T>(T source)
        {
            // The check reads the static type T, not the runtime type of source, so a serializable
            // object passed through a variable typed as a non-serializable base still throws.
            if (!typeof(T).IsSerializable)
                throw new System.ArgumentException("The type must be serializable.", "source");
            // A null source returns default(T) without serializing.
            if (Object.ReferenceEquals(source, null))
                return default(T);
            // DataContractSerializer round-trips a deep copy, so the result shares no references
            // with the source; [Serializable] is what passes the check above.
            System.Runtime.Serialization.DataContractSerializer serializer =
             new System.Runtime.Serialization.DataContractSerializer(typeof(T));
            // The stream is wrapped in using, so it is disposed after ReadObject has returned the
            // copy.
            Stream stream = new MemoryStream();
            using (stream)
            {
                serializer.WriteObject(stream, source);
                // WriteObject leaves the position at the end of the stream; without rewinding,
                // ReadObject would find nothing to read.
                stream.Seek(0, SeekOrigin.Begin);
                return (T)serializer.ReadObject(stream);
            }
        }

        /// <summary>
        /// The status CreateMessage writes the member name as the MDType attribute for the two
        /// status-code members; None writes no attribute.
        /// </summary>
        public enum EMasterDataType
        {
            StatusCodeCustomerMessage = 1,
            StatusCodeOrder = 2,
            None = 0
        }

        /// <summary>
        /// GetVisitedAddress compares only against L; V and NONE both take the other branch there.
        /// </summary>
        public enum EModeOfTransportation
        {
            V = 1,
            L = 2,
            NONE = 3
        }

        /// <summary>
        /// Stored as an integer in peRecordState and peLastStatus. FinishOrder sets Sent or
        /// DirectLoadSend; for demo orders it goes on to Done, DirectLoadDone or
        /// DirectLoadDoneComplete.
        /// </summary>
        public enum ERecordState
        {
            New = 0,
            Cancel = 1,
            Accept = 2,
            Done = 3,
            Sent = 4,
            Wait = 5,
            Work = 6,
            Sleep = 7,
            LoadingFinish = 8,
            LoadingMissing = 9,
            DirectLoadSend = 10,
            DirectLoadDone = 11,
            DirectLoadDoneComplete = 12
        }

        /// <summary>
        /// Held in its own column, peRecordStateUnloading, apart from peRecordState.
        /// </summary>
        public enum ERecordStateUnloading
        {
            None = 0,
            UnloadingFinish = 1,
            Done = 2
        }

        public const int IMPORT_XML = 133;

        /// <summary>
        /// Every CToDo this class creates carries this value in pi4Type, whether it holds a status,
        /// order, scan or loading-scan message.
        /// </summary>
        public const int EXPORT_XML = 791;

        /// <summary>
        /// Backing fields for the getters below. Most list getters replace their field on every
        /// read, so a field holds the last query result rather than a lasting cache.
        /// SetDefaultOrder reads m_xlStatus, m_xlPackageUnit and m_xlPositionList directly, so what
        /// they contain depends on which getters ran before.
        /// </summary>
        private List<CPosition> m_xlPositionList;
        private CAddress m_RecipientAddress;
        private CAddress m_SenderAddress;
        private CAddress m_ShipperAddress;
        private CAddress m_ConsignorAddress;
        private CAddress m_ConsigneeAddress;
        private List<CPackageUnit> m_xlPackageUnit;
        private List<CStatus> m_xlStatus;
        private List<CLoadingStatus> m_xlLoadingStatus;
        private List<CUnloadingStatus> m_xlUnloadingStatus;
        private List<CPackageItem> m_xlPackageItem;
        private CTransportOrder m_transportOrder;
        private List<CInstruction> m_Instructions;
        private List<COrderImage> m_xlOrderImages;
        private List<CSigner> m_xlSigners;
        private Dictionary<int, string> m_PremiumOrder;

        /// <summary>
        /// Local key filled in by SQLite-net on insert. A value of 0 means the row is not stored
        /// yet, which SetAddress checks before linking an address.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int pi4OId
        {
            get;
            set;
        }
        /// <summary>
        /// Server-side order id. It appears as the scan message's id list, the OId of the package
        /// message, the object id of most image to-dos and the reference's order id.
        /// </summary>
        public int pi4OIdServer
        {
            get;
            set;
        }
        /// <summary>
        /// Points at CTransportOrder.pi4OId; pTransportOrder and pTransportOrderType both look up
        /// the transport order through it.
        /// </summary>
        public int pi4OTransportOrderId
        {
            get;
            set;
        }
        public EOrderBadgeState peOrderBadgeState
        {
            get;
            set;
        }

        /// <summary>
        /// Sent as OIdSender in the Shipment element of the status, order and scan messages.
        /// </summary>
        public int pi4OIdTranspoDispoServer
        {
            get;
            set;
        }
        public int pi4SequenceOnTransportOrder
        {
            get;
            set;
        }
        public string psReference
        {
            get;
            set;
        }
        public string psReference2
        {
            get;
            set;
        }
        public string psAvisNo
        {
            get;
            set;
        }
        /// <summary>
        /// The default DateTime value stands for "no load date". The text builders show the date
        /// only when it lies within the last ten years.
        /// </summary>
        public DateTime pxtLoadDate
        {
            get;
            set;
        }
        public DateTime pxtCreationDate
        {
            get;
            set;
        }
        /// <summary>
        /// Written as StartScan and EndScan in the scan message through FormatAsTNDate.
        /// </summary>
        public DateTime pxtStartScan
        {
            get;
            set;
        }
        public DateTime pxtEndScan
        {
            get;
            set;
        }
        public string psComment
        {
            get;
            set;
        }
        /// <summary>
        /// Displayed with the pattern "0.##", so 12.5 prints as "12.5" and 12.0 as "12".
        /// </summary>
        public float pr4GrossWeight
        {
            get;
            set;
        }
        public int pi4GrossWeightUnit
        {
            get;
            set;
        }
        public float pr4FreightWeight
        {
            get;
            set;
        }
        public float pr4ValueOfGoods
        {
            get;
            set;
        }
        public float pr4InsuranceValue
        {
            get;
            set;
        }
        public int pi4Units
        {
            get;
            set;
        }
        /// <summary>
        /// Main processing state, changed by Accept, Cancel, WorkOrder, NewOrder, SleepOrder,
        /// FinishOrder, FinishOrderWithoutStatus and SetDefaultOrder. Each of these saves the row
        /// right after setting it.
        /// </summary>
        public ERecordState peRecordState
        {
            get;
            set;
        }
        public EOrderType peOrderType
        {
            get;
            set;
        }
        /// <summary>
        /// Cash-on-delivery amount. The info texts show it with two decimals only when it is above
        /// zero.
        /// </summary>
        public float pr4COD
        {
            get;
            set;
        }
        /// <summary>
        /// Signature point data. CreateScanMessage converts it through CSignaturePoints, and
        /// SetDefaultOrder clears it.
        /// </summary>
        public string psSignature
        {
            get;
            set;
        }
        public string psSignatureAsText
        {
            get;
            set;
        }


        public string psLastStatusIcon
        {
            get;
            set;
        }

        public bool isSelected
        {
            get;
            set;
        }

        /// <summary>
        /// Derived from pr4COD.
        /// </summary>
        public bool isCODAvailable
        {
            get
            {
                // Only a positive cash-on-delivery amount counts as present.
                if (pr4COD > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Null and empty text both count as absent.
        /// </summary>
        public bool isFreeTextAvailable
        {
            get
            {
                if (String.IsNullOrEmpty(psFreetext))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// For a clone this checks the master's instructions, since pxlInstructions follows
        /// pi4MasterOrderId.
        /// </summary>
        public bool hasInstructions
        {
            get
            {
                // pxlInstructions runs a query each time it is read.
                if (pxlInstructions.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Path of the signature image. CreateScanMessage queues it as a Signature image to-do, and
        /// DeleteOrderLinks deletes the file.
        /// </summary>
        public string psSignatureMediaImagePath
        {
            get;
            set;
        }
        public string psPostageCode
        {
            get;
            set;
        }
        public int pi4LoadUnitCount
        {
            get;
            set;
        }
        public string psDescription
        {
            get;
            set;
        }
        public string psStatusDescription
        {
            get;
            set;
        }
        public string psDescription1
        {
            get;
            set;
        }
        public string psDescription2
        {
            get;
            set;
        }
        public string psLoadPlace
        {
            get;
            set;
        }
        public string psUnloadPlace
        {
            get;
            set;
        }
        public string psPaymentMethod
        {
            get;
            set;
        }

        public string psAdditionalFile
        {
            get;
            set;
        }
        public string psCancelReason
        {
            get;
            set;
        }

        /// <summary>
        /// SetDefaultOrder sets this to true in pickup-sheet mode and to false otherwise.
        /// </summary>
        public bool pbSaved
        {
            get;
            set;
        }

        /// <summary>
        /// FinishOrder sets this to true. FinishLoadingScan and SetDefaultOrder set it back to
        /// false and save.
        /// </summary>
        public bool pbReadOnly
        {
            get;
            set;
        }

        /// <summary>
        /// Set to true by FinishOrder and to false by SetDefaultOrder.
        /// </summary>
        public bool pbReadyToSent
        {
            get;
            set;
        }

        public bool pbSpecialStatusAdded
        {
            get;
            set;
        }

        /// <summary>
        /// Doubles despite the prefix. The order CreateMessage writes them with ToString(), which
        /// uses the current culture's decimal separator.
        /// </summary>
        public double psCoordinateLongitude
        {
            get;
            set;
        }
        public double psCoordinateLatitude
        {
            get;
            set;
        }
        public string psCoordinateSite
        {
            get;
            set;
        }

        /// <summary>
        /// GetShipmentStatus reads this flag from the stored row rather than from an instance.
        /// </summary>
        public bool hasShipmentStatus
        {
            get;
            set;
        }

        public bool pbHazardousMaterials
        {
            get;
            set;
        }

        /// <summary>
        /// Raw text that pDictPremiumOrder parses; "#" separates entries and "|" splits each entry
        /// into number and text.
        /// </summary>
        public string psPremiumOrder
        {
            get;
            set;
        }
        public string psTimeSlot
        {
            get;
            set;
        }
        public string psPackageComment
        {
            get;
            set;
        }
        /// <summary>
        /// Set and saved through SetLastStatus; it is separate from peRecordState.
        /// </summary>
        public ERecordState peLastStatus
        {
            get;
            set;
        }

        public string psDamageImageGuid
        {
            get;
            set;
        }
        public bool pbSignatureBon
        {
            get;
            set;
        }
        public float pfAccuracy
        {
            get;
            set;
        }
        public int piProviderType
        {
            get;
            set;
        }
        public string psFreetext
        {
            get;
            set;
        }
        public bool pbFirstView
        {
            get;
            set;
        }
        public bool pbHidden
        {
            get;
            set;
        }
        /// <summary>
        /// Comma-separated local ids of COrderImage rows that pxlOrderImages parses, for example
        /// "4,9".
        /// </summary>
        public string psOrderImages
        {
            get;
            set;
        }
        /// <summary>
        /// Path of a paper signature photo. It is queued as a RecipientPicture image to-do and
        /// deleted from disk by DeleteOrderLinks.
        /// </summary>
        public string psSignaturePaperImage
        {
            get;
            set;
        }


        /// <summary>
        /// Computed from psTourStopOIds and marked Ignore, so SQLite-net stores no column for it.
        /// </summary>
        [Ignore]
        public List<int> pxlTourStops
        {
            get
            {
                List<int> liTourStopOIds = new List<int>();
                // Empty entries are skipped, so "3,,7," gives [3, 7]. A non-numeric entry throws
                // FormatException, and a null psTourStopOIds throws as well.
                foreach (string sTourStopOId in psTourStopOIds.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList<string>().ToList<string>())
                {
                    liTourStopOIds.Add(int.Parse(sTourStopOId));
                }
                return liTourStopOIds;
            }
        }

        /// <summary>
        /// Queued as a ShipmentImage to-do keyed by the order's server id when it is not empty.
        /// </summary>
        public string psShipmentStatusPicture
        {
            get;
            set;
        }

        public string psText2SpeechWavPath
        {
            get;
            set;
        }

        /// <summary>
        /// Demo orders never queue server messages. The status CreateMessage skips them, and
        /// FinishOrder sets their final state locally.
        /// </summary>
        public bool pbIsDemoData
        {
            get;
            set;
        }
        public string psShipmentSpecialPicture
        {
            get;
            set;
        }
        public List<COrderImage> pxlOrderImages
        {
            get
            {
                try
                {
                    // The field is reset before parsing, so after a failed parse it holds an empty
                    // list while the getter itself returns null.
                    m_xlOrderImages = new List<COrderImage>();
                    // A null psOrderImages or any entry that is not an integer, including the
                    // empty entry from an empty string or a trailing comma, throws; the catch then
                    // returns null. Callers therefore check for null.
                    List<string> sOrderImageIds = psOrderImages.Split(new char[] { ',' }).ToList<string>().ToList<string>();

                    var iOrderImageIds = new List<int>();
                    foreach (var sImageId in sOrderImageIds)
                    {
                        iOrderImageIds.Add(Int32.Parse(sImageId));
                    }

                    if (sOrderImageIds != null)
                    {


                        using (CSQL.LockDb())
                        {
                            // Only images that are listed in psOrderImages and also belong to this
                            // order are returned; ids that belong to other orders are ignored.
                            m_xlOrderImages = (from s in CSQL.pDBLocked.Table<COrderImage>()
                                               where iOrderImageIds.Contains(s.pi4OId) && s.pi4OrderId == this.pi4OId
                                               select s).ToList<COrderImage>();
                        }

                    }
                    return m_xlOrderImages;
                }
                catch (Exception e)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Initialized to NORMAL for new instances; when SQLite-net loads a row it assigns the
        /// stored value afterwards.
        /// </summary>
        public EOrderViewType peOrderViewType
        {
            get;
            set;
        } = EOrderViewType.NORMAL;
        /// <summary>
        /// A clone row has no addresses or instructions of its own; the getters use
        /// pi4MasterOrderId to reach the master's rows.
        /// </summary>
        public bool pbIsClone
        {
            get;
            set;
        }
        public int pi4MasterOrderId
        {
            get;
            set;
        }
        public bool pbChecked
        {
            get;
            set;
        }
        /// <summary>
        /// Comma-separated tour stop ids parsed by pxlTourStops; pi4TourStopOId below holds the
        /// single stop that pTourStop resolves.
        /// </summary>
        public string psTourStopOIds
        {
            get;
            set;
        }
        public int pi4TourStopOId
        {
            get;
            set;
        }
        public EModeOfTransportation peModeOfTransportation
        {
            get;
            set;
        }

        public ERecordStateUnloading peRecordStateUnloading
        {
            get;
            set;
        }

        /// <summary>
        /// Returns null when no row matches, for example a master order that has no clone.
        /// </summary>
        public COrder pTwinOrder
        {
            get
            {
                COrder order = null;
                using (CSQL.LockDb())
                {
                    // A clone finds its master by pi4MasterOrderId; a master finds the clone that
                    // points back to it.
                    if (pbIsClone)
                    {
                        order = (from o in CSQL.pDBLocked.Table<COrder>() where o.pi4OId == this.pi4MasterOrderId select o).FirstOrDefault();
                    }
                    else
                    {
                        order = (from o in CSQL.pDBLocked.Table<COrder>() where o.pi4MasterOrderId == this.pi4OId && o.pbIsClone == true select o).FirstOrDefault();
                    }
                }
                return order;
            }
        }

        /// <summary>
        /// Returns an empty list, not null, when no instruction matches, because ToList on an empty
        /// query gives an empty list.
        /// </summary>
        public List<CInstruction> pxlInstructions
        {
            get
            {
                using (CSQL.LockDb())
                {

                    // A clone shares its master's instructions.
                    if (pbIsClone)
                    {
                        m_Instructions = (from hi in CSQL.pDBLocked.Table<CInstruction>()
                                          where hi.pi4OrderOId == this.pi4MasterOrderId
                                          select hi).ToList();
                    }
                    else
                    {
                        m_Instructions = (from hi in CSQL.pDBLocked.Table<CInstruction>()
                                          where hi.pi4OrderOId == this.pi4OId
                                          select hi).ToList();
                    }

                }
                return m_Instructions;
            }
        }

        public Dictionary<int, string> pDictPremiumOrder
        {
            get
            {
                // A null psPremiumOrder makes Split throw before the dictionary is filled.
                Dictionary<int, string> pDictPremiumOrder = new Dictionary<int, string>();
                // "#" separates entries and "|" separates key from text. For example,
                // "5|Express#9" gives {5: "Express", 9: ""}. A repeated key makes Add throw, and a
                // key that is not numeric becomes 0 through ToInt(0).
                foreach (string premiumOrder in psPremiumOrder.Split(new string[] { "#" }, StringSplitOptions.RemoveEmptyEntries).ToList<string>().ToList())
                {
                    // Only a two-part entry keeps its text: "5|A|B" splits into three parts and
                    // stores "" for key 5. RemoveEmptyEntries turns "|X" into ["X"], so that
                    // entry's key comes from "X".ToInt(0).
                    List<string> pPremium = premiumOrder.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries).ToList<string>();
                    pDictPremiumOrder.Add(pPremium[0].ToInt(0), (pPremium.Count == 2) ? pPremium[1] : "");
                }
                m_PremiumOrder = pDictPremiumOrder;
                return m_PremiumOrder;
            }
        }

        /// <summary>
        /// No ORDER BY is applied. CreateScanMessage takes the last element of this list as the
        /// latest status, so it relies on the table's natural row order.
        /// </summary>
        public List<CStatus> pxlStatus
        {
            get
            {
                using (CSQL.LockDb())
                {
                    m_xlStatus = (from status in CSQL.pDBLocked.Table<CStatus>() where status.pi4OrderOId == this.pi4OId select status).ToList();
                    if (m_xlStatus == null)
                    {
                        m_xlStatus = new List<CStatus>();
                    }
                }
                return m_xlStatus;
            }
        }

        /// <summary>
        /// Same lookup as pxlStatus, but against the loading status table by pi4OrderOId.
        /// </summary>
        public List<CLoadingStatus> pxlLoadingStatus
        {
            get
            {
                using (CSQL.LockDb())
                {
                    m_xlLoadingStatus = (from status in CSQL.pDBLocked.Table<CLoadingStatus>() where status.pi4OrderOId == this.pi4OId select status).ToList();
                    if (m_xlLoadingStatus == null)
                    {
                        m_xlLoadingStatus = new List<CLoadingStatus>();
                    }
                }
                return m_xlLoadingStatus;
            }
        }

        /// <summary>
        /// Same lookup as pxlStatus, against the unloading status table.
        /// </summary>
        public List<CUnloadingStatus> pxlUnloadingStatus
        {
            get
            {
                using (CSQL.LockDb())
                {
                    m_xlUnloadingStatus = (from status in CSQL.pDBLocked.Table<CUnloadingStatus>() where status.pi4OrderOId == this.pi4OId select status).ToList();
                    if (m_xlUnloadingStatus == null)
                    {
                        m_xlUnloadingStatus = new List<CUnloadingStatus>();
                    }
                }
                return m_xlUnloadingStatus;
            }
        }

        /// <summary>
        /// This table is linked through pi4OrderId, while the status tables use pi4OrderOId.
        /// SendPackageMessage and SetDefaultOrder read it.
        /// </summary>
        public List<CPackageItem> pxlPackageItems
        {
            get
            {
                using (CSQL.LockDb())
                {
                    m_xlPackageItem = (from pitem in CSQL.pDBLocked.Table<CPackageItem>() where pitem.pi4OrderId == this.pi4OId select pitem).ToList();
                }
                return m_xlPackageItem;
            }
        }

        /// <summary>
        /// For example, positions with pi4PosNo 2 and 3 give 5, and an order without positions
        /// gives 0, which GetPositionCountString shows as the no-packages text.
        /// </summary>
        public int pi4PositionNumPuCount
        {
            get
            {
                int i4PositionCount = 0;
                List<CPosition> xlPositionList = null;
                using (CSQL.LockDb())
                {
                    xlPositionList = (from p in CSQL.pDBLocked.Table<CPosition>() where p.pi4OrderOId == this.pi4OId select p).ToList();
                }
                if (xlPositionList != null)
                {
                    foreach (CPosition position in xlPositionList)
                    {
                        // The planned pi4PosNo values are summed, so this ignores how many units
                        // were actually scanned.
                        i4PositionCount += position.pi4PosNo;
                    }
                }
                return i4PositionCount;
            }
        }
        /// <summary>
        /// Builds a new list on every read and stores it in m_xlPositionList as well, which
        /// SetDefaultOrder later walks.
        /// </summary>
        public List<CPosition> pxlPositions
        {
            get
            {
                m_xlPositionList = new List<CPosition>();

                List<CPosition> xlPositionList = null;
                using (CSQL.LockDb())
                {
                    xlPositionList = (from p in CSQL.pDBLocked.Table<CPosition>() where p.pi4OrderOId == this.pi4OId select p).ToList();
                }
                if (xlPositionList != null)
                {
                    foreach (CPosition position in xlPositionList)
                    {
                        m_xlPositionList.Add(position);
                    }
                }
                return m_xlPositionList;
            }
        }
        public int pi4PackageUnitCounts
        {
            get
            {
                int i4PackageUnitCounts = 0;
                foreach (CPosition position in pxlPositions)
                {
                    // Each position counts the larger of its planned count and its scanned unit
                    // count. For example, 3 planned with 2 units counts 3, and 1 planned with 4
                    // units counts 4.
                    if (position.pi4PosNo > position.pxlPackageUnits.Count)
                    {
                        i4PackageUnitCounts += position.pi4PosNo;
                    }
                    else
                    {
                        i4PackageUnitCounts += position.pxlPackageUnits.Count;
                    }
                }
                return i4PackageUnitCounts;
            }
        }
        /// <summary>
        /// Concatenates the package units of all positions in position order. It replaces
        /// m_xlPackageUnit each time, and SetDefaultOrder reads that field.
        /// </summary>
        public List<CPackageUnit> pxlPackageUnits
        {
            get
            {
                m_xlPackageUnit = new List<CPackageUnit>();
                foreach (CPosition pos in pxlPositions.ToList())
                {
                    m_xlPackageUnit.AddRange(pos.pxlPackageUnits.ToList<CPackageUnit>());
                }
                return m_xlPackageUnit;
            }
        }

        /// <summary>
        /// Not cached: each read runs a query, and it returns null when pi4TourStopOId matches no
        /// stop.
        /// </summary>
        [Ignore]
        public CTourStop pTourStop
        {
            get
            {
                CTourStop tourStop = null;
                using (CSQL.LockDb())
                {
                    tourStop = (from t in CSQL.pDBLocked.Table<CTourStop>() where t.pi4OId == this.pi4TourStopOId select t).FirstOrDefault();
                }
                return tourStop;
            }
        }

        [Ignore]
        public CTransportOrder pTransportOrder
        {
            get
            {
                // Cached after the first non-null lookup, so later changes to pi4OTransportOrderId
                // are not picked up.
                if (m_transportOrder == null)
                {
                    using (CSQL.LockDb())
                    {
                        m_transportOrder = (from t in CSQL.pDBLocked.Table<CTransportOrder>() where t.pi4OId == this.pi4OTransportOrderId select t).FirstOrDefault();
                    }
                }
                return m_transportOrder;
            }
        }

        /// <summary>
        /// Unlike pTransportOrder, this queries on every read and returns None when no transport
        /// order matches, so a missing row does not throw here.
        /// </summary>
        [Ignore]
        public CTransportOrder.ETransportOrderType pTransportOrderType
        {
            get
            {
                CTransportOrder transportOrder = null;
                using (CSQL.LockDb())
                {
                    transportOrder = (from t in CSQL.pDBLocked.Table<CTransportOrder>() where t.pi4OId == this.pi4OTransportOrderId select t).FirstOrDefault();
                }
                if (transportOrder != null)
                {
                    return transportOrder.peTransportOrderType;
                }
                return CTransportOrder.ETransportOrderType.None;
            }
        }

        [Ignore]
        public CAddress pRecipientAddress
        {
            get
            {
                // The address is cached after the first lookup; a null result is queried again on
                // the next access.
                if (m_RecipientAddress == null)
                {
                    using (CSQL.LockDb())
                    {
                        // A clone has no address rows of its own and reads them from its master
                        // order.
                        if (pbIsClone)
                        {
                            m_RecipientAddress = (from address in CSQL.pDBLocked.Table<CAddress>() where address.pi4OrderId == this.pi4MasterOrderId && (int)address.peAddressType == (int)CAddress.EType.Recipient select address).FirstOrDefault();
                        }
                        else
                        {
                            m_RecipientAddress = (from address in CSQL.pDBLocked.Table<CAddress>() where address.pi4OrderId == this.pi4OId && (int)address.peAddressType == (int)CAddress.EType.Recipient select address).FirstOrDefault();
                        }
                    }
                }
                return m_RecipientAddress;
            }
            // Writes go through SetAddress, which stores the row, links it to this order and
            // refreshes the cached field.
            set
            {
                SetAddress(value, CAddress.EType.Recipient);
            }
        }

        /// <summary>
        /// Records an accept-pickup status for the order, saves it together with the order, then
        /// queues a scan message or a status message depending on the driver settings. Without the
        /// SendAcceptPickupMsg key, no status row is written and only a generic order message is
        /// queued.
        /// </summary>
        private void SendAcceptPickupMessageToLANTEBEX(COrder order)
        {
            var settings = CDriver.GetCurrentDriver().pGeneralSettings;
            if (settings.pdxlMultiSetting.ContainsKey("SendAcceptPickupMsg"))
            {
                string statusCode = settings.pdxlMultiSetting.TryGetValue("SendAcceptPickupMsg");
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Create a accept pickup status for order"));
                // The device position may be null; coordinates are copied into the status only
                // when a position exists.
                PIGeoCoordinateData xPosition = PIDevice.GetLocation();
                CStatus Status = new CStatus();
                Status.pi4OrderOId = order.pi4OId;
                // The status is tied to the visited address, so GetVisitedAddress must resolve.
                // SetDefaultOrder later finds and deletes statuses by this address id.
                Status.pi4AddressOId = order.GetVisitedAddress().pi4OId;
                Status.pi4OIdTranspoDispoServer = order.pi4OIdTranspoDispoServer;
                Status.pi4OIdLANTEBEX = order.pi4OIdServer;
                // An empty setting value falls back to the built-in accept-pickup status code; a
                // present value is sent as the status code.
                Status.ps4StatusCode = string.IsNullOrEmpty(statusCode) ? CStatusCode.AcceptPickupStatus().ps4StatusCode : statusCode;
                Status.psComment = "";
                Status.pxtCreatedOn = DateTime.Now;
                // piSaveGeoCoords must be 1 for coordinates to be stored; otherwise the status
                // keeps its default coordinate values.
                if (xPosition != null && CConfig.pCurrent.piSaveGeoCoords == 1)
                {
                    Status.psCoordinateLatitude = xPosition.psLatitude;
                    Status.psCoordinateLongitude = xPosition.psLongitude;
                    Status.piProviderType = xPosition.piProviderType;
                    Status.pfAccuracy = xPosition.pfAccuracy;
                }
                // The status is inserted before any message is built, so it has its id and is
                // visible to queries such as pxlStatus, which CreateScanMessage reads.
                using (CSQL.LockDb())
                {
                    CSQL.pDBLocked.Insert(Status);
                    CSQL.pDBLocked.Update(order);
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB insert new accept pickup status"));
                }



                // With "SendAcceptPickupMsgScanXML" set to "1", a full scan message replaces the
                // plain status message.
                if (settings.pdxlMultiSetting.ContainsKey("SendAcceptPickupMsgScanXML") && settings.pdxlMultiSetting.TryGetValue("SendAcceptPickupMsgScanXML") == "1")
                {
                    CreateScanMessage(order);
                }
                else
                {
                    CreateMessage(Status, EMasterDataType.StatusCodeOrder, false);
                }
            }
            else
            {
                // Without the setting, a generic order message is queued instead; message type 1
                // is used for accept, and 2 is used in the not-accept branch.
                CreateMessage(new List<COrder> { this }, 1, "");
            }

        }
        /// <summary>
        /// Builds one Message element for a status and queues it as a StatusMessage to-do that
        /// carries the status code, extra text, coordinates and the status's LANTEBEX id.
        /// </summary>
        internal static void CreateMessage(CStatus Status, EMasterDataType type, bool isCustomerMessage)
        {
            // Demo orders and statuses without an order never produce a server message.
            if (Status.pOrder != null && !Status.pOrder.pbIsDemoData)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Create status message"));

                // The message is built only when the status's address resolves to an order;
                // otherwise nothing is queued and nothing is logged.
                if (Status.pAddress != null && Status.pAddress.pOrder != null)
                {
                    XmlDocument messages = new XmlDocument();
                    messages.LoadXml("<Messages></Messages>");
                    XmlNode messagesNode = messages.SelectSingleNode("Messages");

                    XmlNode messageNode = messages.CreateElement("Message");

                    // MDType holds the enum member name, for example "StatusCodeOrder".
                    if (type == EMasterDataType.StatusCodeOrder || type == EMasterDataType.StatusCodeCustomerMessage)
                    {
                        XmlAttribute typeAttribute = messages.CreateAttribute("MDType");
                        typeAttribute.Value = type.ToString();
                        messageNode.Attributes.Append(typeAttribute);
                    }

                    messageNode.AddValue("FinishOrderDate", FormatAsTNDate(DateTime.Now));
                    messageNode.AddValue("MsgType", "0");
                    messageNode.AddValue("TNSender", "");
                    messageNode.AddValue("CreationDate", FormatAsTNDate(DateTime.Now));

                    // Coordinates come from the status, not from the device, so a status saved
                    // without a position sends its default values.
                    if (CConfig.pCurrent.piSaveGeoCoords == 1)
                    {
                        messageNode.AddValue("Latitude", Status.psCoordinateLatitude.ToString());
                        messageNode.AddValue("Longitude", Status.psCoordinateLongitude.ToString());
                    }

                    // A failed lookup in the status-code tables, or any later failure, is caught
                    // and logged, and then no to-do is inserted.
                    try
                    {
                        string sMsgText = "";
                        // Customer messages take their text from the customer code table; all
                        // others use the shipment code table.
                        if (isCustomerMessage)
                        {
                            sMsgText = CStatusCode.pDicCustomerStatusCodes[Status.ps4StatusCode].psDescription;
                        }
                        else
                        {
                            sMsgText = CStatusCode.pdicShipmentAllStatusCodes[Status.ps4StatusCode].psDescription;
                        }

                        if (!string.IsNullOrEmpty(Status.psComment))
                        {
                            // The status comment is appended on a new line after the code
                            // description.
                            sMsgText = sMsgText + "\n" + Status.psComment;
                        }
                        messageNode.AddValue("MsgText", sMsgText);

                        XmlNode no = messages.CreateElement("Shipment");
                        messageNode.AppendChild(no);
                        no.AddValue("OIdSender", Status.pi4OIdTranspoDispoServer.ToString());
                        // The message is attached to the root only inside the try, after its
                        // Shipment child, so a failure leaves nothing half-built in the queue.
                        messagesNode.AppendChild(messageNode);

                        // psAdditionalInfo holds the Messages element's outer XML, which carries
                        // no XML declaration and no indentation.
                        CToDo xToDo = new CToDo()
                        {
                            pi4Type = EXPORT_XML,
                            psAdditionalInfo = messagesNode.OuterXml,
                            psStatusCode = Status.ps4StatusCode,
                            psExtraValue = Status.psMsgTextExtra,
                            psCoordinateLatitude = Status.psCoordinateLatitude,
                            psCoordinateLongitude = Status.psCoordinateLongitude,
                            piProviderType = Status.piProviderType,
                            pfAccuracy = Status.pfAccuracy,
                            psLANTEBEXIds = Status.pi4OIdLANTEBEX.ToString(),
                            eMessageType = CToDo.EMessageType.StatusMessage,
                            pi4Status = 1
                        };
                        using (CSQL.LockDb())
                        {
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert new todo"));
                            CSQL.pDBLocked.Insert(xToDo);
                        }

                    }
                    catch (Exception e)
                    {
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Status message cannot created."));
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, e.StackTrace));
                    }
                }
            }
        }

        /// <summary>
        /// Removes a rejected order's transport order from the device. Each shipment's files and
        /// child rows go through DeleteOrderLinks, then the shipment row is deleted, and the
        /// transport order goes last once it is empty.
        /// </summary>
        private void DeleteNotAcceptOrders(COrder actuellOrder)
        {
            // pTransportOrder must resolve; with no transport order the loop below fails on
            // pxlShipments.
            CTransportOrder transportOrder = actuellOrder.pTransportOrder;
            using (CSQL.LockDb())
            {
                // Every shipment of the transport order is deleted, not just actuellOrder; the log
                // line prints the id of actuellOrder each time.
                foreach (COrder shipment in transportOrder.pxlShipments)
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Delete order with oid " + actuellOrder.pi4OIdServer.ToString()));
                    shipment.DeleteOrderLinks();
                    CSQL.pDBLocked.Delete(shipment);
                }
            }
            // pxlShipments is queried again after the deletes, so the transport order is removed
            // only when no shipment rows remain for it.
            if (transportOrder.pxlShipments.Count == 0)
            {
                using (CSQL.LockDb())
                {
                    transportOrder.DeleteLinks();
                    CSQL.pDBLocked.Delete(transportOrder);
                }
            }
        }

        /// <summary>
        /// Same flow as the accept path, with the NotAcceptPickupStatus fallback code and an extra
        /// setting that also deletes the rejected orders after the message is queued.
        /// </summary>
        private void SendNotAcceptPickupMessageToLANTEBEX(COrder order)
        {
            CMTGeneralSettings settings = CDriver.GetCurrentDriver().pGeneralSettings;
            if (settings.pdxlMultiSetting.ContainsKey("SendNotAcceptPickupMsg"))
            {
                string statusCode = settings.pdxlMultiSetting.TryGetValue("SendNotAcceptPickupMsg");
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Create a accept pickup status for order"));
                PIGeoCoordinateData xPosition = PIDevice.GetLocation();
                CStatus Status = new CStatus();
                Status.pi4AddressOId = order.GetVisitedAddress().pi4OId;
                Status.pi4OrderOId = order.pi4OId;
                Status.pi4OIdTranspoDispoServer = order.pi4OIdTranspoDispoServer;
                Status.pi4OIdLANTEBEX = order.pi4OIdServer;
                // An empty setting value falls back to the built-in not-accept pickup status code.
                Status.ps4StatusCode = string.IsNullOrEmpty(statusCode) ? CStatusCode.NotAcceptPickupStatus().ps4StatusCode : statusCode;
                Status.psComment = "";
                Status.pxtCreatedOn = DateTime.Now;
                if (xPosition != null && CConfig.pCurrent.piSaveGeoCoords == 1)
                {
                    Status.psCoordinateLatitude = xPosition.psLatitude;
                    Status.psCoordinateLongitude = xPosition.psLongitude;
                    Status.piProviderType = xPosition.piProviderType;
                    Status.pfAccuracy = xPosition.pfAccuracy;
                }
                using (CSQL.LockDb())
                {
                    CSQL.pDBLocked.Insert(Status);
                    CSQL.pDBLocked.Update(order);
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB insert new accept pickup status"));
                }

                // The scan-XML choice reads the same SendAcceptPickupMsgScanXML key as the accept
                // path, so one setting controls both.
                if (settings.pdxlMultiSetting.ContainsKey("SendAcceptPickupMsgScanXML") && settings.pdxlMultiSetting.TryGetValue("SendAcceptPickupMsgScanXML") == "1")
                {
                    CreateScanMessage(order);
                }
                else if (settings.pdxlMultiSetting.ContainsKey("DeleteNotAcceptPickupMsg") && settings.pdxlMultiSetting.TryGetValue("DeleteNotAcceptPickupMsg") == "1")
                {
                    CreateMessage(Status, EMasterDataType.StatusCodeOrder, false);
                    DeleteNotAcceptOrders(order);
                }
                else
                {
                    CreateMessage(Status, EMasterDataType.StatusCodeOrder, false);
                }
            }
            else
            {
                // Message type 2 marks the not-accept case for the generic order message.
                CreateMessage(new List<COrder> { this }, 2, "");
            }
        }

        /// <summary>
        /// Same lookup and caching as pRecipientAddress, for the Sender address type.
        /// </summary>
        [Ignore]
        public CAddress pSenderAddress
        {
            get
            {
                if (m_SenderAddress == null)
                {
                    using (CSQL.LockDb())
                    {
                        if (pbIsClone)
                        {
                            m_SenderAddress = (from address in CSQL.pDBLocked.Table<CAddress>() where address.pi4OrderId == this.pi4MasterOrderId && (int)address.peAddressType == (int)CAddress.EType.Sender select address).FirstOrDefault();
                        }
                        else
                        {
                            m_SenderAddress = (from address in CSQL.pDBLocked.Table<CAddress>() where address.pi4OrderId == this.pi4OId && (int)address.peAddressType == (int)CAddress.EType.Sender select address).FirstOrDefault();
                        }


                    }
                }
                return m_SenderAddress;
            }
            set
            {
                SetAddress(value, CAddress.EType.Sender);
            }
        }
        /// <summary>
        /// Same lookup and caching as pRecipientAddress, for the Shipper address type.
        /// </summary>
        [Ignore]
        public CAddress pShipperAddress
        {
            get
            {
                if (m_ShipperAddress == null)
                {
                    using (CSQL.LockDb())
                    {

                        if (pbIsClone)
                        {
                            m_ShipperAddress = (from address in CSQL.pDBLocked.Table<CAddress>() where address.pi4OrderId == this.pi4MasterOrderId && (int)address.peAddressType == (int)CAddress.EType.Shipper select address).FirstOrDefault();
                        }
                        else
                        {
                            m_ShipperAddress = (from address in CSQL.pDBLocked.Table<CAddress>() where address.pi4OrderId == this.pi4OId && (int)address.peAddressType == (int)CAddress.EType.Shipper select address).FirstOrDefault();
                        }
                    }
                }
                return m_ShipperAddress;
            }
            set
            {
                SetAddress(value, CAddress.EType.Shipper);
            }
        }
        /// <summary>
        /// Same lookup and caching as pRecipientAddress, for the Consignor address type.
        /// </summary>
        [Ignore]
        public CAddress pConsignorAddress
        {
            get
            {
                if (m_ConsignorAddress == null)
                {
                    using (CSQL.LockDb())
                    {
                        if (pbIsClone)
                        {
                            m_ConsignorAddress = (from address in CSQL.pDBLocked.Table<CAddress>() where address.pi4OrderId == this.pi4MasterOrderId && (int)address.peAddressType == (int)CAddress.EType.Consignor select address).FirstOrDefault();
                        }
                        else
                        {
                            m_ConsignorAddress = (from address in CSQL.pDBLocked.Table<CAddress>() where address.pi4OrderId == this.pi4OId && (int)address.peAddressType == (int)CAddress.EType.Consignor select address).FirstOrDefault();
                        }
                    }
                }
                return m_ConsignorAddress;
            }
            set
            {
                SetAddress(value, CAddress.EType.Consignor);
            }
        }
        /// <summary>
        /// Same lookup and caching as pRecipientAddress, for the Consignee address type.
        /// </summary>
        [Ignore]
        public CAddress pConsigneeAddress
        {
            get
            {
                if (m_ConsigneeAddress == null)
                {
                    using (CSQL.LockDb())
                    {
                        if (pbIsClone)
                        {
                            m_ConsigneeAddress = (from address in CSQL.pDBLocked.Table<CAddress>() where address.pi4OrderId == this.pi4MasterOrderId && (int)address.peAddressType == (int)CAddress.EType.Consignee select address).FirstOrDefault();
                        }
                        else
                        {
                            m_ConsigneeAddress = (from address in CSQL.pDBLocked.Table<CAddress>() where address.pi4OrderId == this.pi4OId && (int)address.peAddressType == (int)CAddress.EType.Consignee select address).FirstOrDefault();
                        }
                    }
                }
                return m_ConsigneeAddress;
            }
            set
            {
                SetAddress(value, CAddress.EType.Consignee);
            }
        }

        /// <summary>
        /// Orders that are not shipments get an empty list.
        /// </summary>
        public List<CSigner> pxlSignersForAddress
        {
            get
            {
                m_xlSigners = new List<CSigner>();
                // Throws when the order has no recipient address.
                string receipName = this.pRecipientAddress.psName1;
                if (this.peOrderType == EOrderType.Shipment)
                {
                    using (CSQL.LockDb())
                    {
                        // All signer rows are loaded and filtered in memory. The name test uses
                        // string.Equals, which is ordinal and case-sensitive, so "Smith" and
                        // "SMITH" do not match.
                        var xlSignerAll = CSQL.pDBLocked.Table<CSigner>().ToList();
                        foreach (CSigner signer in xlSignerAll)
                        {
                            // Signers whose address name matches the recipient's name, with one
                            // entry per signer name; the first match wins.
                            if (signer.psAdrName.Equals(receipName) && !m_xlSigners.Any(s => s.SignerName == signer.SignerName))
                            {
                                m_xlSigners.Add(signer);
                            }
                        }
                    }
                }
                return m_xlSigners;
            }
        }




        /// <summary>
        /// Links NewAddress to this order under the given type and writes it with Insert or Update.
        /// The current address is read through its getter, which takes LockDb on its own, before
        /// this method's lock block is entered.
        /// </summary>
        private void SetAddress(CAddress NewAddress, CAddress.EType eAddressType)
        {
            // For any address type other than Consignee, the "already set" check compares against
            // the consignor address, so setting a Recipient, Sender or Shipper address always
            // writes unless its id matches the consignor's.
            CAddress address = (eAddressType == CAddress.EType.Consignee) ? this.pConsigneeAddress : this.pConsignorAddress;
            using (CSQL.LockDb())
            {
                // Passing the address whose id equals the compared one writes nothing and leaves
                // the cache unchanged. A null NewAddress throws on its pi4OId.
                if (address == null || address.pi4OId != NewAddress.pi4OId)
                {
                    // An unsaved order has pi4OId 0, so it is inserted first to get its
                    // autoincrement id; the address below stores that id in pi4OrderId, and
                    // without this step the address would point at order 0.
                    if (pi4OId == 0)
                    {
                        CSQL.pDBLocked.Insert(this);
                    }
                    // The cached field is replaced as well, so the getters return the new address
                    // without querying the database again.
                    switch (eAddressType)
                    {
                        case CAddress.EType.Recipient:
                            m_RecipientAddress = NewAddress;
                            break;
                        case CAddress.EType.Sender:
                            m_SenderAddress = NewAddress;
                            break;
                        case CAddress.EType.Shipper:
                            m_ShipperAddress = NewAddress;
                            break;
                        case CAddress.EType.Consignor:
                            m_ConsignorAddress = NewAddress;
                            break;
                        case CAddress.EType.Consignee:
                            m_ConsigneeAddress = NewAddress;
                            break;
                    }
                    NewAddress.peAddressType = eAddressType;
                    NewAddress.pi4OrderId = pi4OId;
                    // Address id 0 means a new row, so it is inserted; any other id updates the
                    // existing row in place.
                    if (NewAddress.pi4OId == 0)
                    {
                        CSQL.pDBLocked.Insert(NewAddress);
                    }
                    else
                    {
                        CSQL.pDBLocked.Update(NewAddress);
                    }
                }
            }
        }

        /// <summary>
        /// Parameterless constructor, which SQLite-net needs to create instances when it reads
        /// rows.
        /// </summary>
        public COrder()
        {
        }
        /// <summary>
        /// Looks up a localized UI string by key, creating a new resource helper on every call.
        /// </summary>
        public string GetRes(string res)
        {
            GUILayer.PIResourceStrings resStr = new PIResourceStrings();
            return resStr.GetStringResource(res);
        }
        #region Properties
        /// <summary>
        /// Builds the HTML-like summary for order lists. Pickup-sheet mode shows the visited
        /// address, weight and load date; other modes add the position count, COD, descriptions and
        /// the counterpart address.
        /// </summary>
        public string GetShortInfoString()
        {
            string sReturn = "";
            if (CConfig.pCurrent.peAppMode == CConfig.EApplicationMode.PickupSheet)
            {
                string lDate = "";
                // DateTime's default value is used as "no load date", so any date more than ten
                // years back is not shown.
                if (pxtLoadDate > DateTime.Now.AddYears(-10))
                {
                    // The slash in this pattern is the culture's date separator, so cultures with
                    // a different separator print dots or dashes instead of slashes. This part
                    // uses "\n\n" breaks, not "<br />".
                    lDate = "\n\n" + GetRes("OrderDetail_LoadingDate") + ": " + pxtLoadDate.ToString("MM/dd/yyyy");
                }
                sReturn += GetHTMLAddressString();
                sReturn += ", " + GetRes("OrderDetail_Weight") + " " + pr4GrossWeight.ToString("0.##") + " " + GetRes("OrderDetail_WeightMeasure") + lDate;
            }
            else
            {
                sReturn += GetHTMLAddressString();
                // The position count text comes from GetPositionCountString, which queries the
                // positions again.
                sReturn += "<br />" + GetRes("OrderDetail_Weight") + " " + pr4GrossWeight.ToString("0.##") + " " + GetRes("OrderDetail_WeightMeasure") + ", " + GetPositionCountString();

                if (pr4COD > 0)
                {
                    // "0.00" always shows two decimals, so 5 prints as "5.00".
                    sReturn += "<br />" + GetRes("OrderDetail_COD") + ": " + pr4COD.ToString("0.00") + " " + GetRes("OrderDetail_CurrencyFormat");
                }

                string sDescription = "";
                // With psDescription1 null nothing is shown even if psDescription2 is set, but the
                // "<br />" before the description is still added.
                if (psDescription1 != null)
                {
                    if (psDescription2 != null)
                    {
                        sDescription = psDescription1 + ", " + psDescription2;
                    }
                    else
                    {
                        sDescription = psDescription1;
                    }
                }
                sReturn += "<br />" + sDescription;

                // Pickup orders show the recipient block and shipments the sender block; the other
                // order types add nothing.
                if (peOrderType == EOrderType.Pickup)
                {
                    // DirectLoad transport orders show the recipient block without its heading.
                    if (this.pTransportOrderType == CTransportOrder.ETransportOrderType.DirectLoad)
                    {
                        sReturn += "<br /><br />" + GetHTMLConsigneeAddressString();
                    }
                    else
                    {
                        sReturn += "<br /><b>" + GetRes("OrderDetail_Recipient") + "</b><br />" + GetHTMLConsigneeAddressString();
                    }

                }
                else if (peOrderType == EOrderType.Shipment)
                {
                    sReturn += "<br /><b>" + GetRes("TNSender") + "</b><br />" + GetHTMLConsignorAddressString();
                }
            }

            return sReturn;
        }

        /// <summary>
        /// Reference header, visited address, weight and position count, then the recipient block
        /// under an empty bold heading.
        /// </summary>
        public string GetShortStringForDirectLoad()
        {
            string sReturn = "";
            sReturn = "<b>" + GetRes("OrderDetail_ShipmentNr") + " " + psReference + "</b><br />";
            sReturn += GetHTMLAddressString();
            sReturn += "<br />" + GetRes("OrderDetail_Weight") + " " + pr4GrossWeight.ToString("0.##") + " " + GetRes("OrderDetail_WeightMeasure") + ", " + GetPositionCountString();
            sReturn += "<br /><b></b><br />" + GetHTMLConsigneeAddressString();
            return sReturn;
        }

        /// <summary>
        /// Shorter variant for the signature screen that shows only the visited address's name.
        /// </summary>
        public string GetShortStringForSignatur()
        {
            string sReturn = "";
            sReturn = "<b>" + GetRes("OrderDetail_ShipmentNr") + " " + psReference + "</b><br />";
            sReturn += GetShortHTMLAddressString();
            sReturn += "<br />" + GetRes("OrderDetail_Weight") + " " + pr4GrossWeight.ToString("0.##") + " " + GetRes("OrderDetail_WeightMeasure") + ", " + GetPositionCountString();

            return sReturn;
        }


        /// <summary>
        /// Bold name of the visited address, or the no-address resource text when there is none.
        /// </summary>
        private string GetShortHTMLAddressString()
        {
            string sReturn;
            CAddress AddressToDisplay = GetVisitedAddress();
            if (AddressToDisplay != null)
            {
                sReturn = "<b>" + AddressToDisplay.psName1 + "</b>";
            }
            else
            {
                sReturn = GetRes("OrderDetail_NoAddress");
            }
            return sReturn;
        }

        /// <summary>
        /// Same text as GetInfoString, but without the pickup or shipment counterpart address
        /// block.
        /// </summary>
        public string GetInfoUnloadingString()
        {
            string sReturn = "";
            // In the demo-customer mode checked here the reference is shown without the
            // shipment-number label.
            if (CConfig.pCurrent.peDemoCustomerMode == CConfig.EDemoCustomer.PACT)
            {
                sReturn = "<b>" + psReference + "</b><br />";
            }
            else
            {
                sReturn = "<b>" + GetRes("OrderDetail_ShipmentNr") + " " + psReference + "</b><br />";
            }
            if (CConfig.pCurrent.peAppMode == CConfig.EApplicationMode.PickupSheet)
            {
                string lDate = "";
                if (pxtLoadDate > DateTime.Now.AddYears(-10))
                {
                    lDate = "\n\n" + GetRes("OrderDetail_LoadingDate") + ": " + pxtLoadDate.ToString("MM/dd/yyyy");
                }
                sReturn += GetHTMLAddressString();
                sReturn += ", " + GetRes("OrderDetail_Weight") + " " + pr4GrossWeight.ToString("0.##") + " " + GetRes("OrderDetail_WeightMeasure") + lDate;
            }
            else
            {
                sReturn += GetHTMLAddressString();
                sReturn += "<br />" + GetRes("OrderDetail_Weight") + " " + pr4GrossWeight.ToString("0.##") + " " + GetRes("OrderDetail_WeightMeasure") + ", " + GetPositionCountString();

                if (pr4COD > 0)
                {
                    sReturn += "<br />" + GetRes("OrderDetail_COD") + ": " + pr4COD.ToString("0.00") + " " + GetRes("OrderDetail_CurrencyFormat");
                }

                string sDescription = "";
                if (psDescription1 != null)
                {
                    if (psDescription2 != null)
                    {
                        sDescription = psDescription1 + ", " + psDescription2;
                    }
                    else
                    {
                        sDescription = psDescription1;
                    }
                }
                sReturn += "<br />" + sDescription;

            }

            return sReturn;
        }

        /// <summary>
        /// Same content as GetShortInfoString with a bold reference line in front; the DirectLoad
        /// branch writes an empty bold heading before the recipient block.
        /// </summary>
        public string GetInfoString()
        {
            string sReturn = "";
            if (CConfig.pCurrent.peDemoCustomerMode == CConfig.EDemoCustomer.PACT)
            {
                sReturn = "<b>" + psReference + "</b><br />";
            }
            else
            {
                sReturn = "<b>" + GetRes("OrderDetail_ShipmentNr") + " " + psReference + "</b><br />";
            }
            if (CConfig.pCurrent.peAppMode == CConfig.EApplicationMode.PickupSheet)
            {
                string lDate = "";
                if (pxtLoadDate > DateTime.Now.AddYears(-10))
                {
                    lDate = "\n\n" + GetRes("OrderDetail_LoadingDate") + ": " + pxtLoadDate.ToString("MM/dd/yyyy");
                }
                sReturn += GetHTMLAddressString();
                sReturn += ", " + GetRes("OrderDetail_Weight") + " " + pr4GrossWeight.ToString("0.##") + " " + GetRes("OrderDetail_WeightMeasure") + lDate;
            }
            else
            {
                sReturn += GetHTMLAddressString();
                sReturn += "<br />" + GetRes("OrderDetail_Weight") + " " + pr4GrossWeight.ToString("0.##") + " " + GetRes("OrderDetail_WeightMeasure") + ", " + GetPositionCountString();

                if (pr4COD > 0)
                {
                    sReturn += "<br />" + GetRes("OrderDetail_COD") + ": " + pr4COD.ToString("0.00") + " " + GetRes("OrderDetail_CurrencyFormat");
                }

                string sDescription = "";
                if (psDescription1 != null)
                {
                    if (psDescription2 != null)
                    {
                        sDescription = psDescription1 + ", " + psDescription2;
                    }
                    else
                    {
                        sDescription = psDescription1;
                    }
                }
                sReturn += "<br />" + sDescription;

                if (peOrderType == EOrderType.Pickup)
                {
                    if (this.pTransportOrderType == CTransportOrder.ETransportOrderType.DirectLoad)
                    {
                        sReturn += "<br /><b></b><br />" + GetHTMLConsigneeAddressString();
                    }
                    else
                    {
                        sReturn += "<br /><b>" + GetRes("OrderDetail_Recipient") + "</b><br />" + GetHTMLConsigneeAddressString();
                    }

                }
                else if (peOrderType == EOrderType.Shipment)
                {
                    sReturn += "<br /><b>" + GetRes("TNSender") + "</b><br />" + GetHTMLConsignorAddressString();
                }
            }

            return sReturn;
        }


        /// <summary>
        /// Formats pRecipientAddress as bold name and street. Zip and city follow on their own line
        /// only when the city is not blank or whitespace.
        /// </summary>
        public string GetHTMLConsigneeAddressString()
        {
            string sReturn;
            CAddress AddressToDisplay = this.pRecipientAddress;
            if (AddressToDisplay != null)
            {
                sReturn = "<b>" + AddressToDisplay.psName1 + "</b><br />" + AddressToDisplay.psStreet1;
                if (!string.IsNullOrWhiteSpace(AddressToDisplay.psCity))
                {
                    sReturn += "<br />" + AddressToDisplay.psZip + " " + AddressToDisplay.psCity;
                }
            }
            else
            {
                sReturn = GetRes("OrderDetail_NoAddress");
            }
            return sReturn;
        }

        /// <summary>
        /// Same layout as GetHTMLConsigneeAddressString, built from pSenderAddress.
        /// </summary>
        public string GetHTMLConsignorAddressString()
        {
            string sReturn;
            CAddress AddressToDisplay = this.pSenderAddress;
            if (AddressToDisplay != null)
            {
                sReturn = "<b>" + AddressToDisplay.psName1 + "</b><br />" + AddressToDisplay.psStreet1;
                if (!string.IsNullOrWhiteSpace(AddressToDisplay.psCity))
                {
                    sReturn += "<br />" + AddressToDisplay.psZip + " " + AddressToDisplay.psCity;
                }
            }
            else
            {
                sReturn = GetRes("OrderDetail_NoAddress");
            }
            return sReturn;
        }

        /// <summary>
        /// Formats the visited address on two lines, with zip and city appended after a comma on
        /// the street line.
        /// </summary>
        public string GetHTMLAddressString()
        {
            string sReturn;
            CAddress AddressToDisplay = GetVisitedAddress();
            if (AddressToDisplay != null)
            {
                sReturn = "<b>" + AddressToDisplay.psName1 + "</b><br />" + AddressToDisplay.psStreet1;
                if (!string.IsNullOrWhiteSpace(AddressToDisplay.psCity))
                {
                    // The country is appended only when a contact name is set.
                    if (String.IsNullOrEmpty(AddressToDisplay.psContact))
                        sReturn += ", " + AddressToDisplay.psZip + " " + AddressToDisplay.psCity;
                    else
                        sReturn += ", " + AddressToDisplay.psZip + " " + AddressToDisplay.psCity + ", " + AddressToDisplay.psCountry;
                }
            }
            else
            {
                sReturn = GetRes("OrderDetail_NoAddress");
            }
            return sReturn;
        }

        /// <summary>
        /// Reads hasShipmentStatus from the stored row with the given id, not from this instance,
        /// so unsaved changes on any in-memory object are not seen.
        /// </summary>
        public bool GetShipmentStatus(int pi4OId)
        {
            using (CSQL.LockDb())
            {
                // The lambda uses the parameter pi4OId, which hides the property of the same name,
                // so the query uses the argument and not this order's own id.
                var order = CSQL.pDBLocked.Table<COrder>().Where(o => o.pi4OId == pi4OId).FirstOrDefault();
                // Throws when no order has that id.
                return order.hasShipmentStatus;
            }

        }

        /// <summary>
        /// Plain-text variant of the visited address, with name, street and zip/city on separate
        /// lines.
        /// </summary>
        public string GetShortAddressString()
        {
            string sReturn;
            CAddress AddressToDisplay = GetVisitedAddress();
            if (AddressToDisplay != null)
            {
                sReturn = AddressToDisplay.psName1 + "\n" + AddressToDisplay.psStreet1;
                if (!string.IsNullOrWhiteSpace(AddressToDisplay.psCity))
                {
                    sReturn += "\n" + AddressToDisplay.psZip + " " + AddressToDisplay.psCity;
                }
            }
            else
            {
                sReturn = GetRes("OrderDetail_NoAddress");
            }
            return sReturn;
        }

        /// <summary>
        /// Single-line plain-text variant of the visited address, joined with commas.
        /// </summary>
        public string GetAddressString()
        {
            string sReturn;
            CAddress AddressToDisplay = GetVisitedAddress();
            if (AddressToDisplay != null)
            {
                sReturn = AddressToDisplay.psName1 + ", " + AddressToDisplay.psStreet1;
                if (!string.IsNullOrWhiteSpace(AddressToDisplay.psCity))
                {
                    sReturn += ", " + AddressToDisplay.psZip + " " + AddressToDisplay.psCity;
                }
            }
            else
            {
                sReturn = GetRes("OrderDetail_NoAddress");
            }
            return sReturn;
        }

        /// <summary>
        /// Picks which stored address is the one the driver visits. For example, a non-shipment
        /// order on a Z rollcard returns pShipperAddress with mode L and pConsigneeAddress with
        /// mode V. A shipment returns pConsignorAddress under V, Z and D, and pSenderAddress
        /// otherwise.
        /// </summary>
        public CAddress GetVisitedAddress()
        {
            // pTourStop queries the database on every access, so this method can run several
            // queries.
            if (pTourStop != null)
            {
                // The tour stop's pTransportOrder has to resolve here, since its rollcard type is
                // read without a null check.
                if (pTourStop.pTransportOrder.peRollcardType == CTransportOrder.ERollcardType.V)
                {
                    if ((int)peModeOfTransportation == (int)EModeOfTransportation.L)
                    {
                        // The rollcard type of the tour stop's transport order and the mode of
                        // transportation choose which stored address is the visited one. Shipments
                        // use the consignor address under V, Z and D rollcards, and the sender
                        // address under any other rollcard or when there is no tour stop.
                        return (peOrderType != EOrderType.Shipment) ? pShipperAddress : pConsignorAddress;
                    }
                    else
                    {
                        return (peOrderType != EOrderType.Shipment) ? pConsigneeAddress : pConsignorAddress;
                    }
                }
                else if (pTourStop.pTransportOrder.peRollcardType == CTransportOrder.ERollcardType.Z)
                {
                    if ((int)peModeOfTransportation == (int)EModeOfTransportation.L)
                    {
                        return (peOrderType != EOrderType.Shipment) ? pShipperAddress : pConsignorAddress;
                    }
                    else
                    {
                        return (peOrderType != EOrderType.Shipment) ? pConsigneeAddress : pConsignorAddress;
                    }
                }
                else if (pTourStop.pTransportOrder.peRollcardType == CTransportOrder.ERollcardType.D)
                {
                    return (peOrderType != EOrderType.Shipment) ? pConsigneeAddress : pConsignorAddress;
                }
                else
                {
                    // Any other rollcard type uses recipient or sender, the same as the case with
                    // no tour stop.
                    return (peOrderType != EOrderType.Shipment) ? pRecipientAddress : pSenderAddress;
                }
            }
            else
            {
                return (peOrderType != EOrderType.Shipment) ? pRecipientAddress : pSenderAddress;
            }
        }

        /// <summary>
        /// pi4PositionNumPuCount is read up to four times, and each read queries the positions
        /// again. For example, a sum of 3 gives "3 " followed by the plural resource text.
        /// </summary>
        public string GetPositionCountString()
        {
            string sReturn = "";
            // Chooses singular, none or plural text; a negative sum matches no branch and gives an
            // empty string.
            if (pi4PositionNumPuCount == 1)
            {
                sReturn = GetRes("OrderDetail_Package");
            }
            else if (pi4PositionNumPuCount == 0)
            {
                sReturn = GetRes("OrderDetail_NoPackages");
            }
            else if (pi4PositionNumPuCount > 1)
            {
                sReturn = pi4PositionNumPuCount.ToString() + " " + GetRes("OrderDetail_MorePackages");
            }
            return sReturn;
        }

        /// <summary>
        /// Any text that matches no case, including null, maps to New; several states such as
        /// LoadingFinish have no text here.
        /// </summary>
        public static ERecordState ConvertStringToEOrderType(string m_sType)
        {
            // Matching is exact and case-sensitive, so "accept" maps to New.
            switch (m_sType)
            {
                case "New":
                    return ERecordState.New;
                case "Accept":
                    return ERecordState.Accept;
                case "Work":
                    return ERecordState.Work;
                case "Cancel":
                    return ERecordState.Cancel;
                case "Done":
                    return ERecordState.Done;
                case "Sent":
                    return ERecordState.Sent;
                case "Sleep":
                    return ERecordState.Sleep;
                default:
                    return ERecordState.New;
            }
        }

        /// <summary>
        /// Only the cache fields are cleared, and most getters query again anyway.
        /// </summary>
        public void Refresh()
        {
            // After these fields are cleared, a following SetDefaultOrder skips these lists unless
            // a getter fills them again.
            m_xlPackageUnit = null;
            m_xlPositionList = null;
            m_xlStatus = null;
        }

        /// <summary>
        /// Cancel is saved before the pickup message is created, so the message code reads the
        /// saved state.
        /// </summary>
        public void Cancel(string reason)
        {
            this.peRecordState = ERecordState.Cancel;
            using (CSQL.LockDb())
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Update order"));
                CSQL.pDBLocked.Update(this);
            }
            // Only pickups send a server message; other order types only change state.
            if (this.peOrderType == EOrderType.Pickup)
            {
                SendNotAcceptPickupMessageToLANTEBEX(this);
            }
        }

        /// <summary>
        /// Accept is saved first, and only pickups notify the server.
        /// </summary>
        public void Accept()
        {
            this.peRecordState = COrder.ERecordState.Accept;
            using (CSQL.LockDb())
            {
                CSQL.pDBLocked.Update(this);
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Update order"));
            }
            if (this.peOrderType == EOrderType.Pickup)
            {
                this.SendAcceptPickupMessageToLANTEBEX(this);

            }
        }
        /// <summary>
        /// Builds one XML document with a Message per order and queues the whole document as a
        /// single OrderMessage to-do. Every message gets the same MsgType number and MsgText.
        /// </summary>
        internal static void CreateMessage(IEnumerable<COrder> Orders, int i4MessageType, string sMessageText)
        {

            Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Create message for order"));
            XmlDocument xmlMessage = new XmlDocument();
            xmlMessage.LoadXml("<Messages></Messages>");
            XmlNode messagesNode = xmlMessage.SelectSingleNode("Messages");
            // An empty Orders sequence still queues a to-do that holds an empty Messages element.
            foreach (COrder xOrder in Orders)
            {
                // Refresh drops cached lists so the message reflects current database rows.
                xOrder.Refresh();
                XmlNode messageNode = xmlMessage.CreateElement("Message");
                messageNode.AddValue("MsgType", i4MessageType.ToString());
                messageNode.AddValue("TNSender", "");
                messageNode.AddValue("TNRecipient", "");
                messageNode.AddValue("FinishOrderDate", FormatAsTNDate(DateTime.Now));
                messageNode.AddValue("CreationDate", FormatAsTNDate(DateTime.Now));
                if (CConfig.pCurrent.piSaveGeoCoords == 1)
                {
                    messageNode.AddValue("Latitude", xOrder.psCoordinateLatitude.ToString());
                    messageNode.AddValue("Longitude", xOrder.psCoordinateLongitude.ToString());
                }
                messageNode.AddValue("MsgText", sMessageText);

                XmlNode no = xmlMessage.CreateElement("Shipment");
                messageNode.AppendChild(no);
                no.AddValue("OIdSender", xOrder.pi4OIdTranspoDispoServer.ToString());
                messagesNode.AppendChild(messageNode);
            }
            // Unlike the status message, the document is written with indentation, so
            // psAdditionalInfo here contains line breaks.
            StringWriter xMessageStringWriter = new StringWriter();
            XmlTextWriter xMessageWriter = new XmlTextWriter(xMessageStringWriter);
            xMessageWriter.Formatting = Formatting.Indented;
            xmlMessage.WriteTo(xMessageWriter);
            CToDo xToDo = new CToDo()
            {
                pi4Type = EXPORT_XML,
                psAdditionalInfo = xMessageStringWriter.ToString(),
                eMessageType = CToDo.EMessageType.OrderMessage,
                pi4Status = 1
            };
            using (CSQL.LockDb())
            {
                CSQL.pDBLocked.Insert(xToDo);
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert new todo"));
            }
        }

        /// <summary>
        /// Queues a free-text message as an OrderMessage to-do and links the to-do to the message
        /// row through a CReference.
        /// </summary>
        internal static void CreateMessage(CMessage message)
        {
            Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Create message"));
            XmlDocument xmlMessage = new XmlDocument();
            xmlMessage.LoadXml("<Messages></Messages>");
            XmlNode messagesNode = xmlMessage.SelectSingleNode("Messages");
            XmlNode messageNode = xmlMessage.CreateElement("Message");

            messageNode.AddValue("MsgType", "0");
            messageNode.AddValue("TNSender", "");
            messageNode.AddValue("FinishOrderDate", FormatAsTNDate(DateTime.Now));
            // CreationDate is the message's own creation time, while FinishOrderDate is the
            // current time.
            messageNode.AddValue("CreationDate", FormatAsTNDate(message.pxtCreationDate));
            if (CConfig.pCurrent.piSaveGeoCoords == 1)
            {
                messageNode.AddValue("Latitude", message.psCoordinateLatitude.ToString());
                messageNode.AddValue("Longitude", message.psCoordinateLongitude.ToString());
            }
            messageNode.AddValue("MsgText", message.psMsgText);
            // An order id of 0 means a free message that is not tied to an order, so no Shipment
            // element is written.
            if (message.pi4OrderOId != 0)
            {
                XmlNode no = xmlMessage.CreateElement("Shipment");
                messageNode.AppendChild(no);
                // A non-zero pi4OrderOId requires message.pOrder to resolve, because its server id
                // is read without a null check.
                no.AddValue("OIdSender", message.pOrder.pi4OIdTranspoDispoServer.ToString());
            }
            messagesNode.AppendChild(messageNode);

            CToDo xToDo = new CToDo()
            {
                pi4Type = EXPORT_XML,
                psAdditionalInfo = messagesNode.OuterXml,
                psLANTEBEXIds = message.pi4OrderOId.ToString(),
                eMessageType = CToDo.EMessageType.OrderMessage,
                pi4Status = 1
            };
            using (CSQL.LockDb())
            {
                CSQL.pDBLocked.Insert(xToDo);
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert new todo"));
                // The reference is created after the to-do insert inside the same lock block, so
                // it reads the id that SQLite-net has just assigned to the to-do.
                CReference xReference = new CReference();
                xReference.pi4ToDoId = xToDo.pi4OId;
                xReference.pi4MessageOId = message.pi4OId;
                CSQL.pDBLocked.Insert(xReference);
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert new reference"));
            }
        }

        /// <summary>
        /// Unlocks the scanned orders, marks their transport orders as loading finished, and then
        /// queues the loading-scan result for all of them.
        /// </summary>
        public void FinishLoadingScan(List<COrder> pxlOrder)
        {
            foreach (COrder xOrder in pxlOrder)
            {
                // Scanned orders become editable again before the transport orders are marked as
                // loading finished.
                xOrder.pbReadOnly = false;

                using (CSQL.LockDb())
                {
                    CSQL.pDBLocked.Update(xOrder);
                }
            }
            using (CSQL.LockDb())
            {
                Dictionary<int, CTransportOrder> dicTransportOrders = new Dictionary<int, CTransportOrder>();
                foreach (COrder order in pxlOrder)
                {
                    // Each transport order is updated once even when several orders belong to it.
                    if (!dicTransportOrders.ContainsKey(order.pTransportOrder.pi4OId))
                    {
                        dicTransportOrders.Add(order.pTransportOrder.pi4OId, order.pTransportOrder);
                    }
                }
                foreach (KeyValuePair<int, CTransportOrder> item in dicTransportOrders)
                {
                    CTransportOrder transportOrder = item.Value;
                    if (transportOrder != null)
                    {
                        transportOrder.peTransportOrderStatus = CTransportOrder.ETransportOrderStatus.LoadingFinish;
                        CSQL.pDBLocked.Update(transportOrder);
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Update transport order"));
                    }
                }
            }
            SendLoadingScanMessage(pxlOrder);
        }

        /// <summary>
        /// Forwards the list unchanged to CreateScanResultTodo.
        /// </summary>
        private void SendLoadingScanMessage(List<COrder> pxlOrder)
        {

            CreateScanResultTodo(pxlOrder);
        }

        /// <summary>
        /// Queues one LoadingScanMessage to-do that holds the scanxml document for all given
        /// orders. The to-do's id list is the server id of the first order's transport order.
        /// </summary>
        internal static void CreateScanResultTodo(IEnumerable<COrder> xmlOrders)
        {
            List<CToDo> ofScanResults = new List<CToDo>();
            // A null sequence queues nothing. An empty sequence fails when the first order's
            // transport order is read.
            if (xmlOrders != null)
            {

                XmlDocument scanResultXMLDoc = CreateScanXMLDocument(xmlOrders);


                // LoadingEndStatus() is called twice; when it returns null, the status code "0" is
                // used.
                CToDo round = new CToDo()
                {
                    pi4Type = COrder.EXPORT_XML,
                    pi4Status = 1,
                    psStatusCode = CStatusCode.LoadingEndStatus() != null ? CStatusCode.LoadingEndStatus().ps4StatusCode : "0",
                    psAdditionalInfo = scanResultXMLDoc.InnerXml,
                    psLANTEBEXIds = xmlOrders.FirstOrDefault().pTransportOrder.pi4ServerOId.ToString(),
                    eMessageType = CToDo.EMessageType.LoadingScanMessage
                };
                ofScanResults.Add(round);
                using (CSQL.LockDb())
                {
                    CSQL.pDBLocked.InsertAll(ofScanResults);

                }
            }


        }


        /// <summary>
        /// Builds the ScannerData XML for one order: a status per package unit, the shipment
        /// status, the shipment with addresses and positions. It marks the reported statuses as
        /// transmitted, then queues the scan to-do, its reference and the image to-dos.
        /// </summary>
        internal static void CreateScanMessage(COrder order)
        {
            Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Create scan messgae for orders"));
            XmlDocument scanDoc = new XmlDocument();
            scanDoc.LoadXml("<ScannerData></ScannerData>");
            XmlNode completeScanDocNode = scanDoc.SelectSingleNode("ScannerData");
            CStatus lastStatus = null;
            string lantebexIds = "";
            // Refresh clears the cached lists before the getters below query the current rows.
            order.Refresh();

            // The id gets a trailing comma that Substring strips later, so 57 becomes "57," and
            // then "57".
            lantebexIds += order.pi4OIdServer.ToString() + ",";


            XmlNode scanProcessNode = completeScanDocNode.AppendChild(scanDoc.CreateElement("ScanProcess"));
            scanProcessNode.AddValue("TNSender", "");
            // Pickup gives scan process type 1, and every other order type gives 2.
            scanProcessNode.AddValue("SPType", (order.peOrderType == EOrderType.Pickup) ? "1" : "2");
            scanProcessNode.AddValue("CreationDate", FormatAsTNDate(DateTime.Now));
            scanProcessNode.AddValue("FinishOrderDate", FormatAsTNDate(DateTime.Now));
            scanProcessNode.AddValue("StartScan", FormatAsTNDate(order.pxtStartScan));
            scanProcessNode.AddValue("EndScan", FormatAsTNDate(order.pxtEndScan));
            scanProcessNode.AddValue("SignatureName", order.psSignatureAsText);
            // The stored signature points are converted by CSignaturePoints into the blob text;
            // without a signature an empty element is written.
            if (!string.IsNullOrEmpty(order.psSignature))
            {
                GUILayer.PISignature.CSignaturePoints points = new GUILayer.PISignature.CSignaturePoints(order.psSignature);
                scanProcessNode.AddValue("SignatureBlob", points.pTXSignature);
            }
            else
            {
                scanProcessNode.AddValue("SignatureBlob", "");
            }

            // The COD fields are always sent empty from here, whatever pr4COD holds.
            scanProcessNode.AddValue("CODPaymentMethod", "");
            scanProcessNode.AddValue("CODPaymentAmount", "");
            scanProcessNode.AddValue("CODPaymentComment", "");
            XmlNode targetListNode = scanProcessNode.AppendChild(scanDoc.CreateElement("TargetList"));
            targetListNode.AddValue("Supernumerous", "0");
            targetListNode.AddValue("AppendingDate", FormatAsTNDate(DateTime.Now));

            List<CStatus> statusTransmittedList = new List<CStatus>();
            // Units are visited in position order, and each unit produces one PUScanStatus
            // element.
            foreach (CPackageUnit packUnit in order.pxlPositions.SelectMany(pos => pos.pxlPackageUnits))
            {
                // Only the newest status of each package unit is reported. It is then flagged as
                // transmitted and saved in a single UpdateAll after the loop.
                CStatus status = packUnit.pxlStatus.LastOrDefault();
                XmlNode puScanStatusNode = targetListNode.AppendChild(scanDoc.CreateElement("PUScanStatus"));
                puScanStatusNode.AddValue("BarcodeNo", packUnit.psBarcode);
                puScanStatusNode.AddValue("CreationDate", FormatAsTNDate(DateTime.Now));
                if (status != null)
                {
                    puScanStatusNode.AddValue("Status", status.ps4StatusCode);
                    puScanStatusNode.AddValue("Remark", status.psRemark);
                }
                else
                {
                    puScanStatusNode.AddValue("Status", "");
                    puScanStatusNode.AddValue("Remark", "");
                }
                puScanStatusNode.AddValue("PUStatusType", ((int)packUnit.pePuStatusType).ToString());
                // Only units added during the scan report 1; all other status types report 0.
                puScanStatusNode.AddValue("CreatedDuringScan", (packUnit.pePuStatusType == CPackageUnit.EPUStatusType.Add) ? "1" : "0");
                if (status != null)
                {
                    status.pbTransmitted = true;
                    statusTransmittedList.Add(status);
                }
                // This counts only the unit's single picture guid, so the value is 0 or 1; extra
                // damage photos are counted only in ShpPicAmount.
                puScanStatusNode.AddValue("PuDamPicAmount", (string.IsNullOrEmpty(packUnit.psPictureGuid)) ? "0" : "1");
            }
            if (statusTransmittedList.Count > 0)
            {
                using (CSQL.LockDb())
                {
                    CSQL.pDBLocked.UpdateAll(statusTransmittedList);
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Update status"));
                }
            }
            // The shipment-level node uses the order's newest status row, so an order needs at
            // least one CStatus before a scan message is built; with none, lastStatus is null and
            // the dereference below throws before the try block.
            lastStatus = order.pxlStatus.LastOrDefault();
            XmlNode shipmentScanStatusNode = targetListNode.AppendChild(scanDoc.CreateElement("ShpScanStatus"));
            shipmentScanStatusNode.AddValue("CreationDate", FormatAsTNDate(lastStatus.pxtCreatedOn));
            shipmentScanStatusNode.AddValue("Status", lastStatus.ps4StatusCode);
            shipmentScanStatusNode.AddValue("Remark", lastStatus.psRemark);
            int count = 0;
            // Order images and per-unit damage photos both count toward ShpPicAmount.
            // pxlOrderImages returns null when its id list cannot be parsed, so null counts as
            // zero.
            count = ((order.pxlOrderImages != null) ? order.pxlOrderImages.Count : 0);
            if (order.pxlPackageUnits != null)
            {
                foreach (CPackageUnit pUnit in order.pxlPackageUnits)
                {
                    if (pUnit.pxlDmgImagesGuids != null)
                    {
                        count += pUnit.pxlDmgImagesGuids.Count;
                    }
                }
            }

            shipmentScanStatusNode.AddValue("ShpPicAmount", count.ToString());

            // The shipment-level status is flagged and saved on its own, separately from the unit
            // statuses updated above.
            lastStatus.pbTransmitted = true;
            using (CSQL.LockDb())
            {
                CSQL.pDBLocked.Update(lastStatus);
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Update status"));
            }

            XmlNode shipmentNode = targetListNode.AppendChild(scanDoc.CreateElement("Shipment"));

            shipmentNode.AddValue("OIdSender", order.pi4OIdTranspoDispoServer.ToString());

            shipmentNode.AddValue("ShipmentNo", order.psReference);
            // Pickup maps to "A", and every other type maps to "Z".
            shipmentNode.AddValue("ShpTypeChange", (order.peOrderType == EOrderType.Pickup) ? "A" : "Z");
            shipmentNode.AddValue("ShpCreation", FormatAsTNDate(DateTime.Now));
            shipmentNode.AddValue("LoadingPlace", order.psLoadPlace);
            shipmentNode.AddValue("UnloadingPlace", order.psUnloadPlace);
            shipmentNode.AddValue("PaymentMethod", order.psPaymentMethod);
            // The sender is written as role 1 and the recipient as role 2; both must exist,
            // because SerializeAddress reads their fields without a null check.
            SerializeAddress(shipmentNode, order.pSenderAddress, 1);
            SerializeAddress(shipmentNode, order.pRecipientAddress, 2);
            foreach (CPosition position in order.pxlPositions)
            {
                XmlNode xmlPositionElement = shipmentNode.AppendChild(scanDoc.CreateElement("Position"));
                // bool.ToString gives "True" or "False", with capital first letters.
                xmlPositionElement.AddValue("ManualAdded", position.pbIsManuellAdded.ToString());
                xmlPositionElement.AddValue("ConsPuOId", position.pi4Server4OId.ToString());
                // A position without scanned units reports its planned count.
                if (position.pxlPackageUnits.Count == 0)
                {
                    xmlPositionElement.AddValue("NumPu", position.pi4PosNo.ToString());
                }
                else
                {
                    // NumPu reports the scanned unit count only when it equals the planned
                    // position count, and otherwise the planned count. For example, pi4PosNo 3
                    // with 2 units sends 3, and pi4PosNo 3 with 3 units sends 3.
                    xmlPositionElement.AddValue("NumPu", (position.pxlPackageUnits.Count == position.pi4PosNo) ? position.pxlPackageUnits.Count.ToString() : position.pi4PosNo.ToString());

                }

                xmlPositionElement.AddValue("PackageCode", position.psPackageCode);
                foreach (CPackageUnit pUnit in position.pxlPackageUnits)
                {
                    XmlNode puNode = xmlPositionElement.AppendChild(scanDoc.CreateElement("Pu"));
                    puNode.AddValue("BarcodeType", "0");
                    puNode.AddValue("Barcode", pUnit.psBarcode);
                }
            }
            // Indentation 0 with Formatting.Indented puts each element on its own line with no
            // leading spaces, and this text is what the to-do stores.
            StringWriter scanMessageStringWriter = new StringWriter();
            XmlTextWriter scanTextWriter = new XmlTextWriter(scanMessageStringWriter);
            // Indented formatting with indentation 0 puts each element on its own line with no
            // leading spaces.
            scanTextWriter.Indentation = 0;
            scanTextWriter.Formatting = Formatting.Indented;
            scanDoc.WriteTo(scanTextWriter);
            foreach (string item in scanMessageStringWriter.ToString().Split('\n'))
            {
                Console.WriteLine(item.IndexOf('\n'));
            }
            // Exceptions while queuing are logged instead of thrown, so a caller such as
            // FinishOrder goes on with the next order.
            try
            {
                CToDo scanToDo;
                CMTGeneralSettings driverSettings = CDriver.GetCurrentDriver().pGeneralSettings;

                // With ShipmentPickupAutomotiveMode set to "1" the to-do is an
                // AutomotiveScanMessage; the two branches differ only in eMessageType.
                if (driverSettings.pdxlMultiSetting.ContainsKey("ShipmentPickupAutomotiveMode") && driverSettings.pdxlMultiSetting.TryGetValue("ShipmentPickupAutomotiveMode") == "1")
                {

                    scanToDo = new CToDo()
                    {
                        pi4Type = EXPORT_XML,
                        psLANTEBEXIds = lantebexIds.Substring(0, lantebexIds.Length - 1),
                        psStatusCode = lastStatus.ps4StatusCode,
                        psCoordinateLatitude = lastStatus.psCoordinateLatitude,
                        psCoordinateLongitude = lastStatus.psCoordinateLongitude,
                        piProviderType = lastStatus.piProviderType,
                        pfAccuracy = lastStatus.pfAccuracy,
                        psAdditionalInfo = scanMessageStringWriter.ToString(),
                        eMessageType = CToDo.EMessageType.AutomotiveScanMessage,
                        pi4Status = 1
                    };
                }
                else
                {
                    scanToDo = new CToDo()
                    {
                        pi4Type = EXPORT_XML,
                        psLANTEBEXIds = lantebexIds.Substring(0, lantebexIds.Length - 1),
                        psStatusCode = lastStatus.ps4StatusCode,
                        psCoordinateLatitude = lastStatus.psCoordinateLatitude,
                        psCoordinateLongitude = lastStatus.psCoordinateLongitude,
                        piProviderType = lastStatus.piProviderType,
                        pfAccuracy = lastStatus.pfAccuracy,
                        psAdditionalInfo = scanMessageStringWriter.ToString(),
                        eMessageType = CToDo.EMessageType.ScanMessage,
                        pi4Status = 1
                    };
                }

                using (CSQL.LockDb())
                {
                    CSQL.pDBLocked.Insert(scanToDo);
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert new todo"));
                    CReference reference = new CReference();
                    // pi4OId is read after Insert because SQLite-net fills the autoincrement key
                    // into the object on insert; before that it is 0.
                    reference.pi4ToDoId = scanToDo.pi4OId;
                    reference.pi4OrderOId = order.pi4OId;
                    reference.pi4OrderLANTEBEXId = order.pi4OIdServer;
                    CSQL.pDBLocked.Insert(reference);
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert new reference"));
                }
                // Image to-dos are collected from several sources and inserted together at the
                // end.
                List<CToDoImage> toDoImageList = new List<CToDoImage>();
                if (!string.IsNullOrEmpty(order.psSignatureMediaImagePath))
                {
                    CToDoImage toDoImage = new CToDoImage();
                    // Signature, paper, status pictures and order images are keyed by the order's
                    // server id, while a unit's own picture below uses the unit's pi4ObjectId.
                    toDoImage.pi4ObjectId = order.pi4OIdServer;
                    toDoImage.pi4Status = 1;
                    toDoImage.peImageType = CToDoImage.EImageType.Signature;
                    toDoImage.psImagePath = order.psSignatureMediaImagePath;
                    toDoImageList.Add(toDoImage);
                }
                foreach (CPackageUnit pUnit in order.pxlPackageUnits)
                {
                    if (!string.IsNullOrEmpty(pUnit.psPictureGuid))
                    {

                        CToDoImage toDoImage = new CToDoImage();
                        toDoImage.pi4ObjectId = pUnit.pi4ObjectId;
                        toDoImage.pi4Status = 1;
                        toDoImage.peImageType = CToDoImage.EImageType.Damage;
                        toDoImage.psImagePath = pUnit.psPictureGuid;
                        toDoImageList.Add(toDoImage);
                    }
                }
                if (order.pxlOrderImages != null)
                {
                    foreach (COrderImage OrderImage in order.pxlOrderImages)
                    {
                        if (!string.IsNullOrEmpty(OrderImage.psImagePath))
                        {
                            CToDoImage toDoImage = new CToDoImage();
                            toDoImage.pi4ObjectId = order.pi4OIdServer;
                            toDoImage.pi4Status = 1;
                            toDoImage.peImageType = CToDoImage.EImageType.ShipmentImage;
                            toDoImage.psImagePath = OrderImage.psImagePath;
                            // psErrorText carries the file name for order images.
                            toDoImage.psErrorText = OrderImage.psFileName;
                            toDoImageList.Add(toDoImage);
                        }
                    }
                }
                if (!string.IsNullOrEmpty(order.psSignaturePaperImage))
                {

                    CToDoImage toDoImage = new CToDoImage();
                    toDoImage.pi4ObjectId = order.pi4OIdServer;
                    toDoImage.pi4Status = 1;
                    toDoImage.peImageType = CToDoImage.EImageType.RecipientPicture;
                    toDoImage.psImagePath = order.psSignaturePaperImage;
                    toDoImageList.Add(toDoImage);
                }
                if (!string.IsNullOrEmpty(order.psShipmentStatusPicture))
                {

                    CToDoImage toDoImage = new CToDoImage();
                    toDoImage.pi4ObjectId = order.pi4OIdServer;
                    toDoImage.pi4Status = 1;
                    toDoImage.peImageType = CToDoImage.EImageType.ShipmentImage;
                    toDoImage.psImagePath = order.psShipmentStatusPicture;
                    toDoImageList.Add(toDoImage);
                }
                if (order.pxlPackageUnits != null)
                {
                    foreach (CPackageUnit pUnit in order.pxlPackageUnits)
                    {
                        if (pUnit.pxlDmgImagesGuids != null)
                        {
                            // Each extra damage photo is queued under the order's server id, with
                            // the barcode carried in psErrorText.
                            foreach (string photoId in pUnit.pxlDmgImagesGuids)
                            {
                                CToDoImage toDoImage = new CToDoImage();
                                toDoImage.pi4ObjectId = order.pi4OIdServer;
                                toDoImage.pi4Status = 1;
                                toDoImage.peImageType = CToDoImage.EImageType.ShipmentImage;
                                toDoImage.psImagePath = photoId;
                                toDoImage.psErrorText = pUnit.psBarcode;
                                toDoImageList.Add(toDoImage);
                            }
                        }
                    }
                }
                using (CSQL.LockDb())
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert all Image Todos for orders"));
                    CSQL.pDBLocked.InsertAll(toDoImageList);
                }
            }
            catch (Exception ex)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Create ToDo Exception:" + ex.StackTrace));
                // The flag is cleared only in memory; nothing here writes it back to the database.
                order.pbReadOnly = false;
            }
            return;
        }

        /// <summary>
        /// Builds the loading-scan document by string concatenation. For example, one order with
        /// server id 8 and a unit with barcode B1 whose last loading status is L2 gives
        /// &lt;scanxml&gt;&lt;order orderOId="8"&gt;&lt;pu code="B1"
        /// status="L2"/&gt;&lt;/order&gt;&lt;/scanxml&gt;.
        /// </summary>
        private static XmlDocument CreateScanXMLDocument(IEnumerable<COrder> xmlOrders)
        {
            XmlDocument document = new XmlDocument();
            StringBuilder xmlCode = new StringBuilder();
            xmlCode.Append("<scanxml>");
            foreach (COrder o in xmlOrders)
            {
                // Null entries in the sequence are skipped without writing an order element.
                if (o != null)
                {
                    xmlCode.Append("<order orderOId=\"" + o.pi4OIdServer.ToString() + "\">");
                    if (o.pxlPackageUnits != null)
                    {
                        foreach (CPackageUnit pu in o.pxlPackageUnits)
                        {
                            // Units without a loading status are left out of the order element.
                            if (pu.pbLoadingStatusExists)
                            {
                                // pbLoadingStatusExists is taken as a guarantee that at least one
                                // loading status exists; the newest one's code is sent.
                                var code = pu.pxlLoadingStatus.LastOrDefault().ps4StatusCode;
                                // Barcode and status code are inserted into the markup without
                                // escaping, so a quote or angle bracket in either makes LoadXml
                                // below throw.
                                xmlCode.AppendFormat("<pu code=\"{0}\" status=\"{1}\"/>", pu.psBarcode, code);
                            }
                        }
                    }
                    xmlCode.Append("</order>");
                }
            }
            xmlCode.Append("</scanxml>");
            document.LoadXml(xmlCode.ToString());
            return document;

        }

        /// <summary>
        /// Locks and marks all orders as sent, sends one package message for the list, and then
        /// queues a scan message per non-demo order. Demo orders are moved straight to their final
        /// state instead.
        /// </summary>
        public void FinishOrder(List<COrder> pxlOrder, bool special = false)
        {
            CMTGeneralSettings driverSettings = CDriver.GetCurrentDriver().pGeneralSettings;
            // The state changes for all orders are saved in one lock block before any message is
            // built, so the message builders read the updated rows.
            using (CSQL.LockDb())
            {
                foreach (COrder xOrder in pxlOrder)
                {
                    xOrder.pbReadOnly = true;
                    xOrder.pbReadyToSent = true;
                    // The DirectLoad decision uses the transport order of the instance this method
                    // is called on, not each xOrder's own, so every order in the list gets the
                    // same target state.
                    if (this.pTransportOrderType == CTransportOrder.ETransportOrderType.DirectLoad)
                    {

                        xOrder.peRecordState = ERecordState.DirectLoadSend;
                    }
                    else
                    {
                        xOrder.peRecordState = ERecordState.Sent;
                    }
                    CSQL.pDBLocked.Update(xOrder);
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Update order"));
                }
            }

            // The package message is sent once for the whole list, and only when none of the
            // orders is demo data and the driver settings have no "NoSignature" key; a single demo
            // order in the list suppresses it for all.
            if (pxlOrder.All(o => o.pbIsDemoData == false) && !driverSettings.pdxlMultiSetting.ContainsKey("NoSignature"))
            {
                SendPackageMessage(pxlOrder, special);
            }

            // Scan messages are built after the package message, one order at a time.
            foreach (COrder xOrder in pxlOrder)
            {
                if (!xOrder.pbIsDemoData)
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Create scan message for order:" + xOrder.psReference));
                    CreateScanMessage(xOrder);
                }
                else
                {
                    // Demo orders never reach the server, so their final state is set here. A
                    // DirectLoad pair becomes DirectLoadDoneComplete only when the second half
                    // finishes. The first half to finish gets DirectLoadDone, and the second moves
                    // both halves on.
                    if (xOrder.pTransportOrderType == CTransportOrder.ETransportOrderType.DirectLoad)
                    {
                        // pTwinOrder runs a fresh query on every access, so the twin is read once
                        // and that same object is changed and updated below.
                        COrder xTwinOrder = xOrder.pTwinOrder;
                        if (xTwinOrder.peRecordState == ERecordState.DirectLoadDone)
                        {
                            xOrder.peRecordState = ERecordState.DirectLoadDoneComplete;
                            xTwinOrder.peRecordState = ERecordState.DirectLoadDoneComplete;
                            using (CSQL.LockDb())
                            {
                                CSQL.pDBLocked.Update(xTwinOrder);
                            }
                        }
                        else
                        {
                            xOrder.peRecordState = ERecordState.DirectLoadDone;
                        }

                    }
                    else
                    {
                        // A demo order on any other transport type is simply set to Done.
                        xOrder.peRecordState = ERecordState.Done;
                    }
                    using (CSQL.LockDb())
                    {
                        CSQL.pDBLocked.Update(xOrder);
                    }
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Demo Data no scan message created:" + xOrder.psReference));
                }
            }
        }
        /// <summary>
        /// The escaped hyphens stay literal, and InvariantCulture keeps the digits and separators
        /// the same whatever the device culture.
        /// </summary>
        public static string FormatAsTNDate(DateTime dt)
        {
            // Produces an ODBC timestamp literal of the form {ts 'yyyy-MM-dd HH:mm:ss.00'}; a time
            // of 14:05:09 gives "14:05:09.00", and the fraction is always ".00".
            return "{ts '" + dt.ToString("yyyy\\-MM\\-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + ".00" + "'}";
        }
        /// <summary>
        /// Builds a TransportOrders document with one TransportOrder per order, keyed by server id,
        /// listing its containers. The XML text goes directly to
        /// PIDevice.SendBMSStatusMessageToLANTEBEX rather than into a to-do.
        /// </summary>
        private void SendPackageMessage(List<COrder> pxlOrder, bool special)
        {
            Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Create Package message"));
            XmlDocument xmlMessages = new XmlDocument();
            xmlMessages.LoadXml("<TransportOrders></TransportOrders>");
            XmlNode TransportOrdersNode = xmlMessages.SelectSingleNode("TransportOrders");


            foreach (COrder o in pxlOrder)
            {
                XmlNode xElementTransportOrder = xmlMessages.CreateElement("TransportOrder");
                TransportOrdersNode.AppendChild(xElementTransportOrder);
                XmlAttribute attributeOId = xmlMessages.CreateAttribute("OId");
                attributeOId.InnerText = o.pi4OIdServer.ToString();
                xElementTransportOrder.Attributes.Append(attributeOId);

                XmlNode xElementOrderPos = xmlMessages.CreateElement("TransportOrderPositions");

                xElementTransportOrder.AppendChild(xElementOrderPos);

                // In special mode, an order without package items reports its positions instead,
                // and only those whose package code is a changeable storage mean; count and return
                // count both equal pi4PosNo.
                if (special && o.pxlPackageItems.Count == 0)
                {
                    var positions = o.pxlPositions;
                    foreach (var pos in positions)
                    {
                        if (CStorageMean.changeableStorageMeans.Contains(pos.psPackageCode))
                        {
                            XmlNode xElementOrderPosition = xmlMessages.CreateElement("TransportOrderPosition");

                            XmlAttribute attributeOIdPosition = xmlMessages.CreateAttribute("OId");
                            // The position element's OId is the server id of the position's order,
                            // not a position id.
                            attributeOIdPosition.InnerText = pos.pOrder.pi4OIdServer.ToString();
                            xElementOrderPosition.Attributes.Append(attributeOIdPosition);
                            XmlNode xElementContainerCode = xmlMessages.CreateElement("ContainerCode");

                            xElementContainerCode.InnerText = pos.psPackageCode;

                            XmlNode xElementContainerCount = xmlMessages.CreateElement("ContainerCount");

                            xElementContainerCount.InnerText = pos.pi4PosNo.ToString();

                            XmlNode xElementContainerReturnCount = xmlMessages.CreateElement("ContainerReturnCount");

                            xElementContainerReturnCount.InnerText = pos.pi4PosNo.ToString();

                            XmlNode xElementContainerNoChangeCount = xmlMessages.CreateElement("ContainerNoChangeCount");

                            xElementContainerNoChangeCount.InnerText = "0";

                            XmlNode xElementRegType = xmlMessages.CreateElement("RegType");

                            // Positions reported in this mode use the fixed registration type
                            // "aut" and report no unchanged containers.
                            xElementRegType.InnerText = "aut";

                            XmlNode xElementContainerComment = xmlMessages.CreateElement("ContainerComment");

                            xElementContainerComment.InnerText = o.psPackageComment == null ? "" : o.psPackageComment;

                            XmlNode xElementContainerChangeReason = xmlMessages.CreateElement("ContainerChangeReason");

                            xElementContainerChangeReason.InnerText = "";


                            xElementOrderPosition.AppendChild(xElementContainerCode);
                            xElementOrderPosition.AppendChild(xElementContainerCount);
                            xElementOrderPosition.AppendChild(xElementContainerReturnCount);
                            xElementOrderPosition.AppendChild(xElementContainerNoChangeCount);
                            xElementOrderPosition.AppendChild(xElementContainerComment);
                            xElementOrderPosition.AppendChild(xElementRegType);
                            xElementOrderPosition.AppendChild(xElementContainerChangeReason);
                            xElementOrderPos.AppendChild(xElementOrderPosition);

                        }
                    }
                }
                else
                {
                    // Each package item supplies its own count, return count, no-change count,
                    // comment, registration type and change reason.
                    foreach (CPackageItem pItem in o.pxlPackageItems)
                    {
                        XmlNode xElementOrderPosition = xmlMessages.CreateElement("TransportOrderPosition");

                        XmlAttribute attributeOIdPosition = xmlMessages.CreateAttribute("OId");
                        attributeOIdPosition.InnerText = pItem.pi4ServerOId.ToString();
                        xElementOrderPosition.Attributes.Append(attributeOIdPosition);

                        XmlNode xElementContainerCode = xmlMessages.CreateElement("ContainerCode");

                        xElementContainerCode.InnerText = pItem.pTyp;

                        XmlNode xElementContainerCount = xmlMessages.CreateElement("ContainerCount");

                        xElementContainerCount.InnerText = pItem.pAnzahl.ToString();

                        XmlNode xElementContainerReturnCount = xmlMessages.CreateElement("ContainerReturnCount");

                        xElementContainerReturnCount.InnerText = pItem.pZurueck.ToString();

                        XmlNode xElementContainerNoChangeCount = xmlMessages.CreateElement("ContainerNoChangeCount");

                        xElementContainerNoChangeCount.InnerText = pItem.pNichtTausch.ToString();

                        XmlNode xElementContainerComment = xmlMessages.CreateElement("ContainerComment");

                        xElementContainerComment.InnerText = pItem.psComment == null ? "" : pItem.psComment;

                        XmlNode xElementRegType = xmlMessages.CreateElement("RegType");

                        xElementRegType.InnerText = pItem.psRegType;

                        XmlNode xElementContainerChangeReason = xmlMessages.CreateElement("ContainerChangeReason");

                        xElementContainerChangeReason.InnerText = pItem.pTauschStatus.ToString();


                        // In both branches the children end up in the same order: code, count,
                        // return count, no-change count, comment, registration type, change
                        // reason.
                        xElementOrderPosition.AppendChild(xElementContainerCode);
                        xElementOrderPosition.AppendChild(xElementContainerCount);
                        xElementOrderPosition.AppendChild(xElementContainerReturnCount);
                        xElementOrderPosition.AppendChild(xElementContainerNoChangeCount);
                        xElementOrderPosition.AppendChild(xElementContainerComment);
                        xElementOrderPos.AppendChild(xElementOrderPosition);
                        xElementOrderPosition.AppendChild(xElementRegType);
                        xElementOrderPosition.AppendChild(xElementContainerChangeReason);
                    }
                }
            }
            PIDevice.SendBMSStatusMessageToLANTEBEX(xmlMessages.InnerXml);
        }

        /// <summary>
        /// Sets Work and saves at once; no message is queued.
        /// </summary>
        public void WorkOrder()
        {
            peRecordState = ERecordState.Work;
            using (CSQL.LockDb())
            {
                CSQL.pDBLocked.Update(this);
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Update order"));
            }
        }

        /// <summary>
        /// Writes one Address element with the role number and the address fields. A null Address
        /// throws at the first field read.
        /// </summary>
        private static void SerializeAddress(XmlNode ShipmentNode, CAddress Address, int i4AdrRole)
        {
            XmlNode AddressNode = ShipmentNode.AppendChild(ShipmentNode.OwnerDocument.CreateElement("Address"));
            AddressNode.AddValue("ADRRole", i4AdrRole.ToString());
            AddressNode.AddValue("CID", Address.psCID);
            AddressNode.AddValue("Name1", Address.psName1);
            AddressNode.AddValue("Name2", Address.psName2);
            AddressNode.AddValue("Street1", Address.psStreet1);
            AddressNode.AddValue("Street2", Address.psStreet2);
            AddressNode.AddValue("ZIP", Address.psZip);
            AddressNode.AddValue("City", Address.psCity);
            AddressNode.AddValue("Country", Address.psCountry);
            AddressNode.AddValue("Tel", Address.psTel);
            AddressNode.AddValue("Fax", Address.psFax);
            AddressNode.AddValue("Contact", Address.psContact);
        }

        /// <summary>
        /// Removes an order's files and dependent rows so that the caller can then delete the order
        /// row. It covers order images not used by a pending image to-do, image to-dos for this
        /// order's server id, loading statuses, unit pictures, signature and paper images, and
        /// finally package units and positions.
        /// </summary>
        public void DeleteOrderLinks()
        {
            List<COrderImage> orderImages = pxlOrderImages;
            // Pending image to-dos decide which files may be deleted; a file named by one of them
            // is kept.
            List<CToDoImage> activeToDos = CToDoImage.GetActiveImageToDos();

            if (orderImages != null)
            {
                foreach (COrderImage image in orderImages)
                {
                    var fileName = image.psImagePath;
                    var delete = true;

                    // An image still named by a pending to-do keeps its file and its row; the
                    // matching to-do is only flagged deletable in memory.
                    if (activeToDos != null)                    
                        if (activeToDos.Count > 0)
                            if (activeToDos.Any(t => t.psImagePath == fileName))
                                delete = false;

                    if (delete == true)
                    {
                        try
                        {
                            FileInfo file = new FileInfo(fileName);
                            if (file.Exists)
                            {
                                file.Delete();
                                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Delete successfully image " + image.psImagePath));
                            }
                        }
                        catch (Exception ex)
                        {
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Delete Image is not finished: " + ex.StackTrace));
                        }

                        // The image row is removed even if the file delete failed, so a file that
                        // could not be deleted is no longer tracked by any row.
                        using (CSQL.LockDb())
                        {
                            CSQL.pDBLocked.Delete(image);
                            continue;
                        }
                    }

                    activeToDos.Where(t => t.psImagePath == fileName).FirstOrDefault().pbIsDeletable = true;

                }
            }

            // Pending image to-dos that belong to this order's server id are deleted together with
            // their files.
            foreach (CToDoImage toDo in activeToDos)
            {
                if (toDo.pi4ObjectId == pi4OIdServer)
                {
                    try
                    {
                        FileInfo file = new FileInfo(toDo.psImagePath);
                        if (file.Exists)
                        {
                            file.Delete();
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Delete successfully image " + toDo.psImagePath));
                        }
                    }
                    catch (Exception ex)
                    {

                        Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Delete Image is not finished: " + ex.StackTrace));
                    }

                    using (CSQL.LockDb())
                    {
                        CSQL.pDBLocked.Delete(toDo);
                    }
                }
            }
        

        // Loading statuses are deleted per package unit before the units themselves are deleted
        // further down.
        if (this.pxlPackageUnits != null)
            {
                foreach (CPackageUnit pUnit in this.pxlPackageUnits)
                {
                    // The loading statuses are copied into a list first and then deleted in a
                    // single lock block per unit.
                    List<CLoadingStatus> statuses = new List<CLoadingStatus>();
                    if (pUnit.pbLoadingStatusExists)
                    {
                        foreach (CLoadingStatus status in pUnit.pxlLoadingStatus)
                        {
                            statuses.Add(status);
                        }
                    }

                    if (statuses.Count > 0)
                    {
                        using (CSQL.LockDb())
                        {

                            foreach (CLoadingStatus status in statuses)
                            {
                                CSQL.pDBLocked.Delete(status);
                            }

                        }
                    }

                    // The unit's picture file is deleted unless a pending to-do still uses it; the
                    // unit row itself is deleted with the positions further down.
                    if (!string.IsNullOrEmpty(pUnit.psPictureString))
                    {
                        var delete = true;
                        if (activeToDos.Count > 0)
                            if (activeToDos.Any(t => t.psImagePath == pUnit.psPictureString))
                                delete = false;
                        if (delete == true)
                        {
                            try
                            {
                                FileInfo file = new FileInfo(pUnit.psPictureString);
                                if (file.Exists)
                                {
                                    file.Delete();
                                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Delete successfully package unit image " + pUnit.psPictureString));
                                }
                            }
                            catch (Exception ex)
                            {

                                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Delete package unit Image is not finished: " + ex.StackTrace));
                            }
                        }
                    }
                }
            }

            // DEELETE SIGNATURE IMAGE
            if (!string.IsNullOrEmpty(this.psSignatureMediaImagePath))
            {

                // The Exists check skips missing files, and I/O errors are logged instead of
                // thrown.
                try
                {
                    FileInfo file = new FileInfo(this.psSignatureMediaImagePath);
                    if (file.Exists)
                    {
                        file.Delete();
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Delete successfully signature image " + this.psSignatureMediaImagePath));
                    }
                }
                catch (Exception ex)
                {

                    Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Delete signature Image is not finished: " + ex.StackTrace));
                }
            }

            // DEELETE PAPER IMAGE
            if (!string.IsNullOrEmpty(psSignaturePaperImage))
            {

                try
                {
                    FileInfo file = new FileInfo(this.psSignaturePaperImage);
                    if (file.Exists)
                    {
                        file.Delete();
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Delete successfully paper image " + this.psSignaturePaperImage));
                    }
                }
                catch (Exception ex)
                {

                    Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Delete paper Image is not finished: " + ex.StackTrace));
                }
            }

            // Package units and positions are deleted in one lock block. An exception stops the
            // loop partway and is logged, and the rows not reached stay in place.
            try
            {
                using (CSQL.LockDb())
                {
                    if (pxlPositions != null)
                    {
                        foreach (CPosition position in pxlPositions)
                        {
                            // Positions are deleted only after their package units, and only
                            // positions whose unit list is not null.
                            if (position.pxlPackageUnits != null)
                            {
                                foreach (CPackageUnit packUnit in position.pxlPackageUnits)
                                {
                                    CSQL.pDBLocked.Delete(packUnit);
                                }
                                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Delete package units finished"));
                                CSQL.pDBLocked.Delete(position);
                            }
                        }

                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Delete positions finished"));
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Delete positions or package units is not finished: " + ex.StackTrace));
            }

        }

        /// <summary>
        /// Sets New and saves at once; no message is queued.
        /// </summary>
        public void NewOrder()
        {
            this.peRecordState = COrder.ERecordState.New;
            using (CSQL.LockDb())
            {
                CSQL.pDBLocked.Update(this);
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Update order"));
            }
        }

        /// <summary>
        /// Sets Sleep and saves at once; no message is queued.
        /// </summary>
        public void SleepOrder()
        {
            this.peRecordState = ERecordState.Sleep;
            using (CSQL.LockDb())
            {
                CSQL.pDBLocked.Update(this);
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Update order"));
            }
        }

        /// <summary>
        /// Updates only peLastStatus; peRecordState stays as it is.
        /// </summary>
        public void SetLastStatus(ERecordState state)
        {
            peLastStatus = state;
            using (CSQL.LockDb())
            {
                CSQL.pDBLocked.Update(this);
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Update order"));
            }
        }



        /// <summary>
        /// Resets an order so it can be processed again. It removes statuses and package items,
        /// clears pictures and signatures on units and positions, and restores the starting state
        /// before saving the row.
        /// </summary>
        public void SetDefaultOrder()
        {
            using (CSQL.LockDb())
            {

                // The visited address is resolved before any deletion, and throws if the order has
                // no address of the selected type.
                int i4CurrentAddressOid = GetVisitedAddress().pi4OId;

                // Only lists cached by earlier getter calls are cleared here; after Refresh, or on
                // a fresh instance, these fields are null and their statuses are left in place.
                if (m_xlStatus != null)
                {
                    foreach (CStatus xStatus in m_xlStatus)
                    {
                        CSQL.pDBLocked.Delete(xStatus);
                    }
                }


                if (m_xlPackageUnit != null)
                {
                    foreach (CPackageUnit xPackUnit in m_xlPackageUnit)
                    {
                        // Only the picture references are cleared here; the picture files
                        // themselves stay on disk.
                        xPackUnit.psPictureGuid = null;
                        xPackUnit.psPictureString = "";
                        foreach (CStatus xStatus in xPackUnit.pxlStatus)
                        {
                            CSQL.pDBLocked.Delete(xStatus);
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB delete status for order"));
                        }
                        CSQL.pDBLocked.Update(xPackUnit);
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Update package units for order"));
                    }
                }

                // Package items are deleted outright rather than reset.
                if (pxlPackageItems != null)
                {
                    foreach (CPackageItem packItem in pxlPackageItems)
                    {
                        CSQL.pDBLocked.Delete(packItem);
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB delete packItems for order"));
                    }
                }
                if (m_xlPositionList != null)
                {
                    foreach (CPosition pos in m_xlPositionList)
                    {
                        // Position signatures are cleared and the positions saved, but the
                        // positions themselves are kept.
                        pos.psSignature = "";
                        pos.psSignatureAsText = "";
                        foreach (CStatus xStatus in pos.pxlStatus)
                        {
                            CSQL.pDBLocked.Delete(xStatus);
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB delete status for order"));
                        }
                        CSQL.pDBLocked.Update(pos);
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Update position for order"));
                    }
                }

                // Deletes every status recorded at the visited address, including statuses of
                // other orders that share that address row.
                foreach (var xStatus in CSQL.pDBLocked.Table<CStatus>().Where(st => st.pi4AddressOId == i4CurrentAddressOid).OrderByDescending(x => x.pxtCreatedOn))
                {

                    CSQL.pDBLocked.Delete(xStatus);

                }
                // The order's own signature and status text are cleared so the order shows as
                // unsigned again.
                psStatusDescription = "";

                psSignature = "";
                psSignatureAsText = "";
                pbReadOnly = false;
                // In pickup-sheet mode a reset order goes back to Accept and saved, because that
                // mode starts orders accepted; otherwise it returns to New and unsaved.
                if (CConfig.pCurrent.peAppMode == CConfig.EApplicationMode.PickupSheet)
                {
                    pbSaved = true;
                    peRecordState = COrder.ERecordState.Accept;
                }
                else
                {
                    peRecordState = ERecordState.New;
                    pbSaved = false;
                }


                // Clearing pbReadyToSent together with the reset state keeps a reset order out of
                // the send path until FinishOrder marks it again.
                pbChecked = false;
                pbReadyToSent = false;

                CSQL.pDBLocked.Update(this);
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Update order"));

            }
        }
        #endregion

        /// <summary>
        /// No status row or message is created; only the state changes and is saved.
        /// </summary>
        internal void FinishOrderWithoutStatus()
        {
            // Only DirectLoad orders change state here; all others are left as they are.
            if (this.pTransportOrderType == CTransportOrder.ETransportOrderType.DirectLoad)
            {
                peRecordState = ERecordState.DirectLoadDone;
                using (CSQL.LockDb())
                {
                    CSQL.pDBLocked.Update(this);
                }
            }
        }
    }
}
