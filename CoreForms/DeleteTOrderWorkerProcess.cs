using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using ThreadInterface;

namespace CoreForms
{
    /// <summary>
    /// Periodically purges transport orders and their shipments from the local database; the base
    /// thread calls SingleWorkLoop and waits at least 3 minutes between runs.
    /// </summary>
    public class DeleteTOrderWorkerProcess : CDeleteTOrderWorkerProcessThread
    {
        public DeleteTOrderWorkerProcess()
        {
            pi4Sleep = 180000;
            pi4SleepByActivity = 180000;
        }

        /// <summary>
        /// Returns true only when a purge pass actually ran; the base loop then uses
        /// pi4SleepByActivity instead of pi4Sleep.
        /// </summary>
        protected override bool SingleWorkLoop()
        {
            int iOrderCount = 0;
            bool bRunningFlagSet = false;
            using (CSQL.LockDb())
            {
                // Only the row count is read under the lock, so an empty table skips the purge and
                // the flag checks entirely.
                iOrderCount = CSQL.pDBLocked.GetTableInfo("CTransportOrder").ToList().Count;
            }

            try
            {
                if (iOrderCount > 0)
                {
                    // Skips the pass while another purge is flagged as running or the database is
                    // being filled, so orders are not deleted while they are being inserted.
                    if (Application.pbDeleteTOrderIsRunning == false && Application.pbIsDatabaseActualInserting == false)
                    {
                        Application.pbDeleteTOrderIsRunning = true;
                        bRunningFlagSet = true;
                        List<CTransportOrder> transportOrderList = null;
                        using (CSQL.LockDb())
                        {
                            transportOrderList = CSQL.pDBLocked.Table<CTransportOrder>().ToList();
                        }
                        if (transportOrderList != null)
                        {
                            // Sent orders are purged before open orders, so DeleteOpenOrders sees
                            // only what DeleteSendOrders left behind.
                            this.DeleteSendOrders(transportOrderList);

                            if (CDriver.GetCurrentDriver() != null)
                            {
                                var setting = CDriver.GetCurrentDriver().pGeneralSettings;

                                // delete Open Orders
                                if (setting.pdxlMultiSetting.ContainsKey("DeleteOpenOrders"))
                                {
                                    int delHours = 0;
                                    // A missing or non-numeric setting leaves delHours at 0, which
                                    // disables deleting open orders.
                                    int.TryParse(setting.pdxlMultiSetting.TryGetValue("DeleteOpenOrders"), out delHours);
                                    if (delHours > 0)
                                    {
                                        DeleteOpenOrders(delHours, transportOrderList);
                                    }
                                }
                            }
                        }

                        // The running flag is reset here on the normal path and in the catch block
                        // when an exception ends the pass early.
                        Application.pbDeleteTOrderIsRunning = false;
                        return true;
                    }
                }
            }
            catch (System.Exception exception)
            {
                if (bRunningFlagSet)
                {
                    Application.pbDeleteTOrderIsRunning = false;
                }
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Exception:" + exception.StackTrace));
            }
            return false;
        }

        /// <summary>
        /// Deletes every shipment whose creation date is older than delHours, then deletes the
        /// transport order once it has no shipments left.
        /// </summary>
        private void DeleteOpenOrders(int delHours, List<CTransportOrder> transportOrderList)
        {
            foreach (var item in transportOrderList)
            {
                using (CSQL.LockDb())
                {
                    var shipments = item.pxlShipments;
                    foreach (COrder order in shipments)
                    {
                        if (!PIDevice.DeleteDateReached(delHours, order.pxtCreationDate)) continue;

                        Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Delete order with oid " + order.pi4OIdServer));
                        order.DeleteOrderLinks();
                        CSQL.pDBLocked.Delete(order);
                    }
                }
                // The shipment count is read after the deletes, so an order emptied in this pass
                // is removed in the same pass.
                if (item.pxlShipments.Count == 0)
                {
                    using (CSQL.LockDb())
                    {
                        CSQL.pDBLocked.Delete(item);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes only shipments in state RSSendOK once the order's own hour limit is reached;
        /// transport orders without shipments are deleted as well.
        /// </summary>
        private void DeleteSendOrders(List<CTransportOrder> transportOrderList)
        {
            foreach (var item in transportOrderList)
            {
                var setting = item.pSetting;
                if (setting != null && setting.pi4DeleteTransportOrderHours > 0)
                {
                    using (CSQL.LockDb())
                    {
                        // Only shipments confirmed as sent are removed, each once the hour limit is
                        // reached from its own creation; pending or failed ones stay until
                        // DeleteOpenOrders ages them out.
                        var shipments = item.pxlShipments.Where(o => o.peRecordState == COrder.ERecordState.Sent && PIDevice.DeleteDateReached(setting.pi4DeleteTransportOrderHours, o.pxtCreationDate));
                        foreach (COrder order in shipments)
                        {
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Delete order with oid " + order.pi4OIdServer));
                            order.DeleteOrderLinks();
                            CSQL.pDBLocked.Delete(order);
                        }
                    }
                    if (item.pxlShipments.Count == 0)
                    {
                        using (CSQL.LockDb())
                        {
                            CSQL.pDBLocked.Delete(item);
                        }
                    }
                }
                // This check runs even when the order has no setting or a zero hour limit, so any
                // order without shipments is removed together with its links.
                if (item.pxlShipments.Count == 0)
                {
                    using (CSQL.LockDb())
                    {
                        item.DeleteLinks();
                        CSQL.pDBLocked.Delete(item);
                    }
                }
            }
        }

        public static string GetRes(string res)
        {
            return new PIResourceStrings().GetStringResource(res);
        }
    }
}
