/*
 * Shows the tour stops whose status is END, each with its loading and unloading orders, and the
 * truck and trailer of the related transport order, inside a screen with a side burger menu that
 * leads to other screens or quits the app. InitForm picks the colours, hooks the show and close
 * events, sets up the stop list and fills the menu. The stop list itself is filled only when the
 * form is shown, through FillTour. Each stop row is drawn by ShowNormalTourStopView, which builds
 * a nested order list whose items come from FillOrderForTour. The static EditClick hook on
 * BurgerAdapter_Base is set on init, show and resume and cleared on close, so menu taps reach this
 * form's ClickMenu only while it holds the hook.
 */
using System;
using System.Collections.Generic;
using Android.Content.Res;
using Android.OS;
using Android.Widget;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using DatabaseLib;
using Android.App;
using Android.Runtime;
using Android.Views;
using System.Threading;
using System.Linq;
using Android.Content;

namespace CoreForms
{
	public class frmFinishedStops : PIForm
	{
		PIListView left_drawer;
		PILayoutList tourLayoutList;
        PILayoutListForTour lsTourStops;
        /// <summary>
        /// Set in InitForm and read by the static ExitApp, so it is null until a form of this type
        /// has been initialised.
        /// </summary>
        public static frmFinishedStops pInstance { get; set; }
        /// <summary>
        /// Finished stops in ascending pi4Sequence order, replaced on every FillTour call.
        /// </summary>
        public List<CTourStop> pxlTourStops { get; set; }
        /// <summary>
        /// Count of all rows in the stop table, whatever their status, used as the total in each
        /// stop label; for example, 3 finished stops out of 12 in the table show as stop n of 12.
        /// </summary>
        public int pi4AllStoppCount { get; set; }
        /// <summary>
        /// Transport order of the first finished stop, set in FillTour; stays null when no stop is
        /// finished.
        /// </summary>
        public CTransportOrder tOrder;
        PILabel lblTruck, lblTrailer;
        /// <summary>
        /// Colour strings later given to Color.ParseColor; pButtonColor is only filled when the app
        /// colour set is used.
        /// </summary>
        string pItemColor;
        string pTextColor;
        string pButtonColor;

