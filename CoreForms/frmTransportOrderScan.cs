/*
 * Runs a camera barcode scan on a custom overlay and uses the most recently scanned or typed code
 * to fetch a transport order from a service. The returned XML is stored in the local SQLite
 * database as a transport order with its orders, handling instructions, positions, package units,
 * tour stops, trailer changes and addresses. Scanned codes live in static lists that InitForm
 * creates and clears, ResultAction and manual entry fill, and CloseScanView either discards or
 * hands to a waiting dialog running GetTransportOrderAction. InitForm has to run first, because it
 * sets the static instance, the scanner, the timer and every overlay view that later handlers use.
 * Each import outcome for a shipment is reported to the service as "serverId|resultCode".
 */
using System;
using System.Drawing;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using System.Collections.Generic;
using GUILayer;
using ZXing.Mobile;
using Android.Content;
using RalleVo;
using ZXing;
using System.Linq;
using System.Threading;
using Android.OS;
using Android.Hardware;
using Android.Media;
using Garralia.Brc.Android;
using Android.Views.InputMethods;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using System.Xml;
using System.Timers;
using SQLite;
using System.Linq.Expressions;
using ThreadInterface;
using System.Globalization;

namespace CoreForms
{
	/// <summary>
	/// Scanner form whose layout is inflated as a ZXing custom overlay, not set as a normal content
	/// view, so every view is looked up on zxingOverlay.
	/// </summary>
	public class frmTransportOrderScan : PIForm
	{
		/// <summary>
		/// Numeric codes joined to shipment ids in the import result list: SUCCESS is 1, so
		/// ORDER_IS_ALREADY_IMPORTED becomes 3 when cast to int.
		/// </summary>
		public enum EOrderImportResult
		{
			SUCCESS = 1,
			TRANSPORT_ORDER_TYPE_MISSMATCH,
			ORDER_IS_ALREADY_IMPORTED,
		}
		/// <summary>
		/// One-second timer started in InitForm. Every path that closes the scanner disposes it.
		/// </summary>
		public System.Timers.Timer t1;

		Android.Hardware.Camera camera ;

		MobileBarcodeScanner scanner;
		public View zxingOverlay;
		frmWaitingDialog waitingDialog;
		ListView left_drawer;
		public static int m_iVolumeBeep;
		public static int m_iAllowedBarcodes;
		ImageButton imageButton1;

		ImageButton btnOk;
		ImageButton btnKeyboard;

		ImageButton btnPackageDmg;
		ImageButton btnPackageOk;
		ImageButton btnGoBack;
		ListView listView1;
		ViewFlipper viewFlipper;
		// we need an adapter for the listview
		List<BarcodeItem> items;
		EditText txtBarcode;
		/// <summary>
		/// True while the flipper shows the camera page and false while it shows manual entry.
		/// BtnOk_Click and BtnKeyboard_Click branch on it and toggle it.
		/// </summary>
		bool isShowingBarcodeScan = true;
		BarcodeMasterAdapter<BarcodeItem> adapter = null;

		

		/// <summary>
		/// Codes collected in this scan session, in scan order. GetTransportOrderAction and
		/// FinishAction use only the last entry.
		/// </summary>
		public static List<CBarcode> m_pxlBarcodes;

		public Android.App.Activity pZxingActivity { get; set; }
		frmPackageScanItem packageScan;
		const string FOCUS_MODE_CONTINUOUS_PICTURE = "continuous-picture";

		private ISurfaceHolder mHolder;


		public static Context m_Context;
		private int m_width;
		private int m_height;
		public static frmTransportOrderScan pInstance { get; set; }
		private string pItemColor = null;
		private string pTextColor = null;
		private string pButtonColor = null;

		public bool isDamaged { get; set; }

		int[] m_rgbData;
		public static List<RalleVo.IBarcodeScanListener> m_barcodeReadListenerList;

		/// <summary>
		/// Raw texts already accepted, used by ResultAction to ignore repeat reads of the same code
		/// during continuous scanning.
		/// </summary>
		public static List<string> m_lAlreadyScanned;
		public static Garralia.Brc.Android.BarcodeReader barcodeReader = null;
		public static PIFrameLayout frameLayout = null;

		public bool showCamera { get; set; }
		/// <summary>
		/// Optional callback that FinishAction invokes with the last collected barcode, or null
		/// when none was collected.
		/// </summary>
		public Action<CBarcode> BarcodeReadingFinish;

		public TextView lblTitle;
		public TextView lblBarcodeScanInfo2;

		public CTourStop pTourStop { get; set; }
		/// <summary>
		/// Sets up colours, the scanner overlay, button handlers and the list adapter, then starts
		/// continuous scanning and resets the static barcode lists. pInstance is set first because
		/// the static BarcodeUpdate reaches the form through it.
		/// </summary>
		public override void InitForm()
		{
			frmTransportOrderScan.pInstance = this;

			// Custom colours are read only for these three customer settings and only when the
			// driver's unit supplies a colour set. Otherwise the three colour strings stay null
			// and every SetBackgroundColor call below is skipped.
			if (Application.peCustomerSetting == Application.ECustomerSetting.QUAVEVIO || Application.peCustomerSetting == Application.ECustomerSetting.JALVARO ||Application.peCustomerSetting == Application.ECustomerSetting.TEST2)
			{
				CAppColor appColor = CDriver.GetCurrentDriver().pOU.GetAppColor;
				if (appColor != null)
				{
					this.pItemColor = appColor.psPopupBackgroundColor;
					this.pTextColor = appColor.psButtonTextColor;
					this.pButtonColor = appColor.psButtonColor;
				}

			}

			// ZXing needs the Android application registered before a scanner is created.
			MobileBarcodeScanner.Initialize(((Android.App.Activity)GetMForm()).Application);
			t1 = new System.Timers.Timer(1000);
			t1.Elapsed += OnTimeEvent;
			t1.Enabled = true;

			scanner = new MobileBarcodeScanner();


			scanner.UseCustomOverlay = true;


			this.FormClosed += FrmBarcodeScanMaster_FormClosed;


			// The overlay view is inflated here, before any FindViewById call on it and before it
			// is handed to the scanner as CustomOverlay.
			zxingOverlay = LayoutInflater.FromContext(GetMForm())
		.Inflate(PIResourceExternal.GetLayoutResource("frmtransportorderscan"), null);

			this.FormShown += FrmBarcodeScan_FormShown;
			this.FormClosed += FrmBarcodeScan_FormClosed;
			if (this.pButtonColor != null)
				((View)zxingOverlay.FindViewById<LinearLayout>(PIResourceExternal.GetId("layTitle"))).SetBackgroundColor(Android.Graphics.Color.ParseColor(this.pButtonColor));

			btnGoBack = zxingOverlay.FindViewById<ImageButton>(PIResourceExternal.GetId("btnGoBack"));
			if (this.pButtonColor != null)
				((ImageButton)btnGoBack).SetBackgroundColor(Android.Graphics.Color.ParseColor(this.pButtonColor));
			btnGoBack.Click += BtnGoBack_Click;

			this.lblTitle = this.zxingOverlay.FindViewById<TextView>(PIResourceExternal.GetId("lblTitle"));
			this.lblTitle.Text = base.GetRes("TitleLabelTOrderScan");

			this.lblBarcodeScanInfo2 = this.zxingOverlay.FindViewById<TextView>(PIResourceExternal.GetId("lblBarcodeScanInfo2"));

			this.viewFlipper = zxingOverlay.FindViewById<ViewFlipper>(PIResourceExternal.GetId("viewSwitcher"));
			this.txtBarcode = (EditText)zxingOverlay.FindViewById<EditText>(PIResourceExternal.GetId("txtBarcode"));
			this.btnKeyboard = (ImageButton)zxingOverlay.FindViewById<ImageButton>(PIResourceExternal.GetId("btnKeyboard"));
			this.btnOk = (ImageButton)zxingOverlay.FindViewById<ImageButton>(PIResourceExternal.GetId("btnOk"));


			btnKeyboard.Click += BtnKeyboard_Click;
			if (this.pButtonColor != null)
				((ImageButton)btnKeyboard).SetBackgroundColor(Android.Graphics.Color.ParseColor(this.pButtonColor));

			btnOk.Click += BtnOk_Click;
			if (this.pButtonColor != null)
				((ImageButton)btnOk).SetBackgroundColor(Android.Graphics.Color.ParseColor(this.pButtonColor));

			listView1 = (ListView)zxingOverlay.FindViewById<ListView>(PIResourceExternal.GetId("listView1"));
			items = new List<BarcodeItem>();
			// The adapter wraps the items list itself, so the items.Count checks in the button
			// handlers see what the adapter holds.
			adapter = new BarcodeMasterAdapter<BarcodeItem>(GetMForm(), items);
			((ListView)listView1).Adapter = adapter;
			scanner = new MobileBarcodeScanner();
			scanner.UseCustomOverlay = true;
			scanner.CustomOverlay = zxingOverlay;
			// AutoRotate is off, and after a read the scanner waits 2000 ms before it reports the
			// next result.
			MobileBarcodeScanningOptions options = new MobileBarcodeScanningOptions();
			options.AutoRotate = false;
			options.DelayBetweenContinuousScans = 2000;

			// ResultAction runs for each read, FinishAction when scanning ends, and
			// FormShownAction when the scanner's own activity appears.
			scanner.ScanContinuously(options, ResultAction, FinishAction, FormShownAction);

			m_Context = ELActivity.pLastCreatedForm.ApplicationContext;

			m_barcodeReadListenerList = new List<RalleVo.IBarcodeScanListener>();


			// The lists are static and survive across form instances, so they are created only
			// once and then cleared, and each scan session starts empty.
			if (m_lAlreadyScanned == null) { m_lAlreadyScanned = new List<string>(); }
			if (m_pxlBarcodes == null) { m_pxlBarcodes = new List<CBarcode>(); }
			m_lAlreadyScanned.Clear();
			m_pxlBarcodes.Clear();
		}


