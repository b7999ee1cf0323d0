/*
 * Runs the driver login screen. It wires the id box, the scan, phone-number and login buttons, the
 * auto-login checkbox, the language picker and the burger menu. InitForm reads the local database
 * first: the stored driver for this device, the app info row and the device row that holds the
 * help XML. It also picks the colours that FillBurger uses. With a service connection, a login
 * runs RegisterAndLoadMasterdateAction inside frmWaitingDialog, which validates the id or phone
 * number, registers the device, loads master data in a fixed order and ends in StartMainForm;
 * without one, a current driver who passes the offline check goes straight to StartMainForm.
 */
using Android.App;
using Android.Content;
using CoreForms;
using DatabaseLib;
using System.Threading;
using Android.Views;
using Android.Util;
using static Android.Content.PM.PackageManager;
using System.Collections.Generic;
using static DatabaseLib.CDriver;
using System.Linq;
using GUILayer;
using System.Reflection;
using static GUILayer.PIDevice;
using System;
using Fennenix.Mobil.BaseLib;
using Android.Gms.Auth.Api.Credentials;
using PermissionLibrary;
using static PermissionLibrary.CPermissionItem;
using static DatabaseLib.CAppInfo;
using Android.Widget;
using System.Xml;
using Android.Gms.Common.Apis;
using Android.OS;
using static Android.Gms.Auth.Api.Credentials.CredentialsOptions;
using Android.Runtime;

