using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using GUILayer;
using Fennenix.Mobil.BaseLib;
using DatabaseLib;
using Android.Graphics.Drawables;
using Android.App;
using Android.Graphics;
using ThreadInterface;
using Android.Content.PM;
using Android.OS;

namespace CoreForms
{
    public partial class frmTourDetails : PIForm
    {
        private CTourStop UpdateSequenceInList(CTourStop stop, CTransportOrder tOrder)
        {
            var pxlStops = new List<CTourStop>();
            var psStopsOldSequence = new List<CTourStop>();
            using (var lck = CSQL.LockDb())
            {
                // Only NEW stops take part, sorted ascending, so newSequence holds the existing
                // numbers in ascending order and newSequence[0] is the smallest.
                psStopsOldSequence = tOrder.pxlTourStops
                .Where(t => t.peStatus == CTourStop.EStatus.NEW)
                .OrderBy(t => t.pi4Sequence)
                .ToList();
            }
            var newSequence = new List<int>();

            newSequence = psStopsOldSequence
                .Select(s => s.pi4Sequence)
                .ToList();

            if (stop.pi4Sequence == newSequence[0])
            {
                // stop dont have to change sequence
                return stop;
            }
            else
            {
                var i = 0;
                stop.pi4Sequence = newSequence[i];
                using (var lck = CSQL.LockDb())
                {
                    // The stop is written here at once and again by UpdateAll, because it is also
                    // the first entry of pxlStops.
                    CSQL.pDBLocked.Update(stop);
                }
                pxlStops.Add(stop);
                i++;
                // Entries are matched by pi4ServerOId, so the stop's own old entry is skipped and
                // i only advances for the other stops. The loop walks the old ascending order, so
                // those stops keep their relative order and take newSequence[1], newSequence[2]
                // and so on.
                foreach (var item in psStopsOldSequence)
                {
                    if (item.pi4ServerOId != stop.pi4ServerOId)
                    {
                        item.pi4Sequence = newSequence[i];
                        pxlStops.Add(item);
                        i++;
                    }
                }

                //update Datenbank für pxlStops
                using (var lck = CSQL.LockDb())
                {
                    CSQL.pDBLocked.UpdateAll(pxlStops);
                }
                // After this line, pxlTourStops holds only the renumbered NEW stops, with the
                // moved stop first.
                pxlTourStops = pxlStops;
                // create new todo
                var psSequenceDict = GetStopDict(pxlStops);
                // Builds pairs in the form ServerOId|Sequence joined by ';'. Example: stops 101→3,
                // 205→5 and 310→8 give "101|3;205|5;310|8"; the first pair has no leading ';'.
                string psSequenceValue = "";
                foreach (var item in psSequenceDict)

                {
                    if (string.IsNullOrEmpty(psSequenceValue))
                        psSequenceValue = String.Format("{0}|{1}", item.Key, item.Value);
                    else
                        psSequenceValue += String.Format(";{0}|{1}", item.Key, item.Value);
                }

                var todo = new CToDo
                {
                    pi4Type = 791,
                    pdtCreationDate = DateTime.Now,
                    eMessageType = CToDo.EMessageType.TourStopOrder,
                    psAdditionalInfo = psSequenceValue,
                    psLANTEBEXIds = tOrder.pi4ServerOId.ToString(),
                    pi4Status = 1

                };
                using (var lck = CSQL.LockDb())
                {
                    // The insert and its log entry both run while the database lock is held.
                    CSQL.pDBLocked.Insert(todo);
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "DB Insert new change tourstop order todo"));
                }
            }
            return stop;
        }

        /// <summary>
        /// Maps each stop's server OId to its sequence number. If a server OId appears twice, the
        /// first entry wins and later ones are skipped. An empty list gives an empty dictionary.
        /// </summary>
        private Dictionary<int, int> GetStopDict(List<CTourStop> pxlTourStops)
        {
            Dictionary<int, int> stopDict = new Dictionary<int, int>();
            foreach (var item in pxlTourStops)
            {
                if (!stopDict.ContainsKey(item.pi4ServerOId))
                    stopDict.Add(item.pi4ServerOId, item.pi4Sequence);
            }
            return stopDict;
        }

        /// <summary>
        /// Only forwards to UpdateTourStopView, which keeps the default showHalf value.
        /// </summary>
        private void SelectStop(bool selected, CTourStop stop)
        {
            UpdateTourStopView(selected, stop);
        }
   

        #region UpdateView

        /// <summary>
        /// When showFull is true, the scroll view fills its parent. Otherwise it gets a fixed
        /// height: full screen height minus the menu layout height minus 300. Example: with a
        /// screen height of 1800 and a menu height of 400, the height is 1100.
        /// </summary>
        private void UpdateScrollView(bool showFull)
        {
            var scrollview = ((Android.Widget.ScrollView)lsTourStops.pParent.pView);
            if (scrollview != null)
            {
                Android.Widget.RelativeLayout.LayoutParams par = null;

                if (!showFull)
                {
                    var Density = this.GetMForm().Resources.DisplayMetrics.Density;
                    var menulayoutHeight = menuLayout.pView.LayoutParameters.Height;
                    var height = (int)(lsTourStops.getFullScreenHeight() - menulayoutHeight - 300);
                    par = new Android.Widget.RelativeLayout.LayoutParams(Android.Widget.RelativeLayout.LayoutParams.MatchParent, height);
                }
                else
                {
                    par = new Android.Widget.RelativeLayout.LayoutParams(Android.Widget.RelativeLayout.LayoutParams.MatchParent, Android.Widget.RelativeLayout.LayoutParams.MatchParent);
                }

                // A new LayoutParams object carries no rules, so the Below rule has to be added
                // again each time, or the scroll view would lose its placement under
                // truckInfoLayout.
                par.AddRule(Android.Widget.LayoutRules.Below, PIResourceExternal.GetId("truckInfoLayout"));
                scrollview.LayoutParameters = par;
            }
        }

        
        private void UpdateTourStopView(bool selected, CTourStop selectedTourStop, bool showHalf = true)
        {
            // Any exception is caught and discarded, so the list keeps only the items that were
            // added before the failure.
            try
            {
                // The list is cleared first so that both branches build it from empty.
                lsTourStops.Clear();
                if (selected)
                {
                    // When a stop is selected, the list shows only that stop, and the scroll view
                    // is shrunk to the fixed height.
                    DataItemTourView pTourStopView = new DataItemTourView(selectedTourStop.pi4OId, DataItemTourView.ETourStopViewType.Normal);
                    lsTourStops.Add(pTourStopView);
                    UpdateScrollView(false);
                }
                else
                {
                    UpdateScrollView(true);
                    var count = 0;

                    var hidden = false;
                    // Hidden mode is on only when the driver's multi-setting StopChangeDisabled
                    // exists and equals "1"; any other value leaves every stop visible.
                    if (CDriver.GetCurrentDriver().pGeneralSettings.pdxlMultiSetting.ContainsKey("StopChangeDisabled"))
                    {
                        var value = CDriver.GetCurrentDriver().pGeneralSettings.pdxlMultiSetting.TryGetValue("StopChangeDisabled");
                        if (value == "1")
                        {
                            hidden = true;
                        }
                    }

                    // Only NEW and STORNO stops are listed, in sequence order; stops with any
                    // other status are left out.
                    foreach (CTourStop tstop in pSelectedTransportOrder.pxlTourStops.Where(t => t.peStatus == CTourStop.EStatus.NEW || t.peStatus == CTourStop.EStatus.STORNO).OrderBy(t => t.pi4Sequence))
                    {
                        // Example in hidden mode: [STORNO, NEW, NEW] shows as STORNO, Normal,
                        // Hidden, so only the first open stop is fully shown.
                        if (hidden)
                        {
                            
                            if (tstop.peStatus == CTourStop.EStatus.STORNO)
                            {
                                lsTourStops.Add(new DataItemTourView(tstop.pi4OId, DataItemTourView.ETourStopViewType.STORNO));
                            }
                            else
                            {
                                if (count == 0)
                                {
                                    lsTourStops.Add(new DataItemTourView(tstop.pi4OId, DataItemTourView.ETourStopViewType.Normal));
                                }
                                else
                                {
                                    lsTourStops.Add(new DataItemTourView(tstop.pi4OId, DataItemTourView.ETourStopViewType.Hidden));
                                }
                            }

                            // count only increases for open stops, so the first open stop is
                            // shown as Normal even if cancelled stops come before it.
                            if (tstop.peStatus != CTourStop.EStatus.STORNO)
                                count++;
                        }
                        else
                        {
                            // Without hidden mode, every NEW stop is shown as Normal and every
                            // STORNO stop is shown as STORNO.
                            if (tstop.peStatus == CTourStop.EStatus.STORNO)
                                lsTourStops.Add(new DataItemTourView(tstop.pi4OId, DataItemTourView.ETourStopViewType.STORNO));
                            else
                                lsTourStops.Add(new DataItemTourView(tstop.pi4OId, DataItemTourView.ETourStopViewType.Normal));
                        }
                        
                    }  
                }
            }
            catch(Exception)
            { 
            
            }

        }

        #endregion

        /// <summary>
        /// Toggles the selection of one order's status button. The button's pTag carries the
        /// DataItemOrderView. The new state is saved to the database, and the handler then opens or
        /// closes the status popup.
        /// </summary>
        private void BtnOrderStatus_Click(object sender, EventArgs e)
        {
            // Taps less than 1000 ms after the last accepted tap are only logged. A rejected tap
            // does not reset mLastClickTime, so the window runs from the last accepted tap of any
            // handler that shares this field.
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }

            mLastClickTime = SystemClock.ElapsedRealtime();

            var pButton = (PIButton)sender;
            var dataItem = (DataItemOrderView)pButton.pTag;

            var pDataItemOrderView = actuellTour.pTourItem.pxlDataItemOrderView;

            // toggle status of button
            if (pButton.IsSelected)
            {
                dataItem.pOrder.isSelected = false;
                pButton.IsSelected = false;
                dataItem.isSelected = false;
            }
            else
            {
                // deactivate shipment button without same tourstop, order type
                var isActive = pDataItemOrderView.Where(o => o.isSelected).ToList();
                // Each active item sets the selection state again, so the last entry in isActive
                // decides the result. Example: active items [same order type, other type without
                // shipment status] end with this button deselected.
                if (isActive.Count > 0)
                {
                    // status type replacement
                    foreach (var item in isActive)
                    {
                        var orderType = item.pOrder.peOrderType;
                        if (orderType.Equals(dataItem.pOrder.peOrderType))
                        {
                            dataItem.pOrder.isSelected = true;
                            pButton.IsSelected = true;
                            dataItem.isSelected = true;
                        }
                        else
                        {
                            using (var lck = CSQL.LockDb())
                            {
                                // For an active order of a different type, its database row is
                                // read to check hasShipmentStatus; if the row is missing, this
                                // button is deselected.
                                COrder order = CSQL.pDBLocked.Table<COrder>().Where(o => o.pi4OId == item.pOrder.pi4OId).FirstOrDefault();
                                if (order != null)
                                {
                                    if(order.hasShipmentStatus)
                                    {
                                        dataItem.pOrder.isSelected = true;
                                        pButton.IsSelected = true;
                                        dataItem.isSelected = true;
                                        continue;
                                    }
                                    else
                                    {
                                        dataItem.pOrder.isSelected = false;
                                        pButton.IsSelected = false;
                                        dataItem.isSelected = false;
                                        continue;
                                    }
                                }
                                else
                                {
                                    dataItem.pOrder.isSelected = false;
                                    pButton.IsSelected = false;
                                    dataItem.isSelected = false;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // When nothing else is selected, this button is selected without further
                    // checks.
                    dataItem.pOrder.isSelected = true;
                    pButton.IsSelected = true;
                    dataItem.isSelected = true;
                }
            }

            // save order with selected status in DB
            using (var lck = CSQL.LockDb())
            {
                // The order is saved whether it was selected or deselected, so the stored
                // isSelected flag matches the button.
                CSQL.pDBLocked.Update(dataItem.pOrder);
            }

            if (pButton.IsSelected)
            {
                // A selected button gets the cancel icon, shows the menu, opens the popup and
                // shrinks the stop list with UpdateScrollView(false).
                pButton.SetDrawableResource("startseite_mt_abbrechen_grau");
                // Delivery orders open the delivery page, while all other order types open the
                // acceptance page.
                if (dataItem.pOrder.peOrderType == COrder.EOrderType.Shipment)
                {
                    pager.SetCurrentItem(7, true); // Anlieferung
                }
                else
                {
                    pager.SetCurrentItem(3, true); // Annahme
                }
                menuLayout.pbVisible = true;
                OpenPopUpDialog();
                UpdateScrollView(false);
            }
            else
            {
                pButton.SetDrawableResource(null);

                // defaultView is true when any order view's status button is still selected; the
                // popup closes only when none is selected.
                bool defaultView = false;
                foreach(var item in actuellTour.pTourItem.pxlDataItemOrderView)
                {
                    if (item.pStatusButton.IsSelected)
                    {
                        defaultView = true;
                        break;
                    }
                }
                if (!defaultView)
                {
                    // remove old layout
                    ClosePopUpDialog();
                }
            }
        }

        #region Status Button

        /// <summary>
        /// Sends the status for the tour stop's selected shipments that have no status yet. It does
        /// nothing when actuellTour is null and has no click guard.
        /// </summary>
        public void btnOrderStatus_Click(ButtonEventWithParameter withPara)
        {
            if (actuellTour != null)
            {
                SendStatus(withPara, actuellTour.pTourStop.pxlSelectedShipmentsWithOutStatus, false);
            }
        }

        /// <summary>
        /// After the click guard, it only switches the pager to page 20.
        /// </summary>
        public void btnShipmentDeliveryNotOk_Click(ButtonEventWithParameter withPara)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }

            mLastClickTime = SystemClock.ElapsedRealtime();

            pager.SetCurrentItem(20, true);
        }

        /// <summary>
        /// After the click guard, it only switches the pager to page 21.
        /// </summary>
        public void btnShipmentPickupNotOk_Click(ButtonEventWithParameter withPara)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }

            mLastClickTime = SystemClock.ElapsedRealtime();

            pager.SetCurrentItem(21, true);
        }

        /// <summary>
        /// Sets the not-ok pickup label and the inverted status icon, marks the selected order
        /// views, then calls SendNotDeliveredStatus to prepare the confirmation page.
        /// </summary>
        public void btnNotPickup_Click(ButtonEventWithParameter withPara)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }

            mLastClickTime = SystemClock.ElapsedRealtime();

            actuellTour.pTourItem.pLblStatusInfo.pText = GetRes("ShipStatusPickupLabelNotOk");
            actuellTour.pStatusButton.SetInvertDrawableResourceWithColor(withPara.psNormalResourceIcon, pItemColor);

            if (withPara != null)
            {
                foreach (var dataItem in actuellTour.pTourItem.pxlDataItemOrderView.Where(o => o.isSelected).ToList())
                {
                    // Only views whose button still has pbEnabledWithoutAlpha set are changed, and
                    // the flag is then cleared, so each view gets the "_base" icon at most once.
                    if (dataItem.pOrder.isSelected && dataItem.pStatusButton.pbEnabledWithoutAlpha == true)
                    {
                        dataItem.pStatusButton.SetColorDrawableResource(withPara.psNormalResourceIcon + "_base", pItemColor);
                        dataItem.psIconResource = withPara.psResourceIcon;
                        dataItem.pStatusButton.pbEnabledWithoutAlpha = false;
                    }
                }
            }

            SendNotDeliveredStatus(withPara);
        }

        /// <summary>
        /// Works like btnNotPickup_Click with the delivery label, but switches to page 12 first;
        /// SendNotDeliveredStatus switches to page 12 again when the stop has shipments.
        /// </summary>
        public void btnNotDelivered_Click(ButtonEventWithParameter withPara)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }

            mLastClickTime = SystemClock.ElapsedRealtime();

            actuellTour.pTourItem.pLblStatusInfo.pText = GetRes("ShipStatusDeliveryLabelNotOk");
            actuellTour.pStatusButton.SetInvertDrawableResourceWithColor(withPara.psNormalResourceIcon, pItemColor);

            if (withPara != null)
            {
                foreach (var dataItem in actuellTour.pTourItem.pxlDataItemOrderView.Where(o => o.isSelected).ToList())
                {
                    if (dataItem.pOrder.isSelected && dataItem.pStatusButton.pbEnabledWithoutAlpha == true)
                    {
                        dataItem.pStatusButton.SetColorDrawableResource(withPara.psNormalResourceIcon + "_base", pItemColor);
                        dataItem.psIconResource = withPara.psResourceIcon;
                        dataItem.pStatusButton.pbEnabledWithoutAlpha = false;
                    }
                }
            }

            pager.SetCurrentItem(12, true);

            SendNotDeliveredStatus(withPara);
        }

        /// <summary>
        /// Methode SendNotDeliveredStatus
        /// Ermöglicht Versenden der Sendungsstatus trotz Fehleingabe.
        /// </summary>
        /// <param name="withPara">Trigger</param>
        private void SendNotDeliveredStatus(ButtonEventWithParameter withPara)
        {
            // Nothing is sent here. The method only sets the info text, sets the flags and stores
            // withPara for a later step. When the stop has no shipments, m_psShipmentStatusPara
            // keeps its previous value.
            if (CheckOrdersForTourStopFinish(actuellTour.pTourStop))
            {
                if (actuellTour.pTourStop.pxlShipments.Count > 0)
                {
                    pager.SetCurrentItem(12, true);
                    this.pager.GetControl<PITextBox>("InfoDialog").pText = this.GetRes("OrderSendTourStopStatus");

                    // When CheckOrdersForTourStopFinish returns true, pbFinish is set as well,
                    // which is the only flag that differs from the other branch.
                    withPara.pbHiddenStatus = true;
                    withPara.pbShipStatus = true;
                    withPara.pbFinish = true;

                    m_psShipmentStatusPara = withPara;
                }
            }
            else
            {
                if (actuellTour.pTourStop.pxlShipments.Count > 0)
                {
                    pager.SetCurrentItem(12, true);
                    this.pager.GetControl<PITextBox>("InfoDialog").pText = this.GetRes("OrderSendStatus");

                    var CheckPara = new ButtonEventWithParameter();

                    CheckPara.pbCreateStatus = true;
                    // Here pbFinish is false, so the stored parameters describe a shipment status
                    // without finishing the tour stop.
                    withPara.pbShipStatus = true;
                    withPara.pbHiddenStatus = true;
                    withPara.pbFinish = false;

                    CheckPara.psStatusCode = withPara.psStatusCode;
                    CheckPara.peStatusType = withPara.peStatusType;

                    m_psShipmentStatusPara = withPara;
                }
            }
        }

    #endregion


    #region TourStop Status Button

    /// <summary>
    /// After the click guard, it only switches the pager to page 13.
    /// </summary>
    public void btnHafen_Click(ButtonEventWithParameter withPara)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }

            mLastClickTime = SystemClock.ElapsedRealtime();

            pager.SetCurrentItem(13, true);
        }

        /// <summary>
        /// After the click guard, it only switches the pager to page 24.
        /// </summary>
        public void btnFlight_Click(ButtonEventWithParameter withPara)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }

            mLastClickTime = SystemClock.ElapsedRealtime();

            pager.SetCurrentItem(24, true);
        }

        /// <summary>
        /// Reads the pause sliders, stores the status parameters and opens a waiting dialog;
        /// ThreadWaitCallback does the actual sending.
        /// </summary>
        public void btnPauseBeforeStartOk_Click(ButtonEventWithParameter withPara)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }

            mLastClickTime = SystemClock.ElapsedRealtime();

            var hourBar = (Android.Widget.SeekBar)pager.pView.FindViewById(PIResourceExternal.GetId("volume_bar2"));
            var minuteBar = (Android.Widget.SeekBar)pager.pView.FindViewById(PIResourceExternal.GetId("volume_bar1"));
            // Hours come from volume_bar2 and minute steps from volume_bar1.
            var pauseHours = hourBar.Progress;
            var pauseMinutes = minuteBar.Progress;

            if (pauseHours > 0 || pauseMinutes > 0)
            {
                // slider steps are quarter hours
                switch (pauseMinutes)
                {
                    // Slider steps 1 to 4 become 15, 30, 45 and 60 minutes; any other value passes
                    // through unchanged.
                    case 1: pauseMinutes = 15; break;
                    case 2: pauseMinutes = 30; break;
                    case 3: pauseMinutes = 45; break;
                    case 4: pauseMinutes = 60; break;
                }

                // Example: 2 hours and minute step 3 give psExtraValue "0:45" and psExtraValue2
                // "2:0". When both sliders are 0, neither value is set.
                withPara.psExtraValue = string.Format("{0}:{1}", 0, pauseMinutes);
                withPara.psExtraValue2 = string.Format("{0}:{1}", pauseHours, 0);
            }

            // The parameters go into a field because WaitingActionPause takes none.
            // ThreadWaitCallback reads the field when it runs, not when the button was clicked.
            m_psShipmentStatusPara = withPara;

            this.waitingDialog = (frmWaitingDialog)pInstance.CreateForm(typeof(frmWaitingDialog));
            waitingDialog.pWaitingAction = new Action(this.WaitingActionPause);
            waitingDialog.psTitleLabel = GetRes("TitleLabelSendData");
            waitingDialog.pbNoLogin = true;
            waitingDialog.Show(false);
        }

        /// <summary>
        /// Posts the callback to the UI thread, since ThreadWaitCallback changes views and the
        /// pager.
        /// </summary>
        private void WaitingActionPause()
        {
            RunOnUiThread(() => ThreadWaitCallback());
        }

        /// <summary>
        /// First closes the popup, then sends the stored status without a shipment list, rebuilds
        /// the full stop list, restarts the tour timer, returns to page 0 and closes the waiting
        /// dialog last.
        /// </summary>
        private void ThreadWaitCallback()
        {
            ClosePopUpDialog();

            SendStatus(m_psShipmentStatusPara, null);
            UpdateTourStopView(false, null);

            GeoLocationService.LocationUpdatesService.StartTourTimer(true);

            pager.SetCurrentItem(0, true);

            if (waitingDialog != null)
            {
                waitingDialog.Close(true);
            }
        }

        /// <summary>
        /// This is the cancel path. It sends withPara directly without slider values, with no
        /// waiting dialog, and then follows the same steps as ThreadWaitCallback.
        /// </summary>
        public void btnPauseBeforeStartCancel_Click(ButtonEventWithParameter withPara)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }

            mLastClickTime = SystemClock.ElapsedRealtime();

            ClosePopUpDialog();
            SendStatus(withPara, null);
            UpdateTourStopView(false, null);

            GeoLocationService.LocationUpdatesService.StartTourTimer(true);

            pager.SetCurrentItem(0, true);
        }

        /// <summary>
        /// Unlike the before-start pause, this handler sends the status for all of the stop's
        /// shipments only when hours or minutes are not zero; it returns to page 0 in either case.
        /// </summary>
        public void btnPauseDetailOk_Click(ButtonEventWithParameter withPara)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }

            mLastClickTime = SystemClock.ElapsedRealtime();

            actuellTour.pTourItem.pLblStatusInfo.pText = GetRes("StopStatusLabelPause");
            actuellTour.pStatusButton.SetInvertDrawableResourceWithColor(withPara.psNormalResourceIcon, pItemColor);

            var hourBar = (Android.Widget.SeekBar)pager.pView.FindViewById(PIResourceExternal.GetId("volume_bar2"));
            var minuteBar = (Android.Widget.SeekBar)pager.pView.FindViewById(PIResourceExternal.GetId("volume_bar1"));
            var pauseHours = hourBar.Progress;
            var pauseMinutes = minuteBar.Progress;

            if (pauseHours > 0 || pauseMinutes > 0)
            {
                // slider steps are quarter hours
                switch (pauseMinutes)
                {
                    case 1: pauseMinutes = 15; break;
                    case 2: pauseMinutes = 30; break;
                    case 3: pauseMinutes = 45; break;
                    case 4: pauseMinutes = 60; break;
                }

                if (actuellTour != null)
                {
                    withPara.psExtraValue = string.Format("{0}:{1}", 0, pauseMinutes);
                    withPara.psExtraValue2 = string.Format("{0}:{1}", pauseHours, 0);
                    SendStatus(withPara, actuellTour.pTourStop.pxlShipments, false);
                }
            }

            pager.SetCurrentItem(0, true);
        }

        /// <summary>
        /// After the click guard, it only returns the pager to page 0.
        /// </summary>
        public void btnPauseDetailCancel_Click(ButtonEventWithParameter withPara)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }

            mLastClickTime = SystemClock.ElapsedRealtime();

            pager.SetCurrentItem(0, true);
        }

        /// <summary>
        /// Sets the flight label and icon, sends withPara for all shipments of the current stop,
        /// then returns to page 0.
        /// </summary>
        public void btnFlightStart_Click(ButtonEventWithParameter withPara)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }

            mLastClickTime = SystemClock.ElapsedRealtime();

            actuellTour.pTourItem.pLblStatusInfo.pText = GetRes("StopStatusLabelFlight");
            actuellTour.pStatusButton.SetInvertDrawableResourceWithColor(withPara.psNormalResourceIcon, pItemColor);

            if (actuellTour != null)
            {
                SendStatus(withPara, actuellTour.pTourStop.pxlShipments, false);
            }

            pager.SetCurrentItem(0, true);
        }

        /// <summary>
        /// This handler has no click guard. It sets the same flight label as the start handler,
        /// then sends withPara for all of the stop's shipments.
        /// </summary>
        public void btnFlightEnd_Click(ButtonEventWithParameter withPara)
        {
            actuellTour.pTourItem.pLblStatusInfo.pText = GetRes("StopStatusLabelFlight");
            actuellTour.pStatusButton.SetInvertDrawableResourceWithColor(withPara.psNormalResourceIcon, pItemColor);

            if (actuellTour != null)
            {
                SendStatus(withPara, actuellTour.pTourStop.pxlShipments, false);
            }

            pager.SetCurrentItem(0, true);
        }

        /// <summary>
        /// Sets the Hafen label and icon, sends withPara for all shipments of the current stop,
        /// then returns to page 0.
        /// </summary>
        public void btnHafenStart_Click(ButtonEventWithParameter withPara)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }

            mLastClickTime = SystemClock.ElapsedRealtime();

            actuellTour.pTourItem.pLblStatusInfo.pText = GetRes("StopStatusLabelHafen");
            actuellTour.pStatusButton.SetInvertDrawableResourceWithColor(withPara.psNormalResourceIcon, pItemColor);

            if (actuellTour != null)
            {
                SendStatus(withPara, actuellTour.pTourStop.pxlShipments, false);
            }

            pager.SetCurrentItem(0, true);
        }

        /// <summary>
        /// This handler has no click guard. It sets the same Hafen label as the start handler and
        /// sends withPara for all of the stop's shipments.
        /// </summary>
        public void btnHafenEnd_Click(ButtonEventWithParameter withPara)
        {
            actuellTour.pTourItem.pLblStatusInfo.pText = GetRes("StopStatusLabelHafen");
            actuellTour.pStatusButton.SetInvertDrawableResourceWithColor(withPara.psNormalResourceIcon, pItemColor);

            if (actuellTour != null)
            {
                SendStatus(withPara, actuellTour.pTourStop.pxlShipments, false);
            }

            pager.SetCurrentItem(0, true);
        }

        #endregion TourStop Status Button
    }
}
