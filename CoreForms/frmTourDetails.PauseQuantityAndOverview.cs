/*
 * Drives the tour stop screen's pause, trailer-change pick, quantity-deviation and
 * back-to-overview buttons. It switches pages of the shared pager, updates item icons and sends
 * statuses. Pending status parameters travel between steps in m_psShipmentStatusPara: a click
 * stores them, and a later step reads them, such as CloseAction or SendQuantityStatus. Every click
 * handler except btnQuantity_Click shares mLastClickTime, so a click on one of them also blocks
 * the others for one second. btnQuantity_Click must run before btnQuantityDeviOk_Click can save
 * anything, because it builds layListLE, the row list that OK reads.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using GUILayer;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
namespace CoreForms
{
    public partial class frmTourDetails : PIForm
    {
        /// <summary>
        /// Runs as the trailer change form's close callback, wired in btnTrailerChangePick_Click.
        /// After closing that form, it sends the pending status for the stop if one is stored. When
        /// pbFinish is set, it also ends the stop, and if the stop was the last one, it opens the
        /// main menu.
        /// </summary>
        void CloseAction(frmTrailerChange trailerChange)
        {
            trailerChange.Close(true);
            if (actuellTour.pTourStop.pTrailerChange.peType == CTrailerChange.EType.PICK)
            {
                pager.SetCurrentItem((int)EPage.PageTourStop, true);
            }
            else
            {
                pager.SetCurrentItem((int)EPage.PageTourStop, true);
            }

            // The inner pager is searched in the outer pager's view and may be absent, so the
            // branches below fall back to the outer tour stop page.
            ViewPager statusPager = (ViewPager)pager.pView.FindViewById(PIResourceExternal.GetId("view_pagerall"));
            // Same object as m_psShipmentStatusPara; its icon names and reason are read below.
            ButtonEventWithParameter withPara = m_psShipmentStatusPara;


            if (m_psShipmentStatusPara != null)
            {
                // Only items that are selected, whose order is also selected and whose status
                // button is still enabled are repainted and disabled. An item that already got a
                // status keeps its icon.
                foreach (DataItemOrderView item in actuellTour.pTourItem.pxlDataItemOrderView.Where(o => o.isSelected).ToList<DataItemOrderView>())
                {
                    if (item.pOrder.isSelected&&item.pStatusButton.pbEnabledWithoutAlpha)
                    {
                        // The icon resource is the normal icon name with "_base" appended.
                        item.pStatusButton.SetColorDrawableResource(withPara.psNormalResourceIcon + "_base", pItemColor);
                        item.psIconResource = withPara.psResourceIcon;
                        item.pStatusButton.pbEnabledWithoutAlpha = false;
                    }
                }


                // Shipments that already carry a shipment status are filtered out, so they are not
                // sent twice.
                List<COrder> orderSend = actuellTour.pTourStop.pxlSelectedShipments.Where(i => i.hasShipmentStatus == false).ToList<COrder>();
                SendStatus(m_psShipmentStatusPara, orderSend, false /*withUserText*/, m_psShipmentStatusPara.psReason);

                if (m_psShipmentStatusPara.pbFinish == true)
                {
                    // A second status with code "15S" goes out for every shipment of the stop, not
                    // only the selected ones, with the same reason as the first.
                    ButtonEventWithParameter hstopFullButton = new ButtonEventWithParameter();
                    hstopFullButton.pbCreateStatus = true;
                    hstopFullButton.psStatusCode = "15S";
                    hstopFullButton.peStatusType = CStatusCode.EStatusType.OrderStatus; ;
                    SendStatus(hstopFullButton, actuellTour.pTourStop.pxlShipments, false, withPara.psReason);


                    if (statusPager != null)
                    {
                        statusPager.SetCurrentItem(0, true);
                    }
                    else
                    {
                        pager.SetCurrentItem((int)EPage.PageTourStop, true);
                    }
                    // The stop is ended and deselected both on the current stop and on its match
                    // in pxlTourStops, found by pi4ServerOId, because the two can be separate
                    // objects.
                    actuellTour.pTourStop.isSelected = false;
                    actuellTour.pTourStop.peStatus = CTourStop.EStatus.END;
                    CTourStop tourStop = pxlTourStops.Where(s => s.pi4ServerOId == actuellTour.pTourStop.pi4ServerOId).FirstOrDefault();
                    if (tourStop != null)
                    {
                        tourStop.peStatus =  CTourStop.EStatus.END;
                        tourStop.isSelected = false;
                    }

                    using (CSQL.LockDb())
                    {
                        CSQL.pDBLocked.Update(tourStop);
                        CSQL.pDBLocked.Update(actuellTour.pTourStop);
                    }
                    UpdateTourStopView(false, null, true);
                    // This must run before pTourStop is cleared two lines below, because it reads
                    // the stop's transport order.
                    bool lastTourStop = CheckForRollcardEnd(actuellTour.pTourStop.pTransportOrder);
                    actuellTour.pStatusButton = null;
                    actuellTour.pTourStop = null;
                    UpdateScrollView(true);
                    ClosePopUpDialog();
                    if (lastTourStop)
                    {
                        // The main menu form gets its burger, lifecycle and back callbacks wired
                        // to its own handlers before it is shown.
                        frmMainMenuMan mainMenu = (frmMainMenuMan)CreateForm(typeof(frmMainMenuMan));
                        mainMenu.BurgerItemSelected = mainMenu.BurgerMenuItemSelected;
                        mainMenu.FormPauseAction = mainMenu.FormOnPause;
                        mainMenu.FormResumeAction = mainMenu.FormOnResume;
                        mainMenu.FormStartAction = mainMenu.FormOnStart;
                        mainMenu.FormStopAction = mainMenu.FormOnStop;
                        mainMenu.BackAction = mainMenu.BackAction_Click;
                        mainMenu.Show(false);
                    }
                }
                else
                {
                    if (statusPager != null)
                    {
                        statusPager.SetCurrentItem(0, true);
                    }
                    else
                    {
                        pager.SetCurrentItem((int)EPage.PageTourStop, true);
                    }
                    UpdateScrollView(true);
                    ClosePopUpDialog();
                }
            }            
        }

        /// <summary>
        /// Stores the parameters and forces pbFinish, so CloseAction ends the stop once the trailer
        /// change form closes. Both steps run before the debounce check, so a rejected second click
        /// still replaces the stored parameters.
        /// </summary>
        public void btnTrailerChangePick_Click(ButtonEventWithParameter withPara)
        {
            m_psShipmentStatusPara = withPara;
            withPara.pbFinish = true;
            // Debounce: a click within 1000 ms of the last accepted click is logged and ignored.
            // Example: last accepted at 5000 ms, a click at 5600 gives 600 < 1000 and is dropped;
            // a click at 6200 is accepted.
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, $"ElapsedRealtime ={ SystemClock.ElapsedRealtime()}, lastclicktime={mLastClickTime}"));
                return;
            }
            mLastClickTime = SystemClock.ElapsedRealtime();
            actuellTour.pTourItem.pLblStatusInfo.pText = GetRes("StopStatusLabelPause");
            actuellTour.pStatusButton.SetInvertDrawableResourceWithColor(withPara.psNormalResourceIcon, pItemColor);
            // The form opens for a non-initial pick on the current stop's trailer change, and
            // CloseAction takes over when it closes.
            frmTrailerChange pageChange = (frmTrailerChange)CreateForm(typeof(frmTrailerChange));
            pageChange.pbInitialPick = false;
            pageChange.CloseAction = CloseAction;
            pageChange.pTrailerChange = actuellTour.pTourStop.pTrailerChange;
            pageChange.Show(false);
        }
        /// <summary>
        /// Marks the stop as paused, shows the pause page and resets both seek bars to 0 without
        /// animation.
        /// </summary>
        public void btnPauseStart_Click(ButtonEventWithParameter withPara)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, $"ElapsedRealtime ={ SystemClock.ElapsedRealtime()}, lastclicktime={mLastClickTime}"));
                return;
            }
            mLastClickTime = SystemClock.ElapsedRealtime();
            actuellTour.pTourItem.pLblStatusInfo.pText = GetRes("StopStatusLabelPause");
            actuellTour.pStatusButton.SetInvertDrawableResourceWithColor(withPara.psNormalResourceIcon, pItemColor);
            pager.SetCurrentItem((int)EPage.PagePause, true);
            SeekBar seekBarL = (SeekBar)pager.pView.FindViewById(PIResourceExternal.GetId("volume_bar2"));
            SeekBar seekBarR = (SeekBar)pager.pView.FindViewById(PIResourceExternal.GetId("volume_bar1"));
            // Either seek bar may be missing from the current view, so each is checked separately.
            if (seekBarL != null)
            {
                seekBarL.SetProgress(0, false);
            }
            if (seekBarR != null)
            {
                seekBarR.SetProgress(0, false);
            }
        }

        /// <summary>
        /// Ends the pause by sending the given status for every shipment of the current stop, with
        /// an empty reason. It then returns to the tour stop page. Unlike the other handlers, a
        /// rejected click here is not logged.
        /// </summary>
        public void btnPauseEnd_Click(ButtonEventWithParameter withPara)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
            {
                return;
            }
            mLastClickTime = SystemClock.ElapsedRealtime();
            actuellTour.pTourItem.pLblStatusInfo.pText = GetRes("StopStatusLabelPause");
            actuellTour.pStatusButton.SetInvertDrawableResourceWithColor(withPara.psNormalResourceIcon, pItemColor);
            if (actuellTour != null)
            {
                SendStatus(withPara, actuellTour.pTourStop.pxlShipments, false, "");
            }
            pager.SetCurrentItem((int)EPage.PageTourStop, true);

        }

        /// <summary>
        /// Saves the position counts the user changed on the quantity page. It then stores the
        /// parameters with the not-ok icon as the pending status and shows the signature page.
        /// </summary>
        public void btnQuantityDeviOk_Click(ButtonEventWithParameter withPara)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, $"ElapsedRealtime ={ SystemClock.ElapsedRealtime()}, lastclicktime={mLastClickTime}"));
                return;
            }
            mLastClickTime = SystemClock.ElapsedRealtime();
            InputMethodManager inputMethodManager = this.GetMForm().GetSystemService(Context.InputMethodService) as InputMethodManager;
            // The keyboard is toggled only while it accepts text, so an open keyboard is closed
            // and a hidden one is not opened.
            if(inputMethodManager.IsAcceptingText)
            {
                inputMethodManager.ToggleSoftInput(0, 0);
            }
            List<CPosition> changedPosList = new List<CPosition>();
            List<DataItemOrderView> quantityItemList = new List<DataItemOrderView>();
            quantityItemList = actuellTour.pTourItem.pxlDataItemOrderView.Where(o => o.isSelected == true).ToList();

            // Positions are examined only when at least one order item is selected.
            if (quantityItemList.Count > 0)
            {
                var selectedOrder = quantityItemList.FirstOrDefault().pOrder;
                COrder.EOrderType orderType = selectedOrder.peOrderType;


                // layListLE is built by btnQuantity_Click; if that page was never opened, there is
                // nothing to save.
                if (layListLE != null)
                {
                    foreach (var dataItem in layListLE.dataItems)
                    {
                        DataItemLEView dataItemLE = (DataItemLEView)dataItem;
                        CPosition cPosition = dataItemLE.pPos;
                        int pi4PosNumTemp = cPosition.pi4PosNo;
                        int pi4ChangedPosNumTemp = dataItemLE.pi4ChangedPosNum;
                        // Example: pi4PosNo 5 and entered value 3 give pi4ChangedPosNo 3 and
                        // isPosNumChanged true, and the position is queued. pi4PosNo itself stays
                        // 5.
                        if (pi4PosNumTemp != pi4ChangedPosNumTemp)
                        {
                            cPosition.pi4ChangedPosNo = pi4ChangedPosNumTemp;
                            cPosition.isPosNumChanged = true;
                            changedPosList.Add(cPosition);
                        }
                    }
                    if (changedPosList.Count > 0)
                    {
                        using (CSQL.LockDb())
                        {
                            // All changed positions are written in one UpdateAll under one lock;
                            // the write is skipped when nothing changed.
                            CSQL.pDBLocked.UpdateAll(changedPosList, true);
                        }
                    }
                }
            }
            // The icon names are overwritten on the passed object itself before it becomes the
            // pending status.
            withPara.psResourceIcon = "sendungsstatus_mt_notok";
            withPara.psNormalResourceIcon = "sendungsstatus_mt_notok";
            m_psShipmentStatusPara = withPara;
            menuLayout.SetDefaultSignatureHeight();
            pager.SetCurrentItem((int)EPage.PageSignature, true);
        }

        /// <summary>
        /// Sends the stored pending status, flagged as a shipment status, for the selected
        /// shipments that still lack one. When the stop has shipments, it shows the info page and
        /// replaces the pending status. If CheckOrdersForTourStopFinish reports the stop as done,
        /// withPara becomes the pending status with pbFinish set. Otherwise a new parameter object
        /// copies withPara's code and type with pbFinish cleared.
        /// </summary>
        void SendQuantityStatus(ButtonEventWithParameter withPara, int hiddenCount=0)
        {
            m_psShipmentStatusPara.pbShipStatus = true;
            SendStatus(m_psShipmentStatusPara, actuellTour.pTourStop.pxlSelectedShipmentsWithOutStatus, false, "");

                   
            if (CheckOrdersForTourStopFinish(actuellTour.pTourStop, hiddenCount) == true)
            {

                if (actuellTour.pTourStop.pxlShipments.Count > 0)
                {
                    pager.SetCurrentItem((int)EPage.PageInfo, true);
                    pager.GetControl<PITextBox>("InfoDialog").pText = GetRes("OrderSendTourStopStatus");
                    withPara.pbShipStatus = true;
                    withPara.pbFinish = true;
                    withPara.psResourceIcon = "sendungsstatus_mt_notok";
                    withPara.psNormalResourceIcon = "sendungsstatus_mt_notok";
                    m_psShipmentStatusPara = withPara;
                }
            }
            else
            {
                if (actuellTour.pTourStop.pxlShipments.Count > 0)
                {
                    pager.SetCurrentItem((int)EPage.PageInfo, true);
                    pager.GetControl<PITextBox>("InfoDialog").pText = GetRes("OrderSendStatus");
                    ButtonEventWithParameter quantityStatus = new ButtonEventWithParameter();
                    quantityStatus.pbCreateStatus = true;
                    quantityStatus.pbShipStatus = true;
                    quantityStatus.psStatusCode = withPara.psStatusCode;
                    quantityStatus.peStatusType = withPara.peStatusType;
                    quantityStatus.pbFinish = false;
                    quantityStatus.psNormalResourceIcon = "sendungsstatus_mt_notok";
                    quantityStatus.psResourceIcon = "sendungsstatus_mt_notok";
                    m_psShipmentStatusPara = quantityStatus;
                }
            }

        }
        /// <summary>
        /// Returns from the quantity page to the detail page when the first selected item's order
        /// is a Shipment, otherwise to the item list page.
        /// </summary>
        public void btnQuantityDeviCancel_Click()
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, $"ElapsedRealtime ={ SystemClock.ElapsedRealtime()}, lastclicktime={mLastClickTime}"));
                return;
            }
            mLastClickTime = SystemClock.ElapsedRealtime();

            // At least one item must be selected, because the first selected item's order picks
            // the page.
            var selectedOrder = actuellTour.pTourItem.pxlDataItemOrderView.Where(o => o.isSelected == true).FirstOrDefault().pOrder;
            if (selectedOrder.peOrderType == COrder.EOrderType.Shipment)
            {
                pager.SetCurrentItem((int)EPage.PageTourStopDetai, true);
            }
            else
            {
                pager.SetCurrentItem((int)EPage.PageTourStopItemList, true);
            }
        }


        /// <summary>
        /// Returns to the page stored in pi4LastPageItem by BackToOverviewAction_Click.
        /// </summary>
        public void btnBackToOverviewCancel_Click()
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, $"ElapsedRealtime ={ SystemClock.ElapsedRealtime()}, lastclicktime={mLastClickTime}"));
                return;
            }
            mLastClickTime = SystemClock.ElapsedRealtime();

            pager.SetCurrentItem(pager.pi4LastPageItem, true);
        }
        /// <summary>
        /// Resets every NEW stop of the selected or active transport order. Each stop and its
        /// shipments are deselected and the shipments' statuses are deleted. Orders and stops are
        /// then saved, the current stop is cleared, and the stop list is rebuilt from these stops.
        /// </summary>
        public void btnBackToOverviewOk_Click()
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, $"ElapsedRealtime ={ SystemClock.ElapsedRealtime()}, lastclicktime={mLastClickTime}"));
                return;
            }
            mLastClickTime = SystemClock.ElapsedRealtime();
            List<CTourStop> changedTourStops = new List<CTourStop>();

            CTransportOrder selectedTourOrder = null;

            using (CSQL.LockDb())
            {
                // The selected tour is read again from the database; without one, the first order
                // that is in pick, delivery or pause state is used. With none, the list stays empty
                // and the view below is rebuilt with no stops.
                selectedTourOrder = pSelectedTransportOrder != null ? CSQL.pDBLocked.Find<CTransportOrder>(pSelectedTransportOrder.pi4OId) : CSQL.pDBLocked.Table<CTransportOrder>().Where(t => t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active || t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.LoadingFinish || t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Accept).FirstOrDefault();
                if (selectedTourOrder != null)
                {
                    // Ordering by pi4Sequence makes the rebuilt list follow the tour order. When
                    // stop changes are disabled, it also decides which stop stays visible.
                    changedTourStops = selectedTourOrder.pxlTourStops.Where(t => t.peStatus == CTourStop.EStatus.NEW).OrderBy(t => t.pi4Sequence).ToList();
                }
            }

            foreach (CTourStop tourStop in changedTourStops)
            {
                int orderNum = tourStop.pi4Sequence;
                tourStop.isSelected = false;
                tourStop.psLastStatusIcon = null; 
                tourStop.peStatus = CTourStop.EStatus.NEW;
                List<COrder> listOrders = new List<COrder>();
                // listOrders now refers to the stop's own shipment list, so the deselection below
                // is saved on those orders.
                listOrders = tourStop.pxlShipments;
                foreach (COrder order in listOrders)
                {
                    order.isSelected = false;
                    if (order.pxlStatus != null && order.pxlStatus.Count > 0)
                    {
                        // Each status is deleted under its own lock.
                        foreach (CStatus status in order.pxlStatus)
                        {
                            using (CSQL.LockDb())
                            {
                                CSQL.pDBLocked.Delete(status);
                            }
                        }
                    }
                }
                using (CSQL.LockDb())
                {
                    CSQL.pDBLocked.UpdateAll(listOrders, true);
                }
            }
            using (CSQL.LockDb())
            {
                // Stops are saved after all their orders; with no transport order, the list is
                // empty and nothing is written.
                CSQL.pDBLocked.UpdateAll(changedTourStops, true);
            }

            // The current stop and button are cleared before the rebuild, so no stale stop stays
            // active.
            actuellTour.pStatusButton = null;
            actuellTour.pTourStop = null;
            ClosePopUpDialog();
            UpdateTourStopViewAndReset(changedTourStops);
        }

        /// <summary>
        /// Replaces pxlTourStops with the given list and rebuilds lsTourStops from it. It then
        /// shows the tour stop page and refreshes the scroll view.
        /// </summary>
        void UpdateTourStopViewAndReset(List<CTourStop> tourStopList)
        {
            lsTourStops.Clear();
            pxlTourStops = tourStopList;


            int count = 0;
            bool stopChangeDisabled = false;
            // The setting disables stop changes only when it exists and its value is exactly "1";
            // any other value keeps all stops visible.
            if (CDriver.GetCurrentDriver().pGeneralSettings.pdxlMultiSetting.ContainsKey("StopChangeDisabled") 
                && CDriver.GetCurrentDriver().pGeneralSettings.pdxlMultiSetting.TryGetValue("StopChangeDisabled") == "1")
            {
                stopChangeDisabled = true;
            }

            foreach (CTourStop tourStop in pxlTourStops)
            {
                // Example with three stops and the setting on: Normal, Hidden, Hidden. With it
                // off, all three are Normal.
                if (stopChangeDisabled)
                {
                    if (count == 0)
                    {
                        lsTourStops.Add(new DataItemTourView(tourStop.pi4OId, DataItemTourView.ETourStopViewType.Normal));
                    }
                    else
                    {
                        lsTourStops.Add(new DataItemTourView(tourStop.pi4OId, DataItemTourView.ETourStopViewType.Hidden));
                    }
                    count++;
                }
                else
                {
                    lsTourStops.Add(new DataItemTourView(tourStop.pi4OId, DataItemTourView.ETourStopViewType.Normal));
                }
            }
            pager.SetCurrentItem((int)EPage.PageTourStop, true);
            UpdateScrollView(true);
        }

        /// <summary>
        /// Shows the position count page and builds layListLE on its list view. Each row gets minus
        /// and plus buttons in the item color and a text box limited to three characters. The row
        /// shows the package code and the original count. Every edit writes pi4ChangedPosNum, which
        /// btnQuantityDeviOk_Click compares against pi4PosNo.
        /// </summary>
        public void btnQuantity_Click(ButtonEventWithParameter withPara)
        {
            pager.SetCurrentItem((int)EPage.PageChangePosNum, true);
            View changePosLayout = pager.pView.FindViewById(PIResourceExternal.GetId("layListLE"));
            layListLE = PILayoutListLE.pPILayoutListLE(this, changePosLayout, true);
            layListLE.InitLayout("pu_list_item", PILayoutListLE.EOrderViewType.Normal);
            layListLE.pShowNormalViewAction = (orderItem, orderView) =>
            {
                PIButton btnMinus = orderView.GetControl<PIButton>("btnMinus");
                btnMinus.SetBackgroundColor(Android.Graphics.Color.ParseColor(pItemColor));
                PIButton btnPlus = orderView.GetControl<PIButton>("btnPlus");
                btnPlus.SetBackgroundColor(Android.Graphics.Color.ParseColor(pItemColor));

                CPosition cPosition = ((DataItemLEView)orderItem).pPos;
                // posCount is captured by the text listener and both button handlers, so all three
                // share one running count per row, starting at pi4PosNo.
                int posCount = cPosition.pi4PosNo;

                PITextBox txtMenge = orderView.GetControl<PITextBox>("txtMenge");
                int maxChar = 3;
                txtMenge.SetMaxChar(maxChar);
                txtMenge.SetOnTextChangedListener(() => 
                {
                    // A failed parse sets posCount to 0. Example: "" gives 0 and "12" gives 12.
                    int.TryParse(txtMenge.pText, out posCount);
                    ((DataItemLEView)orderItem).pi4ChangedPosNum = posCount;
                });
                orderView.GetControl<PILabel>("lblLETyp").pText = cPosition.psPackageCode;
                PILabel lblSoll = orderView.GetControl<PILabel>("lblSoll");
                btnMinus.Click += (sender, e) =>
                {
                    // The count never drops below 0; at 1, one press gives 0, and further presses
                    // change nothing.
                    if (posCount > 0)
                    {
                        posCount--;
                        txtMenge.pText = posCount.ToString();
                        ((DataItemLEView)orderItem).pi4ChangedPosNum = posCount;
                    }
                };
                btnPlus.Click += (sender, e) =>
                {
                    posCount++;
                    txtMenge.pText = posCount.ToString();
                    ((DataItemLEView)orderItem).pi4ChangedPosNum = posCount;
                };
                // The starting value is stored too, so an untouched row has pi4ChangedPosNum equal
                // to pi4PosNo and is not saved.
                txtMenge.pText = posCount.ToString();
                lblSoll.pText = cPosition.pi4PosNo.ToString();
                ((DataItemLEView)orderItem).pi4ChangedPosNum = posCount;
            };
            // Rows are added only after the render action is set, so each row is drawn with the
            // controls above.
            FillPositionsForOrder(actuellTour.pTourItem.pxlDataItemOrderView);
        }

        /// <summary>
        /// Detaches itself on the first call, so it handles only one layout change per
        /// subscription.
        /// </summary>
        void SecondPager_LayoutChange(object sender, View.LayoutChangeEventArgs e)
        {
            // This local pager is the event sender, not the form's pager field.
            ELViewPager pager = (ELViewPager)sender; ;
            pager.LayoutChange -= SecondPager_LayoutChange;
            var layList = pager.FindViewById(PIResourceExternal.GetId("layListLE"));
        }

        /// <summary>
        /// Only acts when a current stop exists and is selected. It records the current page for
        /// the cancel button, then shows the back page and resets the inner pager to its first
        /// page.
        /// </summary>
        internal void BackToOverviewAction_Click()
        {
            if (actuellTour != null && actuellTour.pTourStop != null && actuellTour.pTourStop.isSelected == true)
            {
                pager.pi4LastPageItem = pager.GetCurrentItem();
                pager.SetCurrentItem((int)EPage.PageTourBack, true);
                ViewPager lastPager = (ViewPager)pager.pView.FindViewById(PIResourceExternal.GetId("view_pagerall"));
                if (lastPager != null)
                {
                    lastPager.SetCurrentItem(0, true);
                }
            }
        }

        /// <summary>
        /// Rebuilds layListLE from the positions of selected orders that have no shipment status
        /// yet.
        /// </summary>
        void FillPositionsForOrder(List<DataItemOrderView> pxlDataItemOrderView)
        {
            layListLE.Clear();
            List<CPosition> pxlPositions = new List<CPosition>();
            foreach (var item in pxlDataItemOrderView)
            {
                if (item.isSelected == true)
                {
                    COrder cOrder = null;
                    using (CSQL.LockDb())
                    {
                        // The order is read again from the database, so hasShipmentStatus reflects
                        // the stored state. An order not found there is skipped.
                        cOrder = CSQL.pDBLocked.Table<COrder>().Where(o => o.pi4OId == item.pOrder.pi4OId).ToList().FirstOrDefault();
                    }
                    if (cOrder != null)
                    {
                        if (cOrder.hasShipmentStatus == false)
                        {
                            // The positions come from the in-memory order on the item, not from
                            // the reloaded copy.
                            foreach (var position in item.pOrder.pxlPositions)
                            {
                                pxlPositions.Add(position);
                            }
                        }
                    }
                }
            }
            foreach (CPosition position in pxlPositions)
            {
                layListLE.Add(new DataItemLEView(position.pi4OId) );
            }
        }

        /// <summary>
        /// Pages of the tour stop pager, in the order of the layouts in the flipper XML.
        /// </summary>
        internal enum EPage
        {
            /// <summary>
            /// The values are page indexes passed to SetCurrentItem, so they need not be
            /// contiguous.
            /// </summary>
            PageTourStop = 0,
            PageTourStopItemList = 3,
            PageInfo = 4,
            PagePause = 6,
            PageTourStopDetai = 7,
            PageChangePosNum = 8,
            PageSignature = 17,
            PageTourBack = 10,
        }
    }
}
