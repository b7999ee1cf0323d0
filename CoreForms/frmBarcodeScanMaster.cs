/*
 * Runs continuous ZXing camera scanning behind a custom overlay and checks each decoded package
 * barcode against the package units of the current tour stop. InitForm inflates the overlay, wires
 * its buttons and hands ResultAction, FinishAction and FormShownAction to the scanner. A new code
 * goes through CheckBarcodeScan, which records matches in m_pxlBarcodes and updates the labels.
 * HandleScanResult then adds a row to the list. The static helpers reach the form through
 * pInstance, so InitForm must run first, and pTourStop must already be set because the counter
 * reads its package units. The keyboard button switches to manual entry, and btnOk either reports
 * the collected barcodes through BarcodeReadingFinish or checks the typed code.
 */
using Android.App;
using Android.Content;
using Android.Hardware;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Widget;
using DatabaseLib;
using GUILayer;
using Java.IO;
using Java.Util;
using RalleVo;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Views;
using Android.Views.InputMethods;
using ZXing;
using ZXing.Mobile;
using static Android.Provider.MediaStore;
using static Android.Resource;
using Exception = System.Exception;
using Path = System.IO.Path;
using Timer = System.Timers.Timer;
using Uri = Android.Net.Uri;

namespace CoreForms
{
  public class frmBarcodeScanMaster : PIForm
  {
    /// <summary>
    /// Created in InitForm with a one second interval and disposed in CloseScanView.
    /// </summary>
    public System.Timers.Timer t1 = null;
    private Android.Hardware.Camera camera;
    private ZXing.Mobile.MobileBarcodeScanner scanner;
    /// <summary>
    /// True while the flipper shows the camera panel and false in manual entry mode; it decides
    /// what btnOk does and whether the list height is halved or doubled.
    /// </summary>
    private bool isShowingBarcodeScan = true;
    public Android.Views.View zxingOverlay;
    private ListView left_drawer;
    public static int m_iVolumeBeep;
    public static int m_iAllowedBarcodes;

    /// <summary>
    /// Set by InitForm to the most recently initialised form; CheckBarcodeScan, BarcodeUpdate and
    /// the scan callbacks reach labels, lists and the adapter through it.
    /// </summary>
    public static frmBarcodeScanMaster pInstance { get; set; }
    /// <summary>
    /// Toggled by the damaged/ok buttons and copied into each new CBarcode and list row when it is
    /// created, so a change only affects later scans.
    /// </summary>
    public bool isDamaged { get; set; } = false;
    /// <summary>
    /// Copied into pbHasPhoto of every barcode and row created afterwards.
    /// </summary>
    public bool showCamera { get; set; } = false;
    /// <summary>
    /// Must be set before InitForm, because InitForm counts its package units for the "scanned /
    /// total" text.
    /// </summary>
    public CTourStop pTourStop { get; set; } = null;

    private ImageButton imageButton1;
    private ImageButton btnOk;
    private ImageButton btnKeyboard;
    private ImageButton btnPackageDmg;
    private ImageButton btnPackageOk;
    private ImageButton btnGoBack;
    private ListView listView1;

    private ViewFlipper viewFlipper;

    private List<BarcodeItem> items;
    private EditText txtBarcode;

    public Android.App.Activity pZxingActivity { get; set; } = null;

    private BarcodeMasterAdapter<BarcodeItem> adapter;

    /// <summary>
    /// Accepted barcodes in scan order; entries are added only inside the UI-thread action posted
    /// by CheckBarcodeScan, and the whole list is passed to BarcodeReadingFinish.
    /// </summary>
    public List<CBarcode> m_pxlBarcodes = null;
    private frmPackageScanItem packageScan;
    private const string FOCUS_MODE_CONTINUOUS_PICTURE = "continuous-picture";

    private ISurfaceHolder mHolder { get; set; }