        public override void InitForm()
		{
            // These customer settings take their colours from the app colour set; if that set is
            // null, the unit's own colours are used as for the other settings.
            if (Application.peCustomerSetting == Application.ECustomerSetting.QUAVEVIO || Application.peCustomerSetting == Application.ECustomerSetting.TEST2 || Application.peCustomerSetting == Application.ECustomerSetting.JALVARO)
            {
                CAppColor orderColor = CDriver.GetCurrentDriver().pOU.GetAppColor;
                if (orderColor != null)
                {
                    pItemColor = orderColor.psPopupBackgroundColor;
                    pTextColor = orderColor.psButtonTextColor;
                    pButtonColor = orderColor.psButtonColor;
                }
                else
                {
                    pItemColor = CDriver.GetCurrentDriver().pOU.psColor;
                    pTextColor = CDriver.GetCurrentDriver().pOU.psTextColor;
                }
            }
            else
            {
                pItemColor = CDriver.GetCurrentDriver().pOU.psColor;
                pTextColor = CDriver.GetCurrentDriver().pOU.psTextColor;
            }

            // FillTour runs from the shown handler, so the database read happens each time the
            // form is shown, not during init.
            FormShown += FrmFinishedStops_FormShown;
            FormClosed += FrmFinishedStops_FormClosed;
            lblTruck = GetControl<PILabel>("lblTruck");
            lblTrailer = GetControl<PILabel>("lblTrailer");
            pInstance = this;
            left_drawer = GetControl<PIListView>("left_drawer");
            left_drawer.SetAdapterType(typeof(BurgerAdapter));
            // Routes burger item taps into ClickMenu with the tapped item's id.
            BurgerAdapter_Base.EditClick = new Action<int>(ClickMenu);
            lsTourStops = GetControl<PILayoutListForTour>("layListTourDetails");
            // Color.ParseColor throws if pItemColor is null or not a colour string, so the colour
            // branch above must leave it set.
            GetControl<PILinearLayout>("toolbar_lin").SetBackgroundColor(Android.Graphics.Color.ParseColor(pItemColor));
            // UpdateActionViewChange is handed over as the list's view-change callback.
            lsTourStops.InitLayout("tourdetails_list_item", PILayoutListForTour.EOrderViewType.Normal, UpdateActionViewChange);
            // Called for each stop row to fill its view.
            lsTourStops.pShowNormalViewAction = ShowNormalTourStopView;

            FillBurger();
        }
        /// <summary>
        /// Runs an empty block on the UI thread, so it changes nothing on screen.
        /// </summary>
        private void UpdateActionViewChange()
        {
            RunOnUiThread(() =>
            {
            });
        }
        /// <summary>
        /// Fills one stop row; tourItem must be a DataItemTourView because it is cast without a
        /// check.
        /// </summary>
        private void ShowNormalTourStopView(PILayoutListForTour.DataItemTour tourItem, PILayoutListForTour view, Action UpdateView)
        {
            {


                // GUI-Elemente für Werteausgabe holen
                PILabel lblStop = view.GetControl<PILabel>("lblStop");
                PILabel lblTimeSlot = view.GetControl<PILabel>("lblTimeSlot");
                PILabel lblAddress = view.GetControl<PILabel>("lblAddress");

                PILabel lblDescription = view.GetControl<PILabel>("lblStatusInfo");
                PIButton btnStopStatus = view.GetControl<PIButton>("btnStopStatus");
                PILabel lblParts = view.GetControl<PILabel>("lblParts");
                // The status button only shows an icon and does not react to taps.
                btnStopStatus.pbEnabled = false;

                CTourStop tStop = ((DataItemTourView)tourItem).pTourStop;
                lblParts.pText = tStop.psFreetext;
                // For example, pi4Sequence 3 with 12 stops in the table puts 3 and 12 into the
                // TourStopLabel resource format.
                lblStop.pText = string.Format(GetRes("TourStopLabel"), tStop.pi4Sequence, pi4AllStoppCount);
                // Shows requested arrival and departure as short time strings, joined by a dash.
                lblTimeSlot.pText = $"{ tStop.dtRequestedArrivalTime.ToShortTimeString()} - {tStop.dtDepartureTime.ToShortTimeString()}";
                lblAddress.pText = $"{tStop.GetShortAddressString()}";

                // A stop without its own icon borrows one from its shipments only when they all
                // share one icon value.
                if (tStop.psLastStatusIcon == null)
                {
                    // Two shipments with the same icon give that icon; two with different icons,
                    // or no shipments at all (distinct count 0), give the grey icon.
                    if (tStop.pxlShipments.Select(s => s.psLastStatusIcon).Distinct().Count() == 1)
                    {
                        var test = tStop.pxlShipments.FirstOrDefault();
                        // Tinted with the unit's psColor, not with pItemColor.
                        btnStopStatus.SetInvertDrawableResourceWithColor(test.psLastStatusIcon, CDriver.GetCurrentDriver().pOU.psColor);
                    }
                    else
                    {
                        btnStopStatus.SetDrawableResource("startseite_mt_abbrechen_grau");
                    }
                }
                else
                {
                    btnStopStatus.SetInvertDrawableResourceWithColor(tStop.psLastStatusIcon, CDriver.GetCurrentDriver().pOU.psColor);
                }

                // Each stop row holds its own order list, using a separate layout for the first
                // order item.
                PILayoutListForOrder layOrders = view.GetControl<PILayoutListForOrder>("layOrderList");
                layOrders.InitLayout("order_list_item_first", "order_list_item", PILayoutListForOrder.EOrderViewType.Normal);
                // Fills one order row; rows whose order is null are left as the layout draws them.
                layOrders.pShowNormalViewAction = (orderItem, orderView) =>
                {
                    COrder order = ((DataItemOrderView)orderItem).pOrder;
                    if (order != null)
                    {
                        {
                            {
                                PILabel lblAddress2 = orderView.GetControl<PILabel>("lblOrderAddress");
                                PILabel lblPackages = orderView.GetControl<PILabel>("lblPackageCount");
                                PILabel lblWeight = orderView.GetControl<PILabel>("lblWeight");
                                PIButton btnStatus = orderView.GetControl<PIButton>("btnOrderStatus");
                                btnStatus.pbEnabled = false;

                                if (order.psLastStatusIcon == null)
                                {
                                    btnStatus.SetDrawableResource("startseite_mt_abbrechen_grau");
                                }
                                else
                                {
                                    btnStatus.SetInvertDrawableResourceWithColor(order.psLastStatusIcon, CDriver.GetCurrentDriver().pOU.psColor);
                                }
                                ((DataItemOrderView)orderItem).pStatusButton = btnStatus;

                                PIImage imgOrderType = orderView.GetControl<PIImage>("imgOrderType");
                                // Pickup orders get the pickup image; every other order type gets
                                // the delivery image.
                                switch (order.peOrderType)
                                {
                                    case COrder.EOrderType.Pickup:
                                        {
                                            imgOrderType.SetImageResource("rollkarte_mt_abholung_blau");
                                        }
                                        break;
                                    default:
                                        {
                                            imgOrderType.SetImageResource("rollkarte_mt_anlieferung_blau");
                                        }
                                        break;
                                }
                                lblAddress2.pText = $"{order.GetShortAddressString()}";
                                lblPackages.pText = $"{order.pi4PositionNumPuCount.ToString()}";
                                // Gross weight uses the default ToString of the number, so the
                                // decimal separator follows the current culture.
                                lblWeight.pText = $"{order.pr4GrossWeight.ToString()} KG";
                            }
                        }
                    }
                };
                // The row callback above is set before the order items are added.
                FillOrderForTour(tStop, (DataItemTourView)tourItem, layOrders);
            }
        }
        
