/*
 * Runs the device login screen: InitForm wires the controls, makes sure the device and driver
 * tables exist, stores the embedded help XML on the first CDevice row, and opens straight at
 * username/password login when that device already has drivers. On a first run the release number
 * is registered online by RegisterLoginAction inside a waiting dialog, and CloseProgressDialog
 * then moves to the add-user page. BtnAddUserLogin_Click stores credentials on the driver row
 * found through psNewHashKey, and StartMasterLogin loads master data through LoginActionMain.
 * Later logins go through BtnUserLogin_Click, or through the offline branch of
 * BtnReleaseLogin_Click when the service is unreachable. All database work runs inside CSQL.LockDb
 * scopes, and the state shared with other forms sits in the static Application fields psRelNo and
 * pbIsConfigInitialized.
 */
using Android.App;
using Android.Content;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml;

namespace CoreForms
{
    public class frmLoginScreen : PIForm
    {
        bool firstShow = true;

        private PITextBox txtDriverId;

        private PICustomCheckBox chkSaveLogin;

        private PIButton btnScanDriverId;

        private PIButton btnUserLogin;

        private PIButton btnDriverLogin;

        private PIButton btnReleaseLogin;

        private PIButton btnAddUserLogin;

        private PIViewSwitcher switcher;

        private PIViewSwitcher viewSwitcherUserLogin;

        private PILabel lblLanguage;

        private bool isDriverAuth;

        private CDriver mDriver;

        /// <summary>
        /// Set by the RegisterLoginAction callback only after a successful registration, and read
        /// by BtnAddUserLogin_Click to find the driver row that registration produced, so
        /// registration must finish before the add-user page is used.
        /// </summary>
        public string psNewHashKey { get; set; }

        public override int FormTag { get { return 109; } }

        /// <summary>
        /// Kept so FinishBarcodeRead can close the scanner form once a result arrives; it is
        /// assigned only in BtnScanDriverId_Click.
        /// </summary>
        public frmBarcode frmBar;

        private PIImage imgLanguage;

        private PIListView left_drawer;

        /// <summary>
        /// The waiting dialog for the login that is running now; LoginAction and the failure path
        /// of RegisterLoginAction both read this field, so it must be assigned before the dialog is
        /// shown.
        /// </summary>
        private frmWaitingDialog waitingDialog;

        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
        {
        }

        public override void InitForm()
        {
            // The update check runs each time the form is shown, not once during InitForm.
            FormShown += FrmLoginScreen_FormShown;

            switcher = GetControl<PIViewSwitcher>("viewSwitcher");

            viewSwitcherUserLogin = GetControl<PIViewSwitcher>("viewSwitcherUserLogin");

            PILinearLayout layLanguage = GetControl<PILinearLayout>("layLanguage");
            // The language layout and the flag image both open the same language dialog.
            layLanguage.Click += LayLanguage_Click;

            txtAddUserName = GetControl<PITextBox>("txtAddUserName");
            txtAddUserName.pHint = GetRes("LoginAddUserName");

            txtAddPasswordFirst = GetControl<PITextBox>("txtAddPasswordFirst");
            txtAddPasswordSecond = GetControl<PITextBox>("txtAddPasswordSecond");

            txtAddPasswordFirst.pHint = GetRes("LoginAddPasswordFirst");
            txtAddPasswordSecond.pHint = GetRes("LoginAddPasswordSecond");

            txtUserName = GetControl<PITextBox>("txtUserName");
            txtUserName.pHint = GetRes("LoginUserName");

            txtPassword = GetControl<PITextBox>("txtPassword");
            txtPassword.pHint = GetRes("LoginPassword");

            btnAddUserLogin = GetControl<PIButton>("btnAddUserLogin");
            btnAddUserLogin.Click += BtnAddUserLogin_Click;

            imgLanguage = GetControl<PIImage>("imgLanguage");
            imgLanguage.Click += ImgLanguage_Click;

            isDriverAuth = false;

            btnReleaseLogin = GetControl<PIButton>("btnReleaseLogin");
            btnReleaseLogin.Click += BtnReleaseLogin_Click;

            btnUserLogin = GetControl<PIButton>("btnUserLogin");
            btnUserLogin.Click += BtnUserLogin_Click;

            btnScanDriverId = GetControl<PIButton>("btnScanDriverId");

            // For these two manufacturer values the on-screen scan button is hidden, but its Click
            // handler is still attached below.
            if (Application.peManufacturer == Application.EManufacturer.Intermec || Application.peManufacturer == Application.EManufacturer.Dolphin)
            {
                btnScanDriverId.pbVisible = false;
            }
            btnScanDriverId.Click += BtnScanDriverId_Click;

            txtDriverId = GetControl<PITextBox>("txtDriverId");
            txtDriverId.pHint = GetRes("LoginDriverIdHint");
            // The release number box takes the keyboard first because both the online and offline
            // logins read it.
            txtDriverId.ShowKeyboard();

            // The tables are created before the device lookup below, so the Table<> queries that
            // follow have a table to read on a fresh install.
            using (CSQL.LockDb())
            {
                CSQL.pDBLocked.CreateTable<CDevice>();
                CSQL.pDBLocked.CreateTable<CDriver>();
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "DB Driver table create if not exists"));
            }