    public static Context m_Context;
    private int m_width;
    private int m_height;
    private int[] m_rgbData;
    public static List<IBarcodeScanListener> m_barcodeReadListenerList;
    /// <summary>
    /// Static list of barcode texts already accepted, so a second decode of the same text is
    /// reported as a duplicate instead of being processed; cleared in InitForm and by
    /// CloseScanView(clear).
    /// </summary>
    public static List<string> m_lAlreadyScanned;
    public static Garralia.Brc.Android.BarcodeReader barcodeReader = null;
    public static PIFrameLayout frameLayout = null;
    /// <summary>
    /// Receives m_pxlBarcodes when btnOk is pressed in camera mode, or from FinishAction when the
    /// scanner finishes and pbEnd is false.
    /// </summary>
    public Action<List<CBarcode>> BarcodeReadingFinish;
    public TextView lblBarcodeScanInfo1;
    public TextView lblBarcodeScanInfo2;
    public TextView lblBarcodeScanInfo3;
    public TextView ordersScanText;
    /// <summary>
    /// Set by CloseScanView; when true, FinishAction does not invoke BarcodeReadingFinish.
    /// </summary>
    private bool pbEnd = false;

    private string pItemColor;
    private string pTextColor;
    private string pButtonColor;

    public override void InitForm()
    {
      // For these three customer settings the organisational unit's app colors are used when
      // defined, otherwise its plain colors; pButtonColor must hold a string that Color.ParseColor
      // accepts, or the SetBackgroundColor calls below throw.
      if ( Application.peCustomerSetting == Application.ECustomerSetting.QUAVEVIO ||
           Application.peCustomerSetting == Application.ECustomerSetting.TEST2 ||
           Application.peCustomerSetting == Application.ECustomerSetting.JALVARO )
      {
        CAppColor appColor = CDriver.GetCurrentDriver().pOU.GetAppColor;
        if ( appColor != null )
        {
          pItemColor = appColor.psPopupBackgroundColor;
          pTextColor = appColor.psButtonTextColor;
          pButtonColor = appColor.psButtonColor;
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

      // Assigned before the counter text at the end of this method, which reads pInstance.
      pInstance = this;

      // Initialises the scanner library with the application before any MobileBarcodeScanner is
      // used.
      MobileBarcodeScanner.Initialize( GetMForm().Application );

      t1 = new Timer(1000);
      t1.Elapsed += OnTimeEvent;
      t1.Enabled = true;

      scanner = new MobileBarcodeScanner();
      scanner.UseCustomOverlay = true;

      FormClosed += FrmBarcodeScanMaster_FormClosed;

      // The overlay is inflated once; every control below is looked up inside it, and it becomes
      // the scanner's CustomOverlay.
      zxingOverlay = LayoutInflater.FromContext( GetMForm() ).Inflate( PIResourceExternal.GetLayoutResource( "frmbarcodescanmaster" ), null );

      this.FormShown += frmBarcodeScan_FormShown;
      this.FormClosed += frmBarcodeScan_FormClosed;
      btnGoBack = zxingOverlay.FindViewById<ImageButton>( PIResourceExternal.GetId( "btnGoBack" ) );

      btnGoBack.SetBackgroundColor( Android.Graphics.Color.ParseColor( pButtonColor ) );

      btnGoBack.Click += btnGoBack_Click;
      ordersScanText = zxingOverlay.FindViewById<TextView>( PIResourceExternal.GetId( "ordersScanText" ) );
      lblBarcodeScanInfo1 = zxingOverlay.FindViewById<TextView>( PIResourceExternal.GetId( "lblBarcodeScanInfo1" ) );
      lblBarcodeScanInfo2 = zxingOverlay.FindViewById<TextView>( PIResourceExternal.GetId( "lblBarcodeScanInfo2" ) );
      lblBarcodeScanInfo3 = zxingOverlay.FindViewById<TextView>( PIResourceExternal.GetId( "lblBarcodeScanInfo3" ) );
      viewFlipper = zxingOverlay.FindViewById<ViewFlipper>( PIResourceExternal.GetId( "viewSwitcher" ) );
      txtBarcode = zxingOverlay.FindViewById<EditText>( PIResourceExternal.GetId( "txtBarcode" ) );

      btnPackageDmg = zxingOverlay.FindViewById<ImageButton>( PIResourceExternal.GetId( "btnPackageDmg" ) );
      btnPackageDmg.Click += btnPackageDmg_Click;

      btnPackageOk = zxingOverlay.FindViewById<ImageButton>( PIResourceExternal.GetId( "btnPackageOk" ) );
      btnPackageOk.SetBackgroundColor( Android.Graphics.Color.ParseColor( pButtonColor ) );
      btnPackageOk.Click += btnPackageOk_Click;

      btnKeyboard = zxingOverlay.FindViewById<ImageButton>( PIResourceExternal.GetId( "btnKeyboard" ) );
      btnKeyboard.SetBackgroundColor( Android.Graphics.Color.ParseColor( pButtonColor ) );

      btnOk = zxingOverlay.FindViewById<ImageButton>( PIResourceExternal.GetId( "btnOk" ) );
      btnOk.SetBackgroundColor( Android.Graphics.Color.ParseColor( pButtonColor ) );

      btnKeyboard.Click += btnKeyboard_Click;
      btnOk.Click += btnOk_Click;

      // Stays disabled until CheckBarcodeScan accepts a code or the keyboard mode is opened.
      btnOk.Enabled = false;

      listView1 = zxingOverlay.FindViewById<ListView>( PIResourceExternal.GetId( "listView1" ) );
      items = new List<BarcodeItem>();
      // The adapter wraps items; BarcodeUpdate adds new rows through adapter.Add.
      adapter = new BarcodeMasterAdapter<BarcodeItem>( GetMForm(), items );
      listView1.Adapter = adapter;

      scanner = new ZXing.Mobile.MobileBarcodeScanner();
      scanner.UseCustomOverlay = true;
      scanner.CustomOverlay = zxingOverlay;
      // AutoRotate is off, and the 2000 ms delay between continuous scans limits repeated decodes
      // of a code still in view; repeats after that are caught by m_lAlreadyScanned.
      var options = new MobileBarcodeScanningOptions();
      options.AutoRotate = false;
      options.DelayBetweenContinuousScans = 2000;
      // Scanning starts here with ResultAction for each decoded result, FinishAction for the end
      // of scanning and FormShownAction for capturing the scan activity.
      scanner.ScanContinuously( options, ResultAction, FinishAction, FormShownAction );
      m_Context = ELActivity.pLastCreatedForm.ApplicationContext;

      // Recreated on every InitForm, so listeners added to an earlier form's list are dropped.
      m_barcodeReadListenerList = new List<IBarcodeScanListener>();
      if ( m_lAlreadyScanned == null )
      {
        m_lAlreadyScanned = new List<string>();
      }
      if ( m_pxlBarcodes == null )
      {
        m_pxlBarcodes = new List<CBarcode>();
      }
      // Both static lists are emptied so a new session starts at zero; with five units at the stop
      // the counter then reads "0 / 5".
      m_lAlreadyScanned.Clear();
      m_pxlBarcodes.Clear();
      ordersScanText.Text = string.Format( "{0} / {1}", m_pxlBarcodes.Count, pInstance.pTourStopPackageUnits().Count );
    }
    private void OnTimeEvent( object source, System.Timers.ElapsedEventArgs e )
    {

    }

    private void FrmBarcodeScanMaster_FormClosed( object sender, EventArgs e )
    {

    }

    private void btnGoBack_Click( object sender, EventArgs e )
    {
      CloseScanView( true );
    }

    /// <summary>
    /// clear empties both lists, so the back button discards everything collected; end sets pbEnd
    /// so FinishAction will not report. With clear true and end false, a FinishAction call after
    /// this hands the callback an empty list.
    /// </summary>
    public void CloseScanView( bool clear = false, bool end = false )
    {
      pbEnd = end;
      if ( clear )
      {
        if ( m_pxlBarcodes != null )
          m_pxlBarcodes.Clear();
        if ( m_lAlreadyScanned != null )
          m_lAlreadyScanned.Clear();
      }
      // The scan form is finished and scanning cancelled before the timer is released.
      scanner.FinishForm();
      scanner.Cancel();

      if ( t1 != null )
      {
        t1.Dispose();
      }
    }
    /// <summary>
    /// Keeps the scanner's activity in pZxingActivity once the scan form is shown.
    /// </summary>
    private void FormShownAction()
    {
      Activity activity = ( Activity ) scanner.GetActivityForm();
      pZxingActivity = activity;

    }
    private void FinishAction()
    {
      if ( !pbEnd && BarcodeReadingFinish != null )
        BarcodeReadingFinish( m_pxlBarcodes );
    }

    /// <summary>
    /// A code already in m_lAlreadyScanned only produces a red "already scanned" message and the
    /// horn. A new code is wrapped in a CBarcode carrying the current damage and photo flags. Its
    /// text is recorded only when CheckBarcodeScan accepts it, so a rejected code can be scanned
    /// again and is checked again.
    /// </summary>
    private void ResultAction( ZXing.Result obj )
    {
      if ( !m_lAlreadyScanned.Contains( obj.Text ) )
      {
        CBarcode barcode = new CBarcode();
        barcode.pbHasPhoto = pInstance.showCamera;
        barcode.pbIsDamaged = pInstance.isDamaged;
        barcode.psBarcode = obj.Text;
        barcode.pbFound = true;
        if ( CheckBarcodeScan( barcode ) )
        {
          // Vibrate, post the list row, then remember the text; the row and the m_pxlBarcodes
          // entry are both added on the UI thread after this method returns.
          PIDevice.Vibrate();
          HandleScanResult( barcode );
          m_lAlreadyScanned.Add( obj.Text );
        }
      }
      else
      {
        // Label changes and sound go through RunOnUiThread because the view updates must run on
        // the UI thread.
        pInstance.RunOnUiThread( () =>
        {
          pInstance.lblBarcodeScanInfo1.SetTextColor( Android.Graphics.Color.ParseColor( "#990000" ) );
          pInstance.lblBarcodeScanInfo1.Text = obj.Text;
          pInstance.lblBarcodeScanInfo2.Text = pInstance.GetRes( "PackageScanAllreadyScanned" );
          pInstance.lblBarcodeScanInfo2.SetTextColor( Android.Graphics.Color.ParseColor( "#990000" ) );
          pInstance.playSound( pInstance.GetMForm() );
        } );
      }
    }

    /// <summary>
    /// Creates a new MediaPlayer for the "horn" raw resource on each call and releases it in its
    /// Completion handler once playback ends.
    /// </summary>
    public void playSound( Context context )
    {
      var player = Android.Media.MediaPlayer.Create( context, PIResourceRaw.GetIdForResource( "horn" ) );
      player.SetVolume( 10f, 10f );
      player.Completion += ( sender, e ) => { player.Release(); };
      player.Start();
    }

    private void HandleScanResult( CBarcode barcode )
    {
      RunOnUiThread( () =>
      {
        BarcodeUpdate( barcode );
      } );
    }
    /// <summary>
    /// Builds a new flat list of the package units of every order in the tour stop's selected
    /// shipments on each call; two orders with 3 and 2 units give 5 entries.
    /// </summary>
    public List<DatabaseLib.CPackageUnit> pTourStopPackageUnits()
    {
      List<CPackageUnit> pxlPackageUnits = new List<CPackageUnit>();

      foreach ( COrder order in pTourStop.pxlSelectedShipmentsWithOutStatus )
      {
        foreach ( CPackageUnit pu in order.pxlPackageUnits )
        {
          pxlPackageUnits.Add( pu );
        }
      }
      return pxlPackageUnits;
    }

    /// <summary>
    /// Collects the package units of the unloading shipments of every stop in the tour stop's
    /// transport order, for telling "belongs to another stop" apart from "unknown".
    /// </summary>
    public List<DatabaseLib.CPackageUnit> pTransportOrderPackageUnits()
    {
      List<CPackageUnit> pxlPackageUnits = new List<CPackageUnit>();

      foreach ( CTourStop ts in pTourStop.pTransportOrder.pxlTourStops )
      {
        foreach ( COrder order in ts.pxlUnloadingShipments )
        {
          foreach ( CPackageUnit pu in order.pxlPackageUnits )
          {
            pxlPackageUnits.Add( pu );
          }
        }
      }
      return pxlPackageUnits;
    }

    /// <summary>
    /// Barcode texts are compared with == (exact, case-sensitive). A match at this stop shows
    /// green, records the barcode and returns true. A match elsewhere in the transport order shows
    /// the other stop's server id in red and returns false. A failure resolving that stop, or no
    /// match at all, shows "not found in transport order". If the resolved stop is null, no message
    /// is shown and false is still returned.
    /// </summary>
    public static bool CheckBarcodeScan( CBarcode barcode )
    {

      List<DatabaseLib.CPackageUnit> EingeladeneUnits = pInstance.pTourStopPackageUnits();

      if ( EingeladeneUnits.Any( p => p.psBarcode == barcode.psBarcode ) )
      {
        // If several units share the barcode, the first one supplies the content description.
        CPackageUnit pUnit = EingeladeneUnits.Where( p => p.psBarcode == barcode.psBarcode ).FirstOrDefault();
        pInstance.RunOnUiThread( () =>
        {
          pInstance.lblBarcodeScanInfo1.SetTextColor( Android.Graphics.Color.ParseColor( "#00a600" ) );
          pInstance.lblBarcodeScanInfo2.SetTextColor( Android.Graphics.Color.ParseColor( "#00a600" ) );
          pInstance.lblBarcodeScanInfo1.Text = barcode.psBarcode;
          pInstance.lblBarcodeScanInfo2.Text = pInstance.GetRes( "PackageScanFound" );
          pInstance.lblBarcodeScanInfo3.Text = pUnit.pPosition != null ? pUnit.pPosition.psContentDesc : "";
          // The barcode is added inside the posted UI action, and the counter recomputes the
          // stop's unit count, e.g. "3 / 5".
          pInstance.m_pxlBarcodes.Add( barcode );

          pInstance.ordersScanText.Text = string.Format( "{0} / {1}", pInstance.m_pxlBarcodes.Count, pInstance.pTourStopPackageUnits().Count );

          if ( pInstance.m_pxlBarcodes.Count >= 1 )
          {
            pInstance.btnOk.Enabled = true;
          }
          else
          {
            pInstance.btnOk.Enabled = false;
          }
        } );
        return true;
      }

      List<DatabaseLib.CPackageUnit> TransportOrderUnits = pInstance.pTransportOrderPackageUnits();
      if ( TransportOrderUnits.Any( p => p.psBarcode == barcode.psBarcode ) )
      {
        CTourStop otherTourStop = null;
        try
        {
          CPackageUnit item = TransportOrderUnits.Where( t => t.psBarcode == barcode.psBarcode ).FirstOrDefault();
          // Any exception while following the unit's position, order and tour stop is treated as
          // "not found in transport order".
          otherTourStop = item.pPosition.pOrder.pTourStop;
        }
        catch ( Exception ex )
        {
          pInstance.RunOnUiThread( () =>
          {
            pInstance.lblBarcodeScanInfo1.SetTextColor( Android.Graphics.Color.ParseColor( "#990000" ) );
            pInstance.lblBarcodeScanInfo1.Text = barcode.psBarcode;
            pInstance.lblBarcodeScanInfo2.Text = pInstance.GetRes( "PackageScanNotFoundInTransportOrder" );
            pInstance.lblBarcodeScanInfo2.SetTextColor( Android.Graphics.Color.ParseColor( "#990000" ) );
            pInstance.playSound( pInstance.GetMForm() );
          } );
          return false;
        }

        if ( otherTourStop != null )
        {
          pInstance.RunOnUiThread( () =>
          {
            pInstance.lblBarcodeScanInfo1.SetTextColor( Android.Graphics.Color.ParseColor( "#990000" ) );
            pInstance.lblBarcodeScanInfo2.SetTextColor( Android.Graphics.Color.ParseColor( "#990000" ) );
            pInstance.lblBarcodeScanInfo1.Text = barcode.psBarcode;
            pInstance.lblBarcodeScanInfo2.Text = string.Format( pInstance.GetRes( "PackageScanNotFoundInTourStop" ), otherTourStop.pi4ServerOId );
            pInstance.playSound( pInstance.GetMForm() );
          } );
        }

        return false;
      }

      pInstance.RunOnUiThread( () =>
      {
        pInstance.lblBarcodeScanInfo1.SetTextColor( Android.Graphics.Color.ParseColor( "#990000" ) );
        pInstance.lblBarcodeScanInfo2.SetTextColor( Android.Graphics.Color.ParseColor( "#990000" ) );
        pInstance.lblBarcodeScanInfo1.Text = barcode.psBarcode;
        pInstance.lblBarcodeScanInfo2.Text = pInstance.GetRes( "PackageScanNotFoundInTransportOrder" );
        pInstance.playSound( pInstance.GetMForm() );
      } );

      return false;

    }

    /// <summary>
    /// Marks later scans as damaged: the damaged button gets the button color and the ok button
    /// turns grey (#707070).
    /// </summary>
    private void btnPackageDmg_Click( object sender, EventArgs e )
    {
      btnPackageDmg.SetBackgroundColor( Android.Graphics.Color.ParseColor( pButtonColor ) );
      btnPackageOk.SetBackgroundColor( Android.Graphics.Color.ParseColor( "#707070" ) );
      isDamaged = true;
    }

    /// <summary>
    /// Mirror of btnPackageDmg_Click: later scans are marked undamaged.
    /// </summary>
    private void btnPackageOk_Click( object sender, EventArgs e )
    {
      btnPackageDmg.SetBackgroundColor( Android.Graphics.Color.ParseColor( "#707070" ) );
      btnPackageOk.SetBackgroundColor( Android.Graphics.Color.ParseColor( pButtonColor ) );
      isDamaged = false;
    }

    /// <summary>
    /// In camera mode this reports the collected list. In manual mode it checks the typed text the
    /// same way ResultAction checks a decode. A duplicate or rejected text keeps the keyboard panel
    /// open with the text in place.
    /// </summary>
    private void btnOk_Click( object sender, EventArgs e )
    {

      if ( isShowingBarcodeScan )
      {
        if ( BarcodeReadingFinish != null )
          BarcodeReadingFinish( m_pxlBarcodes );
      }
      else
      {
        CBarcode barcode = new CBarcode();
        barcode.pbHasPhoto = pInstance.showCamera;
        barcode.pbIsDamaged = pInstance.isDamaged;
        barcode.psBarcode = txtBarcode.Text;
        barcode.pbFound = true;
        if ( !m_lAlreadyScanned.Contains( txtBarcode.Text ) && CheckBarcodeScan( barcode ) )
        {
          PIDevice.Vibrate();
          HandleScanResult( barcode );
          m_lAlreadyScanned.Add( txtBarcode.Text );
          // The soft keyboard is toggled closed only if it is currently accepting text.
          InputMethodManager imm = ( InputMethodManager ) GetMForm().GetSystemService( Context.InputMethodService );
          if ( imm.IsAcceptingText )
          {
            imm.ToggleSoftInput( ShowFlags.None, HideSoftInputFlags.None );
          }
          // Undoes the halving done by btnKeyboard_Click for lists of six or more rows; a list
          // halved from 400 to 200 pixels goes back to 400.
          if ( items.Count >= 6 )
          {
            int currentHeight = listView1.Height;
            ViewGroup.LayoutParams lp = listView1.LayoutParameters;
            lp.Height = currentHeight * 2;
            listView1.LayoutParameters = lp;
            listView1.RequestLayout();
          }
          isShowingBarcodeScan = true;
          viewFlipper.ShowPrevious();
          btnKeyboard.SetImageResource( PIResourceExternal.GetIdForResource( "tastatur_weiss" ) );
        }
      }
    }

    /// <summary>
    /// Switching to manual mode flips to the entry panel, swaps the icon, clears and focuses the
    /// text field and asks for the soft keyboard. Switching back hides the keyboard, flips to the
    /// camera panel and restores the list height. Lists with six or more rows are halved and
    /// doubled so they fit beside the keyboard.
    /// </summary>
    private void btnKeyboard_Click( object sender, EventArgs e )
    {
      if ( isShowingBarcodeScan )
      {
        viewFlipper.ShowNext();
        btnKeyboard.SetImageResource( PIResourceExternal.GetIdForResource( "scannen_weiss" ) );
        isShowingBarcodeScan = false;
        if ( items.Count >= 6 )
        {
          int currentHeight = listView1.Height;
          ViewGroup.LayoutParams lp = listView1.LayoutParameters;
          lp.Height = currentHeight / 2;
          listView1.LayoutParameters = lp;
          listView1.RequestLayout();
        }

        // Enabled in manual mode even with nothing scanned, so a typed code can be submitted.
        btnOk.Enabled = true;

        txtBarcode.Text = "";
        txtBarcode.RequestFocus();

        InputMethodManager imm = ( InputMethodManager ) GetMForm().GetSystemService( Context.InputMethodService );
        if ( imm != null )
        {
          imm.ShowSoftInput( txtBarcode, ShowFlags.Implicit );
        }
      }
      else
      {
        InputMethodManager imm = ( InputMethodManager ) GetMForm().GetSystemService( Context.InputMethodService );
        if ( imm.IsAcceptingText )
        {
          imm.ToggleSoftInput( ShowFlags.None, HideSoftInputFlags.None );
        }
        if ( items.Count >= 6 )
        {
          int currentHeight = listView1.Height;
          ViewGroup.LayoutParams lp = listView1.LayoutParameters;
          lp.Height = currentHeight * 2;
          listView1.LayoutParameters = lp;
          listView1.RequestLayout();
        }
        isShowingBarcodeScan = true;

        viewFlipper.ShowPrevious();
        btnKeyboard.SetImageResource( PIResourceExternal.GetIdForResource( "tastatur_weiss" ) );
      }
    }

    /// <summary>
    /// Adds one row for an accepted barcode with the current time and flags. When the list already
    /// holds exactly six rows, its current measured height is written back as a fixed layout height
    /// before the seventh row is added. The list is scrolled to the top before the add.
    /// </summary>
    public static void BarcodeUpdate( CBarcode barcode )
    {
      BarcodeItem item = new BarcodeItem();
      item.BarcodeSelectAction = pInstance.BarcodeSelectAction;
      item.ptScanTime = DateTime.Now;
      item.Barcode = barcode.psBarcode;
      item.pbIsDamaged = pInstance.isDamaged;
      item.pbIsManuellScan = false;
      item.pbHasPhoto = pInstance.showCamera;

      if ( pInstance.items.Count == 6 )
      {
        int currentHeight = pInstance.listView1.Height;
        ViewGroup.LayoutParams lp = pInstance.listView1.LayoutParameters;
        lp.Height = currentHeight;
        pInstance.listView1.LayoutParameters = lp;
        pInstance.listView1.RequestLayout();
      }
      pInstance.listView1.SmoothScrollToPositionFromTop( 0, 0 );
      pInstance.adapter.Add( item, pInstance.listView1 );
      pInstance.adapter.NotifyDataSetChanged();
    }

    /// <summary>
    /// Opens frmPackageScanItem for a tapped row; the barcode comes from m_pxlBarcodes and is null
    /// if the text is not there, and the order is set only when a matching unit of this stop has a
    /// position.
    /// </summary>
    private void BarcodeSelectAction( string item )
    {
      CBarcode barcode = m_pxlBarcodes.Where( b => b.psBarcode == item ).FirstOrDefault();

      packageScan = ( frmPackageScanItem ) CreateForm( typeof( frmPackageScanItem ) );
      packageScan.pBarcode = barcode;

      CPackageUnit unit = pTourStopPackageUnits().Where( p => p.psBarcode == item ).FirstOrDefault();
      if ( unit != null && unit.pPosition != null )
        packageScan.pOrder = unit.pPosition.pOrder;

      packageScan.pDeleteAction = PackageDeleteAction;
      packageScan.pSaveAction = PackageSaveAction;
      packageScan.Show( false );
    }

    /// <summary>
    /// Closes the detail form and copies the saved photo and damage flags onto every adapter row
    /// with the same barcode text, then refreshes the list.
    /// </summary>
    private void PackageSaveAction( CBarcode barcode )
    {
      packageScan.Close( true );
      foreach ( BarcodeItem item in ( ( BarcodeMasterAdapter<BarcodeItem> ) adapter ).ServiceItems )
      {
        if ( item.Barcode == barcode.psBarcode )
        {
          item.pbHasPhoto = barcode.pbHasPhoto;
          item.pbIsManuellScan = false;
          item.pbIsDamaged = barcode.pbIsDamaged;
        }
      }
      adapter.NotifyDataSetChanged();

    }

    private void PackageDeleteAction( CBarcode barcode )
    {
      packageScan.Close( true );
    }

    public void barcodeRead( BarcodeReadEvent e, string barcode )
    {

    }

    /// <summary>
    /// Clears the static BurgerAdapter_Base.EditClick handler when the form closes.
    /// </summary>
    private void frmBarcodeScan_FormClosed( object sender, EventArgs e )
    {
      BurgerAdapter_Base.EditClick = null;
    }

    private void frmBarcodeScan_FormShown( object sender, EventArgs e )
    {

    }
    /// <summary>
    /// Returns the application-wide thread list kept on Application.
    /// </summary>
    public override List<System.Threading.Thread> AllApplicationThreads()
    {
      return Application.allThreads;
    }
    public override int FormTag
    {
      get { return 11123; }
    }
    /// <summary>
    /// Returns the application-wide worker thread list kept on Application.
    /// </summary>
    public override List<ThreadInterface.IWorkerThread> AllApplicationWorkerThreads()
    {
      return Application.allWorkerThreads;
    }
    public override void ShowScanProcCloseMSgBox( int pi4ScanProcOId )
    {

    }
  }
}
