/*
 * An Android form that shows the open stops of one transport order as a list. Each stop row has
 * its own order list, and a bottom popup menu holds a pager of action pages. InitForm resolves the
 * colours and wires the burger menu, stop list and pager, then calls FillTour. FillTour loads the
 * stops and adds one row per stop. The list calls ShowNormalTourStopView to render each normal
 * row. Selecting a stop or its orders is written to the database, stored in actuellTour, and shown
 * by switching the pager to a fixed page index and sliding the popup up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Widget;
using Android.Content;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using Android.Graphics.Drawables;
using Android.Hardware;
using Android.Views;
using Android.Views.Animations;
using Android.Graphics;
using DatabaseLib;

namespace CoreForms
{
	public partial class frmTourDetails : PIForm
	{
		frmWaitingDialog waitingDialog = null;

		PILayoutList tourLayoutList;

		PIListView left_drawer;

		PIButton                btnSelection;
		PILayoutListForTour lsTourStops;

		PILayoutListLE      layListLE;

		PIViewFlipper       menuLayout;

		MainPagerAdapter    pagerAdapter;
		PIViewPager         pager;
		PISignature.CSignaturePoints m_Signature, m_SignatureDriver;
		/// <summary>
		/// Static, so it is shared by every instance. FillTour's ended-order branch sets it to
		/// false and then to true, so after that branch it is true.
		/// </summary>
		public static bool status = false;

		TextView lblShipmentInfos, lblShipmentAdress;
		public CTransportOrder tOrder;
		public DatabaseLib.CTransportOrder pActiveTransportOrder { get; set; }
		public int pi4AllStoppCount { get; set; }

		PISignature     imgSignature, imgSignatureDriver;
		public ActuellTour     actuellTour;

		PILabel         lblTruck, lblTrailer;

		ButtonEventWithParameter m_psShipmentStatusPara;

		ImageButton		btnOkDialog, btnCancelDialog;

        private long mLastClickTime, mLastClickTimeCloseTourStop, mLastClickTimeShipStatus;


		public List<BarcodeItem> pScannedItems { get; set; }

		public Dictionary<PISignature.ESignatureType, PISignature.CSignaturePoints> dictSignatures { get; set; }

		frmCamera camera;

		frmBarcodeScan barcodeScan;

		frmBarcodeScanMaster barcodeScanMaster;

		frmDolphinBarcodeScan dolphinBarcodeScan;
		frmDolphinBarcodeScanMaster dolphinBarcodeScanMaster;
		frmDolphinBarcodeScanMasterNew dolphinBarcodeScanMasterNew;

		/// <summary>
		/// InitForm assigns all three colour strings before any view uses them. They are passed to
		/// Color.ParseColor, so each must hold a colour string ParseColor can read.
		/// </summary>
		string pItemColor = "";

		string pTextColor = "";

		string pButtonColor = "";

		AndroidX.ViewPager.Widget.ViewPager statusPager;

		public CTransportOrder pSelectedTransportOrder { get; set; }
		public List<CTourStop> pxlTourStops { get; set; }


		/// <summary>
		/// Points to the most recently initialised form, because InitForm assigns it first.
		/// </summary>
		public static frmTourDetails    pInstance { get; set; } = null;

		/// <summary>
		/// Sets up the controls in a fixed order: colours first, because the menu, toolbar and
		/// pager pages are tinted with them. FillTour runs last because it needs lsTourStops,
		/// pager, menuLayout and the truck and trailer labels.
		/// </summary>
		public override void InitForm()
		{
			pInstance       = this;
			dictSignatures  = new Dictionary<PISignature.ESignatureType, PISignature.CSignaturePoints>();

			List<View> list_views = new List<View>();

			// Only these three customer settings read the organisation unit's app colour object.
			// If that object is null, they fall back to the same unit colours every other customer
			// gets.
			if (Application.peCustomerSetting == Application.ECustomerSetting.QUAVEVIO || Application.peCustomerSetting == Application.ECustomerSetting.TEST2 || Application.peCustomerSetting == Application.ECustomerSetting.JALVARO)
			{
				var appColor = CDriver.GetCurrentDriver().pOU.GetAppColor;
				if (appColor != null)
				{
					pItemColor = appColor.psPopupBackgroundColor;
					pTextColor = appColor.psButtonTextColor;
					pButtonColor = appColor.psButtonColor;

				}
				else
				{
					// In the fallback, the popup item colour and the button colour both come from
					// psColor.
					pItemColor = CDriver.GetCurrentDriver().pOU.psColor;
					pTextColor = CDriver.GetCurrentDriver().pOU.psTextColor;
					pButtonColor = CDriver.GetCurrentDriver().pOU.psColor;
				}
			}
			else
			{
				pItemColor = CDriver.GetCurrentDriver().pOU.psColor;
				pTextColor = CDriver.GetCurrentDriver().pOU.psTextColor;
				pButtonColor = CDriver.GetCurrentDriver().pOU.psColor;
			}

			// A fresh ActuellTour is created on each InitForm, so the selected stop, item and
			// status button start empty.
			actuellTour         = new ActuellTour();
			actuellTour.pbReload = true;

			// Burgermenu
			left_drawer = GetControl<PIListView>("left_drawer");
			left_drawer.SetAdapterType(typeof(BurgerAdapter));

			this.FormShown += FrmTourDetails_FormShown;
			this.FormClosed += FrmTourDetails_FormClosed;

			// EditClick is a static delegate shared by every burger adapter. FormOnResume restores
			// it if it has been cleared.
			BurgerAdapter_Base.EditClick = ClickMenu;        
			FillBurger();

			lblTruck    = GetControl<PILabel>("lblTruck");
			lblTrailer  = GetControl<PILabel>("lblTrailer");

			lsTourStops = GetControl<PILayoutListForTour>("layListTourDetails");

			// UpdateActionViewChange is an empty callback, so the list's action-view changes
			// trigger nothing here.
			lsTourStops.InitLayout("tourdetails_list_item", PILayoutListForTour.EOrderViewType.Normal, UpdateActionViewChange);

			// Called for each row added as Normal; STORNO and Hidden rows do not go through
			// ShowNormalTourStopView.
			lsTourStops.pShowNormalViewAction = ShowNormalTourStopView;


			menuLayout = GetControl<PIViewFlipper>("HiddenMenu");
			menuLayout.SetBackgroundColor(Color.ParseColor(pItemColor));

			GetControl<PILinearLayout>("toolbar_lin").SetBackgroundColor(Color.ParseColor(pItemColor));

			pagerAdapter = new MainPagerAdapter();
			pager = GetControl<PIViewPager>("view_pager");
			// Swiping is disabled, so pages change only through the SetCurrentItem calls in this
			// class.
			pager.SetPagingEnabled(false);
			pager.SetAdapter(pagerAdapter);

			// neuer ViewFlipper attempt
			list_views = new List<View>();

			// The page views are added in the order ParseDocumentAndUpdateUi returns them. Each
			// numeric page index used with SetCurrentItem depends on that order.
			ViewFlipperContent v = new ViewFlipperContent(pager, GetMForm(), this, pItemColor, pButtonColor);
			list_views = v.ParseDocumentAndUpdateUi();
			for (int i = 0; i < list_views.Count; i++)
			{
				pagerAdapter.addView(list_views[i], i);
			}
			// end neuer ViewFlipper attempt

			FillTour();

		}

		/// <summary>
		/// Restores the shared menu click handler only when it is null, leaving a handler set by
		/// another form in place.
		/// </summary>
		public void FormOnResume()
		{
			if (BurgerAdapter_Base.EditClick == null)
			{
				BurgerAdapter_Base.EditClick = ClickMenu;
			}
		}

		private void UpdateActionViewChange()
		{

		}

		/// <summary>
		/// Builds the row list from stops in state NEW or STORNO, sorted by pi4Sequence.
		/// pi4AllStoppCount counts every stop of the order, whatever its state.
		/// </summary>
		void FillTour()
		{
			List<CTourStop> xlTourStops = new List<CTourStop>();

			if (pSelectedTransportOrder != null)
			{
				// Example: an order has stops with sequences 1–5, and stops 1 and 2 are finished.
				// The list holds stops 3, 4 and 5, and pi4AllStoppCount is 5, so labels read 3 of
				// 5.
				xlTourStops = pSelectedTransportOrder.pxlTourStops.Where(t => t.peStatus == CTourStop.EStatus.NEW || t.peStatus == CTourStop.EStatus.STORNO).OrderBy(t => t.pi4Sequence).ToList();

                pi4AllStoppCount = pSelectedTransportOrder.pxlTourStops.ToList().Count;
            }
            else
			{
				// The database lock is held for the query and for reading the stops of the found
				// order.
				using (CSQL.LockDb())
				{
					// Takes the first order in status LoadingFinish. If there is none, the list
					// stays empty and pi4AllStoppCount keeps its earlier value.
					CTransportOrder txxx = CSQL.pDBLocked.Table<CTransportOrder>()
                        .Where(t => t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.LoadingFinish)
					.FirstOrDefault();
					if (txxx != null)
					{
						xlTourStops = txxx.pxlTourStops.Where(t => t.peStatus == CTourStop.EStatus.NEW || t.peStatus == CTourStop.EStatus.STORNO).OrderBy(t => t.pi4Sequence).ToList();
						pi4AllStoppCount = txxx.pxlTourStops.ToList().Count;
					}
				}
			}

			pxlTourStops = xlTourStops;

			// If a stop is already marked selected, the first one goes to UpdateTourStopView, and
			// no rows are added to lsTourStops in this call.
			if (pxlTourStops.Any(t => t.isSelected))
			{
				CTourStop ts = pxlTourStops.Where(t => t.isSelected).FirstOrDefault();

                UpdateTourStopView(true, ts, true);

			}
			else
			{
				int i = 0;
				bool bStopChangeDisabled = false;

				// The setting counts only when the key exists and its value is exactly "1"; any
				// other value leaves stop changes allowed.
				if (CDriver.GetCurrentDriver().pGeneralSettings.pdxlMultiSetting.ContainsKey("StopChangeDisabled") && CDriver.GetCurrentDriver().pGeneralSettings.pdxlMultiSetting.TryGetValue("StopChangeDisabled") == "1")
				{
					bStopChangeDisabled = true;
				}

				foreach (CTourStop item in pxlTourStops)
				{
					if(bStopChangeDisabled)
					{
						if (item.peStatus == CTourStop.EStatus.STORNO)
						{
							lsTourStops.Add(new DataItemTourView(item.pi4OId, DataItemTourView.ETourStopViewType.STORNO));
						}
						else
						{
							// With stop changes disabled, only the first non-cancelled stop in
							// sequence order is shown normally and later ones are hidden.
							// Cancelled stops do not count toward i, so a leading STORNO stop does
							// not use up the i == 0 slot.
							if (i == 0)
							{
								lsTourStops.Add(new DataItemTourView(item.pi4OId, DataItemTourView.ETourStopViewType.Normal));                            
							}
							else
							{
								lsTourStops.Add(new DataItemTourView(item.pi4OId, DataItemTourView.ETourStopViewType.Hidden));
							}
							i++;
						}
					}
					else
					{
						// With stop changes allowed, every non-cancelled stop is shown normally
						// and can be picked in any order.
						if (item.peStatus == CTourStop.EStatus.STORNO)
						{
							lsTourStops.Add(new DataItemTourView(item.pi4OId, DataItemTourView.ETourStopViewType.STORNO));
						}
						else
						{
							lsTourStops.Add(new DataItemTourView(item.pi4OId, DataItemTourView.ETourStopViewType.Normal));
						}
					}
				}
			}

			// The truck and trailer labels come from the transport order of the first listed stop.
			// With no open stops, the header and popup are left unchanged.
			if (pxlTourStops.Count > 0)
			{
				tOrder = pxlTourStops.FirstOrDefault().pTransportOrder;
				if (tOrder != null)
				{
					lblTrailer.pText =  tOrder.psTrailerID;
					lblTruck.pText=tOrder.psVehicleID;					

					// For an ended order, page 5 is shown in a popup fixed at height 200. Because
					// status is set to false just before the check, the popup opens and status
					// becomes true.
					if (tOrder.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.End)
					{

						status = false;
						pager.SetCurrentItem(5, true);
						menuLayout.SetHeight(200);
						if (status == false)
						{

							status = true;
							menuLayout.pbVisible = true;
							OpenPopUpDialog();
						}
						else
						{

							ClosePopUpDialog();
						}
					}
                    else if (tOrder.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active
						|| tOrder.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.LoadingFinish)
                    {
						// For an Active or LoadingFinish order, the tour timer is started only
						// when it is not already running, so repeated calls do not restart it.
						if (!GeoLocationService.LocationUpdatesService.StatusTourTimer())
						{
							GeoLocationService.LocationUpdatesService.StartTourTimer(false);
						}

					}


				}
			}

		}

		/// <summary>
		/// Re-enables scrolling and plays the bottom_down animation. CloseAnimationListener is
		/// given menuLayout so it can act on the menu when the animation ends. The cast throws if
		/// the list's parent view is not an ELLockableScrollView; the null check covers only a null
		/// view.
		/// </summary>
		private void ClosePopUpDialog()
		{
			var contScroll = (ELLockableScrollView)lsTourStops.pParent.pView;

			if (contScroll != null)
			{
				contScroll.setScrollingEnabled(true);
			}

			//animation -> buttons unten rein einfahren

			Android.Views.Animations.Animation bottomUp = AnimationUtils.LoadAnimation(GetMForm(), PIResourceExternal.GetAnimationResource("bottom_down"));

			bottomUp.SetAnimationListener(new CloseAnimationListener(menuLayout));
			menuLayout.StartAnimation(bottomUp);

		}

		/// <summary>
		/// Slides the menu up with bottom_up. No listener is attached, so the menu stays as it is
		/// after the animation.
		/// </summary>
		private void OpenPopUpDialog()
		{

			var contScroll = (ELLockableScrollView)lsTourStops.pParent.pView;

			if (contScroll != null)
			{
				contScroll.setScrollingEnabled(true);
			}
			//animation -> buttons von unten hochfahren

			Android.Views.Animations.Animation bottomUp = AnimationUtils.LoadAnimation(GetMForm(), PIResourceExternal.GetAnimationResource("bottom_up"));

			menuLayout.StartAnimation(bottomUp);
		}

		/// <summary>
		/// Renders one stop row and attaches handlers to it. The status button selects the stop,
		/// and the selection button selects all eligible orders of the stop. The nested order list
		/// is filled last, after its render callback is set.
		/// </summary>
		private void ShowNormalTourStopView(PILayoutListForTour.DataItemTour tourItem, PILayoutListForTour view, Action UpdateView)
		{
			PILabel lblStop = view.GetControl<PILabel>("lblStop");
			PILabel lblTimeSlot = view.GetControl<PILabel>("lblTimeSlot");
			PILabel lblAddress = view.GetControl<PILabel>("lblAddress");
			PILabel lblParts = view.GetControl<PILabel>("lblParts");
			PILabel lblStatusInfo = view.GetControl<PILabel>("lblStatusInfo");
			PIButton btnStopStatus = view.GetControl<PIButton>("btnStopStatus");
			btnSelection = view.GetControl<PIButton>("btnSelection");

			PILabel lblMultiSelection = view.GetControl<PILabel>("lblMultiselection");
			lblMultiSelection.pText = GetRes("MultiSelectionOrder");

			// The status button is stored on the data item so other code can reach this row's
			// button later.
			CTourStop stop = ((DataItemTourView)tourItem).pTourStop;
			((DataItemTourView)tourItem).btnTourstop = btnStopStatus;

			// For a completed order or a cancelled stop both buttons are hidden. btnSelection is
			// hidden again below in every case.
			if (stop.pTransportOrder.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.End || stop.peStatus == CTourStop.EStatus.STORNO)
			{
				btnStopStatus.pbVisible = false;
				btnSelection.pbVisible = false;
			}
			else if (stop.pTransportOrder.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active)
			{
				btnStopStatus.pbVisible = true;
				btnSelection.pbVisible = false;
			}
            // The selection button ends up hidden in every case, whatever the branches above set.
            btnSelection.pbVisible = false;

            // When a stop that is already selected is re-rendered, the popup is restored. The
            // stop, row and button go into actuellTour, and the button is disabled and shows the
            // stop's last status icon, or a grey icon if it has none. The page is 15 for a DROP
            // trailer change, 16 for any other trailer change, and 0 otherwise.
            if (stop.isSelected)
			{
                btnSelection.pbVisible = false;
				actuellTour.pStatusButton = btnStopStatus;
				actuellTour.pTourStop = stop;
				actuellTour.pTourItem = (DataItemTourView) tourItem;

				actuellTour.pStatusButton.pbEnabledWithoutAlpha = false;

				if (stop.psLastStatusIcon == null)
				{
					btnStopStatus.SetDrawableResource("startseite_mt_abbrechen_grau");
				}
				else
				{
					btnStopStatus.SetInvertDrawableResourceWithColor(stop.psLastStatusIcon, pItemColor);
				}

				if (stop.pbHasTrailerChanges)
				{
					if (stop.pTrailerChange.peType == CTrailerChange.EType.DROP)
					{
						pager.SetCurrentItem(15, true);
					}
					else
					{
						pager.SetCurrentItem(16, true);
					}

				}
				else
				{
					pager.SetCurrentItem(0, true);
				}

				menuLayout.SetDefaultHeight();
				menuLayout.pbVisible = true;

				OpenPopUpDialog();
			}

			((DataItemTourView)tourItem).pLblStatusInfo = lblStatusInfo;

			btnStopStatus.Click += (sender, e) =>
			{
				PIButton btnSender = (PIButton)sender;

				RunOnUiThread(() =>
				{
					btnSender.SetDrawableResource("startseite_mt_abbrechen_grau");
					btnSender.pbEnabledWithoutAlpha = false;
				});

				// The selection is written to the database before the stop is resolved, so the
				// stored stop is marked selected even if a later step fails.
				stop.isSelected = true;

				using (CSQL.LockDb())
				{
					CSQL.pDBLocked.Update(stop);
				}

				if (stop.isSelected)
				{
					CTourStop tsel = null;
					bool bStopChangeDisabled = false;

					if (CDriver.GetCurrentDriver().pGeneralSettings.pdxlMultiSetting.ContainsKey("StopChangeDisabled") && CDriver.GetCurrentDriver().pGeneralSettings.pdxlMultiSetting.TryGetValue("StopChangeDisabled") == "1")
					{
						bStopChangeDisabled = true;
					}

					// With stop changes disabled, the row's own stop is used. Otherwise
					// UpdateSequenceInList returns the stop to use, and it replaces the stop on
					// the data item.
					if (bStopChangeDisabled)
					{
						tsel = ((DataItemTourView)tourItem).pTourStop;
					}
					else
					{
						tsel = UpdateSequenceInList(stop, stop.pTransportOrder);
						((DataItemTourView)tourItem).pTourStop = tsel;
					}

					actuellTour.pStatusButton = btnSender;
					actuellTour.pStatusButton.pbEnabledWithoutAlpha = false;
					btnStopStatus.pbEnabledWithoutAlpha = false;
					actuellTour.pTourStop = tsel;
					actuellTour.pTourItem = (DataItemTourView)tourItem;
					actuellTour.pTourItem.pTourStop = tsel;

                    btnSender.SetDrawableResource("startseite_mt_abbrechen_grau");

					// Unlike the re-render path above, any trailer change opens page 16 here,
					// whatever the trailer change type.
					if (stop.pbHasTrailerChanges)
					{
						pager.SetCurrentItem(16, true);
					}
					else
					{
						pager.SetCurrentItem(0, true);
					}

					menuLayout.SetDefaultHeight();

					menuLayout.pbVisible = true;

					OpenPopUpDialog();

					// SelectStop runs only after actuellTour and the popup are set up for the
					// resolved stop.
					SelectStop(true, tsel);
				}

			};

			// Example: a stop with sequence 3 and a total of 5 fills the resource format with 3
			// and 5.
			lblStop.pText = string.Format(GetRes("TourStopLabel"),stop.pi4Sequence, pi4AllStoppCount);
			lblParts.pText = string.Format("Id: {0}", stop.psFreetext);
			lblTimeSlot.pText = string.Format("{0} - {1}", stop.dtRequestedArrivalTime.ToShortTimeString(), stop.dtDepartureTime.ToShortTimeString());
			lblAddress.pText = string.Format("{0}", stop.GetShortAddressString());
			PILayoutListForOrder lstOrdersForTour = view.GetControl<PILayoutListForOrder>("layOrderList");

			// Toggles the button's selected flag and icon, then applies the new state to every
			// eligible order in this stop's list.
			btnSelection.Click += (sender, e) =>
			{
				if (btnSelection.IsSelected)
				{
					btnSelection.IsSelected = false;
					btnSelection.SetDrawableResource((string)null);
				}
				else
				{
					btnSelection.IsSelected = true;
					btnSelection.SetDrawableResource("startseite_mt_abbrechen_grau");
				}

				BtnSelection_Click(lstOrdersForTour, btnSelection.IsSelected);
            };

			// The first order row uses its own layout, and the rows after it share a second one.
			lstOrdersForTour.InitLayout("order_list_item_first", "order_list_item", PILayoutListForOrder.EOrderViewType.Normal);

			lstOrdersForTour.pShowNormalViewAction = (orderItem, orderView) => 
			{
				COrder         o = ((DataItemOrderView)orderItem).pOrder;
				if (o != null)
				{
					
					PILabel lblOrderAddress = orderView.GetControl<PILabel>("lblOrderAddress");
					PILabel lblPackageCount = orderView.GetControl<PILabel>("lblPackageCount");
					PILabel lblWeight = orderView.GetControl<PILabel>("lblWeight");
					PIButton btnOrderStatus = orderView.GetControl<PIButton>("btnOrderStatus");

					btnOrderStatus.pbVisible = false;

                    // The data item is kept in the tag so BtnOrderStatus_Click can find the order
                    // the button belongs to.
                    btnOrderStatus.pTag = (DataItemOrderView) orderItem;
                    btnOrderStatus.Click += BtnOrderStatus_Click;
					((DataItemOrderView)orderItem).pStatusButton = btnOrderStatus;

					PIImage imgOrderType = orderView.GetControl<PIImage>("imgOrderType");

					// Pickup orders get the pickup icon, and every other type gets the delivery
					// icon. Both are multiplied with the item colour.
					if (o.peOrderType == COrder.EOrderType.Pickup)
					{
						var drawable = GetMForm().Resources.GetDrawable(PIResources.GetExtDrawableResource("rollkarte_mt_abholung_blau"));
						drawable.SetColorFilter(new PorterDuffColorFilter(Color.ParseColor(pItemColor), PorterDuff.Mode.Multiply));
						imgOrderType.SetDrawableResource(drawable);
					}
					else
					{
						var drawable = GetMForm().Resources.GetDrawable(PIResources.GetExtDrawableResource("rollkarte_mt_anlieferung_blau"));
						drawable.SetColorFilter(new PorterDuffColorFilter(Color.ParseColor(pItemColor), PorterDuff.Mode.Multiply));
						imgOrderType.SetDrawableResource(drawable);
					}
					if(Application.peCustomerSetting == Application.ECustomerSetting.BRIVEVIO)
					{
						// For BRIVEVIO the avis number goes on the first line in place of
						// psReference. The lines are: first reference, psReference2, short
						// address.
						lblOrderAddress.pText = String.Format("{1}\n{0}\n{2}",
													(String.IsNullOrEmpty(o.psReference2)) ? "" : o.psReference2,
													(String.IsNullOrEmpty(o.psAvisNo)) ? "" : o.psAvisNo,
													o.GetShortAddressString());
					}
					else
					{
						// The order of the lines is psReference, psReference2, then the short
						// address. A null or empty reference becomes an empty line, so the address
						// always stays on the third line.
						lblOrderAddress.pText = String.Format("{1}\n{0}\n{2}",
													(String.IsNullOrEmpty(o.psReference2)) ? "" : o.psReference2,
													(String.IsNullOrEmpty(o.psReference)) ? "" : o.psReference,
													o.GetShortAddressString());
					}
					

					lblPackageCount.pText = o.pi4PositionNumPuCount.ToString();

					lblWeight.pText = o.pr4GrossWeight.ToString() + " KG";

					PILinearLayout lStorno = orderView.GetControl<PILinearLayout>("storno");
					PILinearLayout lLayout = orderView.GetControl<PILinearLayout>("greyout");

					PILabel lblPickupStatus = orderView.GetControl<PILabel>("lblPickupStatus");

					// The storno overlay follows pbIsStorno. Hidden orders are greyed out and show
					// their hidden status text, which is cleared otherwise.
					if (((DataItemOrderView)orderItem).pbIsStorno)
					{
						lStorno.pbVisible = true;
					}
					else
					{
						lStorno.pbVisible = false;
					}

					if (((DataItemOrderView)orderItem).pbIsHidden)
					{
						lblPickupStatus.pText = ((DataItemOrderView)orderItem).psHiddenStatusText;
						lLayout.pbVisible = true;
					}
					else
					{
						lLayout.pbVisible = false;
						lblPickupStatus.pText = "";                       

					}

				}

			};

			FillOrderForTour(stop, (DataItemTourView)tourItem, lstOrdersForTour);
		}


        /// <summary>
        /// Selecting marks each eligible order as selected on the order, the data item and its
        /// button, saves each order, and opens the popup. Deselecting clears the same flags and
        /// closes the popup.
        /// </summary>
        private void BtnSelection_Click(PILayoutListForOrder lstOrdersForTour, bool isSelected)
		{
			COrder.EOrderType type = COrder.EOrderType.None;

			List<PILayoutListForOrder.DataItemOrder> items = lstOrdersForTour.dataItems;

			if (isSelected)
			{

				foreach (var item in items)
				{
					// An order is skipped when it is cancelled, hidden, or already has any status
					// with pbIsShipStatus set. An exception while checking the statuses also skips
					// the order.
					if (((DataItemOrderView)item).pbIsStorno == false && ((DataItemOrderView)item).pbIsHidden == false)
					{
						try
						{
							if (((DataItemOrderView)item).pOrder.pxlStatus.Any(p => p.pbIsShipStatus))
							{
								continue;
							}
						}
						catch (Exception)
						{
							continue;
                        }

						DataItemOrderView dOrder = (DataItemOrderView)item;
						dOrder.pOrder.isSelected = true;
						dOrder.pStatusButton.IsSelected = true;
						dOrder.isSelected = true;
						dOrder.pStatusButton.SetDrawableResource("startseite_mt_abbrechen_grau");

						// Each selected order overwrites type, so the last selected order decides
						// the page: 7 for Shipment, otherwise 3. With no order selected, type
						// stays None and page 3 opens.
						type = dOrder.pOrder.peOrderType;

						using (CSQL.LockDb())
						{
							CSQL.pDBLocked.Update(dOrder.pOrder);
						}

                    }
				}

				if (type == COrder.EOrderType.Shipment)
				{
					pager.SetCurrentItem(7, true);
				}
				else
				{
					pager.SetCurrentItem(3, true);
				}


				menuLayout.pbVisible = true;
				OpenPopUpDialog();
                UpdateScrollView(false);
            }
			else
			{

				// Deselecting does not check ship status, so every visible, non-cancelled order is
				// cleared and written back.
				foreach (var item in items)
				{
					if (((DataItemOrderView)item).pbIsStorno == false && ((DataItemOrderView)item).pbIsHidden == false)
					{		
						DataItemOrderView dOrder = (DataItemOrderView)item;
						dOrder.pOrder.isSelected = false;
						dOrder.pStatusButton.IsSelected = false;
						dOrder.isSelected = false;
						dOrder.pStatusButton.SetDrawableResource((string)null);

						using (CSQL.LockDb())
						{
							CSQL.pDBLocked.Update(dOrder.pOrder);
						}
					}
				}

                ClosePopUpDialog();
			}

		}

    }

}
