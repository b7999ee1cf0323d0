namespace CoreForms
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    using Android.Runtime;
    using Android.Content;
    using Android.Views;
    using Android.Widget;
    using AndroidX.ViewPager.Widget;

    using SQLite;

    using GUILayer;
    using BaseLib;
    using Android.OS;
    using Android.Graphics;
    using DatabaseLib;
    using Fennenix.Mobil.BaseLib;
    using Android.Graphics.Drawables;
    using GeoLocationService;
    using AndroidX.GridLayout.Widget;
    using AndroidX.Fragment.App;

    #endregion Using Directives

    public partial class frmTourDetails : PIForm
    {
        /// <summary>
        /// Finishes a status action once its parameters are in m_psShipmentStatusPara. All view
        /// changes are posted through RunOnUiThread, so this can run on a worker thread. The actual
        /// status writes in SendStatus run on their own threads, so they may still be in progress
        /// while this method marks the stop ended and saves it.
        /// </summary>
        public void WaitingAction()
        {
            // Nothing happens if no parameters were stored. In that case the wait dialog is not
            // closed here either, because that step is inside the null check.
            ButtonEventWithParameter withPara = m_psShipmentStatusPara;
            if (m_psShipmentStatusPara != null)
            {
                // The first status goes only to the selected shipments that have no status yet.
                // The flag false passed here still lets SendStatus choose the order branch when
                // that list has items.
                this.SendStatus(withPara, actuellTour.pTourStop.pxlSelectedShipmentsWithOutStatus, false, withPara.psReason);

                // When pbFinish is set, a second, order level status is sent for every shipment of
                // the stop, and then the stop itself is closed.
                if (m_psShipmentStatusPara.pbFinish)
                {
                    // This is a new parameter object with the fixed code "15S" and type
                    // OrderStatus. It reuses the reason entered for the first status on the next
                    // call.
                    ButtonEventWithParameter withPara1 = new ButtonEventWithParameter();
                    withPara1.pbCreateStatus = true;
                    withPara1.psStatusCode = "15S";
                    withPara1.peStatusType = CStatusCode.EStatusType.OrderStatus;

                    // This second SendStatus gets pxlShipments, the full shipment list, rather
                    // than only the shipments without a status, so every order of the stop
                    // receives this code.
                    this.SendStatus(withPara1, actuellTour.pTourStop.pxlShipments, false, withPara.psReason);

                    // statusPager may not exist. In that case only the main pager is reset to page
                    // 0.
                    if (statusPager != null)
                    {
                        RunOnUiThread(() =>
                        {
                            statusPager.SetCurrentItem(0, true);
                            pager.SetCurrentItem(0, true);
                        });

                    }
                    else
                    {
                        RunOnUiThread(() =>
                        {
                            pager.SetCurrentItem(0, true);
                        });
                    }
                    // The popup is closed in a separate posted action. It runs after the pager
                    // reset because actions posted to the UI thread run in the order they were
                    // posted.
                    RunOnUiThread(() =>
                    {
                        ClosePopUpDialog();
                    });

                    // Set TourStop to finished
                    actuellTour.pTourStop.isSelected = false;
                    // The stop is marked ended here, before CheckForRollcardEnd runs. That
                    // check requires every stop of the transport order to be ended or
                    // cancelled, so this stop has to be ended first.
                    actuellTour.pTourStop.peStatus = CTourStop.EStatus.END;

                    // pxlTourStops holds its own object for this stop, found by matching server
                    // OId. That copy is set to END as well, so the list shows the same state as
                    // actuellTour.pTourStop.
                    CTourStop item = pxlTourStops.Where(s => s.pi4ServerOId == actuellTour.pTourStop.pi4ServerOId).FirstOrDefault();
                    if (item != null)
                    {
                        item.peStatus = CTourStop.EStatus.END;
                        item.isSelected = false;
                    }

                    // Both objects are saved under a single database lock, so the list copy and
                    // the current stop are written together.
                    using (CSQL.LockDb())
                    {
                        CSQL.pDBLocked.Update(item);
                        CSQL.pDBLocked.Update(actuellTour.pTourStop);
                    }
                    // The view refresh is posted only after both saves have been made.
                    RunOnUiThread(() =>
                    {
                        UpdateTourStopView(false, null, true);
                    });


                    // This check must run before pTourStop is cleared two lines below, because it
                    // reads the transport order through pTourStop.
                    bool bTourStopIsLastOne = CheckForRollcardEnd(actuellTour.pTourStop.pTransportOrder);
                    // Clearing the status button and the stop leaves actuellTour with no current
                    // stop. SendStatus calls that are already running keep the stop they captured
                    // when they started.
                    actuellTour.pStatusButton = null;
                    actuellTour.pTourStop = null;

                    // Return to the main menu if the last stop is done
                    if (bTourStopIsLastOne)
                    {
                        // When the whole transport order is done, a fresh main menu form is
                        // created and its burger, lifecycle and back callbacks are wired the same
                        // way as in ClickMenu case 2 before it is shown.
                        RunOnUiThread(() =>
                        {
                            frmMainMenuMan currentForm = (frmMainMenuMan)this.CreateForm(typeof(frmMainMenuMan));
                            currentForm.BurgerItemSelected = new Action<IMenuItem>(currentForm.BurgerMenuItemSelected);
                            currentForm.FormPauseAction = new Action(currentForm.FormOnPause);
                            currentForm.FormResumeAction = new Action(currentForm.FormOnResume);
                            currentForm.FormStartAction = new Action(currentForm.FormOnStart);
                            currentForm.FormStopAction = new Action(currentForm.FormOnStop);
                            currentForm.BackAction = new Action(currentForm.BackAction_Click);
                            currentForm.Show(false);

                        });
                    }
                }
                else
                {
                    // If the stop is not finished, the pager goes back to page 0, the scroll view
                    // is refreshed and the popup is closed, all in one UI action, and the stop
                    // stays current.
                    RunOnUiThread(() =>
                    {
                        if (statusPager != null)
                        {
                            statusPager.SetCurrentItem(0, true);
                            pager.SetCurrentItem(0, true);
                        }
                        else
                        {
                            pager.SetCurrentItem(0, true);
                        }
                        UpdateScrollView(true);
                        ClosePopUpDialog();
                    });

                }

                // Both branches reach this step, so the wait dialog is closed after every handled
                // action, if the dialog exists.
                RunOnUiThread(() =>
                {
                    if (waitingDialog != null)
                    {
                        waitingDialog.Close(true);
                    }
                });
            }
        }


        /// <summary>
        /// Only closes the popup. Unlike the other handlers, it has no double-tap guard.
        /// </summary>
        public void btnCancelTrailerChangeOk_Click()
        {
            ClosePopUpDialog();
        }
        
        /// <summary>
        /// Taps that come within 1500 ms of the last accepted tap are logged and ignored. An
        /// ignored tap does not reset mLastClickTime, so the window counts from the last accepted
        /// tap. Example: accepted at 10000, tap at 11200 ignored, tap at 11600 accepted.
        /// </summary>
        public void btnCancelTrailerChangeCancel_Click()
        {
            if ((SystemClock.ElapsedRealtime() - mLastClickTime) < 1500L)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(),mLastClickTime)));
                return;
            }
            mLastClickTime = SystemClock.ElapsedRealtime();

            ViewPager viewpager = (ViewPager)pager.pView.FindViewById(PIResourceExternal.GetId("view_pagerall"));
            // Only the first selected shipment decides the page. Pickups go to page 7, any other
            // order type goes to page 3, and an empty selection goes back to page 0.
            if (actuellTour.pTourStop.pxlSelectedShipments.Count > 0)
            {
                if (actuellTour.pTourStop.pxlSelectedShipments.FirstOrDefault().peOrderType == DatabaseLib.COrder.EOrderType.Pickup)
                {
                    pager.SetCurrentItem(7, true);
                }
                else
                {
                    pager.SetCurrentItem(3, true);
                }
            }
            else
            {
                pager.SetCurrentItem(0, true);
            }
        }

        /// <summary>
        /// Same guard and page choice as btnCancelTrailerChangeCancel_Click: a 1500 ms window, then
        /// page 7 for a pickup first shipment, page 3 for others, and page 0 when nothing is
        /// selected.
        /// </summary>
        public void btnCompleteOrderCancel_Click()
        {
            if (Android.OS.SystemClock.ElapsedRealtime() - mLastClickTime < 1500L)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            mLastClickTime = SystemClock.ElapsedRealtime();

            var viewpager = (ViewPager)pager.pView.FindViewById(PIResourceExternal.GetId("view_pagerall"));
            if (actuellTour.pTourStop.pxlSelectedShipments.Count > 0)
            {
                if (actuellTour.pTourStop.pxlSelectedShipments.FirstOrDefault().peOrderType == DatabaseLib.COrder.EOrderType.Pickup)
                {
                    pager.SetCurrentItem(7, true);
                }
                else
                {
                    pager.SetCurrentItem(3, true);
                }
            }
            else
            {
                pager.SetCurrentItem(0, true);
            }
        }
        /// <summary>
        /// Returns true only when the order is not null and every one of its stops is ended or
        /// cancelled. In that case the order is saved as Finished and the tour timer is stopped. A
        /// null order returns false with no side effects.
        /// </summary>
        private bool CheckForRollcardEnd(DatabaseLib.CTransportOrder tActiveOrder)
        {
            if (tActiveOrder != null)
            {
                // All returns true for an empty list, so an order with no tour stops counts as
                // complete and is closed.
                if (tActiveOrder.pxlTourStops.All(ts => ts.peStatus == CTourStop.EStatus.END || ts.peStatus == CTourStop.EStatus.STORNO))
                {
                    tActiveOrder.peTransportOrderStatus = CTransportOrder.ETransportOrderStatus.End;
                    using (CSQL.LockDb())
                    {
                        CSQL.pDBLocked.Update(tActiveOrder);
                    }
                    // The tour timer is stopped only after the End status has been saved.
                    LocationUpdatesService.StopTourTimer();
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Uses a shorter guard window of 1000 ms, as the other dialog and confirm handlers do.
        /// </summary>
        public void btnDialogOk_Click()
        {
            if ((SystemClock.ElapsedRealtime() - mLastClickTime) < 1000L)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            mLastClickTime = SystemClock.ElapsedRealtime();

            // The reason field is read from the pager's view. Whether or not the field is found,
            // the popup is closed afterwards.
            EditText txtReason = ((View)((GUILayer.PIViewPager)pager).pView.FindViewById(PIResourceExternal.GetId("txtReason"))) as EditText;
            if (txtReason != null)
            {
                String sReason = txtReason.Text;
            }
            ClosePopUpDialog();

        }
        /// <summary>
        /// Moves to pager page 5 and sets the menu layout height to 200. btnConfirmCancel_Click
        /// goes to page 6 and restores the default height instead.
        /// </summary>
        public void btnDialogCancel_Click()
        {
            if ((SystemClock.ElapsedRealtime() - mLastClickTime) < 1000L)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            mLastClickTime = SystemClock.ElapsedRealtime();

            pager.SetCurrentItem(5, true);

            menuLayout.SetHeight(200);
        }

        public void btnConfirmCancel_Click()
        {
            if ((SystemClock.ElapsedRealtime() - mLastClickTime) < 1000L)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            mLastClickTime = SystemClock.ElapsedRealtime();

            pager.SetCurrentItem(6, true);

            menuLayout.SetDefaultHeight();
        }

        /// <summary>
        /// Starts a new thread for each call and returns at once, so the caller does not wait for
        /// the status writes and cannot see their errors. The optional parameters choose the
        /// branch: a non-empty choosenOrders list uses the stop's server OId, otherwise the
        /// shipments of tOrder are sent with id -1.
        /// </summary>
        public void SendStatus(ButtonEventWithParameter withPara, List<DatabaseLib.COrder> choosenOrders = null, bool isTransportOrderStatus = false, string reason = "")
        {
            // The stop is read once on the calling thread, before the thread starts. It can be
            // null when actuellTour or its stop is null.
            CTourStop callerTourStop = actuellTour?.pTourStop;
            new Thread(new ThreadStart(delegate
            {
                // When orders are given, the status is tied to the server OId of the stop that was
                // current when this method was called, even if WaitingAction clears it afterwards.
                if (choosenOrders != null && choosenOrders.Count > 0)
                {
                    int iTransportOrderOID = 0;

                    // callerTourStop is used here without a null check, so this branch needs a
                    // current stop whenever orders are passed in.
                    iTransportOrderOID = callerTourStop.pi4ServerOId;
                    // With pbHasLoadingStatus set, only the first chosen order's type decides
                    // whether psStatusCodeLoading or psStatusCode is used. That one code then goes
                    // to every order in the list.
                    if (withPara.pbHasLoadingStatus)
                    {
                        // Pickups use a separate loading status code
                        if (choosenOrders.FirstOrDefault().peOrderType == COrder.EOrderType.Pickup)
                        {
                            CAppDB.CreateStatusTodo(iTransportOrderOID, withPara.psStatusCodeLoading, withPara.peStatusType, choosenOrders,
                                withPara.psExtraValue, withPara.psExtraValue2, false, reason, withPara.pxlSignatures,
                                withPara.pbHiddenStatus, withPara.pbShipStatus);
                        }
                        else
                        {
                            CAppDB.CreateStatusTodo(iTransportOrderOID, withPara.psStatusCode, withPara.peStatusType, choosenOrders,
                                withPara.psExtraValue, withPara.psExtraValue2, false, reason, withPara.pxlSignatures,
                                withPara.pbHiddenStatus, withPara.pbShipStatus);
                        }
                    }
                    else
                    {
                        CAppDB.CreateStatusTodo(iTransportOrderOID, withPara.psStatusCode, withPara.peStatusType, choosenOrders,
                            withPara.psExtraValue, withPara.psExtraValue2, false, reason, withPara.pxlSignatures,
                            withPara.pbHiddenStatus, withPara.pbShipStatus);
                    }
                    CTourStop tourStop = callerTourStop;
                    if (tourStop != null && withPara.peStatusType == CStatusCode.EStatusType.PositionStatus)
                    {
                        tourStop.psLastStatusIcon = withPara.psNormalResourceIcon;
                        using (CSQL.LockDb())
                        {
                            CSQL.pDBLocked.Update(tourStop);
                        }
                    }
                    else if (withPara.peStatusType == CStatusCode.EStatusType.Reason)
                    {
                        // The icon is set on every chosen order in memory, and then all of them
                        // are saved in a single UpdateAll under one lock.
                        foreach (COrder v in choosenOrders)
                        {
                            v.psLastStatusIcon = withPara.psNormalResourceIcon;
                        }
                        using (CSQL.LockDb())
                        {
                            CSQL.pDBLocked.UpdateAll(choosenOrders);
                        }
                    }
                }
                else
                {
                    // This branch is used when no orders are given, including an empty list. The
                    // list starts empty, so it stays empty when tOrder is null.
                    List<COrder> SelectedOrders = new List<COrder>();
                    if (tOrder != null)
                    {
                        using (CSQL.LockDb())
                        {
                            // Clone shipments are left out, so only the shipments with pbIsClone
                            // false receive the status.
                            SelectedOrders = tOrder.pxlShipments.Where(s => !s.pbIsClone).ToList();
                            // An order that has already ended keeps End. Any other status is saved
                            // as Active.
                            if (tOrder.peTransportOrderStatus != CTransportOrder.ETransportOrderStatus.End)
                            {
                                tOrder.peTransportOrderStatus = CTransportOrder.ETransportOrderStatus.Active;
                                CSQL.pDBLocked.Update(tOrder);
                            }
                        }

                        // The refresh is posted after the Active save, so
                        // UpdateTourStopViewWithAcceptedRollCard reads Active from the database
                        // when tOrder is the transport order of the first list item.
                        RunOnUiThread(() =>
                        {
                            this.UpdateTourStopViewWithAcceptedRollCard();
                        });
                    }

                    // If tOrder is null, SelectedOrders is empty and FirstOrDefault returns null, so
                    // the non-pickup status code is used.
                    if (withPara.pbHasLoadingStatus)
                    {
                       

                        if (SelectedOrders.FirstOrDefault()?.peOrderType == COrder.EOrderType.Pickup)
                        {
                            // Here the id is always -1, the fourth argument is true, and the
                            // hidden and ship flags are always false, unlike the order branch,
                            // which passes false and the flags from withPara.
                            CAppDB.CreateStatusTodo(-1, withPara.psStatusCodeLoading, withPara.peStatusType, SelectedOrders,
                                 withPara.psExtraValue, withPara.psExtraValue2, true, reason, withPara.pxlSignatures,
                                 false, false);
                        }
                        else
                        {
                            CAppDB.CreateStatusTodo(-1, withPara.psStatusCode, withPara.peStatusType, SelectedOrders,
                                 withPara.psExtraValue, withPara.psExtraValue2, true, reason, withPara.pxlSignatures,
                                false, false);
                        }
                    }
                    else
                    {
                        CAppDB.CreateStatusTodo(-1, withPara.psStatusCode, withPara.peStatusType, SelectedOrders,
                             withPara.psExtraValue, withPara.psExtraValue2, true, reason, withPara.pxlSignatures,
                            false, false);
                    }
                }
            })).Start();
        }

        /// <summary>
        /// After the 1000 ms guard, the customer setting decides whether the status is sent now or
        /// after the signature page.
        /// </summary>
        public void btnConfirmOK_Click(ButtonEventWithParameter withPara)
        {
            if ((SystemClock.ElapsedRealtime() - mLastClickTime) < 1000L)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            mLastClickTime = SystemClock.ElapsedRealtime();

            // Every customer setting except QUAVEVIO goes to the signature page, 25, first. QUAVEVIO
            // sends the status straight away and starts the tour timer.
            if (Application.peCustomerSetting != Application.ECustomerSetting.QUAVEVIO)
            {
                menuLayout.SetDefaultSignatureHeight();
                pager.SetCurrentItem(25, true);
            }
            else
            {
                // SendStatus is called without orders, so it uses tOrder. Because SendStatus
                // returns before its thread finishes, the view refresh and the timer start can run
                // before the status is written.
                ClosePopUpDialog();
                SendStatus(withPara);
                UpdateTourStopView(false, null, true);
                GeoLocationService.LocationUpdatesService.StartTourTimer(true);
            }
        }

        /// <summary>
        /// Reloads the transport order of the first listed stop from the database by server OId,
        /// updates the visibility of the stop buttons from its status, and then saves that order as
        /// End.
        /// </summary>
        private void UpdateTourStopViewWithAcceptedRollCard()
        {
            if (this.lsTourStops != null)
            {
                try
                {
                    // If dataItems is empty or the first item has no stop or order, an exception
                    // is raised here. It is caught below, and nothing is changed.
                    var currentTOrder = ((DataItemTourView)this.lsTourStops.dataItems.FirstOrDefault()).pTourStop.pTransportOrder;
                    CTransportOrder transportOrder = null;
                    using (CSQL.LockDb())
                    {
                        // The list holds an in-memory object. The stored row is read again so that
                        // the status check uses the value that was saved last.
                        transportOrder = CSQL.pDBLocked.Table<CTransportOrder>().Where(t => t.pi4ServerOId == currentTOrder.pi4ServerOId).FirstOrDefault();
                    }

                    if (transportOrder != null)
                    {
                        foreach (DataItemTourView tItem in this.lsTourStops.dataItems)
                        {
                            CTourStop currentTourStopView = tItem.pTourStop;
                            PIButton button = tItem.btnTourstop;
                            // While the stored order is Active, every stop button in the list is
                            // hidden. Null buttons are skipped.
                            if (transportOrder.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active)
                            { //transport order was in status "WithStat"
                                if (button != null)
                                {
                                    button.pbVisible = false;
                                }

                            }
                            else if (transportOrder.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active)
                            {   //status wich has to be changed is "Loading"
                                if (null != button)
                                {
                                    button.pbVisible = true;
                                }
                            }
                        }

                        // The End status is written after the button loop, inside its own lock.
                        using (CSQL.LockDb())
                        {
                            transportOrder.peTransportOrderStatus = CTransportOrder.ETransportOrderStatus.End;
                            CSQL.pDBLocked.Update(transportOrder);
                        }
                    }
                }
                catch (Exception)
                {

                }


            }
        }

        /// <summary>
        /// Adds one entry per order of the stop to both the layout list and the tour item's own
        /// list, loading shipments first and then unloading shipments.
        /// </summary>
        private void FillOrderForTour(CTourStop cTourStop, DataItemTourView tourItem, PILayoutListForOrder lstOrdersForTour)
        {
            // i counts across both loops, so only the very first order overall gets first as true.
            // Example: with two loading and one unloading order, only the first loading one is
            // first. With no loading orders, the first unloading order is first.
            int i = 0;
            foreach (var tOrder in cTourStop.pxlLoadingShipments)
            {
                // Loading entries are built directly, with every flag except first set to false,
                // and the database is not read for them.
                if (i == 0)
                {
                    var item = new DataItemOrderView(tOrder.pi4OId, DataItemOrderView.EOrderViewType.Normal,
                        true, false, false, "", false); ;

                    lstOrdersForTour.Add(item);
                    tourItem.pxlDataItemOrderView.Add(item);
                }
                else
                {
                    var item = new DataItemOrderView(tOrder.pi4OId, DataItemOrderView.EOrderViewType.Normal,
                        false, false, false, "", false); ;
                    lstOrdersForTour.Add(item);
                    tourItem.pxlDataItemOrderView.Add(item);
                }

                i++;
            }

            // Unloading entries go through GetDataItemView, which reads every database copy of the
            // order to set its flags.
            foreach (var tOrder in cTourStop.pxlUnloadingShipments)
            {
                if (i == 0)
                {
                    DataItemOrderView window = null;
                    window = GetDataItemView(tOrder, true);

                    lstOrdersForTour.Add(window);
                    tourItem.pxlDataItemOrderView.Add(window);
                }
                else
                {
                    DataItemOrderView window1 = null;
                    window1 = GetDataItemView(tOrder, false);
                    lstOrdersForTour.Add(window1);
                    tourItem.pxlDataItemOrderView.Add(window1);
                }
                i++;
            }
        }

        /// <summary>
        /// Builds the view item from every local copy of the order that shares the same server id.
        /// A cancelled stop takes priority, then a hidden status, then a ship status.
        /// </summary>
        private DataItemOrderView GetDataItemView(DatabaseLib.COrder order, bool first)
        {
            DataItemOrderView window = null;

            using (CSQL.LockDb())
            {
                // Each local row with the same server id is read, so one server order can produce
                // several rows here. The lock is held until the view item has been built.
                var newR = CSQL.pDBLocked.Table<COrder>().Where(t => t.pi4OIdServer == order.pi4OIdServer).ToList();

                bool bOrderIsFinished = false;
                // If any copy belongs to a stop that is STORNO, the search stops. The fourth
                // constructor argument is then true, and no status checks are made.
                foreach (DatabaseLib.COrder o in newR)
                {
                    if (o.pTourStop != null && o.pTourStop.peStatus == CTourStop.EStatus.STORNO)
                    {
                        bOrderIsFinished = true;
                        break;
                    }
                }

                if (bOrderIsFinished)
                {
                    window = new DataItemOrderView(order.pi4OId,
                                DataItemOrderView.EOrderViewType.Normal, first, true, false, "", false);
                }
                else if (newR.Any(o => o.pxlStatus.Any(s => s.pbIsHiddenStatus)))
                {
                    DatabaseLib.CStatus stateToViewInList = null;

                    // The loop stops after the first copy, so the abbreviation comes from the
                    // first hidden status of the first row only. If that row has no hidden status,
                    // the entry still gets the hidden flag, but with an empty abbreviation.
                    foreach (DatabaseLib.COrder o in newR)
                    {
                        stateToViewInList = o.pxlStatus.Where(s => s.pbIsHiddenStatus).FirstOrDefault();
                        break;
                    }

                    if (stateToViewInList != null)
                    {
                        // The code is looked up as a Reason status. If no code is found, the entry
                        // keeps the hidden flag with an empty abbreviation.
                        CStatusCode foundStatusCode = CStatusCode.GetStatusForCode(stateToViewInList.ps4StatusCode, CStatusCode.EStatusType.Reason);
                        if (foundStatusCode != null)
                        {
                            window = new DataItemOrderView(order.pi4OId, DataItemOrderView.EOrderViewType.Normal,
                                    first, false , true, foundStatusCode.psAbbreviation, false);
                        }
                        else
                        {
                            window = new DataItemOrderView(order.pi4OId,
                                    DataItemOrderView.EOrderViewType.Normal, first, false, true, "", false);
                        }
                    }
                    else
                    {
                        window = new DataItemOrderView(order.pi4OId,
                                    DataItemOrderView.EOrderViewType.Normal, first, false, true, "", false);
                    }
                }
                else if(newR.Any(o=>o.pxlStatus.Any(s=>s.pbIsShipStatus)))
                {
                    // A ship status on any copy sets the last constructor argument. The other
                    // flags stay false.
                    window = new DataItemOrderView(order.pi4OId, DataItemOrderView.EOrderViewType.Normal,
                        first,false,false, "", true);
                }
                else
                {
                    // With no cancelled stop and no hidden or ship status, only first is passed
                    // through.
                    window = new DataItemOrderView(order.pi4OId,
                       DataItemOrderView.EOrderViewType.Normal, first, false, false, "", false);
                }
            }

            return window;
        }

        /// <summary>
        /// Adds five drawer items with ids 1 to 5. Item 1 is the only one created with true as its
        /// fourth argument.
        /// </summary>
        private void FillBurger()
        {
            this.left_drawer.Add(new BurgerListViewItem(1, "burgermenue_mt_lkw_base", GetRes("TitleLabelTourOverview"), true, pItemColor, pTextColor));
            this.left_drawer.Add(new BurgerListViewItem(2, "burgermenue_bms_start_base", GetRes("AppMainMenu"), false, pItemColor, pTextColor));
            this.left_drawer.Add(new BurgerListViewItem(3, "burgermenue_mt_finishedstops_base", GetRes("TitleLabelFinishedStops"), false, pItemColor, pTextColor));
            this.left_drawer.Add(new BurgerListViewItem(4, "burgermenue_bms_einstellungen_base", GetRes("TitleLabelSettings"), false, pItemColor, pTextColor));
            this.left_drawer.Add(new BurgerListViewItem(5, "burgermenue_bms_beenden_base", GetRes("TitleLabelExit"), false, pItemColor, pTextColor));
        }

        /// <summary>
        /// Only the Home id is forwarded to OptionSelected. Any other item id is ignored here.
        /// </summary>
        public void BurgerMenuItemSelected(IMenuItem item)
        {
            PIListView list = GetControl<PIListView>("left_drawer");
            PIDrawerLayout drawer = GetControl<PIDrawerLayout>("drawer_layout");

            if (item.ItemId == Android.Resource.Id.Home)
            {
                OptionSelected(item);
            }
        }

        /// <summary>
        /// The drawer is closed first when it is open, for every value, so a value with no case in
        /// the switch, such as 1, only closes the drawer.
        /// </summary>
        public void ClickMenu(int iValue)
        {
            PIDrawerLayout drawer = GetControl<PIDrawerLayout>("drawer_layout");
            if (drawer.IsBurgerOpen(this.left_drawer))
            {
                drawer.CloseBurger(this.left_drawer);
            }

            // Values 2, 3 and 4 create a form, wire its callbacks and show it. The main menu form
            // gets pause, start and stop callbacks, while the finished stops and settings forms
            // get only resume, burger and back.
            switch (iValue)
            {
                case 2:
                    frmMainMenuMan form = (frmMainMenuMan)this.CreateForm(typeof(frmMainMenuMan));

                    form.BurgerItemSelected = new Action<IMenuItem>(form.BurgerMenuItemSelected);
                    form.FormPauseAction = new Action(form.FormOnPause);
                    form.FormResumeAction = new Action(form.FormOnResume);
                    form.FormStartAction = new Action(form.FormOnStart);
                    form.FormStopAction = new Action(form.FormOnStop);
                    form.BackAction = new Action(form.BackAction_Click);
                    form.Show(false);

                    break;
                case 3:
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Starting finished stops"));
                    frmFinishedStops forms = (frmFinishedStops)this.CreateForm(typeof(frmFinishedStops));
                    forms.FormResumeAction = new Action(forms.FormOnResume);
                    forms.BurgerItemSelected = new Action<IMenuItem>(forms.BurgerMenuItemSelected);
                    forms.BackAction = new Action(forms.BackAction_Click);
                    forms.Show(false);
                    break;
                case 4:
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Starting settings"));
                    frmSettings frm2 = (frmSettings)this.CreateForm(typeof(frmSettings));
                    frm2.FormResumeAction = new Action(frm2.FormOnResume);
                    frm2.BurgerItemSelected = new Action<IMenuItem>(frm2.BurgerMenuItemSelected);
                    frm2.BackAction = new Action(frm2.BackAction_Click);
                    frm2.Show(false);
                    break;

                case 5:
                    // Value 5 runs this form's own back action.
                    BackAction_Click();
                    break;
            }

        }

        /// <summary>
        /// Static entry point that runs the back action on the form instance held in pInstance.
        /// </summary>
        public static void ExitApp()
        {
            pInstance.BackAction_Click();
        }
    }
}
