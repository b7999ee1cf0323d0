/*
 * Collects barcodes for a transport order lookup and then fetches and stores the matching
 * transport orders from the server. Codes come either from a hardware scanner reached through the
 * AIDC library or from a text field. InitForm binds the views and asks AidcManager for a manager;
 * CreateCallback then creates and claims the reader, whose BarcodeListener hands each decoded
 * string through UpdateButton to UpdateGUI, which adds new codes to the static list m_pxlBarcodes
 * on the UI thread. Pressing OK in scan mode opens a waiting dialog that runs
 * GetTransportOrderAction: it sends the last collected code to the server, imports the returned
 * XML into the local database through ImportTourOrdersXML and ImportOrdersXMLTour, reports
 * per-shipment status codes back, and calls FinishAction. The reader, the manager, the current
 * instance and both code lists are static, so every instance of the form shares them, and InitForm
 * and CloseScanView reset them.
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
using System.Timers;
using GUILayer;
using Fennenix.Mobil.BaseLib;
using Com.Honeywell.Aidc;
using static Android.Widget.AdapterView;
using DatabaseLib;
using System.Globalization;
using Android.Media;
using System.Net.NetworkInformation;
using System.Xml;
using ThreadInterface;
using SQLite;
using CoreForms;
using static DatabaseLib.CTransportOrder;
using static DatabaseLib.COrder;
using System.Threading;

namespace CoreForms
{             
    /// <summary>
    /// Gets its life cycle from PIForm: InitForm sets up the screen, and the FormClosed handlers
    /// release the scanner and clear a static edit handler. The static scanner callbacks can reach
    /// only one instance at a time, the one stored in pInstance.
    /// </summary>
    public class frmDolphinTransportOrderScan : PIForm
    {
        /// <summary>
        /// Status codes sent to the server next to each shipment ObjectId. The integer values, not
        /// the names, are written into the "id|code" strings, so renumbering a member changes what
        /// the server receives.
        /// </summary>
        public enum EOrderImportResult
        {
            SUCCESS = 1,
            TRANSPORT_ORDER_TYPE_MISSMATCH = 2,
            ORDER_IS_ALREADY_IMPORTED = 3
        }
        #region Felder

        /// <summary>
        /// Static so that the static StartClaiming and scanner callbacks can reach it. It is set in
        /// CreateCallback.OnCreated and passed by ref to frmDolphinBarcode.ReleaseScanner when the
        /// form closes.
        /// </summary>
        private static BarcodeReader barcodeReader;
        /// <summary>
        /// Set together with barcodeReader in OnCreated and passed to ReleaseScanner together with
        /// it when the form closes.
        /// </summary>
        public static AidcManager manager;

        private const string FOCUS_MODE_CONTINUOUS_PICTURE = "continuous-picture";
        /// <summary>
        /// Set to the newest instance at the start of InitForm. UpdateGUI, BarcodeUpdate and
        /// CloseScanView reach the screen through it, so a second instance would take over all
        /// scanner updates and the waiting dialog.
        /// </summary>
        public static frmDolphinTransportOrderScan pInstance
        {
            get;
            set;
        }

        public System.Timers.Timer t1;
        /// <summary>
        /// Application context of the last created activity, captured in InitForm. It is static and
        /// stays set after the form closes.
        /// </summary>
        public static Context m_Context;

        // Die Erfassung wird von einem Dialog unterbrochen
        private frmWaitingDialog waitingDialog;

        public bool isDamaged { get; set; }

        public bool showCamera { get; set; }

        // Tour mit ihren Stops
        public CTourStop pTourStop { get; set; }

        // Objekte der GUI

        private ListView left_drawer;

        // Lautstärke des Beep

        public static int m_iVolumeBeep;
        public static int m_iAllowedBarcodes;

        private ImageButton imageButton1;
        private ImageButton btnOk;
        private ImageButton btnKeyboard;
        private ImageButton btnPackageDmg;
        private ImageButton btnPackageOk;
        private ImageButton btnGoBack;
        private ListView listView1;
        private ViewFlipper viewFlipper;

        /// <summary>
        /// Data list handed to the list view adapter in InitForm. Its Count decides whether the
        /// list height is halved or doubled when the keyboard page opens or closes; at 6 or more
        /// entries the resize happens.
        /// </summary>
        private List<BarcodeItem> items;
        private EditText txtBarcode;
        private BarcodeMasterAdapter<BarcodeItem> adapter;

        /// <summary>
        /// Ordered list of every accepted code, scanned or typed. GetTransportOrderAction and
        /// FinishAction read only its last element, so the most recent code is the one searched for
        /// and reported.
        /// </summary>
        public static List<CBarcode> m_pxlBarcodes;

        private frmPackageScanItem packageScan;

        private int m_width;
        private int m_height;
        private string pItemColor, pTextColor, pButtonColor;
        private int[] m_rgbData;

        /// <summary>
        /// Texts of scanned codes, used only by UpdateGUI to drop repeats. Codes typed through
        /// BtnOk_Click are never added here.
        /// </summary>
        public static List<string> m_lAlreadyScanned;
        public static PIFrameLayout frameLayout;

        /// <summary>
        /// Called by FinishAction with the last collected code, or with null when the list was
        /// cleared or stayed empty. Whoever sets this delegate decides what happens once the scan
        /// screen ends; when it is unset, FinishAction does nothing.
        /// </summary>
        public Action <CBarcode> BarcodeReadingFinish;

        public TextView lblTitle;
        public TextView lblBarcodeScanInfo2;
        private bool pbEnd;

        #endregion
               
        // Eingabe des Codes
        private bool isShowingBarcodeScan = true;

        /// <summary>
        /// Has to run before any scan is delivered: it sets pInstance, which the static callbacks
        /// dereference, and creates the static lists they write to. The reader itself is claimed
        /// later, in CreateCallback.OnCreated, after AidcManager.Create has finished.
        /// </summary>
        public override void InitForm()
        {
            pInstance = this;

            // Custom colours are loaded only for these two customer settings. For every other
            // setting the three colour fields stay null, and every later ParseColor call in this
            // method is skipped, so the layout keeps its own colours.
            if (Application.peCustomerSetting == Application.ECustomerSetting.QUAVEVIO || Application.peCustomerSetting == Application.ECustomerSetting.TEST2)
            {
                CAppColor Color = CDriver.GetCurrentDriver().pOU.GetAppColor;
                // When the organisation unit returns no colour object, the three fields also stay
                // null and the same default layout colours apply.
                if (Color != null)
                {
                  pItemColor = Color.psPopupBackgroundColor;
                  pTextColor = Color.psButtonTextColor;
                  pButtonColor = Color.psButtonColor;
                }
            }

            // Create returns before the manager exists. The new reader is stored later in
            // CreateCallback.OnCreated, so on the next line barcodeReader still holds whatever the
            // static field contained before this call.
            AidcManager.Create(GetMForm(), new CreateCallback());
            // This branch only runs if a reader is already in the static field when InitForm
            // reaches it. The reader created by the call above gets no property set here.
            if (barcodeReader != null)
            {
                try
                {
                    // A reader that does not know this property throws
                    // UnsupportedPropertyException, which is swallowed so that the form still
                    // opens and scanning continues without the setting.
                    barcodeReader.SetProperty("TRIG_CONTROL_MODE", "clientControl");
                }
                catch (UnsupportedPropertyException)
                {
                }
            }

            // FormClosed gets two handlers: this one releases the reader and manager, and the one
            // added two lines below clears BurgerAdapter_Base.EditClick. The FormShown handler has
            // an empty body.
            this.FormClosed += FrmBarcodeScanMaster_FormClosed;
            this.FormShown += FrmBarcodeScan_FormShown;
            this.FormClosed += FrmBarcodeScan_FormClosed;

            // Top-Border Farbe setzen
            if (pButtonColor != null)
                GetMForm().FindViewById<LinearLayout>(PIResourceExternal.GetId("layTitle")).SetBackgroundColor(Android.Graphics.Color.ParseColor(pButtonColor));

            btnGoBack = GetMForm().FindViewById<ImageButton>(PIResourceExternal.GetId("btnGoBack"));
            if (pButtonColor != null)
                btnGoBack.SetBackgroundColor(Android.Graphics.Color.ParseColor(pButtonColor));

            btnGoBack.Click += BtnGoBack_Click;
            lblTitle = GetMForm().FindViewById<TextView>(PIResourceExternal.GetId("lblTitle"));
            lblTitle.Text = GetRes("TitleLabelTOrderScan");

            lblBarcodeScanInfo2 = GetMForm().FindViewById<TextView>(PIResourceExternal.GetId("lblBarcodeScanInfo2"));
            
            // The flipper holds two pages: the scan page is shown first, and BtnKeyboard_Click
            // moves to the text entry page with ShowNext. BtnOk_Click and the second branch of
            // BtnKeyboard_Click come back with ShowPrevious.
            viewFlipper = GetMForm().FindViewById<ViewFlipper>(PIResourceExternal.GetId("viewSwitcher"));
            txtBarcode = GetMForm().FindViewById<EditText>(PIResourceExternal.GetId("txtBarcode"));
            btnKeyboard = GetMForm().FindViewById<ImageButton>(PIResourceExternal.GetId("btnKeyboard"));
            btnOk = GetMForm().FindViewById<ImageButton>(PIResourceExternal.GetId("btnOk"));

            btnKeyboard.Click += BtnKeyboard_Click;
            if (pButtonColor != null)
                btnKeyboard.SetBackgroundColor(Android.Graphics.Color.ParseColor(pButtonColor));

            btnOk.Click += BtnOk_Click;
            if (pButtonColor != null)
                btnOk.SetBackgroundColor(Android.Graphics.Color.ParseColor(pButtonColor));

            listView1 = GetMForm().FindViewById<ListView>(PIResourceExternal.GetId("listView1"));

            // A fresh list is created for every InitForm, so the list view starts empty even
            // though the static code lists live on.
            items = new List<BarcodeItem>();
            adapter = new BarcodeMasterAdapter<BarcodeItem>(GetMForm(), items);
            listView1.Adapter = adapter;

            // Captured from the last created activity, not from this form, and kept in a static
            // field.
            m_Context = ELActivity.pLastCreatedForm.ApplicationContext;
            
            // Both lists are static and created only once per process. Later instances reuse the
            // same objects.
            if (m_lAlreadyScanned == null)
            {
                m_lAlreadyScanned = new List<string>();
            }

            if (m_pxlBarcodes == null)
            {
                m_pxlBarcodes = new List<CBarcode>();
            }

            // Clearing both lists here gives each new screen an empty history. A code scanned on
            // an earlier screen can therefore be scanned again, and the lookup never sees a code
            // from a previous screen.
            m_lAlreadyScanned.Clear();
            m_pxlBarcodes.Clear();
        }

        /// <summary>
        /// Called only from CreateCallback.OnCreated, once the reader exists. The listener is added
        /// before Claim, so it is already registered when the reader is claimed.
        /// </summary>
        private static void StartClaiming()
        {
            // The listener wraps UpdateButton, so each decoded read becomes one call with the
            // barcode text. A new listener is added on every call, so each OnCreated adds one
            // more.
            barcodeReader.AddBarcodeListener(new BarcodeListener(action => UpdateButton(action)));

            barcodeReader.Claim();
        }

        void OnTimeEvent(object source, ElapsedEventArgs e)
        {
        }
                
        /// <summary>
        /// The static fields are passed by ref, so frmDolphinBarcode.ReleaseScanner can replace the
        /// values that the next InitForm will see.
        /// </summary>
        private void FrmBarcodeScanMaster_FormClosed(object sender, EventArgs e)
        {
            frmDolphinBarcode.ReleaseScanner(ref barcodeReader, ref manager);
        }
        
        /// <summary>
        /// Back discards all codes and ends the screen without a server lookup. CloseScanView(true)
        /// clears both lists before FinishAction runs, so BarcodeReadingFinish receives null.
        /// </summary>
        private void BtnGoBack_Click(object sender, EventArgs e)
        {
            CloseScanView(true);
        }

        /// <summary>
        /// There are two ways to leave the screen. With clear set, the collected codes are dropped
        /// and FinishAction runs at once on the calling thread. Otherwise a waiting dialog is
        /// opened whose action is GetTransportOrderAction, and FinishAction runs only after the
        /// lookup has ended. The end flag is stored in pbEnd in both cases.
        /// </summary>
        public void CloseScanView(bool clear = false, bool end = false)
        {
            pbEnd = end;

            if (clear)
            {
                // The null checks allow this path to run even when the static lists were never
                // created.
                if (m_pxlBarcodes != null)
                {
                    m_pxlBarcodes.Clear();
                }

                if (m_lAlreadyScanned != null)
                {
                    m_lAlreadyScanned.Clear();
                }

                FinishAction();
            }
            else
            {
                // The dialog is created through pInstance, the newest form, and stored in
                // waitingDialog. Every exit path of GetTransportOrderAction closes it through that
                // field, so the field must keep this dialog until the lookup is over.
                this.waitingDialog = (frmWaitingDialog)pInstance.CreateForm(typeof(frmWaitingDialog));
                this.waitingDialog.pWaitingAction = new Action(GetTransportOrderAction);
                this.waitingDialog.pbNoLogin = true;
                this.waitingDialog.Show(false);
            
            }
        }
                  

        /// <summary>
        /// Runs as the waiting dialog's action; every UI step in it is wrapped in RunOnUiThread. It
        /// takes the last code, asks the server, imports the answer, reports the status list, and
        /// closes the dialog before calling FinishAction.
        /// </summary>
        private void GetTransportOrderAction()
        {
            // Uses the code added last, from the scanner or from manual entry. If the list is
            // empty, the dialog is closed and no lookup is made.
            CBarcode lastBarcode = m_pxlBarcodes.LastOrDefault();
            if (lastBarcode == null)
            {
                RunOnUiThread(()=> {
                    this.waitingDialog.Close(true);
                    this.FinishAction();
                });
                return;
            }
            // The code text is the search term. The answer is an XML string, and GetReturnCode
            // reads the result code from it. Any result other than Ok goes to the else branch
            // below without any import.
            string xmlTransportOrders = PIDevice.GetTransportOrderWithSearchFromService(lastBarcode.psBarcode);
                

                // The return code is checked before the empty-string test. The empty case is only
                // reached when GetReturnCode reports OK for an empty result.
                if (PIDevice.GetReturnCode(xmlTransportOrders) == PIDevice.EResultCodes.Ok)
                {
                    if (string.IsNullOrEmpty(xmlTransportOrders))
                    {
                        RunOnUiThread(()=> {
                            this.waitingDialog.Close(true);
                            this.FinishAction();
                        });
                        return;
                    }

                    // Every path below ends by closing the waiting dialog and calling FinishAction
                    // on the UI thread. Any new branch has to do the same, or the dialog stays
                    // open.
                    List<string> toRethink = this.ImportTourOrdersXML(xmlTransportOrders);

                    // Each entry has the form "serverObjectId|resultCode", for example "4711|1"
                    // for an imported shipment or "4711|3" for one already in the database.
                    if (toRethink != null && toRethink.Count > 0)
                        PIDevice.UpdateTodoStatus(toRethink);

                    // This runs whether or not a status list was sent. A null result from the
                    // import, because no order had the TourStop Load type or because the import
                    // failed, also ends here.
                    RunOnUiThread(()=> { this.waitingDialog.Close(true);
                       this.FinishAction(); });
                }
                else
                {
                    // Der Server lieferte keine Touren
                    RunOnUiThread(()=> {
                        // A result code other than Ok still ends with FinishAction, which passes
                        // the last collected code even though nothing was imported.
                        this.waitingDialog.Close(true);
                        this.FinishAction();
                    });
                }
        }

        /// <summary>
        /// Checks the transport order type before any database work. The text is parsed here only
        /// to read TransportOrderType, and ImportOrdersXMLTour parses the same text again from the
        /// start.
        /// </summary>
        private List<string> ImportTourOrdersXML(string resultXML)
        {
            XmlDocument doc = new XmlDocument();
            // With XmlResolver set to null, the document does not load external DTDs or entities
            // while the server text is parsed.
            doc.XmlResolver = null;

            doc.LoadXml(resultXML);

            // The XPath is absolute: only TransportOrder elements directly under a root named
            // TransportOrdersTourStop-XML are found. With any other root the list is empty and the
            // method returns null.
            XmlNodeList orderNodes = doc.SelectNodes("/TransportOrdersTourStop-XML/TransportOrder");

            foreach (XmlNode orderNode in orderNodes)
            {
                // Transportorderart muss Tourstop load sein!
                string toType = orderNode.SelectSingleNode("TransportOrderType").GetTextSafe("NameResourceValue");

                // The comparison is exact and case-sensitive on the NameResourceValue text of the
                // TransportOrderType child.
                if (toType == "TourStop Load")
                {
                    // Returns as soon as one order node has type "TourStop Load", and the whole
                    // document is imported, not just that node. When no node matches, the result
                    // is null, so the caller sends no status update.
                    return ImportOrdersXMLTour(resultXML);
                }                
                
            }
            return null;
        }

        // Auftragsdaten einlesen Tourstop
        private List<string> ImportOrdersXMLTour(string resultXML)
        {
            // For each TransportOrder element whose reference is not yet stored, this writes the
            // transport order, its shipments with instructions, positions and package units, its
            // tour stops with trailer changes, trailers and stop addresses, and then links
            // shipments to stops. The returned list holds one "ObjectId|code" entry for each
            // shipment decision.
            Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Import transportorder with tour stopsxml"));
            // Entries are added as shipments are decided, and the list is returned only if the
            // whole document is processed without an exception.
            List<string> toRethink = new List<string>();

            try
            {
                // Parsed again with XmlResolver set to null, for the same reason as in
                // ImportTourOrdersXML.
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;

                doc.LoadXml(resultXML);

                XmlNodeList orderNodes = doc.SelectNodes("/TransportOrdersTourStop-XML/TransportOrder");

                // Each TransportOrder is handled on its own. Rows of an earlier order stay in the
                // database even when a later one fails, because each insert takes its own lock and
                // no transaction spans the loop.
                foreach (XmlNode orderNode in orderNodes)
                {
                    // This instance is replaced by the query result below. A null result means the
                    // reference is unknown and the order is imported.
                    CTransportOrder dataTableTO = new CTransportOrder();
                    string refTO = orderNode.GetTextSafe("Reference");

                    // Test ob Transportorder schon vorhanden ist
                    using (CSQL.LockDb())
                    {
                        // The transport order reference is the duplicate key. If a row with that
                        // reference exists, none of the block below runs, and no shipments, stops
                        // or status entries are produced for it.
                        dataTableTO = CSQL.pDBLocked.Table<CTransportOrder>().Where(t => t.psReference == refTO).FirstOrDefault();
                    }

                    if (dataTableTO == null)
                    {

                        dataTableTO = new CTransportOrder();
                        // The transport order belongs to the driver logged in at import time.
                        dataTableTO.pi4DriverOId = CDriver.GetCurrentDriver().pi4OId;
                        // The interval is 900000 when the element is absent, and ToInt falls back
                        // to the same value when the text does not convert.
                        dataTableTO.pi4GeoUpdateInterval = (orderNode.GetTextSafe("GeoTrackInterval") != null) ? orderNode.GetTextSafe("GeoTrackInterval").ToInt(900000) : 900000;
                        // Every imported transport order starts with status New.
                        dataTableTO.peTransportOrderStatus = ETransportOrderStatus.New;
                        dataTableTO.psReference = refTO;
                        dataTableTO.psTrailerID = orderNode.GetTextSafe("TrailerID");
                        dataTableTO.psVehicleID = orderNode.GetTextSafe("VehicleID");
                        // A TransportOrder element without an ObjectId attribute throws here. The
                        // catch at the end then stops the import, and only the rows already
                        // inserted remain.
                        dataTableTO.pi4ServerOId = ((XmlNode)orderNode.Attributes["ObjectId"]).InnerText.ToInt();
                        dataTableTO.psImportTNAlias = orderNode.GetTextSafe("ImportTNAlias");
                        dataTableTO.psTransportEnd = orderNode.GetTextSafe("TransportEnd");
                        dataTableTO.psTransportStart = orderNode.GetTextSafe("TransportStart");
                        // The comparison with "1" already yields false for null, so the null test
                        // changes nothing. Any value other than "1" counts as false.
                        dataTableTO.pbIsOnLocationStart = (orderNode.GetTextSafe("IsOnLocationStart") != null && orderNode.GetTextSafe("IsOnLocationStart") == "1");
                        dataTableTO.pbHasArrivedLocationEnd = (orderNode.GetTextSafe("HasArrivedLocationEnd") != null && orderNode.GetTextSafe("HasArrivedLocationEnd") == "1");
                        dataTableTO.pbHasLeftLocationStart = (orderNode.GetTextSafe("HasLeftLocationStart") != null && orderNode.GetTextSafe("HasLeftLocationStart") == "1");
                        dataTableTO.pi2NoOfTrailerChanges = orderNode.GetTextSafe("NoOfTrailerChanges").ToInt();
                        dataTableTO.pi4ExternalOId = orderNode.GetTextSafe("ExternalOId").ToInt();

                        // The switch below matches exact, case-sensitive texts. A lowercase letter
                        // or a longer text also falls to NONE.
                        string rollkartenTyp = orderNode.GetTextSafe("RollkartenTyp");
                      
                        if(!string.IsNullOrEmpty(rollkartenTyp))
                        {
                                // The roll card letters map as Z to COMBINED, V to SHIP and D to
                                // SECURITY. Every other letter, and an empty value, gives NONE.
                                switch (rollkartenTyp)
                                {
                                    case "Z":
                                        dataTableTO.peRollcardType = ERollcardType.Z;
                                        break;
                                    case "V":
                                        dataTableTO.peRollcardType = ERollcardType.V;
                                        break;
                                    case "D":
                                        dataTableTO.peRollcardType = ERollcardType.D;
                                        break;
                                    default:
                                        dataTableTO.peRollcardType = ERollcardType.NONE;
                                        break;
                                }
                        }
                        else
                        {
                            dataTableTO.peRollcardType = ERollcardType.NONE;
                        }

                        XmlNode nodeTOType = orderNode.SelectSingleNode("TransportOrderType");
                        // The type is always TOUR here, whatever the TransportOrderType node
                        // holds.
                        dataTableTO.peTransportOrderType = ETransportOrderType.None;

                        // The insert sets pi4OId on dataTableTO, which the shipments and tour
                        // stops below copy as their parent key.
                        using (CSQL.LockDb())
                        {
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert new transport order"));
                            // SQLite-net fills the auto-increment key on Insert. That is why the
                            // insert must come before the shipments and tour stops, which take
                            // pi4OId as their parent key.
                            CSQL.pDBLocked.Insert(dataTableTO);
                        }

                        // Hat die aktuelle Trasportorder einen Umschlagspunkt?
                        //Wenn JA, wird die TO in die Abfrage für Handover Orders eingefügt
                        bool isHubHandover = false;

                        // The order inserted just above has type None, so only transport orders
                        // stored earlier can set the flag. The table is read once for each new
                        // transport order, not once for each shipment.
                        using (CSQL.LockDb())
                        {
                            // This loads the whole transport order table to find out whether any
                            // HUBHANDOVER order exists at all, whichever order it is.
                            foreach (var to in CSQL.pDBLocked.Table<CTransportOrder>().ToList())
                            {
                                if (to.peTransportOrderType == ETransportOrderType.DirectAssignLoad)
                                {
                                    isHubHandover = true;
                                    break;
                                }
                            }
                        }
                        // When the flag is set, a mismatch entry is added for every Shipment child
                        // before any of those shipments is checked or stored.
                        if (isHubHandover)
                        {
                            XmlNodeList orderNodesHandover = orderNode.SelectNodes("Shipment");

                            foreach (XmlNode orderNodeHandover in orderNodesHandover)
                            {
                                string refHandover = orderNodeHandover.GetTextSafe("Reference");
                                // A Shipment without an ObjectId attribute throws here and ends
                                // the import through the catch.
                                int i4OIdServerHandover = ((XmlNode)orderNodeHandover.Attributes["ObjectId"]).InnerText.ToInt();
                                // When a hub handover order exists, every shipment gets a mismatch
                                // entry. The loop below still adds its own entry for the same
                                // shipment, so the server can receive two codes for one ObjectId.
                                toRethink.Add(i4OIdServerHandover + "|" + (int)EOrderImportResult.TRANSPORT_ORDER_TYPE_MISSMATCH);
                            }
                        }

                        // Schleife über die Orderknoten
                        
                        bool orderAlreadyImported = false;
                        // Shipments are processed in document order. Each one either adds a
                        // duplicate entry and continues, or is stored with its clone,
                        // instructions, positions and package units.
                        XmlNodeList orderNodesXML = orderNode.SelectNodes("Shipment");

                        foreach (XmlNode orderNodeXML in orderNodesXML)
                        {
                            // This stays SUCCESS. The duplicate paths add their own entries with a
                            // fixed code and skip the rest of the loop body.
                            var orderImportResult = EOrderImportResult.SUCCESS;

                            string refOrder = orderNodeXML.GetTextSafe("Reference");
                            int i4OIdServer = ((XmlNode)orderNodeXML.Attributes["ObjectId"]).InnerText.ToInt();

                            List<COrder> dataTableOrdersExisting = null;

                            using (CSQL.LockDb())
                            {
                                // First duplicate test, by server ObjectId over all stored orders.
                                // For example, if ObjectId 5002 is already stored, "5002|3" is
                                // added and the shipment is skipped.
                                dataTableOrdersExisting = CSQL.pDBLocked.Table<COrder>().Where(o => o.pi4OIdServer == i4OIdServer).ToList();
                            }
                            // A shipment counts as imported if any local order, original or clone,
                            // already has this server ObjectId.
                            if (dataTableOrdersExisting.Count > 0)
                                orderAlreadyImported = true;

                            if (orderAlreadyImported)
                            {
                                toRethink.Add(i4OIdServer + "|" + (int)EOrderImportResult.ORDER_IS_ALREADY_IMPORTED);
                                // The flag is reset before continue so that the next shipment is
                                // judged on its own.
                                orderAlreadyImported = false;
                                continue;
                            }

                            // Read before the second duplicate test. The same ServerOId text is
                            // read again into pi4OIdTranspoDispoServer when the order is stored.
                            int tdId = orderNodeXML.GetTextSafe("ServerOId").ToInt();
                            List<COrder> orders = null;

                            using (CSQL.LockDb())
                            {
                                // The whole order table is loaded into memory for each shipment,
                                // and the filter below runs in C#, outside the lock.
                                orders = CSQL.pDBLocked.Table<COrder>().ToList();
                            }

                            // With an empty order table the second test is skipped and the
                            // shipment goes straight to storing.
                            if (orders != null && orders.Count > 0)
                            {
                                // The second duplicate test compares the ServerOId element with
                                // the stored pi4OIdTranspoDispoServer. A shipment with no
                                // ServerOId reads as 0 and will match any existing order that also
                                // holds 0.
                                var orderwithtdId = orders.Where(o => o.pi4OIdTranspoDispoServer == tdId).ToList();

                                if (orderwithtdId != null && orderwithtdId.Count > 0)
                                {
                                    toRethink.Add(i4OIdServer + "|" + (int)EOrderImportResult.ORDER_IS_ALREADY_IMPORTED);
                                    continue;
                                }
                            }

                            // Neue Order mit Ref und Server Id anlegen
                            COrder dataTableOrder = new COrder();

                            // The creation date is the device's local time at import.
                            dataTableOrder.pxtCreationDate = DateTime.Now;
                            List<CInstruction> instructions = new List<CInstruction>();

                            // Success is reported before the order is written. If the code below
                            // throws, the server has been told SUCCESS for a row that was never
                            // stored, and the catch ends the whole import.
                            toRethink.Add(i4OIdServer + "|" + (int)orderImportResult);

                            // This holds the key of the transport order just inserted, or of the
                            // one found by reference.
                            dataTableOrder.pi4OTransportOrderId = dataTableTO.pi4OId;
                            dataTableOrder.peOrderBadgeState = COrder.EOrderBadgeState.New;

                            // Sequence of the shipment within its transport order, as sent by the
                            // server.
                            dataTableOrder.pi4SequenceOnTransportOrder = orderNodeXML.GetTextSafe("SequenceOnTransportOrder").ToInt();

                            // Codes other than DELIVER or PICKUP are treated as DELIVER.
                            EOrderType orderType = (COrder.EOrderType)orderNodeXML.SelectSingleNode("ShipmentType").GetTextSafe("Code").ToInt();

                            if (orderType != EOrderType.Shipment && orderType != EOrderType.Pickup)
                            {
                                orderType = EOrderType.Shipment;
                            }

                            dataTableOrder.peOrderType = orderType;

                            // Only the exact, case-sensitive letters "V" and "L" select a mode;
                            // any other text, or none, gives NONE.
                            string transportType = orderNodeXML.GetTextSafe("ModeOfTransportation");

                            if (!string.IsNullOrEmpty(transportType))
                            {                               
                                switch (transportType)
                                {
                                    case "V":
                                        dataTableOrder.peModeOfTransportation = COrder.EModeOfTransportation.V;
                                        break;
                                    case "L":
                                        dataTableOrder.peModeOfTransportation = COrder.EModeOfTransportation.L;
                                        break;
                                    default:
                                        dataTableOrder.peModeOfTransportation = COrder.EModeOfTransportation.NONE;
                                        break;
                                }
                            }
                            else
                            {
                                dataTableOrder.peModeOfTransportation = COrder.EModeOfTransportation.NONE;
                            }

                            // A missing AutoAccept, or the literal text "null" in any case, leaves
                            // the order NEW. "N" also leaves it NEW, except for pickups. Every
                            // other value accepts the order.
                            if (orderNodeXML.GetTextSafe("AutoAccept") == null || orderNodeXML.GetTextSafe("AutoAccept").ToLower() == "null")
                            {
                                dataTableOrder.peRecordState = ERecordState.New;
                            }
                            else
                            {
                                // The "N" test is case-sensitive, so "n" accepts the order, while
                                // the "null" test above ignores case.
                                if (orderNodeXML.GetTextSafe("AutoAccept") == "N" && dataTableOrder.peOrderType != COrder.EOrderType.Pickup)
                                {
                                    dataTableOrder.peRecordState = COrder.ERecordState.New;
                                }
                                else
                                {
                                    dataTableOrder.peRecordState = COrder.ERecordState.Accept;
                                }
                            }

                            // When this setting is present and set, the order is accepted whatever
                            // AutoAccept said.
                            if ((dataTableTO.pSetting != null) && dataTableTO.pSetting.pbPickupPVAutoAccept)
                            {
                                dataTableOrder.peRecordState = COrder.ERecordState.Accept;
                            }

                            // ShipmentNo, not the Reference element read earlier, becomes the
                            // order reference.
                            string refOrders = orderNodeXML.GetTextSafe("ShipmentNo");

                            dataTableOrder.psReference = refOrders;


                            // For this customer, Referenz2 and WerkAbladeStelle are joined with a
                            // newline, for example "R2\nW1". When only one of them is present,
                            // that one is used.
                            if (Application.peCustomerSetting == Application.ECustomerSetting.BRIVEVIO)
                            {
                                if (string.IsNullOrEmpty(orderNodeXML.GetTextSafe("WerkAbladeStelle")))
                                {
                                    dataTableOrder.psReference2 = orderNodeXML.GetTextSafe("Referenz2");
                                }
                                else if (string.IsNullOrEmpty(orderNodeXML.GetTextSafe("Referenz2")))
                                {
                                    dataTableOrder.psReference2 = orderNodeXML.GetTextSafe("WerkAbladeStelle");
                                }
                                else
                                {
                                    dataTableOrder.psReference2 = string.Format("{0}\n{1}", orderNodeXML.GetTextSafe("Referenz2"), orderNodeXML.GetTextSafe("WerkAbladeStelle"));
                                }
                            }
                            else
                            {
                                // For every other customer setting only Referenz2 is stored, and
                                // WerkAbladeStelle is ignored.
                                dataTableOrder.psReference2 = orderNodeXML.GetTextSafe("Referenz2");
                            }

                            dataTableOrder.psAvisNo = orderNodeXML.GetTextSafe("AvisNo");

                            // This is the same value as tdId, so a later import carrying the same
                            // ServerOId is caught by the second duplicate test.
                            dataTableOrder.pi4OIdTranspoDispoServer = orderNodeXML.GetTextSafe("ServerOId").ToInt();
                            // This is the same ObjectId used in the first duplicate test, and the
                            // stop links further down search for it.
                            dataTableOrder.pi4OIdServer = ((XmlNode)orderNodeXML.Attributes["ObjectId"]).InnerText.ToInt();

                            dataTableOrder.psPostageCode = orderNodeXML.GetTextSafe("PostageCode");

                            // This value is replaced further down by GrossWeightValue.
                            // pi4GrossWeightUnit is read from the same element.
                            dataTableOrder.pr4GrossWeight = orderNodeXML.GetTextSafe("GrossWeightUnit").ToFloat();
                            dataTableOrder.pi4GrossWeightUnit = orderNodeXML.GetTextSafe("GrossWeightUnit").ToInt();

                            // The three amounts go through ToFloat with no explicit default.
                            dataTableOrder.pr4ValueOfGoods = orderNodeXML.GetTextSafe("GoodsValueAmount").ToFloat();
                            dataTableOrder.pr4InsuranceValue = orderNodeXML.GetTextSafe("InsuranceValueAmount").ToFloat();
                            dataTableOrder.pr4COD = orderNodeXML.GetTextSafe("CODValueAmount").ToFloat();

                            dataTableOrder.psFreetext = orderNodeXML.GetTextSafe("Freetext");

                            // Marks the order as not yet viewed.
                            dataTableOrder.pbFirstView = true;

                            XmlNodeList hiNodes = orderNodeXML.SelectNodes("HandlingInstructions/HInstruction");

                            if (hiNodes != null)
                            {
                                // Sequence numbers count every HInstruction in document order from
                                // 0, whether it has a date or not; three instructions get 0, 1 and
                                // 2.
                                int o4Sequence = 0;

                                foreach (XmlNode hiNode in hiNodes)
                                {
                                    CInstruction ins = new CInstruction();

                                    ins.pi4Sequence = o4Sequence;
                                    ins.psCode = hiNode.GetTextSafe("HICode");
                                    ins.psText = hiNode.GetTextSafe("Text");

                                    string date = hiNode.GetTextSafe("Date");
                                    if (string.IsNullOrEmpty(date))
                                    {
                                        ins.pbDateAvailable = false;
                                    }
                                    else
                                    {
                                        ins.pbDateAvailable = true;

                                        // The server sends times as "{ts 'yyyy-mm-dd hh:mm:ss'}".
                                        // The wrapper and quotes are stripped before
                                        // DateTime.Parse, which uses the device culture and throws
                                        // on text it cannot read.
                                        date = date.Replace("{ts ", "").Replace("'", "").Replace("}", "");
                                        ins.pxsDate = DateTime.Parse(date);
                                    }
                                    o4Sequence++;

                                    // Instructions are only collected here. Their parent key is
                                    // set and they are inserted after the order insert has
                                    // produced pi4OId.
                                    instructions.Add(ins);
                                }
                            }

                            // Description
                            if (!string.IsNullOrEmpty(orderNodeXML.GetTextSafe("DescText1")))
                            {
                                dataTableOrder.psDescription1 = orderNodeXML.GetTextSafe("DescText1");
                            }
                            if (!string.IsNullOrEmpty(orderNodeXML.GetTextSafe("DescText2")))
                            {
                                dataTableOrder.psDescription2 = orderNodeXML.GetTextSafe("DescText2");
                            }

                            // Each following assignment replaces psDescription instead of adding
                            // to it. The last non-empty field among DescText2, LoadingPlace and
                            // UnloadingPlace is the one that stays.
                            dataTableOrder.psDescription = orderNodeXML.GetTextSafe("DescText1");
                            if (!string.IsNullOrEmpty(orderNodeXML.GetTextSafe("DescText2")))
                            {
                                dataTableOrder.psDescription = (" " + orderNodeXML.GetTextSafe("DescText2"));
                            }
                            if (!string.IsNullOrEmpty(orderNodeXML.GetTextSafe("LoadingPlace")))
                            {
                                dataTableOrder.psDescription = (" Ladestelle:" + orderNodeXML.GetTextSafe("LoadingPlace"));
                            }
                            if (!string.IsNullOrEmpty(orderNodeXML.GetTextSafe("UnloadingPlace")))
                            {
                                dataTableOrder.psDescription = (" Entladestelle:" + orderNodeXML.GetTextSafe("UnloadingPlace"));
                            }

                            // GrossWeightValue replaces the value read earlier from
                            // GrossWeightUnit, so this is the weight that is stored.
                            dataTableOrder.pr4GrossWeight = orderNodeXML.GetTextSafe("GrossWeightValue").ToFloat();
                            // Only the exact text "1" marks hazardous materials; any other text or
                            // a missing element gives false.
                            dataTableOrder.pbHazardousMaterials = orderNodeXML.GetTextSafe("HazardousMaterials") == "1";

                            XmlNode premiumNode = orderNodeXML.SelectSingleNode("PremiumOrders");

                            string premiumOrders = "";

                            if (premiumNode != null)
                            {
                                foreach (XmlNode pNode in premiumNode.SelectNodes("POrder"))
                                {
                                    string pIdText = pNode.GetTextSafe("POrderId");

                                    string pLongText = pNode.GetTextSafe("POrderText");

                                    if ((pLongText != null) && (pLongText != ""))
                                    {
                                        // Entries are joined as "id|text#" or "id#", and the
                                        // trailing "#" is removed afterwards. For example, two
                                        // orders give "A|x#B".
                                        premiumOrders += pIdText + "|" + pLongText + "#";
                                    }
                                    else {
                                        premiumOrders += pIdText + "#";
                                    }

                                }
                                // The emptiness test keeps Substring from running on an empty
                                // string, where Length - 1 would be -1 and throw.
                                if(premiumOrders != "")
                                premiumOrders = premiumOrders.Substring(0, premiumOrders.Length - 1);
                            }
                         
                            // When PremiumOrders is absent, an empty string is stored rather than
                            // null.
                            dataTableOrder.psPremiumOrder = premiumOrders;
                        
                            XmlNode timeSlot = orderNodeXML.SelectSingleNode("TimeSlot");

                            if (timeSlot != null)
                            {
                                string timeSlotFrom = timeSlot.GetTextSafe("From");
                                string timeSlotTo = timeSlot.GetTextSafe("To");

                                // A missing From or To returns null here, not "", so the line is
                                // still built when only one of them is present.
                                if (timeSlotFrom == "" && timeSlotTo == "")
                                {
                                    dataTableOrder.psTimeSlot = "";
                                }
                                else
                                {
                                    // For From "08:00" and To "10:00", the text is the slot label,
                                    // the from label, 08:00, a dash, the to label and 10:00,
                                    // joined with spaces.
                                    dataTableOrder.psTimeSlot = GetRes("OrderDetail_OrderTimeSlot") + " " + GetRes("OrderDetail_OrderTimeSlotFrom") + " " + timeSlotFrom + " - " + GetRes("OrderDetail_OrderTimeSlotTo") + " " + timeSlotTo;
                                }
                            }
                            else
                            {

                                dataTableOrder.psTimeSlot = "";
                            }


                            // Each shipment is stored twice: the original, and a clone with the
                            // order type flipped. The clone points to the original through
                            // pi4MasterOrderId. The later searches by type (DELIVER for loading,
                            // PICKUP for unloading) depend on this pair.
                            COrder dataTableOClone = COrder.Clone(dataTableOrder);
                            // The clone carries every value of the original, including both server
                            // ids, so both rows match the ObjectId searches in the duplicate test
                            // and the stop links.
                            dataTableOClone.pbIsClone = true;

                            // Other types were mapped to Shipment above, so the clone always gets
                            // the opposite of the original: a Shipment original has a Pickup
                            // clone, and a Pickup original has a Shipment clone.
                            if (dataTableOClone.peOrderType == COrder.EOrderType.Shipment)  
                            {
                                dataTableOClone.peOrderType = COrder.EOrderType.Pickup;
                            }
                            else
                            {
                                dataTableOClone.peOrderType = COrder.EOrderType.Shipment;
                            }

                            using (CSQL.LockDb())
                            {
                                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert new order"));
                                CSQL.pDBLocked.Insert(dataTableOrder);
                                // The master key only exists after the original has been inserted,
                                // so the order of these two inserts must not change.
                                dataTableOClone.pi4MasterOrderId = dataTableOrder.pi4OId;
                                CSQL.pDBLocked.Insert(dataTableOClone);
                            }

                            foreach (var oi in instructions)
                            {
                                // Instructions are linked only to the original order, not to the
                                // clone.
                                oi.pi4OrderOId = dataTableOrder.pi4OId;
                            }

                            using (CSQL.LockDb())
                            {
                                // InsertAll with true runs in one transaction, so the instructions
                                // of an order are written together. An empty list inserts nothing.
                                CSQL.pDBLocked.InsertAll(instructions, true);
                            }

                            // Adresse
                            XmlNode cNode = null;
                            XmlNode sNode = null;
                            XmlNode csNode = null;
                            XmlNode sConsNode = null;
                            XmlNode cConsNode = null;

                            // Consignee and Shipper are each selected twice, so the recipient and
                            // consignee addresses come from the same node, and so do the sender
                            // and shipper addresses. The addresses are only assigned to properties
                            // here; this method never inserts them.
                            cNode = orderNodeXML.SelectSingleNode("Address[AddressType/NameResourceValue='Consignee']");  
                            sNode = orderNodeXML.SelectSingleNode("Address[AddressType/NameResourceValue='Shipper']");    
                            sConsNode = orderNodeXML.SelectSingleNode("Address[AddressType/NameResourceValue='Consignor']");  
                            csNode = orderNodeXML.SelectSingleNode("Address[AddressType/NameResourceValue='Shipper']");   
                            cConsNode = orderNodeXML.SelectSingleNode("Address[AddressType/NameResourceValue='Consignee']");   

                            if (cNode != null)
                            {
                                dataTableOrder.pRecipientAddress = ImportAddress(cNode);
                            }
                           if (sNode != null)
                           {
                                dataTableOrder.pSenderAddress = ImportAddress(sNode);
                           }
                            if (csNode != null)
                            {
                                dataTableOrder.pShipperAddress = ImportAddress(csNode);
                            }
                            if (sConsNode != null)
                            {
                                dataTableOrder.pConsignorAddress = ImportAddress(sConsNode);
                            }
                            if (cConsNode != null)
                            {
                                dataTableOrder.pConsigneeAddress = ImportAddress(cConsNode);
                            }
                           

                            // One pair of positions, original and clone, is created for each
                            // ConsolidatedPu child. A shipment without them has no positions.
                            foreach (XmlNode pNode in orderNodeXML.SelectNodes("ConsolidatedPu"))
                            {
                                CPosition dataTablePosition = new CPosition();

                                // The clone order was inserted above, so both parent keys are
                                // already known at this point.
                                dataTablePosition.pi4OrderOId = dataTableOrder.pi4OId;

                                dataTablePosition.psPackageCode = pNode.GetTextSafe("PackageCode");
                                dataTablePosition.psContentDesc = pNode.GetTextSafe("ContentDesc");
                                dataTablePosition.psTLPackageCode = pNode.GetTextSafe("TLPackageCode");
                                // GrossWeightValue and the two palette counts fall back to 0 when
                                // the text does not convert; PosWeight and NumPu use the helpers'
                                // own default.
                                dataTablePosition.pr8GrossWeight = pNode.GetTextSafe("GrossWeightValue").ToFloat(0);
                                dataTablePosition.pi4NoPackagesOnPaletts = pNode.GetTextSafe("NoPackagesOnPaletts").ToInt(0);
                                dataTablePosition.pi4KindOfPackageOnPaletts = pNode.GetTextSafe("KindOfPackageOnPaletts").ToInt(0);
                                dataTablePosition.psSignAndNo = pNode.GetTextSafe("SignAndNo");
                                dataTablePosition.pr8FreightWeight = pNode.GetTextSafe("PosWeight").ToFloat();
                                dataTablePosition.pi4PosNo = pNode.GetTextSafe("NumPu").ToInt();

                                // A ConsolidatedPu element without an ObjectId throws here, and
                                // the rest of the import stops.
                                dataTablePosition.pi4Server4OId = ((XmlNode)pNode.Attributes["ObjectId"]).InnerText.ToInt();
                                // In PickupSheet mode four more container fields are read from the
                                // same element; in other modes they keep their defaults.
                                if (CConfig.pCurrent.peAppMode == CConfig.EApplicationMode.PickupSheet)
                                {
                                    dataTablePosition.psLoadUnit = pNode.GetTextSafe("ContainerType");
                                    dataTablePosition.pi4Amount = pNode.GetTextSafe("NumContainer").ToInt();
                                    dataTablePosition.pi4AmountUnits = pNode.GetTextSafe("LoadingContent").ToInt();
                                    dataTablePosition.psPartNr = pNode.GetTextSafe("PartNr");
                                }


                                // The clone takes the same values and is pointed at the clone
                                // order. Both positions are inserted before any package unit,
                                // because the units store the positions' keys.
                                CPosition dataTablePositionClone = CPosition.Clone(dataTablePosition);
                                dataTablePositionClone.pi4OrderOId = dataTableOClone.pi4OId;

                                using (CSQL.LockDb())
                                {
                                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert position"));
                                    CSQL.pDBLocked.Insert(dataTablePosition);   
                                    CSQL.pDBLocked.Insert(dataTablePositionClone);
                                }

                                // PACKAGE **************************
                                XmlNodeList pkNodes = pNode.SelectNodes("Pu");

                                foreach (XmlNode pkNode in pkNodes)
                                {
                                    CPackageUnit dataTablePackageUnit = new CPackageUnit();

                                    // A Pu element without an ObjectId attribute throws here and
                                    // ends the import.
                                    dataTablePackageUnit.pi4ObjectId = ((XmlNode)pkNode.Attributes["ObjectId"]).InnerText.ToInt();
                                    // Each package unit is inserted once under the original
                                    // position and once more, as a clone, under the cloned
                                    // position.
                                    dataTablePackageUnit.pi4PositionOId = dataTablePosition.pi4OId;   
                                    dataTablePackageUnit.pi4BarcodeType = pkNode.GetTextSafe("BarcodeType").ToInt();
                                    dataTablePackageUnit.psBarcode = pkNode.GetTextSafe("Barcode");

                                    using (CSQL.LockDb())
                                    {
                                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert package unit"));
                                        CSQL.pDBLocked.Insert(dataTablePackageUnit);
                                    }
                                    

                                    // The clone is inserted with its own lock, after the original,
                                    // and points at the cloned position.
                                    CPackageUnit dataTablePackageUnitClone = CPackageUnit.Clone(dataTablePackageUnit);
                                    dataTablePackageUnitClone.pi4PositionOId = dataTablePositionClone.pi4OId;  
                                    using (CSQL.LockDb())
                                    {
                                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert package unit"));
                                        CSQL.pDBLocked.Insert(dataTablePackageUnitClone);
                                    }
                                }
                            }
                        }

                        // Tour
                        foreach (XmlNode tNode in orderNode.SelectNodes("TourStop"))
                        {
                             // One CTourStop row is made for each TourStop element. It is inserted
                             // first and then updated up to three more times: for a pick trailer
                             // change, a drop trailer change and a stop address.
                             CTourStop tourStop = new CTourStop();
                             CTrailerChange trailerChange;
                             tourStop.peStatus = CTourStop.EStatus.NEW;
                             // Stops are created only for transport orders that are new. Shipments
                             // skipped as duplicates still get their stop link below, if their
                             // orders exist.
                             int TourStopServerOId = ((XmlNode)tNode.Attributes["ObjectId"]).InnerText.ToInt();
                             tourStop.piTransportOrderOId = dataTableTO.pi4OId;

                             tourStop.psFreetext = tNode.GetTextSafe("RemarkText");
                             tourStop.psName = tNode.GetTextSafe("Name");
                             tourStop.pi4ServerOId = TourStopServerOId;

                             // The sequence goes through ToInt without an explicit default.
                             tourStop.pi4Sequence = tNode.GetTextSafe("Sequence").ToInt();

                             tourStop.psDescription = tNode.GetTextSafe("Description");

                             double latitude = 0;
                             double longitude = 0;
                             // If parsing fails, the coordinate stays at 0. InvariantCulture means
                             // a dot is expected as the decimal separator.
                             double.TryParse(tNode.GetTextSafe("Latitude"), NumberStyles.Any,
                         CultureInfo.InvariantCulture, out latitude);
                             tourStop.dLatitude = latitude;
                             double.TryParse(tNode.GetTextSafe("Longitude"), NumberStyles.Any,
                        CultureInfo.InvariantCulture, out longitude);
                             tourStop.dLongitude = longitude;

                             // The four times use the same {ts '...'} unwrapping as the handling
                             // instructions. An absent or empty element leaves that property at
                             // its default, and unreadable text throws and ends the import.
                             string dateText = tNode.GetTextSafe("RequestedArrivalTime");
                             if (!string.IsNullOrEmpty(dateText))
                             {
                                 dateText = dateText.Replace("{ts ", "");
                                 dateText = dateText.Replace("'", "");
                                 dateText = dateText.Replace("}", "");
                                 tourStop.dtRequestedArrivalTime = DateTime.Parse(dateText);
                             }

                             dateText = tNode.GetTextSafe("ETAArrivalTime");
                             if (!string.IsNullOrEmpty(dateText))
                             {
                                 dateText = dateText.Replace("{ts ", "");
                                 dateText = dateText.Replace("'", "");
                                 dateText = dateText.Replace("}", "");
                                 tourStop.dtETAArrivalTime = DateTime.Parse(dateText);
                             }

                             dateText = tNode.GetTextSafe("ArrivalTime");
                             if (!string.IsNullOrEmpty(dateText))
                             {
                                 dateText = dateText.Replace("{ts ", "");
                                 dateText = dateText.Replace("'", "");
                                 dateText = dateText.Replace("}", "");
                                 tourStop.dtArrivalTime = DateTime.Parse(dateText);
                             }

                             dateText = tNode.GetTextSafe("DepartureTime");
                             if (!string.IsNullOrEmpty(dateText))
                             {
                                 dateText = dateText.Replace("{ts ", "");
                                 dateText = dateText.Replace("'", "");
                                 dateText = dateText.Replace("}", "");
                                 tourStop.dtDepartureTime = DateTime.Parse(dateText);
                             }

                             tourStop.psLocationName = tNode.GetTextSafe("LocationName");

                             // The insert sets tourStop.pi4OId, which the trailer change, the
                             // order links and the later Updates need.
                             using (CSQL.LockDb())
                             {
                                 CSQL.pDBLocked.Insert(tourStop);
                             }

                             // Trailerchange
                             XmlNode ptNode = tNode.SelectSingleNode("PickTrailerStopTourStopOfTrailerChange/TrailerChange");

                            // The stop is inserted first so that its key exists. When a trailer
                            // change is present, the flag is then written with a second Update.
                            if(ptNode != null)
                            {
                                // Setting the flag after the insert needs an extra Update to store
                                // it.
                                tourStop.pbHasTrailerChanges = true;
                                using (CSQL.LockDb())
                                {
                                    CSQL.pDBLocked.Update(tourStop);
                                }

                                trailerChange = new CTrailerChange();

                                trailerChange.pi4TourStopOId = tourStop.pi4OId;

                                // Aus einem TrailerChange die Art des Stops herauslesen
                                if (ptNode.GetTextSafe("DroppedPickup") == "3" || ptNode.GetTextSafe("DroppedPickup") == "4")
                                {
                                    trailerChange.peChangeType = CTrailerChange.EChangeType.Normal;
                                }
                                else
                                {
                                    trailerChange.peChangeType = CTrailerChange.EChangeType.SwapBody;
                                }

                                // The pick branch marks its change as PICK; the drop branch below
                                // uses DROP.
                                trailerChange.peType = CTrailerChange.EType.PICK;

                                double fixLatitude = 0;
                                double fixLongitude = 0;
                                // Missing or unreadable fix coordinates stay 0, because TryParse
                                // writes 0 when it fails.
                                double.TryParse(ptNode.GetTextSafe("FixLatitude"), NumberStyles.Any,
                                      CultureInfo.InvariantCulture, out fixLatitude);
                                // The fix coordinates go only to the trailer change. The stop
                                // keeps the coordinates it had from its own Latitude and
                                // Longitude.
                                tourStop.dLatitude = latitude;
                                double.TryParse(ptNode.GetTextSafe("FixLongitude"), NumberStyles.Any,
                                        CultureInfo.InvariantCulture, out fixLongitude);
                                tourStop.dLongitude = longitude;

                                trailerChange.pdFixLongitude = fixLongitude;
                                trailerChange.pdFixLatitude = fixLatitude;

                                trailerChange.psFixLocationText = ptNode.GetTextSafe("FixLocationText");

                                trailerChange.pbHasToChangeAtFixedLocation = (ptNode.GetTextSafe("HasToChangeAtFixedLocation") == "1");
                                trailerChange.pbIsFreeTrailerChange = (ptNode.GetTextSafe("IsFreeTrailerChange") == "1");

                                trailerChange.psRemarkDriver = ptNode.GetTextSafe("RemarkDriver");

                                // The change is inserted before the trailer, because the trailer
                                // stores the change's key in piTrailerChangeOId.
                                using (CSQL.LockDb())
                                {
                                    CSQL.pDBLocked.Insert(trailerChange);
                                }

                                // Trailer
                                XmlNode trailerNode = ptNode.SelectSingleNode("Trailer");
                                CTrailer trailer = new CTrailer();

                                // A TrailerChange without a Trailer child, or a Trailer without an
                                // ObjectId, throws here.
                                trailer.pi4ServerOId = ((XmlNode)trailerNode.Attributes["ObjectId"]).InnerText.ToInt();
                                // The trailer's text fields may be null when their elements are
                                // missing; only Locked is reduced to a bool, and it is true only
                                // for "1".
                                trailer.psTrailerID = trailerNode.GetTextSafe("TrailerID");
                                trailer.psRemarkDispo = trailerNode.GetTextSafe("RemarkDispo");
                                trailer.pbLocked = (trailerNode.GetTextSafe("Locked") == "1");
                                trailer.piTrailerChangeOId = trailerChange.pi4OId;

                                using (CSQL.LockDb())
                                {
                                    CSQL.pDBLocked.Insert(trailer);
                                }

                            }

                            // A stop can have both a pick and a drop change. Each becomes its own
                            // CTrailerChange row with its own trailer.
                            XmlNode dtNode = tNode.SelectSingleNode("DropTrailerstopTourStopOfTrailerChange/TrailerChange");

                           if(dtNode != null)
                           {
                                // The flag is written again even if the pick branch already set
                                // it.
                                tourStop.pbHasTrailerChanges = true;
                                using (CSQL.LockDb())
                                {
                                    CSQL.pDBLocked.Update(tourStop);
                                }

                                trailerChange = new CTrailerChange();

                                trailerChange.pi4TourStopOId = tourStop.pi4OId;

                                // The rest of this branch reads the same elements as the pick
                                // branch, from the drop node.
                                trailerChange.peType = CTrailerChange.EType.DROP;

                                // Aus einem TrailerChange die Art des Stops herauslesen
                                if(dtNode.GetTextSafe("DroppedPickup") == "3" || dtNode.GetTextSafe("DroppedPickup") == "4")
                                {
                                    trailerChange.peChangeType = CTrailerChange.EChangeType.Normal;
                                }
                                else
                                {
                                    trailerChange.peChangeType = CTrailerChange.EChangeType.SwapBody;
                                }

                                double fixLatitude = 0;
                                double fixLongitude = 0;
                                double.TryParse(dtNode.GetTextSafe("FixLatitude"), NumberStyles.Any,
                                      CultureInfo.InvariantCulture, out fixLatitude);
                                tourStop.dLatitude = latitude;
                                double.TryParse(dtNode.GetTextSafe("FixLongitude"), NumberStyles.Any,
                                        CultureInfo.InvariantCulture, out fixLongitude);
                                tourStop.dLongitude = longitude;

                                trailerChange.pdFixLongitude = fixLongitude;
                                trailerChange.pdFixLatitude = fixLatitude;

                                trailerChange.psFixLocationText = dtNode.GetTextSafe("FixLocationText");

                                trailerChange.pbHasToChangeAtFixedLocation = (dtNode.GetTextSafe("HasToChangeAtFixedLocation") == "1");
                                trailerChange.pbIsFreeTrailerChange = (dtNode.GetTextSafe("IsFreeTrailerChange") == "1");

                                trailerChange.psRemarkDriver = dtNode.GetTextSafe("RemarkDriver");

                                using (CSQL.LockDb())
                                {
                                    CSQL.pDBLocked.Insert(trailerChange);
                                }

                                // Trailer
                                XmlNode trailerNode = dtNode.SelectSingleNode("Trailer");
                                CTrailer trailer = new CTrailer();

                                // As in the pick branch, a missing Trailer child or ObjectId
                                // throws and ends the import.
                                trailer.pi4ServerOId = ((XmlNode)trailerNode.Attributes["ObjectId"]).InnerText.ToInt();
                                trailer.psTrailerID = trailerNode.GetTextSafe("TrailerID");
                                trailer.psRemarkDispo = trailerNode.GetTextSafe("RemarkDispo");
                                trailer.pbLocked = (trailerNode.GetTextSafe("Locked") == "1");
                                trailer.piTrailerChangeOId = trailerChange.pi4OId;

                                using (CSQL.LockDb())
                                {
                                    CSQL.pDBLocked.Insert(trailer);
                                }
                            }

                                // Loading stops link to the row of type Shipment: the original
                                // when the shipment was stored as Shipment, the clone when it was
                                // stored as Pickup. The lookup by server ObjectId also finds
                                // orders from earlier imports.
                                foreach (XmlNode status in tNode.SelectNodes("LoadingShpShipment/Shipment"))
                                {
                                    var _i4ObjectId = ((XmlNode)status.Attributes["ObjectId"]).InnerText.ToInt();

                                    using (CSQL.LockDb())
                                    {
                                        // nur in Order
                                        COrder order = CSQL.pDBLocked.Table<COrder>().Where(o => o.pi4OIdServer == _i4ObjectId && o.peOrderType == EOrderType.Shipment).FirstOrDefault();

                                        // An ObjectId with no stored order of that type is skipped
                                        // without an entry in the result list.
                                        if (order != null)  // Zuordnung im Objekt
                                        {
                                            order.pi4TourStopOId = tourStop.pi4OId;
                                            // psTourStopOIds is a comma-terminated list that grows
                                            // by one entry per stop, for example "12,15,".
                                            // pi4TourStopOId keeps the last stop only.
                                            order.psTourStopOIds = order.psTourStopOIds + tourStop.pi4OId + ",";
                                            // The update runs inside the same lock as the lookup,
                                            // so reading and writing the stop list happen
                                            // together.
                                            CSQL.pDBLocked.Update(order);
                                        }
                                    }
                                }

                                // Unloading/Clone
                                foreach (XmlNode status in tNode.SelectNodes("UnloadingShpShipment/Shipment"))
                                {
                                    // Unloading stops link to the row of type Pickup, the
                                    // counterpart of the loading link. For example, shipment 5002
                                    // stored as Shipment has its clone linked here and its
                                    // original linked at the loading stop.
                                    var _i4ObjectId = ((XmlNode)status.Attributes["ObjectId"]).InnerText.ToInt();
                                    using (CSQL.LockDb())
                                    {
                                        COrder order = CSQL.pDBLocked.Table<COrder>().Where(o => o.pi4OIdServer == _i4ObjectId && o.peOrderType == EOrderType.Pickup).FirstOrDefault();

                                        if (order != null)
                                        {
                                            order.pi4TourStopOId = tourStop.pi4OId;
                                            order.psTourStopOIds = order.psTourStopOIds + tourStop.pi4OId + ",";
                                            CSQL.pDBLocked.Update(order);
                                        }
                                    }
                                }


                                // Only the first Address child of the stop is read.
                                XmlNode tourNode = tNode.SelectSingleNode("Address");

                                    if ( tourNode != null)
                                    {
                                    CAddress address = ImportAddress(tourNode);
                                    if (address != null)
                                    {
                                        using (CSQL.LockDb())
                                        {
                                            // Only the stop's address is inserted in this method.
                                            // Its key is written back to the stop with a further
                                            // Update.
                                            CSQL.pDBLocked.Insert(address);
                                        }
                                        // The key only exists after the insert, so the stop is
                                        // updated once more to store it.
                                        tourStop.pi4DefaultAddressOId = address.pi4OId;
                                        using (CSQL.LockDb())
                                        {
                                            CSQL.pDBLocked.Update(tourStop);
                                        }
                                    }
                                }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure ends the import, and the rows already inserted stay in place. No
                // entries are returned, so none is reported to the server.
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR,"Exception insert order xml: " + ex.StackTrace));
                return null;
            }

            // An empty list is returned when every TransportOrder reference was already stored or
            // no shipments were present. The caller then sends no status.
            return toRethink;
        }

        /// <summary>
        /// Builds a CAddress from the child elements without saving it; each caller decides whether
        /// to insert it. Missing elements give null strings, and Latitude and Longitude go through
        /// ToFloat.
        /// </summary>
        private static CAddress ImportAddress(XmlNode AddressNode)
        {
            CAddress dataTableAddress = new CAddress();

            // An empty CID, or the exact text "null", is treated as no CID at all.
            string cid = AddressNode.GetTextSafe("CID");

                dataTableAddress.psName1 = AddressNode.GetTextSafe("Name1");                 
                dataTableAddress.psName2 = AddressNode.GetTextSafe("Name2");
                dataTableAddress.psStreet1 = AddressNode.GetTextSafe("Street1");
                dataTableAddress.psStreet2 = AddressNode.GetTextSafe("Street2");
                dataTableAddress.psZip = AddressNode.GetTextSafe("ZIP");
                dataTableAddress.psCity= AddressNode.GetTextSafe("City");
                dataTableAddress.psCountry = AddressNode.GetTextSafe("Country");
                dataTableAddress.psTel = AddressNode.GetTextSafe("Tel");
                dataTableAddress.psFax = AddressNode.GetTextSafe("Fax");
                dataTableAddress.psContact = AddressNode.GetTextSafe("Contact");
                dataTableAddress.dLatitude = AddressNode.GetTextSafe("Latitude").ToFloat();
                dataTableAddress.dLogitude = AddressNode.GetTextSafe("Longitude").ToFloat();
            
            try
            {
                // A derived CID, such as Name1 + Street1 + Zip + City, is built into the local
                // variable and never stored. In that case psCID stays unset.
                if (string.IsNullOrEmpty(cid) || cid == "null")
                {
                    cid = dataTableAddress.psName1 + dataTableAddress.psStreet1 + dataTableAddress.psZip + dataTableAddress.psCity;
                }
                else
                {
                    // Only a non-empty CID other than the exact lowercase "null" is stored. "NULL"
                    // would be stored as it is, unlike the case-insensitive AutoAccept test.
                    dataTableAddress.psCID = cid;
                }
            }
            catch (Exception)
            {
                // This only runs if the code above throws, which these string operations cannot
                // do.
                dataTableAddress.psCID = Guid.NewGuid().ToString();
            }
            return dataTableAddress;
        }

        /// <summary>
        /// Called from both exit paths: directly from CloseScanView(true) on the clicking thread,
        /// and inside RunOnUiThread after the lookup.
        /// </summary>
        private void FinishAction()
        {
            // This passes the last code, or null when none has been collected.
            if(BarcodeReadingFinish != null)
                BarcodeReadingFinish.Invoke(m_pxlBarcodes.LastOrDefault());
        }

        #region Barcode Reader
        public static void UpdateButton(string sBarcode)
        {
            // The reader calls this on its own thread, so all list and view changes go through the
            // UI thread in UpdateGUI.
            UpdateGUI(new CBarcode { psBarcode = sBarcode, pbFound = true });
        }

        /// <summary>
        /// For example, scanning "A", "B" and then "A" again leaves m_pxlBarcodes as A, B and
        /// vibrates twice. Scanned codes only go into the lists and the label; the list view
        /// adapter is not updated.
        /// </summary>
        private static void UpdateGUI(CBarcode barcode)
        {
            pInstance.RunOnUiThread(
                () =>
                {

                    // A code scanned twice is ignored, with no vibration and no label update. Both
                    // lists are cleared again in InitForm and in CloseScanView(true).
                    if (!m_lAlreadyScanned.Contains(barcode.psBarcode))
                    {
                        // The code is stored and marked as seen in the same UI callback. Callbacks
                        // on the UI thread run one after another, so a second read of the same
                        // text is checked only after this one is recorded.
                        m_pxlBarcodes.Add(barcode);

                        PIDevice.Vibrate();

                        BarcodeUpdate(barcode);

                        m_lAlreadyScanned.Add(barcode.psBarcode);
                    }
                }
            );
        }

        /// <summary>
        /// Each call creates its own MediaPlayer and releases it in its Completion handler, so
        /// calls that overlap each keep their own player.
        /// </summary>
        public void playSound(Context context)
        {
            MediaPlayer mediaPlayer = MediaPlayer.Create(context, PIResourceRaw.GetIdForResource("horn"));
            mediaPlayer.SetVolume(10, 10);
            mediaPlayer.Completion += (sender, e) => { mediaPlayer.Release(); };
            mediaPlayer.Start();
        }
        #endregion

        /// <summary>
        /// OK has two meanings: in scan mode it starts the lookup, and on the text page it takes
        /// the typed code and returns to the scan page.
        /// </summary>
        private void BtnOk_Click(object sender, EventArgs e)
        {
            // In scan mode, OK ends the screen and starts the server lookup instead of taking text
            // input.
            if (isShowingBarcodeScan)
            {
                // clear is false, so the collected codes are kept for the lookup; end is true,
                // unlike the Back button path.
                CloseScanView(false, true);
                return;
            }

            var barcodeItem = new BarcodeItem();
            barcodeItem.ptScanTime = DateTime.Now;

            // Empty text is accepted and added as an empty code.
            barcodeItem.Barcode = txtBarcode.Text;

            var barcode = new CBarcode();
            barcode.psBarcode = txtBarcode.Text;

           
            // The keyboard is closed before the page changes back.
            InputMethodManager inputManager = (InputMethodManager)GetMForm().GetSystemService(Context.InputMethodService);

            if (inputManager.IsAcceptingText)
            {
                // ToggleSoftInput hides the keyboard only if it is showing, which IsAcceptingText
                // is taken to indicate here.
                inputManager.ToggleSoftInput(0,0);
            }

            // With 6 or more entries, the list height doubles here and halves when the keyboard
            // opens, so these two changes must stay paired.
            if (items.Count >= 6)
            {
                // For example, with 7 entries and a list 400 pixels high, the height becomes 800.
                var height = listView1.Height;
                var tableLayoutParams = listView1.LayoutParameters;
                tableLayoutParams.Height = height * 2;
                listView1.LayoutParameters = tableLayoutParams;
                listView1.RequestLayout();
            }


            // Set before the page changes, so the next OK press starts the lookup.
            isShowingBarcodeScan = true;

            // ShowPrevious returns to the scan page, and btnKeyboard shows the keyboard icon
            // again.
            viewFlipper.ShowPrevious();
            btnKeyboard.SetImageResource(PIResourceExternal.GetIdForResource("tastatur_weiss"));

            listView1.SmoothScrollToPositionFromTop(0,0);
            
            // Manual codes skip the already-scanned check, so the same text can be added more than
            // once.
            m_pxlBarcodes.Add(barcode);
            // The typed code is shown in the list view; scanned codes never reach the adapter.
            adapter.Add(barcodeItem,listView1);
            adapter.NotifyDataSetChanged();
        }


        /// <summary>
        /// Toggles between the scan page and the text entry page. The button icon shows the mode
        /// that a press switches to, and isShowingBarcodeScan tracks the page that is shown.
        /// </summary>
        private void BtnKeyboard_Click(object sender, EventArgs e)
        {
            if (isShowingBarcodeScan)
            {             
                // ShowNext moves to the text entry page.
                viewFlipper.ShowNext();
                btnKeyboard.SetImageResource(PIResourceExternal.GetIdForResource("scannen_weiss"));
                
                isShowingBarcodeScan = false;

                if (items.Count >= 6)
                {
                    var height = listView1.Height;
                    var tableLayoutParams = listView1.LayoutParameters;
                    // For example, with 6 entries and a height of 800 pixels the list drops to
                    // 400, and doubling later gives 800 again. An odd height such as 801 comes
                    // back as 800 because of integer division.
                    tableLayoutParams.Height = height / 2;
                    listView1.LayoutParameters = tableLayoutParams;
                    listView1.RequestLayout();
                }

                // The field is emptied each time the page opens, so a code that was typed and then
                // left by switching back is not kept.
                txtBarcode.Text = "";

                txtBarcode.RequestFocus();
                InputMethodManager inputManager = (InputMethodManager)GetMForm().GetSystemService(Context.InputMethodService);

                if (inputManager != null)
                {
                    // With the Implicit flag the keyboard is only requested, not forced, when the
                    // text field takes focus.
                    inputManager.ShowSoftInput(txtBarcode, ShowFlags.Implicit);
                }
            }
            else
            {
                // This branch leaves the text page without adding a code, undoing the keyboard,
                // height and page changes of the first branch.
                InputMethodManager inputManager = (InputMethodManager)GetMForm().GetSystemService(Context.InputMethodService);

                if (inputManager.IsAcceptingText)
                {
                    inputManager.ToggleSoftInput(0,0);
                }

                if (items.Count >= 6)
                {
                    var height = listView1.Height;
                    var tableLayoutParams = listView1.LayoutParameters;
                    tableLayoutParams.Height = height * 2;
                    listView1.LayoutParameters = tableLayoutParams;
                    listView1.RequestLayout();
                }

                isShowingBarcodeScan = true;
                
                viewFlipper.ShowPrevious();

                btnKeyboard.SetImageResource(PIResourceExternal.GetIdForResource("tastatur_weiss"));
            }
        }
               
        /// <summary>
        /// Static so that UpdateGUI can call it. It reaches the label through pInstance and posts
        /// its own UI callback.
        /// </summary>
        public static void BarcodeUpdate(CBarcode barcode)
        {          
            pInstance.RunOnUiThread(
                () => {

                    // The label turns green and shows the code text. No other method here changes
                    // its colour.
                    pInstance.lblBarcodeScanInfo2.SetTextColor(Android.Graphics.Color.ParseColor("#008800"));
                    pInstance.lblBarcodeScanInfo2.Text = barcode.psBarcode;
                }
            );
        }

        public void barcodeRead(BarcodeReadEvent e, string barcode)
        {
        }

        /// <summary>
        /// Clears a static handler shared with other screens, so it no longer points into this
        /// closed form.
        /// </summary>
        private void FrmBarcodeScan_FormClosed(object sender, EventArgs e)
        {
            BurgerAdapter_Base.EditClick = null;
        }

        private void FrmBarcodeScan_FormShown(object sender, EventArgs e)
        {
         

        }

        /// <summary>
        /// Returns the application-wide list, shared by all forms.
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
        /// Returns the application-wide worker list, shared by all forms.
        /// </summary>
        public override List<IWorkerThread> AllApplicationWorkerThreads()
        {
            return Application.allWorkerThreads;
        }

        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
        {
        }
        private class CreateCallback : Java.Lang.Object, AidcManager.ICreatedCallback
        {
            /// <summary>
            /// Runs once the manager exists. It stores both objects in the static fields and claims
            /// the reader, after which OnBarcodeEvent starts receiving reads.
            /// </summary>
            public void OnCreated(AidcManager p0)
            {
                manager = p0;

                barcodeReader = manager.CreateBarcodeReader();

                // The reader is created and claimed only in this callback. The null check in
                // InitForm finds no reader, as the reader is closed when the form closes.
                StartClaiming();
            }
        }

        /// <summary>
        /// Adapts the reader's listener interface to a plain action, so the reader can call back
        /// into the static UpdateButton.
        /// </summary>
        private class BarcodeListener : Java.Lang.Object, BarcodeReader.IBarcodeListener
        {
            public System.Action<string> pBarcodeReadAction { get; set; }

            public BarcodeListener(Action<string> BarcodeReadAction) : base()
            {
                pBarcodeReadAction = BarcodeReadAction;
            }

            public void OnBarcodeEvent(BarcodeReadEvent p0)
            {
                // BarcodeData is the decoded text. The action passes it to UpdateButton, which
                // hands it on to UpdateGUI.
                pBarcodeReadAction.Invoke(p0.BarcodeData);
            }

            /// <summary>
            /// Failed reads are ignored: no code is added and nothing is shown.
            /// </summary>
            public void OnFailureEvent(BarcodeFailureEvent p0)
            {
            }
        }
    }
}
