using System.Collections.Generic;
using System.Linq;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;

namespace CoreForms.NonGUI
{
    /// <summary>
    ///     Class to handle status sending
    /// </summary>
    internal class StatusSendManager
    {
        /// <summary>
        /// Holds no state; the constructor does nothing.
        /// </summary>
        public StatusSendManager()
        {
        }

        /// <summary>
        /// Queues the status of the button for the non-clone shipments of the transport order as a
        /// transport order status (no tour stop), as the tour form does when no order is chosen.
        /// Pickups with a loading status use the loading status code.
        /// </summary>
        public void SendStatus(ButtonEventWithParameter withPara, CTransportOrder transportOrder, string reason)
        {
            List<COrder> xlOrders;
            using (CSQL.LockDb())
            {
                xlOrders = transportOrder.pxlShipments.Where(s => !s.pbIsClone).ToList();
            }
            string sCode = withPara.psStatusCode;
            if (withPara.pbHasLoadingStatus && xlOrders.Count > 0 && xlOrders[0].peOrderType == COrder.EOrderType.Pickup)
                sCode = withPara.psStatusCodeLoading;

            CAppDB.CreateStatusTodo(-1, sCode, withPara.peStatusType, xlOrders, withPara.psExtraValue, withPara.psExtraValue2,
                true, reason, withPara.pxlSignatures, false, false, transportOrder);
        }
    }
}