		private void OnTimeEvent(Object source, ElapsedEventArgs e)
		{
		}
		private void FrmBarcodeScanMaster_FormClosed(object sender, EventArgs e)
		{

		}

		void BtnGoBack_Click(object sender, EventArgs e)
		{
			CloseScanView(true);
		}

		bool pbEnd = false;

		/// <summary>
		/// With clear set, the collected codes are discarded and the scanner and timer are closed
		/// without any lookup. Otherwise a waiting dialog is shown that runs
		/// GetTransportOrderAction. The end flag is only stored in pbEnd.
		/// </summary>
		public void CloseScanView(bool clear = false, bool end = false)
		{
			pbEnd = end;
			if (clear)
			{
				if (m_pxlBarcodes != null)
				{
					m_pxlBarcodes.Clear();
				}
				if (m_lAlreadyScanned != null)
				{
					m_lAlreadyScanned.Clear();
				}
				scanner.FinishForm();
				scanner.Cancel();
				if (t1 != null)
				{
					t1.Dispose();
				}
			}
			else {
				
				
				// The dialog is created through pInstance, the form most recently initialised. Its
				// action posts its UI work with RunOnUiThread.
				waitingDialog = (frmWaitingDialog)pInstance.CreateForm(typeof(frmWaitingDialog));
				waitingDialog.pWaitingAction = GetTransportOrderAction;

				waitingDialog.pbNoLogin = true;
				waitingDialog.Show();
			}
		}

		/// <summary>
		/// Looks up the last collected barcode at the service and imports the result. Every exit
		/// closes the dialog and the scanner and disposes the timer, so the form always leaves the
		/// scan screen whatever the outcome.
		/// </summary>
		private void GetTransportOrderAction()
		{
			// This uses the most recent scanned barcode. The list is filled by ResultAction, and
			// an empty list closes the dialog and the scanner without a lookup.
			CBarcode lastBarcode = m_pxlBarcodes.LastOrDefault();
			if (lastBarcode == null)
			{
				RunOnUiThread(() => { waitingDialog.Close(true); scanner.FinishForm(); scanner.Cancel(); if (t1 != null) t1.Dispose(); return; });
				return;
			}
			// The barcode text is sent as the search key. The reply string carries both a return
			// code and the XML that is parsed below.
			string res = PIDevice.GetTransportOrderWithSearchFromService(lastBarcode.psBarcode);

			// Any code other than Ok skips the import and falls through to the final close.
			if (PIDevice.GetReturnCode(res) == PIDevice.EResultCodes.Ok)
			{
				if (String.IsNullOrEmpty(res))
				{
					RunOnUiThread(() => { waitingDialog.Close(true); scanner.FinishForm(); scanner.Cancel(); if (t1 != null) t1.Dispose(); return; });
					return;
				}

				// A null or empty list means nothing was imported or the import failed, and then
				// no status update is sent.
				List<String> ids = ImportTourOrdersXML(res);
				if(ids != null && ids.Count > 0){
					PIDevice.UpdateTodoStatus(ids);
				}

				RunOnUiThread(() => { waitingDialog.Close(true); scanner.FinishForm(); scanner.Cancel(); if (t1 != null) t1.Dispose(); return; });

				return;
			}


			RunOnUiThread(() => { waitingDialog.Close(true); scanner.FinishForm(); scanner.Cancel(); if (t1 != null) t1.Dispose(); return; });

			return;
		}


		/// <summary>
		/// Parses the reply and starts the full import only if at least one TransportOrder has a
		/// TransportOrderType whose NameResourceValue is exactly "TourStop Load". Otherwise it
		/// returns null. The whole XML is passed on, so orders of other types in the same reply are
		/// imported as well.
		/// </summary>
		private List<string> ImportTourOrdersXML(string resultXML) {
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(resultXML);

			List<string> returnListIds = null;

			// Stops at the first match, so the import runs once even when several transport orders
			// qualify.
			foreach(XmlNode node in doc.SelectNodes("/TransportOrdersTourStop-XML/TransportOrder")){
				if(node.SelectSingleNode("TransportOrderType").GetTextSafe("NameResourceValue") == "TourStop Load"){
					returnListIds = ImportOrdersXMLTour(resultXML);
					break;
				}
			}
			return returnListIds;
		}

