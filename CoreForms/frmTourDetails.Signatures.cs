/*
 * Event handlers for the signature steps of a tour stop, in three flows: normal delivery, quantity
 * deviation and scanned packages. Each flow starts with a signer-name page that prepares the
 * recipient pad, then an OK on the pad that stores the drawing, then an optional driver pad, and
 * ends by handing m_psShipmentStatusPara to SetShipmentStatus or SendQuantityStatus. The handlers
 * share mLastClickTime as a one-second click lock and keep signatures in
 * m_psShipmentStatusPara.pxlSignatures, keyed by signature type. They move between steps by
 * setting the current item of the view pagers. CreateShipmentInfos and CreateShipmentAddress build
 * the HTML text shown beside the recipient pad.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Provider;
using Android.Text;
using Android.Views;
using Android.Widget;
using Java.IO;
using AndroidX.Core.Content;
using DatabaseLib;
using GUILayer;
using Fennenix.Mobil.BaseLib;
using ThreadInterface;

namespace CoreForms
{
    public partial class frmTourDetails : PIForm
    {
        #region SIGNATURE

        /// <summary>
        /// Handles OK on the delivery signer-name page. It records the chosen signature view and
        /// makes sure the signature dictionary exists. Then it takes one of three routes: it opens
        /// the camera for a signature with document and photo, it sends the status at once for a
        /// signature with document, or it prepares the full-screen recipient pad.
        /// </summary>
        public void btnSignerOK_Click(ButtonEventWithParameter withPara)
        {
            //Avoid Double Click
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            else
            {
                mLastClickTime = SystemClock.ElapsedRealtime();
            }
            // Later handlers read this to know which flow the stop is in.
            m_psShipmentStatusPara.peSignatureView = withPara.peSignatureView;
            ELViewPager viewPager = (ELViewPager)pager.pView.FindViewById(GUILayer.PIResourceExternal.GetId("view_pagerall"));
            // The dictionary is created lazily here, and btnSignatureOK_Click and
            // btnSignatureDriverOK_Click index into it without a null check. This handler must
            // therefore run before them.
            if (m_psShipmentStatusPara.pxlSignatures == null)
            {
                m_psShipmentStatusPara.pxlSignatures = new Dictionary<PISignature.ESignatureType, ELSignature>();
            }
            EditText txtSigner = (EditText)viewPager.FindViewById(GUILayer.PIResourceExternal.GetId("txtSigner"));
            // An existing recipient entry is swapped for a new one that holds only the typed name,
            // so any earlier drawing is dropped. A missing entry is not added here.
            // btnSignatureOK_Click adds it.
            if (m_psShipmentStatusPara.pxlSignatures.ContainsKey(PISignature.ESignatureType.Receipient))
            {
                m_psShipmentStatusPara.pxlSignatures[PISignature.ESignatureType.Receipient] = new ELSignature(txtSigner.Text);
            }
            if (m_psShipmentStatusPara.peSignatureView == ESignatureView.SIGNATUREWITHDOCANDPHOTO)
            {
                PermissionLibrary.CPermissionItem xlResult = null;
                // On failure, xlResult tells a permission that can still be requested (non-null)
                // apart from a camera that cannot be used (null).
                if (PermissionLibrary.ELPermission.CheckPermissionAndShowDialog(GetMForm(), PermissionLibrary.CPermissionItem.EELPermissionType.CAMERA, out xlResult))
                {
                    this.camera = (frmCamera)CreateForm(typeof(frmCamera));
                    // CameraClosingAction runs when the camera form closes. The photo step
                    // continues there, not in this method.
                    this.camera.pClosingAction = new Action(this.CameraClosingAction);
                    this.camera.pTourStop = actuellTour.pTourStop;
                    this.camera.isSignaturePhoto = true;
                    // The camera receives the stop's selected shipments that have no status yet,
                    // which links the photo to those orders.
                    this.camera.pxlSelectedOrders = actuellTour.pTourStop.pxlSelectedShipmentsWithOutStatus;
                    this.camera.Show(false);
                }
                else
                {
                    if (xlResult != null)
                    {
                        PermissionLibrary.ELPermission.ShowPermissionDialog(GetMForm(), xlResult);
                        return;
                    }
                    else
                    {
                        return; //Camera not available
                    }
                }
            }
            else
            {
                if (m_psShipmentStatusPara.peSignatureView == ESignatureView.SIGNATUREWITHDOC)
                {
                    menuLayout.SetDefaultHeight();
                    // Counts the order view rows that are hidden or cancelled and passes the
                    // number to SetShipmentStatus. The quantity-deviation and driver handlers
                    // compute nAddExtraLines the same way.
                    int nAddExtraLines = actuellTour.pTourItem.pxlDataItemOrderView.Where(o => o.pbIsHidden || o.pbIsStorno).ToList().Count;
                    // With a signature with document, no pad is shown, so the status is sent right
                    // after the name is entered.
                    SetShipmentStatus(m_psShipmentStatusPara, false, nAddExtraLines);
                }
                else
                {
                    imgSignature = GetControl<PISignature>("imgSignature");
                    // Clears the pad with an empty point set so that a drawing from an earlier
                    // stop is not shown.
                    imgSignature.pData = new PISignature.CSignaturePoints("");
                    imgSignature.pSignerName = txtSigner.Text;

                    lblShipmentAdress = viewPager.FindViewById<TextView>(GUILayer.PIResourceExternal.GetId("lblShipmentAdress"));
                    lblShipmentInfos = viewPager.FindViewById<TextView>(GUILayer.PIResourceExternal.GetId("lblShipmentInfos"));
                    // CreateShipmentInfos reads txtSigner.Text here, which is why the text box is
                    // cleared only afterwards.
                    lblShipmentInfos.TextFormatted = Html.FromHtml(CreateShipmentInfos(txtSigner.Text));
                    lblShipmentAdress.TextFormatted = Html.FromHtml(CreateShipmentAddress());

                    menuLayout.SetFullScreenSignatureHeight(this);
                    txtSigner.Text = "";
                    // Page 3 is the recipient pad. btnSignatureDriverCancel_Click returns here
                    // too.
                    viewPager.SetCurrentItem(3, true);
                }
            }
        }

        /// <summary>
        /// Builds the HTML address block for the pad: the stop's address, a line break, then the
        /// received-date label and the current local time in the resource date format.
        /// </summary>
        private string CreateShipmentAddress()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(actuellTour.pTourStop.GetHTMLAddressString());
            sb.Append("<br />");

            sb.AppendFormat("{0} {1}", GetRes("OrderReceivedDate"), DateTime.Now.ToString(GetRes("Message_DateFormat")));
            return sb.ToString();
        }

        /// <summary>
        /// Builds the HTML info block beside the recipient pad. It can hold a customer disclaimer,
        /// a line of order numbers, a scanned-package count, the status description and the signer
        /// name, each ending in a line break. Labels come from resource strings in the current
        /// driver's customer language, except the package label, which uses GetRes.
        /// </summary>
        private string CreateShipmentInfos(string text)
        {
            //Signatur InfoText

            StringBuilder sbId = new StringBuilder();
            // QUAVEVIO customers get a disclaimer, in the customer's language, above the order
            // numbers.
            if (Application.peCustomerSetting == Application.ECustomerSetting.QUAVEVIO)
            {
                string sDisClaimerQuavevio = GUILayer.PIResourceStrings.GetStringResForLanguage("QuavevioDisclaimer", CDefLanguage.GetLanguageCode(CDriver.GetCurrentDriver().GetCustomerLanguageCode));
                sbId.Append(sDisClaimerQuavevio);
                sbId.Append("<br />");
                sbId.Append("<br />");
            }
            string sShipingOrderNr = "";
            // BRIVEVIO lists avis numbers. Every other customer setting lists order references.
            if (Application.peCustomerSetting == Application.ECustomerSetting.BRIVEVIO)
            {
                // Builds "label " followed by each avis number and ", ".
                sShipingOrderNr = GUILayer.PIResourceStrings.GetStringResForLanguage("AvisNo", CDefLanguage.GetLanguageCode(CDriver.GetCurrentDriver().GetCustomerLanguageCode)) + " ";
                foreach (COrder itemOrder in actuellTour.pTourStop.pxlSelectedShipments)
                {
                    sShipingOrderNr = sShipingOrderNr + itemOrder.psAvisNo + ", ";
                }
            }
            else
            {
                sShipingOrderNr = GUILayer.PIResourceStrings.GetStringResForLanguage("ShipingOrderNr", CDefLanguage.GetLanguageCode(CDriver.GetCurrentDriver().GetCustomerLanguageCode)) + " ";
                foreach (COrder itemOrder in actuellTour.pTourStop.pxlSelectedShipments)
                {
                    sShipingOrderNr = sShipingOrderNr + itemOrder.psReference + ", ";
                }
            }
            // Cuts the trailing ", ". Example: label "No. " with references A1 and B2 gives "No.
            // A1, B2, ", then "No. A1, B2". With no selected shipments, the cut removes the
            // label's trailing space and its last character instead.
            sShipingOrderNr = sShipingOrderNr.Substring(0, sShipingOrderNr.Length - 2);
            sbId.Append(sShipingOrderNr);
            sbId.Append("<br />");

            //Packages Count
            string sPackages = "";
            // A failure while counting packages is logged, and the block is still built with an
            // empty package line.
            try
            {
                if (actuellTour.pTourStop.pxlSelectedShipments.Count > 0)
                {
                    // Counts come from pScannedItems, not from the selected shipments. Example: 5
                    // items of which 3 are scanned give "label: 3 / 5".
                    int nTotalCount = pScannedItems.Count;
                    int nScannedCount = pScannedItems.Where(s => s.pbIsScanned == true).Count();
                    sPackages = GetRes("OrderDetail_MorePackages") + ": " + nScannedCount.ToString() + " / " + nTotalCount.ToString();
                }
            }
            catch (Exception ex)
            {
                sPackages = "";
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Exception package counts:" + ex.StackTrace));
            }
            sbId.AppendFormat("{0}", sPackages);
            sbId.Append("<br />");

            //Status
            string sStatus = GUILayer.PIResourceStrings.GetStringResForLanguage("OrderDetail_StatusLabel", CDefLanguage.GetLanguageCode(CDriver.GetCurrentDriver().GetCustomerLanguageCode));
            // Looks up the customer status text for the status code being set, in the customer's
            // language.
            CStatusCode xlStatus = CStatusCode.GetStatusForCodeWithLanguage(m_psShipmentStatusPara.psStatusCode, CStatusCode.EStatusType.CustomerStatus, CDriver.GetCurrentDriver().GetCustomerLanguageCode);
            // Casting to object makes this a reference null check that skips any == operator
            // CStatusCode may define. An unknown code leaves the description empty.
            string sStatusDesc = ((object)xlStatus == null ? "" : xlStatus.psDescription);

            sbId.AppendFormat("{0} {1}", sStatus, sStatusDesc);
            sbId.Append("<br />");

            //Signer
            string sSigner = GUILayer.PIResourceStrings.GetStringResForLanguage("OrderDetail_Signatur", CDefLanguage.GetLanguageCode(CDriver.GetCurrentDriver().GetCustomerLanguageCode));
            sbId.AppendFormat("{0} {1}", sSigner, text);
            sbId.Append("<br />");
            return sbId.ToString();
        }

        /// <summary>
        /// Handles OK on the recipient pad. It stores the drawing and signer name under the
        /// recipient key. It then opens the driver pad or sends the status, depending on
        /// pbShowDriverSignature.
        /// </summary>
        public void btnSignatureOK_Click(ButtonEventWithParameter withPara)
        {
            //Avoid Double Click
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            else
            {
                mLastClickTime = SystemClock.ElapsedRealtime();
            }
            ELViewPager viewPager = (ELViewPager)pager.pView.FindViewById(GUILayer.PIResourceExternal.GetId("view_pagerall"));
            imgSignature = GetControl<PISignature>("imgSignature");
            // Assumes pxlSignatures already exists, which btnSignerOK_Click ensures. Both branches
            // leave the recipient entry holding the pad's current points and the signer name set
            // on the pad.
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
            if (withPara.pbShowDriverSignature)
            {
                menuLayout.SetDefaultSignatureHeight();
                // Page 7 is the driver pad. It is cleared right after switching so that it opens
                // empty.
                viewPager.SetCurrentItem(7, true);
                imgSignatureDriver = GetControl<PISignature>("imgSignatureDriver");
                imgSignatureDriver.pData = new PISignature.CSignaturePoints("");
            }
            else
            {
                 menuLayout.SetDefaultHeight();
                int nAddExtraLines = actuellTour.pTourItem.pxlDataItemOrderView.Where(o => o.pbIsHidden || o.pbIsStorno).ToList().Count;
                // Without a driver signature, the status goes out now with only the recipient
                // signature.
                SetShipmentStatus(m_psShipmentStatusPara, false, nAddExtraLines);
            }
        }

        /// <summary>
        /// Clears the recipient pad. The removal acts on dictSignatures, a separate dictionary from
        /// m_psShipmentStatusPara.pxlSignatures. The entry there is overwritten on the next OK.
        /// </summary>
        public void btnSignatureRefresh_Click()
        {
            //Avoid Double Click
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            else
            {
                mLastClickTime = SystemClock.ElapsedRealtime();
            }
            ELViewPager viewPager = (ELViewPager)pager.pView.FindViewById(GUILayer.PIResourceExternal.GetId("view_pagerall"));
            imgSignature = GetControl<PISignature>("imgSignature");
            if (dictSignatures.ContainsKey(PISignature.ESignatureType.Receipient))
            {
                dictSignatures.Remove(PISignature.ESignatureType.Receipient);
            }
            imgSignature.pData = new PISignature.CSignaturePoints("");
        }

        /// <summary>
        /// Leaves the recipient pad without saving. It clears the drawing, sets the outer pager to
        /// item 0 and the inner view pager to item 2 with the default signature height.
        /// </summary>
        public void btnSignatureCancel_Click()
        {
            //Avoid Double Click
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            else
            {
                mLastClickTime = SystemClock.ElapsedRealtime();
            }
            pager.SetCurrentItem(0, true);
            ELViewPager viewPager = (ELViewPager)pager.pView.FindViewById(GUILayer.PIResourceExternal.GetId("view_pagerall"));
            imgSignature = GetControl<PISignature>("imgSignature");
            imgSignature.pData = new PISignature.CSignaturePoints("");
            menuLayout.SetDefaultSignatureHeight();
            viewPager.SetCurrentItem(2, true);
        }

        /// <summary>
        /// Handles OK on the driver pad. It hides the soft keyboard if one is open, stores the
        /// driver drawing under the driver key and sends the status with every signature collected.
        /// </summary>
        public void btnSignatureDriverOK_Click(ButtonEventWithParameter withPara)
        {
            //Avoid Double Click
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            else
            {
                mLastClickTime = SystemClock.ElapsedRealtime();
            }
            var imm = (Android.Views.InputMethods.InputMethodManager)GetMForm().GetSystemService(Android.Content.Context.InputMethodService);
            // ToggleSoftInput flips the keyboard state, so it is called only while an input is
            // accepting text, which closes the keyboard.
            if (imm.IsAcceptingText)
            {
                imm.ToggleSoftInput(0, 0);
            }
            ELViewPager viewPager = (ELViewPager)pager.pView.FindViewById(GUILayer.PIResourceExternal.GetId("view_pagerall"));
            imgSignatureDriver = GetControl<PISignature>("imgSignatureDriver");
            if (!m_psShipmentStatusPara.pxlSignatures.ContainsKey(PISignature.ESignatureType.Driver))
            {
                // The driver entry has an empty name. Only its points are taken from the pad.
                m_psShipmentStatusPara.pxlSignatures.Add(PISignature.ESignatureType.Driver, new ELSignature(""));
                m_psShipmentStatusPara.pxlSignatures[PISignature.ESignatureType.Driver].pSignature = imgSignatureDriver.pData;
            }
            else
            {
                m_psShipmentStatusPara.pxlSignatures[PISignature.ESignatureType.Driver].pSignature = imgSignatureDriver.pData;
            }
            int nAddExtraLines = actuellTour.pTourItem.pxlDataItemOrderView.Where(o => o.pbIsHidden || o.pbIsStorno).ToList().Count;
            SetShipmentStatus(m_psShipmentStatusPara, false, nAddExtraLines);
        }

        /// <summary>
        /// Clears the driver pad and drops the driver key from dictSignatures. Any driver entry in
        /// m_psShipmentStatusPara.pxlSignatures stays until the next driver OK overwrites it.
        /// </summary>
        public void btnSignatureDriverRefresh_Click()
        {
            //Avoid Double Click
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            else
            {
                mLastClickTime = SystemClock.ElapsedRealtime();
            }
            ELViewPager viewPager = (ELViewPager)pager.pView.FindViewById(GUILayer.PIResourceExternal.GetId("view_pagerall"));
            imgSignatureDriver = GetControl<PISignature>("imgSignatureDriver");
            if (dictSignatures.ContainsKey(PISignature.ESignatureType.Driver))
            {
                dictSignatures.Remove(PISignature.ESignatureType.Driver);
            }
            imgSignatureDriver.pData = new PISignature.CSignaturePoints("");
        }
        /// <summary>
        /// Leaves the driver pad, clears it and returns to the full-screen recipient pad on page 3.
        /// </summary>
        public void btnSignatureDriverCancel_Click()
        {
            //Avoid Double Click
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            else
            {
                mLastClickTime = SystemClock.ElapsedRealtime();
            }
            ELViewPager viewPager = (ELViewPager)pager.pView.FindViewById(GUILayer.PIResourceExternal.GetId("view_pagerall"));
            imgSignatureDriver = GetControl<PISignature>("imgSignatureDriver");
            imgSignatureDriver.pData = new PISignature.CSignaturePoints("");
            menuLayout.SetFullScreenSignatureHeight(this);
            viewPager.SetCurrentItem(3, true);
        }
        #endregion

        #region QUANTITY DEVIATION SIGNATURE

        /// <summary>
        /// Quantity-deviation version of the signer-name step. It prepares the recipient pad and
        /// moves the outer pager to item 18, without the photo or document routes. Controls are
        /// looked up in pager.pView, not in the inner view pager.
        /// </summary>
        public void btnQuanDevSignerOK_Click(ButtonEventWithParameter withPara)
        {
            //Avoid Double Click
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            else
            {
                mLastClickTime = SystemClock.ElapsedRealtime();
            }
            ELViewPager viewPager = (ELViewPager)pager.pView.FindViewById(GUILayer.PIResourceExternal.GetId("view_pagerall"));
            if (m_psShipmentStatusPara.pxlSignatures == null)
            {
                m_psShipmentStatusPara.pxlSignatures = new Dictionary<PISignature.ESignatureType, ELSignature>();
            }
            EditText txtSigner = (EditText)pager.pView.FindViewById(GUILayer.PIResourceExternal.GetId("txtSigner"));
            // As in the delivery flow, an existing recipient entry is reset to hold the name only,
            // and a new one is added later by btnQuanDevSignatureOK_Click.
            if (m_psShipmentStatusPara.pxlSignatures.ContainsKey(PISignature.ESignatureType.Receipient))
            {
                m_psShipmentStatusPara.pxlSignatures[PISignature.ESignatureType.Receipient] = new ELSignature(txtSigner.Text);
            }
            imgSignature = GetControl<PISignature>("imgSignature");
            imgSignature.pData = new PISignature.CSignaturePoints("");
            imgSignature.pSignerName = txtSigner.Text;
            menuLayout.SetFullScreenSignatureHeight(this);
            // Cleared after its text was copied to the pad, so the field is empty the next time
            // the page is shown.
            txtSigner.Text = "";
            pager.SetCurrentItem(18, true);
        }

        /// <summary>
        /// Stores the recipient pad in the quantity-deviation flow, then opens the driver pad on
        /// item 19 or sends the quantity status.
        /// </summary>
        public void btnQuanDevSignatureOK_Click(ButtonEventWithParameter withPara)
        {
            //Avoid Double Click
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            else
            {
                mLastClickTime = SystemClock.ElapsedRealtime();
            }
            imgSignature = GetControl<PISignature>("imgSignature");
            // Same add-or-update rule as btnSignatureOK_Click. pxlSignatures must have been
            // created by btnQuanDevSignerOK_Click.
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
            if (withPara.pbShowDriverSignature)
            {
                pager.SetCurrentItem(19, true);
                imgSignatureDriver = GetControl<PISignature>("imgSignatureDriver");
                imgSignatureDriver.pData = new PISignature.CSignaturePoints("");
                menuLayout.SetDefaultSignatureHeight();
            }
            else
            {
                menuLayout.SetDefaultHeight();
                int nAddExtraLines = actuellTour.pTourItem.pxlDataItemOrderView.Where(o => o.pbIsHidden || o.pbIsStorno).ToList().Count;
                // SendQuantityStatus gets withPara here, so the collected signatures are copied
                // onto it first.
                withPara.pxlSignatures = m_psShipmentStatusPara.pxlSignatures;
                SendQuantityStatus(withPara, nAddExtraLines);
            }
        }

        /// <summary>
        /// Clears the recipient pad in the quantity-deviation flow and removes the recipient key
        /// from dictSignatures.
        /// </summary>
        public void btnQuanDevSignatureRefresh_Click()
        {
            //Avoid Double Click
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            else
            {
                mLastClickTime = SystemClock.ElapsedRealtime();
            }
            imgSignature = GetControl<PISignature>("imgSignature");
            if (dictSignatures.ContainsKey(PISignature.ESignatureType.Receipient))
            {
                dictSignatures.Remove(PISignature.ESignatureType.Receipient);
            }
            imgSignature.pData = new PISignature.CSignaturePoints("");
        }

        /// <summary>
        /// Leaves the quantity-deviation recipient pad for item 17 with the pad cleared.
        /// </summary>
        public void btnQuanDevSignatureCancel_Click()
        {
            //Avoid Double Click
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            else
            {
                mLastClickTime = SystemClock.ElapsedRealtime();
            }
            imgSignature = GetControl<PISignature>("imgSignature");
            imgSignature.pData = new PISignature.CSignaturePoints("");
            menuLayout.SetDefaultSignatureHeight();
            pager.SetCurrentItem(17, true);
        }

        /// <summary>
        /// Driver OK in the quantity-deviation flow. It closes an open keyboard, stores the driver
        /// drawing and sends the quantity status, passing m_psShipmentStatusPara directly.
        /// </summary>
        public void btnQuanDevSignatureDriverOK_Click(ButtonEventWithParameter withPara)
        {
            //Avoid Double Click
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            else
            {
                mLastClickTime = SystemClock.ElapsedRealtime();
            }
            var imm = (Android.Views.InputMethods.InputMethodManager)GetMForm().GetSystemService(Android.Content.Context.InputMethodService);
            if (imm.IsAcceptingText)
            {
                imm.ToggleSoftInput(0, 0);
            }
            imgSignatureDriver = GetControl<PISignature>("imgSignatureDriver");
            // The driver entry gets an empty name, and its points are refreshed from the pad on
            // every OK.
            if (!m_psShipmentStatusPara.pxlSignatures.ContainsKey(PISignature.ESignatureType.Driver))
            {
                m_psShipmentStatusPara.pxlSignatures.Add(PISignature.ESignatureType.Driver, new ELSignature(""));
                m_psShipmentStatusPara.pxlSignatures[PISignature.ESignatureType.Driver].pSignature = imgSignatureDriver.pData;
            }
            else
            {
                m_psShipmentStatusPara.pxlSignatures[PISignature.ESignatureType.Driver].pSignature = imgSignatureDriver.pData;
            }
            int nAddExtraLines = actuellTour.pTourItem.pxlDataItemOrderView.Where(o => o.pbIsHidden || o.pbIsStorno).ToList().Count;
            SendQuantityStatus(m_psShipmentStatusPara, nAddExtraLines);
        }

        /// <summary>
        /// Clears the quantity-deviation driver pad and removes the driver key from dictSignatures.
        /// </summary>
        public void btnQuanDevSignatureDriverRefresh_Click()
        {
            //Avoid Double Click
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            else
            {
                mLastClickTime = SystemClock.ElapsedRealtime();
            }
            imgSignatureDriver = GetControl<PISignature>("imgSignatureDriver");
            if (dictSignatures.ContainsKey(PISignature.ESignatureType.Driver))
            {
                dictSignatures.Remove(PISignature.ESignatureType.Driver);
            }
            imgSignatureDriver.pData = new PISignature.CSignaturePoints("");
        }
        /// <summary>
        /// Leaves the quantity-deviation driver pad, clears it and returns to the full-screen
        /// recipient pad on item 18.
        /// </summary>
        public void btnQuanDevSignatureDriverCancel_Click()
        {
            //Avoid Double Click
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            else
            {
                mLastClickTime = SystemClock.ElapsedRealtime();
            }
            imgSignatureDriver = GetControl<PISignature>("imgSignatureDriver");
            imgSignatureDriver.pData = new PISignature.CSignaturePoints("");
            menuLayout.SetFullScreenSignatureHeight(this);
            pager.SetCurrentItem(18, true);
        }
        #endregion

        #region SCAN PACKAGE SIGNATURE

        /// <summary>
        /// Signer-name step for scanned packages. It prepares the recipient pad with the same
        /// address and info blocks as the delivery flow, then moves the outer pager to item 23. The
        /// handlers shown here do not offer a photo or driver step for this flow.
        /// </summary>
        public void btnScanPackageSignerOK_Click(ButtonEventWithParameter withPara)
        {
            //Avoid Double Click
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            else
            {
                mLastClickTime = SystemClock.ElapsedRealtime();
            }
            ELViewPager viewPager = (ELViewPager)pager.pView.FindViewById(GUILayer.PIResourceExternal.GetId("view_pagerall"));
            if (m_psShipmentStatusPara.pxlSignatures == null)
            {
                m_psShipmentStatusPara.pxlSignatures = new Dictionary<PISignature.ESignatureType, ELSignature>();
            }
            EditText txtSigner = (EditText)pager.pView.FindViewById(GUILayer.PIResourceExternal.GetId("txtSigner"));
            if (m_psShipmentStatusPara.pxlSignatures.ContainsKey(PISignature.ESignatureType.Receipient))
            {
                m_psShipmentStatusPara.pxlSignatures[PISignature.ESignatureType.Receipient] = new ELSignature(txtSigner.Text);
            }
            imgSignature = GetControl<PISignature>("imgSignature");
            imgSignature.pData = new PISignature.CSignaturePoints("");
            imgSignature.pSignerName = txtSigner.Text;
            lblShipmentAdress = pager.pView.FindViewById<TextView>(GUILayer.PIResourceExternal.GetId("lblShipmentAdress"));
            lblShipmentInfos = pager.pView.FindViewById<TextView>(GUILayer.PIResourceExternal.GetId("lblShipmentInfos"));
            // The info block is built before txtSigner is cleared, because it includes the typed
            // signer name.
            lblShipmentInfos.TextFormatted = Html.FromHtml(CreateShipmentInfos(txtSigner.Text));
            lblShipmentAdress.TextFormatted = Html.FromHtml(CreateShipmentAddress());
            txtSigner.Text = "";
            menuLayout.SetFullScreenSignatureHeight(this);
            pager.SetCurrentItem(23, true);
        }

        #endregion
    }
}