        /// <summary>
        /// Adds loading orders first and unloading orders after, each to both the on-screen list
        /// and the stop item's own collection. The counter carries over between the two loops, so
        /// only the first order added overall gets true as third constructor argument: with 2
        /// loading and 3 unloading orders only the first loading one does, and with no loading
        /// orders the first unloading one does.
        /// </summary>
        void FillOrderForTour(CTourStop cTourStop, DataItemTourView tourItem, PILayoutListForOrder lstOrdersForTour)
        {
            int count = 0;
            foreach (COrder order in cTourStop.pxlLoadingShipments)
            {
                if (count == 0)
                {
                    DataItemOrderView oOrderView = new DataItemOrderView(order.pi4OId, DataItemOrderView.EOrderViewType.Normal, true, false, false, "", false);
                    lstOrdersForTour.Add(oOrderView);
                    tourItem.pxlDataItemOrderView.Add(oOrderView);
                }
                else
                {
                    DataItemOrderView oOrderView = new DataItemOrderView(order.pi4OId, DataItemOrderView.EOrderViewType.Normal, false, false, false, "", false);
                    lstOrdersForTour.Add(oOrderView);
                    tourItem.pxlDataItemOrderView.Add(oOrderView);
                }
                count++;
            }
            foreach (COrder order in cTourStop.pxlUnloadingShipments)
            {
                if (count == 0)
                {
                    DataItemOrderView oOrderView = new DataItemOrderView(order.pi4OId, DataItemOrderView.EOrderViewType.Normal, true, false, false, "", false);
                    lstOrdersForTour.Add(oOrderView);
                    tourItem.pxlDataItemOrderView.Add(oOrderView);
                }
                else
                {
                    DataItemOrderView oOrderView = new DataItemOrderView(order.pi4OId, DataItemOrderView.EOrderViewType.Normal, false, false, false, "", false);
                    lstOrdersForTour.Add(oOrderView);
                    tourItem.pxlDataItemOrderView.Add(oOrderView);
                }
                count++;
            }
        }
        /// <summary>
        /// Reads the finished stops and the total stop count in one locked database block, then
        /// adds one row per finished stop and fills the truck and trailer labels.
        /// </summary>
        void FillTour()
        {
            List<CTourStop> tourStops = new List<CTourStop>();
            // The lock is held only for the two queries; pDBLocked is used only inside the using
            // block.
            using (var dbs = CSQL.LockDb())
            {
                tourStops = CSQL.pDBLocked.Table<CTourStop>().
                    Where(t => (int)t.peStatus == (int)CTourStop.EStatus.END).OrderBy<int>(t => t.pi4Sequence).ToList();
                // Loads every stop row to count them, so the count includes stops in any status.
                pi4AllStoppCount = CSQL.pDBLocked.Table<CTourStop>().ToList().Count();
            }
            pxlTourStops = tourStops;
            foreach (CTourStop te in pxlTourStops)
            {
                // Rows are keyed by the stop's pi4OId and drawn later through
                // ShowNormalTourStopView.
                lsTourStops.Add(new DataItemTourView(te.pi4OId, DataItemTourView.ETourStopViewType.Normal));
            }
            // Truck and trailer come from the first finished stop's transport order, or, with no
            // finished stops, from the first transport order in the table; with neither, the
            // labels keep their text.
            if (pxlTourStops.Count > 0)
            {
                tOrder = pxlTourStops.FirstOrDefault().pTransportOrder;
                if(tOrder != null)
                {
                    lblTrailer.pText = tOrder.psTrailerID;
                    lblTruck.pText = tOrder.psVehicleID;
                }
            }
            else
            {
                CTransportOrder transportOder = null;
                using (var dbs = CSQL.LockDb())
                {
                    transportOder = CSQL.pDBLocked.Table<CTransportOrder>().FirstOrDefault();
                }
                if  (transportOder != null)
                {
                    lblTrailer.pText = transportOder.psTrailerID;
                    lblTruck.pText = transportOder.psVehicleID;
                }
            }
        }