		/// <summary>
		/// Inserts each transport order that is not yet stored, along with its shipments, stops and
		/// trailer changes, and returns "serverId|code" strings for the shipments. Rows are written
		/// one at a time as they are built, with no transaction around them.
		/// </summary>
		private List<string> ImportOrdersXMLTour(string resultXML){
			Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Import transportorder with tour stopsxml"));

			List<string> toReturnIDs = new List<string>();

			try
			{

				XmlDocument doc = new XmlDocument();
				doc.LoadXml(resultXML);

				// A transport order whose Reference already exists locally is skipped entirely and
				// adds no ids to the result.
				foreach (XmlNode node in doc.SelectNodes("/TransportOrdersTourStop-XML/TransportOrder"))
				{
					string psReference = node.GetTextSafe("Reference");

					CTransportOrder transportOrder = CSQL.pDBLocked.Table<CTransportOrder>().Where(t => t.psReference == psReference).FirstOrDefault();

					if (transportOrder == null)
					{
						CTransportOrder cTransportOrder = null;

						cTransportOrder = new CTransportOrder();


						cTransportOrder.pi4DriverOId = CDriver.GetCurrentDriver().pi4OId;

						// A missing or unparsable GeoTrackInterval falls back to 900000.
						cTransportOrder.pi4GeoUpdateInterval = node.GetTextSafe("GeoTrackInterval") != null ? node.GetTextSafe("GeoTrackInterval").ToInt(900000) : 900000;
						cTransportOrder.peTransportOrderStatus = CTransportOrder.ETransportOrderStatus.New;

						cTransportOrder.psReference = psReference;

						cTransportOrder.psTrailerID = node.GetTextSafe("TrailerID");
						cTransportOrder.psVehicleID = node.GetTextSafe("VehicleID");


						cTransportOrder.pi4ServerOId = node.Attributes["ObjectId"].InnerText.ToInt();

						cTransportOrder.psImportTNAlias = node.GetTextSafe("ImportTNAlias");
						cTransportOrder.psTransportEnd = node.GetTextSafe("TransportEnd");

						cTransportOrder.psTransportStart = node.GetTextSafe("TransportStart");

						// Flag elements count as true only for the exact text "1". Any other value
						// or a missing element gives false.
						cTransportOrder.pbIsOnLocationStart = node.GetTextSafe("IsOnLocationStart") == "1" ? true : false;
						cTransportOrder.pbHasArrivedLocationEnd = node.GetTextSafe("HasArrivedLocationEnd") == "1" ? true : false;
						cTransportOrder.pbHasLeftLocationStart = node.GetTextSafe("HasLeftLocationStart") == "1" ? true : false;

						cTransportOrder.pi2NoOfTrailerChanges = node.GetTextSafe("NoOfTrailerChanges").ToInt();

						cTransportOrder.pi4ExternalOId = node.GetTextSafe("ExternalOId").ToInt();

						// Only "Z", "V" and "D" map to a roll card type. Empty, missing or any
						// other text gives NONE.
						string sRollType = node.GetTextSafe("RollkartenTyp");
						if (!String.IsNullOrEmpty(sRollType))
						{
							switch (sRollType)
							{
								case "Z":
									cTransportOrder.peRollcardType = CTransportOrder.ERollcardType.Z;
									break;
								case "V":
									cTransportOrder.peRollcardType = CTransportOrder.ERollcardType.V;
									break;
								case "D":
									cTransportOrder.peRollcardType = CTransportOrder.ERollcardType.D;
									break;
								default:
									cTransportOrder.peRollcardType = CTransportOrder.ERollcardType.NONE;
									break;
							}
						}
						else
						{
							cTransportOrder.peRollcardType = CTransportOrder.ERollcardType.NONE;
						}
						XmlNode child = node.SelectSingleNode("TransportOrderType");
						cTransportOrder.peTransportOrderType = CTransportOrder.ETransportOrderType.None;

						lock (CSQL.pDBLocked)
						{
							Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert new transport order"));
							CSQL.pDBLocked.Insert(cTransportOrder);
						}

						// Set when any stored transport order has type None, and the order
						// inserted just above does. When set, every shipment's ObjectId is first
						// added with SUCCESS, before the per-shipment checks below add their own
						// entries.
						bool bHasTourStopOrder = false;
						lock (CSQL.pDBLocked)
						{
							foreach (var to in CSQL.pDBLocked.Table<CTransportOrder>().ToList())
							{
								if (to.peTransportOrderType == CTransportOrder.ETransportOrderType.None)
								{
									bHasTourStopOrder = true;
									break;
								}
							}
						}

						if (bHasTourStopOrder)
						{
							foreach (XmlNode shipmentNode in node.SelectNodes("Shipment"))
							{
								string shipmentNo = shipmentNode.GetTextSafe("Reference");

								int shipmentId = shipmentNode.Attributes["ObjectId"].InnerText.ToInt(0);

								toReturnIDs.Add(shipmentId + "|"+(int)EOrderImportResult.SUCCESS);
							}

						}

						// A shipment counts as already imported when a stored order has its
						// ObjectId as pi4OIdServer or its ServerOId as pi4OIdTranspoDispoServer.
						// It is then reported with code 3 and skipped. bTaken is reset before
						// continue, so it never carries over to the next shipment.
						bool bTaken = false;
						foreach (XmlNode shipmentNode in node.SelectNodes("Shipment"))
						{
							int serverId = shipmentNode.Attributes["ObjectId"].InnerText.ToInt();

							List<COrder> lTemp = CSQL.pDBLocked.Table<COrder>().Where(o => o.pi4OIdServer == serverId).ToList();
							if (lTemp.Count > 0)
							{
								bTaken = true;
							}
							if (bTaken)
							{
								toReturnIDs.Add(serverId + "|"+(int)EOrderImportResult.ORDER_IS_ALREADY_IMPORTED);
								bTaken = false;
								continue;
							}

							int tdId = shipmentNode.GetTextSafe("ServerOId").ToInt(0);

							List<COrder> orderList = CSQL.pDBLocked.Table<COrder>().ToList();
							if (orderList != null && orderList.Count > 0 && orderList.Where(o => o.pi4OIdTranspoDispoServer == tdId).ToList().Count > 0)
							{
								toReturnIDs.Add(serverId + "|"+(int)EOrderImportResult.ORDER_IS_ALREADY_IMPORTED);
								bTaken = false;
								continue;
							}

							// From here the shipment is new. It is reported as SUCCESS before any
							// of its rows are written.
							COrder cOrder = new COrder();

							cOrder.pxtCreationDate = DateTime.Now;
							List<CInstruction> Instructions = new List<CInstruction>();

							toReturnIDs.Add(serverId + "|"+(int)EOrderImportResult.SUCCESS);

							cOrder.pi4OTransportOrderId = cTransportOrder.pi4OId;
							cOrder.peOrderBadgeState = COrder.EOrderBadgeState.New;

							cOrder.pi4SequenceOnTransportOrder = shipmentNode.GetTextSafe("SequenceOnTransportOrder").ToInt();

							// The ShipmentType code is cast straight to the enum. Any value other
							// than Pickup or Shipment becomes Pickup.
							COrder.EOrderType eOrderType = (COrder.EOrderType)shipmentNode.SelectSingleNode("ShipmentType").GetTextSafe("Code").ToInt();
							if ((eOrderType != COrder.EOrderType.Pickup) && eOrderType != COrder.EOrderType.Shipment)
							{
								eOrderType = COrder.EOrderType.Pickup;
							}


							cOrder.peOrderType = eOrderType;

							string sMOT = shipmentNode.GetTextSafe("ModeOfTransportation");

							if (!string.IsNullOrEmpty(sMOT))
							{
								switch (sMOT)
								{
									case "V":
										cOrder.peModeOfTransportation = COrder.EModeOfTransportation.V;
										break;
									case "L":
										cOrder.peModeOfTransportation = COrder.EModeOfTransportation.L;
										break;
									default:
										cOrder.peModeOfTransportation = COrder.EModeOfTransportation.NONE;
										break;
								}
							}
							else
							{
								cOrder.peModeOfTransportation = COrder.EModeOfTransportation.NONE;
							}


							//To be sure AutoAccept is available, script shouldn't compare with string.Empty
							if (shipmentNode.GetTextSafe("AutoAccept") == null || shipmentNode.GetTextSafe("AutoAccept").ToLower() == "null")
							{
								cOrder.peRecordState = COrder.ERecordState.New;
							}
							else
							{
								if (shipmentNode.GetTextSafe("AutoAccept") == "N" && cOrder.peOrderType != COrder.EOrderType.Shipment)
								{
									cOrder.peRecordState = COrder.ERecordState.New;
								}
								else
								{
									cOrder.peRecordState = COrder.ERecordState.Accept;
								}
							}

							// AutoAccept that is missing or "null" in any case gives New, "N" on a
							// non-Shipment order gives New, and anything else gives Accept. The
							// transport order setting overrides all of these to Accept. Example:
							// "N" on a Shipment order gives Accept.
							if (cTransportOrder.pSetting != null && cTransportOrder.pSetting.pbPickupPVAutoAccept)
							{
								cOrder.peRecordState = COrder.ERecordState.Accept;
							}

							string sShipmentNo = shipmentNode.GetTextSafe("ShipmentNo");
							cOrder.psReference = sShipmentNo;
							cOrder.psAvisNo = shipmentNode.GetTextSafe("AvisNo");
							// For this customer, Reference2 combines two elements. With both
							// present the result is Referenz2, a newline, then WerkAbladeStelle.
							// With one present it is that one alone.
							if (Application.peCustomerSetting == Application.ECustomerSetting.BRIVEVIO)
							{
								if (String.IsNullOrEmpty(shipmentNode.GetTextSafe("WerkAbladeStelle")))
								{
									cOrder.psReference2 = shipmentNode.GetTextSafe("Referenz2");
								}
								else if (String.IsNullOrEmpty(shipmentNode.GetTextSafe("Referenz2")))
								{
									cOrder.psReference2 = shipmentNode.GetTextSafe("WerkAbladeStelle");
								}
								else {
									cOrder.psReference2 = shipmentNode.GetTextSafe("Referenz2") + "\n" + shipmentNode.GetTextSafe("WerkAbladeStelle");
								}
							}
							else {
								cOrder.psReference2 = shipmentNode.GetTextSafe("Referenz2");
							}

							cOrder.pi4OIdTranspoDispoServer = (int)((long)shipmentNode.GetTextSafe("ServerOId").ToInt());
							cOrder.pi4OIdServer = shipmentNode.Attributes["ObjectId"].InnerText.ToInt();
							cOrder.psPostageCode = shipmentNode.GetTextSafe("PostageCode");

							cOrder.pr4GrossWeight = (float)(shipmentNode.GetTextSafe("GrossWeightUnit").ToFloat());
							cOrder.pi4GrossWeightUnit = shipmentNode.GetTextSafe("GrossWeightUnit").ToInt();
							cOrder.pr4ValueOfGoods = (float)(shipmentNode.GetTextSafe("GoodsValueAmount").ToFloat());
							cOrder.pr4InsuranceValue = (float)(shipmentNode.GetTextSafe("InsuranceValueAmount").ToFloat());
							cOrder.pr4COD = (float)(shipmentNode.GetTextSafe("CODValueAmount").ToFloat());

							cOrder.psFreetext = shipmentNode.GetTextSafe("Freetext");

							cOrder.pbFirstView = true;


							// Instructions are numbered 0, 1, 2 in document order. They are saved
							// only after the order has been inserted and given its id.
							XmlNodeList instructionNodes = shipmentNode.SelectNodes("HandlingInstructions/HInstruction");
							if (instructionNodes != null)
							{
								int sequence = 0;
								foreach (XmlNode node2 in instructionNodes)
								{
									CInstruction instruction = new CInstruction();

									instruction.pi4Sequence = sequence;
									instruction.psCode = node2.GetTextSafe("HICode");
									instruction.psText = node2.GetTextSafe("Text");

									// A date wrapped as {ts '…'} has the wrapper and quotes
									// stripped before DateTime.Parse. Text that still cannot be
									// parsed throws, which ends the whole import through the catch
									// below.
									String dateTemp = node2.GetTextSafe("Date");
									if (String.IsNullOrEmpty(dateTemp))
									{
										instruction.pbDateAvailable = false;
									}
									else {
										instruction.pbDateAvailable = true;

										dateTemp = dateTemp.Replace("{ts ", "");
										dateTemp = dateTemp.Replace("'", "");
										dateTemp = dateTemp.Replace("}", "");
										instruction.pxsDate = DateTime.Parse(dateTemp);
									}
									sequence++;
									Instructions.Add(instruction);
								}
							}

							if (!String.IsNullOrEmpty(shipmentNode.GetTextSafe("DescText1")))
							{
								cOrder.psDescription1 = shipmentNode.GetTextSafe("DescText1");
							}


							if (!String.IsNullOrEmpty(shipmentNode.GetTextSafe("DescText2")))
							{
								cOrder.psDescription2 = shipmentNode.GetTextSafe("DescText2");
							}

							// The combined description is DescText1, then " " plus DescText2, "
							// Ladestelle:" plus LoadingPlace and " Entladestelle:" plus
							// UnloadingPlace, each added only when non-empty.
							cOrder.psDescription = shipmentNode.GetTextSafe("DescText1");
							if (!String.IsNullOrEmpty(shipmentNode.GetTextSafe("DescText2")))
								cOrder.psDescription += " " + shipmentNode.GetTextSafe("DescText2");

							if (!String.IsNullOrEmpty(shipmentNode.GetTextSafe("LoadingPlace")))
								cOrder.psDescription += " Ladestelle:" + shipmentNode.GetTextSafe("LoadingPlace");
							if (!String.IsNullOrEmpty(shipmentNode.GetTextSafe("UnloadingPlace")))
								cOrder.psDescription += " Entladestelle:" + shipmentNode.GetTextSafe("UnloadingPlace");

							cOrder.pr4GrossWeight = shipmentNode.GetTextSafe("GrossWeightValue").ToFloat();

							cOrder.pbHazardousMaterials = (shipmentNode.GetTextSafe("HazardousMaterials") == "1");

							// Premium orders are joined as id|text or just id, separated by '#'.
							// Example: 7 with text "X" and 9 without give "7|X#9#", and the
							// trailing '#' is then cut to "7|X#9".
							XmlNode premiumNode = shipmentNode.SelectSingleNode("PremiumOrders");
							string sPremiumOrder = "";
							if (premiumNode != null)
							{
								foreach (XmlNode pNode in premiumNode.SelectNodes("POrder"))
								{
									string sPOrderId = pNode.GetTextSafe("POrderId");
									string sPOrderText = pNode.GetTextSafe("POrderText");

									if (sPOrderText != null && sPOrderText != "")
									{
										sPremiumOrder = sPremiumOrder + sPOrderId + "|" + sPOrderText + "#";
									}
									else {
										sPremiumOrder = sPremiumOrder + sPOrderId + "#";
									}
								}

								if (sPremiumOrder != "")
								{
									sPremiumOrder = sPremiumOrder.Substring(0, sPremiumOrder.Length - 1);
								}
							}

							cOrder.psPremiumOrder = sPremiumOrder;

							// The slot text is left empty only when From and To are both exactly
							// empty strings. Otherwise it is built from resource labels around the
							// two values.
							XmlNode timeSlotNode = shipmentNode.SelectSingleNode("TimeSlot");

							if (timeSlotNode != null)
							{
								string sFrom = timeSlotNode.GetTextSafe("From");
								string sTo = timeSlotNode.GetTextSafe("To");

								if (sFrom == "" && sTo == "")
								{
									cOrder.psTimeSlot = "";
								}
								else {
									cOrder.psTimeSlot = base.GetRes("OrderDetail_OrderTimeSlot") + " " + base.GetRes("OrderDetail_OrderTimeSlotFrom") + " " + sFrom + " - " + base.GetRes("OrderDetail_OrderTimeSlotTo") + " " + sTo;

								}
							}
							else {
								cOrder.psTimeSlot = "";
							}

							// Each shipment is stored twice, as the order and as a clone marked
							// pbIsClone with the opposite type, Pickup for Shipment and Shipment
							// for Pickup.
							COrder cOrderClone = COrder.Clone(cOrder);
							cOrderClone.pbIsClone = true;

							cOrderClone.peOrderType = cOrderClone.peOrderType == COrder.EOrderType.Pickup ? COrder.EOrderType.Shipment : COrder.EOrderType.Pickup;

							// The original is inserted first because its generated pi4OId becomes
							// the clone's pi4MasterOrderId.
							lock (CSQL.pDBLocked)
							{
								Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert new order"));
								CSQL.pDBLocked.Insert(cOrder);
								cOrderClone.pi4MasterOrderId = cOrder.pi4OId;
								CSQL.pDBLocked.Insert(cOrderClone);
							}

							int originalId = cOrderClone.pi4OId;
							int newId = cOrder.pi4OId;

							// Instructions are attached to the original order only, not to the
							// clone.
							foreach (CInstruction inst in Instructions)
							{
								inst.pi4OrderOId = cOrder.pi4OId;
							}
							lock (CSQL.pDBLocked)
							{
								CSQL.pDBLocked.InsertAll(Instructions);
							}

							XmlNode recipientAddressNode = null;
							XmlNode senderAddressNode = null;
							XmlNode shipperAddress = null;
							XmlNode consignorAddress = null;
							XmlNode consigneeAddress = null;

							// Address blocks are picked by AddressType: Consignee fills both the
							// recipient and consignee fields, and Shipper fills both the sender
							// and shipper fields.
							recipientAddressNode = shipmentNode.SelectSingleNode("Address[AddressType/NameResourceValue='Consignee']");
							senderAddressNode = shipmentNode.SelectSingleNode("Address[AddressType/NameResourceValue='Shipper']");
							consignorAddress = shipmentNode.SelectSingleNode("Address[AddressType/NameResourceValue='Consignor']");
							shipperAddress = shipmentNode.SelectSingleNode("Address[AddressType/NameResourceValue='Shipper']");
							consigneeAddress = shipmentNode.SelectSingleNode("Address[AddressType/NameResourceValue='Consignee']");

							if (recipientAddressNode != null)
							{
								cOrder.pRecipientAddress = ImportAddress(recipientAddressNode);
							}

							if (senderAddressNode != null)
							{
								cOrder.pSenderAddress = ImportAddress(senderAddressNode);
							}

							if (shipperAddress != null)
							{
								cOrder.pShipperAddress = ImportAddress(shipperAddress);
							}

							if (consignorAddress != null)
							{
								cOrder.pConsignorAddress = ImportAddress(consignorAddress);
							}

							if (consigneeAddress != null)
							{
								cOrder.pConsigneeAddress = ImportAddress(consigneeAddress);
							}

							// Each ConsolidatedPu becomes a position on the original order plus a
							// copy on the clone. Each Pu under it becomes a package unit under
							// both positions.
							foreach (XmlNode posNode in shipmentNode.SelectNodes("ConsolidatedPu"))
							{
								CPosition cPos = new CPosition();
								cPos.pi4OrderOId = cOrder.pi4OId;
								cPos.psPackageCode = posNode.GetTextSafe("PackageCode");
								cPos.psContentDesc = posNode.GetTextSafe("ContentDesc");
								cPos.psTLPackageCode = posNode.GetTextSafe("TLPackageCode");
								cPos.pr8GrossWeight = (double)posNode.GetTextSafe("GrossWeightValue").ToFloat();
								cPos.pi4NoPackagesOnPaletts = posNode.GetTextSafe("NoPackagesOnPaletts").ToInt();
								cPos.pi4KindOfPackageOnPaletts = posNode.GetTextSafe("KindOfPackageOnPaletts").ToInt();
								cPos.psSignAndNo = posNode.GetTextSafe("SignAndNo");
								cPos.pr8FreightWeight = (double)posNode.GetTextSafe("PosWeight").ToFloat();
								cPos.pi4PosNo = posNode.GetTextSafe("NumPu").ToInt();
								cPos.pi4Server4OId = posNode.Attributes["ObjectId"].InnerText.ToInt();

								// The load unit fields are read only in PickupSheet mode.
								if (CConfig.pCurrent.peAppMode == CConfig.EApplicationMode.PickupSheet)
								{
									cPos.psLoadUnit = posNode.GetTextSafe("ContainerType");
									cPos.pi4Amount = posNode.GetTextSafe("NumContainer").ToInt();
									cPos.pi4AmountUnits = posNode.GetTextSafe("LoadingContent").ToInt();
									cPos.psPartNr = posNode.GetTextSafe("PartNr");
								}

								// The clone is re-pointed to the cloned order, and both positions
								// are inserted before their package units so the units can use
								// their ids.
								CPosition cPosClone = CPosition.Clone(cPos);
								cPosClone.pi4OrderOId = cOrderClone.pi4OId;

								lock (CSQL.pDBLocked)
								{
									Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert position"));
									CSQL.pDBLocked.Insert(cPos);
									CSQL.pDBLocked.Insert(cPosClone);
								}

								// Each unit is inserted before it is cloned, and the clone is then
								// linked to the cloned position.
								foreach (XmlNode puNode in posNode.SelectNodes("Pu"))
								{
									CPackageUnit cPU = new CPackageUnit();
									cPU.pi4ObjectId = puNode.Attributes["ObjectId"].InnerText.ToInt();
									cPU.pi4PositionOId = cPos.pi4OId;
									cPU.pi4BarcodeType = puNode.GetTextSafe("BarcodeType").ToInt();
									cPU.psBarcode = puNode.GetTextSafe("Barcode");

									lock (CSQL.pDBLocked)
									{
										Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert package unit"));
										CSQL.pDBLocked.Insert(cPU);
									}

									CPackageUnit cPUClone = CPackageUnit.Clone(cPU);
									cPUClone.pi4PositionOId = cPosClone.pi4OId;

									lock (CSQL.pDBLocked)
									{
										Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert package unit"));
										CSQL.pDBLocked.Insert(cPUClone);
									}
								}
							}
						}

						//tour stops
						List<CTourStop> tourStops = new List<CTourStop>();
						// Tour stops are saved after all shipments, so the load and unload lists
						// below can find the orders that were just inserted.
						foreach (XmlNode tourStopNode in node.SelectNodes("TourStop"))
						{
							CTourStop tourStop = new CTourStop();
							tourStop.peStatus = CTourStop.EStatus.NEW;

							int serverId = tourStopNode.Attributes["ObjectId"].InnerText.ToInt();

							tourStop.piTransportOrderOId = cTransportOrder.pi4OId;
							tourStop.psFreetext = tourStopNode.GetTextSafe("RemarkText");
							tourStop.psName = tourStopNode.GetTextSafe("Name");
							tourStop.pi4ServerOId = serverId;
							tourStop.pi4Sequence = tourStopNode.GetTextSafe("Sequence").ToInt();
							tourStop.psDescription = tourStopNode.GetTextSafe("Description");
							// Coordinates are parsed with the invariant culture, so "48.1" works
							// whatever the device locale. Missing or invalid text leaves 0.
							double latitudeTourstop = 0;
							double longitudeTourstop = 0;
							double.TryParse(tourStopNode.GetTextSafe("Latitude"),
								NumberStyles.Float, CultureInfo.InvariantCulture, out latitudeTourstop);
							tourStop.dLatitude = latitudeTourstop;
							double.TryParse(tourStopNode.GetTextSafe("Longitude"),
								NumberStyles.Float, CultureInfo.InvariantCulture, out longitudeTourstop);
							tourStop.dLongitude = longitudeTourstop;
							// The four time elements use the same {ts '…'} stripping as
							// instruction dates, and a parse failure aborts the import the same
							// way.
							string requestedArrivalTimeString = tourStopNode.GetTextSafe("RequestedArrivalTime");
							if (!String.IsNullOrEmpty(requestedArrivalTimeString))
							{
								requestedArrivalTimeString = requestedArrivalTimeString.Replace("{ts ", "");
								requestedArrivalTimeString = requestedArrivalTimeString.Replace("'", "");
								requestedArrivalTimeString = requestedArrivalTimeString.Replace("}", "");
								tourStop.dtRequestedArrivalTime = DateTime.Parse(requestedArrivalTimeString);
							}

							string eTAArrivalTime = tourStopNode.GetTextSafe("ETAArrivalTime");
							if (!String.IsNullOrEmpty(eTAArrivalTime))
							{

								eTAArrivalTime = eTAArrivalTime.Replace("{ts ", "");
								eTAArrivalTime = eTAArrivalTime.Replace("'", "");
								eTAArrivalTime = eTAArrivalTime.Replace("}", "");
								tourStop.dtETAArrivalTime = DateTime.Parse(eTAArrivalTime);
							}

							string arrivalTime = tourStopNode.GetTextSafe("ArrivalTime");
							if (!String.IsNullOrEmpty(arrivalTime))
							{
								arrivalTime = arrivalTime.Replace("{ts ", "");
								arrivalTime = arrivalTime.Replace("'", "");
								arrivalTime = arrivalTime.Replace("}", "");
								tourStop.dtArrivalTime = DateTime.Parse(arrivalTime);
							}

							string departureTime = tourStopNode.GetTextSafe("DepartureTime");
							if (!String.IsNullOrEmpty(departureTime))
							{
								departureTime = departureTime.Replace("{ts ", "");
								departureTime = departureTime.Replace("'", "");
								departureTime = departureTime.Replace("}", "");
								tourStop.dtDepartureTime = DateTime.Parse(departureTime);
							}

							tourStop.psLocationName = tourStopNode.GetTextSafe("LocationName");
							lock (CSQL.pDBLocked)
							{
								CSQL.pDBLocked.Insert(tourStop);
							}
							// The stop is inserted first so its pi4OId exists for the trailer
							// change. It is then updated with pbHasTrailerChanges.
							XmlNode trailerChangePick = tourStopNode.SelectSingleNode("PickTrailerStopTourStopOfTrailerChange/TrailerChange");

							if (trailerChangePick != null)
							{
								tourStop.pbHasTrailerChanges = true;
								lock (CSQL.pDBLocked)
								{
									CSQL.pDBLocked.Update(tourStop);
								}
								CTrailerChange trailerChange = new CTrailerChange();
								trailerChange.pi4TourStopOId = tourStop.pi4OId;
								// DroppedPickup "3" or "4" gives a Normal change, and any other
								// value gives SwapBody. The drop branch below applies the same
								// rule.
								if (trailerChangePick.GetTextSafe("DroppedPickup") == "3" || trailerChangePick.GetTextSafe("DroppedPickup") == "4")
								{
									trailerChange.peChangeType = CTrailerChange.EChangeType.Normal;
								}
								else {
									trailerChange.peChangeType = CTrailerChange.EChangeType.SwapBody;
								}
								trailerChange.peType = CTrailerChange.EType.PICK;
								double fixedChangeLatitude = 0;
								double fixedChangeLongitude = 0;
								double.TryParse(trailerChangePick.GetTextSafe("FixLatitude"),
									NumberStyles.Float, CultureInfo.InvariantCulture, out fixedChangeLatitude);
								tourStop.dLatitude = latitudeTourstop;
								double.TryParse(trailerChangePick.GetTextSafe("FixLongitude"),
									NumberStyles.Float, CultureInfo.InvariantCulture, out fixedChangeLongitude);
								tourStop.dLongitude = longitudeTourstop;
								trailerChange.pdFixLongitude = fixedChangeLongitude;
								trailerChange.pdFixLatitude = fixedChangeLatitude;
								trailerChange.psFixLocationText = trailerChangePick.GetTextSafe("FixLocationText");
								trailerChange.pbHasToChangeAtFixedLocation = trailerChangePick.GetTextSafe("HasToChangeAtFixedLocation") == "1" ? true : false;

								trailerChange.pbIsFreeTrailerChange = trailerChangePick.GetTextSafe("IsFreeTrailerChange") == "1" ? true : false;
								trailerChange.psRemarkDriver = trailerChangePick.GetTextSafe("RemarkDriver");
								lock (CSQL.pDBLocked)
								{
									CSQL.pDBLocked.Insert(trailerChange);
								}

								XmlNode trailerInfoNode = trailerChangePick.SelectSingleNode("Trailer");

								DatabaseLib.CTrailer trailerChangeInfo = new CTrailer();
								trailerChangeInfo.pi4ServerOId = trailerInfoNode.Attributes["ObjectId"].InnerText.ToInt();
								trailerChangeInfo.psTrailerID = trailerInfoNode.GetTextSafe("TrailerID");
								trailerChangeInfo.psRemarkDispo = trailerInfoNode.GetTextSafe("RemarkDispo");
								trailerChangeInfo.pbLocked = trailerInfoNode.GetTextSafe("Locked") == "1" ? true : false;
								trailerChangeInfo.piTrailerChangeOId = trailerChange.pi4OId;
								lock (CSQL.pDBLocked)
								{
									CSQL.pDBLocked.Insert(trailerChangeInfo);
								}
							}
							// Same handling as the pick change, but typed DROP. A stop can hold
							// both a pick and a drop change.
							XmlNode trailerChangeDrop = tourStopNode.SelectSingleNode("DropTrailerstopTourStopOfTrailerChange/TrailerChange");

							if (trailerChangeDrop != null)
							{
								tourStop.pbHasTrailerChanges = true;
								lock (CSQL.pDBLocked)
								{
									CSQL.pDBLocked.Update(tourStop);
								}
								CTrailerChange trailerChange = new CTrailerChange();
								trailerChange.pi4TourStopOId = tourStop.pi4OId;

								//DROP
								trailerChange.peType = CTrailerChange.EType.DROP;
								if (trailerChangeDrop.GetTextSafe("DroppedPickup") == "3" || trailerChangeDrop.GetTextSafe("DroppedPickup") == "4")
								{
									trailerChange.peChangeType = CTrailerChange.EChangeType.Normal;
								}
								else {
									trailerChange.peChangeType = CTrailerChange.EChangeType.SwapBody;
								}
								double fixedChangeLatitude = 0;
								double fixedChangeLongitude = 0;
								double.TryParse(trailerChangeDrop.GetTextSafe("FixLatitude"),
									NumberStyles.Float, CultureInfo.InvariantCulture, out fixedChangeLatitude);
								tourStop.dLatitude = latitudeTourstop;
								double.TryParse(trailerChangeDrop.GetTextSafe("FixLongitude"),
									NumberStyles.Float, CultureInfo.InvariantCulture, out fixedChangeLongitude);
								tourStop.dLongitude = longitudeTourstop;
								trailerChange.pdFixLongitude = fixedChangeLongitude;
								trailerChange.pdFixLatitude = fixedChangeLatitude;
								trailerChange.psFixLocationText = trailerChangeDrop.GetTextSafe("FixLocationText");
								trailerChange.pbHasToChangeAtFixedLocation = trailerChangeDrop.GetTextSafe("HasToChangeAtFixedLocation") == "1" ? true : false;

								trailerChange.pbIsFreeTrailerChange = trailerChangeDrop.GetTextSafe("IsFreeTrailerChange") == "1" ? true : false;
								trailerChange.psRemarkDriver = trailerChangeDrop.GetTextSafe("RemarkDriver");
								lock (CSQL.pDBLocked)
								{
									CSQL.pDBLocked.Insert(trailerChange);
								}

								XmlNode trailerInfoNode = trailerChangeDrop.SelectSingleNode("Trailer");

								DatabaseLib.CTrailer trailerChangeInfo = new CTrailer();
								trailerChangeInfo.pi4ServerOId = trailerInfoNode.Attributes["ObjectId"].InnerText.ToInt();
								trailerChangeInfo.psTrailerID = trailerInfoNode.GetTextSafe("TrailerID");
								trailerChangeInfo.psRemarkDispo = trailerInfoNode.GetTextSafe("RemarkDispo");
								trailerChangeInfo.pbLocked = trailerInfoNode.GetTextSafe("Locked") == "1" ? true : false;
								trailerChangeInfo.piTrailerChangeOId = trailerChange.pi4OId;
								lock (CSQL.pDBLocked)
								{
									CSQL.pDBLocked.Insert(trailerChangeInfo);
								}
							}

							//read shipments to load and save it also to the orders
							foreach (XmlNode tourStopLoadShipment in tourStopNode.SelectNodes("LoadingShpShipment/Shipment"))
							{
								//read order
								int serverIdLoadingShipment = tourStopLoadShipment.Attributes["ObjectId"].InnerText.ToInt();
								//get the order from db by serverid
								DatabaseLib.COrder foundOrderLoading = CSQL.pDBLocked.Table<COrder>().Where(o => o.pi4OIdServer == serverIdLoadingShipment && o.peOrderType == DatabaseLib.COrder.EOrderType.Pickup).FirstOrDefault();

								// Loading shipments are matched by server id to the Pickup-typed
								// order. The stop id is appended with a trailing comma, so stops 5
								// and then 8 give "5,8,".
								if(foundOrderLoading != null){
									foundOrderLoading.pi4TourStopOId = tourStop.pi4OId;
									foundOrderLoading.psTourStopOIds = foundOrderLoading.psTourStopOIds + tourStop.pi4OId + ",";
									//save updated order
									CSQL.pDBLocked.Update(foundOrderLoading);
								}
							}


							foreach (XmlNode tourStopUnloadShipment in tourStopNode.SelectNodes("UnloadingShpShipment/Shipment"))
							{
								//read order
								int serverIdLoadingShipment = tourStopUnloadShipment.Attributes["ObjectId"].InnerText.ToInt();
								//get the order from db by serverid
								DatabaseLib.COrder foundOrderUnLoading = CSQL.pDBLocked.Table<COrder>().Where(o => o.pi4OIdServer == serverIdLoadingShipment && o.peOrderType == DatabaseLib.COrder.EOrderType.Shipment).FirstOrDefault();
								// Unloading shipments link to the Shipment-typed order with that
								// server id, with the same trailing-comma list.
								if(foundOrderUnLoading != null){
									foundOrderUnLoading.pi4TourStopOId = tourStop.pi4OId;
									foundOrderUnLoading.psTourStopOIds = foundOrderUnLoading.psTourStopOIds + tourStop.pi4OId + ",";
									//save updated order
									CSQL.pDBLocked.Update(foundOrderUnLoading);
								}
							}

							// The stop address is inserted first, and its new id is then written
							// back to the stop with an update.
							XmlNode tourStopAdress = tourStopNode.SelectSingleNode("Address");
							if (tourStopAdress != null)
							{

								DatabaseLib.CAddress address = ImportAddress(tourStopAdress);
								if (address != null)
								{
									lock (CSQL.pDBLocked)
									{
										CSQL.pDBLocked.Insert(address);
									}
									tourStop.pi4DefaultAddressOId = address.pi4OId;
									lock (CSQL.pDBLocked)
									{
										CSQL.pDBLocked.Update(tourStop);
									}
								}
							}
						}
					}
				}

			}
			catch (Exception e)
			{
				// Any failure stops the import at that point, and rows already inserted stay in
				// the database. Only the stack trace is logged, and no ids are returned.
				Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Exception insert order xml: "+e.StackTrace));
				// Null tells ImportTourOrdersXML's caller to skip the status update.
				return null;
			}

			return toReturnIDs;
		}

