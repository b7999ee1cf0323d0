/*
 * Button handlers for the tour-stop details screen. Each handler first drops a tap that comes
 * within one second of the last accepted one, then switches pages of `pager` or of the inner
 * "view_pagerall" ViewPager, updates status icons and labels, and hands status parameters to
 * SendStatus. The field m_psShipmentStatusPara carries a pending status from one step to the next:
 * some handlers store it and later OK handlers read it. Finishing or cancelling a stop runs
 * through a waiting dialog (WaitingAction2) or a worker thread. That path sends statuses, sets the
 * stop to END or STORNO, saves it under CSQL.LockDb, returns to the main page on the UI thread and
 * opens frmMainMenuMan when CheckForRollcardEnd returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Views;
using AndroidX.ViewPager.Widget;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;

namespace CoreForms
{
	public partial class frmTourDetails : PIForm	{ 
        /// <summary>
        /// Stores the drawn driver signature in m_psShipmentStatusPara.pxlSignatures, so
        /// m_psShipmentStatusPara must already be set by an earlier step. It then either shows the
        /// driver signature page or sends the package status.
        /// </summary>
        public void  btnScanPackageSignatureOK_Click (ButtonEventWithParameter withPara)
		{
			// SystemClock.ElapsedRealtime counts milliseconds since boot and does not jump when
			// the wall clock changes. Example: last accepted tap at 50000 ms and this tap at 50600
			// ms gives 600 < 1000, so the tap is logged and ignored. mLastClickTime is shared by
			// almost every handler here, so a tap on a different button inside that second is
			// dropped too.
			if (Android.OS.SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
			{
				Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, (string.Format("ElapsedRealtime ={0}, lastclicktime={1}", Android.OS.SystemClock.ElapsedRealtime(), mLastClickTime))));
				return;
			}

			// Set only after a tap is accepted, so ignored taps do not extend the one-second
			// window.
			mLastClickTime = Android.OS.SystemClock.ElapsedRealtime();

			imgSignature = GetControl<PISignature> ("imgSignature");
		
			// Add runs only when there is no Driver entry yet, because Dictionary.Add throws on a
			// duplicate key. Repeated OK taps overwrite the data and signer name of the single
			// existing entry.
			if (!m_psShipmentStatusPara.pxlSignatures.ContainsKey (PISignature.ESignatureType.Driver)) 
			{
				m_psShipmentStatusPara.pxlSignatures.Add (PISignature.ESignatureType.Driver, new ELSignature (imgSignature.pSignerName));
				m_psShipmentStatusPara.pxlSignatures [PISignature.ESignatureType.Driver].pSignature = imgSignature.pData;
			} else {
				m_psShipmentStatusPara.pxlSignatures [PISignature.ESignatureType.Driver].pSignature = imgSignature.pData;
				m_psShipmentStatusPara.pxlSignatures [PISignature.ESignatureType.Driver].psSignerName = imgSignature.pSignerName;
			}

			// On this path the status is not sent. The pager shows the driver signature page, and
			// its pad is reset with an empty CSignaturePoints.
			if (withPara.pbShowDriverSignature) 
			{
				// Fahrerunterschrift anzeigen
				pager.SetCurrentItem((int)EViewPages.frmShowSignatureDriver, true);

				imgSignatureDriver = GetControl<PISignature> ("imgSignatureDriver");

				imgSignatureDriver.pData = new PISignature.CSignaturePoints ("");
				return;
			}

			// Counts orders that are hidden or cancelled; an order that is both is counted once.
			// Example: 6 orders, 2 hidden and 1 storno, gives 3. CheckOrdersForTourStopFinish
			// receives this count.
			int hiddeCount = actuellTour.pTourItem.pxlDataItemOrderView.Where (o => o.pbIsHidden == true || o.pbIsStorno == true).ToList ().Count;

			SendScanPackageStatus(withPara, hiddeCount);
		}

		/// <summary>
		/// Sends the current status for every shipment of the stop, then prepares the next status
		/// in m_psShipmentStatusPara for the info dialog. The prepared status depends on whether
		/// the stop can be finished.
		/// </summary>
		private void SendScanPackageStatus(ButtonEventWithParameter withPara, int hiddeCount = 0) 
		{
			this.SendStatus (m_psShipmentStatusPara, actuellTour.pTourStop.pxlShipments, false);
			// When the stop can be finished, the incoming parameters are reused with pbFinish set.
			// WaitingAction2 later reads that flag from m_psShipmentStatusPara. With no shipments,
			// neither branch changes the page or the field.
			if (this.CheckOrdersForTourStopFinish (actuellTour.pTourStop, hiddeCount)) 
			{
				if (actuellTour.pTourStop.pxlShipments.Count > 0) {
					this.pager.SetCurrentItem ((int)EViewPages.frmInfoDialog, true);
					pager.GetControl<PITextBox> ("InfoDialog").pText = GetRes ("OrderSendTourStopStatus");
					withPara.pbFinish = true;
					withPara.psResourceIcon = "sendungsstatus_mt_scan";
                    withPara.psNormalResourceIcon = "sendungsstatus_mt_scan";
					m_psShipmentStatusPara = withPara;
				} 
			} 
			else 
			{
				// send Status (also not finishing TourStop)  for Sendung not finished yet
				if (actuellTour.pTourStop.pxlShipments.Count > 0) {
					this.pager.SetCurrentItem((int)EViewPages.frmInfoDialog, true);
					pager.GetControl<PITextBox> ("InfoDialog").pText = GetRes ("OrderSendStatus");
					// A new parameter object copies only the status code and type; pbFinish keeps
					// its default. The stop therefore stays open after the info dialog.
					ButtonEventWithParameter para = new ButtonEventWithParameter ();
					para.pbCreateStatus = true;
					para.psStatusCode = withPara.psStatusCode;
					para.peStatusType = withPara.peStatusType;
                    para.psNormalResourceIcon = "sendungsstatus_mt_scan";
					para.psResourceIcon = "sendungsstatus_mt_scan";
					m_psShipmentStatusPara = para;
				}
			}
		}
		/// <summary>
		/// Clears the signature pad and removes the Driver entry from dictSignatures. The pad is
		/// reset even if no entry existed.
		/// </summary>
		public void  btnScanPackageSignatureRefresh_Click ()
		{
			if (Android.OS.SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
			{
				Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, (string.Format("ElapsedRealtime ={0}, lastclicktime={1}", Android.OS.SystemClock.ElapsedRealtime(), mLastClickTime))));
				return;
			}

			mLastClickTime = Android.OS.SystemClock.ElapsedRealtime();


			this.imgSignature = GetControl<PISignature> ("imgSignature");

			// Unterschrift löschen
			if (dictSignatures.ContainsKey (PISignature.ESignatureType.Driver)) 
			{
				dictSignatures.Remove (PISignature.ESignatureType.Driver);
			}
			imgSignature.pData = new PISignature.CSignaturePoints ("");

		}
		/// <summary>
		/// Clears the pad and then shows the page warning that no signature was given.
		/// </summary>
		public void  btnScanPackageSignatureCancel_Click (){
			
			if (Android.OS.SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
			{
				Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, (string.Format("ElapsedRealtime ={0}, lastclicktime={1}", Android.OS.SystemClock.ElapsedRealtime(), mLastClickTime))));
				return;
			}

			mLastClickTime = Android.OS.SystemClock.ElapsedRealtime();

			this.imgSignature = GetControl<PISignature> ("imgSignature");

			// Unterschrift löschen
			imgSignature.pData = new PISignature.CSignaturePoints ("");
		
			pager.SetCurrentItem ((int)EViewPages.frmWarningNotSignatured, true);

		}
		
		/// <summary>
		/// Switches the inner ViewPager found by the resource id "view_pagerall", not the outer
		/// `pager`.
		/// </summary>
		public void  btnDamage_Click(ButtonEventWithParameter withPara)
		{
			if (Android.OS.SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
			{
				Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, (string.Format("ElapsedRealtime ={0}, lastclicktime={1}", Android.OS.SystemClock.ElapsedRealtime(), mLastClickTime))));
				return;
			}

			mLastClickTime = Android.OS.SystemClock.ElapsedRealtime();

            AndroidX.ViewPager.Widget.ViewPager androidviewPagerall = (AndroidX.ViewPager.Widget.ViewPager)(pager.pView.FindViewById(PIResourceExternal.GetId ("view_pagerall")));
            androidviewPagerall.SetCurrentItem((int)EViewPages.frmPagerTourLayoutSecond, true);
        }
		
		/// <summary>
		/// frmPagerTourLayoutTour has the same value, 1, as frmPagerTourLayoutSecond, so this opens
		/// page index 1 of the outer pager.
		/// </summary>
		public void  btnStau_Click(ButtonEventWithParameter withPara)
		{
			if (Android.OS.SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
			{
				Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, (string.Format("ElapsedRealtime ={0}, lastclicktime={1}", Android.OS.SystemClock.ElapsedRealtime(), mLastClickTime))));
				return;
			}

			mLastClickTime = Android.OS.SystemClock.ElapsedRealtime();

			pager.SetCurrentItem((int)EViewPages.frmPagerTourLayoutTour, true);
		}
		
		public void  btnPause_Click(ButtonEventWithParameter withPara)
		{
			if (Android.OS.SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
			{
				Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, (string.Format("ElapsedRealtime ={0}, lastclicktime={1}", Android.OS.SystemClock.ElapsedRealtime(), mLastClickTime))));
				return;
			}

			mLastClickTime = Android.OS.SystemClock.ElapsedRealtime();

            // The signature height is reset before the pause page is shown.
            menuLayout.SetDefaultSignatureHeight();

			pager.SetCurrentItem( (int)EViewPages.frmPagerTourLayoutPause, true);
		}
		
		/// <summary>
		/// Shows the arrival icon and label and sends the status for all shipments of the current
		/// stop. Nothing happens when actuellTour is null.
		/// </summary>
		public void  btnAnkunft_Click(ButtonEventWithParameter withPara) 
		{
			if (Android.OS.SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
			{
				Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, (string.Format("ElapsedRealtime ={0}, lastclicktime={1}", Android.OS.SystemClock.ElapsedRealtime(), mLastClickTime))));
				return;
			}

			mLastClickTime = Android.OS.SystemClock.ElapsedRealtime();
            if (actuellTour != null)
            {
                actuellTour.pStatusButton.SetInvertDrawableResourceWithColor("burgermenue_bms_start", pItemColor);
                actuellTour.pTourItem.pLblStatusInfo.pText = GetRes("StopStatusLabelArrive");
                SendStatus(withPara, actuellTour.pTourStop.pxlShipments, false);
            }
		}
		
		/// <summary>
		/// Makes each order row's status button and btnSelection visible, marks the stop as loading
		/// and sends the status for all its shipments. It then refreshes the scroll view and closes
		/// the popup. actuellTour is used without a null check.
		/// </summary>
		public void  btnStartLoading_Click(ButtonEventWithParameter withPara) 
		{
			if (Android.OS.SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
			{
				Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, (string.Format("ElapsedRealtime ={0}, lastclicktime={1}", Android.OS.SystemClock.ElapsedRealtime(), mLastClickTime))));
				return;
			}

			mLastClickTime = Android.OS.SystemClock.ElapsedRealtime();

            //Now in this mode all buttons are visible
            foreach (DataItemOrderView dataitem in actuellTour.pTourItem.pxlDataItemOrderView)
            {
                dataitem.pStatusButton.pbVisible = true;
            }

            btnSelection.pbVisible = true;

            actuellTour.pStatusButton.SetInvertDrawableResourceWithColor("stoppstatus_mt_be_entladung", pItemColor);
			actuellTour.pTourItem.pLblStatusInfo.pText = GetRes("StopStatusLabelLoading");
			SendStatus(withPara,  actuellTour.pTourStop.pxlShipments, false);

            UpdateScrollView(true);

            ClosePopUpDialog();

        }
        /// <summary>
        /// Marks the selected rows as handled and starts the waiting dialog that runs
        /// WaitingAction.
        /// </summary>
        public void btnCompleteAllOrdersOk_Click(ButtonEventWithParameter withPara)
        {
            if (Android.OS.SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
             {
                 Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, (string.Format("ElapsedRealtime ={0}, lastclicktime={1}", Android.OS.SystemClock.ElapsedRealtime(), mLastClickTime))));
                 return;
             }

            mLastClickTime = Android.OS.SystemClock.ElapsedRealtime();

            // Cached in statusPager so later code can switch the inner pager.
            this.statusPager = (AndroidX.ViewPager.Widget.ViewPager)(pager.pView.FindViewById(PIResourceExternal.GetId("view_pagerall")));

            ButtonEventWithParameter innerWithPara = this.m_psShipmentStatusPara;

            if (m_psShipmentStatusPara != null)
            {
                // ToList takes a snapshot of the selected rows before they are changed. A row is
                // updated only if both the row and its order are selected and its button is still
                // enabled.
                foreach (DataItemOrderView dataitem in actuellTour.pTourItem.pxlDataItemOrderView.Where(o => o.isSelected == true).ToList())
                {
                    if (dataitem.pOrder.isSelected && dataitem.pStatusButton.pbEnabledWithoutAlpha)
                    {
                        // The "_base" variant of the normal icon is shown, for example
                        // "sendungsstatus_mt_scan" becomes "sendungsstatus_mt_scan_base". Clearing
                        // pbEnabledWithoutAlpha keeps the row from being marked again.
                        dataitem.pStatusButton.SetColorDrawableResource(innerWithPara.psNormalResourceIcon + "_base", pItemColor);
                        dataitem.psIconResource = innerWithPara.psResourceIcon;
                        dataitem.pStatusButton.pbEnabledWithoutAlpha = false;
                    }
                }
            }

            // send status to server 
            waitingDialog = ((frmWaitingDialog)pInstance.CreateForm(typeof(frmWaitingDialog)));
            waitingDialog.pWaitingAction = WaitingAction;
            waitingDialog.psTitleLabel = GetRes("TitleLabelSendData");
            waitingDialog.pbNoLogin = true;
            waitingDialog.Show(false);       
        }

        /// <summary>
        /// Undoes a selection: each selected row loses its icon, is enabled again, and its order is
        /// deselected and saved. The view then returns to the main page.
        /// </summary>
        public void btnCompleteAllOrdersCancel_Click()
        {
            if (Android.OS.SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, (string.Format("ElapsedRealtime ={0}, lastclicktime={1}", Android.OS.SystemClock.ElapsedRealtime(), mLastClickTime))));
                return;
            }

            mLastClickTime = Android.OS.SystemClock.ElapsedRealtime();

            foreach (DataItemOrderView dataitem in actuellTour.pTourItem.pxlDataItemOrderView.Where(o => o.isSelected == true).ToList())
            {
                if (dataitem.pOrder.isSelected)
                {
                    dataitem.pStatusButton.SetDrawableResource(null);
                    dataitem.psIconResource = null;
                    dataitem.pStatusButton.pbEnabled = true;
                    dataitem.pOrder.isSelected = false;
                    // The database lock is held only for this Update and is released when the
                    // using scope ends.
                    using (CSQL.LockDb())
                        CSQL.pDBLocked.Update(dataitem.pOrder);
                }
                // Togglebutton updaten
                actuellTour.pStatusButton.SetInvertDrawableResource("startseite_mt_abbrechen_grau", "border_set_full");
                actuellTour.pTourItem.psIconResource = null;
            }
            pager.SetCurrentItem((int)EViewPages.frmPagerTourLayoutMain, true);
        }

        /// <summary>
        /// Unlike the other handlers, ignored taps are not logged here.
        /// </summary>
        public void btnFreeText_Click(ButtonEventWithParameter withPara)
        {
            if (Android.OS.SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
            {
                return;
            }

            mLastClickTime = Android.OS.SystemClock.ElapsedRealtime();

            AndroidX.ViewPager.Widget.ViewPager androidviewPagerall = (AndroidX.ViewPager.Widget.ViewPager)(pager.pView.FindViewById(PIResourceExternal.GetId("view_pagerall")));
            androidviewPagerall.SetCurrentItem((int)EViewPages.frmPagerTourFreeText, true);
        }

		/// <summary>
		/// Sends the status only for pxlSelectedShipmentsWithOutStatus, not for all shipments of
		/// the stop.
		/// </summary>
		public void  btnInfoDialogOk_Click(ButtonEventWithParameter withPara)
		{
			if (Android.OS.SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
			{
				Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, (string.Format("ElapsedRealtime ={0}, lastclicktime={1}", Android.OS.SystemClock.ElapsedRealtime(), mLastClickTime))));
				return;
			}

			mLastClickTime = Android.OS.SystemClock.ElapsedRealtime();
            if (actuellTour != null)
            {
                SendStatus(withPara, actuellTour.pTourStop.pxlSelectedShipmentsWithOutStatus, false);
            }
		}

		/// <summary>
		/// Keeps the parameters in m_psShipmentStatusPara for the trailer edit page before
		/// switching to it.
		/// </summary>
		public void  btnTrailerChange_Click(ButtonEventWithParameter withPara)
		{
			if (Android.OS.SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
			{
				Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, (string.Format("ElapsedRealtime ={0}, lastclicktime={1}", Android.OS.SystemClock.ElapsedRealtime(), mLastClickTime))));
				return;
			}

			mLastClickTime = Android.OS.SystemClock.ElapsedRealtime();

			m_psShipmentStatusPara = withPara;

			pager.SetCurrentItem((int)EViewPages.frmEditTrailer, true);
		}

		/// <summary>
		/// Keeps the parameters and caches the inner pager in statusPager.
		/// btnStornoTourStopOk_Click reads statusPager to choose which pager returns to the main
		/// page.
		/// </summary>
		public void  btnStorno_Click(ButtonEventWithParameter withPara)
		{
			if (Android.OS.SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
			{
				Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, (string.Format("ElapsedRealtime ={0}, lastclicktime={1}", Android.OS.SystemClock.ElapsedRealtime(), mLastClickTime))));
				return;
			}

			mLastClickTime = Android.OS.SystemClock.ElapsedRealtime();

			m_psShipmentStatusPara = withPara;

			pager.SetCurrentItem((int)EViewPages.frmCancelTourStop, true);

            this.statusPager = (AndroidX.ViewPager.Widget.ViewPager)(pager.pView.FindViewById(PIResourceExternal.GetId("view_pagerall")));
        }

        public void btnStornoTourStopOk_Click(ButtonEventWithParameter withPara)
        {
            if (Android.OS.SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, (string.Format("ElapsedRealtime ={0}, lastclicktime={1}", Android.OS.SystemClock.ElapsedRealtime(), mLastClickTime))));
                return;
            }

            mLastClickTime = Android.OS.SystemClock.ElapsedRealtime();

            // The cancel request runs on a new thread. Every view change is posted back with
            // RunOnUiThread, while field and database updates run on the worker thread.
            new Thread(() =>
            {
                // Everything below runs only when the device call returns EResultCodes.Ok. For any
                // other code this method changes nothing.
                if (PIDevice.GetReturnCode(PIDevice.StornoTourStop(actuellTour.pTourStop.pi4ServerOId)) == PIDevice.EResultCodes.Ok)
                {
                    base.RunOnUiThread(() =>
                    {
                        actuellTour.pStatusButton.SetInvertDrawableResourceWithColor(withPara.psNormalResourceIcon, pItemColor);
                    });

                    // send Status
                    withPara.pbFinish = true;
                    m_psShipmentStatusPara = withPara;

                    actuellTour.pTourStop.isSelected = false;
                    actuellTour.pTourStop.peStatus = CTourStop.EStatus.STORNO;

                    // Update TourStopStatus in TourStop List of OrderOverview.
                    CTourStop tourStop = pxlTourStops.Where(s => s.pi4ServerOId == actuellTour.pTourStop.pi4ServerOId).FirstOrDefault();
                    if (tourStop != null)
                    {
                        tourStop.peStatus = CTourStop.EStatus.STORNO;
                        tourStop.isSelected = false;
                    }
                    // Each Update takes and releases its own database lock.
                    using (CSQL.LockDb())
                        CSQL.pDBLocked.Update(tourStop);

                    using (CSQL.LockDb())
                        CSQL.pDBLocked.Update(actuellTour.pTourStop);

                    base.RunOnUiThread(() =>
                    {
                        UpdateTourStopView(false, null, true);

						// Check if Rollcard can be set to statusFinished  too
						bool isRollcardFinished = this.CheckForRollcardEnd(actuellTour.pTourStop.pTransportOrder);

						actuellTour.pStatusButton = null;
						actuellTour.pTourStop = null;

						UpdateScrollView(true);
						
						ClosePopUpDialog();

						// When statusPager was cached by btnStorno_Click, both the inner and the
						// outer pager return to the main page.
						if (this.statusPager != null)
						{
							this.statusPager.SetCurrentItem((int)EViewPages.frmPagerTourLayoutMain, true);
							pager.SetCurrentItem((int)EViewPages.frmPagerTourLayoutMain, true);
						}
						else
						{
							pager.SetCurrentItem((int)EViewPages.frmPagerTourLayoutMain, true);
						}

						// When the rollcard is finished, frmMainMenuMan is created and its
						// lifecycle, burger and back callbacks are wired to its own handlers
						// before Show.
						if (isRollcardFinished)
						{
							// Open next Rollcard as the old one is now finished
							frmMainMenuMan form = ((frmMainMenuMan)CreateForm(typeof(frmMainMenuMan)));

							form.BurgerItemSelected = form.BurgerMenuItemSelected;
							form.FormPauseAction = form.FormOnPause;
							form.FormResumeAction = form.FormOnResume;
							form.FormStartAction = form.FormOnStart;
							form.FormStopAction = form.FormOnStop;
							form.BackAction = form.BackAction_Click;

							form.Show(false);
						}
					});
                }
            }).Start();
        }

        /// <summary>
        /// Drops the cancel confirmation and returns to the main page without changing any data.
        /// </summary>
        public void btnStornoTourStopCancel_Click()
        {
            if (Android.OS.SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, (string.Format("ElapsedRealtime ={0}, lastclicktime={1}", Android.OS.SystemClock.ElapsedRealtime(), mLastClickTime))));
                return;
            }

            mLastClickTime = Android.OS.SystemClock.ElapsedRealtime();

            pager.SetCurrentItem((int)EViewPages.frmPagerTourLayoutMain, true);
        }
		
		/// <summary>
		/// Selects every order row that has a status button, shows the chosen icon on it and saves
		/// its order. Rows without a status button are skipped. pbFinish is set in the stored
		/// parameters, and the all-orders page is shown.
		/// </summary>
		public void  btnAllOk_Click(ButtonEventWithParameter withPara) 
		{
			if (Android.OS.SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
			{
				Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, (string.Format("ElapsedRealtime ={0}, lastclicktime={1}", Android.OS.SystemClock.ElapsedRealtime(), mLastClickTime))));
				return;
			}

			mLastClickTime = Android.OS.SystemClock.ElapsedRealtime();

            actuellTour.pStatusButton.SetInvertDrawableResourceWithColor("sendungsstatus_mt_nicht_kontrolliert", pItemColor);
			// select all statusbuttons

			withPara.pbFinish = true;
			m_psShipmentStatusPara = withPara;

			foreach (DataItemOrderView dataitem in actuellTour.pTourItem.pxlDataItemOrderView)
			{
				PIButton statusButton = dataitem.pStatusButton;
				if (statusButton != null)
				{
                    dataitem.pOrder.isSelected = true;
                    dataitem.isSelected = true;
                    dataitem.psIconResource = withPara.psResourceIcon;
					statusButton.IsSelected = true;
					statusButton.SetColorDrawableResource (withPara.psResourceIcon,pItemColor);
                    using (CSQL.LockDb())
                        CSQL.pDBLocked.Update(dataitem.pOrder);
                } 
			}
			pager.SetCurrentItem( (int)EViewPages.frmShowAllOrders, true);
		}
		
		/// <summary>
		/// Only opens the delay edit page; the status is sent in btnDelayOk_Click.
		/// </summary>
		public void  btnDelay_Click()
		{
			if (Android.OS.SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
			{
				Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, (string.Format("ElapsedRealtime ={0}, lastclicktime={1}", Android.OS.SystemClock.ElapsedRealtime(), mLastClickTime))));
				return;
			}

			mLastClickTime = Android.OS.SystemClock.ElapsedRealtime();

			pager.SetCurrentItem((int)EViewPages.frmEditDelay, true);
		}

		/// <summary>
		/// Reads hours and minutes from the labels "lblHour" and "lblMinutes". TryParse leaves 0
		/// for text that is not a number.
		/// </summary>
		public void  btnDelayOk_Click(ButtonEventWithParameter withPara)
		{
			if (Android.OS.SystemClock.ElapsedRealtime() - mLastClickTime < 1000L)
			{
				Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, (string.Format("ElapsedRealtime ={0}, lastclicktime={1}", Android.OS.SystemClock.ElapsedRealtime(), mLastClickTime))));
				return;
			}

			mLastClickTime = Android.OS.SystemClock.ElapsedRealtime();
            Android.Widget.TextView hour = (Android.Widget.TextView)(pager.pView.FindViewById(PIResourceExternal.GetId("lblHour")));
            Android.Widget.TextView minutes = (Android.Widget.TextView)(pager.pView.FindViewById(PIResourceExternal.GetId("lblMinutes")));
            Int32 hourValue = 0;
			Int32 minuteValue = 0;
			Int32.TryParse (hour.Text, out hourValue);
			Int32.TryParse (minutes.Text, out minuteValue);
			// Example: hours "1" and minutes "5" give the label "1 STD. 5 MIN." and the extra
			// value "1:5" (minutes are not padded). When both are 0, no status is sent and only
			// the page changes.
			if (hourValue > 0 || minuteValue > 0)
			{
				actuellTour.pStatusButton.SetInvertDrawableResourceWithColor ("stoppstatus_mt_verspaetung",pItemColor);
				actuellTour.pTourItem.pLblStatusInfo.pText = string.Format ("{0} STD. {1} MIN.", hourValue, minuteValue);
				withPara.psExtraValue = string.Format ("{0}:{1}", hourValue, minuteValue);

                if (actuellTour != null)
                {
                    SendStatus(withPara, actuellTour.pTourStop.pxlShipments, false);
                }
			}

			pager.SetCurrentItem((int)EViewPages.frmPagerTourLayoutMain, true);
		}

		/// <summary>
		/// This handler uses its own timestamp, mLastClickTimeCloseTourStop. A tap on another
		/// button does not block it, and it does not block the others.
		/// </summary>
		public void  btnCompleteOrderOk_Click ( ButtonEventWithParameter withPara)
		{
			if (Android.OS.SystemClock.ElapsedRealtime() - mLastClickTimeCloseTourStop < 1000L)
			{
				Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, (string.Format("ElapsedRealtime ={0}, lastclicktime={1}", Android.OS.SystemClock.ElapsedRealtime(), mLastClickTimeCloseTourStop))));
				return;
			}

			mLastClickTimeCloseTourStop = Android.OS.SystemClock.ElapsedRealtime();

            AndroidX.ViewPager.Widget.ViewPager androidviewPagerall = (AndroidX.ViewPager.Widget.ViewPager)(pager.pView.FindViewById(PIResourceExternal.GetId("view_pagerall")));

            ButtonEventWithParameter innerWithPara = this.m_psShipmentStatusPara;

			// When no status is pending, no row changes and no dialog opens; the current page
			// stays.
			if (this.m_psShipmentStatusPara != null) 
			{
                foreach (DataItemOrderView dataitem in actuellTour.pTourItem.pxlDataItemOrderView.Where (o=>o.isSelected == true).ToList())
                {
                    if (dataitem.pOrder.isSelected && dataitem.pStatusButton.pbEnabledWithoutAlpha)
					{
						// Same marking as in btnCompleteAllOrdersOk_Click: the "_base" icon is
						// shown and the row is disabled.
						dataitem.pStatusButton.SetColorDrawableResource (innerWithPara.psNormalResourceIcon + "_base", pItemColor);
						dataitem.psIconResource = innerWithPara.psResourceIcon;
						dataitem.pStatusButton.pbEnabledWithoutAlpha = false;
					}
				}

                // send status to server 
                waitingDialog = ((frmWaitingDialog)pInstance.CreateForm(typeof(frmWaitingDialog)));
                // WaitingAction2, the pending parameters and the inner pager are handed to the
                // waiting dialog; the last two match WaitingAction2's two parameters.
                waitingDialog.pWaitingAction2 = WaitingAction2;
                waitingDialog.pParams = innerWithPara;
                waitingDialog.pViewPager = androidviewPagerall;
                waitingDialog.psTitleLabel = GetRes("TitleLabelSendData");
                waitingDialog.pbNoLogin = true;
                waitingDialog.Show(false);
            }
		}


        /// <summary>
        /// Send status if status object is given and sets the orders to TourStopFinish
        /// </summary>
        private void WaitingAction2(ButtonEventWithParameter currentWithParaFromShipment, ViewPager secondPager)
		{
            // Sends the given status, with its reason, only when shipments without a status are
            // selected; the list may be null or empty. UI work in this method is wrapped in
            // RunOnUiThread.
            if (actuellTour.pTourStop.pxlSelectedShipmentsWithOutStatus != null && actuellTour.pTourStop.pxlSelectedShipmentsWithOutStatus.Count > 0)
            {
                this.SendStatus(currentWithParaFromShipment, actuellTour.pTourStop.pxlSelectedShipmentsWithOutStatus, false, currentWithParaFromShipment.psReason);
            }
			// Whether to finish is read from the field m_psShipmentStatusPara, not from the
			// argument. In btnCompleteOrderOk_Click both point to the same object when the dialog
			// is started.
			if (m_psShipmentStatusPara.pbFinish)
            {
                ButtonEventWithParameter para = new ButtonEventWithParameter();
                para.pbCreateStatus = true;
                // here 15S is status code for tourstop finished.
                para.psStatusCode = "15S";
                para.peStatusType = CStatusCode.EStatusType.OrderStatus;

                // The 15S status goes to all shipments of the stop, not only the selected ones,
                // and carries the same reason.
                this.SendStatus(para, actuellTour.pTourStop.pxlShipments, false, currentWithParaFromShipment.psReason);

				base.RunOnUiThread(() =>
				{
					if (secondPager != null)
                    {
                        secondPager.SetCurrentItem((int)EViewPages.frmPagerTourLayoutMain, true);
					}
                    else
                    {
						pager.SetCurrentItem((int)EViewPages.frmPagerTourLayoutMain, true);
					}
                    ClosePopUpDialog();
                });

				// The stop is set to END both in actuellTour.pTourStop and in its matching entry
				// in pxlTourStops, and both are saved.
				actuellTour.pTourStop.isSelected = false;
				actuellTour.pTourStop.peStatus = CTourStop.EStatus.END;

				// Update TourStopStatus in TourStop List of tourItems.
				CTourStop tourStop = pxlTourStops.Where(s => s.pi4ServerOId == actuellTour.pTourStop.pi4ServerOId).FirstOrDefault();
				if (tourStop != null)
                {
					tourStop.peStatus = CTourStop.EStatus.END;
					tourStop.isSelected = false;
				}
                using (CSQL.LockDb())
                    CSQL.pDBLocked.Update(tourStop);

                using (CSQL.LockDb())
                    CSQL.pDBLocked.Update(actuellTour.pTourStop);

                base.RunOnUiThread(() =>
				{
					UpdateTourStopView(false, null, true);
				});

				// Check if Rollcard can be set to statusFinished  too
				bool isRollcardFinished = this.CheckForRollcardEnd(actuellTour.pTourStop.pTransportOrder);

				// Clearing these fields detaches the finished stop and its button from
				// actuellTour.
				actuellTour.pStatusButton = null;
				actuellTour.pTourStop = null;

                //Last tourstop is finished we update the rollcards and open main rollcard menu
                if (isRollcardFinished)
                {
					// The next rollcard menu is opened on the UI thread only after the last stop
					// of the rollcard is finished.
					base.RunOnUiThread(() =>
					{
						// Open next Rollcard as the old one is now finished
						frmMainMenuMan form = ((frmMainMenuMan)CreateForm(typeof(frmMainMenuMan)));

						form.BurgerItemSelected = form.BurgerMenuItemSelected;
						form.FormPauseAction = form.FormOnPause;
						form.FormResumeAction = form.FormOnResume;
						form.FormStartAction = form.FormOnStart;
						form.FormStopAction = form.FormOnStop;
						form.BackAction = form.BackAction_Click;

						form.Show(false);
					});
                }
			}
			else 
			{
				// When not finishing, the stop's status is left unchanged. The view only goes back
				// to the main page, and the list and popup are refreshed.
				base.RunOnUiThread(() =>
				{
					if (secondPager != null)
                    {
                        secondPager.SetCurrentItem((int)EViewPages.frmPagerTourLayoutMain, true);
					}
                    else
                    {
						pager.SetCurrentItem((int)EViewPages.frmPagerTourLayoutMain, true);
					}
                    UpdateScrollView(true);
					ClosePopUpDialog();
                });
			}

			// The waiting dialog is closed on both paths. This call is queued after the earlier
			// RunOnUiThread calls, so it runs after the page changes.
			base.RunOnUiThread(() =>
			{
				if (waitingDialog != null)
					waitingDialog.Close(true);
			});
		}

		/// <summary>
		/// Pages of the tour pagers, in the order of the layouts in the flipper XML.
		/// </summary>
		internal enum EViewPages
		{
			/// <summary>
			/// Values are page indices cast to int for SetCurrentItem, and they skip numbers.
			/// frmPagerTourLayoutSecond and frmPagerTourLayoutTour share the value 1, so both open
			/// the same page.
			/// </summary>
			frmPagerTourLayoutMain = 0,
			frmPagerTourLayoutSecond = 1,
			frmPagerTourLayoutTour = 1,
			frmEditDelay = 2,
			frmInfoDialog = 4,
			frmShowAllOrders = 5,
			frmPagerTourLayoutPause = 6,
			frmCancelTourStop = 11,
			frmWarningNotSignatured = 12,
			frmPagerTourFreeText = 14,
			frmEditTrailer = 15,
			frmShowSignatureDriver = 19,
		}
	}
}