        /// <summary>
        /// Only the Home item is passed on to OptionSelected; other item ids are ignored.
        /// </summary>
        public void BurgerMenuItemSelected(IMenuItem item)
		{
			PIListView left_drawer = GetControl<PIListView>("left_drawer");
			PIDrawerLayout drawer_layout = GetControl<PIDrawerLayout>("drawer_layout");

			if (item.ItemId == Android.Resource.Id.Home)
			{
				OptionSelected(item);
			}
		}

		void FrmFinishedStops_FormClosed(object sender, EventArgs e)
		{
            // Without this, menu taps could still call ClickMenu of this closed form.
            BurgerAdapter_Base.EditClick = null;
		}

		void FrmFinishedStops_FormShown(object sender, EventArgs e)
        {
			// Sets the hook again on show, since another form may have taken it over in the
			// meantime.
			BurgerAdapter_Base.EditClick = new Action<int>(ClickMenu);
			FillTour();
		}

		public void FormOnResume()
		{
			// Only takes the hook when no form holds it.
			if (BurgerAdapter_Base.EditClick == null)
			{
				BurgerAdapter_Base.EditClick = new Action<int>(ClickMenu);
			}
		}

		#region BurgerEvent
		/// <summary>
		/// Closes the drawer if open, then acts on the item id given in FillBurger: 2 main menu, 3
		/// tour overview, 4 settings, 5 exit; id 1 and unknown ids only close the drawer.
		/// </summary>
		public void ClickMenu(int iValue)
		{
			PIDrawerLayout drawer_layout = GetControl<PIDrawerLayout>("drawer_layout");
			if (drawer_layout.IsBurgerOpen(left_drawer))
			{
				drawer_layout.CloseBurger(left_drawer);
			}

			switch (iValue)
			{
				case 2://"MainMenu":
                        // Lifecycle and back actions are wired to the new form before Show.
                        frmMainMenuMan form21 = (frmMainMenuMan)CreateForm(typeof(frmMainMenuMan));
                    form21.BurgerItemSelected = new Action<IMenuItem>(form21.BurgerMenuItemSelected);
                    form21.BackAction = new Action(form21.BackAction_Click);
                        form21.FormPauseAction = new Action(form21.FormOnPause);
                        form21.FormResumeAction = new Action(form21.FormOnResume);
                        form21.FormStartAction = new Action(form21.FormOnStart);
                        form21.FormStopAction = new Action(form21.FormOnStop);
                        form21.Show(false);
					break;
				case 3://"TourOverview":
                    List<CTransportOrder> tOrdList = null;
                    using (var dbs = CSQL.LockDb())
                    {
                        // Only transport orders not in End status are offered.
                        tOrdList = CSQL.pDBLocked.Table<CTransportOrder>().Where(t => t.peTransportOrderStatus != CTransportOrder.ETransportOrderStatus.End).ToList();
                    }
                    if (tOrdList != null)
                    {
                        // More than one open transport order opens a chooser first; one or none
                        // opens the tour details at once.
                        if (tOrdList.Count > 1)
                        {
                            var selectTransportOrder = (frmSelectTransportOrder)CreateForm(typeof(frmSelectTransportOrder));
                            selectTransportOrder.pxlTransportOrders = tOrdList;
                            // The chooser closes itself, the chosen order is stored as Active,
                            // then its tour details open; a null choice only closes the chooser.
                            selectTransportOrder.pSelectAction = tOrder =>
                            {
                                selectTransportOrder.Close(true);
                                if(tOrder != null)
                                {
                                    using (var dbs = CSQL.LockDb())
                                    {
                                        foreach(CTransportOrder tOrd in tOrdList)
                                        {
                                            tOrder.peTransportOrderStatus = CTransportOrder.ETransportOrderStatus.Active;
                                            CSQL.pDBLocked.Update(tOrder);
                                        }
                                        tOrder.peTransportOrderStatus = CTransportOrder.ETransportOrderStatus.Active;
                                        CSQL.pDBLocked.Update(tOrder);
                                    }
                                    var form = (frmTourDetails)CreateForm(typeof(frmTourDetails));
                                    form.FormResumeAction = new Action(form.FormOnResume);
                                    form.pSelectedTransportOrder = tOrder;
                                    form.BurgerItemSelected = new Action<IMenuItem>(form.BurgerMenuItemSelected);
                                    form.BackAction = new Action(form.BackAction_Click);
                                    form.BackToOverviewAction = new Action(form.BackToOverviewAction_Click);
                                    form.Show(false);
                                }
                            };
                            selectTransportOrder.Show(false);
                        }
                        else
                        {
                            var form = (frmTourDetails)CreateForm(typeof(frmTourDetails));
                            form.BurgerItemSelected = new Action<IMenuItem>(form.BurgerMenuItemSelected);
                            form.BackAction = new Action(form.BackAction_Click);
                            form.FormResumeAction = new Action(form.FormOnResume);
                            // FirstOrDefault gives null here when no open transport order exists.
                            form.pSelectedTransportOrder = tOrdList.FirstOrDefault();
                            form.BackToOverviewAction = new Action(form.BackToOverviewAction_Click);
                            form.Show(false);
                        }
                    }
                    break;
				case 4://"Settings":
					Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Starting settings"));
					frmSettings form4 = (frmSettings)CreateForm(typeof(frmSettings));
					form4.BurgerItemSelected = new Action<IMenuItem>(form4.BurgerMenuItemSelected);
					form4.FormResumeAction = new Action(form4.FormOnResume);
					form4.BackAction = new Action(form4.BackAction_Click);
					form4.Show(false);
					break;
				case 5://"Exit":
					// Exit goes through the same confirmation box as the back button.
					BackAction_Click();
					break;
			}
		}
		#endregion