namespace CoreForms
{
    /// <summary>
    /// Handlers share state through fields rather than arguments. PhoneAction and the login button
    /// both end in the same waiting-dialog action, which reads psSelectedPhoneNumber,
    /// withPhoneNumber and Application.psRelNoHidden to decide which identifier to validate and
    /// register.
    /// </summary>
    public class frmLoginScreenNormal : PIForm
    {
        PITextBox txtDriverId;
        PIListView left_drawer;
        PICustomCheckBox chkSaveLogin;
        PIButton btnScanDriverId;
        PIButton btnDriverLogin;
        PIButton btnPhoneNumber;
        /// <summary>
        /// Set true in InitForm only when a stored driver for this device carries the release
        /// number that is in the id box.
        /// </summary>
        bool isDriverAuth = false;
        /// <summary>
        /// Built anew on each phone-number request and handed to the hint picker; nothing else in
        /// this form reads it.
        /// </summary>
        private GoogleApiClient googleApiClient;
        /// <summary>
        /// Stored driver matched in InitForm, or null. When it is set, the auto-login checkbox
        /// writes its flag here as well as to the preference and the config row.
        /// </summary>
        CDriver mDriver;
        /// <summary>
        /// Set by RequestPhoneNumber and cleared once a result for request code 12 arrives, so a
        /// later result with that code finds no callback to call.
        /// </summary>
        private Action<string> phoneNumberCallback;
        /// <summary>
        /// Passed on to MasterData.RegisterDevice. The phone button and the phone branches of the
        /// registration action set it; the login button and a failed validation clear it.
        /// </summary>
        bool withPhoneNumber = false;
        /// <summary>
        /// Number taken from the phone hint picker, or typed with a leading '+'. When it is
        /// non-empty, the registration action validates by phone number before any other
        /// identifier.
        /// </summary>
        public string psSelectedPhoneNumber
        {
            get; set;
        }
        /// <summary>
        /// Background and text colours for the help and exit burger items. Both stay empty when
        /// there is no current driver.
        /// </summary>
        string pItemColor = "";
        string pTextColor = "";
        public override void InitForm()
        {

            // Login errors reported by PIDevice are written to the log as a stack trace. The empty
            // catch keeps a failure while logging from leaving the handler.
            PIDevice.pOnLoginError += (arg1, arg2) =>
            {
                try
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.EXCEPTION, arg2.pException.StackTrace));
                }
                catch (Exception)
                {
                }
            };

            isDriverAuth = false;


            // hiddenMenu is the sliding error panel that OpenErrroMessagePopUpDialog fills and
            // animates in.
            this.hiddenMenu = GetControl<PILinearLayout>("HiddenMenu");

            this.imgLanguage = GetControl<PIImage>("imgLanguage");
            this.imgLanguage.Click += ImgLanguage_Click;


            this.txtDriverId = GetControl<PITextBox>("txtDriverId");
            this.btnScanDriverId = GetControl<PIButton>("btnScanDriverId");
            this.btnScanDriverId.Click += BtnScanDriverId_Click;


            btnPhoneNumber = GetControl<PIButton>("btnPhoneNumber");
            this.btnPhoneNumber.Click += BtnPhoneNumber_Click;

            this.btnDriverLogin = GetControl<PIButton>("btnDriverLogin");
            this.btnDriverLogin.Click += BtnDriverLogin_Click;

            this.txtDriverId = GetControl<PITextBox>("txtDriverId");
            this.txtDriverId.pHint = this.GetRes("LoginDriverIdHint");
            this.txtDriverId.ShowKeyboard();


            this.chkSaveLogin = GetControl<PICustomCheckBox>("chkSaveLogin");

            // Starts from the OU colours, so the customer-specific branch below still has values
            // when no app colour is defined.
            if (CDriver.GetCurrentDriver() != null)
            { 
                pItemColor = CDriver.GetCurrentDriver().pOU.psColor;
                pTextColor = CDriver.GetCurrentDriver().pOU.psTextColor;
            }


            // For the QUAVEVIO and TEST2 customer settings, the app colour's popup background and
            // button text colour replace the OU colours, but only when GetAppColor returns a
            // non-null value; otherwise the values already set are kept. Every other setting uses
            // the OU colour and text colour.
            if (CDriver.GetCurrentDriver() != null)
            {
                if (Application.peCustomerSetting == Application.ECustomerSetting.QUAVEVIO
                     || Application.peCustomerSetting == Application.ECustomerSetting.TEST2)
                {
                    CAppColor appColor = CDriver.GetCurrentDriver().pOU.GetAppColor;
                    if (appColor != null)
                    {
                        pItemColor = appColor.psPopupBackgroundColor;
                        pTextColor = appColor.psButtonTextColor;
                    }
                }
                else
                {
                    pItemColor = CDriver.GetCurrentDriver().pOU.psColor;
                    pTextColor = CDriver.GetCurrentDriver().pOU.psTextColor;
                }
            }


            // Auto login is offered unless an update has been announced but not installed.
            // isUpdateInstalled false with pbUpdateIsAvailable true disables the checkbox, and the
            // other two combinations enable it. With no CAppInfo row, pbEnabled keeps whatever
            // value the layout gave it.
            using (CSQL.LockDb())
            {
                var appInfo = CSQL.pDBLocked.Table<CAppInfo>().FirstOrDefault();
                if (appInfo != null)
                {

                    if (!appInfo.isUpdateInstalled)
                    {
                        if (appInfo.pbUpdateIsAvailable)
                        {
                            chkSaveLogin.pbEnabled = false;
                        } else
                        {
                            chkSaveLogin.pbEnabled = true;
                        }
                        
                    }
                    else
                    {
                        chkSaveLogin.pbEnabled = true;
                    }
                }
                
            }
            // pLocalizedText takes a resource key. ClickAction later sets pText instead, which
            // takes the already translated string.
            chkSaveLogin.pbVisible = true;
            chkSaveLogin.pLocalizedText = "LoginDriverAutoLogon";

            // Each toggle writes the same flag to the PREF_LOGIN_AUTO preference and to the
            // CConfigPreference row, and also to mDriver when a stored driver was matched. The row
            // comes from CConfigPreference.GetConfigPreference, with a direct read of the first
            // table row as the fallback.
            chkSaveLogin.Click += (sender, e) =>
            {
                CConfigPreference config = CConfigPreference.GetConfigPreference();
                if (config == null)
                {
                    using (CSQL.LockDb())
                    {
                        config = CSQL.pDBLocked.Table<CConfigPreference>().FirstOrDefault();
                    }


                }
                if (chkSaveLogin.pChecked == true)
                {
                    if (mDriver != null)
                    {


                        mDriver.pbAutoLogin = true;
                        PIDevice.SetPreference("PREF_LOGIN_AUTO", true);

                        config.pbAutoLogin = true;
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Auto login true"));
                    }
                    else
                    {

                        config.pbAutoLogin = true;

                        PIDevice.SetPreference("PREF_LOGIN_AUTO", true);
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Auto login true"));
                    }

                }
                else
                {
                    if (mDriver != null)
                    {
                        mDriver.pbAutoLogin = false;
                        PIDevice.SetPreference("PREF_LOGIN_AUTO", false);
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Auto login false"));


                        config.pbAutoLogin = false;

                    }
                    else
                    {
                        PIDevice.SetPreference("PREF_LOGIN_AUTO", false);
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Auto login false"));

                        config.pbAutoLogin = false;
                    }
                }

                // The config row is written back under the database lock after every toggle, so
                // the stored flag follows the checkbox state.
                using (CSQL.LockDb())
                {
                    CSQL.pDBLocked.Update(config);
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "DB Config update "));
                }
            };

            // Makes sure the CDriver table exists before the device lookup below queries it.
            // CreateFlags.None asks for no extra keys or indexes.
            using (CSQL.LockDb())
            {
                CSQL.pDBLocked.CreateTable<CDriver>(SQLite.CreateFlags.None);
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "DB Driver table create if not exists"));
            }

            // The device id is the key used to find this device's stored driver through psIMEI.
            var deviceID = PIDevice.GetDeviceId();
            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, string.Format("Device id is {0}", deviceID)));

            CDriver driver = null;
            using (CSQL.LockDb())
            {
                driver = CSQL.pDBLocked.Table<CDriver>().Where(d => d.psIMEI == deviceID).FirstOrDefault();
            }

            // The stored driver is taken over only if its release number equals the text already
            // in the id box. Otherwise mDriver stays null and isDriverAuth stays false.
            if (driver != null)
            {
                if (driver.psReleaseNumber == txtDriverId.pText)
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "DB driver is available"));
                    this.txtDriverId.pText = driver.psReleaseNumber;




                    // The matched row is written back to the database and kept in mDriver for the
                    // checkbox handler.
                    using (CSQL.LockDb())
                    {
                        CSQL.pDBLocked.Update(driver);
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "DB Driver update"));
                    }


                    this.mDriver = driver;
                    isDriverAuth = true;
                }

            }


            // Keeps the first CDevice row current with the help XML chosen for this screen width.
            // When the table is empty, a new row is inserted with a fixed name and that XML.
            using (CSQL.LockDb())
            {
                CDevice tmyDevice = CSQL.pDBLocked.Table<CDevice>().FirstOrDefault();
                string sHelpXml = GetDefaultHelpXml();
                if (tmyDevice != null)
                {

                    tmyDevice.psHelpDefaultXml = sHelpXml;
                    CSQL.pDBLocked.Update(tmyDevice);

                }
                else
                {
                    tmyDevice = new CDevice();
                    tmyDevice.psName = "Meins";
                    tmyDevice.psHelpDefaultXml = sHelpXml;
                    CSQL.pDBLocked.Insert(tmyDevice);
                }
            }

            // The burger list uses BurgerAdapter. Taps reach ClickMenu only while the form is
            // shown, through the static EditClick hook set in FrmLogin_FormShown and cleared in
            // FrmLogin_FormClosed.
            left_drawer = GetControl<PIListView>("left_drawer");
            left_drawer.SetAdapterType(typeof(BurgerAdapter));
            this.FormShown += FrmLogin_FormShown;
            this.FormClosed += FrmLogin_FormClosed;

            FillBurger();
        }

        /// <summary>
        /// Returns the default display width in pixels, read from DisplayMetrics of the hosting
        /// activity's window. GetDefaultHelpXml uses it to pick the help layout.
        /// </summary>
        public int getFullScreenWidth()
        {
            //get width using new method
            IWindowManager manager = GetMForm().Window.WindowManager;
            Display display = manager.DefaultDisplay;
            DisplayMetrics outMetrics = new DisplayMetrics();
            display.GetMetrics(outMetrics);
            int width = outMetrics.WidthPixels;
            int height = outMetrics.HeightPixels;

            return width;
        }

        private string GetDefaultHelpXml()
        {

            string sBaseHelpFileResult = "";

            // A width strictly above 720 pixels picks help_base.xml. For example, a 1080 pixel
            // display gets help_base.xml and a 720 pixel display gets help_base_1.xml.
            if (this.getFullScreenWidth() > 720)
            {
                sBaseHelpFileResult = "CoreForms.Resources.help_base.xml";
            }
            else
            {
                sBaseHelpFileResult = "CoreForms.Resources.help_base_1.xml";
            }

            // Reads the chosen resource embedded in this assembly. The name must match a manifest
            // resource name; otherwise the stream is null and the StreamReader constructor throws.
            using (System.IO.Stream inStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(sBaseHelpFileResult))
            using (System.IO.StreamReader streamReader = new System.IO.StreamReader(inStream))
            {
                string xml = streamReader.ReadToEnd();
                try
                {
                    // Parsing only checks the text: the XmlDocument is dropped and the raw string
                    // is returned. Malformed XML therefore lets an XmlException leave InitForm
                    // before the CDevice row is written.
                    var doc = new XmlDocument();

                    doc.LoadXml(xml);
                }
                catch (Exception)
                {
                    throw;
                }

                return xml;
            }


        }

        /// <summary>
        /// Marks the login as phone based and starts the hint picker. The chosen number arrives
        /// later in PhoneAction.
        /// </summary>
        private void BtnPhoneNumber_Click(object sender, EventArgs e)
        {
            withPhoneNumber = true;
            GetPhoneNumber();
        }
        private void GetPhoneNumber()
        {
            // Subscribes to the activity result before the picker is launched, so the result for
            // request code 12 reaches FrmLoginScreenNormal_ActivityResult. The client is built
            // with the Credentials API that GetHintPickerIntent needs.
            GetMForm().ActivityResult += FrmLoginScreenNormal_ActivityResult;
            googleApiClient = new GoogleApiClient.Builder(GetMForm())
                .AddApi(Android.Gms.Auth.Api.Auth.CREDENTIALS_API)
                .Build();
            RequestPhoneNumber(PhoneAction);
        }
        private void FrmLoginScreenNormal_ActivityResult(int iRequestCode, Result eResultCode, Intent data)
        {
            // resolving the phone number when the hint dialog has returned
            if (iRequestCode == 12)
            {
                // On Result.Ok, the credential id is the phone number the user picked. It is
                // handed to the stored callback, which is PhoneAction when the flow started from
                // the phone button.
                if (eResultCode == Result.Ok)
                {
                    Credential credential = data.GetParcelableExtra(Android.Gms.Auth.Api.Credentials.Credential.ExtraKey) as Credential;
                    phoneNumberCallback?.Invoke(credential.Id);
                }
                else if(iRequestCode == 1002 || (int)eResultCode == 1002)
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "No valid Google account seems to be connected, phone number could not be evaluated!"));
                    hiddenMenu.pbVisible = true;
                    OpenErrroMessagePopUpDialog(GetRes("ResultCode_NoGoogleAccountConnected"));
                }
                // Cleared after every code 12 result, success or not, so one picker session calls
                // the callback at most once.
                phoneNumberCallback = null;
            }
        }
        /// <summary>
        /// Follows the same route as the login button, with the picked number placed in the id box
        /// first. With no service connection but an active network, a current driver who passes
        /// MasterData.IsDriverOfflineAuhorized starts the main form offline. With no network, or no
        /// current driver, an alert is shown instead. With a connection,
        /// RegisterAndLoadMasterdateAction runs in the waiting dialog and, because
        /// psSelectedPhoneNumber is set, validates by phone number.
        /// </summary>
        public void PhoneAction(string number)
        {
            psSelectedPhoneNumber = number;
            txtDriverId.pText = number;
            if (!isConnected(serviceUrl))
            {
                if (IsNetworkAktive())
                {
                    var mydriver = CDriver.GetCurrentDriver();

                    if (mydriver != null)
                    {
                        if (txtDriverId.pText == "")
                        {
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "No driver id set"));
                            StandardAlertBox(GetRes("ResultCodeErrorLabel"), GetRes("LoginDriverIdHint"), PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning);
                            return;
                        }
                        Application.psRelNo = txtDriverId.pText;
                        // An unset app language falls back to "de" before it is copied to the
                        // driver used for the offline check.
                        if (Application.pAppLanguage == null)
                        {
                            Application.pAppLanguage = "de";
                        }
                        mydriver.psAppLanguage = Application.pAppLanguage;
                        if (MasterData.IsDriverOfflineAuhorized(txtDriverId.pText, mydriver))
                        {
                            Application.pbIsConfigInitialized = true;

                            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Config is initalized"));
                            StartMainForm();
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Starting Main UI in offline mode"));
                            return;
                        }

                    }
                    else
                    {
                        StandardAlertBox(GetRes("NoConnectionLabel"), GetRes("NoConnectionText"), PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning);
                        return;
                    }
                }
                else
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.WARNING, "No network connection to service"));
                    StandardAlertBox(GetRes("NoConnectionLabel"), GetRes("NoConnectionText"), PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning);
                    return;
                }
            }
            else
            {
                // Cleared before the online path, so the config counts as initialized only once
                // StartMainForm runs.
                Application.pbIsConfigInitialized = false;

                if (txtDriverId.pText == "")
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "No driver id set"));
                    StandardAlertBox(GetRes("ResultCodeErrorLabel"), GetRes("LoginDriverIdHint"), PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning);
                    return;
                }

                string deviceID = PIDevice.GetDeviceId();
                var labels = new SortedDictionary<int, string>();

                labels.Add(0, "");
                labels.Add(1, GetRes("StartLogin"));
                labels.Add(40, GetRes("LoginRegister"));
                labels.Add(60, GetRes("LoginPermissions"));



                // The waiting dialog is given RegisterAndLoadMasterdateAction as its
                // pWaitingAction. The validation failure and every outcome inside the registration
                // callback close waitingDialog themselves.
                waitingDialog = (frmWaitingDialog)CreateForm(typeof(frmWaitingDialog));
                waitingDialog.pWaitingAction = RegisterAndLoadMasterdateAction;
                waitingDialog.Show(false);
            }



        }
        /// <summary>
        /// Stores the callback, builds a hint request limited to phone-number identifiers and
        /// launches the hint picker with request code 12, the code that
        /// FrmLoginScreenNormal_ActivityResult checks. If the intent cannot be sent, the exception
        /// is swallowed and phoneNumberCallback stays set.
        /// </summary>
        public void RequestPhoneNumber(Action<string> callback)
        {
            phoneNumberCallback = callback;
            var hintRequest = new HintRequest.Builder()
                .SetPhoneNumberIdentifierSupported(true)
                .Build();

            var intent = Android.Gms.Auth.Api.Auth.CredentialsApi.GetHintPickerIntent(googleApiClient, hintRequest);
            try
            {
                GetMForm().StartIntentSenderForResult(intent.IntentSender, 12, null, 0, 0, 0);
            }
            catch (Android.Content.IntentSender.SendIntentException)
            {
            }
        }
        private void StartMasterLogin(CDriver mydriver)
        {

            try
            {
                Application.pbIsConfigInitialized = false;


                if (txtDriverId.pText == "")
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "No driver id set"));
                    StandardAlertBox(GetRes("ResultCodeErrorLabel"), GetRes("LoginDriverIdHint"), PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning);


                    return;
                }

                Application.psRelNo = txtDriverId.pText;
               
                using (CSQL.LockDb())
                {
                    CSQL.pDBLocked.DeleteAll<CLastDriver>();
                    CSQL.pDBLocked.Insert(new CLastDriver()
                    {
                        psReleaseNumber = txtDriverId.pText
                    });
                }


                string deviceID = PIDevice.GetDeviceId();

                waitingDialog = (frmWaitingDialog)CreateForm(typeof(frmWaitingDialog));
                waitingDialog.pWaitingAction = LoginAction;
                waitingDialog.Show(false);


                var labels = new SortedDictionary<int, string>();


                labels.Add(0, "");
                labels.Add(10, GetRes("LoginInitMasterdata"));
                labels.Add(36, GetRes("ProgressLoadHI"));
                labels.Add(40, GetRes("ProgressLoadSM"));

                labels.Add(50, GetRes("LoginUpdateConfig"));
                labels.Add(90, GetRes("LoginStartApp"));
            }
            catch (Exception ex)
            {
                StandardAlertBox("Fehler", "Beim Login ist folgender Fehler aufgetreten:\n" + ex.Message
                    , PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning);

                Logging.AddMessage(new LogMessage(Logging.LogLevel.EXCEPTION, "Login Exception " + ex.Message));
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "DB Login Rollback"));
                MasterData.FallbackLogin();


            }
        }
        private void LoginAction()
        {
            if (waitingDialog!=null)
            {
                LoginActionMain(waitingDialog);
            }
        }
        private bool LoginActionMain(frmWaitingDialog dialog)
        {
            EResultCodes resultC = EResultCodes.None;

            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Init master data"));

            resultC = MasterData.FillMasterData(this);
            if (resultC != EResultCodes.Ok)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, GetRes("ResultCode_" + ((int)resultC).ToString())));
                StandardAlertBox(GetRes("ResultCodeErrorLabel"), GetRes("ResultCode_" + ((int)resultC).ToString()), PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning,
                    (args) =>
                    {
                        if (args.peButton == PIAlertBox.EAlertBoxButtons.Ok)
                        {
                            dialog.Close(true);
                        }
                    });
                return false;

            }

            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Get HandlingInstructions"));

            resultC = MasterData.FillHandlingInstructions();
            if (resultC != EResultCodes.Ok)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, GetRes("ResultCode_" + ((int)resultC).ToString())));
                StandardAlertBox(GetRes("ResultCodeErrorLabel"), GetRes("ResultCode_" + ((int)resultC).ToString()), PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning,
                    (args) =>
                    {
                        if (args.peButton == PIAlertBox.EAlertBoxButtons.Ok)
                        {
                            dialog.Close(true);
                        }
                    });

                return false;
            }
            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Get HandlingInstructionsPics"));
            resultC = MasterData.FillHandlingInstructionsPics();
            if (resultC != EResultCodes.Ok)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, GetRes("ResultCode_" + ((int)resultC).ToString())));
                StandardAlertBox(GetRes("ResultCodeErrorLabel"), GetRes("ResultCode_" + ((int)resultC).ToString()), PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning,
                    (args) =>
                    {
                        if (args.peButton == PIAlertBox.EAlertBoxButtons.Ok)
                        {
                            dialog.Close(true);
                        }
                    });

                return false;
            }


            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Get storage means"));       

            resultC = MasterData.FillStorageMeans();
            if (resultC != EResultCodes.Ok)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, GetRes("ResultCode_" + ((int)resultC).ToString())));
                StandardAlertBox(GetRes("ResultCodeErrorLabel"), GetRes("ResultCode_" + ((int)resultC).ToString()), PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning,
                    (args) =>
                    {
                        if (args.peButton == PIAlertBox.EAlertBoxButtons.Ok)
                        {
                            dialog.Close(true);
                        }
                    });

                return false;
            }

            dialog.Close(true);
            return true;
        }

        private void SetDriverActive(CDriver mydriver)
        {
            //Set current driver is active
            using (CSQL.LockDb())
            {
                List<CDriver> xlDrivers = mydriver.pDevice.pxlDrivers;
                foreach (CDriver driver in xlDrivers)
                {
                    driver.pbIsActive = false;
                }
                CSQL.pDBLocked.UpdateAll(xlDrivers);

                mydriver.pbIsActive = true;
                CSQL.pDBLocked.Update(mydriver);
            }


        }

        /// <summary>
        /// Closes the keyboard and shows one grid cell per entry in pdicDefLanguages, each bound to
        /// ClickAction. The cell whose image resource id equals Application.pAppLanguage is marked
        /// selected. Pressing OK closes the box without changing the language.
        /// </summary>
        private KeyValuePair<int, CDefLanguage> ShowLanguageDialog(Dictionary<int, CDefLanguage> pdicDefLanguages)
        {
            txtDriverId.CloseKeyboard();
            List<GridItem> items = new List<GridItem>();

            foreach (KeyValuePair<int, CDefLanguage> lang in pdicDefLanguages)
            {
                if (Application.pAppLanguage == lang.Value.psImageResId)
                {
                    items.Add(new GridItem(ClickAction, lang.Value.psImageResId, true));

                }
                else
                {
                    items.Add(new GridItem(ClickAction, lang.Value.psImageResId, false));
                }


            }

            //show alertbox with grid layout and list of language image res
            AlertBoxWithGridLayout(items, (args) =>
            {
                if (args.peButton == PIAlertBoxBase.EAlertBoxButtons.Ok)
                {
                    PIAlertBox.Close();
                }
            });



            return pdicDefLanguages.FirstOrDefault();

        }
        // Handle language change
        private void ClickAction(string lang)
        {

            // Receives the image resource id of the tapped cell. The grid is closed first, then
            // the language entry with that image id is looked up.
            PIAlertBoxWithGridLayout.m_cInstance.Close();
            var correctLanguage = DatabaseLib.CDefLanguage.pdicDefLanguages.Where(l => l.Value.psImageResId == lang).FirstOrDefault();

            // The language code, not the image id, is stored in Application.pAppLanguage and
            // applied to the activity. The flag image is set from the image id.
            Application.pAppLanguage = correctLanguage.Value.psLanguage;
            imgLanguage.SetImageResource(lang);
            GetMForm().SetAppLanguage(correctLanguage.Value.psLanguage);
            // The hint and the checkbox text are fetched explicitly for the new language, and
            // FillBurger runs again so the burger titles are read after the switch.
            txtDriverId.pHint = PIResourceStrings.GetStringResForLanguage("LoginDriverIdHint", correctLanguage.Value.psLanguage);
            chkSaveLogin.pText = PIResourceStrings.GetStringResForLanguage("LoginDriverAutoLogon", correctLanguage.Value.psLanguage);

            FillBurger();
            txtDriverId.ShowKeyboard();
        }
        /// <summary>
        /// The flag image opens the language picker; the language itself changes in ClickAction.
        /// </summary>
        private void ImgLanguage_Click(object sender, EventArgs e)
        {
            ShowLanguageDialog(CDefLanguage.pdicDefLanguages);
            return;
        }
        private void LayLanguage_Click(object sender, EventArgs e)
        {
            ShowLanguageDialog(CDefLanguage.pdicDefLanguages);
            return;
        }
        /// <summary>
        /// Clearing the static EditClick hook stops burger taps from calling into this form after
        /// it has closed.
        /// </summary>
        private void FrmLogin_FormClosed(object sender, EventArgs e)
        {
            BurgerAdapter_Base.EditClick = null;
        }

        /// <summary>
        /// Routes burger taps to ClickMenu once the form is visible.
        /// </summary>
        private void FrmLogin_FormShown(object sender, EventArgs e)
        {
            BurgerAdapter_Base.EditClick = ClickMenu;
        }
        /// <summary>
        /// Rebuilds the burger list from scratch. Item 1 is the login entry, created with true and
        /// empty colour strings; items 2 (help) and 3 (exit) use pItemColor and pTextColor. These
        /// ids are the values ClickMenu switches on.
        /// </summary>
        private void FillBurger()
        {
            left_drawer.Clear();

            left_drawer.Add(new BurgerListViewItem(1, "burgermenue_bms_start_base", "LOGIN", true, "", ""));

            left_drawer.Add(new BurgerListViewItem(2, "help", GetRes("HelpTitle"), false, this.pItemColor, this.pTextColor));
            left_drawer.Add(new BurgerListViewItem(3, "burgermenue_bms_beenden_base", GetRes("AppExit"), false, this.pItemColor, this.pTextColor));
        }
        /// <summary>
        /// Only the Home item is handled, by passing it to OptionSelected; other items are ignored.
        /// </summary>
        public void BurgerMenuItemSelected(IMenuItem item)
        {
            txtDriverId.CloseKeyboard();
            PIListView left_drawer = GetControl<PIListView>("left_drawer");

            PIDrawerLayout drawer_layout = GetControl<PIDrawerLayout>("drawer_layout");


            if (item.ItemId == Android.Resource.Id.Home)
            {

                OptionSelected(item);
                return;
            }

        }
        /// <summary>
        /// Closes the drawer if it is open, then acts on the item id. 2 shows the default help
        /// overview, 3 asks before exiting, and 7 opens the messages form with its pause, resume,
        /// burger and back hooks wired. Id 1 and any other value do nothing beyond closing the
        /// drawer.
        /// </summary>
        public void ClickMenu(int iValue)
        {
            PIDrawerLayout drawer_layout = GetControl<PIDrawerLayout>("drawer_layout");
            if (drawer_layout.IsBurgerOpen(left_drawer))
            {
                drawer_layout.CloseBurger(left_drawer);
            }
            switch (iValue)
            {
                case 2:
                    frmTutorialOverview helpForm = (frmTutorialOverview)CreateForm(typeof(frmTutorialOverview));
                    helpForm.pbIsDefaultHelp = true;
                    helpForm.Show();
                    return;
                case 3:
                    ExitApp();
                    return;
                case 7:
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Starting messages"));
                    frmMessages frmMessages = (frmMessages)CreateForm(typeof(frmMessages));
                    frmMessages.FormPauseAction = frmMessages.FormOnPause;
                    frmMessages.FormResumeAction = frmMessages.FormOnResume;
                    frmMessages.BurgerItemSelected = frmMessages.BurgerMenuItemSelected;
                    frmMessages.BackAction = frmMessages.BackAction_Click;
                    frmMessages.Show();
                    return;
            }
        }
        /// <summary>
        /// Asks for confirmation first. On Yes, all activities are finished and the exit is
        /// requested; if finishing throws, the exception is logged and the exit is requested
        /// anyway. On No, the box is closed.
        /// </summary>
        public void ExitApp()
        {

            StandardAlertBox(GetRes("Main_Exit"), GetRes("Main_ExitMsg"), PIAlertBox.EAlertBoxButtons.Yes | PIAlertBox.EAlertBoxButtons.No, PIAlertBox.EDialogIcons.Question,
                (args) =>
                {
                    if (args.peButton == PIAlertBox.EAlertBoxButtons.Yes)
                    {
                        try
                        {
                            ELActivity.FinishAllActivities();

                            PIDevice.ExitApp();
                        }
                        catch (Exception e)
                        {
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.EXCEPTION, "Exception:" + e.StackTrace));
                            PIDevice.ExitApp();
                        }
                        PIAlertBox.Close();
                    }
                    else
                    {
                        PIAlertBox.Close();
                    }
                });
        }
        /// <summary>
        /// Opens the scanner form that fits the device: Symbol uses frmBarcode and Dolphin uses
        /// frmDolphinBarcode, both set to start scanning at once and to call FinishBarcodeRead.
        /// Other manufacturers get no scanner. Without camera permission, the permission dialog is
        /// shown when CheckPermissionAndShowDialog returns an item for it.
        /// </summary>
        private void BtnScanDriverId_Click(object sender, EventArgs e)
        {
            CPermissionItem dialogItem = null;
            if (ELPermission.CheckPermissionAndShowDialog(GetMForm(), EELPermissionType.CAMERA, out dialogItem))
            {
                if (Application.peManufacturer == Application.EManufacturer.Symbol)
                {
                    frmBar = (frmBarcode)CreateForm(typeof(frmBarcode));
                    // pbIsStartScan and FinishBarcodeRead are static members of frmBarcode, so
                    // they are set on the type. pbCheckOrders and the shown event belong to this
                    // instance.
                    frmBarcode.pbIsStartScan = true;
                    frmBarcode.FinishBarcodeRead = FinishBarcodeRead;
                    frmBar.pbCheckOrders = false;
                    // The waiting box is closed once the scanner form reports that it is on
                    // screen.
                    frmBar.FormShownForProgress += frmBar_FormShownForProgress;
                    frmBar.Show(true);
                }
                else if (Application.peManufacturer == Application.EManufacturer.Dolphin)
                {
                    frmDolphinBar = (frmDolphinBarcode)CreateForm(typeof(frmDolphinBarcode));
                    frmDolphinBarcode.pbIsStartScan = true;
                    frmDolphinBarcode.BarcodeReadingFinish = FinishBarcodeRead;
                    frmDolphinBar.FormShownForProgress += frmBar_FormShownForProgress;
                    frmDolphinBar.Show(true);
                }
            }
            else if (dialogItem != null)
            {
                ELPermission.ShowPermissionDialog(GetMForm(), dialogItem);

            }
        }
        /// <summary>
        /// Handles the back press on this form with the same confirmation as ExitApp. Yes finishes
        /// all activities and exits without catching exceptions or closing the box.
        /// </summary>
        public void BackAction_Click()
        {
            StandardAlertBox(GetRes("Main_Exit"), GetRes("Main_ExitMsg"), PIAlertBox.EAlertBoxButtons.Yes | PIAlertBox.EAlertBoxButtons.No, PIAlertBox.EDialogIcons.Question,
            (args) =>
            {
                if (args.peButton == PIAlertBox.EAlertBoxButtons.Yes)
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Finish all activities"));
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Exit MobileTrack"));
                    GUILayer.ELActivity.FinishAllActivities();
                    PIDevice.ExitApp();
                }
                else
                {
                    PIAlertBox.Close();
                }
            });
        }
        /// <summary>
        /// Closes the scanner form for this device type, then puts the last scanned code into the
        /// id box with one leading and one trailing '*' removed. For example, "*4711*" becomes
        /// "4711" and "**12" becomes "*12". An empty list clears the box.
        /// </summary>
        private void FinishBarcodeRead(List<CBarcode> barcodes)
        {
            if (Application.peManufacturer == Application.EManufacturer.Symbol)
            {
                if (frmBar != null)
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Barcode reader ui closed"));
                    frmBar.Close(true);
                }
            }
            else if (Application.peManufacturer == Application.EManufacturer.Dolphin)
            {
                if (frmDolphinBar != null)
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Dolphin Barcode reader ui closed"));
                    frmDolphinBar.Close(true);
                }
            }

            if (barcodes.Count > 0)
            {
                string barcode = barcodes.Last().psBarcode;

                if (barcode.StartsWith("*"))
                {
                    barcode = barcode.Substring(1);
                }
                if (barcode.EndsWith("*"))
                {
                    barcode = barcode.Substring(0, barcode.Length - 1);
                }
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, string.Format("Barcode scan driver id is {0}", barcode)));
                this.txtDriverId.pText = barcode;
            }
            else
            {
                this.txtDriverId.pText = "";
            }



        }
        /// <summary>
        /// Closes PIWaitingBox when a scanner form signals that it is shown.
        /// </summary>
        private void frmBar_FormShownForProgress(object sender, EventArgs e)
        {
            PIWaitingBox.Close();
        }
        /// <summary>
        /// An id with a hyphen is kept whole in psRelNoHidden, and the box shows only the part
        /// before the hyphen. For example, "1234-99" is stored as "1234-99" and the box shows
        /// "1234". An id with more or fewer than two parts is left unchanged in the box. A phone
        /// number chosen before, and a kept id the box no longer shows, are dropped, so the id in
        /// the box is the one checked.
        /// </summary>
        private void BtnDriverLogin_Click(object sender, EventArgs e)
        {
            // Pressing the button drops any earlier phone choice. The registration action then
            // uses phone validation only when the box text itself starts with '+'.
            this.withPhoneNumber = false;
            psSelectedPhoneNumber = null;

            // Example: after "1234-99" was split on an earlier click, a second click sees "1234"
            // in the box. The else branch keeps psRelNoHidden because "1234-99" starts with
            // "1234-", so the full id is still used. Typing "5678" instead clears it.
            if (this.txtDriverId.pText.Contains("-"))
            {
                Application.psRelNoHidden = this.txtDriverId.pText;
                var firstFourDigits = Application.psRelNoHidden.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                if (firstFourDigits.Count == 2)
                    this.txtDriverId.pText = firstFourDigits[0];
            }
            else if (Application.psRelNoHidden?.StartsWith(this.txtDriverId.pText + "-") != true)
                Application.psRelNoHidden = null;


            // With no service connection, login falls back to the stored current driver and
            // MasterData.IsDriverOfflineAuhorized. Unlike PhoneAction, no separate network check
            // is made here.
            if (!isConnected(serviceUrl))
            {
                var mydriver = CDriver.GetCurrentDriver();

                if (mydriver != null)
                {
                    if (txtDriverId.pText == "")
                    {
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "No driver id set"));
                        StandardAlertBox(GetRes("ResultCodeErrorLabel"), GetRes("LoginDriverIdHint"), PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning);
                        return;
                    }
                    Application.psRelNo = txtDriverId.pText;
                    if (Application.pAppLanguage == null)
                    {
                        Application.pAppLanguage = "de";
                    }
                    mydriver.psAppLanguage = Application.pAppLanguage;
                    if (MasterData.IsDriverOfflineAuhorized(txtDriverId.pText, mydriver))
                    {
                        Application.pbIsConfigInitialized = true;

                        Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Config is initalized"));
                        StartMainForm();
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Starting Main UI in offline mode"));
                        return;
                    }

                }
                else
                {
                    StandardAlertBox(GetRes("NoConnectionLabel"), GetRes("NoConnectionText"), PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning);
                    return;
                }
            }
            else
            {
                Application.pbIsConfigInitialized = false;
                if (txtDriverId.pText == "")
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "No driver id set"));
                    StandardAlertBox(GetRes("ResultCodeErrorLabel"), GetRes("LoginDriverIdHint"), PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning);
                    return;
                }

                string deviceID = PIDevice.GetDeviceId();
                var labels = new SortedDictionary<int, string>();

                labels.Add(0, "");
                labels.Add(1, GetRes("StartLogin"));
                labels.Add(40, GetRes("LoginRegister"));
                labels.Add(60, GetRes("LoginPermissions"));



                // The online path ends here. RegisterAndLoadMasterdateAction, run by the waiting
                // dialog, validates, registers and loads the data.
                waitingDialog = (frmWaitingDialog)CreateForm(typeof(frmWaitingDialog));
                waitingDialog.pWaitingAction = RegisterAndLoadMasterdateAction;
                waitingDialog.Show(false);
            }
        }

        /// <summary>
        /// Chooses the identifier to validate, in this order. First comes a picked phone number,
        /// replaced by the box text if the user edited it to a different '+' value. Then a kept
        /// hyphenated id, then box text starting with '+', and last the plain box text. For
        /// example, the box "+4912345" with nothing picked takes the third branch, stores the text
        /// as the phone number and sets withPhoneNumber.
        /// </summary>
        private void RegisterAndLoadMasterdateAction()
        {
            bool pbRegisterResult = false;
            string cRelNo = "";
            if (!string.IsNullOrEmpty(psSelectedPhoneNumber))
            {
                //Register phone number login
                if (this.txtDriverId.pText.StartsWith("+") && !this.txtDriverId.pText.Equals(psSelectedPhoneNumber))
                {
                    psSelectedPhoneNumber = this.txtDriverId.pText;
                }
                cRelNo = PIDevice.IsDriverRelNoValidForPhonenumberLogin(psSelectedPhoneNumber);
                this.withPhoneNumber = true;
            }
            else if (!string.IsNullOrEmpty(Application.psRelNoHidden))
            {
                cRelNo = PIDevice.IsDriverRelNoValid(Application.psRelNoHidden);
            }
            else if (this.txtDriverId.pText.StartsWith("+"))
            {
                psSelectedPhoneNumber = this.txtDriverId.pText;

                cRelNo = PIDevice.IsDriverRelNoValidForPhonenumberLogin(psSelectedPhoneNumber);
                this.withPhoneNumber = true;
            }
            else
            {
                cRelNo = PIDevice.IsDriverRelNoValid(txtDriverId.pText);
            }
            // GetReturnCode turns the validation reply into a result code. Anything but Ok closes
            // the waiting dialog, clears withPhoneNumber and shows "ResultCode_n" in the error
            // panel, where n is the code's integer value, such as "ResultCode_7" for a value of 7.
            var useRelNo = PIDevice.GetReturnCode(cRelNo);
            if (useRelNo!= EResultCodes.Ok)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, GetRes("ResultCode_" + ((int)useRelNo).ToString())));
                this.waitingDialog.Close(true);
                hiddenMenu.pbVisible = true;
                withPhoneNumber = false;
                OpenErrroMessagePopUpDialog(GetRes("ResultCode_" + ((int)useRelNo).ToString()));

                return;
            }

            EResultCodes resultCode = EResultCodes.None;
            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Register device"));
            string sRelNoForMessage="";
            bool bHiddenReleaseNumber = false;
            // When a hyphenated id is kept, it is the one sent for registration and is flagged
            // through bHiddenReleaseNumber; otherwise the box text is sent.
            if (!string.IsNullOrEmpty(Application.psRelNoHidden))
            {
                sRelNoForMessage = Application.psRelNoHidden;
                bHiddenReleaseNumber = true;
            }
            else
            {
                bHiddenReleaseNumber = false;
                sRelNoForMessage = txtDriverId.pText;
            }

            
            // The callback goes on only when registration returned Ok. FillMasterData has its own
            // messages for None and ErrorInDbConnection, and any other non-Ok code shows its own
            // resource. After that, handling instructions, their pictures and storage means are
            // loaded in order; each failure closes the dialog and shows the error panel, and
            // success ends in CloseProgressDialog, which starts the main form.
            MasterData.RegisterDevice(sRelNoForMessage, (resultC, sNewHashKey, cdriver) =>
            {
                if (resultC == EResultCodes.Ok)
                {
                    pbRegisterResult = true;
                }
                else
                {
                    pbRegisterResult = false;
                }

                if (pbRegisterResult)
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Init master data"));

                    resultCode = MasterData.FillMasterData(this);
                    if (resultCode == EResultCodes.None)
                    {
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, GetRes("ResultCode_None")));
                        waitingDialog.Close(true);
                        hiddenMenu.pbVisible = true;
                        OpenErrroMessagePopUpDialog(GetRes("ResultCode_None"));
                    }
                    else if (resultCode == EResultCodes.ErrorInDbConnection)
                    {
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.WARNING, GetRes("NoConnectionText")));
                        waitingDialog.Close(true);
                        hiddenMenu.pbVisible = true;
                        OpenErrroMessagePopUpDialog(GetRes("NoConnectionText"));
                        
                    }
                    else if (resultCode != EResultCodes.Ok)
                    {
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, GetRes("ResultCode_" + ((int)resultCode).ToString())));
                        waitingDialog.Close(true);
                        hiddenMenu.pbVisible = true;
                        OpenErrroMessagePopUpDialog(GetRes("ResultCode_" + ((int)resultCode).ToString()));
                        return;
                    }
                    else
                    {
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Get HandlingInstructions"));
                        resultCode = MasterData.FillHandlingInstructions();
                        if (resultCode != EResultCodes.Ok)
                        {
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, GetRes("ResultCode_" + ((int)resultCode).ToString())));
                            waitingDialog.Close(true);
                            hiddenMenu.pbVisible = true;
                            OpenErrroMessagePopUpDialog(GetRes("ResultCode_" + ((int)resultCode).ToString()));
                            return;
                        }
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Get HandlingInstructionsPics"));
                        resultCode = MasterData.FillHandlingInstructionsPics();
                        if (resultCode != EResultCodes.Ok)
                        {
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, GetRes("ResultCode_" + ((int)resultCode).ToString())));
                            waitingDialog.Close(true);
                            hiddenMenu.pbVisible = true;
                            OpenErrroMessagePopUpDialog(GetRes("ResultCode_" + ((int)resultCode).ToString()));
                            return;
                        }

                        Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Get storage means"));
                        resultCode = MasterData.FillStorageMeans();
                        if (resultCode != EResultCodes.Ok)
                        {
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, GetRes("ResultCode_" + ((int)resultCode).ToString())));
                            waitingDialog.Close(true);
                            hiddenMenu.pbVisible = true;
                            OpenErrroMessagePopUpDialog(GetRes("ResultCode_" + ((int)resultCode).ToString()));
                            return;
                        }
                        else
                        {
                            CloseProgressDialog(true, true, cdriver);
                        }
                    }
                }
                else
                {
                    // A failed registration shows the fixed "ResultCode_10" message, and this
                    // branch does its UI work through RunOnUiThread.
                    RunOnUiThread(() =>
                    {
                        waitingDialog.Close(true);
                        
                        hiddenMenu.pbVisible = true;
                        OpenErrroMessagePopUpDialog(GetRes("ResultCode_10"));
                    });
                }
            },
            true,
            sRelNoForMessage,
            withPhoneNumber,
            psSelectedPhoneNumber,
            bHiddenReleaseNumber);
           
        }    
        /// <summary>
        /// Marks the config initialized and opens the main menu. The exception is a current driver
        /// whose ShowDataProtection setting is "1" and whose pbIsAllowDynAssign is false:
        /// frmDataProtection is shown first and the main menu follows from its FormClosed handler.
        /// A missing key or any other value opens the main menu at once.
        /// </summary>
        public void StartMainForm()
        {
            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Start Main Form"));

            Application.pbIsConfigInitialized = true;
            CMTGeneralSettings settings = CDriver.GetCurrentDriver().pGeneralSettings;

            if (settings.pdxlMultiSetting.ContainsKey("ShowDataProtection"))
            {
                string sShowDataProtection = settings.pdxlMultiSetting.TryGetValue("ShowDataProtection");
                if (sShowDataProtection == "1")
                {
                    if (CDriver.GetCurrentDriver().pbIsAllowDynAssign == false)
                    {
                        frmDataProtection dataProt = (frmDataProtection)CreateForm(typeof(frmDataProtection));
                        dataProt.FormClosed += FrDataProtection_FormClosed;
                        dataProt.Show();

                        return;
                    }
                    else
                    {
                        // Every branch wires the same pause, resume, start, stop, back and burger
                        // hooks before showing frmMainMenuMan.
                        frmMainMenuMan frmMan = (frmMainMenuMan)CreateForm(typeof(frmMainMenuMan));
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Main Form with overlay"));
                        frmMan.FormPauseAction = frmMan.FormOnPause;
                        frmMan.FormResumeAction = frmMan.FormOnResume;
                        frmMan.FormStartAction = frmMan.FormOnStart;
                        frmMan.FormStopAction = frmMan.FormOnStop;
                        frmMan.BackAction = frmMan.BackAction_Click;
                        frmMan.BurgerItemSelected = frmMan.BurgerMenuItemSelected;
                        frmMan.Show();
                        return;
                    }

                }
                else
                {
                    frmMainMenuMan frmMan = (frmMainMenuMan)CreateForm(typeof(frmMainMenuMan));
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Main Form with overlay"));
                    frmMan.FormPauseAction = frmMan.FormOnPause;
                    frmMan.FormResumeAction = frmMan.FormOnResume;
                    frmMan.FormStartAction = frmMan.FormOnStart;
                    frmMan.FormStopAction = frmMan.FormOnStop;
                    frmMan.BackAction = frmMan.BackAction_Click;
                    frmMan.BurgerItemSelected = frmMan.BurgerMenuItemSelected;
                    frmMan.Show();
                    return;
                }
            }
            else
            {
                frmMainMenuMan frmMan = (frmMainMenuMan)CreateForm(typeof(frmMainMenuMan));
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Main Form with overlay"));
                frmMan.FormPauseAction = frmMan.FormOnPause;
                frmMan.FormResumeAction = frmMan.FormOnResume;
                frmMan.FormStartAction = frmMan.FormOnStart;
                frmMan.FormStopAction = frmMan.FormOnStop;
                frmMan.BackAction = frmMan.BackAction_Click;
                frmMan.BurgerItemSelected = frmMan.BurgerMenuItemSelected;
                frmMan.Show();
                return;
            }



        }

        /// <summary>
        /// Closing the data protection form sets pbIsAllowDynAssign and saves the driver, so the
        /// next StartMainForm skips that form. It then opens the main menu with the same hooks as
        /// StartMainForm.
        /// </summary>
        private void FrDataProtection_FormClosed(object sender, EventArgs e)
        {
            using (CSQL.LockDb())
            {
                CDriver driver = CDriver.GetCurrentDriver();
                driver.pbIsAllowDynAssign = true;
                CSQL.pDBLocked.Update(driver);

            }

            frmMainMenuMan frmMan = (frmMainMenuMan)CreateForm(typeof(frmMainMenuMan));
            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Main Form with overlay"));
            frmMan.FormPauseAction = frmMan.FormOnPause;
            frmMan.FormResumeAction = frmMan.FormOnResume;
            frmMan.FormStartAction = frmMan.FormOnStart;
            frmMan.FormStopAction = frmMan.FormOnStop;
            frmMan.BackAction = frmMan.BackAction_Click;
            frmMan.BurgerItemSelected = frmMan.BurgerMenuItemSelected;
            frmMan.Show();
        }

        /// <summary>
        /// Creates a new PIResourceStrings for each lookup and returns the string for the key.
        /// </summary>
        public string GetRes(string res)
        {
            return new PIResourceStrings().GetStringResource(res);
        }

        PIImage imgLanguage;
        /// <summary>
        /// Scanner forms of the current scan, closed again in FinishBarcodeRead.
        /// </summary>
        public frmBarcode frmBar;
        public frmDolphinBarcode frmDolphinBar;
        PILinearLayout hiddenMenu;
        /// <summary>
        /// Waiting dialog of the current online login, created anew for each attempt and closed by
        /// the registration action's result paths.
        /// </summary>
        frmWaitingDialog waitingDialog;

        public override int FormTag => 1111;

        /// <summary>
        /// Return the application-wide lists held on Application, so the base form works on the
        /// same list objects.
        /// </summary>
        public override List<System.Threading.Thread> AllApplicationThreads()
        {
            return Application.allThreads;
        }

        public override List<ThreadInterface.IWorkerThread> AllApplicationWorkerThreads()
        {
            return Application.allWorkerThreads;
        }

        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
        {

        }

        /// <summary>
        /// Always closes the waiting dialog. The main form starts only when both starting and
        /// startingMainForm are true.
        /// </summary>
        public void CloseProgressDialog(bool starting, bool startingMainForm, CDriver driver)
        {
            waitingDialog.Close(true);
            if (startingMainForm)
            {
                if (starting)
                {
                    StartMainForm();
                }
            }
        }

        /// <summary>
        /// Puts the message into the InfoDialog label of hiddenMenu, hooks its OK button to
        /// CloseErrorMessagePopUpDialog and slides the panel in with the bottom_up animation, then
        /// closes the keyboard. Callers make hiddenMenu visible before calling.
        /// </summary>
        private void OpenErrroMessagePopUpDialog(string sErrorMessage)
        {
            Android.Views.Animations.Animation animIn =
            Android.Views.Animations.AnimationUtils.LoadAnimation(base.GetMForm(), PIResourceExternal.GetAnimationResource("bottom_up"));
            PILabel errorTextBox = hiddenMenu.GetControl<PILabel>("InfoDialog");
            if (errorTextBox != null)
            {
                errorTextBox.pText = sErrorMessage;
            }
            PIButton btnOk = hiddenMenu.GetControl<PIButton>("btnInfoDialogOk");
            btnOk.Click += (sender,e) =>
            {
                CloseErrorMessagePopUpDialog();
            };

            // Now start the animation
            hiddenMenu.StartAnimation(animIn);
            this.txtDriverId.CloseKeyboard();
        }

        /// <summary>
        /// Slides hiddenMenu out with the bottom_down animation. The panel is handed to
        /// CloseLoginAnimationListener, which receives the animation events.
        /// </summary>
        private void CloseErrorMessagePopUpDialog()
        {
            Android.Views.Animations.Animation animIn =
            Android.Views.Animations.AnimationUtils.LoadAnimation(base.GetMForm(), PIResourceExternal.GetAnimationResource("bottom_down"));
            // Set the Animation Listener
            animIn.SetAnimationListener(new CloseLoginAnimationListener(hiddenMenu));

            // Now start the animation
            hiddenMenu.StartAnimation(animIn);
        }


    }
}
