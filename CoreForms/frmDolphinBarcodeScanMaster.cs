/*
 * Scans the package barcodes of one tour stop, either with a Honeywell scanner or by typing, and
 * checks each code against the stop's package units. Accepted codes are listed on screen. InitForm
 * sets up colours, controls and the list adapter, empties the shared lists, and asks AidcManager
 * to create a reader. The create callback stores the manager and reader in static fields and
 * claims the reader with a listener that sends every scan to UpdateButton. UpdateButton and the OK
 * button both reject codes already in m_pxlBarcodes and then call CheckBarcodeScan; on success
 * BarcodeUpdate adds a list row. All static code acts on pInstance, so InitForm must set it before
 * any scan arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Media;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using BaseLib;
using Com.Honeywell.Aidc;
using DatabaseLib;
using GUILayer;
using ThreadInterface;
using Action = System.Action;
using Application = CoreForms.Application;
using Color = Android.Graphics.Color;
using Thread = System.Threading.Thread;

namespace CoreForms;

public class frmDolphinBarcodeScanMaster : PIForm
{
    /// <summary>
    /// Receives the manager once AidcManager.Create has finished. It stores the manager and a new
    /// reader in the static fields that the close handler passes by reference to ReleaseScanner,
    /// then claims the reader.
    /// </summary>
    private class CreateCallbackMaster : Java.Lang.Object, AidcManager.ICreatedCallback
    {
        public void OnCreated(AidcManager p0)
        {
            frmDolphinBarcodeScanMaster.manager    = p0;
            frmDolphinBarcodeScanMaster.barcodeReader = frmDolphinBarcodeScanMaster.manager.CreateBarcodeReader();
            // StartClaiming reads the static barcodeReader, so the reader must be assigned before
            // this call.
            frmDolphinBarcodeScanMaster.StartClaiming();
        }
    }

    /// <summary>
    /// Wraps an Action&lt;string&gt; so the scanner's Java listener interface can call into the
    /// static C# scan handler.
    /// </summary>
    private class BarcodeListenerMaster : Java.Lang.Object, BarcodeReader.IBarcodeListener
    {
        public Action<string> pBarcodeReadAction { get; set; }

        public BarcodeListenerMaster(Action<string> BarcodeReadAction)
        {
            pBarcodeReadAction = BarcodeReadAction;
        }

        // Scanner events arrive off the UI thread and are handed to it, so each scan's duplicate
        // check sees the codes that the scans before it added.
        public void OnBarcodeEvent(BarcodeReadEvent p0)
        {
            pInstance.RunOnUiThread(() => pBarcodeReadAction(p0.BarcodeData));
        }

        /// <summary>
        /// Failed reads are dropped, with no label change, sound or list row.
        /// </summary>
        public void OnFailureEvent(BarcodeFailureEvent p0) { }
    }

    /// <summary>
    /// Set by the damaged and OK toggle buttons and copied into every barcode and row created
    /// afterwards. It is not reset per scan, so it keeps its value until the other toggle is
    /// pressed.
    /// </summary>
    public bool                     isDamaged       { get; set; }
    /// <summary>
    /// Only read in this class; it is copied into pbHasPhoto of each new barcode and row.
    /// </summary>
    public bool                     showCamera      { get; set; }
    /// <summary>
    /// The form that last ran InitForm. Every static method and scanner callback reads and updates
    /// this instance's lists and labels.
    /// </summary>
    public static frmDolphinBarcodeScanMaster pInstance { get; set; }
    public static int               m_iVolumeBeep;
    public static int m_iAllowedBarcodes;

    public CTourStop pTourStop { get; set; }

    private ImageButton            imageButton1;
    private ListView               listView1;
    private ViewFlipper            viewFlipper;
    /// <summary>
    /// Passed to the adapter when it is built. Its Count is compared with six to decide whether the
    /// list height is changed.
    /// </summary>
    private List<BarcodeItem>      items;
    private EditText               txtBarcode;
    private BarcodeMasterAdapter<BarcodeItem>      adapter;
    /// <summary>
    /// The accepted barcodes in acceptance order. The duplicate checks, the counter label and the
    /// OK result all read this list.
    /// </summary>
    public List<CBarcode>          m_pxlBarcodes;
    private frmPackageScanItem packageScan;
    public static Context          m_Context;
    private   int                  m_width;
    private   int                  m_height;
    private   int[]                m_rgbData;
    /// <summary>
    /// Static, emptied on each InitForm, and given the code string of each accepted scan or typed
    /// entry.
    /// </summary>
    public static List<string>     m_lAlreadyScanned;
    private   ImageButton          btnOk;
    private   ImageButton          btnKeyboard;
    private   ImageButton          btnPackageDmg;
    private   ImageButton          btnPackageOk;
    private   ImageButton          btnGoBack;

    public static PIFrameLayout frameLayout;
    /// <summary>
    /// Called by OK in scan mode with m_pxlBarcodes itself, not a copy made here.
    /// </summary>
    public Action<List<CBarcode>> BarcodeReadingFinish;

    /// <summary>
    /// Static so that the static create callback and StartClaiming can reach it. It is set
    /// asynchronously after AidcManager.Create.
    /// </summary>
    private static BarcodeReader   barcodeReader;
    public static AidcManager      manager;
    private   PILabel              lblBarcodeScanInfo1;
    private   PILabel              lblBarcodeScanInfo2;
    private   PILabel              lblBarcodeScanInfo3;
    private   PILabel              ordersScanText;
    private   string               pItemColor;
    private   string               pTextColor;
    private   string               pButtonColor;
    /// <summary>
    /// True while the flipper shows the scan page and false on the typed-entry page. It decides
    /// what OK does and which way the keyboard button flips.
    /// </summary>
    private   bool                 isShowingBarcodeScan = true;

    public override void InitForm()
    {
        // Set first, because the scanner callbacks and static helpers go through pInstance.
        pInstance = this;
        // For these customer settings, colours come from the unit's app colour set. If that set is
        // null, the unit's own colours are used instead.
        if (Application.peCustomerSetting == Application.ECustomerSetting.QUAVEVIO ||
            Application.peCustomerSetting == Application.ECustomerSetting.TEST2)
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
            pButtonColor = CDriver.GetCurrentDriver().pOU.psColor;;
        }

        lblBarcodeScanInfo1 = GetControl<PILabel>("lblBarcodeScanInfo1");
        lblBarcodeScanInfo2 = GetControl<PILabel>("lblBarcodeScanInfo2");
        lblBarcodeScanInfo3 = GetControl<PILabel>("lblBarcodeScanInfo3");

        btnGoBack = GetMForm().FindViewById<ImageButton>(PIResourceExternal.GetId("btnGoBack"));
        // Color.ParseColor throws on a string it cannot parse, so pButtonColor must hold a valid
        // colour string whichever branch above set it.
        btnGoBack.SetBackgroundColor(Color.ParseColor(pButtonColor));
        btnGoBack.Click += BtnGoBack_Click;

        viewFlipper   = GetMForm().FindViewById<ViewFlipper>(PIResourceExternal.GetId("viewSwitcher"));
        txtBarcode    = GetMForm().FindViewById<EditText>(PIResourceExternal.GetId("txtBarcode"));

        // Unlike btnPackageOk, this button gets no starting colour here; it is coloured only when
        // a toggle is pressed.
        btnPackageDmg    = GetMForm().FindViewById<ImageButton>(PIResourceExternal.GetId("btnPackageDmg"));
        btnPackageDmg.Click += BtnPackageDmg_Click;

        btnPackageOk     = GetMForm().FindViewById<ImageButton>(PIResourceExternal.GetId("btnPackageOk"));
        btnPackageOk.SetBackgroundColor(Color.ParseColor(pButtonColor));
        btnPackageOk.Click += BtnPackageOk_Click;

        btnKeyboard = GetMForm().FindViewById<ImageButton>(PIResourceExternal.GetId("btnKeyboard"));
        btnKeyboard.SetBackgroundColor(Color.ParseColor(pButtonColor));

        btnOk       = GetMForm().FindViewById<ImageButton>(PIResourceExternal.GetId("btnOk"));
        btnOk.SetBackgroundColor(Color.ParseColor(pButtonColor));

        btnKeyboard.Click += BtnKeyboard_Click;
        btnOk.Click       += BtnOk_Click;

        ordersScanText = GetControl<PILabel>("ordersScanText");

        listView1 = GetMForm().FindViewById<ListView>(PIResourceExternal.GetId("listView1"));
        items     = new List<BarcodeItem>();
        adapter   = new BarcodeMasterAdapter<BarcodeItem>(GetMForm(), items);
        listView1.Adapter = adapter;

        // Uses the application context of the last created activity, not the context of this form.
        m_Context = ELActivity.pLastCreatedForm.ApplicationContext;
        if (m_lAlreadyScanned == null)
        {
            m_lAlreadyScanned = new List<string>();
        }

        if (m_pxlBarcodes == null)
            m_pxlBarcodes = new List<CBarcode>();

        // The static lists outlive the form, so they are emptied on every open and a reopened form
        // starts at zero.
        m_lAlreadyScanned.Clear();
        m_pxlBarcodes.Clear();
        // Shows accepted codes against all units of the stop, for example "0 / 12" when the
        // selected shipments hold 12 package units.
        ordersScanText.pText = $"{m_pxlBarcodes.Count} / {pInstance.pTourStopPackageUnits().Count}";

        // Reader creation is asynchronous, so on the first open barcodeReader is still null at the
        // check below, and the trigger property is only set when a reader is still held.
        AidcManager.Create(GetMForm(), new CreateCallbackMaster());
        // The reader is released and closed with the form, so scans no longer reach it.
        FormClosed += (sender, e) => frmDolphinBarcode.ReleaseScanner(ref barcodeReader, ref manager);
        if (barcodeReader != null)
        {
            try
            {
                // Puts the trigger under client control. A reader that does not support the
                // property throws, and that exception is swallowed so the reader keeps its default
                // mode.
                barcodeReader.SetProperty("TRIG_CONTROL_MODE", "clientControl");
            }
            catch (UnsupportedPropertyException) { }
        }
    }

    private void BtnGoBack_Click(object? sender, EventArgs e)
    {
        Close(true);
    }

    /// <summary>
    /// Builds a new flat list on every call from the package units of the stop's selected
    /// shipments, keeping any duplicates. CheckBarcodeScan and the counter call it again each time.
    /// </summary>
    public List<CPackageUnit> pTourStopPackageUnits()
    {
        List<CPackageUnit> packages = new List<CPackageUnit>();
        foreach (var order in pTourStop.pxlSelectedShipmentsWithOutStatus)
        {
            foreach (var package in order.pxlPackageUnits)
            {
                packages.Add(package);
            }
        }

        return packages;
    }

    /// <summary>
    /// Collects the package units of the unloading shipments of every tour stop in the transport
    /// order. This lets a code that belongs to another stop be told apart from an unknown code.
    /// </summary>
    public List<CPackageUnit> pTransportOrderPackageUnits()
    {
        List<CPackageUnit> packages = new List<CPackageUnit>();
        foreach (var tourStop in pTourStop.pTransportOrder.pxlTourStops)
        {
            foreach (var order in tourStop.pxlUnloadingShipments)
            {
                foreach (var package in order.pxlPackageUnits)
                {
                    packages.Add(package);
                }
            }
        }

        return packages;
    }

    /// <summary>
    /// Has three outcomes. A code among this stop's units turns the labels green, adds the barcode
    /// to m_pxlBarcodes and returns true. A code found elsewhere in the transport order turns them
    /// red, names the owning stop and returns false. An unknown code turns them red and returns
    /// false. Only the first outcome changes m_pxlBarcodes; the caller adds the list row.
    /// </summary>
    public static bool CheckBarcodeScan(CBarcode barcode)
    {
        List<CPackageUnit> packages = pInstance.pTourStopPackageUnits();

        if (packages.Any(p => p.psBarcode == barcode.psBarcode))
        {
            // If several units share the code, the first one supplies the position description
            // shown in the third label.
            CPackageUnit pUnit = packages.Where(p => p.psBarcode == barcode.psBarcode).FirstOrDefault();
            pInstance.RunOnUiThread(() =>
            {
                pInstance.lblBarcodeScanInfo1.SetHTMLBackgroundColor("#00a600");
                pInstance.lblBarcodeScanInfo2.SetHTMLBackgroundColor("#00a600");
                pInstance.lblBarcodeScanInfo1.pText = barcode.psBarcode;
                pInstance.lblBarcodeScanInfo2.pText = pInstance.GetRes("PackageScanFound");
                // The barcode is added inside the UI-thread callback, which runs at once, as
                // scans and typed codes are handled on the UI thread; the duplicate check in
                // UpdateButton sees it for the next scan.
                pInstance.m_pxlBarcodes.Add(barcode);
                pInstance.ordersScanText.pText = $"{pInstance.m_pxlBarcodes.Count} / {pInstance.pTourStopPackageUnits().Count}";
                pInstance.lblBarcodeScanInfo3.pText = pUnit.pPosition != null ? pUnit.pPosition.psContentDesc : "";
                // The barcode was added just above, so Count is at least 1 and OK is always
                // enabled on this path.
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
        else
        {
            List<CPackageUnit> pTransportPackages = pInstance.pTransportOrderPackageUnits();
            if (pTransportPackages.Any(p => p.psBarcode == barcode.psBarcode))
            {
                CTourStop tSTopp = null;
                // If the unit has no position, or the position has no order, the navigation
                // throws. The catch reports the code as not found in the transport order.
                try
                {
                    CPackageUnit package = pTransportPackages
                        .Where(t => t.psBarcode == barcode.psBarcode).FirstOrDefault();
                    var ss = package.pPosition;
                    tSTopp = package.pPosition.pOrder.pTourStop;
                }
                catch (Exception e)
                {
                    pInstance.RunOnUiThread(() =>
                    {
                        pInstance.lblBarcodeScanInfo1.SetHTMLBackgroundColor("#990000");
                        pInstance.lblBarcodeScanInfo1.pText = barcode.psBarcode;
                        pInstance.lblBarcodeScanInfo2.pText = pInstance.GetRes("PackageScanNotFoundInTransportOrder");
                        pInstance.lblBarcodeScanInfo2.SetHTMLBackgroundColor("#990000");
                        pInstance.playSound(pInstance.GetMForm());
                    });
                    return false;
                }
                // When the owning stop is null, the code is rejected with no message and no sound.
                if (tSTopp != null)
                {
                    pInstance.RunOnUiThread(() =>
                    {
                        pInstance.lblBarcodeScanInfo1.SetHTMLBackgroundColor("#990000");
                        pInstance.lblBarcodeScanInfo2.SetHTMLBackgroundColor("#990000");
                        pInstance.lblBarcodeScanInfo1.pText = barcode.psBarcode;
                        pInstance.lblBarcodeScanInfo2.pText =
                            string.Format(pInstance.GetRes("PackageScanNotFoundInTourStop"), tSTopp.pi4ServerOId);
                        pInstance.playSound(pInstance.GetMForm());
                    });
                }

                return false;
            }
            else
            {
                pInstance.RunOnUiThread(() =>
                {
                    pInstance.lblBarcodeScanInfo1.SetHTMLBackgroundColor("#990000");
                    pInstance.lblBarcodeScanInfo2.SetHTMLBackgroundColor("#990000");
                    pInstance.lblBarcodeScanInfo1.pText = barcode.psBarcode;
                    pInstance.lblBarcodeScanInfo2.pText = pInstance.GetRes("PackageScanNotFoundInTransportOrder");
                    pInstance.playSound(pInstance.GetMForm());
                });
                return false;
            }
        }
    }

    /// <summary>
    /// The two toggles mark the chosen button with the button colour and grey the other. They
    /// affect only barcodes created later.
    /// </summary>
    private void BtnPackageDmg_Click(object sender, EventArgs e)
    {
        btnPackageDmg.SetBackgroundColor(Color.ParseColor(pButtonColor));
        btnPackageOk.SetBackgroundColor(Color.ParseColor("#707070"));
        isDamaged = true;
    }

    private void BtnPackageOk_Click(object sender, EventArgs e)
    {
        btnPackageDmg.SetBackgroundColor(Color.ParseColor("#707070"));
        btnPackageOk.SetBackgroundColor(Color.ParseColor(pButtonColor));
        isDamaged = false;
    }

    /// <summary>
    /// The listener is added before Claim, so reads that arrive once the reader is claimed reach
    /// UpdateButton.
    /// </summary>
    static void StartClaiming()
    {
        barcodeReader.AddBarcodeListener(new BarcodeListenerMaster(UpdateButton));
        barcodeReader.Claim();
    }

    /// <summary>
    /// Opens the detail form for a tapped row. It looks up the accepted barcode and the stop's unit
    /// by code, and sets the order only when that unit has a position. The save and delete
    /// callbacks close the detail form again.
    /// </summary>
    private void BarcodeSelectAction(string item)
    {
        CBarcode barcode = m_pxlBarcodes.Where(b => b.psBarcode == item).FirstOrDefault();
        packageScan        = (frmPackageScanItem)CreateForm(typeof(frmPackageScanItem));
        packageScan.pBarcode = barcode;
        CPackageUnit package = pTourStopPackageUnits().Where(p => p.psBarcode == item).FirstOrDefault();
        if (package != null && package.pPosition != null)
            packageScan.pOrder = package.pPosition.pOrder;
        packageScan.pDeleteAction = PackageDeleteAction;
        packageScan.pSaveAction   = PackageSaveAction;
        packageScan.Show(false);
    }

    /// <summary>
    /// Copies the photo and damage flags to every adapter row with the same code, then refreshes
    /// the list so the rows redraw.
    /// </summary>
    private void PackageSaveAction(CBarcode barcode)
    {
        packageScan.Close(true);

        foreach (BarcodeItem item in adapter.ServiceItems)
        {
            if(item.Barcode == barcode.psBarcode)
            {
                item.pbHasPhoto  = barcode.pbHasPhoto;
                item.pbIsDamaged = barcode.pbIsDamaged;
            }
        }
        adapter.NotifyDataSetChanged();
    }

    /// <summary>
    /// Closes the detail form without changing the list or m_pxlBarcodes.
    /// </summary>
    private void PackageDeleteAction(CBarcode barcode)
    {
        packageScan.Close(true);
    }

    /// <summary>
    /// A new MediaPlayer is created for each error sound and released when it has played.
    /// </summary>
    public void playSound(Context context)
    {
        MediaPlayer mediaPlayer = MediaPlayer.Create(context, PIResourceRaw.GetIdForResource("horn"));
        mediaPlayer.SetVolume(10f, 10f);
        mediaPlayer.Completion += (sender, e) => { mediaPlayer.Release(); };
        mediaPlayer.Start();
    }

    /// <summary>
    /// Handles a scanned code on the UI thread. It builds a barcode with the scan time and the
    /// current toggle flags, and warns if the code is already accepted. Otherwise a successful
    /// CheckBarcodeScan leads to a new list row and a record in m_lAlreadyScanned.
    /// </summary>
    static void UpdateButton(string obj)
    {
        CBarcode barcode = new CBarcode();
        barcode.psBarcode  = obj;
        barcode.ptScanTime = DateTime.Now;
        barcode.pbHasPhoto = pInstance.showCamera;
        barcode.pbIsDamaged = pInstance.isDamaged;
        
        // Compares exact strings, so codes that differ only in case or whitespace count as
        // different.
        if (pInstance.m_pxlBarcodes.Any(b => b.psBarcode == obj))
        {
            pInstance.RunOnUiThread(() =>
            {
                pInstance.lblBarcodeScanInfo1.SetHTMLBackgroundColor("#990000");
                pInstance.lblBarcodeScanInfo1.pText = barcode.psBarcode;
                pInstance.lblBarcodeScanInfo2.pText = pInstance.GetRes("PackageScanAllreadyScanned");
                pInstance.lblBarcodeScanInfo2.SetHTMLBackgroundColor("#990000");
                pInstance.playSound(pInstance.GetMForm());
            });
        }
        else
        {
            if (CheckBarcodeScan(barcode))
            {
                BarcodeUpdate(barcode);
                m_lAlreadyScanned.Add(obj);
            }
        }
    }

    /// <summary>
    /// In scan mode, OK hands the accepted list to BarcodeReadingFinish; nothing here closes the
    /// form. In typed mode, it runs the same duplicate and stop checks as a scan, and on success
    /// vibrates, adds the row, hides the keyboard, restores the list height and flips back. A
    /// rejected typed code leaves the typed page open.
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
            CBarcode barcode = new CBarcode();
            barcode.pbHasPhoto  = pInstance.showCamera;
            barcode.pbIsDamaged = pInstance.isDamaged;
            barcode.psBarcode   = txtBarcode.Text;
            barcode.pbFound     = true;
            // Unlike a scan, a typed barcode gets pbFound set but no scan time.
            if (m_pxlBarcodes.Any(b => b.psBarcode == barcode.psBarcode))
            {
                lblBarcodeScanInfo1.SetHTMLBackgroundColor("#990000");
                lblBarcodeScanInfo1.pText = barcode.psBarcode;
                lblBarcodeScanInfo2.pText = GetRes("PackageScanAllreadyScanned");
                lblBarcodeScanInfo2.SetHTMLBackgroundColor("#990000");
                playSound(GetMForm());
            }
            else if (CheckBarcodeScan(barcode))
            {
                PIDevice.Vibrate();
                BarcodeUpdate(barcode);
                m_lAlreadyScanned.Add(txtBarcode.Text);

                InputMethodManager imm = (InputMethodManager)GetMForm().GetSystemService(Context.InputMethodService);;
                // ToggleSoftInput would open a closed keyboard, so it is called only while an
                // editor is accepting text, which hides it.
                if (imm.IsAcceptingText)
                {
                    imm.ToggleSoftInput(0, HideSoftInputFlags.None);
                }
               
                // Doubling undoes the halving done when the typed page was opened with six or more
                // rows. For example, 300 px becomes 600 px again.
                if (items.Count >= 6)
                {
                   
                    int       height  = listView1.Height;
                    ViewGroup.LayoutParams params1 = listView1.LayoutParameters;
                    params1.Height          = height * 2;
                    listView1.LayoutParameters = params1;
                    listView1.RequestLayout();
                }

                isShowingBarcodeScan = true;
                viewFlipper.ShowPrevious();
                btnKeyboard.SetImageResource(PIResourceExternal.GetIdForResource("tastatur_weiss"));
                
                
            }
        }
    }

    /// <summary>
    /// Switches between the scan page and the typed-entry page with the flipper and swaps the
    /// button image to show the other mode.
    /// </summary>
    private void BtnKeyboard_Click(object sender, EventArgs e)
    {
       
        if (isShowingBarcodeScan)
        {
            viewFlipper.ShowNext();
            btnKeyboard.SetImageResource(PIResourceExternal.GetIdForResource("scannen_weiss"));
            isShowingBarcodeScan = false;
            // With six or more rows, the list is halved to make room for the keyboard, for example
            // from 600 px to 300 px. Going back doubles it.
            if (items.Count >= 6)
            {
               
                int       height  = listView1.Height;
                ViewGroup.LayoutParams params1 = listView1.LayoutParameters;
                params1.Height          = height / 2;
                listView1.LayoutParameters = params1;
                listView1.RequestLayout();

            }

            // Cleared and focused so the keyboard opens on an empty field ready for the next code.
            txtBarcode.Text = "";
            txtBarcode.RequestFocus();
            InputMethodManager imm = (InputMethodManager)GetMForm().GetSystemService(Context.InputMethodService);;
            if (imm!= null)
            {
                imm.ShowSoftInput(txtBarcode,ShowFlags.Implicit);
                 
            }
        }
        else
        {
            InputMethodManager imm = (InputMethodManager)GetMForm().GetSystemService(Context.InputMethodService);;
            if (imm.IsAcceptingText)
            {
                // The inner check repeats the outer one, so the keyboard is hidden only while an
                // editor is accepting text.
                if (imm.IsAcceptingText)
                {
                    imm.ToggleSoftInput(0, HideSoftInputFlags.None);
                }
                
            }

            if (items.Count >= 6)
            {
               
                int       height  = listView1.Height;
                ViewGroup.LayoutParams params1 = listView1.LayoutParameters;
                params1.Height          = height * 2;
                listView1.LayoutParameters = params1;
                listView1.RequestLayout();
            }

            isShowingBarcodeScan = true;
            viewFlipper.ShowPrevious();
            btnKeyboard.SetImageResource(PIResourceExternal.GetIdForResource("tastatur_weiss"));
            
        }
    }

    /// <summary>
    /// Builds a row for an accepted code with the current damage and photo flags, and a tap action
    /// that opens the detail form. The layout work and the adding are posted to the UI thread.
    /// </summary>
    public static void BarcodeUpdate(CBarcode barcode)
    {
        BarcodeItem barcodeItem = new BarcodeItem();
        barcodeItem.ptScanTime          = DateTime.Now;
        barcodeItem.BarcodeSelectAction = pInstance.BarcodeSelectAction;
        barcodeItem.Barcode             = barcode.psBarcode;
        barcodeItem.pbIsScanned = true;
        barcodeItem.pbIsDamaged = pInstance.isDamaged;
        barcodeItem.pbHasPhoto = pInstance.showCamera;

        pInstance.RunOnUiThread(() =>{

            
            // At exactly six rows before this add, the list's layout height is replaced by its
            // current measured height in pixels. The halving and doubling elsewhere then work from
            // that fixed value.
            if(pInstance.items.Count == 6){
                int       height  = pInstance.listView1.Height;
               ViewGroup.LayoutParams params1 = pInstance.listView1.LayoutParameters;
               params1.Height             = height;
               pInstance.listView1.LayoutParameters   = params1;
               pInstance.listView1.RequestLayout();
            }
           
            // Scrolls to the top before the row is added.
            pInstance.listView1.SmoothScrollToPositionFromTop(0, 0);
            pInstance.adapter.Add(barcodeItem, pInstance.listView1);
            pInstance.adapter.NotifyDataSetChanged();
            
        });
    }

    /// <summary>
    /// Returns the application-wide thread list kept on Application.
    /// </summary>
    public override System.Collections.Generic.List<System.Threading.Thread> AllApplicationThreads()
    {
        return Application.allThreads;
    }

    /// <summary>
    /// A fixed number returned as this form's tag.
    /// </summary>
    public override int FormTag
    {
        get { return 11123; }
    }

    /// <summary>
    /// Returns the application-wide worker thread list kept on Application.
    /// </summary>
    public override System.Collections.Generic.List<IWorkerThread> AllApplicationWorkerThreads()
    {
        return Application.allWorkerThreads;
    }

    public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
    {
        // nothing to do here...
    }
}