		public static void ExitApp()
		{
			// Needs pInstance, which InitForm sets.
			pInstance.BackAction_Click();
		}

		/// <summary>
		/// Asks for confirmation; Yes aborts every thread in Application.allThreads, removes the
		/// offline icon, finishes all activities and exits, and No just closes the box.
		/// </summary>
		public void BackAction_Click()
		{
			StandardAlertBox(GetRes("Main_Exit"), GetRes("Main_ExitMsg"), PIAlertBox.EAlertBoxButtons.Yes | PIAlertBox.EAlertBoxButtons.No, PIAlertBox.EDialogIcons.Warning, delegate (AlertBoxEventArgs args)
			{
				if (args.peButton == PIAlertBox.EAlertBoxButtons.Yes)
				{
					Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Close all threads"));
					Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Exit application"));
					try
					{
						Application.allThreads.ForEach(delegate (Thread thread)
						{
							thread.Abort();
						});
						Application.pOfflineStatusIcon.RemoveIcon();
						ELActivity.FinishAllActivities();
						GUILayer.PIDevice.ExitApp();
					}
					catch (Exception ex)
					{
						// After logging, the same shutdown steps run once more; an exception there
						// is not caught in this method.
						Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Exception Exit app:" + ex.StackTrace));
						Application.allThreads.ForEach(delegate (Thread thread)
						{
							thread.Abort();
						});
						Application.pOfflineStatusIcon.RemoveIcon();
						ELActivity.FinishAllActivities();
						GUILayer.PIDevice.ExitApp();
					}
				}
				else
				{
					PIAlertBox.Close();
				}
			}, -1);
		}

