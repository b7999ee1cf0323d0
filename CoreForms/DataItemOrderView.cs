/*
 * Holds one row of an order list: view flags passed in by the caller, plus the COrder record read
 * from the local database by object id. The full constructor stores the flags first and then loads
 * the order while holding the database lock. pOrder is null when no row matches the id. The
 * parameterless constructor loads nothing and leaves every property at its default.
 */
using System.Linq;
using ELGeoLocationLib;
using GUILayer;
using static GUILayer.PILayoutListForOrder;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;

namespace CoreForms
{
    public class DataItemOrderView : DataItemOrder
    {
        public PIButton pStatusButton { get; set; }
        public int pi4pOrderOId { get; set; }
        public EOrderViewType peOrderViewType { get; set; }
        public string psIconResource { get; set; }
        public EOrderType peOrderType { get; set; }
        public COrder pOrder { get; set; }
        public EApplicationMode peApplicationMode { get; set; }
        public bool isSelected { get; set; }
        public string psHiddenStatusText { get; set; }
        public bool pbIsStorno { get; set; }
        public bool pbIsShipStatus { get; set; }
        public bool pbIsHidden { get; set; }
        public bool hasStatus { get; set; }

        public DataItemOrderView()
        {
        }

        public DataItemOrderView(int oidOrder, EOrderViewType orderViewType, bool firstItem, bool isStorno = false, bool isHidden = false, string sHiddenStatusText = "", bool isShipStatus = false)
        {
            this.psHiddenStatusText = sHiddenStatusText;
            this.pbIsHidden = isHidden;
            this.pbIsStorno = isStorno;
            this.pbIsShipStatus = isShipStatus;
            this.isSelected = false;
            this.pbIstFirstRow = firstItem;

            pi4pOrderOId = oidOrder;
            peOrderViewType = orderViewType;

            // LockDb returns a disposable guard. pDBLocked is read only inside the using block, so
            // the query runs while the lock is held and the lock is released even if it throws.
            using (CSQL.LockDb())
            {
                pOrder = CSQL.pDBLocked.Table<COrder>().Where(o => o.pi4OId == this.pi4pOrderOId).FirstOrDefault();
            }
        }
        public enum EApplicationMode
        {
            Normal = 0,
            PickupSheet = 1
        }
        public enum EOrderType : int
        {
            /// <summary>
            /// The values are explicit and not in declaration order (Pickup is 1, Shipment 2).
            /// Converting stored integers depends on these numbers, not on the order listed.
            /// </summary>
            Shipment = 2,
            Pickup = 1,
            FTL = 3,
            Loading = 4,
            Unloading = 5
        }
        public enum EOrderViewType
        {
            Normal = 0,
            Special,
            DirectLoad,
        }
    }
}
