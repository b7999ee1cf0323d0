/*
 * Button handlers of the tour details form that take a shipment status through optional free-text,
 * recipient-signature, driver-signature and photo steps before a confirmation page. Each step is a
 * page of the inner pager found by the id view_pagerall. A handler reads that page's inputs,
 * copies them into the shared m_psShipmentStatusPara, and then moves the pager on or opens
 * frmCamera. Most forward paths end in SetShipmentStatus or SetScanShipmentStatus, which use
 * CheckOrdersForTourStopFinish to decide whether the whole stop is finished and set pbFinish to
 * match. Most handlers ignore a tap that comes within a second of the last one, using the shared
 * mLastClickTime.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using CoreForms;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using PermissionLibrary;
using Java.Lang;
using System.Collections.Generic;
using System.Linq;

namespace CoreForms
{
    /// <summary>
    /// Tourdaten dargestellt in ViewPager
    /// </summary>
    public partial class frmTourDetails : PIForm
    {
        /// <summary>
        /// Confirms the free-text page for a status chosen in btnShipmentStatus_Click, which stored
        /// the parameter in m_psShipmentStatusPara before switching to page 6. The reason is
        /// written into that stored parameter, not into withPara. The flow then goes on to the
        /// camera or straight to SetShipmentStatus.
        /// </summary>
        public void btnFreeTextShipmentOk_Click(ButtonEventWithParameter withPara)
        {
            // ElapsedRealtime counts milliseconds since boot, so a second tap within 1000 ms is
            // logged and dropped. For example, a tap at 50,400 after one at 50,000 is ignored,
            // while one at 51,000 goes through. The timestamp is shared with the other handlers
            // that use mLastClickTime, so a tap on a different button in that window is dropped
            // too.
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, $"ElapsedRealtime ={SystemClock.ElapsedRealtime()}, lastclicktime={mLastClickTime}"));
                return; // prevent multiple clicks
            }
            // The time is stamped before any work is done, so a failure later in the handler still
            // blocks another tap for one second.
            mLastClickTime = SystemClock.ElapsedRealtime();
            // The reason box is a page of the inner pager, so it is searched for inside
            // view_pagerall and not in the outer page.
            EditText freeText = pager.pView.FindViewById<ViewPager>(PIResourceExternal.GetId("view_pagerall")).FindViewById<EditText>(PIResourceExternal.GetId("txtReason"));
            if (freeText != null)
            {
                m_psShipmentStatusPara.psReason = freeText.Text;
            }
            freeText.Text = "";
            // When a view is connected to the input method, ToggleSoftInput toggles the keyboard,
            // which closes it before the next page or the camera appears.
            InputMethodManager ipm = GetMForm().GetSystemService(Context.InputMethodService) as InputMethodManager;
            if (ipm.IsAcceptingText)
            {
                ipm.ToggleSoftInput(0, HideSoftInputFlags.None);
            }
            // The photo step comes after the reason, so the camera form receives a parameter that
            // already carries psReason.
            if (m_psShipmentStatusPara.pbShowCamera)
            {
                CPermissionItem errPermission = null;
                // CheckPermissionAndShowDialog returns true when the camera may be used. Otherwise
                // the failing permission item, if any, comes back in errPermission and is shown in
                // its own dialog, and no status is prepared.
                if (ELPermission.CheckPermissionAndShowDialog(this.GetMForm(), CPermissionItem.EELPermissionType.CAMERA, out errPermission))
                {
                    camera = (frmCamera)CreateForm(typeof(frmCamera));
                    // When the camera form closes with its parameter, CameraClosingDamageAction
                    // closes it and continues to SetShipmentStatus, so the status is prepared only
                    // after the photo step.
                    camera.pClosingActionWithPara = this.CameraClosingDamageAction;
                    camera.pWithPara = m_psShipmentStatusPara;
                    camera.pTourStop = actuellTour.pTourStop;
                    // Only the shipments that have no status yet are handed to the camera form.
                    camera.pxlSelectedOrders = actuellTour.pTourStop.pxlSelectedShipmentsWithOutStatus;
                    camera.Show(false);
                }
                else if (errPermission != null)
                {
                    ELPermission.ShowPermissionDialog(this.GetMForm(), errPermission);
                }
            }
            else
            {
                // Items marked hidden or cancelled are counted and passed as hiddenCount, so
                // CheckOrdersForTourStopFinish treats them as done when deciding whether this
                // status finishes the stop.
                var countDamage = actuellTour.pTourItem.pxlDataItemOrderView.Where(o => o.pbIsHidden == true || o.pbIsStorno == true).ToList().Count;
                SetShipmentStatus(m_psShipmentStatusPara, false, countDamage);
            }
        }
        /// <summary>
        /// Auswahl des Status , um die Fotolibrary zu zeigen, falls ein Foto hinterlegt sein muss
        /// </summary>
        /// <param name="withPara"></param>
        public void btnShipmentStatus_Click(ButtonEventWithParameter withPara)
        {
            // Uses its own timestamp, mLastClickTimeShipStatus, because btnFreeTextOk_Click stamps
            // mLastClickTime and then calls this method in the same tap. With the shared timestamp
            // that inner call would always be dropped.
            if (SystemClock.ElapsedRealtime() - mLastClickTimeShipStatus < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, $"ElapsedRealtime ={SystemClock.ElapsedRealtime()}, lastclicktime={mLastClickTime}"));
                return; // prevent multiple clicks
            }
            mLastClickTimeShipStatus = SystemClock.ElapsedRealtime();
            // The flags are tested in a fixed order, so a parameter with several of them set
            // follows only the first: signature, then free text, then camera. With none set, the
            // status is prepared at once.
            if (withPara.pbShowSignature)
            {
                ViewPager secondPager = pager.pView.FindViewById<ViewPager>(PIResourceExternal.GetId("view_pagerall"));
                // Resets the signature area to its default height; btnSignerScanOK_Click later
                // switches it to full screen for the drawing pad.
                menuLayout.SetDefaultSignatureHeight();
                // The parameter is stored before paging because the later signature handlers work
                // on m_psShipmentStatusPara and not on their own argument.
                m_psShipmentStatusPara = withPara;
                // Page 2 is where this path continues; btnSignerScanOK_Click then reads the signer
                // name from txtSigner.
                secondPager.SetCurrentItem(2, true);
            }
            else if (withPara.pbShowFreeText)
            {
                ViewPager secondPager = pager.pView.FindViewById<ViewPager>(PIResourceExternal.GetId("view_pagerall"));
                m_psShipmentStatusPara = withPara;
                // Switches to page 6 for the free-text reason, which btnFreeTextShipmentOk_Click
                // later adds to the parameter stored just above.
                secondPager.SetCurrentItem(6, true);
            }
            else if (withPara.pbShowCamera)
            {
                CPermissionItem errPermission = null;
                if (ELPermission.CheckPermissionAndShowDialog(this.GetMForm(), CPermissionItem.EELPermissionType.CAMERA, out errPermission))
                {
                    camera = (frmCamera)CreateForm(typeof(frmCamera));
                    camera.pClosingActionWithPara = this.CameraClosingDamageAction;
                    // On this path withPara goes straight to the camera and is not stored in
                    // m_psShipmentStatusPara first.
                    camera.pWithPara = withPara;
                    camera.pTourStop = actuellTour.pTourStop;
                    camera.pxlSelectedOrders = actuellTour.pTourStop.pxlSelectedShipmentsWithOutStatus;
                    camera.Show(false);
                }
                else if (errPermission != null)
                {
                    ELPermission.ShowPermissionDialog(this.GetMForm(), errPermission);
                }
            }
            else
            {
                var countDamage = actuellTour.pTourItem.pxlDataItemOrderView.Where(o => o.pbIsHidden == true || o.pbIsStorno == true).ToList().Count;
                SetShipmentStatus(withPara, false, countDamage);
            }
        }
        /// <summary>
        /// Closing callback that the status paths set on the camera form. It closes the camera form
        /// if one exists, then prepares the status with the parameter it receives, counting hidden
        /// or cancelled items the same way the other paths do.
        /// </summary>
        private void CameraClosingDamageAction(ButtonEventWithParameter withPara)
        {
            if (camera != null)
            {
                camera.Close(true);
            }
            var countDamage = actuellTour.pTourItem.pxlDataItemOrderView.Where(o => o.pbIsHidden == true || o.pbIsStorno == true).ToList().Count;
            SetShipmentStatus(withPara, false, countDamage);
        }
        /// <summary>
        /// Status zum versenden vorbereiten
        /// </summary>
        /// <param name="withPara"></param>
        /// <param name="pickup"></param>
        /// <param name="hiddenCount"></param>
        private void SetShipmentStatus(ButtonEventWithParameter withPara, bool pickup = false, int hiddenCount = 0)
        {
            // The info dialog page holds the InfoDialog text and the OK and Cancel buttons that
            // are looked up below. The inner pager is on the first page, to which the pager goes
            // back from the scan's signature page.
            pager.SetCurrentItem(0, true);
            ELViewPager secondPager = (ELViewPager)pager.pView.FindViewById(PIResourceExternal.GetId("view_pagerall"));
            // Finishing case, where every shipment of the stop is selected, hidden or cancelled.
            // For example, 6 shipments with 4 selected and 2 hidden gives 6 == 4 + 2, so the
            // stop-finishing text is shown and pbFinish is set. With only 1 hidden it is 6 != 5,
            // and the else branch runs.
            if (CheckOrdersForTourStopFinish(actuellTour.pTourStop, hiddenCount))
            {
                // If the stop has no shipments, neither branch changes anything beyond the move to
                // page 0.
                if (actuellTour.pTourStop.pxlShipments.Count > 0)
                {
                    // A pickup shows the dialog on page 12 instead of page 4; every caller in this
                    // file passes pickup as false.
                    if (pickup)
                    {
                        secondPager.SetCurrentItem(12, true);
                    }
                    else
                    {
                        secondPager.SetCurrentItem(4, true);
                    }
                    ((TextView)secondPager.FindViewById(PIResourceExternal.GetId("InfoDialog"))).Text = GetRes("OrderSendTourStopStatus");
                    btnOkDialog = (ImageButton)secondPager.FindViewById(PIResourceExternal.GetId("btnInfoDialogOk"));
                    btnCancelDialog = (ImageButton)secondPager.FindViewById(PIResourceExternal.GetId("btnInfoDialogCancel"));

                    // pButtonColor must be a color string that Color.ParseColor accepts, such as
                    // #RRGGBB; a value it cannot parse throws here, before the parameter is
                    // stored.
                    btnOkDialog.SetBackgroundColor(Android.Graphics.Color.ParseColor(pButtonColor));
                    btnCancelDialog.SetBackgroundColor(Android.Graphics.Color.ParseColor(pButtonColor));
                    //EventListener
                    btnCancelDialog.Click += (sender, e) =>
                    {
                        ImageButton dlg_button = (ImageButton)sender;
                        secondPager.SetCurrentItem(0, true);          // change page to main
                    };
                    // Marks the parameter as a shipment status that finishes the stop and keeps it
                    // in m_psShipmentStatusPara, the shared parameter the other handlers in this
                    // file read.
                    withPara.pbShipStatus = true;
                    withPara.pbFinish = true;
                    m_psShipmentStatusPara = withPara;
                }
            }
            else
            {
                if (actuellTour.pTourStop.pxlShipments.Count > 0)
                {
                    // Not finishing the stop: the same info page 4 is shown with the plain status
                    // text, and pickup has no effect in this branch.
                    secondPager.SetCurrentItem(4, true);
                    ImageButton btnTest = (ImageButton)secondPager.FindViewById(PIResourceExternal.GetId("btnInfoDialogOk"));
                    ImageButton btnCancel = (ImageButton)secondPager.FindViewById(PIResourceExternal.GetId("btnInfoDialogCancel"));
                    //EventListener
                    btnCancel.Click += (sender, e) =>
                    {
                        secondPager.SetCurrentItem(0, true);          // change page to main
                    };
                    ((TextView)secondPager.FindViewById(PIResourceExternal.GetId("InfoDialog"))).Text = GetRes("OrderSendStatus");
                    ButtonEventWithParameter withParameter = new ButtonEventWithParameter()
                    {
                        pbCreateStatus = true
                    };
                    withPara.pbShipStatus = true;
                    withParameter.psStatusCode = withPara.psStatusCode;
                    withParameter.peStatusType = withPara.peStatusType;
                    // pbFinish set to false marks that this status leaves the stop open.
                    withPara.pbFinish = false;
                    m_psShipmentStatusPara = withPara;
                }
            }
        }
        /// <summary>
        /// prüfen ob TourStop abschließen werden kann
        /// </summary>
        /// <param name="pTourStop"></param>
        /// <param name="hiddenCount">Anzahl der Unterbrochenen Stops</param>
        /// <returns></returns>
        private bool CheckOrdersForTourStopFinish(CTourStop pTourStop, int hiddenCount = 0)
        {
            bool bFinish = false;
            // True only when the stop's shipment count equals the selected shipments plus
            // hiddenCount exactly. An overshoot also yields false: for example, 5 selected plus 1
            // hidden at 5 shipments gives 6 != 5.
            if (pTourStop.pxlShipments.Count == pTourStop.pxlSelectedShipments.Count + hiddenCount)
            {
                bFinish = true;
            }
            return bFinish;
        }
        /// <summary>
        /// Reads the reason from txtReason into withPara itself, then runs the status dispatch of
        /// btnShipmentStatus_Click with it, so the reason travels with the parameter whichever path
        /// that dispatch takes.
        /// </summary>
        public void btnFreeTextOk_Click(ButtonEventWithParameter withPara)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, $"ElapsedRealtime ={SystemClock.ElapsedRealtime()}, lastclicktime={mLastClickTime}"));
                return; // prevent multiple clicks
            }
            mLastClickTime = SystemClock.ElapsedRealtime();
            EditText freeText = pager.pView.FindViewById<ViewPager>(PIResourceExternal.GetId("view_pagerall")).FindViewById<EditText>(PIResourceExternal.GetId("txtReason"));
            if (freeText != null)
            {
                withPara.psReason = freeText.Text;
            }
            // The reason must be set on withPara before this call. The separate click timestamp of
            // btnShipmentStatus_Click keeps this inner call from being taken as a double tap.
            btnShipmentStatus_Click(withPara);
            // The box is emptied only after the dispatch, so the next status starts with no reason
            // text.
            freeText.Text = "";
            InputMethodManager ipm = GetMForm().GetSystemService(Context.InputMethodService) as InputMethodManager;
            if (ipm.IsAcceptingText)
            {
                ipm.ToggleSoftInput(0, HideSoftInputFlags.None);
            }
        }
        /// <summary>
        /// Leaves the free-text page without using the text. It closes the keyboard and returns the
        /// inner pager to page 0; txtReason keeps what was typed.
        /// </summary>
        public void btnFreeTextShipmentCancel_Click()
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, $"ElapsedRealtime ={SystemClock.ElapsedRealtime()}, lastclicktime={mLastClickTime}"));
                return; // prevent multiple clicks
            }
            mLastClickTime = SystemClock.ElapsedRealtime();
            InputMethodManager ipm = GetMForm().GetSystemService(Context.InputMethodService) as InputMethodManager;
            if (ipm.IsAcceptingText)
            {
                ipm.ToggleSoftInput(0, HideSoftInputFlags.None);
            }
            ViewPager secondPager = pager.pView.FindViewById<ViewPager>(PIResourceExternal.GetId("view_pagerall"));
            secondPager.SetCurrentItem(0, true);
        }
        /// <summary>
        /// Returns the inner pager to page 1 rather than page 0, and leaves the keyboard as it is.
        /// </summary>
        public void btnFreeTextCancel_Click()
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, $"ElapsedRealtime ={SystemClock.ElapsedRealtime()}, lastclicktime={mLastClickTime}"));
                return; // prevent multiple clicks
            }
            mLastClickTime = SystemClock.ElapsedRealtime();
            ViewPager secondPager = pager.pView.FindViewById<ViewPager>(PIResourceExternal.GetId("view_pagerall"));
            secondPager.SetCurrentItem(1, true);
        }
        /// <summary>
        /// Signierung durchführen OK
        /// </summary>
        /// <param name="withPara"></param>
        public void btnSignerScanOK_Click(ButtonEventWithParameter withPara)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, $"ElapsedRealtime ={SystemClock.ElapsedRealtime()}, lastclicktime={mLastClickTime}"));
                return; // prevent multiple clicks
            }
            mLastClickTime = SystemClock.ElapsedRealtime();
            // Only the signature view mode is taken from withPara; everything else comes from the
            // parameter stored when the status was chosen.
            m_psShipmentStatusPara.peSignatureView = withPara.peSignatureView;
            ELViewPager secondPager = (ELViewPager)pager.pView.FindViewById(PIResourceExternal.GetId("view_pagerall"));
            // The signature dictionary is created here on first use. btnSignatureScanOK_Click and
            // btnSignatureDriverScanOK_Click add to it without creating it, so this handler has to
            // run before them.
            if (m_psShipmentStatusPara.pxlSignatures == null)
                m_psShipmentStatusPara.pxlSignatures = new Dictionary<PISignature.ESignatureType, ELSignature>();
            EditText txtSigner = (EditText)secondPager.FindViewById(PIResourceExternal.GetId("txtSigner"));
            // An existing recipient entry is replaced by a new ELSignature with the newly typed
            // name, so points drawn in an earlier round are not kept with it. If there is no
            // entry, nothing is added yet.
            if (m_psShipmentStatusPara.pxlSignatures.ContainsKey(PISignature.ESignatureType.Receipient))
            {
                m_psShipmentStatusPara.pxlSignatures[PISignature.ESignatureType.Receipient] = new ELSignature(txtSigner.Text);
            }
            // With SIGNATUREWITHDOCANDPHOTO the camera opens in signature-photo mode and its plain
            // closing action, CameraClosingAction, takes over; no status is set in this method on
            // that path.
            if (m_psShipmentStatusPara.peSignatureView == ESignatureView.SIGNATUREWITHDOCANDPHOTO)
            {
                CPermissionItem errPermission = null;
                if (ELPermission.CheckPermissionAndShowDialog(this.GetMForm(), CPermissionItem.EELPermissionType.CAMERA, out errPermission))
                {
                    camera = (frmCamera)CreateForm(typeof(frmCamera));
                    camera.pClosingAction = this.CameraClosingAction;
                    camera.pTourStop = actuellTour.pTourStop;
                    camera.isSignaturePhoto = true;
                    camera.pxlSelectedOrders = actuellTour.pTourStop.pxlSelectedShipmentsWithOutStatus;
                    camera.Show(false);
                }
                else if (errPermission != null)
                {
                    ELPermission.ShowPermissionDialog(this.GetMForm(), errPermission);
                }
            }
            else if (m_psShipmentStatusPara.peSignatureView == ESignatureView.SIGNATUREWITHDOC)
            {
                var countDamage = actuellTour.pTourItem.pxlDataItemOrderView.Where(o => o.pbIsHidden == true || o.pbIsStorno == true).ToList().Count;
                SetShipmentStatus(m_psShipmentStatusPara, false, countDamage);
            }
            else
            {
                // Any other view mode opens the drawing pad. It is cleared and given the signer
                // name, and its labels get the shipment info and address as HTML.
                imgSignature = GetControl<PISignature>("imgSignature");
                imgSignature.pData = new PISignature.CSignaturePoints("");
                imgSignature.pSignerName = txtSigner.Text;
                lblShipmentAdress = secondPager.FindViewById<TextView>(PIResourceExternal.GetId("lblShipmentAdress"));
                lblShipmentInfos = secondPager.FindViewById<TextView>(PIResourceExternal.GetId("lblShipmentInfos"));
                // CreateShipmentInfos receives the name before txtSigner is emptied a few lines
                // below; swapping those steps would build the info with an empty name.
                lblShipmentInfos.TextFormatted = Html.FromHtml(CreateShipmentInfos(txtSigner.Text));
                lblShipmentAdress.TextFormatted = Html.FromHtml(CreateShipmentAddress());
                // The pad is enlarged to full screen here; SetScanShipmentStatus and
                // btnShipmentStatus_Click set the default height again.
                menuLayout.SetFullScreenSignatureHeight(this);
                txtSigner.Text = "";
                secondPager.SetCurrentItem(1, true);
            }
        }
        /// <summary>
        /// Signierung durchführen OK
        /// </summary>
        /// <param name="withPara"></param>
        public void btnSignatureScanOK_Click(ButtonEventWithParameter withPara)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, $"ElapsedRealtime ={SystemClock.ElapsedRealtime()}, lastclicktime={mLastClickTime}"));
                return; // prevent multiple clicks
            }
            mLastClickTime = SystemClock.ElapsedRealtime();
            ELViewPager secondPager = (ELViewPager)pager.pView.FindViewById(PIResourceExternal.GetId("view_pagerall"));
            // The recipient's drawn points and signer name are taken from the imgSignature pad
            // that btnSignerScanOK_Click filled before showing page 1.
            imgSignature = GetControl<PISignature>("imgSignature");
            // Add or update. A new entry gets the name through its constructor. An existing one,
            // such as the one btnSignerScanOK_Click put there, has its points and name
            // overwritten. pxlSignatures must already exist.
            if (!m_psShipmentStatusPara.pxlSignatures.ContainsKey(PISignature.ESignatureType.Receipient))
            {
                m_psShipmentStatusPara.pxlSignatures.Add(PISignature.ESignatureType.Receipient, new ELSignature(imgSignature.pSignerName));
                m_psShipmentStatusPara.pxlSignatures[PISignature.ESignatureType.Receipient].pSignature = imgSignature.pData;
            }
            else
            {
                m_psShipmentStatusPara.pxlSignatures[PISignature.ESignatureType.Receipient].pSignature = imgSignature.pData;
                m_psShipmentStatusPara.pxlSignatures[PISignature.ESignatureType.Receipient].psSignerName = imgSignature.pSignerName;
            }

            // With pbShowDriverSignature, the driver pad on page 5 is cleared and shown, and the
            // status waits for btnSignatureDriverScanOK_Click. Otherwise the status is prepared
            // now.
            if (withPara.pbShowDriverSignature)
            {
                secondPager.SetCurrentItem(5, true);
                imgSignatureDriver = GetControl<PISignature>("imgSignatureDriver");
                imgSignatureDriver.pData = new PISignature.CSignaturePoints("");
            }
            else
            {
                var countDamage = actuellTour.pTourItem.pxlDataItemOrderView.Where(o => o.pbIsHidden == true || o.pbIsStorno == true).ToList().Count;
                SetShipmentStatus(m_psShipmentStatusPara, false, countDamage);
            }
        }
        /// <summary>
        /// Wartung-Unterschrift löschen
        /// </summary>
        public void btnSignatureScanRefresh_Click()
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, $"ElapsedRealtime ={SystemClock.ElapsedRealtime()}, lastclicktime={mLastClickTime}"));
                return; // prevent multiple clicks
            }
            mLastClickTime = SystemClock.ElapsedRealtime();
            ELViewPager secondPager = (ELViewPager)pager.pView.FindViewById(PIResourceExternal.GetId("view_pagerall"));
            imgSignature = GetControl<PISignature>("imgSignature");
            // The entry is removed from dictSignatures, a field separate from
            // m_psShipmentStatusPara.pxlSignatures. A recipient entry already stored in the
            // parameter stays until the next OK overwrites it.
            if (dictSignatures.ContainsKey(PISignature.ESignatureType.Receipient))
            {
                dictSignatures.Remove(PISignature.ESignatureType.Receipient);
            }
            // Replacing pData with empty points clears the pad while the pager stays on the same
            // page.
            imgSignature.pData = new PISignature.CSignaturePoints("");
        }
        /// <summary>
        /// Wartung-Unterschrift verwerfen
        /// </summary>
        public void btnSignatureScanCancel_Click()
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, $"ElapsedRealtime ={SystemClock.ElapsedRealtime()}, lastclicktime={mLastClickTime}"));
                return; // prevent multiple clicks
            }
            mLastClickTime = SystemClock.ElapsedRealtime();
            ELViewPager secondPager = (ELViewPager)pager.pView.FindViewById(PIResourceExternal.GetId("view_pagerall"));
            imgSignature = GetControl<PISignature>("imgSignature");
            // The drawn points are discarded and the inner pager returns to page 0; the entry in
            // pxlSignatures is left as it is.
            imgSignature.pData = new PISignature.CSignaturePoints("");
            //Previous Screen
            secondPager.SetCurrentItem(0, true);
        }

        /// <summary>
        /// Unterschrift durchführen OK
        /// </summary>
        /// <param name="withPara"></param>
        public void btnSignatureDriverScanOK_Click(ButtonEventWithParameter withPara)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, $"ElapsedRealtime ={SystemClock.ElapsedRealtime()}, lastclicktime={mLastClickTime}"));
                return; // prevent multiple clicks
            }
            mLastClickTime = SystemClock.ElapsedRealtime();
            // The keyboard is closed first, since the status step that follows switches pages.
            InputMethodManager ipm = GetMForm().GetSystemService(Context.InputMethodService) as InputMethodManager;
            if (ipm.IsAcceptingText)
            {
                ipm.ToggleSoftInput(0, HideSoftInputFlags.None);
            }
            ELViewPager secondPager = (ELViewPager)pager.pView.FindViewById(PIResourceExternal.GetId("view_pagerall"));
            imgSignatureDriver = GetControl<PISignature>("imgSignatureDriver");
            // Same add-or-update as for the recipient, but the driver entry always has an empty
            // signer name, and only its points change on update.
            if (!m_psShipmentStatusPara.pxlSignatures.ContainsKey(PISignature.ESignatureType.Driver))
            {
                m_psShipmentStatusPara.pxlSignatures.Add(PISignature.ESignatureType.Driver, new ELSignature(""));
                m_psShipmentStatusPara.pxlSignatures[PISignature.ESignatureType.Driver].pSignature = imgSignatureDriver.pData;
            }
            else
            {
                m_psShipmentStatusPara.pxlSignatures[PISignature.ESignatureType.Driver].pSignature = imgSignatureDriver.pData;
            }
            // Unlike the recipient path, this goes through SetScanShipmentStatus, which also
            // restores the pad height.
            SetScanShipmentStatus(m_psShipmentStatusPara);
        }
        //Schickt die Unterschriften weiter
        private void SetScanShipmentStatus(ButtonEventWithParameter withPara, bool pickup = false)
        {
            ELViewPager secondPager = (ELViewPager)pager.pView.FindViewById(PIResourceExternal.GetId("view_pagerall"));
            // Hidden or cancelled items are counted as on the other paths, so they count toward
            // finishing the stop on this path too.
            var countDamage = actuellTour.pTourItem.pxlDataItemOrderView.Where(o => o.pbIsHidden == true || o.pbIsStorno == true).ToList().Count;
            // Decides, like SetShipmentStatus, whether the stop is finished. Unlike it, this
            // method does not first return the outer pager to page 0 and does not set
            // pbShipStatus.
            if (CheckOrdersForTourStopFinish(actuellTour.pTourStop, countDamage))
            {
                if (actuellTour.pTourStop.pxlShipments.Count > 0)
                {
                    // Restores the signature area height that btnSignerScanOK_Click set to full
                    // screen.
                    menuLayout.SetDefaultSignatureHeight();
                    secondPager.SetCurrentItem(4, true);
                    ((TextView)secondPager.FindViewById(PIResourceExternal.GetId("InfoDialog"))).Text = GetRes("OrderSendTourStopStatus");
                    btnOkDialog = (ImageButton)secondPager.FindViewById(PIResourceExternal.GetId("btnInfoDialogOk"));
                    btnCancelDialog = (ImageButton)secondPager.FindViewById(PIResourceExternal.GetId("btnInfoDialogCancel"));
                    btnOkDialog.SetBackgroundColor(Android.Graphics.Color.ParseColor(pButtonColor));
                    btnCancelDialog.SetBackgroundColor(Android.Graphics.Color.ParseColor(pButtonColor));
                    //EventListener
                    btnCancelDialog.Click += (sender, e) =>
                    {
                        ImageButton dlg_button = (ImageButton)sender;
                        secondPager.SetCurrentItem(0, true);          // change page to main
                    };
                    withPara.pbFinish = true;
                    m_psShipmentStatusPara = withPara;
                }
            }
            else
            {
                if (actuellTour.pTourStop.pxlShipments.Count > 0)
                {
                    menuLayout.SetDefaultSignatureHeight();
                    // Not finishing: the inner pager is reset to page 0 and the outer pager moves
                    // to page 12. There the text is set through the outer pager's InfoDialog
                    // control rather than the inner one.
                    if (secondPager != null)
                    {
                        secondPager.SetCurrentItem(0, true);
                    }
                    pager.SetCurrentItem(12, true);
                    ((PILabel)pager.GetControl<PITextBox>("InfoDialog")).pText = GetRes("OrderSendStatus");
                    ButtonEventWithParameter withParameter = new ButtonEventWithParameter();
                    withParameter.pbCreateStatus = true;
                    withParameter.psStatusCode = withPara.psStatusCode;
                    withParameter.peStatusType = withPara.peStatusType;
                    // pbFinish set to false keeps the stop open, and the parameter is stored for
                    // the handlers that follow.
                    withPara.pbFinish = false;
                    m_psShipmentStatusPara = withPara;
                }
            }
        }

        /// <summary>
        /// Fahrer-Unterschrift löschen
        /// </summary>
        public void btnSignatureDriverScanRefresh_Click()
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, $"ElapsedRealtime ={SystemClock.ElapsedRealtime()}, lastclicktime={mLastClickTime}"));
                return; // prevent multiple clicks
            }
            mLastClickTime = SystemClock.ElapsedRealtime();
            ELViewPager secondPager = (ELViewPager)pager.pView.FindViewById(PIResourceExternal.GetId("view_pagerall"));
            imgSignatureDriver = GetControl<PISignature>("imgSignatureDriver");
            // Like the recipient refresh, the driver entry is removed from dictSignatures only,
            // and the driver pad is cleared in place.
            if (dictSignatures.ContainsKey(PISignature.ESignatureType.Driver))
            {
                dictSignatures.Remove(PISignature.ESignatureType.Driver);
            }
            imgSignatureDriver.pData = new PISignature.CSignaturePoints("");
        }
        /// <summary>
        /// Discards the driver drawing and returns to page 1, where the recipient pad is, rather
        /// than page 0. The stored driver entry is not removed.
        /// </summary>
        public void btnSignatureDriverScanCancel_Click()
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, $"ElapsedRealtime ={SystemClock.ElapsedRealtime()}, lastclicktime={mLastClickTime}"));
                return; // prevent multiple clicks
            }
            mLastClickTime = SystemClock.ElapsedRealtime();
            ELViewPager secondPager = (ELViewPager)pager.pView.FindViewById(PIResourceExternal.GetId("view_pagerall"));
            imgSignatureDriver = GetControl<PISignature>("imgSignatureDriver");
            imgSignatureDriver.pData = new PISignature.CSignaturePoints("");
            //Previous Screen
            secondPager.SetCurrentItem(1, true);
        }
    }
}