		/// <summary>
		/// Item ids 1 to 5 match the cases in ClickMenu; only item 1, this screen, passes true as
		/// fourth argument.
		/// </summary>
		void FillBurger()
		{
            CTransportOrder transportOder = null;
            using (var dbs = CSQL.LockDb())
            {
                transportOder = CSQL.pDBLocked.Table<CTransportOrder>().FirstOrDefault();
            }
            left_drawer.Add(new BurgerListViewItem(1, "burgermenue_mt_finishedstops_base", GetRes("TitleLabelFinishedStops"), true, pItemColor, pTextColor));
			left_drawer.Add(new BurgerListViewItem(2, "burgermenue_bms_start_base", GetRes("AppMainMenu"), false, pItemColor, pTextColor));
            // The tour overview item is added only when the table holds at least one transport
            // order.
            if (transportOder != null)
            {
                left_drawer.Add(new BurgerListViewItem(3, "burgermenue_mt_lkw_base", GetRes("TitleLabelTourOverview"), false, pItemColor, pTextColor));
            }
            left_drawer.Add(new BurgerListViewItem(4, "burgermenue_bms_einstellungen_base", GetRes("TitleLabelSettings"), false, pItemColor, pTextColor));
			left_drawer.Add(new BurgerListViewItem(5, "burgermenue_bms_beenden_base", GetRes("TitleLabelExit"), false, pItemColor, pTextColor));
		}

		public override int FormTag
		{
			get
			{
				// Fixed tag value returned to the base form.
				return 1112;
			}
		}

		public override System.Collections.Generic.List<Thread> AllApplicationThreads()
		{
			// Hands the base form the app-wide thread list.
			return Application.allThreads;
		}

		public override System.Collections.Generic.List<ThreadInterface.IWorkerThread> AllApplicationWorkerThreads()
		{
			return Application.allWorkerThreads;
		}

		/// <summary>
		/// Does nothing on this screen.
		/// </summary>
		public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
		{

 
		}
    }
}