		/// <summary>
		/// Copies the address elements into a new record and derives a CID when none is given. The
		/// record is not saved here: callers insert it or assign it.
		/// </summary>
		private static CAddress ImportAddress(XmlNode AddressNode)
		{
			CAddress address = new CAddress();

			string sCID = AddressNode.GetTextSafe("CID");
			address.psName1 = AddressNode.GetTextSafe("Name1");
			address.psName2 = AddressNode.GetTextSafe("Name2");
			address.psStreet1 = AddressNode.GetTextSafe("Street1");
			address.psStreet2 = AddressNode.GetTextSafe("Street2");
			address.psZip = AddressNode.GetTextSafe("ZIP");
			address.psCity = AddressNode.GetTextSafe("City");
			address.psCountry = AddressNode.GetTextSafe("Country");
			address.psTel = AddressNode.GetTextSafe("Tel");
			address.psFax = AddressNode.GetTextSafe("Fax");
			address.psContact = AddressNode.GetTextSafe("Contact");
			address.dLatitude = (float)AddressNode.GetTextSafe("Latitude").ToFloat();
			address.dLogitude = (float)AddressNode.GetTextSafe("Longitude").ToFloat();


			try
			{


				// An empty CID or the text "null" is replaced by Name1, Street1, ZIP and City run
				// together. Example: "A", "B 1", "10" and "C" give "AB 110C".
				if (String.IsNullOrEmpty(sCID) || sCID == "null")
				{
					sCID = address.psName1 + address.psStreet1 + address.psZip + address.psCity;
					address.psCID = sCID;
				}
				else {
					address.psCID = sCID;
				}

			}
			catch (Exception ex)
			{
				address.psCID = Guid.NewGuid().ToString();
			}

			return address;
		}

