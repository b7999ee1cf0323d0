/*
 * Collects barcodes on a Honeywell scanner device, either from the hardware reader or typed by
 * hand, and shows them newest-first in a list. InitForm wires the controls and asks AidcManager
 * for a manager. CreateCallback then builds the reader, and StartClaiming attaches a
 * BarcodeListener. Each scan flows from the listener through UpdateButton into the static lists
 * and, via BarcodeUpdate, onto the UI thread. The OK button hands the collected list to
 * BarcodeReadingFinish. Closing the form detaches the listener and releases reader and manager,
 * while the static barcode lists persist across form instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using Android.Views.InputMethods;
using File = Java.IO.File;
using Com.Honeywell.Aidc;

namespace CoreForms
{
    public class frmDolphinBarcodeScan : PIForm
    {
        /// <summary>
        /// Set in InitForm and used by the static scan path, so BarcodeUpdate only works once a
        /// form instance has been initialised.
        /// </summary>
        public static frmDolphinBarcodeScan pInstance { get; set; }
        PIListView left_drawer;
        public static int m_iVolumeBeep;

        public static int m_iAllowedBarcodes;

        ImageButton imageButton1;
        ImageButton btnOk;
        ImageButton btnKeyboard;
        ListView listView1;
        ViewFlipper viewFlipper;
        List<BarcodeItem> items;
        EditText txtBarcode;
        BarcodeAdapter<BarcodeItem> adapter;
        /// <summary>
        /// True while the flipper shows the scan list, false while it shows the manual entry field;
        /// BtnKeyboard_Click and BtnOk_Click toggle it and choose their branch from it.
        /// </summary>
        bool isShowingBarcodeScan = true;

        /// <summary>
        /// Static, so it outlives one form instance; it is what BarcodeReadingFinish receives.
        /// </summary>
        public static List<CBarcode> m_pxlBarcodes;
        public static Context m_Context;

        private int m_width;
        private int m_height;

        private int[] m_rgbData;
        public static List<string> m_lAlreadyScanned;
        public static PIFrameLayout frameLayout;
        /// <summary>
        /// Invoked from BtnOk_Click with m_pxlBarcodes when OK is pressed in scan mode; if it is
        /// null, that press does nothing.
        /// </summary>
        public Action<List<CBarcode>> BarcodeReadingFinish;
        private static Com.Honeywell.Aidc.BarcodeReader barcodeReader;
        private static BarcodeListener barcodeListener;
        public static AidcManager manager;

        public override void InitForm()
        {
            pInstance = this;

            // The drawer items are BurgerListViewItem entries added in FillBurger; their ids reach
            // ClickMenu.
            left_drawer = GetControl<PIListView>("left_drawer");
            left_drawer.SetAdapterType(typeof(BurgerAdapter));

            FormShown += FrmBarcodeScan_FormShown;
            FormClosed += FrmBarcodeScan_FormClosed;

            FillBurger();

            // Controls suchen und Events zuordnen
            viewFlipper = ((Activity)GetMForm()).FindViewById<ViewFlipper>(PIResourceExternal.GetId("viewSwitcher"));
            txtBarcode = ((Activity)GetMForm()).FindViewById<EditText>(PIResourceExternal.GetId("txtBarcode"));
            btnKeyboard = ((Activity)GetMForm()).FindViewById<ImageButton>(PIResourceExternal.GetId("btnKeyboard"));
            btnOk = ((Activity)GetMForm()).FindViewById<ImageButton>(PIResourceExternal.GetId("btnOk"));
            btnKeyboard.Click += BtnKeyboard_Click;
            btnOk.Click += BtnOk_Click;

            listView1 = ((Activity)GetMForm()).FindViewById<ListView>(PIResourceExternal.GetId("listView1"));

            // Adapter erzeugen, und an die ListView hängen
            items = new List<BarcodeItem>();
            adapter = new BarcodeAdapter<BarcodeItem>(GetMForm(), items);
            listView1.Adapter = adapter;

            // Taken from the most recently created activity rather than from this form.
            m_Context = ELActivity.pLastCreatedForm.ApplicationContext;
            // Both lists are only created when null, so reopening the form keeps barcodes scanned
            // earlier.
            if (m_lAlreadyScanned==null)
            {
                m_lAlreadyScanned = new List<string>();
            }
            if (m_pxlBarcodes == null)
            {
                m_pxlBarcodes = new List<CBarcode>();
            }

            // The reader is created asynchronously in CreateCallback, so on a first open
            // barcodeReader is still null here and the trigger mode below is skipped; it only
            // applies when a reader is already held in the static field.
            AidcManager.Create(GetMForm(), new CreateCallback());

            if (barcodeReader != null)
            {
                // Set values for trigger press event
                try
                {
                    barcodeReader.SetProperty(BarcodeReader.PropertyTrigControlMode, BarcodeReader.TrigControlModeClientControl);
                }
                catch (UnsupportedPropertyException)
                {
                }
            }
        }

        /// <summary>
        /// Called only from CreateCallback.OnCreated after barcodeReader is assigned; the listener
        /// must be attached before Claim so scans after claiming are delivered.
        /// </summary>
        private static void StartClaiming()
        {
            barcodeListener = new BarcodeListener(UpdateButton);
            barcodeReader.AddBarcodeListener(barcodeListener);
            barcodeReader.Claim();
        }

        /// <summary>
        /// Receives the raw data string from BarcodeListener.OnBarcodeEvent. It stores a
        /// timestamped CBarcode, queues the list update and records the string in
        /// m_lAlreadyScanned. Repeated codes are added again each time, since neither list is
        /// checked first.
        /// </summary>
        private static void UpdateButton (string obj)
        {
            CBarcode pBarcode = new CBarcode();
            pBarcode.psBarcode = obj;
            pBarcode.ptScanTime = DateTime.Now;
            m_pxlBarcodes.Add(pBarcode);

            BarcodeUpdate(pBarcode);

            m_lAlreadyScanned.Add(obj);

        }

        /// <summary>
        /// In scan mode this reports the collected barcodes. In manual mode it adds the typed text
        /// to the list and returns to the scan page.
        /// </summary>
        private void BtnOk_Click(object sender, EventArgs e)
        {


            if (isShowingBarcodeScan)
            {
                if (BarcodeReadingFinish!=null)
                BarcodeReadingFinish(m_pxlBarcodes);
            }
            // this just adpdater stuff, with manual input
            else
            {
                // The manual entry goes only to the adapter; m_pxlBarcodes and m_lAlreadyScanned
                // are left unchanged.
                BarcodeItem itemBarcode = new BarcodeItem();
                itemBarcode.ptScanTime = DateTime.Now;
                itemBarcode.Barcode = txtBarcode.Text;

                InputMethodManager imm = (InputMethodManager)GetMForm().GetSystemService(Context.InputMethodService);
                if (imm.IsAcceptingText)
                {
                    imm.ToggleSoftInput(0, 0);
                }
                // Undoes the halving done in BtnKeyboard_Click when the manual page opened, e.g.
                // 200 px back to 400 px; the same threshold of 6 is used on both sides so they
                // pair up.
                if (items.Count >= 6)
                {
                    int h = listView1.Height;
                    var pa = listView1.LayoutParameters;
                    pa.Height = h*2;
                    listView1.LayoutParameters = pa;
                    listView1.RequestLayout();
                }



                isShowingBarcodeScan = true;
                viewFlipper.ShowPrevious();
                btnKeyboard.SetImageResource(PIResourceExternal.GetIdForResource("tastatur_weiss"));

                // Scrolling to the top first keeps the newly added item in view, assuming the
                // adapter inserts at the top.
                listView1.SmoothScrollToPositionFromTop(0, 0);
                adapter.Add(itemBarcode, listView1);
                adapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Toggles between the scan list and manual entry, swapping the button icon to show the
        /// mode the next press will switch to.
        /// </summary>
        private void BtnKeyboard_Click(object sender, EventArgs e)
        {

            if (isShowingBarcodeScan)
            {
                viewFlipper.ShowNext();
                btnKeyboard.SetImageResource(PIResourceExternal.GetIdForResource("scannen_weiss"));

                isShowingBarcodeScan = false;

                // With six or more entries the list is shrunk to half its current height to make
                // room for the field and keyboard, e.g. 400 px becomes 200 px.
                if (items.Count >= 6)
                {
                    int h = listView1.Height;
                    var pa = listView1.LayoutParameters;
                    pa.Height = h / 2;
                    listView1.LayoutParameters = pa;
                    listView1.RequestLayout();
                }

                // Clears any previous manual input so each entry starts empty.
                txtBarcode.Text = "";
                txtBarcode.RequestFocus();

                // ohne diese Zeile wird trotz RequestFocus keine Tastatur angezeigt
                InputMethodManager imm = (InputMethodManager)GetMForm().GetSystemService(Context.InputMethodService);
                if (imm != null)
                {
                    imm.ShowSoftInput(txtBarcode, ShowFlags.Implicit);
                }
              
            }
            else
            {
                // Leaving manual mode without OK: hide the keyboard and restore the list height
                // exactly as BtnOk_Click does, but no item is added.
                InputMethodManager imm = (InputMethodManager)GetMForm().GetSystemService(Context.InputMethodService);
                if (imm.IsAcceptingText)
                {
                    imm.ToggleSoftInput(0, 0);
                }

                if (items.Count >= 6)
                {
                    int h = listView1.Height;
                    var pa = listView1.LayoutParameters;
                    pa.Height = h * 2;
                    listView1.LayoutParameters = pa;
                    listView1.RequestLayout();
                }

                isShowingBarcodeScan = true;
                viewFlipper.ShowPrevious();
                btnKeyboard.SetImageResource(PIResourceExternal.GetIdForResource("tastatur_weiss"));
            }
        }

        /// <summary>
        /// Static so the scanner callback can reach it without an instance; it builds the list item
        /// up front and defers all view work to pInstance's UI thread.
        /// </summary>
        public static void BarcodeUpdate(CBarcode barcode)
        {
            BarcodeItem barcodeItem = new BarcodeItem();
            barcodeItem.ptScanTime = DateTime.Now;
            barcodeItem.Barcode = barcode.psBarcode;

            // Alles, was mit dem UI zu tun hat, auf dem UIThread ausführen
            pInstance.RunOnUiThread(() =>
            {
                // The count is checked before the add, so this runs when the seventh item arrives.
                // It pins the list's layout height to its current measured pixel height, fixing
                // its size from then on.
                if (pInstance.items.Count == 6)
                {
                    int h = pInstance.listView1.Height;
                    var pa = pInstance.listView1.LayoutParameters;
                    pa.Height = h;
                    pInstance.listView1.LayoutParameters = pa;
                    pInstance.listView1.RequestLayout();
                }

                pInstance.listView1.SmoothScrollToPositionFromTop(0, 0);
                pInstance.adapter.Add(barcodeItem, pInstance.listView1);
                pInstance.adapter.NotifyDataSetChanged();
            });
        }

        /// <summary>
        /// Mirrors FormShown and InitForm: unhooks the drawer click handler, detaches the listener
        /// if one was attached, then hands reader and manager to the shared release routine.
        /// </summary>
        void FrmBarcodeScan_FormClosed(object sender, EventArgs e)
        {
            BurgerAdapter_Base.EditClick = null;

            if (barcodeReader != null)
            {
                if (barcodeListener != null)
                {
                    barcodeReader.RemoveBarcodeListener(barcodeListener);
                    barcodeListener = null;
                }
            }
            // Passed by ref so the helper can replace the static references held by this class.
            frmDolphinBarcode.ReleaseScanner(ref barcodeReader, ref manager);
        } 
        /// <summary>
        /// Routes drawer item clicks to ClickMenu only while this form is shown; FormClosed clears
        /// it again.
        /// </summary>
        void FrmBarcodeScan_FormShown(object sender, EventArgs e)
        {
            BurgerAdapter_Base.EditClick = ClickMenu;
        }


        void FillBurger()
        {
            // The first argument is the item id that ClickMenu later switches on; id 2 leads to
            // ExitApp.
            left_drawer.Add(new BurgerListViewItem(1, "burgermenue_bms_start", "LOGIN", true, "", ""));

            left_drawer.Add(new BurgerListViewItem(2, "burgermenue_bms_beenden", GetRes("AppExit"), false, "", ""));
        }

        public void BurgerMenuItemSelected(IMenuItem item)
        {
            PIListView left_drawer = GetControl<PIListView>("left_drawer");
            PIDrawerLayout mDrawerLayout = GetControl<PIDrawerLayout>("drawer_layout");

            // Only this one item id is forwarded to OptionSelected; every other menu item is
            // ignored.
            switch (item.ItemId)
            {
                case 16908332: OptionSelected(item);
                        break;
                default: 
                    break;
            }
        }
        /// <summary>
        /// Closes the drawer first if it is open, then acts on the item id: 2 asks to exit, 7 opens
        /// the messages form with its lifecycle handlers wired before Show; other ids only close
        /// the drawer.
        /// </summary>
        public void ClickMenu(int iValue)
        {
            PIDrawerLayout mDrawerLayout = GetControl<PIDrawerLayout>("drawer_layout");
            if (mDrawerLayout.IsBurgerOpen(left_drawer))
                mDrawerLayout.CloseBurger(left_drawer);

            switch (iValue)
            {
                case 2:
                    /* Beenden */
                    ExitApp();
                    return;
                case 7: 
                    /* Systemmeldungen */
                    Fennenix.Mobil.BaseLib.Logging.AddMessage(new Fennenix.Mobil.BaseLib.LogMessage(Fennenix.Mobil.BaseLib.Logging.LogLevel.INFO, "Starting messages"));
                    frmMessages vForm = (frmMessages)CreateForm(typeof(frmMessages));
                    vForm.FormPauseAction = vForm.FormOnPause;
                    vForm.FormResumeAction = vForm.FormOnResume;
                    vForm.BurgerItemSelected = vForm.BurgerMenuItemSelected;
                    vForm.BackAction = vForm.BackAction_Click;
                    vForm.Show(false);
                    break;
            }
        }

        /// <summary>
        /// Asks for confirmation. On Yes it finishes all activities and exits the process, and if
        /// finishing throws it logs the stack trace and still exits. Either answer closes the alert
        /// box.
        /// </summary>
        public void ExitApp()
        {
            StandardAlertBox(GetRes("Main_Exit"), GetRes("Main_ExitMsg"), PIAlertBox.EAlertBoxButtons.Yes | PIAlertBox.EAlertBoxButtons.No, PIAlertBox.EDialogIcons.Question,new Action<GUILayer.AlertBoxEventArgs>( (args) =>
            {
                if (args.peButton == PIAlertBox.EAlertBoxButtons.Yes)
                {
                    try
                    {
                        ELActivity.FinishAllActivities();
                        PIDevice.ExitApp();
                    }
                    catch (Exception ex)
                    {
                        Fennenix.Mobil.BaseLib.Logging.AddMessage(new Fennenix.Mobil.BaseLib.LogMessage(Fennenix.Mobil.BaseLib.Logging.LogLevel.EXCEPTION, "Exception:" + ex.StackTrace));
                        PIDevice.ExitApp();
                    }

                    PIAlertBox.Close();
                }
                else
                {
                    PIAlertBox.Close();
                }
            }), -1);
        }


        public override List<System.Threading.Thread> AllApplicationThreads()
        {
            // Returns the application-wide thread list, not a per-form one.
            return Application.allThreads;
        }

        public override int FormTag
        {
            get
            {
                return 11123;
            }
        }

        public override List<ThreadInterface.IWorkerThread> AllApplicationWorkerThreads()
        {
            return Application.allWorkerThreads;
        }

        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
        {
        }

        /// <summary>
        /// Invoked by AidcManager.Create once the manager is ready. The order matters: the reader
        /// must exist before StartClaiming adds the listener and claims it.
        /// </summary>
        private class CreateCallback : Java.Lang.Object, AidcManager.ICreatedCallback
        {
            public void OnCreated(AidcManager p0)
            {
                frmDolphinBarcodeScan.manager = p0;
                frmDolphinBarcodeScan.barcodeReader = frmDolphinBarcodeScan.manager.CreateBarcodeReader();
                frmDolphinBarcodeScan.StartClaiming();
            }
        }

        /// <summary>
        /// Adapts the reader's listener interface to a plain string callback. Failure events are
        /// accepted and dropped.
        /// </summary>
        private class BarcodeListener : Java.Lang.Object, Com.Honeywell.Aidc.BarcodeReader.IBarcodeListener
        {

            public Action<String> pBarcodeReadAction { get; set; }

            public BarcodeListener(Action<String> BarcodeReadAction)
            {
                pBarcodeReadAction = BarcodeReadAction;
            }

            public void OnBarcodeEvent(BarcodeReadEvent p0)
            {
                // Passes only the decoded data string on; other event details are not forwarded.
                pBarcodeReadAction(p0.BarcodeData);
            }

            public void OnFailureEvent(BarcodeFailureEvent p0)
            {
            }
        }
    }

   


}
