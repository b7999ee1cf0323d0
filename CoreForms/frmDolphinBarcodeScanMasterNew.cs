/*
 * Runs a Honeywell AIDC scanner screen that checks package barcodes against the package units of
 * one tour stop, stores each match and shows a running "counted / total" figure. InitForm seeds
 * the counted list from each unit's last stored scan, then creates the AidcManager; its callback
 * creates the reader, attaches a listener and claims it. Scanner events reach UpdateButton on the
 * UI thread, and typed codes reach BtnOk_Click from the keyboard view. Both paths reject codes
 * already counted, then call CheckBarcodeScan, which stores a match or reports the code as
 * belonging to another stop or unknown. Ok in the scanner view hands the counted list to
 * BarcodeReadingFinish, and Go back opens a sliding confirmation panel that can close the form.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Com.Honeywell.Aidc;
using CoreForms;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace CoreForms
{
    /// <summary>
    /// Extends PIForm. InitForm wires the screen and the scanner, and the overrides return the
    /// application's thread lists and a fixed form tag.
    /// </summary>
    public class frmDolphinBarcodeScanMasterNew : PIForm
    {

        /// <summary>
        /// Set to the form in every InitForm. The static scanner callbacks and CheckBarcodeScan
        /// reach the screen only through it, so once a second instance is opened, every later scan
        /// goes to that one.
        /// </summary>
        public static frmDolphinBarcodeScanMasterNew pInstance { get; set; }
        /// <summary>
        /// Set by the damaged and ok toggle buttons and copied into every following scan until it
        /// is toggled back; accepting a scan does not reset it.
        /// </summary>
        public bool isDamaged { get; set; }
        /// <summary>
        /// Copied as pbHasPhoto into each barcode built here; nothing in this class sets it.
        /// </summary>
        public bool showCamera { get; set; }

        private ImageButton imageButton1;
        private PILinearLayout hiddenMenu;
        private ViewFlipper viewFlipper;
        private List<BarcodeItem> items;
        private EditText txtBarcode;
        /// <summary>
        /// Barcodes counted for this stop. InitForm seeds it from stored scans and CheckBarcodeScan
        /// extends it; the duplicate checks and the counter read it, and Ok in scanner view passes
        /// it to BarcodeReadingFinish.
        /// </summary>
        public List<CScannedBarcode> m_pxlBarcodes;
        private frmPackageScanItem packageScan;
        private PIButton btnbtnInfoDialogOk;
        private PIButton btnInfoDialogCancel;
        public static Context m_Context;
        private int m_width;
        private int m_height;
        private int[] m_rgbData;
        /// <summary>
        /// Static, so it outlives a single form; InitForm clears it, and each accepted code is
        /// appended. The duplicate checks use m_pxlBarcodes, not this list.
        /// </summary>
        public static List<string> m_lAlreadyScanned;
        public static int m_iVolumeBeep;
        public static int m_iAllowedBarcodes;
        ImageButton btnOk;
        ImageButton btnKeyboard;
        ImageButton btnPackageDmg;
        ImageButton btnPackageOk;
        ImageButton btnGoBack;
        public static PIFrameLayout frameLayout;
        public CTourStop pTourStop { get; set; }
        /// <summary>
        /// Invoked with m_pxlBarcodes when Ok is pressed in scanner view; if no handler is
        /// attached, that press does nothing.
        /// </summary>
        public Action<List<CScannedBarcode>> BarcodeReadingFinish;
        /// <summary>
        /// Static because the nested callback classes write and read it; the FormClosed handler
        /// passes it by ref to be released.
        /// </summary>
        private static BarcodeReader barcodeReader;

        /// <summary>
        /// Kept for the lifetime of the reader and released together with it when the form closes.
        /// </summary>
        public static AidcManager manager;


        //masterScan
        PILabel lblBarcodeScanInfo1;
        PILabel lblBarcodeScanInfo2;
        PILabel lblBarcodeScanInfo3;
        PILabel ordersScanText;
        string pItemColor;
        string pTextColor;
        string pButtonColor;

        /// <summary>
        /// Order matters: the colours must be known before controls are tinted, and the counted
        /// list must be seeded before the scanner can deliver a code that is checked against it.
        /// </summary>
        public override void InitForm()
        {
            pInstance = this;

             // For these two customer settings the OU's app colour scheme is used when present;
             // every other case falls back to the OU's single colour and text colour.
             if (Application.peCustomerSetting == Application.ECustomerSetting.QUAVEVIO || Application.peCustomerSetting == Application.ECustomerSetting.TEST2)
                {
                    CAppColor color = CDriver.GetCurrentDriver().pOU.GetAppColor;
                    if (color != null)
                    {
                        pItemColor = color.psPopupBackgroundColor;
                        pTextColor = color.psButtonTextColor;
                        pButtonColor = color.psButtonColor;
                    }
                    else
                    {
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

            hiddenMenu = GetControl<PILinearLayout>("HiddenMenu");
            // The hidden panel is the confirmation dialog that Go back slides up.
            hiddenMenu.SetBackgroundColor(Android.Graphics.Color.ParseColor(pItemColor));

            lblBarcodeScanInfo1 = GetControl<PILabel>("lblBarcodeScanInfo1");
            lblBarcodeScanInfo2 = GetControl<PILabel>("lblBarcodeScanInfo2");
            lblBarcodeScanInfo3 = GetControl<PILabel>("lblBarcodeScanInfo3");

            // These buttons come from the activity's view tree by resource id rather than through
            // GetControl.
            btnGoBack = GetMForm().FindViewById<ImageButton>(PIResourceExternal.GetId("btnGoBack"));
            btnGoBack.SetBackgroundColor(Android.Graphics.Color.ParseColor(pButtonColor));
            btnGoBack.Click += BtnGoBack_Click;

            viewFlipper = GetMForm().FindViewById<ViewFlipper>(PIResourceExternal.GetId("viewSwitcher"));
            txtBarcode = GetMForm().FindViewById<EditText>(PIResourceExternal.GetId("txtBarcode"));

            btnPackageDmg = GetMForm().FindViewById<ImageButton>(PIResourceExternal.GetId("btnPackageDmg"));
            btnPackageDmg.Click += BtnPackageDmg_Click;

            btnPackageOk = GetMForm().FindViewById<ImageButton>(PIResourceExternal.GetId("btnPackageOk"));
            btnPackageOk.SetBackgroundColor(Android.Graphics.Color.ParseColor(pButtonColor));
            btnPackageOk.Click += BtnPackageOk_Click;

            btnKeyboard = GetMForm().FindViewById<ImageButton>(PIResourceExternal.GetId("btnKeyboard"));
            btnKeyboard.SetBackgroundColor(Android.Graphics.Color.ParseColor(pButtonColor));

            btnOk = GetMForm().FindViewById<ImageButton>(PIResourceExternal.GetId("btnOk"));
            btnOk.SetBackgroundColor(Android.Graphics.Color.ParseColor(pButtonColor));

            btnKeyboard.Click += BtnKeyboard_Click;
            btnOk.Click += BtnOk_Click;

            //masterScan
            ordersScanText = GetControl<PILabel>("ordersScanText");

            // Not read elsewhere in this class.
            items = new List<BarcodeItem>();

            // Application context of the most recently created activity, shared statically.
            m_Context = ELActivity.pLastCreatedForm.ApplicationContext;

            // The list is static and may already exist from an earlier form; it is created only
            // once and cleared below.
            if (m_lAlreadyScanned == null)
            {
                m_lAlreadyScanned = new List<string>();
            }

            if (m_pxlBarcodes == null)
            {
                m_pxlBarcodes = new List<CScannedBarcode>();
            }

            // Clearing both lists keeps codes counted at a previous stop from counting or being
            // rejected as duplicates here.
            m_lAlreadyScanned.Clear();
            m_pxlBarcodes.Clear();


            // Only each unit's most recent stored scan is taken, so a unit counts once however
            // often it was scanned before, and units never scanned add nothing.
            foreach (var packageUnit in pInstance.pTourStopPackageUnits())
            {
                var scannedBarcode = packageUnit.pxlScannedBarcodes.LastOrDefault();
                if (scannedBarcode != null)
                {
                    m_pxlBarcodes.Add(scannedBarcode);
                }
            }

            // Example: a stop with 5 package units, 2 of them holding stored scans, shows "2 / 5";
            // the next accepted code makes it "3 / 5".
            ordersScanText.pText = string.Format("{0} / {1}", m_pxlBarcodes.Count, pInstance.pTourStopPackageUnits().Count);


            // create the AidcManager providing a CreatedCallback implementation
            AidcManager.Create(this.GetMForm(), new CreateCallbackMaster());
            // The reader is released and closed with the form, so scans no longer reach it.
            FormClosed += (sender, e) => frmDolphinBarcode.ReleaseScanner(ref barcodeReader, ref manager);

            // On first open barcodeReader is still null here, so trigger mode is only set when a
            // reader is still held.
            if (barcodeReader != null)
            {
                try
                {
                    barcodeReader.SetProperty("TRIG_CONTROL_MODE", "clientControl");
                }
                catch (UnsupportedPropertyException)
                {
                }
            }

        }
        /// <summary>
        /// Rebuilds the counted list and counter from the stored scans in the same way as InitForm,
        /// discarding codes added in memory that are not reflected in the units' scan lists.
        /// </summary>
        public void UpdateScanns()
        {            
            m_pxlBarcodes.Clear();
            foreach (var packageUnit in pInstance.pTourStopPackageUnits())
            {
                var scannedBarcode = packageUnit.pxlScannedBarcodes.LastOrDefault();
                if (scannedBarcode != null)
                {
                    m_pxlBarcodes.Add(scannedBarcode);
                }
            }
            ordersScanText.pText = string.Format("{0} / {1}", m_pxlBarcodes.Count, pInstance.pTourStopPackageUnits().Count);
        }
        /// <summary>
        /// Runs from the AidcManager callback once the reader exists. The listener is attached
        /// before Claim, so the claimed reader already has a receiver for its first event.
        /// </summary>
        static void StartClaiming()
        {
            barcodeReader.AddBarcodeListener(new BarcodeListenerMaster(UpdateButton));
            barcodeReader.Claim();
        }

        /// <summary>
        /// Intentionally empty override; this screen shows no close message for a scan procedure.
        /// </summary>
        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
        {
        }

        /// <summary>
        /// Handles one scanned code on the UI thread. Photo and damaged flags are taken from the
        /// form's current state at the moment of the scan.
        /// </summary>
        static void UpdateButton(string obj)
        {
            CBarcode barcode = new CBarcode(); // masterScan 
            barcode.psBarcode = obj;
            barcode.ptScanTime = DateTime.Now;
            barcode.pbHasPhoto = pInstance.showCamera;
            barcode.pbIsDamaged = pInstance.isDamaged;

            // A code already counted, whether from a stored scan or earlier in this session, is
            // flagged in red with the horn and goes no further, so no second row is written.
            if (pInstance.m_pxlBarcodes.Any(b => b.Barcode == obj))
            {
                pInstance.RunOnUiThread(() =>
                {
                    pInstance.lblBarcodeScanInfo1.SetHTMLBackgroundColor("#990000");
                    pInstance.lblBarcodeScanInfo1.pText = barcode.psBarcode;

                    pInstance.lblBarcodeScanInfo2.pText = pInstance.GetRes("PackageScanAllreadyScanned");
                    pInstance.lblBarcodeScanInfo2.SetHTMLBackgroundColor("#990000");
                    pInstance.playSound(pInstance.GetMForm());
                }           
            );

                return;
            }

            // CheckBarcodeScan does the lookup, the insert and the display; only a true result
            // marks the code as accepted.
            if (CheckBarcodeScan(barcode))
            {
                frmDolphinBarcodeScanMasterNew.BarcodeUpdate(barcode);
                m_lAlreadyScanned.Add(obj);
            }
        }

        /// <summary>
        /// One button with two jobs: in scanner view it finishes the session, and in keyboard view
        /// it submits the typed code.
        /// </summary>
        private void BtnOk_Click(object sender, EventArgs e)
        {
            if (isShowingBarcodeScan)
            {
                if (BarcodeReadingFinish != null)
                {
                    BarcodeReadingFinish(m_pxlBarcodes);
                }
            }
            else
            {
                // The typed code goes through the same duplicate and lookup steps as a scanned
                // one.
                CBarcode barcode = new CBarcode();  //masterScan neu
                barcode.pbHasPhoto = pInstance.showCamera;
                barcode.pbIsDamaged = pInstance.isDamaged;
                barcode.psBarcode = txtBarcode.Text;
                barcode.pbFound = true;

                // A typed code already counted for this stop is rejected as a scanned one is.
                if (m_pxlBarcodes.Any(b => b.Barcode == barcode.psBarcode))
                {
                    lblBarcodeScanInfo1.SetHTMLBackgroundColor("#990000");
                    lblBarcodeScanInfo1.pText = barcode.psBarcode;
                    lblBarcodeScanInfo2.pText = GetRes("PackageScanAllreadyScanned");
                    lblBarcodeScanInfo2.SetHTMLBackgroundColor("#990000");
                    playSound(GetMForm());
                }
                else if (CheckBarcodeScan(barcode))
                {
                    // Vibration confirms a typed code that was accepted; a rejected one leaves the
                    // keyboard view open for correction.
                    GUILayer.PIDevice.Vibrate();

                    frmDolphinBarcodeScanMasterNew.BarcodeUpdate(barcode);
                    m_lAlreadyScanned.Add(txtBarcode.Text);

                    // ToggleSoftInput hides the keyboard here only because IsAcceptingText shows
                    // it is up; called without that check, it could open the keyboard instead.
                    InputMethodManager inputMethodManager = (InputMethodManager)GetMForm().GetSystemService(Context.InputMethodService);
                    if (inputMethodManager.IsAcceptingText)
                    {
                        inputMethodManager.ToggleSoftInput(ShowFlags.None, HideSoftInputFlags.None);
                    }

                    // Returns to the scanner page and restores the keyboard icon, matching the
                    // state BtnKeyboard_Click sets when it switches back.
                    isShowingBarcodeScan = true;
                    viewFlipper.ShowPrevious();
                    btnKeyboard.SetImageResource(PIResourceExternal.GetIdForResource("tastatur_weiss"));
                }
            }
        }

        /// <summary>
        /// Toggles between the scanner page and the keyboard entry page of the ViewFlipper, keeping
        /// isShowingBarcodeScan and the button icon in step with the page shown.
        /// </summary>
        private void BtnKeyboard_Click(object sender, EventArgs e)
        {
            if (isShowingBarcodeScan)
            {
                viewFlipper.ShowNext();
                btnKeyboard.SetImageResource(PIResourceExternal.GetIdForResource("scannen_weiss"));
                isShowingBarcodeScan = false;

                // The field is emptied and focused so the soft keyboard opens on a blank entry.
                txtBarcode.Text = "";
                txtBarcode.RequestFocus();

                var inputMethodManager = (Android.Views.InputMethods.InputMethodManager)GetMForm().GetSystemService(Context.InputMethodService);

                if (inputMethodManager != null)
                {
                    inputMethodManager.ShowSoftInput(txtBarcode, ShowFlags.Implicit);
                }

            }
            else
            {
                // Same hide-then-flip sequence used after a typed code is accepted.
                InputMethodManager inputMethodManager = (InputMethodManager)GetMForm().GetSystemService(Context.InputMethodService);
                if (inputMethodManager.IsAcceptingText)
                {
                    inputMethodManager.ToggleSoftInput(ShowFlags.None, HideSoftInputFlags.None);
                }
                isShowingBarcodeScan = true;
                viewFlipper.ShowPrevious();
                btnKeyboard.SetImageResource(PIResourceExternal.GetIdForResource("tastatur_weiss"));
            }
        }

        /// <summary>
        /// True while the scanner page is shown, which is the flipper's starting page; both button
        /// handlers read it to pick their branch.
        /// </summary>
        private bool isShowingBarcodeScan = true;

        public override List<System.Threading.Thread> AllApplicationThreads()
        {
            return Application.allThreads;
        }

        public override List<ThreadInterface.IWorkerThread> AllApplicationWorkerThreads()
        {
            return Application.allWorkerThreads;
        }

        /// <summary>
        /// Fixed tag identifying this form type to the PIForm framework.
        /// </summary>
        public override int FormTag
        {
            get
            {
                return 11123;
            }
        }

        /// <summary>
        /// Only shows the confirmation panel; the form closes only if the dialog's Ok is pressed.
        /// </summary>
        private void BtnGoBack_Click(object sender, EventArgs e)
        {
            hiddenMenu.pbVisible = true;

            OpenErrroMessagePopUpDialog("Scan beenden?");
        }

        /// <summary>
        /// Builds a fresh list on every call from the package units of the shipments selected at
        /// this stop. A unit listed under two shipments appears twice, which raises the total in
        /// the counter.
        /// </summary>
        public List<CPackageUnit> pTourStopPackageUnits()
        {
            var pTourStopPackageUnits = new List<CPackageUnit>();
            foreach (var order in pTourStop.pxlSelectedShipmentsWithOutStatus)
            {
                foreach (var packageUnit in order.pxlPackageUnits)
                {
                    pTourStopPackageUnits.Add(packageUnit);
                }
            }
            return pTourStopPackageUnits;
        }
        /// <summary>
        /// Package units of the unloading shipments at every stop of the transport order, used to
        /// tell a code from another stop apart from an unknown one.
        /// </summary>
        public List<CPackageUnit> pTransportOrderPackageUnits()
        {
            var pTransportOrderPackageUnits = new List<CPackageUnit>();
            foreach (var tourStop in pTourStop.pTransportOrder.pxlTourStops)
            {
                foreach (var order in tourStop.pxlUnloadingShipments)
                {
                    foreach (var packageUnit in order.pxlPackageUnits)
                    {
                        pTransportOrderPackageUnits.Add(packageUnit);
                    }
                }
            }
            return pTransportOrderPackageUnits;
        }
        /// <summary>
        /// Returns true only when the code belongs to a unit at this stop. Every outcome updates
        /// the info labels, and every negative outcome that shows a message plays the horn.
        /// </summary>
        public static bool CheckBarcodeScan(CBarcode barcode)
        {
            // The unit list is built once here and reused for both the match test and the lookup.
            var pTourStopPackageUnits = pInstance.pTourStopPackageUnits();
            if (pTourStopPackageUnits.Any(p => p.psBarcode == barcode.psBarcode))
            {
                // When several units share a code, the first one is taken.
                CPackageUnit pUnit = pTourStopPackageUnits.Where(p => p.psBarcode == barcode.psBarcode).FirstOrDefault();
                // The insert and list update run on the UI thread, where scans and typed codes
                // are handled, so the row is written before the method returns true.
                pInstance.RunOnUiThread(() =>
                {
                    pInstance.lblBarcodeScanInfo1.SetHTMLBackgroundColor("#00a600");
                    pInstance.lblBarcodeScanInfo2.SetHTMLBackgroundColor("#00a600");
                    pInstance.lblBarcodeScanInfo1.pText = barcode.psBarcode;
                    pInstance.lblBarcodeScanInfo2.pText = pInstance.GetRes("PackageScanFound");

                    CScannedBarcode scannedBarcode = new CScannedBarcode()
                    {
                        Barcode = barcode.psBarcode,
                        pbIsDamaged = barcode.pbIsDamaged,
                        pbIsScanned = true,
                        Info = pUnit.pPosition != null ? pUnit.pPosition.psContentDesc : "", 
                        ptScanTime = barcode.ptScanTime,
                        pbManuellScanned = false,
                        pbHasPhoto = barcode.pbHasPhoto,
                        pi4PUObjectId = pUnit.pi4ObjectId,
                    };
                    // The insert runs under the database lock obtained from CSQL.LockDb, released
                    // when the using block ends.
                    using (CSQL.LockDb())
                    {
                        CSQL.pDBLocked.Insert(scannedBarcode);
                    }
                    pInstance.m_pxlBarcodes.Add(scannedBarcode);
                    pInstance.ordersScanText.pText = string.Format("{0} / {1}", pInstance.m_pxlBarcodes.Count, pInstance.pTourStopPackageUnits().Count);

                    pInstance.lblBarcodeScanInfo3.pText = pUnit.pPosition != null ? pUnit.pPosition.psContentDesc : ""; 

                    // Ok is enabled once at least one code is counted.
                    if (pInstance.m_pxlBarcodes.Count >= 1)
                    {
                        pInstance.btnOk.Enabled = true;
                    }
                    else
                    {
                        pInstance.btnOk.Enabled = false;
                    }
                });
                return true;
            }
            // The code is not at this stop but may belong to another stop of the same transport
            // order.
            if (pInstance.pTransportOrderPackageUnits().Any(p => p.psBarcode == barcode.psBarcode))
            {
                CTourStop tSTopp = null;
                try
                {
                    // The chain from unit to position to order to stop throws if any link is null,
                    // and the catch treats that as an unknown code.
                    CPackageUnit pUnit = pInstance.pTransportOrderPackageUnits().Where(t => t.psBarcode == barcode.psBarcode).FirstOrDefault();
                    tSTopp = pUnit.pPosition.pOrder.pTourStop;
                }
                catch (Exception)
                {
                    // A broken chain is reported with the same message as a code missing from the
                    // transport order.
                    pInstance.RunOnUiThread(() =>
                    {
                        pInstance.lblBarcodeScanInfo1.SetHTMLBackgroundColor("#990000");
                        pInstance.lblBarcodeScanInfo1.pText = barcode.psBarcode;
                        pInstance.lblBarcodeScanInfo2.pText = pInstance.GetRes("PackageScanNotFoundInTransportOrder");
                        pInstance.lblBarcodeScanInfo2.SetHTMLBackgroundColor("#990000");
                        pInstance.playSound(pInstance.GetMForm());
                    }
                );
                    return false;
                }

                // The message names the other stop by its pi4ServerOId.
                if (tSTopp != null)
                {
                    pInstance.RunOnUiThread(() =>
                    {
                        pInstance.lblBarcodeScanInfo1.SetHTMLBackgroundColor("#990000");
                        pInstance.lblBarcodeScanInfo2.SetHTMLBackgroundColor("#990000");
                        pInstance.lblBarcodeScanInfo1.pText = barcode.psBarcode;
                        pInstance.lblBarcodeScanInfo2.pText = string.Format(pInstance.GetRes("PackageScanNotFoundInTourStop"), tSTopp.pi4ServerOId);
                        pInstance.playSound(pInstance.GetMForm());
                    });
                }
                // When the chain yields no stop, the method returns false without any message or
                // sound.
                return false;
            }
            else
            {
                // The code matches no unit in the whole transport order.
                pInstance.RunOnUiThread(() =>
                {
                    pInstance.lblBarcodeScanInfo1.SetHTMLBackgroundColor("#990000");
                    pInstance.lblBarcodeScanInfo2.SetHTMLBackgroundColor("#990000");
                    pInstance.lblBarcodeScanInfo1.pText = barcode.psBarcode;
                    pInstance.lblBarcodeScanInfo2.pText = pInstance.GetRes("PackageScanNotFoundInTransportOrder");
                    pInstance.playSound(pInstance.GetMForm());
                }
            );
                return false;
            }
        }

        /// <summary>
        /// Highlights Damaged in the button colour and greys out Ok, so the pair shows which state
        /// the next scans get.
        /// </summary>
        private void BtnPackageDmg_Click(object sender, EventArgs e)
        {
               btnPackageDmg.SetBackgroundColor(Android.Graphics.Color.ParseColor(pButtonColor));
               btnPackageOk.SetBackgroundColor(Android.Graphics.Color.ParseColor("#707070"));
               isDamaged = true;
        }

        /// <summary>
        /// Mirror of the damaged toggle: Ok highlighted, Damaged greyed out, and later scans are
        /// stored as undamaged.
        /// </summary>
        private void BtnPackageOk_Click(object sender, EventArgs e)
        {
               btnPackageDmg.SetBackgroundColor(Android.Graphics.Color.ParseColor("#707070"));
               btnPackageOk.SetBackgroundColor(Android.Graphics.Color.ParseColor(pButtonColor));
               isDamaged = false;            
        }

        /// <summary>
        /// Handlers are detached first so a closed panel cannot fire them;
        /// OpenErrroMessagePopUpDialog reattaches them on the next open.
        /// </summary>
        private void CloseErrorMessagePopUpDialog(bool close)
        {
            btnInfoDialogCancel.Click -= DialogCancel_Click;
            btnbtnInfoDialogOk.Click -= DialogOK_Click;

            var animation = Android.Views.Animations.AnimationUtils.LoadAnimation(GetMForm(), PIResourceExternal.GetAnimationResource("bottom_down"));
            animation.SetAnimationListener(new CloseLoginAnimationListener(hiddenMenu));
            hiddenMenu.StartAnimation(animation);

            // Only the dialog's Ok path closes the form, which in turn runs the FormClosed handler
            // that releases the scanner.
            if (close)
            {
                Close(true);
            }
        }
        /// <summary>
        /// Looks up the dialog controls inside the hidden panel each time it opens and slides the
        /// panel up.
        /// </summary>
        private void OpenErrroMessagePopUpDialog(string sErrorMessage)
        {
            var animation = Android.Views.Animations.AnimationUtils.LoadAnimation(GetMForm(), PIResourceExternal.GetAnimationResource("bottom_up"));
            PILabel InfoDialog = hiddenMenu.GetControl<PILabel>("InfoDialog");
            if (InfoDialog != null)
            {
                InfoDialog.pText = sErrorMessage;
            }

            btnbtnInfoDialogOk = hiddenMenu.GetControl<PIButton>("btnInfoDialogOk");
            btnbtnInfoDialogOk.SetBackgroundColor(Android.Graphics.Color.ParseColor(pButtonColor));
            // Removing before adding keeps exactly one subscription even when the dialog is opened
            // repeatedly.
            btnbtnInfoDialogOk.Click -= DialogOK_Click;
            btnbtnInfoDialogOk.Click += DialogOK_Click;

            btnInfoDialogCancel = hiddenMenu.GetControl<PIButton>("btnInfoDialogCancel");
            btnInfoDialogCancel.SetBackgroundColor(Android.Graphics.Color.ParseColor(pButtonColor));
            btnInfoDialogCancel.Click -= DialogCancel_Click;
            btnInfoDialogCancel.Click += DialogCancel_Click;


            hiddenMenu.StartAnimation(animation);
        }
        private void DialogCancel_Click(object sender, EventArgs e)
        {
            CloseErrorMessagePopUpDialog(false);
        }
        private void DialogOK_Click(object sender, EventArgs e)
        {
            CloseErrorMessagePopUpDialog(true);
        }

        /// <summary>
        /// Plays the raw resource "horn" once per call on a new MediaPlayer.
        /// </summary>
        public void playSound(Context context)
        {
            MediaPlayer mediaPlayer = MediaPlayer.Create(context, PIResourceRaw.GetIdForResource("horn"));
            mediaPlayer.SetVolume(10,10);
            // Each player releases itself when playback completes, so repeated rejections do not
            // keep players alive.
            mediaPlayer.Completion += (sender, e) => { mediaPlayer.Release(); };
            mediaPlayer.Start();
        }

        /// <summary>
        /// Builds a BarcodeItem from the code with the current time, taking the damaged and photo
        /// flags from the form rather than from the passed barcode.
        /// </summary>
        public static void BarcodeUpdate(CBarcode barcode)
        {
            BarcodeItem item = new BarcodeItem
            {
                ptScanTime = DateTime.Now,
                pbIsManuellScan = false,
                Barcode = barcode.psBarcode,
                pbIsScanned = true,
                pbIsDamaged = pInstance.isDamaged,
                pbHasPhoto = pInstance.showCamera,
            };
        }


        /// <summary>
        /// Receives the AidcManager once it is created and stores it and the reader in the static
        /// fields.
        /// </summary>
        private class CreateCallbackMaster : Java.Lang.Object, AidcManager.ICreatedCallback
        {
            public void OnCreated(AidcManager p0)
            {
                manager = p0;
                // The reader must exist before StartClaiming, which attaches the listener to it
                // and claims it.
                barcodeReader = manager.CreateBarcodeReader();

                StartClaiming();
            }
        }



        /// <summary>
        /// Adapts the Honeywell listener interface to a plain string callback, here UpdateButton.
        /// </summary>
        private class BarcodeListenerMaster : Java.Lang.Object, BarcodeReader.IBarcodeListener
        {
            public Action<string> pBarcodeReadAction { get; set; }
            public BarcodeListenerMaster(Action<string> BarcodeReadAction)
            {
                this.pBarcodeReadAction = BarcodeReadAction;
            }
            /// <summary>
            /// Scanner events arrive off the UI thread and are handed to it, so each scan's
            /// duplicate check sees the rows that the scans before it added.
            /// </summary>
            public void OnBarcodeEvent(BarcodeReadEvent p0)
            {
                pInstance.RunOnUiThread(() => pBarcodeReadAction(p0.BarcodeData));

            }

            /// <summary>
            /// Failed reads are ignored, so the user gets no message or sound for them.
            /// </summary>
            public void OnFailureEvent(BarcodeFailureEvent p0)
            {
            }
        }
    }
}