		/// <summary>
		/// Keeps the scanner's own activity, which the scanner exposes only once its view is shown.
		/// </summary>
		private void FormShownAction(){
			Android.App.Activity act = ((MobileBarcodeScannerBase)scanner).GetActivityForm();
			pZxingActivity = act;
		}

		/// <summary>
		/// Hands over the last code, which is null when nothing was read or typed.
		/// </summary>
		private void FinishAction(){
            if (this.BarcodeReadingFinish != null)
            {
				this.BarcodeReadingFinish(m_pxlBarcodes.LastOrDefault());
            }
		}

		/// <summary>
		/// Each distinct code is taken once per session: it is added to the barcode list, the
		/// device vibrates, and the label shows it. Only then is the text marked as seen.
		/// </summary>
		private void ResultAction(Result obj)
		{
			if (!m_lAlreadyScanned.Contains(obj.Text))
			{
				CBarcode c = new CBarcode();
				c.psBarcode = obj.Text;
				c.pbFound = true;

				m_pxlBarcodes.Add(c);
				PIDevice.Vibrate();
				HandleScanResult(c);
				m_lAlreadyScanned.Add(obj.Text);
			}
		}




		/// <summary>
		/// The player releases itself in its Completion handler, so each call creates and frees its
		/// own player.
		/// </summary>
		public void playSound(Context context)
		{
			MediaPlayer mediaPlayer;

			mediaPlayer = Android.Media.MediaPlayer.Create(context, PIResourceRaw.GetIdForResource("horn"));
			mediaPlayer.SetVolume(10, 10);
			mediaPlayer.Completion += (sender, e) => { mediaPlayer.Release(); };
			mediaPlayer.Start();
		}