            string deviceId = PIDevice.GetDeviceId();
            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, string.Format("Device id is {0}", deviceId)));

            using (CSQL.LockDb())
            {
                // Only the first CDevice row is ever read in this form, so that row serves as the
                // device record; a new one is inserted when none exists.
                CDevice device = CSQL.pDBLocked.Table<CDevice>().FirstOrDefault();


                // The help XML is read from the assembly on every start and written to the device
                // row, so the stored copy always matches the embedded resource.
                string pHelpXml = GetHelpXml();
                if (device != null)
                {
                    device.psHelpXml = pHelpXml;
                    CSQL.pDBLocked.Update(device);
                    // The device is queried again after the update so its driver list can be read;
                    // any driver at all moves both switchers to their second page, the same state
                    // a first registration and user creation reach, so returning devices open at
                    // the username/password login.
                    List<CDriver> cDriversLocked = CSQL.pDBLocked.Table<CDevice>().FirstOrDefault().pxlDrivers;
                    if (cDriversLocked != null && cDriversLocked.Count > 0)
                    {
                        viewSwitcherUserLogin.ShowNext();
                        switcher.ShowNext();
                    }
                }
                else
                {
                    // On a first launch a new device row gets a fixed name and the help XML; it
                    // has no drivers yet, so the switchers stay on the release number entry.
                    device = new CDevice();
                    device.psName = "Meins";
                    device.psHelpXml = pHelpXml;
                    CSQL.pDBLocked.Insert(device);
                }
            }

            left_drawer = GetControl<PIListView>("left_drawer");
            left_drawer.SetAdapterType(typeof(BurgerAdapter));
            // FrmLogin_FormShown and FrmLogin_FormClosed set and clear the static
            // BurgerAdapter_Base.EditClick, so burger clicks reach ClickMenu only while this form
            // is shown.
            FormShown += FrmLogin_FormShown;
            FormClosed += FrmLogin_FormClosed;
            FillBurger();
        }

        /// <summary>
        /// Returns the text of the embedded help.xml resource after checking that it parses as XML;
        /// a malformed file makes LoadXml throw, and the rethrow lets that exception leave
        /// InitForm. A missing resource gives a null stream, and the StreamReader constructor then
        /// throws ArgumentNullException.
        /// </summary>
        private string GetHelpXml()
        {
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("CoreForms.Resources.help.xml"))
            {
                using (var reader = new StreamReader(stream))
                {
                    string xmlInHelpFile = reader.ReadToEnd();

                    try
                    {

                        // The parsed document is discarded, because loading it only checks that
                        // the text is well formed; the method returns the raw string.
                        XmlDocument xmlDoc = new XmlDocument();

                        xmlDoc.LoadXml(xmlInHelpFile);
                    }
                    catch (Exception)
                    {
                        throw;
                    }

                    return xmlInHelpFile;
                }

            }
        }

        /// <summary>
        /// These text boxes are assigned in InitForm before any click handler can read them.
        /// </summary>
        PITextBox txtAddPasswordFirst, txtAddPasswordSecond, txtAddUserName;

        PITextBox txtUserName, txtPassword;

        /// <summary>
        /// Second step of the first-time setup. It rejects a username already held by one of the
        /// device's drivers, requires both password entries to match, then puts the credentials on
        /// the driver row created by registration and starts the master login. When there is no
        /// device row, or its driver list is null, the click does nothing.
        /// </summary>
        private void BtnAddUserLogin_Click(object sender, EventArgs e)
        {
            using (CSQL.LockDb())
            {
                bool pbDriverIsAvailable = false;
                CDevice cDevice = CSQL.pDBLocked.Table<CDevice>().FirstOrDefault();
                if (cDevice != null)
                {
                    List<CDriver> lstDrivers = cDevice.pxlDrivers;

                    if (lstDrivers != null)
                    {
                        foreach (var driver in lstDrivers)
                        {

                            // The string == comparison is ordinal and case sensitive, so names
                            // that differ only in case count as different users.
                            if (driver.psUserName == txtAddUserName.pText)
                            {
                                pbDriverIsAvailable = true;
                                break;
                            }

                        }
                        if (pbDriverIsAvailable)
                        {
                            StandardAlertBox("Fehler", "Der Benutzer existiert schon auf dem Gerät", PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning, null);
                        }
                        else
                        {
                            // Only equality is checked, so two empty password fields also pass.
                            if (txtAddPasswordFirst.pText == txtAddPasswordSecond.pText)
                            {
                                // psNewHashKey links this step to the registration callback in
                                // RegisterLoginAction; if no row carries that key, a warning is
                                // shown instead.
                                CDriver cNewDriver = CSQL.pDBLocked.Table<CDriver>().Where(d => d.psLoginHashKey == psNewHashKey).FirstOrDefault();

                                if (cNewDriver != null)
                                {
                                    cNewDriver.psUserName = txtAddUserName.pText;
                                    cNewDriver.psPassword = txtAddPasswordFirst.pText;

                                    CSQL.pDBLocked.Update(cNewDriver);
                                    // Moves the inner switcher to its login page, the same page
                                    // InitForm opens on when drivers already exist.
                                    viewSwitcherUserLogin.ShowNext();

                                    StartMasterLogin(cNewDriver);
                                    return;
                                }
                                else
                                {
                                    StandardAlertBox("Fehler", "Fahrer wurde nicht angelegt. Bitte löschen Sie die App-Daten", PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning, null);
                                }
                            }
                            else
                            {
                                StandardAlertBox("Fehler", "Die Passwörter sind unterschiedlich", PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning, null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks the new driver active, then, when a release number is present, records it as the
        /// last release number and loads master data through LoginAction inside a waiting dialog.
        /// An empty release number only shows a warning, and the driver stays active. Any exception
        /// shows its message, is logged, and triggers MasterData.FallbackLogin.
        /// </summary>
        private void StartMasterLogin(CDriver mydriver)
        {
            SetDriverActive(mydriver);

            try
            {

                // Cleared here; in this form only StartMainForm and the offline branch of
                // BtnReleaseLogin_Click set it back to true.
                Application.pbIsConfigInitialized = false;
                if (txtDriverId.pText == "")
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.WARNING, "No driver id set"));
                    StandardAlertBox("Fehler", "Keine Fahrzeugnummer eingegeben", PIAlertBox.EAlertBoxButtons.Ok,
                        PIAlertBox.EDialogIcons.Warning, null);
                }
                else
                {
                    Application.psRelNo = txtDriverId.pText;
                    using (CSQL.LockDb())
                    {
                        // The delete and the insert share one LockDb scope, so the replacement is
                        // done as a single locked step.
                        CSQL.pDBLocked.DeleteAll<CLastDriver>();//only one driver should be in this table, not more!!
                        CSQL.pDBLocked.Insert(new CLastDriver() { psReleaseNumber = txtDriverId.pText });
                    }

                    string androidId = PIDevice.GetDeviceId();

                    // LoginAction is handed to the dialog as its waiting action; LoginActionMain
                    // closes the dialog itself, either at once on success or when Ok is tapped
                    // after an error.
                    waitingDialog = (frmWaitingDialog)CreateForm(typeof(frmWaitingDialog));
                    waitingDialog.pWaitingAction = LoginAction;
                    waitingDialog.Show(false);

                    SortedDictionary<int, string> list = new SortedDictionary<int, string>();
                    list.Add(0, "");
                    list.Add(10, GetRes("LoginInitMasterdata"));
                    list.Add(36, GetRes("ProgressLoadHI"));
                    list.Add(40, GetRes("ProgressLoadSM"));
                    list.Add(50, GetRes("LoginUpdateConfig"));
                    list.Add(90, GetRes("LoginStartApp"));
                }
            }
            catch (Exception e)
            {
                StandardAlertBox("Fehler", "Beim Login ist folgender Fehler aufgetreten:\n" + e.Message,
                    PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning, null);
                Logging.AddMessage(new LogMessage(Logging.LogLevel.EXCEPTION, "Login Exception " + e.Message));
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "DB Login Rollback"));
                MasterData.FallbackLogin();
            }
        }

        /// <summary>
        /// Parameterless adapter for pWaitingAction. It reads the waitingDialog field instead of
        /// taking a parameter and discards the bool result of LoginActionMain.
        /// </summary>
        private void LoginAction()
        {
            if (waitingDialog != null)
            {
                LoginActionMain(waitingDialog);
            }
        }

        /// <summary>
        /// Runs four loads in a fixed order: master data, handling instructions, their pictures,
        /// then storage means. The first result other than Ok stops the chain, logs and shows the
        /// resource text "ResultCode_" plus the numeric code (a code of 3 looks up "ResultCode_3"),
        /// and closes the dialog only when Ok is tapped. It returns true only when all four
        /// succeed, and in that case it closes the dialog at once without opening the main form.
        /// </summary>
        private bool LoginActionMain(frmWaitingDialog dialog)
        {
            PIDevice.EResultCodes retCode = 0;

            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Init master data"));
            // This load receives the form itself; the loads after it take no arguments.
            retCode = MasterData.FillMasterData(this);
            if (retCode != PIDevice.EResultCodes.Ok)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.WARNING, GetRes("ResultCode_" + ((int)retCode))));
                StandardAlertBox(GetRes("ResultCodeErrorLabel"), GetRes("ResultCode_" + ((int)retCode)),
                    PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning, delegate (AlertBoxEventArgs args)
                    {
                        if (args.peButton == PIAlertBox.EAlertBoxButtons.Ok)
                        {
                            dialog.Close(true);
                        }
                    });

                return false;
            }

            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Get HandlingInstructions"));
            retCode = MasterData.FillHandlingInstructions();
            if (retCode != PIDevice.EResultCodes.Ok)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.WARNING, GetRes("ResultCode_" + ((int)retCode))));
                StandardAlertBox(GetRes("ResultCodeErrorLabel"), GetRes("ResultCode_" + ((int)retCode)),
                    PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning, delegate (AlertBoxEventArgs args)
                    {
                        if (args.peButton == PIAlertBox.EAlertBoxButtons.Ok)
                        {
                            dialog.Close(true);
                        }
                    });

                return false;
            }

            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Get HandlingInstructionsPics"));
            retCode = MasterData.FillHandlingInstructionsPics();
            if (retCode != PIDevice.EResultCodes.Ok)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.WARNING, GetRes("ResultCode_" + ((int)retCode))));
                StandardAlertBox(GetRes("ResultCodeErrorLabel"), GetRes("ResultCode_" + ((int)retCode)),
                    PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning, delegate (AlertBoxEventArgs args)
                    {
                        if (args.peButton == PIAlertBox.EAlertBoxButtons.Ok)
                        {
                            dialog.Close(true);
                        }
                    });

                return false;
            }

            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Get storage means"));
            retCode = MasterData.FillStorageMeans();
            if (retCode != PIDevice.EResultCodes.Ok)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.WARNING, GetRes("ResultCode_" + ((int)retCode))));
                StandardAlertBox(GetRes("ResultCodeErrorLabel"), GetRes("ResultCode_" + ((int)retCode)),
                    PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning, delegate (AlertBoxEventArgs args)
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

        /// <summary>
        /// Clears pbIsActive on every driver of the given driver's device, then sets it on the
        /// given driver, so the device ends with exactly this driver active. Updating mydriver
        /// after UpdateAll keeps it true whether or not the list holds the same object; in the
        /// reverse order the bulk update could overwrite it.
        /// </summary>
        private void SetDriverActive(CDriver mydriver)
        {
            using (CSQL.LockDb())
            {
                {
                    // mydriver.pDevice and its driver list must both be non-null here, otherwise
                    // the loop throws NullReferenceException.
                    List<CDriver> allDrivers = mydriver.pDevice.pxlDrivers;
                    foreach (var driver in allDrivers)
                    {
                        driver.pbIsActive = false;
                    }
                    CSQL.pDBLocked.UpdateAll(allDrivers, true);

                    mydriver.pbIsActive = true;
                    CSQL.pDBLocked.Update(mydriver);


                }
            }
        }

        /// <summary>
        /// Returning-user login: the first driver whose username and password both match exactly is
        /// made active, its registration is refreshed, and the main form opens. This path loads no
        /// master data, unlike StartMasterLogin.
        /// </summary>
        private void BtnUserLogin_Click(object sender, EventArgs e)
        {

            string sUsername = txtUserName.pText;
            string sPassword = txtPassword.pText;

            using (CSQL.LockDb())
            {
                CDriver cLoginDriver = CSQL.pDBLocked.Table<CDriver>().Where(d => d.psUserName == sUsername
                                && d.psPassword == sPassword).FirstOrDefault();

                if (cLoginDriver != null)
                {
                    SetDriverActive(cLoginDriver);

                    // The registration refresh callback is empty, so StartMainForm runs whatever
                    // result code the refresh produces.
                    UpdateRegistration(cLoginDriver);

                    StartMainForm();
                }
                else
                {
                    StandardAlertBox("Fehler", "Benutzername oder Passwort ist falsch", PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning, null);
                }
            }
        }

        /// <summary>
        /// Passes the driver's stored login hash key to MasterData.UpdateRegisterDevice; the empty
        /// callback means the outcome has no effect on this form.
        /// </summary>
        private void UpdateRegistration(CDriver loginDriver)
        {
            MasterData.UpdateRegisterDevice(loginDriver, loginDriver.psLoginHashKey,
                    delegate (PIDevice.EResultCodes code)
                    {

                    }, false, "", "", false);
        }

        private void LayLanguage_Click(object sender, EventArgs e)
        {
            ShowLanguageDialog(CDefLanguage.pdicDefLanguages);
        }

        private void FrmLogin_FormClosed(object sender, EventArgs e)
        {
            // Clearing the static hook stops burger clicks from calling ClickMenu on this closed
            // form.
            BurgerAdapter_Base.EditClick = null;
        }

        private void FrmLogin_FormShown(object sender, EventArgs e)
        {
            BurgerAdapter_Base.EditClick = ClickMenu;
        }

        /// <summary>
        /// ClickMenu receives these numeric ids when an entry is tapped; only id 9 triggers an
        /// action there.
        /// </summary>
        private void FillBurger()
        { 
            left_drawer.Add(new BurgerListViewItem(1, "burgermenue_bms_start", "LOGIN", true));
            left_drawer.Add(new BurgerListViewItem(8, "burgermenue_bms_einstellungen", GetRes("Main_Settings"), false));
            left_drawer.Add(new BurgerListViewItem(9, "burgermenue_bms_beenden", GetRes("AppExit"), false));
        }

        /// <summary>
        /// Closes the keyboard first, then forwards only Android's Home (up) button id to
        /// OptionSelected; other menu items are ignored.
        /// </summary>
        public void BurgerMenuItemSelected(Android.Views.IMenuItem item)
        {
            //hide keyboard before opening burger menu
            txtDriverId.CloseKeyboard();

            PIListView left_drawer = this.GetControl<PIListView>("left_drawer");
            PIDrawerLayout drawer_layout = this.GetControl<PIDrawerLayout>("drawer_layout");

            if (item.ItemId == Android.Resource.Id.Home)
            {
                OptionSelected(item);
            }
        }

        /// <summary>
        /// The drawer is closed before the action runs, so the exit dialog appears over the form
        /// and not over the open drawer.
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
                case 8:
                    break;
                case 9:
                    ExitApp();
                    break;
            }

        }

        /// <summary>
        /// Asks for confirmation; on Yes it finishes all activities and exits the process. If
        /// finishing the activities throws, the stack trace is logged and ExitApp still runs, so
        /// the exit happens either way.
        /// </summary>
        public void ExitApp()
        {
            StandardAlertBox(GetRes("Main_Exit"), GetRes("Main_ExitMsg"), PIAlertBox.EAlertBoxButtons.Yes | PIAlertBox.EAlertBoxButtons.No, PIAlertBox.EDialogIcons.Info,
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
                        return;
                    }

                    PIAlertBox.Close();
                });


        }
        /// <summary>
        /// Builds one grid item per defined language from its image resource id. The item whose
        /// image id equals Application.pAppLanguage is marked as selected, and each item calls
        /// ClickAction when tapped. Both callers discard the returned pair, which is always the
        /// dictionary's first entry.
        /// </summary>
        private KeyValuePair<int, CDefLanguage> ShowLanguageDialog(Dictionary<int, CDefLanguage> pdicDefLanguages)
        {
            txtDriverId.CloseKeyboard();
            var images = new List<GridItem>();

            foreach (var language in pdicDefLanguages)
            {
                if (Application.pAppLanguage == language.Value.psImageResId)
                {
                    images.Add(new GridItem(ClickAction, language.Value.psImageResId, true));
                }
                else
                {
                    images.Add(new GridItem(ClickAction, language.Value.psImageResId, false));
                }
            }

            AlertBoxWithGridLayout(images,
            delegate (AlertBoxBaseEventArgs args)
            {
                if (args.peButton == PIAlertBoxBase.EAlertBoxButtons.Ok)
                {
                    PIAlertBox.Close();
                }
            });

            return pdicDefLanguages.FirstOrDefault();
        }

        /// <summary>
        /// Runs when a language tile is tapped, with that tile's image resource id, so lang is
        /// expected to be one of the psImageResId values offered by ShowLanguageDialog. It closes
        /// the grid dialog, stores the language, swaps the flag image, switches the activity
        /// language and refreshes the hint.
        /// </summary>
        private void ClickAction(String lang)
        {
            PIAlertBoxWithGridLayout.m_cInstance.Close();

            var selectedLanguage = CDefLanguage.pdicDefLanguages.Where(l => l.Value.psImageResId == lang).FirstOrDefault();

            Application.pAppLanguage = selectedLanguage.Value.psLanguage;

            imgLanguage.SetImageResource(lang);
            GetMForm().SetAppLanguage(selectedLanguage.Value.psLanguage);

            // Only this hint is reloaded explicitly for the new language; the hints set in
            // InitForm for the user and password boxes are not touched here.
            txtDriverId.pHint = PIResourceStrings.GetStringResForLanguage("LoginDriverIdHint", selectedLanguage.Value.psLanguage);

            //ShowKeyboard from focused PITextBox
            txtDriverId.ShowKeyboard();
        }

        private void ImgLanguage_Click(object sender, EventArgs e)
        {
            ShowLanguageDialog(CDefLanguage.pdicDefLanguages);
        }

        public override List<ThreadInterface.IWorkerThread> AllApplicationWorkerThreads()
        {
            // Hands the application-wide worker thread list to the PIForm base class.
            return Application.allWorkerThreads;
        }

        public override List<Thread> AllApplicationThreads()
        {
            // Hands the application-wide thread list to the PIForm base class.
            return Application.allThreads;
        }


        /// <summary>
        /// Shows an update notification each time the form appears and CAppInfo reports an update.
        /// </summary>
        private void FrmLoginScreen_FormShown(object sender, EventArgs e)
        {
            if (CAppInfo.IsUpdateAvailable())
            {
                PIDevice.createUpdateNotification(GetRes("UpdateAvailable"), GetMForm());
            };
        }
        /// <summary>
        /// Result callback registered on frmBarcode. For the scanner manufacturer it first closes
        /// the scanner form, then takes only the first barcode and strips at most one leading and
        /// one trailing asterisk: "*AB12*" becomes "AB12", while "**X**" becomes "*X*". An empty
        /// list clears the release number box.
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

            if (barcodes.Count > 0)
            {
                string barcode = barcodes.First().psBarcode;
                if (barcode.StartsWith("*"))
                {
                    barcode = barcode.Substring(1);
                }
                if (barcode.EndsWith("*"))
                {
                    barcode = barcode.Substring(0, barcode.Length - 1);
                }
               

                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, string.Format("Barcode scan driver id is {0}", barcode)));
                txtDriverId.pText = barcode;
            }
            else
            {
                txtDriverId.pText = "";
            }
        }

        /// <summary>
        /// Only for this manufacturer value does the button open the scanner form; for other values
        /// the click does nothing here. pbIsStartScan and FinishBarcodeRead are set on the
        /// frmBarcode type, not on the instance, so they are shared by every scanner form.
        /// </summary>
        private void BtnScanDriverId_Click(object sender, EventArgs e)
        {
            if (Application.peManufacturer == Application.EManufacturer.Symbol)
            {
                frmBar = (frmBarcode)CreateForm(typeof(frmBarcode));
                frmBarcode.pbIsStartScan = true;
                frmBarcode.FinishBarcodeRead = FinishBarcodeRead;
                frmBar.pbCheckOrders = false;

                //hide progressdialog right after intent to barcode scanner activity is started
                //to prevent waiting dialog still visible after returning in LoginScreen
                frmBar.FormShownForProgress += FrmBar_FormShownForProgress;

                frmBar.Show(true);
            }



        }

        private void FrmBar_FormShownForProgress(object sender, EventArgs e)
        {
            // PIWaitingBox.Close is called on the type, so it closes whichever waiting box is
            // showing at that moment.
            PIWaitingBox.Close();
        }

        private void unitechBarcode_FormClosed(object sender, EventArgs e)
        {
            System.Timers.Timer myTimer = new System.Timers.Timer();

            myTimer.Elapsed += new System.Timers.ElapsedEventHandler(delegate (object o, System.Timers.ElapsedEventArgs a)
            {
                System.Console.WriteLine("TimerEventend");
                myTimer.Stop();
                myTimer = null;
                Android.OS.Bundle myBundle = new Android.OS.Bundle();
                myBundle.PutBoolean("close", true);
                Android.Content.Intent scancmd =
                new Android.Content.Intent().SetAction("unitech.scanservice.close")
                    .PutExtras(myBundle);

                GetMForm().SendBroadcast(scancmd);
            });

            myTimer.Interval = 3000;

            myTimer.Start();
        }

        /// <summary>
        /// Release-number login. When the service URL is unreachable but the network is up and a
        /// current driver exists, an offline authorization check may open the main form directly.
        /// When the network is down or no current driver exists, a no-connection alert is shown.
        /// When the service is reachable, the release number is saved and device registration runs
        /// in a waiting dialog. An empty release number shows a warning on both the offline and
        /// online paths.
        /// </summary>
        private void BtnReleaseLogin_Click(object sender, EventArgs e)
        {
            if (!PIDevice.isConnected(PIDevice.serviceUrl))
            {
                if (PIDevice.IsNetworkAktive())
                {
                    CDriver cCurrentDriver = CDriver.GetCurrentDriver();
                    if (cCurrentDriver != null)
                    {
                        if (txtDriverId.pText == "")
                        {
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.WARNING, "No driver id set"));
                            StandardAlertBox("Fehler", "Keine Fahrzeugnummer eingegeben", PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning, null);

                        }
                        else
                        {
                            Application.psRelNo = txtDriverId.pText;
                            // The current app language is copied onto the driver object before it
                            // is passed to the offline authorization check.
                            cCurrentDriver.psAppLanguage = Application.pAppLanguage;
                            if (MasterData.IsDriverOfflineAuhorized(txtDriverId.pText, cCurrentDriver))
                            {
                                //check db if an authorized id is saved
                                Application.pbIsConfigInitialized = true;
                                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Config is initalized"));
                                StartMainForm();
                                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Starting Main UI in offline mode"));
                            }
                        }
                    }
                    else
                    {
                        StandardAlertBox(GetRes("NoConnectionLabel"), GetRes("NoConnectionText"),
                            PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning);
                    }
                }
                else
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "No network connection to service"));
                    StandardAlertBox(GetRes("NoConnectionLabel"), GetRes("NoConnectionText"),
                        PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning);
                }
            }
            else
            {
                try
                {
                    Application.pbIsConfigInitialized = false;
                    if (txtDriverId.pText == "")
                    {
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.WARNING, "No driver id set"));
                        StandardAlertBox("Fehler", "Keine Fahrzeugnummer eingegeben", PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning, null);
                    }
                    else
                    {
                        Application.psRelNo = txtDriverId.pText;
                        // This replaces the saved last release number the same way
                        // StartMasterLogin does.
                        using (CSQL.LockDb())
                        {
                            CSQL.pDBLocked.DeleteAll<CLastDriver>();//only one driver should be in this table, not more!!
                            CSQL.pDBLocked.Insert(new CLastDriver() { psReleaseNumber = txtDriverId.pText });
                        }

                        string androidId = PIDevice.GetDeviceId();

                        SortedDictionary<int, string> list = new SortedDictionary<int, string>();
                        list.Add(0, "");
                        list.Add(1, GetRes("StartLogin"));
                        list.Add(40, GetRes("LoginRegister"));
                        list.Add(60, GetRes("LoginPermissions"));
                        waitingDialog = (frmWaitingDialog)CreateForm(typeof(frmWaitingDialog));
                        waitingDialog.pWaitingAction = RegisterLoginAction;
                        waitingDialog.Show(false);
                    }
                }
                catch (Exception ex)
                {
                    StandardAlertBox("Fehler", "Beim Login ist folgender Fehler aufgetreten:\n" + ex.Message, PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning, null);
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.EXCEPTION, "Login Exception " + ex.Message));
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "DB Login Rollback"));
                    MasterData.FallbackLogin();
                }
            }
        }

        /// <summary>
        /// Registers the device under the entered release number. On success the callback stores
        /// the returned hash key in psNewHashKey and calls CloseProgressDialog(true, false), which
        /// moves the outer switcher to the user page. On failure it switches to the UI thread to
        /// log, show a generic error and close the waiting dialog. pbRegisterResult is a local flag
        /// set and read only inside the callback.
        /// </summary>
        private void RegisterLoginAction()
        {
            bool pbRegisterResult = false;

            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Register device"));

            MasterData.RegisterDevice(txtDriverId.pText, delegate (PIDevice.EResultCodes resultC, string sNewHashKey, CDriver cDriver)
            {
                if (resultC != PIDevice.EResultCodes.Ok)
                {
                    pbRegisterResult = false;
                }
                else
                {
                    psNewHashKey = sNewHashKey;
                    pbRegisterResult = true;
                }

                if (pbRegisterResult)
                {
                    CloseProgressDialog(true, false);
                }
                else
                {
                    this.RunOnUiThread(new Action(() =>
                    {
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.WARNING, "Error Register device not ok"));
                        StandardAlertBox(GetRes("ResultCodeErrorLabel"), "error", PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning, null);
                        waitingDialog.Close(true);

                    }));
                }
            }, false, "", false, "", false);
        }

        /// <summary>
        /// With both flags true it opens the main form on the calling thread; with starting true
        /// and startingMainForm false it advances the outer switcher on the UI thread; with
        /// starting false it does nothing.
        /// </summary>
        public void CloseProgressDialog(bool starting, bool startingMainForm)
        {
            if (startingMainForm)
            {
                if (starting)
                {
                    StartMainForm();
                }
            }
            else
            {
                if (starting)
                {
                    this.RunOnUiThread(new Action(() =>
                    {
                        // Moves from the release number page to the user page, where a first-time
                        // user is then created.
                        switcher.ShowNext();
                    }));
                }
            }

        }

        public string GetRes(string res)
        {
            // A new PIResourceStrings is created for each lookup, so no resource object is kept
            // between calls.
            return (new PIResourceStrings()).GetStringResource(res);
        }

        /// <summary>
        /// Back-button handler: on Yes it logs, finishes all activities and exits; on No it only
        /// closes the alert.
        /// </summary>
        public void BackAction_Click()
        {
            StandardAlertBox(GetRes("Main_Exit"), GetRes("Main_ExitMsg"),
                PIAlertBox.EAlertBoxButtons.Yes | PIAlertBox.EAlertBoxButtons.No, PIAlertBox.EDialogIcons.Info, delegate (AlertBoxEventArgs args)
                {
                    if (args.peButton == PIAlertBox.EAlertBoxButtons.Yes)
                    {
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Finish all activities"));
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Exit MobileTrack"));
                        ELActivity.FinishAllActivities();
                        PIDevice.ExitApp();
                        return;
                    }

                    PIAlertBox.Close();
                });
        }

        /// <summary>
        /// Marks the configuration as initialized, creates the main menu form, connects its
        /// lifecycle, back and burger callbacks to its own handlers, then shows it. The callbacks
        /// are assigned before Show so they are in place when the form starts.
        /// </summary>
        public void StartMainForm()
        {
            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Start Main Form"));
            Application.pbIsConfigInitialized = true;

            frmMainMenuMan mainMenu = (frmMainMenuMan)CreateForm(typeof(frmMainMenuMan));

            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Main Form with overlay"));
            mainMenu.FormPauseAction = mainMenu.FormOnPause;
            mainMenu.FormResumeAction = mainMenu.FormOnResume;
            mainMenu.FormStartAction = mainMenu.FormOnStart;
            mainMenu.FormStopAction = mainMenu.FormOnStop;
            mainMenu.BackAction = mainMenu.BackAction_Click;
            mainMenu.BurgerItemSelected = mainMenu.BurgerMenuItemSelected;

            mainMenu.Show(false);
        }

    }


}
