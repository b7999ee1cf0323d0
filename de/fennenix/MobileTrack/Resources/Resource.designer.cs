#pragma warning disable 1591

namespace de.fennenix.MobileTrack {

	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {

		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public static void UpdateIdValues() {
			global::RalleVo.Resource.String.library_name = global::de.fennenix.MobileTrack.Resource.String.library_name;
		}

		public partial class String {

			public const int library_name = 0x7F010000;
			public const int AppExit = 0x7F010001;
			public const int AppMainMenu = 0x7F010002;
			public const int AvisNo = 0x7F010003;
			public const int Barcode_AllReadyScanned = 0x7F010004;
			public const int CameraDamageTitle = 0x7F010005;
			public const int CameraDescriptionTitle = 0x7F010006;
			public const int CameraGalleryTitle = 0x7F010007;
			public const int CancelTrailerChange = 0x7F010008;
			public const int DataProtection_ExitMsg = 0x7F010009;
			public const int DispoRemarkHeaderLabel = 0x7F01000A;
			public const int DriverRemarkHeaderLabel = 0x7F01000B;
			public const int EditMessageHint = 0x7F01000C;
			public const int HelpTitle = 0x7F01000D;
			public const int LoadingScanChangeText = 0x7F01000E;
			public const int LoadingScanChangeTitle = 0x7F01000F;
			public const int LoginAddPasswordFirst = 0x7F010010;
			public const int LoginAddPasswordSecond = 0x7F010011;
			public const int LoginAddUserName = 0x7F010012;
			public const int LoginDriverAutoLogon = 0x7F010013;
			public const int LoginDriverIdHint = 0x7F010014;
			public const int LoginInitMasterdata = 0x7F010015;
			public const int LoginPassword = 0x7F010016;
			public const int LoginPermissions = 0x7F010017;
			public const int LoginRegister = 0x7F010018;
			public const int LoginStartApp = 0x7F010019;
			public const int LoginUpdateConfig = 0x7F01001A;
			public const int LoginUserName = 0x7F01001B;
			public const int Main_Exit = 0x7F01001C;
			public const int Main_ExitMsg = 0x7F01001D;
			public const int Main_Settings = 0x7F01001E;
			public const int Message_DateFormat = 0x7F01001F;
			public const int Msg_No = 0x7F010020;
			public const int Msg_Ok = 0x7F010021;
			public const int Msg_Yes = 0x7F010022;
			public const int MultiSelectionOrder = 0x7F010023;
			public const int NoConnectionLabel = 0x7F010024;
			public const int NoConnectionText = 0x7F010025;
			public const int NoGPSDataLabel = 0x7F010026;
			public const int NoPhotoSelected = 0x7F010027;
			public const int NoUpdateDataImported = 0x7F010028;
			public const int OrderDetail_COD = 0x7F010029;
			public const int OrderDetail_CurrencyFormat = 0x7F01002A;
			public const int OrderDetail_LoadingDate = 0x7F01002B;
			public const int OrderDetail_MorePackages = 0x7F01002C;
			public const int OrderDetail_NoAddress = 0x7F01002D;
			public const int OrderDetail_NoPackages = 0x7F01002E;
			public const int OrderDetail_OrderTimeSlot = 0x7F01002F;
			public const int OrderDetail_OrderTimeSlotFrom = 0x7F010030;
			public const int OrderDetail_OrderTimeSlotTo = 0x7F010031;
			public const int OrderDetail_Package = 0x7F010032;
			public const int OrderDetail_Recipient = 0x7F010033;
			public const int OrderDetail_ShipmentNr = 0x7F010034;
			public const int OrderDetail_Signatur = 0x7F010035;
			public const int OrderDetail_StatusLabel = 0x7F010036;
			public const int OrderDetail_Weight = 0x7F010037;
			public const int OrderDetail_WeightMeasure = 0x7F010038;
			public const int OrderReceivedDate = 0x7F010039;
			public const int OrderScanAddPackageFirst = 0x7F01003A;
			public const int OrderScanAddPackageLabel = 0x7F01003B;
			public const int OrderScanAddPackageSecond = 0x7F01003C;
			public const int OrderScanDetail_Barcode = 0x7F01003D;
			public const int OrderSendStatus = 0x7F01003E;
			public const int OrderSendTourStopStatus = 0x7F01003F;
			public const int OrderWorkStatusError = 0x7F010040;
			public const int OrderWorkStatusErrorMsg = 0x7F010041;
			public const int OrderWorkStatus_CloseOrderStatus = 0x7F010042;
			public const int PackageScanAllreadyScanned = 0x7F010043;
			public const int PackageScanFound = 0x7F010044;
			public const int PackageScanNotFoundInTourStop = 0x7F010045;
			public const int PackageScanNotFoundInTransportOrder = 0x7F010046;
			public const int Package_NotExchangeable = 0x7F010047;
			public const int Package_NumberLabel = 0x7F010048;
			public const int Package_Reason = 0x7F010049;
			public const int Package_Typ = 0x7F01004A;
			public const int Packagel_ReturnLabel = 0x7F01004B;
			public const int PauseStartLabel1 = 0x7F01004C;
			public const int PauseStartLabel2 = 0x7F01004D;
			public const int PleaseSelect = 0x7F01004E;
			public const int ProgressLoadHI = 0x7F01004F;
			public const int ProgressLoadSM = 0x7F010050;
			public const int QuavevioDisclaimer = 0x7F010051;
			public const int ResultCodeErrorLabel = 0x7F010052;
			public const int ResultCode_0 = 0x7F010053;
			public const int ResultCode_10 = 0x7F010054;
			public const int ResultCode_11 = 0x7F010055;
			public const int ResultCode_12 = 0x7F010056;
			public const int ResultCode_13 = 0x7F010057;
			public const int ResultCode_14 = 0x7F010058;
			public const int ResultCode_15 = 0x7F010059;
			public const int ResultCode_16 = 0x7F01005A;
			public const int ResultCode_17 = 0x7F01005B;
			public const int ResultCode_18 = 0x7F01005C;
			public const int ResultCode_19 = 0x7F01005D;
			public const int ResultCode_20 = 0x7F01005E;
			public const int ResultCode_21 = 0x7F01005F;
			public const int ResultCode_22 = 0x7F010060;
			public const int ResultCode_23 = 0x7F010061;
			public const int ResultCode_24 = 0x7F010062;
			public const int ResultCode_25 = 0x7F010063;
			public const int ResultCode_26 = 0x7F010064;
			public const int ResultCode_27 = 0x7F010065;
			public const int ResultCode_28 = 0x7F010066;
			public const int ResultCode_29 = 0x7F010067;
			public const int ResultCode_30 = 0x7F010068;
			public const int ResultCode_31 = 0x7F010069;
			public const int ResultCode_35 = 0x7F01006A;
			public const int ResultCode_36 = 0x7F01006B;
			public const int ResultCode_37 = 0x7F01006C;
			public const int ResultCode_38 = 0x7F01006D;
			public const int ResultCode_39 = 0x7F01006E;
			public const int ResultCode_40 = 0x7F01006F;
			public const int ResultCode_41 = 0x7F010070;
			public const int ResultCode_42 = 0x7F010071;
			public const int ResultCode_NoGoogleAccountConnected = 0x7F010072;
			public const int ResultCode_None = 0x7F010073;
			public const int ScanPackageText1 = 0x7F010074;
			public const int ScanPackageText2 = 0x7F010075;
			public const int ScanPackageText3 = 0x7F010076;
			public const int ScannedsPackages = 0x7F010077;
			public const int ScannedsPackagesEnd = 0x7F010078;
			public const int SelectLanguage = 0x7F010079;
			public const int SetWorkTimeItemLabel = 0x7F01007A;
			public const int SettingDatabaseBackup = 0x7F01007B;
			public const int SettingDemoPassword = 0x7F01007C;
			public const int SettingDemoPasswordInput = 0x7F01007D;
			public const int SettingDemoPasswordNotOk = 0x7F01007E;
			public const int SettingLogin = 0x7F01007F;
			public const int SettingsAppVersion = 0x7F010080;
			public const int SettingsDeleteRollcard = 0x7F010081;
			public const int ShipStatusDeliveryLabelNotOk = 0x7F010082;
			public const int ShipStatusPickupLabelNotOk = 0x7F010083;
			public const int ShipingOrderNr = 0x7F010084;
			public const int Signature_NoExchange = 0x7F010085;
			public const int Signature_Number = 0x7F010086;
			public const int Signature_Reject = 0x7F010087;
			public const int Signature_Typ = 0x7F010088;
			public const int StartLogin = 0x7F010089;
			public const int StartRegisterLabel = 0x7F01008A;
			public const int StatusCodePositonShort_1 = 0x7F01008B;
			public const int StatusCodePositonShort_5 = 0x7F01008C;
			public const int StatusCodePositonShort_6 = 0x7F01008D;
			public const int StopStatusLabelArrive = 0x7F01008E;
			public const int StopStatusLabelFlight = 0x7F01008F;
			public const int StopStatusLabelHafen = 0x7F010090;
			public const int StopStatusLabelLoading = 0x7F010091;
			public const int StopStatusLabelPause = 0x7F010092;
			public const int StopStatusLabelStau = 0x7F010093;
			public const int TNSender = 0x7F010094;
			public const int TitleLabelExit = 0x7F010095;
			public const int TitleLabelFinishedStops = 0x7F010096;
			public const int TitleLabelMessages = 0x7F010097;
			public const int TitleLabelRefresh = 0x7F010098;
			public const int TitleLabelSendData = 0x7F010099;
			public const int TitleLabelSettings = 0x7F01009A;
			public const int TitleLabelTOrderScan = 0x7F01009B;
			public const int TitleLabelTourOverview = 0x7F01009C;
			public const int TitleLabelWA = 0x7F01009D;
			public const int TitleLabelWE = 0x7F01009E;
			public const int TourStopLabel = 0x7F01009F;
			public const int TrailerChangeDropTitle = 0x7F0100A0;
			public const int TrailerChangePickTitle = 0x7F0100A1;
			public const int TransportOrderSelection_Header = 0x7F0100A2;
			public const int TransportOrderSelection_Title = 0x7F0100A3;
			public const int TransportOrder_ViewTitle = 0x7F0100A4;
			public const int UpdateAvailable = 0x7F0100A5;
			public const int UpdateDataImportError = 0x7F0100A6;
			public const int UpdateDataImported = 0x7F0100A7;
			public const int google_app_id = 0x7F0100A8;

			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private String() {
			}
		}

		public partial class Drawable {

			public const int acceptchange = 0x7F020000;
			public const int ausrufezeichen = 0x7F020001;
			public const int back_button_blue = 0x7F020002;
			public const int back_button_green = 0x7F020003;
			public const int back_button_red = 0x7F020004;
			public const int back_button_white = 0x7F020005;
			public const int bms_btnaccept = 0x7F020006;
			public const int bms_btnexit = 0x7F020007;
			public const int border_set_full = 0x7F020008;
			public const int burgermenue_bms_beenden = 0x7F020009;
			public const int burgermenue_bms_beenden_base = 0x7F02000A;
			public const int burgermenue_bms_einstellungen = 0x7F02000B;
			public const int burgermenue_bms_einstellungen_base = 0x7F02000C;
			public const int burgermenue_bms_start = 0x7F02000D;
			public const int burgermenue_bms_start_base = 0x7F02000E;
			public const int burgermenue_bms_warenausgang = 0x7F02000F;
			public const int burgermenue_bms_wareneingang = 0x7F020010;
			public const int burgermenue_mt_finishedstops = 0x7F020011;
			public const int burgermenue_mt_finishedstops_base = 0x7F020012;
			public const int burgermenue_mt_lkw = 0x7F020013;
			public const int burgermenue_mt_lkw_base = 0x7F020014;
			public const int button_grey = 0x7F020015;
			public const int button_grey_right = 0x7F020016;
			public const int button_tab_white = 0x7F020017;
			public const int button_tab_white_right = 0x7F020018;
			public const int de_de = 0x7F020019;
			public const int dummy1 = 0x7F02001A;
			public const int en_gb = 0x7F02001B;
			public const int eu_b = 0x7F02001C;
			public const int eu_d = 0x7F02001D;
			public const int eu_dk = 0x7F02001E;
			public const int eu_gb = 0x7F02001F;
			public const int fennenixlogo = 0x7F020020;
			public const int fragezeichen = 0x7F020021;
			public const int help = 0x7F020022;
			public const int icon = 0x7F020023;
			public const int iconmt1 = 0x7F020024;
			public const int imagegpsgreen = 0x7F020025;
			public const int imagegpsred = 0x7F020026;
			public const int imagegpsyellow = 0x7F020027;
			public const int jalvaro_mainlogo = 0x7F020028;
			public const int mt_order_decline = 0x7F020029;
			public const int nachricht_senden_base = 0x7F02002A;
			public const int notscanned = 0x7F02002B;
			public const int online_i = 0x7F02002C;
			public const int quavevio_mainlogo = 0x7F02002D;
			public const int question = 0x7F02002E;
			public const int question_blau = 0x7F02002F;
			public const int rightarrow = 0x7F020030;
			public const int rollkarte_mt_abholung_blau = 0x7F020031;
			public const int rollkarte_mt_abholung_blau_blau = 0x7F020032;
			public const int rollkarte_mt_anlieferung_blau = 0x7F020033;
			public const int rollkarte_mt_anlieferung_blau_blau = 0x7F020034;
			public const int scannen_weiss = 0x7F020035;
			public const int scannen_weiss_blau = 0x7F020036;
			public const int sendungsstatus_mt_dmg = 0x7F020037;
			public const int sendungsstatus_mt_dmg_blau = 0x7F020038;
			public const int sendungsstatus_mt_nicht_kontrolliert = 0x7F020039;
			public const int sendungsstatus_mt_nicht_kontrolliert_blau = 0x7F02003A;
			public const int slider_navigation_highlight = 0x7F02003B;
			public const int slider_navigation_normal = 0x7F02003C;
			public const int startseite_mt_abbrechen = 0x7F02003D;
			public const int startseite_mt_abbrechen_grau = 0x7F02003E;
			public const int startseite_mt_haken = 0x7F02003F;
			public const int startseite_mt_refresh = 0x7F020040;
			public const int startseite_mt_refresh_base = 0x7F020041;
			public const int stoppstatus_mt_be_entladung = 0x7F020042;
			public const int stoppstatus_mt_be_entladung_blau = 0x7F020043;
			public const int stoppstatus_mt_verspaetung = 0x7F020044;
			public const int stoppstatus_mt_verspaetung_blau = 0x7F020045;
			public const int tastatur_weiss = 0x7F020046;
			public const int warning = 0x7F020047;
			public const int warning_blau = 0x7F020048;

			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Drawable() {
			}
		}

		public partial class Layout {

			public const int activity_dolphinbarcode = 0x7F030000;
			public const int activity_fragment_barcodescan_overview = 0x7F030001;
			public const int activity_fragment_camera = 0x7F030002;
			public const int activity_fragment_cameramessagaging = 0x7F030003;
			public const int activity_fragment_packagescanitem = 0x7F030004;
			public const int activity_fragment_wait = 0x7F030005;
			public const int activity_frmDataProtetion_DT = 0x7F030006;
			public const int activity_frmDolphinBarcodeScanMaster = 0x7F030007;
			public const int activity_frmDriverInfo = 0x7F030008;
			public const int activity_frmLoginScreenNormalExt = 0x7F030009;
			public const int activity_frmMessages = 0x7F03000A;
			public const int activity_frmSelectTransportOrder = 0x7F03000B;
			public const int activity_frmSettings = 0x7F03000C;
			public const int activity_frmTrailerChange = 0x7F03000D;
			public const int activity_frmTutorial = 0x7F03000E;
			public const int activity_frmTutorialContainer = 0x7F03000F;
			public const int activity_frmTutorialOverview = 0x7F030010;
			public const int activity_GateBarcode = 0x7F030011;
			public const int activity_login_drawer = 0x7F030012;
			public const int activity_SplashScreen = 0x7F030013;
			public const int add_tourstop = 0x7F030014;
			public const int autocompspinner = 0x7F030015;
			public const int barcodemasterrow = 0x7F030016;
			public const int barcodemasterrowoverview = 0x7F030017;
			public const int barcoderow = 0x7F030018;
			public const int burger_item_list = 0x7F030019;
			public const int buttonwithtext = 0x7F03001A;
			public const int cell_gallery_layout = 0x7F03001B;
			public const int confirm_canceldialog = 0x7F03001C;
			public const int custom_layout = 0x7F03001D;
			public const int customdialog = 0x7F03001E;
			public const int customdialog_withcounter = 0x7F03001F;
			public const int customspinner = 0x7F030020;
			public const int customview = 0x7F030021;
			public const int dialog_dropdown = 0x7F030022;
			public const int dialog_forcepickup = 0x7F030023;
			public const int dialog_grid = 0x7F030024;
			public const int dialog_options = 0x7F030025;
			public const int dialog_textinput = 0x7F030026;
			public const int double_dropdownlist = 0x7F030027;
			public const int doublespinner = 0x7F030028;
			public const int dropdown_list = 0x7F030029;
			public const int frmBarcode = 0x7F03002A;
			public const int frmBarcodeScan = 0x7F03002B;
			public const int frmbarcodescanmaster = 0x7F03002C;
			public const int frmDolphinBarcodeScan = 0x7F03002D;
			public const int frmDolphinBarcodeScanMasterNew = 0x7F03002E;
			public const int frmDolphinTransportOrderScan = 0x7F03002F;
			public const int frmFinishedStops = 0x7F030030;
			public const int frmLoginScreenNormal = 0x7F030031;
			public const int frmMainMenu = 0x7F030032;
			public const int frmMainMenuMan = 0x7F030033;
			public const int frmTourDetails = 0x7F030034;
			public const int frmtransportorderscan = 0x7F030035;
			public const int group_tut_item = 0x7F030036;
			public const int infodialog = 0x7F030037;
			public const int item_tut = 0x7F030038;
			public const int langdropdown_list = 0x7F030039;
			public const int layout_box = 0x7F03003A;
			public const int layout_box2 = 0x7F03003B;
			public const int mastergrid = 0x7F03003C;
			public const int messages_incoming = 0x7F03003D;
			public const int messages_outgoing = 0x7F03003E;
			public const int navigation_view = 0x7F03003F;
			public const int order_list_item = 0x7F030040;
			public const int order_list_item_first = 0x7F030041;
			public const int pausestartdetailslider = 0x7F030042;
			public const int pickuporderview = 0x7F030043;
			public const int progressSilder = 0x7F030044;
			public const int progressslider = 0x7F030045;
			public const int pu_list_item = 0x7F030046;
			public const int quantitydeviation = 0x7F030047;
			public const int questiondialogwithtext = 0x7F030048;
			public const int signatureview = 0x7F030049;
			public const int signatureviewdriver = 0x7F03004A;
			public const int signerview = 0x7F03004B;
			public const int signerviewppt = 0x7F03004C;
			public const int spinnerlayout = 0x7F03004D;
			public const int spinnerlayout2 = 0x7F03004E;
			public const int spinnerlayout_language = 0x7F03004F;
			public const int spinnerview = 0x7F030050;
			public const int textwithbutton = 0x7F030051;
			public const int textwithbuttonandimageneu = 0x7F030052;
			public const int tourdetails_list_item = 0x7F030053;
			public const int transportorder_item = 0x7F030054;
			public const int view_flipper_tourdata = 0x7F030055;
			public const int view_flipper_tourdatappt = 0x7F030056;
			public const int viewpager = 0x7F030057;
			public const int viewwithtextinput = 0x7F030058;

			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Layout() {
			}
		}

		public partial class Animation {

			public const int bottom_down = 0x7F040000;
			public const int bottom_up = 0x7F040001;
			public const int fade_in = 0x7F040002;
			public const int fade_out = 0x7F040003;
			public const int slide_in = 0x7F040004;

			static Animation() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Animation() {
			}
		}

		public partial class Array {

			public const int spinner_array = 0x7F050000;

			static Array() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Array() {
			}
		}

		public partial class Color {

			public const int colorPrimary = 0x7F060000;

			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Color() {
			}
		}

		public partial class Id {

			public const int bottombar = 0x7F080000;
			public const int btnAccept = 0x7F080001;
			public const int btnAccept1 = 0x7F080002;
			public const int btnAccept2 = 0x7F080003;
			public const int btnAddUserLogin = 0x7F080004;
			public const int btnBack = 0x7F080005;
			public const int btnCamera = 0x7F080006;
			public const int btnCancel = 0x7F080007;
			public const int btnChangeStatus = 0x7F080008;
			public const int btnClose = 0x7F080009;
			public const int btnConfirmCancel = 0x7F08000A;
			public const int btnConfirmOk = 0x7F08000B;
			public const int btnDecline = 0x7F08000C;
			public const int btnDelete = 0x7F08000D;
			public const int btnDescriptionClose = 0x7F08000E;
			public const int btnDescriptionOk = 0x7F08000F;
			public const int btnDialogCancel = 0x7F080010;
			public const int btnDialogOk = 0x7F080011;
			public const int btnDriverLogin = 0x7F080012;
			public const int btnExitTrailerChange = 0x7F080013;
			public const int btnGalleryClose = 0x7F080014;
			public const int btnGalleryOk = 0x7F080015;
			public const int btnGoBack = 0x7F080016;
			public const int btnImageView = 0x7F080017;
			public const int btnImageViewNavigation = 0x7F080018;
			public const int btnInfoDialogCancel = 0x7F080019;
			public const int btnInfoDialogOk = 0x7F08001A;
			public const int btnKeyboard = 0x7F08001B;
			public const int btnLastBarcode = 0x7F08001C;
			public const int btnLayoutView = 0x7F08001D;
			public const int btnMakePhoto = 0x7F08001E;
			public const int btnManuelInput = 0x7F08001F;
			public const int btnMinus = 0x7F080020;
			public const int btnNext = 0x7F080021;
			public const int btnOk = 0x7F080022;
			public const int btnOrderStatus = 0x7F080023;
			public const int btnPackageDmg = 0x7F080024;
			public const int btnPackageOk = 0x7F080025;
			public const int btnPhoneNumber = 0x7F080026;
			public const int btnPlus = 0x7F080027;
			public const int btnQuantityDeviOk = 0x7F080028;
			public const int btnReleaseLogin = 0x7F080029;
			public const int btnScanDriverId = 0x7F08002A;
			public const int btnSelection = 0x7F08002B;
			public const int btnSend = 0x7F08002C;
			public const int btnSendMessage = 0x7F08002D;
			public const int btnShowImage = 0x7F08002E;
			public const int btnSignatureCancel = 0x7F08002F;
			public const int btnSignatureOk = 0x7F080030;
			public const int btnSignatureRefresh = 0x7F080031;
			public const int btnSignerOk = 0x7F080032;
			public const int btnStopStatus = 0x7F080033;
			public const int btnTextFieldView = 0x7F080034;
			public const int btnTorch = 0x7F080035;
			public const int btnUserLogin = 0x7F080036;
			public const int btnWorkTimeStart = 0x7F080037;
			public const int btnWorkTimeStop = 0x7F080038;
			public const int buttonStop = 0x7F080039;
			public const int cameraLayout = 0x7F08003A;
			public const int checkBox = 0x7F08003B;
			public const int chkSaveLogin = 0x7F08003C;
			public const int chkSelected = 0x7F08003D;
			public const int cmbFreightTools = 0x7F08003E;
			public const int cmbPackageStatus = 0x7F08003F;
			public const int cmbStatus = 0x7F080040;
			public const int dashboardgrid = 0x7F080041;
			public const int drawer_layout = 0x7F080042;
			public const int dropdownFieldView = 0x7F080043;
			public const int expList = 0x7F080044;
			public const int greyout = 0x7F080045;
			public const int group = 0x7F080046;
			public const int HiddenMenu = 0x7F080047;
			public const int HiddenMenuWorkTime = 0x7F080048;
			public const int HiddenStatusMenu = 0x7F080049;
			public const int iconImage = 0x7F08004A;
			public const int image1 = 0x7F08004B;
			public const int imagegallery = 0x7F08004C;
			public const int imageView = 0x7F08004D;
			public const int img = 0x7F08004E;
			public const int imgBarcodeFound = 0x7F08004F;
			public const int imgIcon = 0x7F080050;
			public const int imgLanguage = 0x7F080051;
			public const int imgOrderType = 0x7F080052;
			public const int imgPhoto = 0x7F080053;
			public const int imgSelected = 0x7F080054;
			public const int imgSignature = 0x7F080055;
			public const int imgSignatureDriver = 0x7F080056;
			public const int imgStatusView = 0x7F080057;
			public const int InfoDialog = 0x7F080058;
			public const int item = 0x7F080059;
			public const int keyboard_view = 0x7F08005A;
			public const int layBurgerInfoMain = 0x7F08005B;
			public const int layBurgerMain = 0x7F08005C;
			public const int layCheck = 0x7F08005D;
			public const int layDatabaseBackup = 0x7F08005E;
			public const int layDeleteRollCard = 0x7F08005F;
			public const int layDemoData = 0x7F080060;
			public const int layLanguage = 0x7F080061;
			public const int layListLE = 0x7F080062;
			public const int layListTourDetails = 0x7F080063;
			public const int layLoading = 0x7F080064;
			public const int layNotFound = 0x7F080065;
			public const int layOrderList = 0x7F080066;
			public const int layoutMenu = 0x7F080067;
			public const int layTitle = 0x7F080068;
			public const int layTourStop = 0x7F080069;
			public const int layUpdate = 0x7F08006A;
			public const int lblAddress = 0x7F08006B;
			public const int lblAppVersionText = 0x7F08006C;
			public const int lblAutoLoginTitle = 0x7F08006D;
			public const int lblBarcode = 0x7F08006E;
			public const int lblBarcodeScanInfo1 = 0x7F08006F;
			public const int lblBarcodeScanInfo2 = 0x7F080070;
			public const int lblBarcodeScanInfo3 = 0x7F080071;
			public const int lblBarcodeTitle = 0x7F080072;
			public const int lblDatabaseBackupText = 0x7F080073;
			public const int lblDate = 0x7F080074;
			public const int lblDeleteRollcardText = 0x7F080075;
			public const int lblDispoRemark = 0x7F080076;
			public const int lblDispoRemarkHeader = 0x7F080077;
			public const int lblDriverRemarkHeader = 0x7F080078;
			public const int lblFirstPauseLabel = 0x7F080079;
			public const int lblHeaderNoExchange = 0x7F08007A;
			public const int lblHeaderNumber = 0x7F08007B;
			public const int lblHeaderReject = 0x7F08007C;
			public const int lblHeaderType = 0x7F08007D;
			public const int lblHour = 0x7F08007E;
			public const int lblHours = 0x7F08007F;
			public const int lblInfo = 0x7F080080;
			public const int lblIst = 0x7F080081;
			public const int lblLabel = 0x7F080082;
			public const int lblLanguageText = 0x7F080083;
			public const int lblLastBarcode = 0x7F080084;
			public const int lblLETyp = 0x7F080085;
			public const int lblMessage = 0x7F080086;
			public const int lblMinutes = 0x7F080087;
			public const int lblMultiselection = 0x7F080088;
			public const int lblOrderAddress = 0x7F080089;
			public const int lblPackageCount = 0x7F08008A;
			public const int lblParts = 0x7F08008B;
			public const int lblPickupStatus = 0x7F08008C;
			public const int lblReason = 0x7F08008D;
			public const int lblReceiver = 0x7F08008E;
			public const int lblSecondPauseLabel = 0x7F08008F;
			public const int lblSender = 0x7F080090;
			public const int lblSenderName = 0x7F080091;
			public const int lblShipmentAdress = 0x7F080092;
			public const int lblShipmentInfos = 0x7F080093;
			public const int lblSoll = 0x7F080094;
			public const int lblStatusInfo = 0x7F080095;
			public const int lblStop = 0x7F080096;
			public const int lblTimeSlot = 0x7F080097;
			public const int lblTitle = 0x7F080098;
			public const int lblTitle2 = 0x7F080099;
			public const int lblTitleDamaged = 0x7F08009A;
			public const int lblTitleNotScanned = 0x7F08009B;
			public const int lblTitleOk = 0x7F08009C;
			public const int lblTONr = 0x7F08009D;
			public const int lblTourStop = 0x7F08009E;
			public const int lblTrailer = 0x7F08009F;
			public const int lblTruck = 0x7F0800A0;
			public const int lblType = 0x7F0800A1;
			public const int lblWeight = 0x7F0800A2;
			public const int left_drawer = 0x7F0800A3;
			public const int linDmg = 0x7F0800A4;
			public const int linLaySelection = 0x7F0800A5;
			public const int linManuelInput = 0x7F0800A6;
			public const int linNotScanned = 0x7F0800A7;
			public const int linOK = 0x7F0800A8;
			public const int linSelectedCountry = 0x7F0800A9;
			public const int List = 0x7F0800AA;
			public const int list = 0x7F0800AB;
			public const int list1 = 0x7F0800AC;
			public const int list2 = 0x7F0800AD;
			public const int listFieldView = 0x7F0800AE;
			public const int listmainview1 = 0x7F0800AF;
			public const int listmainview2 = 0x7F0800B0;
			public const int listOrders = 0x7F0800B1;
			public const int listView = 0x7F0800B2;
			public const int listView1 = 0x7F0800B3;
			public const int lstMessages = 0x7F0800B4;
			public const int lstScannedBarcodes = 0x7F0800B5;
			public const int mainLogo = 0x7F0800B6;
			public const int maplayout = 0x7F0800B7;
			public const int nextButtons = 0x7F0800B8;
			public const int ordersScanText = 0x7F0800B9;
			public const int parentLayout = 0x7F0800BA;
			public const int preview = 0x7F0800BB;
			public const int progressBarToday = 0x7F0800BC;
			public const int scrollView1 = 0x7F0800BD;
			public const int selectLayout = 0x7F0800BE;
			public const int spinner1 = 0x7F0800BF;
			public const int storno = 0x7F0800C0;
			public const int surfaceView1 = 0x7F0800C1;
			public const int text = 0x7F0800C2;
			public const int Text1 = 0x7F0800C3;
			public const int textView = 0x7F0800C4;
			public const int toggleButton = 0x7F0800C5;
			public const int toolbar_lin = 0x7F0800C6;
			public const int tv_progress_circle = 0x7F0800C7;
			public const int txtAddPasswordFirst = 0x7F0800C8;
			public const int txtAddPasswordSecond = 0x7F0800C9;
			public const int txtAddUserName = 0x7F0800CA;
			public const int txtAnzahl = 0x7F0800CB;
			public const int txtBarcode = 0x7F0800CC;
			public const int txtComment = 0x7F0800CD;
			public const int txtCounter = 0x7F0800CE;
			public const int txtDescription = 0x7F0800CF;
			public const int txtDriverId = 0x7F0800D0;
			public const int txtDriverRemark = 0x7F0800D1;
			public const int txtIst = 0x7F0800D2;
			public const int txtManuellPlate = 0x7F0800D3;
			public const int txtMenge = 0x7F0800D4;
			public const int txtMessage = 0x7F0800D5;
			public const int txtNichtTausch = 0x7F0800D6;
			public const int txtPassword = 0x7F0800D7;
			public const int txtReason = 0x7F0800D8;
			public const int txtSigner = 0x7F0800D9;
			public const int txtText = 0x7F0800DA;
			public const int txtTitle = 0x7F0800DB;
			public const int txtUserName = 0x7F0800DC;
			public const int txtZurueck = 0x7F0800DD;
			public const int videoView = 0x7F0800DE;
			public const int view_pager = 0x7F0800DF;
			public const int view_pager_images = 0x7F0800E0;
			public const int view_pagerall = 0x7F0800E1;
			public const int viewFlipper1 = 0x7F0800E2;
			public const int viewSwitcher = 0x7F0800E3;
			public const int viewSwitcherUserLogin = 0x7F0800E4;
			public const int volume_bar = 0x7F0800E5;
			public const int volume_bar1 = 0x7F0800E6;
			public const int volume_bar2 = 0x7F0800E7;
			public const int webView = 0x7F0800E8;
			public const int webViewMainLayout = 0x7F0800E9;
			public const int btnQuantityDeviCancel = 0x7F080110;

			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Id() {
			}
		}

		public partial class Menu {

			public const int mainmenu = 0x7F090000;
			public const int menu_wrap = 0x7F090001;
			public const int MenuEarly = 0x7F090002;
			public const int mn_LeftMenu = 0x7F090003;

			static Menu() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Menu() {
			}
		}

		public partial class Raw {

			public const int beep7 = 0x7F0A0000;
			public const int horn = 0x7F0A0001;

			static Raw() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Raw() {
			}
		}

		public partial class Style {

			public const int Dialog = 0x7F0B0000;
			public const int MyTheme = 0x7F0B0001;

			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Style() {
			}
		}

		public partial class Xml {

			public const int keyboard = 0x7F0C0000;

			static Xml() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Xml() {
			}
		}

		public partial class Styleable {

			public static int[] MyGallery = new int[] {
				16842828};

			// aapt resource value: 0
			public const int MyGallery_android_galleryItemBackground = 0;


			static Styleable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Styleable() {
			}
		}

	}
}
#pragma warning restore 1591