		/// <summary>
		/// Posts to the UI thread. BarcodeUpdate posts once more through pInstance, so the label
		/// changes on the UI thread either way.
		/// </summary>
		private void HandleScanResult(CBarcode barcode)
		{
			this.RunOnUiThread(() => BarcodeUpdate(barcode));

		}

		/// <summary>
		/// On the camera page OK starts the lookup. On the manual page it stores the typed code and
		/// returns to the camera page without starting the lookup.
		/// </summary>
		void BtnOk_Click(object sender, EventArgs e)
		{
			if (isShowingBarcodeScan)
			{
				CloseScanView(false, true);
			}
			else
			{
				BarcodeItem item = new BarcodeItem();
				item.ptScanTime = DateTime.Now;
				item.Barcode = txtBarcode.Text;
				InputMethodManager imm = (InputMethodManager)GetMForm().GetSystemService(Context.InputMethodService);
				if (imm.IsAcceptingText)
				{
					imm.ToggleSoftInput(0, HideSoftInputFlags.None);
				}
				// Doubles the list height again once six or more items are listed, undoing the
				// halving done in BtnKeyboard_Click.
				if (items.Count >= 6)
				{
					int height = listView1.Height;

					ViewGroup.LayoutParams parameters = listView1.LayoutParameters;
					parameters.Height = height * 2;
					listView1.LayoutParameters = parameters;
					listView1.RequestLayout();
				}

				isShowingBarcodeScan = true;
				// The typed code joins the scanned ones, so it is the code that gets imported.
				m_pxlBarcodes.Add(new CBarcode { psBarcode = txtBarcode.Text });
				viewFlipper.ShowPrevious();
				btnKeyboard.SetImageResource(PIResourceExternal.GetIdForResource("tastatur_weiss"));
				listView1.SmoothScrollToPositionFromTop(0, 0);
				adapter.Add(item, listView1);
				adapter.NotifyDataSetChanged();

			}
			
		}

