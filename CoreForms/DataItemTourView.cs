/*
 * Defines two tour view models. ActuellTour bundles a status button, a tour stop and its row with
 * a reload flag. DataItemTourView describes one tour stop row. Its full constructor derives the
 * inherited isHidden and isStorno flags from the view type, then loads the CTourStop by object id
 * under the database lock; pTourStop stays null when no row matches. Both constructors create an
 * empty list for the stop's order rows.
 */
using System.Collections.Generic;
using System.Linq;
using CoreForms;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using static GUILayer.PILayoutListForTour;

namespace CoreForms
{
    public class ActuellTour
    {
        public PIButton pStatusButton { get; set; }
        public CTourStop pTourStop { get; set; }
        public DataItemTourView pTourItem { get; set; }
        public bool pbReload { get; set; }
    }



    public class DataItemTourView : DataItemTour
    {
        public PILabel pLblStatusInfo { get; set; }
        public List<DataItemOrderView> pxlDataItemOrderView { get; set; }
        public int pi4pTourStopOId { get; set; }
        public ETourStopViewType peTourStopViewType { get; set; }
        public PIButton btnTourstop { get; set; }
        public string psIconResource { get; set; }
        public CTourStop pTourStop { get; set; }
        public EApplicationMode peApplicationMode { get; set; }


        public DataItemTourView() {
            pxlDataItemOrderView = new List<DataItemOrderView>();
        }

        public DataItemTourView(int oidTourStop, ETourStopViewType tourViewType) {
            pxlDataItemOrderView = new List<DataItemOrderView>();

            pi4pTourStopOId = oidTourStop;
            peTourStopViewType = tourViewType;
            // For example, Hidden gives isHidden true and isStorno false, while STORNO gives the
            // reverse. Normal, Special and DirectLoad leave both flags false.
            isHidden = tourViewType == ETourStopViewType.Hidden;
            isStorno = tourViewType == ETourStopViewType.STORNO;

            using (CSQL.LockDb())
            {
                pTourStop = CSQL.pDBLocked.Table<CTourStop>().Where(o => o.pi4OId == this.pi4pTourStopOId).FirstOrDefault();
            }
        }

        public enum EApplicationMode
        {
            Normal = 0,
            PickupSheet = 1
        }
        /// <summary>
        /// Special and DirectLoad implicitly take 1 and 2, the same numbers as in the order rows'
        /// EOrderViewType.
        /// </summary>
        public enum ETourStopViewType
        {
            Normal = 0,
            Special,
            DirectLoad,
            Hidden,
            STORNO
        }
    }
}
