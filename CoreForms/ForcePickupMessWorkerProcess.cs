/*
 * Every five minutes (300000 ms whether or not work was done), collects the pickup orders of the
 * current driver's transport orders that are still New and not clones, and shows them in one
 * dialog on the UI thread. The dialog flag is set before the dialog opens and cleared only in its
 * callback, so no later loop opens a second dialog while one is showing. When the dialog closes,
 * the pickups whose ids are among the selected items are set to Accept and saved one at a time.
 */
using System.Collections.Generic;
using System.Linq;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;

namespace CoreForms
{
    /// <summary>
    /// ForcePickupMessWorkerProcess asks the driver about the pickup orders of his tours that he
    /// has not accepted yet: they are listed in the force-pickup dialog on the top form, and the
    /// ticked ones are accepted. Unticked orders are asked for again in the next loop.
    /// </summary>
    public class ForcePickupMessWorkerProcess : CBackgroundWorkerThread
    {
        bool m_bDialogOpen;

        public ForcePickupMessWorkerProcess()
        {
            pi4Sleep = 300000;
            pi4SleepByActivity = 300000;
        }

        protected override bool SingleWorkLoop()
        {
            CDriver driver = CDriver.GetCurrentDriver();
            PIForm form = PIForm.pTopForm;
            // Without a driver or a top form, the loop returns false and tries again after
            // pi4Sleep.
            if (driver == null || form == null || m_bDialogOpen)
                return false;
            List<COrder> pickups;
            using (CSQL.LockDb())
            {
                // Both queries are turned into lists before the in-memory filtering, and tourIds
                // holds the local ids of the driver's transport orders.
                List<int> tourIds = CSQL.pDBLocked.Table<CTransportOrder>().Where(t => t.pi4DriverOId == driver.pi4OId).ToList().Select(t => t.pi4OId).ToList();
                pickups = CSQL.pDBLocked.Table<COrder>().Where(o => o.peOrderType == COrder.EOrderType.Pickup && o.peRecordState == COrder.ERecordState.New && !o.pbIsClone).ToList()
                    .Where(o => tourIds.Contains(o.pi4OTransportOrderId)).ToList();
            }
            if (pickups.Count == 0)
                return false;
            // Keyed by order id, so the dialog receives the orders in ascending id order; a sender
            // address without a city gives a null psAddress.
            SortedDictionary<int, PIAlertBoxForForcePickup.OrderObject> orders = new SortedDictionary<int, PIAlertBoxForForcePickup.OrderObject>();
            foreach (COrder order in pickups)
                orders.Add(order.pi4OId, new PIAlertBoxForForcePickup.OrderObject { pi4OrderOId = order.pi4OId, psReference = order.psReference, psAddress = order.pSenderAddress?.psCity });
            m_bDialogOpen = true;
            PIResourceStrings res = new PIResourceStrings();
            form.RunOnUiThread(() => form.ForcePickupAlertBox(res.GetStringResource("ForcePickupTitle"), res.GetStringResource("ForcePickupText"), PIAlertBoxBase.EAlertBoxButtons.Ok, PIAlertBoxBase.EDialogIcons.None, args =>
            {
                m_bDialogOpen = false;
                // A null selection leaves every pickup in state New.
                if (PIAlertBoxForForcePickup.lstSelectedItems == null)
                    return;
                // pickups is the list captured when the dialog opened, so the orders are not
                // reloaded before they are accepted.
                foreach (COrder order in pickups.Where(o => PIAlertBoxForForcePickup.lstSelectedItems.ContainsKey(o.pi4OId)))
                {
                    order.peRecordState = COrder.ERecordState.Accept;
                    using (CSQL.LockDb())
                        CSQL.pDBLocked.Update(order);
                }
            }, -1, orders));
            return true;
        }
    }
}