		/// <summary>
		/// Static so that it can be called without a form reference. It relies on pInstance set by
		/// InitForm and shows the code in green.
		/// </summary>
		public static void BarcodeUpdate(CBarcode barcode)
		{
			pInstance.RunOnUiThread(() =>
			   {
				   pInstance.lblBarcodeScanInfo2.SetTextColor(Android.Graphics.Color.ParseColor("#008800"));
				   pInstance.lblBarcodeScanInfo2.Text = barcode.psBarcode;
			   });
		}


		public void barcodeRead(RalleVo.BarcodeReadEvent e, string barcode)
		{
			return;
		}

		/// <summary>
		/// Clears the shared static EditClick handler when the form closes.
		/// </summary>
		private void FrmBarcodeScan_FormClosed(object sender, EventArgs e)
		{
			BurgerAdapter_Base.EditClick = null;
		}

		private void FrmBarcodeScan_FormShown(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Toggles between the camera page and manual entry. Entering manual mode clears and
		/// focuses the text box and shows the keyboard, and leaving it hides the keyboard.
		/// </summary>
		void BtnKeyboard_Click(object sender, EventArgs e)
		{


				if (isShowingBarcodeScan)
				{
					viewFlipper.ShowNext();
					btnKeyboard.SetImageResource(PIResourceExternal.GetIdForResource("scannen_weiss"));
					isShowingBarcodeScan = false;
					// With six or more items the list height is halved to make room, for example
					// 600 to 300. The return path doubles it back to 600.
					if (items.Count >= 6)
				{
						int height = listView1.Height;

						ViewGroup.LayoutParams parameters = listView1.LayoutParameters;
						parameters.Height = height / 2;
						listView1.LayoutParameters = parameters;
						listView1.RequestLayout();
					}
				txtBarcode.Text = "";
					txtBarcode.RequestFocus();

				InputMethodManager imm = (InputMethodManager)GetMForm().GetSystemService(Context.InputMethodService);
				if (imm != null)
				{
					imm.ShowSoftInput(txtBarcode, ShowFlags.Implicit);
				}
			}
				else {
					InputMethodManager imm = (InputMethodManager)GetMForm().GetSystemService(Context.InputMethodService);
					if (imm.IsAcceptingText)
					{
						imm.ToggleSoftInput(0, HideSoftInputFlags.None);
					}

					if (items.Count >= 6)
					{
						int height = listView1.Height;

						ViewGroup.LayoutParams parameters = listView1.LayoutParameters;
						parameters.Height = height * 2;
						listView1.LayoutParameters = parameters;
						listView1.RequestLayout();
					}
					isShowingBarcodeScan = true;
					viewFlipper.ShowPrevious();
					btnKeyboard.SetImageResource(PIResourceExternal.GetIdForResource("tastatur_weiss"));
				}
			
		}



		/// <summary>
		/// Hands the base form the application-wide thread lists.
		/// </summary>
		public override System.Collections.Generic.List<Thread> AllApplicationThreads()
		{
			return Application.allThreads;
		}

		public override int FormTag
		{
			get
			{
				return 11123;
			}
		}

		public override System.Collections.Generic.List<IWorkerThread> AllApplicationWorkerThreads()
		{
			return Application.allWorkerThreads;
		}

		public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
		{
		}

	}
}
