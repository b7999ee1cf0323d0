/*
 * Runs a camera barcode-scanning screen with a scrolling list of results, a side drawer menu, and
 * a manual-entry page behind a view flipper. InitForm wires the views and static state, and
 * FrmBarcodeScan_FormShown registers the form as the surface callback. The surface callbacks then
 * open the camera and attach a CameraBarcodeListener, which decodes preview frames. New codes go
 * into the static lists m_pxlBarcodes and m_lAlreadyScanned and onto the screen through
 * BarcodeUpdate. Those lists outlive the form instance, so a code scanned on an earlier visit is
 * still treated as already scanned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Hardware;
using System.Threading;
using GUILayer;
using BaseLib;
using Android.Util;
using Android.Media;
using Android.Provider;
using Android.Database;
using RalleVo;
using System.Timers;
using Fennenix.Mobil.BaseLib;

namespace CoreForms
{
    /// <summary>
    /// Scanner form that owns the camera for the lifetime of its preview surface and exposes static
    /// state that CameraBarcodeListener reads and writes directly.
    /// </summary>
    public class frmBarcodeScan : PIForm, Android.Views.ISurfaceHolderCallback, IBarcodeScanListener
    {
        /// <summary>
        /// Instance of this class
        /// </summary>
        public static frmBarcodeScan pInstance { get; set; }
        private Camera camera;
        private PIListView left_drawer;
        public static int m_iVolumeBeep;
        /// <summary>
        /// Handed to CameraBarcodeListener as its i4BarcodeTypes value when the surface is created.
        /// </summary>
        public static int m_iAllowedBarcodes;

        /// <summary>
        /// Must run before the form is shown: it sets pInstance, which the static BarcodeUpdate
        /// dereferences, and creates the lists the listener writes into.
        /// </summary>
        public override void InitForm()
        {
            pInstance = this;
            left_drawer = GetControl<PIListView>("left_drawer");
            left_drawer.SetAdapterType(typeof(BurgerAdapter));
            FormShown += FrmBarcodeScan_FormShown;
            FormClosed += FrmBarcodeScan_FormClosed;
            FillBurger();

            viewFlipper = ((Activity)GetMForm()).FindViewById<ViewFlipper>(PIResourceExternal.GetId("viewSwitcher"));
            txtBarcode = ((Activity)GetMForm()).FindViewById<EditText>(PIResourceExternal.GetId("txtBarcode"));
            btnKeyboard = ((Activity)GetMForm()).FindViewById<ImageButton>(PIResourceExternal.GetId("btnKeyboard"));
            btnOk = ((Activity)GetMForm()).FindViewById<ImageButton>(PIResourceExternal.GetId("btnOk"));
            btnKeyboard.Click += BtnKeyboard_Click;
            btnOk.Click += BtnOk_Click;
            listView1 = ((Activity)GetMForm()).FindViewById<ListView>(PIResourceExternal.GetId("listView1"));
            items = new List<BarcodeItem>();
            adapter = new BarcodeAdapter<BarcodeItem>(GetMForm(), items);
            listView1.Adapter = adapter;

            m_iVolumeBeep = 7;
            m_iAllowedBarcodes = 65535;
            // Taken from the most recently created activity's application context; playSound later
            // uses it to create the beep player.
            m_Context = ((Context)ELActivity.pLastCreatedForm).ApplicationContext;
            // Recreated here and again in FrmBarcodeScan_FormShown, so listeners registered
            // earlier are dropped each time.
            m_barcodeReadListenerList = new List<IBarcodeScanListener>();
            // Created only when null, so scanned codes survive closing and reopening the form.
            if (m_lAlreadyScanned == null)
            {
                m_lAlreadyScanned = new List<string>();
            }

            if (m_pxlBarcodes == null)
            {
                m_pxlBarcodes = new List<CBarcode>();
            }
        }

        /// <summary>
        /// True while the flipper shows the camera page, false while it shows the manual-entry
        /// page; both buttons branch on it.
        /// </summary>
        bool isShowingBarcodeScan = true;

        /// <summary>
        /// Called by BtnOk_Click on the camera page with the accumulated m_pxlBarcodes list;
        /// nothing happens if no handler is set.
        /// </summary>
        public Action<List<CBarcode>> BarcodeReadingFinish;
        /// <summary>
        /// On the camera page this finishes the session; on the manual page it accepts the typed
        /// code and returns to the camera page.
        /// </summary>
        private void BtnOk_Click(object sender, EventArgs e)
        {
            if (isShowingBarcodeScan)
            {
                if (BarcodeReadingFinish != null)
                    BarcodeReadingFinish(m_pxlBarcodes);
            }
            else
            {
                // The typed code goes only into the on-screen adapter, not into m_pxlBarcodes or
                // m_lAlreadyScanned.
                BarcodeItem bi = new BarcodeItem();
                bi.Barcode = txtBarcode.Text;
                bi.ptScanTime = DateTime.Now;
                var imm = (InputMethodManager)((Activity)GetMForm()).GetSystemService(Context.InputMethodService);
                if (imm.IsAcceptingText) // verify if the soft keyboard is open 
                {
                    imm.ToggleSoftInput(0, 0);
                }
                // Doubles the list height to undo the halving done when the keyboard page opened;
                // for example 300 px becomes 600 px.
                if (items.Count >= 6)
                {
                    int listViewHeigth = listView1.Height;
                    ViewGroup.LayoutParams layout = listView1.LayoutParameters;
                    layout.Height = listViewHeigth * 2;
                    listView1.LayoutParameters = layout;
                    listView1.RequestLayout();
                }
                isShowingBarcodeScan = true;
                viewFlipper.ShowPrevious();
                btnKeyboard.SetImageResource(PIResourceExternal.GetIdForResource("tastatur_weiss"));
                // Scrolls to the top before adding, so the new entry is visible there.
                listView1.SmoothScrollToPositionFromTop(0, 0);
                adapter.Add(bi, listView1);
                adapter.NotifyDataSetChanged();
            }
        }
        List<BarcodeItem> items;
        /// <summary>
        /// Toggles between the camera page and the manual-entry page and keeps the button icon,
        /// soft keyboard and list height in step with isShowingBarcodeScan.
        /// </summary>
        private void BtnKeyboard_Click(object sender, EventArgs e)
        {
            if (isShowingBarcodeScan)
            {
                viewFlipper.ShowNext();
                btnKeyboard.SetImageResource(PIResourceExternal.GetIdForResource("scannen_weiss"));
                isShowingBarcodeScan = false;
                // With six or more entries the list is halved to leave room for the keyboard. For
                // example, 600 px becomes 300 px, and the other branch or BtnOk_Click doubles it
                // back.
                if (items.Count >= 6)
                {
                    int listViewHeigth = listView1.Height;
                    ViewGroup.LayoutParams layout = listView1.LayoutParameters;
                    layout.Height = listViewHeigth / 2;
                    listView1.LayoutParameters = layout;
                    listView1.RequestLayout();
                }
                // Clears the previous entry and focuses the field so the implicitly shown keyboard
                // types into it.
                txtBarcode.Text = "";
                txtBarcode.RequestFocus();
                // Get the InputMethodManager from the current activity
                var inputMethodManager = (InputMethodManager)((Activity)GetMForm()).GetSystemService(Context.InputMethodService);

                if (inputMethodManager != null) 
                {   // Show the keypad 
                    inputMethodManager.ShowSoftInput((View)txtBarcode, ShowFlags.Implicit);
                }
            }
            else
            {
                var imm = (InputMethodManager)((Activity)GetMForm()).GetSystemService(Context.InputMethodService);
                // ToggleSoftInput flips the keyboard state, so it is called only when the keyboard
                // is taking input, to close it rather than open it.
                if (imm.IsAcceptingText) // verify if the soft keyboard is open 
                {
                    imm.ToggleSoftInput(0, 0);
                }
                if (items.Count >= 6)
                {
                    int listViewHeigth = listView1.Height;
                    ViewGroup.LayoutParams layout = listView1.LayoutParameters;
                    layout.Height = listViewHeigth * 2;
                    listView1.LayoutParameters = layout;
                    listView1.RequestLayout();
                }
                isShowingBarcodeScan = true;
                viewFlipper.ShowPrevious();
                btnKeyboard.SetImageResource(PIResourceExternal.GetIdForResource("tastatur_weiss"));
            }
        }

        ViewFlipper viewFlipper;
        EditText txtBarcode;
        BarcodeAdapter<BarcodeItem> adapter;
        ImageButton imageButton1;
        ImageButton btnOk;
        ImageButton btnKeyboard;
        ListView listView1;


        /// <summary>
        /// Every newly decoded code collected since the list was first created; it is passed whole
        /// to BarcodeReadingFinish.
        /// </summary>
        public static List<CBarcode> m_pxlBarcodes;
        private const string FOCUS_MODE_CONTINUOUS_PICTURE = "continuous-picture";
        private ISurfaceHolder mHolder;
        public static Context m_Context;
        private int m_width;
        private int m_height;
        private int[] m_rgbData;
        public static List<IBarcodeScanListener> m_barcodeReadListenerList;
        /// <summary>
        /// Decoded strings already accepted; CameraBarcodeListener checks it to avoid adding the
        /// same code twice.
        /// </summary>
        public static List<string> m_lAlreadyScanned;
        /// <summary>
        /// Passed to each new CameraBarcodeListener and cleared when the surface is destroyed.
        /// </summary>
        public static Garralia.Brc.Android.BarcodeReader barcodeReader;

        public static PIFrameLayout frameLayout;

        /// <summary>
        /// Reapplies the current parameters and restarts the preview after a size or format change;
        /// it needs the camera opened in SurfaceCreated.
        /// </summary>
        public void SurfaceChanged(ISurfaceHolder holder, Android.Graphics.Format format, int width, int height)
        {
            Camera.Parameters parameters = camera.GetParameters();
            camera.SetParameters(parameters);
            camera.StartPreview();
        }

        /// <summary>
        /// Opens the default camera, sets a portrait orientation and NV21 frames, then chooses the
        /// preview size, focus and flash before installing the frame listener.
        /// </summary>
        public void SurfaceCreated(ISurfaceHolder holder)
        {
            camera = Camera.Open();
            Camera.Parameters parameters = camera.GetParameters();
            camera.SetPreviewDisplay(holder);
            camera.SetDisplayOrientation(90);
            parameters.PreviewFormat = Android.Graphics.ImageFormatType.Nv21;

            // Walks the listed sizes in order and applies each one at least 800 wide, stopping at
            // the first narrower one. For example, "1920x1080,1280x720,640x480" ends at 1280x720.
            // If the first size is already narrower, the camera's default is kept.
            var photoSizes = parameters.Get("preview-size-values");
            if (photoSizes != null && photoSizes.Length > 0)
            {
                var sizes = photoSizes.Split(',');

                foreach (string size in sizes)
                {
                    var sizexy = size.Split('x');
                    if (sizexy.Length > 1)
                    {
                        var newSize = new Camera.Size(camera, int.Parse(sizexy[0]), int.Parse(sizexy[1]));
                        if (newSize .Width < 800)
                        { 
                            break; 
                        }
                        else
                        {
                            parameters.SetPreviewSize(newSize.Width, newSize.Height);
                        }
                    }
                }
            }


            // Read back after selection, so the buffer and the listener use the size that was
            // actually applied.
            m_width = parameters.PreviewSize.Width;
            m_height = parameters.PreviewSize.Height;

            // Continuous picture focus is used only when the camera reports support for it.
            if (parameters.SupportedFocusModes.Contains(FOCUS_MODE_CONTINUOUS_PICTURE))
            {
                parameters.FocusMode = FOCUS_MODE_CONTINUOUS_PICTURE;
            }

            parameters.FlashMode = "off";
            m_rgbData = new int[m_width * m_height];
            camera.SetParameters(parameters);

            // The listener receives the final width and height so it can decode each preview
            // buffer at that size.
            camera.SetPreviewCallback(new CameraBarcodeListener(this, barcodeReader, m_Context, m_width, m_height, m_iAllowedBarcodes, camera));
        }
        /// <summary>
        /// Removes the callback before stopping and releasing the camera, so no frame arrives for a
        /// released camera, and nulls the field so a later SurfaceCreated opens it again.
        /// </summary>
        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            if (camera != null)
            {
                camera.SetPreviewCallback(null);
                camera.StopPreview();
                camera.Release();
                camera = null;
            }
            if (barcodeReader != null)
            {
                barcodeReader = null;
            }
        }

        /// <summary>
        /// Static entry point the listener calls after accepting a new code; it depends on
        /// pInstance being set by InitForm.
        /// </summary>
        public static void BarcodeUpdate(CBarcode barcode)
        {
            BarcodeItem bi = new BarcodeItem();
            bi.Barcode = barcode.psBarcode;            
            // When the sixth entry arrives, the list height is pinned to its current measured
            // height, so later entries scroll instead of growing the view.
            if (pInstance.items.Count == 6)
            {
                int listViewHeigth = pInstance.listView1.Height;
                ViewGroup.LayoutParams layout = pInstance.listView1.LayoutParameters;
                layout.Height = listViewHeigth;
                pInstance.listView1.LayoutParameters = layout;
                pInstance.listView1.RequestLayout();
            }
            pInstance.listView1.SmoothScrollToPositionFromTop(0, 0);
            pInstance.adapter.Add(bi, pInstance.listView1);
            pInstance.adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Satisfies IBarcodeScanListener; this form takes no action when notified.
        /// </summary>
        public void barcodeRead(RalleVo.BarcodeReadEvent e, string barcode)
        {
        }

        /// <summary>
        /// Undoes the EditClick hookup made in FrmBarcodeScan_FormShown.
        /// </summary>
        private void FrmBarcodeScan_FormClosed(object sender, EventArgs e)
        {
            BurgerAdapter_Base.EditClick = null;
        }

        /// <summary>
        /// Routes drawer clicks to ClickMenu and subscribes to the preview surface; the camera
        /// opens only after this, in SurfaceCreated.
        /// </summary>
        private void FrmBarcodeScan_FormShown(object sender, EventArgs e)
        {
            BurgerAdapter_Base.EditClick = ClickMenu;
            PISurfaceView surface1 = GetControl<PISurfaceView>("surfaceView1");
            ISurfaceHolder holder = surface1.pHolder;
            holder.AddCallback(this);
            holder.SetType(SurfaceType.PushBuffers);
            m_barcodeReadListenerList = new List<IBarcodeScanListener>();

        }

        /// <summary>
        /// Adds only the Login and ExitApp entries to the drawer.
        /// </summary>
        private void FillBurger()
        {
            left_drawer.Add(new BurgerListViewItem((int)EActionTypes.Login, "burgermenue_bms_start", "LOGIN", true));
            left_drawer.Add(new BurgerListViewItem((int)EActionTypes.ExitApp, "burgermenue_bms_beenden", GetRes("AppExit"), false));
        }
        /// <summary>
        /// Forwards only the Home item to OptionSelected; other ids are ignored.
        /// </summary>
        public void BurgerMenuItemSelected (IMenuItem item)
        {
            PIListView left_drawer_ = GetControl<PIListView>("left_drawer");
            PIDrawerLayout dl = GetControl<PIDrawerLayout>("drawer_layout");
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OptionSelected(item);
            }
        }

        /// <summary>
        /// Closes the drawer first, then acts on the chosen entry. Login has no case here, so
        /// choosing it only closes the drawer.
        /// </summary>
        public void ClickMenu (int iValue)
        {
            PIDrawerLayout dl = GetControl<PIDrawerLayout>("drawer_layout");
            if (dl.IsBurgerOpen(left_drawer))
            {
                dl.CloseBurger(left_drawer);
            }
            switch (iValue)
            {
                case (int)EActionTypes.ExitApp:
                    {
                        ExitApp();
                    }
                    break;
                case (int)EActionTypes.Messages:
                    {
                        Fennenix.Mobil.BaseLib.Logging.AddMessage(new Fennenix.Mobil.BaseLib.LogMessage(Fennenix.Mobil.BaseLib.Logging.LogLevel.ALL, "Starting messages"));
                        // The messages form's pause, resume, drawer and back handlers are assigned
                        // before Show so they are in place once it is displayed.
                        frmMessages frmMessages = (frmMessages)CreateForm(typeof(frmMessages));
                        frmMessages.FormPauseAction = frmMessages.FormOnPause;
                        frmMessages.FormResumeAction = frmMessages.FormOnResume;
                        frmMessages.BurgerItemSelected = frmMessages.BurgerMenuItemSelected;
                        frmMessages.BackAction = frmMessages.BackAction_Click;
                        frmMessages.Show(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Asks for confirmation; Ok ends all activities and the process, and Cancel just closes
        /// the dialog.
        /// </summary>
        public void ExitApp()
        {
            StandardAlertBox(GetRes("Main_Exit"), GetRes("Main_ExitMsg"),
            PIAlertBox.EAlertBoxButtons.Ok | PIAlertBox.EAlertBoxButtons.Cancel,
            PIAlertBox.EDialogIcons.Warning,
            args =>
            {
                if (args.peButton == PIAlertBox.EAlertBoxButtons.Ok)
                {
                    // If finishing the activities throws, the stack trace is logged and the exit
                    // still goes ahead.
                    try
                    {
                        ELActivity.FinishAllActivities();
                        PIDevice.ExitApp();
                    }
                    catch (Exception _Exception)
                    {
                        // Error. 
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.EXCEPTION, "Exception:" + _Exception.StackTrace));
                        PIDevice.ExitApp();
                    }
                    PIAlertBox.Close();
                }
                else
                {
                    PIAlertBox.Close();
                }
            }, -1);
        }
        /// <summary>
        /// Supplies the application-wide thread lists held by CoreForms.Application to the base
        /// form.
        /// </summary>
        public override List<Thread> AllApplicationThreads()
        {
            return CoreForms.Application.allThreads;
        }
        public override int FormTag
        {
            get { return 11123; }
        }
        public override List<ThreadInterface.IWorkerThread> AllApplicationWorkerThreads()
        {
            return CoreForms.Application.allWorkerThreads;
        }

        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
        {

        }

        internal enum EActionTypes
        {
            Login,
            ExitApp,
            Messages,
        }
    }

    /// <summary>
    /// Preview callback that decodes camera frames, throttles and deduplicates the results, and
    /// hands each new code to frmBarcodeScan through its static members.
    /// </summary>
    public class CameraBarcodeListener : Java.Lang.Object, Android.Hardware.Camera.IPreviewCallback
    {
        /// <summary>
        /// Uptime of the last accepted new code; frames arriving within 200 ms of it are skipped.
        /// </summary>
        private long m_lastScan = 0;
        /// <summary>
        /// Set while a frame is being decoded, so overlapping frames are dropped rather than
        /// queued.
        /// </summary>
        private bool m_bInPreview = false;
        private Garralia.Brc.Android.BarcodeReader m_BarcodeReader = null;
        private int i4Width, i4Height;
        private int i4BarcodeTypes;
        private Context m_Context;
        private GUILayer.PIForm pForm;
        private bool pbOrderCheck = false;
        private System.Timers.Timer myTimer;
        private Android.Hardware.Camera cam;
        private CBarcode dmgBarcode;
        /// <summary>
        /// Together with m_sLastBarcode, suppresses the same string seen again within 5000 ms.
        /// </summary>
        private long mLastBarcodeGetTime = 0;
        private String m_sLastBarcode;

        public event PreviewBarcodeFrameHandler PreviewFrame;

        /// <summary>
        /// Stores the reader passed in, but OnPreviewFrame replaces it with a new reader on each
        /// frame it decodes.
        /// </summary>
        public CameraBarcodeListener(GUILayer.PIForm form, Garralia.Brc.Android.BarcodeReader barcodeReader, Context context, int width, int height, int barcodeTypes, Camera sCam = null)
        {
            m_BarcodeReader = barcodeReader;
            m_Context = context;
            this.i4Width = width;
            this.i4Height = height;
            i4BarcodeTypes = barcodeTypes;
            pForm = form;
            cam = sCam;
        }

        public string GetRes(string res)
        {
            PIResourceStrings diResources = new PIResourceStrings();
            return diResources.GetStringResource(res);
        }

        /// <summary>
        /// Opens a camera if none is given, reapplies its parameters, clears the busy flag and
        /// restarts the preview; any exception is swallowed.
        /// </summary>
        public void StartCameraAgain(Camera camera)
        {
            try
            {
                if (camera == null)
                camera = Android.Hardware.Camera.Open();

                Android.Hardware.Camera.Parameters parameters = camera.GetParameters();

                camera.SetParameters(parameters);
                m_bInPreview = false;
                camera.StartPreview();
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Decodes at most one usable result per frame. Skipped frames are those arriving during a
        /// decode or within 200 ms of the last new code.
        /// </summary>
        public void OnPreviewFrame(byte[] data, Android.Hardware.Camera camera)
        {
            try
            {
                if (m_bInPreview)
                {
                    return;
                }
                if (Android.OS.SystemClock.UptimeMillis() - m_lastScan < 200)
                {
                    // skip this frame 
                    return;
                }
                m_bInPreview = true;
                // A new reader is built and configured for every decoded frame.
                m_BarcodeReader = new Garralia.Brc.Android.BarcodeReader(null, "YOUR-GARRALIA-LICENSE-KEY");
                m_BarcodeReader.SetReadInputTypes(65535 + Garralia.Brc.Android.BarcodeReader.SdtbarcodeQrcode);
                m_BarcodeReader.ReadRGBBuffer(data, i4Width, i4Height, 8);
                // The loop ends at the first result that is not skipped by the repeat check,
                // whether or not it was new.
                for (int i = 0; i < m_BarcodeReader.ResultsCount; i++)
                {
                    String sBarCode = m_BarcodeReader.GetResultAt(i).Value;
                    // A result containing "!" ends the frame's processing without being recorded.
                    if (sBarCode.Contains("!"))
                    {
                        System.Console.WriteLine("Barcode found : " + sBarCode);
                        break;
                    }
                    // A value containing "=4" loses its first two characters wherever the "=4"
                    // occurs; otherwise a leading "[FNC1]" marker (six characters) is removed.
                    if (sBarCode.Contains("=4"))
                    {
                        sBarCode = sBarCode.Substring(2);
                    }

                    else if (sBarCode.StartsWith("[FNC1]"))
                    {
                        sBarCode = sBarCode.Substring(6);
                    }
                    // Every asterisk is stripped, so "*123*" becomes "123".
                    if (sBarCode.Contains("*"))
                    {
                        String pattern = @"(\*)";
                        string input = sBarCode;
                        string replacement = "";
                        System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex(pattern);
                        string result = rgx.Replace(input, replacement);
                        sBarCode = result;
                    }
                    // The same string within 5 seconds of the last one moves on to the next result
                    // instead of repeating the time and string update.
                    if (SystemClock.UptimeMillis() - mLastBarcodeGetTime < 5000 && !String.IsNullOrEmpty(m_sLastBarcode) && m_sLastBarcode == sBarCode) {
                        continue;
                    }
                    
                    mLastBarcodeGetTime = SystemClock.UptimeMillis();
                    m_sLastBarcode = sBarCode;

                    // A new code is beeped, stored in m_pxlBarcodes, vibrated, stamped for
                    // throttling, sent to the listeners, shown in the list and then marked as
                    // scanned. Marking it last means it is checked only against earlier codes.
                    if (!frmBarcodeScan.m_lAlreadyScanned.Contains(sBarCode))
                    {
                        if (sBarCode.Contains("=01"))
                        {
                            System.Console.WriteLine("Barcode error=" + sBarCode);
                        }
                        playSound(m_Context);
                        CBarcode cBarcode = new CBarcode();
                        cBarcode.psBarcode = sBarCode;
                        cBarcode.pbFound = true;
                        frmBarcodeScan.m_pxlBarcodes.Add(cBarcode);
                        PIDevice.Vibrate();
                        m_lastScan = SystemClock.UptimeMillis();
                        frmBarcodeScan.m_barcodeReadListenerList.ForEach(of => of.barcodeRead(null, sBarCode));
                        frmBarcodeScan.BarcodeUpdate(cBarcode);
                        frmBarcodeScan.m_lAlreadyScanned.Add(sBarCode);
                    }
                    else
                    {
                        // A known code blocks this callback for 500 ms, and m_lastScan is not
                        // updated.
                        System.Threading.Thread.Sleep(500);
                    }

                    System.Console.WriteLine("Barcode found : " + sBarCode);
                    break;
                }

                // Cleared here and in the catch, so one failed frame does not stop later frames
                // from being decoded.
                m_bInPreview = false;
            }
            catch (Exception _Exception)
            {
                
                Logging.AddMessage(new LogMessage(Logging.LogLevel.EXCEPTION, "Exception barcode scan:" + _Exception.StackTrace));
                m_bInPreview = false;
            }
        }

        /// <summary>
        /// Plays the raw "beep7" sound at frmBarcode.m_iVolumeBeep tenths of full volume, so 7
        /// gives 0.7 on both channels. Each player releases itself when playback completes.
        /// </summary>
        public void playSound(Android.Content.Context context)
        {
            MediaPlayer mp = MediaPlayer.Create(context, PIResourceRaw.GetIdForResource("beep7"));
            mp.SetVolume(frmBarcode.m_iVolumeBeep * 0.1f, frmBarcode.m_iVolumeBeep * 0.1f);
            mp.Completion += (sender, e) => { mp.Release(); };
            mp.Start();

        }
    }
    /// <summary>
    /// Holds a preview frame's bytes and the camera that produced it, for handlers of
    /// PreviewBarcodeFrameHandler.
    /// </summary>
    public class PreviewBarcodeFrameEventArgs : EventArgs
    {
        private readonly byte[] _data;
        private readonly Android.Hardware.Camera _camera;

        public byte[] Data { get { return _data; } }
        public Android.Hardware.Camera Camera { get { return _camera; } }

        public PreviewBarcodeFrameEventArgs(byte[] data, Android.Hardware.Camera camera)
        {
            _data = data;
            _camera = camera;
        }

    }


}
