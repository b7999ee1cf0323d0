/*
 * Runs the driver login screen on Android. A driver number is typed, or the screen switches to a
 * camera preview for scanning, and the result lands in one text box. InitForm looks up controls,
 * sets up the auto-login checkbox, makes sure the driver tables exist, matches a stored driver by
 * device id, sets the shared scan defaults and hooks the form's shown and closed events. The login
 * button then takes one of two paths. With the service reachable, it registers the device and
 * loads master data inside a waiting dialog. Without the service but with a network, it checks the
 * stored current driver offline and may open the main menu at once. While the form is shown it is
 * the preview surface's callback, so SurfaceCreated, SurfaceChanged and SurfaceDestroyed open,
 * size and release the camera, and static fields hand the scan settings to CameraLoginListener.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Hardware;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using Garralia.Brc.Android;
using RalleVo;
using SQLite;
using ThreadInterface;
using static Fennenix.Mobil.BaseLib.Logging;
using static GUILayer.PIDevice;

namespace CoreForms
{
    /// <summary>
    /// The form registers itself as the surface holder callback in FrmLogin_FormShown, so the
    /// camera's life follows the preview surface rather than the form.
    /// </summary>
    public class frmLoginScreenNormalExt : GUILayer.PIForm, RalleVo.IBarcodeScanListener, global::Android.Views.ISurfaceHolderCallback
    {
        /// <summary>
        /// Gate read by SurfaceDestroyed: while true, the camera and barcodeReader are left alive
        /// when the surface goes away.
        /// </summary>
        public static bool dmgCamStarted = false;
        private PITextBox txtDriverId;
        private PIListView left_drawer;
        private PICustomCheckBox chkSaveLogin;
        private PIButton btnScanDriverId;
        private PIButton btnDriverLogin;
        /// <summary>
        /// Becomes true in InitForm only when the driver stored for this device has the same
        /// release number as the text box.
        /// </summary>
        private bool isDriverAuth = false;
        /// <summary>
        /// Set only by that same InitForm match; the auto-login click handler changes this driver's
        /// flag only when it is not null.
        /// </summary>
        private CDriver mDriver = null;
        private PIImage imgLanguage;
        public frmBarcode frmBar;
        private frmWaitingDialog waitingDialog;
        private PIViewSwitcher viewSwitcher;
        /// <summary>
        /// Opened in SurfaceCreated and released and nulled in SurfaceDestroyed; SurfaceChanged
        /// uses it without a null check, so it relies on SurfaceCreated having run first.
        /// </summary>
        private global::Android.Hardware.Camera camera;
        private global::Android.Views.ISurfaceHolder mHolder;
        /// <summary>
        /// The application context of the last created activity, stored in InitForm and passed to
        /// CameraLoginListener when the preview starts.
        /// </summary>
        public static Context m_Context;
        /// <summary>
        /// Preview width and height are read from the camera parameters after SurfaceCreated has
        /// picked a size, and both are passed to CameraLoginListener.
        /// </summary>
        private int m_width;
        private int m_height;
        /// <summary>
        /// Sized to one int per preview pixel, for example 1280 x 720 gives 921600 entries.
        /// </summary>
        private int[] m_rgbData;

        /// <summary>
        /// Recreated in both InitForm and FrmLogin_FormShown, so listeners added between those two
        /// calls are dropped.
        /// </summary>
        public static List<RalleVo.IBarcodeScanListener> m_barcodeReadListenerList;
        public static List<string> m_lAlreadyScanned;
        /// <summary>
        /// Handed to CameraLoginListener in SurfaceCreated and set to null in SurfaceDestroyed
        /// unless dmgCamStarted is set.
        /// </summary>
        public static BarcodeReader barcodeReader;
        public static List<CBarcode> m_pxlBarcodes;
        public static PIFrameLayout frameLayout;
        public static PIFrameLayout preview;
        private string m_sScannedBarcodes;
        /// <summary>
        /// The beep volume and allowed-barcode value are reset to fixed defaults on every InitForm;
        /// only m_iAllowedBarcodes is passed on to the camera listener here.
        /// </summary>
        public static int m_iVolumeBeep;
        public static int m_iAllowedBarcodes;
        /// <summary>
        /// The camera parameter string, which is compared against SupportedFocusModes before it is
        /// applied.
        /// </summary>
        private const string FOCUS_MODE_CONTINUOUS_PICTURE = "continuous-picture";


        /// <summary>
        /// Builds the form state in a fixed order: controls and click handlers first, then database
        /// work, then the static scan defaults and form events. The checkbox handler relies on
        /// mDriver, which is set further down, but it reads the field only when clicked, so the
        /// order does not matter for it.
        /// </summary>
        public override void InitForm()
        {
            viewSwitcher = GetControl<PIViewSwitcher>("viewSwitcher");
            preview = GetControl<PIFrameLayout>("preview");

            isDriverAuth = false;
            imgLanguage = GetControl<PIImage>("imgLanguage");
            imgLanguage.Click += ImgLanguage_Click;

            txtDriverId = GetControl<PITextBox>("txtDriverId");
            btnScanDriverId = GetControl<PIButton>("btnScanDriverId");
            btnScanDriverId.Click += BtnScanDriverId_Click;
            btnDriverLogin = GetControl<PIButton>("btnDriverLogin");
            btnDriverLogin.Click += BtnDriverLogin_Click;
            txtDriverId = GetControl<PITextBox>("txtDriverId");
            txtDriverId.pHint = GetRes("LoginDriverIdHint");
            // Opens the keyboard straight away so the driver number can be typed without tapping
            // the field first.
            txtDriverId.ShowKeyboard();

            CDriver mydriver;
            string deviceID;

            chkSaveLogin = GetControl<PICustomCheckBox>("chkSaveLogin");

            // The checkbox is disabled while an update is available but not installed. If there is
            // no CAppInfo row, its enabled state stays as the layout set it.
            using (CSQL.LockDb())
            {
                CAppInfo capInfo = CSQL.pDBLocked.Table<CAppInfo>().FirstOrDefault();
                if (capInfo != null)
                {
                    if (capInfo.isUpdateInstalled == false && capInfo.pbUpdateIsAvailable == true)
                    {
                        chkSaveLogin.pbEnabled = false;
                    }
                    else
                    {
                        chkSaveLogin.pbEnabled = true;
                    }
                }
            }
            chkSaveLogin.pbVisible = true;
            chkSaveLogin.pLocalizedText = "LoginDriverAutoLogon";
            // Each click writes the checkbox state to up to three places: the matched driver
            // object (when there is one), the PREF_LOGIN_AUTO device preference and the config
            // preference row. Only the config row is written back to the database here.
            chkSaveLogin.Click += delegate (object sender, EventArgs e)
            {
                // When the cached config preference is null, the first row of the table is read
                // under the database lock instead.
                CConfigPreference cfgpre = CConfigPreference.GetConfigPreference();
                if (cfgpre == null)
                {
                    using (CSQL.LockDb())
                    {
                        cfgpre = CSQL.pDBLocked.Table<CConfigPreference>().FirstOrDefault();
                    }
                }
                if (chkSaveLogin.pChecked)
                {
                    if (mDriver != null)
                    {
                        mDriver.pbAutoLogin = true;
                        PIDevice.SetPreference("PREF_LOGIN_AUTO", true);
                        cfgpre.pbAutoLogin = true;
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Auto login true"));
                    }
                    else
                    {
                        cfgpre.pbAutoLogin = true;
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
                        cfgpre.pbAutoLogin = false;
                    }
                    else
                    {
                        PIDevice.SetPreference("PREF_LOGIN_AUTO", false);
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Auto login false"));
                        cfgpre.pbAutoLogin = false;
                    }
                }
                using (CSQL.LockDb())
                {
                    CSQL.pDBLocked.Update(cfgpre);
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "DB Config update "));
                }
            };
            // Creates the device and driver tables if they are missing, so the CDriver query below
            // can run on a fresh database.
            using (CSQL.LockDb())
            {
                CSQL.pDBLocked.CreateTable<CDevice>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CDriver>(CreateFlags.None);
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "DB Driver table create if not exists"));
            }
            deviceID = PIDevice.GetDeviceId();
            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, string.Format("Device id is {0}",
                deviceID)));
            mydriver = null;
            using (CSQL.LockDb())
            {

                // Takes the first driver whose psIMEI equals the device id; a device with several
                // drivers yields only one of them here.
                mydriver = CSQL.pDBLocked.Table<CDriver>()
                        .Where(d => d.psIMEI == deviceID).FirstOrDefault();
            }
            // A stored driver counts as authenticated only if its release number equals the
            // current text. For example, a stored "4711" with an empty text box does not match, so
            // isDriverAuth stays false.
            if (mydriver != null && mydriver.psReleaseNumber == txtDriverId.pText)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "DB driver is available"));
                txtDriverId.pText = mydriver.psReleaseNumber;
                using (CSQL.LockDb())
                {
                    // The matched driver row is written back unchanged apart from the text, which
                    // already equals its release number.
                    CSQL.pDBLocked.Update(mydriver);
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "DB Driver update"));
                }
                mDriver = mydriver;
                isDriverAuth = true;
            }

            // The static scan settings are reset here on each InitForm, before the camera listener
            // that reads them is built in SurfaceCreated.
            m_sScannedBarcodes = "";

            m_iVolumeBeep = 7;
            m_iAllowedBarcodes = 65535;
            m_Context = GUILayer.ELActivity.pLastCreatedForm.ApplicationContext;
            m_barcodeReadListenerList = new List<RalleVo.IBarcodeScanListener>();
            left_drawer = GetControl<PIListView>("left_drawer");
            // The drawer gets its adapter type before FillBurger adds items.
            left_drawer.SetAdapterType(typeof(BurgerAdapter));
            // These handlers set and clear BurgerAdapter_Base.EditClick and register the preview
            // surface, so the drawer and the camera work only while this form is shown.
            FormShown += this.FrmLogin_FormShown;
            FormClosed += this.FrmLogin_FormClosed;
            FillBurger();
        }

        /// <summary>
        /// Checks the driver number and saves it as the only CLastDriver row. It then opens a
        /// waiting dialog whose action runs LoginAction. Any exception shows an alert, logs it and
        /// calls MasterData.FallbackLogin.
        /// </summary>
        private void StartMasterLogin(CDriver mydriver)
        {
            try
            {
                // The flag is cleared at the start so it becomes true only through StartMainForm
                // or the offline path.
                Application.pbIsConfigInitialized = false;
                if (txtDriverId.pText == "")
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "No driver id set"));
                    StandardAlertBox("Fehler", "Keine Fahrzeugnummer eingegeben", GUILayer.PIAlertBox.EAlertBoxButtons.Ok, GUILayer.PIAlertBox.EDialogIcons.Warning);
                    return;
                }
                Application.psRelNo = txtDriverId.pText;
                using (Fennenix.Mobil.BaseLib.CSQL.LockDb())
                {
                    // DeleteAll and then Insert inside one lock leaves exactly one last-driver
                    // row, holding the current text.
                    Fennenix.Mobil.BaseLib.CSQL.pDBLocked.DeleteAll<DatabaseLib.CLastDriver>();
                    Fennenix.Mobil.BaseLib.CSQL.pDBLocked.Insert(new DatabaseLib.CLastDriver() { psReleaseNumber = this.txtDriverId.pText });

                }
                string deviceID;
                deviceID = GUILayer.PIDevice.GetDeviceId();
                this.waitingDialog = (CoreForms.frmWaitingDialog)CreateForm(typeof(frmWaitingDialog));
                // The action is assigned before Show, because the dialog runs pWaitingAction as
                // its work.
                waitingDialog.pWaitingAction = () => { LoginAction(); };
                waitingDialog.Show(false);
                SortedDictionary<int, string> dicResources = new SortedDictionary<int, string>();
                dicResources.Add(0, "");
                dicResources.Add(10, GetRes("LoginInitMasterdata"));
                dicResources.Add(36, GetRes("ProgressLoadHI"));
                dicResources.Add(40, GetRes("ProgressLoadSM"));
                dicResources.Add(50, GetRes("LoginUpdateConfig"));
                dicResources.Add(90, GetRes("LoginStartApp"));
            }
            catch (Exception ex)
            {
                StandardAlertBox("Fehler", "Beim Login ist folgender Fehler aufgetreten:\n" + ex.Message, GUILayer.PIAlertBox.EAlertBoxButtons.Ok, GUILayer.PIAlertBox.EDialogIcons.Warning);
                Logging.AddMessage(new LogMessage(Logging.LogLevel.WARNING, "Login Exception " + ex.Message));
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "DB Login Rollback"));
                MasterData.FallbackLogin();
            }
        }


        private void LoginAction()
        {
            // Runs the loading chain only when a waiting dialog exists, because every failure path
            // closes that dialog.
            if (waitingDialog != null)
            {
                LoginActionMain(waitingDialog);
            }
        }

        /// <summary>
        /// Runs four loading steps in a fixed order: master data, handling instructions, their
        /// pictures, then storage means. It stops at the first result that is not Ok, shows an
        /// alert and returns false, and the dialog closes only when the user presses Ok. On success
        /// it closes the dialog and returns true, but does not start the main form.
        /// </summary>
        private bool LoginActionMain(frmWaitingDialog dialog)
        {
            PIDevice.EResultCodes res = PIDevice.EResultCodes.Ok;
            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Init master data"));
            res = MasterData.FillMasterData(this);
            if (res != PIDevice.EResultCodes.Ok)
            {
                // The alert text is looked up by the numeric result code. For example, a code of 3
                // reads the resource "ResultCode_3", and the same key is used for the log entry
                // and the alert body.
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, GetRes("ResultCode_" + (int)res)));
                this.StandardAlertBox(GetRes("ResultCodeErrorLabel"), GetRes("ResultCode_" + (int)res), PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning,
                    ButtonPressed: args =>
                    {
                        if (args.peButton == PIAlertBox.EAlertBoxButtons.Ok)
                        {
                            dialog.Close(true);
                        }
                    });
                return false;
            }
            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Get HandlingInstructions"));
            // Handling instructions are loaded only after master data succeeded, and their
            // pictures only after them.
            res = MasterData.FillHandlingInstructions();
            if (res != PIDevice.EResultCodes.Ok)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, GetRes("ResultCode_" + (int)res)));
                this.StandardAlertBox(GetRes("ResultCodeErrorLabel"), GetRes("ResultCode_" + (int)res), PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning,
                    ButtonPressed: args =>
                    {
                        if (args.peButton == PIAlertBox.EAlertBoxButtons.Ok)
                        {
                            dialog.Close(true);
                        }
                    });
                return false;
            }

            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Get HandlingInstructionsPics"));
            res = MasterData.FillHandlingInstructionsPics();
            if (res != PIDevice.EResultCodes.Ok)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, GetRes("ResultCode_" + (int)res)));
                this.StandardAlertBox(GetRes("ResultCodeErrorLabel"), GetRes("ResultCode_" + (int)res), PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning,
                    ButtonPressed: args =>
                    {
                        if (args.peButton == PIAlertBox.EAlertBoxButtons.Ok)
                        {
                            dialog.Close(true);
                        }
                    });
                return false;
            }

            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Get storage means"));
            res = MasterData.FillStorageMeans();
            if (res != PIDevice.EResultCodes.Ok)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, GetRes("ResultCode_" + (int)res)));
                this.StandardAlertBox(GetRes("ResultCodeErrorLabel"), GetRes("ResultCode_" + (int)res), PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning,
                    ButtonPressed: args =>
                    {
                        if (args.peButton == PIAlertBox.EAlertBoxButtons.Ok)
                        {
                            dialog.Close(true);
                        }
                    });
                return false;
            }
            // This is reached only when all four steps returned Ok.
            dialog.Close(true);
            return true;
        }

        /// <summary>
        /// Marks one driver as the active one among all drivers of its device. Every driver in the
        /// device's list is first set inactive and saved, and then the given driver is set active
        /// and saved, so this later update wins if that driver is also in the list.
        /// </summary>
        private void SetDriverActive(CDriver mydriver)
        {
            using (CSQL.LockDb())
            {
                List<CDriver> driverList = mydriver.pDevice.pxlDrivers;
                foreach (CDriver driver in driverList)
                {
                    driver.pbIsActive = false;
                }
                CSQL.pDBLocked.UpdateAll(driverList);

                mydriver.pbIsActive = true;
                CSQL.pDBLocked.Update(mydriver);
            }
        }

        /// <summary>
        /// Builds one grid item per language and marks as selected the item whose image resource id
        /// equals Application.pAppLanguage. A chosen language is applied by ClickAction, not by the
        /// return value, which is just the first dictionary entry, or a default pair when the
        /// dictionary is empty.
        /// </summary>
        private KeyValuePair<int, CDefLanguage> ShowLanguageDialog(Dictionary<int, CDefLanguage> pdicDefLanguages)
        {
            // Closes the keyboard first so it does not cover the grid dialog.
            txtDriverId.CloseKeyboard();
            List<GridItem> _gridItems = new List<GridItem>();
            foreach (KeyValuePair<int, CDefLanguage> l in pdicDefLanguages)
            {
                if (Application.pAppLanguage == l.Value.psImageResId)
                {
                    _gridItems.Add(new GridItem(ClickAction, l.Value.psImageResId, true));
                }
                else
                {
                    _gridItems.Add(new GridItem(ClickAction, l.Value.psImageResId, false));
                }
            }
            // Pressing Ok closes the dialog without changing the language; only tapping a grid
            // item runs ClickAction.
            AlertBoxWithGridLayout(_gridItems, (args) =>
            {
                if (args.peButton == PIAlertBoxBase.EAlertBoxButtons.Ok)
                {
                    PIAlertBox.Close();
                }
            });
            return pdicDefLanguages.FirstOrDefault();
        }

        /// <summary>
        /// Receives the image resource id of the tapped item and closes the grid dialog. It finds
        /// the matching language, then updates the app language, the flag icon, the main form's
        /// language and the text box hint before reopening the keyboard.
        /// </summary>
        private void ClickAction(string lang)
        {

            PIAlertBoxWithGridLayout.m_cInstance.Close();
            var defLang = DatabaseLib.CDefLanguage.pdicDefLanguages.Where(l => l.Value.psImageResId == lang).FirstOrDefault();
            Application.pAppLanguage = defLang.Value.psLanguage;
            imgLanguage.SetImageResource(lang);
            GetMForm().SetAppLanguage(defLang.Value.psLanguage);
            // The hint is read explicitly for the new language, so it shows in that language at
            // once.
            txtDriverId.pHint = PIResourceStrings.GetStringResForLanguage("LoginDriverIdHint", defLang.Value.psLanguage);
            txtDriverId.ShowKeyboard();
        }


        private void ImgLanguage_Click(object sender, EventArgs e)
        {
            // Always offers the full language list from CDefLanguage.pdicDefLanguages.
            ShowLanguageDialog(CDefLanguage.pdicDefLanguages);
        }

        void LayLanguage_Click(object sender, EventArgs e)
        {
            ShowLanguageDialog(CDefLanguage.pdicDefLanguages);
        }

        private void FrmLogin_FormClosed(object sender, EventArgs e)
        {
            // Clears the static drawer hook so drawer clicks no longer reach this form once it is
            // closed.
            BurgerAdapter_Base.EditClick = null;
        }

        private void FrmLogin_FormShown(object sender, System.EventArgs e)
        {
            // Routes drawer item clicks to ClickMenu while this form is shown; FrmLogin_FormClosed
            // removes the hook again.
            BurgerAdapter_Base.EditClick = (args) => { ClickMenu(args); };
            ISurfaceHolder holder = GetControl<PISurfaceView>("surfaceView1").pHolder;
            // Registering here makes the surface events call this form's SurfaceCreated,
            // SurfaceChanged and SurfaceDestroyed, which own the camera.
            holder.AddCallback((global::Android.Views.ISurfaceHolderCallback)this);
            holder.SetType(SurfaceType.PushBuffers);
            m_barcodeReadListenerList = new List<RalleVo.IBarcodeScanListener>();
        }
        private void FillBurger()
        {
            // The ids given here are the values ClickMenu switches on: 2 opens the settings and 3
            // asks to exit, while 1 has no case, so choosing it only closes the drawer.
            left_drawer.Add(new BurgerListViewItem(1, "burgermenue_bms_start", "LOGIN", true, "", ""));
            left_drawer.Add(new BurgerListViewItem(2, "burgermenue_bms_einstellungen", GetRes("Main_Settings"), false, "", ""));
            left_drawer.Add(new BurgerListViewItem(3, "burgermenue_bms_beenden", GetRes("AppExit"), false, "", ""));
        }

        /// <summary>
        /// Closes the keyboard and forwards only the menu item with that one fixed id to
        /// PIForm.OptionSelected; all other items are ignored here.
        /// </summary>
        public void BurgerMenuItemSelected(global::Android.Views.IMenuItem item)
        {
            txtDriverId.CloseKeyboard();
            var left_drawer = GetControl<PIListView>("left_drawer");
            var drawer_layout = GetControl<PIDrawerLayout>("drawer_layout");
            if (item.ItemId == 16908332)
            {
                PIForm.OptionSelected(item);
            }
        }

        /// <summary>
        /// Closes the drawer first if it is open, then acts on the item id. Ids other than 2 and 3
        /// do nothing more.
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
                    // The settings form's back, resume and drawer callbacks are wired to its own
                    // methods before it is shown.
                    frmSettings frmSettings = (CoreForms.frmSettings)CreateForm(typeof(frmSettings));
                    frmSettings.BackAction = frmSettings.BackAction_Click;
                    frmSettings.FormResumeAction = frmSettings.FormOnResume;
                    frmSettings.BurgerItemSelected = frmSettings.BurgerMenuItemSelected;
                    frmSettings.Show(false);
                    break;
                case 3:
                    ExitApp();
                    break;
            }
        }

        /// <summary>
        /// Asks for confirmation. On Yes it finishes all activities and exits the app; if finishing
        /// throws, the stack trace is logged and the exit call still runs. The alert is closed in
        /// both branches.
        /// </summary>
        public void ExitApp()
        {
            StandardAlertBox(GetRes("Main_Exit"), GetRes("Main_ExitMsg"), PIAlertBox.EAlertBoxButtons.Yes | PIAlertBox.EAlertBoxButtons.No, PIAlertBox.EDialogIcons.Question,
                ButtonPressed: args =>
                {
                    if (args.peButton == PIAlertBox.EAlertBoxButtons.Yes)
                    {
                        try
                        {
                            GUILayer.ELActivity.FinishAllActivities();
                            PIDevice.ExitApp();
                        }
                        catch (Exception ex)
                        {
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.WARNING, "Exception:" + ex.StackTrace));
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

        private void BtnScanDriverId_Click(object sender, EventArgs e)
        {
            // Moves the view switcher to its next child, which is how the screen toggles to the
            // other view.
            viewSwitcher.ShowNext();
        }

        /// <summary>
        /// Asks the same exit question as ExitApp. On Yes it finishes activities and exits without
        /// a try block and without closing the alert; on No it only closes the alert.
        /// </summary>
        public void BackAction_Click()
        {
            StandardAlertBox(GetRes("Main_Exit"), GetRes("Main_ExitMsg"), PIAlertBox.EAlertBoxButtons.Yes | PIAlertBox.EAlertBoxButtons.No, PIAlertBox.EDialogIcons.Question,
                ButtonPressed: args =>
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
        /// Only the first barcode is used. One leading and one trailing '*' are removed: "*4711*"
        /// becomes "4711", "**" becomes "", and a lone "*" becomes "". An empty list clears the
        /// text box.
        /// </summary>
        private void FinishBarcodeRead(List<CBarcode> barcodes)
        {
            // The barcode form is closed only on Symbol devices, and only when one exists.
            if (Application.peManufacturer == Application.EManufacturer.Symbol && frmBar != null)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Barcode reader ui closed"));
                frmBar.Close(true);
            }
            if (barcodes.Count > 0)
            {
                string barcode = barcodes.First().psBarcode;
                if (barcode.StartsWith("*"))
                    barcode = barcode.Substring(1);
                if (barcode.EndsWith("*"))
                    barcode = barcode.Substring(0, barcode.Length - 1);
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, string.Format("Barcode scan driver id is {0}",
                   barcode)));
                this.txtDriverId.pText = barcode;
            }
            else
            {
                this.txtDriverId.pText = "";
            }
        }


        private void frmBar_FormShownForProgress(object sender, EventArgs e)
        {
            // Closes the waiting box once the barcode form is visible.
            PIWaitingBox.Close();
        }

        /// <summary>
        /// Chooses the login path. If the service is reachable, it checks the driver number and
        /// runs registration and master data loading in a waiting dialog. If not, but the network
        /// is active and a current driver is stored, it tries offline authorisation. Any other case
        /// shows the no-connection alert.
        /// </summary>
        private void BtnDriverLogin_Click(object sender, EventArgs e)
        {
            if (!isConnected(serviceUrl))
            {
                if (IsNetworkAktive())
                {
                    CDriver currentDriver = CDriver.GetCurrentDriver();
                    if (currentDriver != null)
                    {
                        // The empty-number check is made only after a stored driver was found, so
                        // without one the user sees the no-connection alert instead.
                        if (txtDriverId.pText == "")
                        {
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "No driver id set"));
                            StandardAlertBox("Fehler", "Keine Fahrzeugnummer eingegeben", GUILayer.PIAlertBox.EAlertBoxButtons.Ok, GUILayer.PIAlertBox.EDialogIcons.Warning);
                            return;
                        }
                        Application.psRelNo = txtDriverId.pText;
                        // The language falls back to "de" when none is set, and the chosen value
                        // is copied onto the stored driver.
                        if (Application.pAppLanguage == null)
                        {
                            Application.pAppLanguage = "de";
                        }
                        currentDriver.psAppLanguage = Application.pAppLanguage;
                        // If offline authorisation fails, nothing is shown and the screen stays as
                        // it is.
                        if (MasterData.IsDriverOfflineAuhorized(txtDriverId.pText, currentDriver))
                        {
                            Application.pbIsConfigInitialized = true;
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Config is initalized"));
                            StartMainForm();
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Starting Main UI in offline mode"));
                        }
                    }
                    else
                    {
                        this.StandardAlertBox(GetRes("NoConnectionLabel"), GetRes("NoConnectionText"), GUILayer.PIAlertBox.EAlertBoxButtons.Ok, GUILayer.PIAlertBox.EDialogIcons.Warning);
                        return;
                    }
                }
                else
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "No network connection to service"));
                    this.StandardAlertBox(GetRes("NoConnectionLabel"), GetRes("NoConnectionText"), GUILayer.PIAlertBox.EAlertBoxButtons.Ok, GUILayer.PIAlertBox.EDialogIcons.Warning);
                    return;
                }
            }
            else
            {
                // Cleared again before the online path, so it turns true only once StartMainForm
                // runs after loading succeeds.
                Application.pbIsConfigInitialized = false;
                if (txtDriverId.pText == "")
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "No driver id set"));
                    StandardAlertBox("Fehler", "Keine Fahrzeugnummer eingegeben", GUILayer.PIAlertBox.EAlertBoxButtons.Ok, GUILayer.PIAlertBox.EDialogIcons.Warning);
                    return;
                }
                string deviceID;
                deviceID = GUILayer.PIDevice.GetDeviceId();
                SortedDictionary<int, string> dicResources = new SortedDictionary<int, string>();
                dicResources.Add(0, "");
                dicResources.Add(1, GetRes("StartLogin"));
                dicResources.Add(40, GetRes("LoginRegister"));
                dicResources.Add(60, GetRes("LoginPermissions"));
                waitingDialog = (CoreForms.frmWaitingDialog)CreateForm(typeof(frmWaitingDialog));
                // The registration action is set before Show, so the dialog runs it as its work.
                waitingDialog.pWaitingAction = () => { RegisterAndLoadMasterdateAction(); };
                waitingDialog.Show(false);

            }
        }

        /// <summary>
        /// Registers the device, and in the callback loads the master data steps one after another,
        /// each only if the one before returned Ok. A failed step shows an alert whose Ok closes
        /// the dialog. A failed registration shows an error on the UI thread and closes the dialog.
        /// </summary>
        private void RegisterAndLoadMasterdateAction()
        {
            bool pbRegisterResult = false;
            PIDevice.EResultCodes resultCode = PIDevice.EResultCodes.Ok;
            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Register device"));
            // The driver number is read once and passed both as the first argument and as the last
            // parameter of RegisterDevice.
            string name = txtDriverId.pText;
            MasterData.RegisterDevice(txtDriverId.pText, (resultC, sNewHashKey, cdriver) =>
            {
                // pbRegisterResult simply mirrors whether the registration result code is Ok.
                if (resultC != PIDevice.EResultCodes.Ok)
                {
                    pbRegisterResult = false;
                }
                else
                {
                    pbRegisterResult = true;
                }
                if (pbRegisterResult)
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Init master data"));
                    // resultCode starts as Ok. If registration fails it stays Ok, but
                    // pbRegisterResult being false still keeps the main form from starting.
                    resultCode = MasterData.FillMasterData(this);
                    if (resultCode != PIDevice.EResultCodes.Ok)
                    {
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, GetRes("ResultCode_" + (int)resultCode)));
                        this.StandardAlertBox(GetRes("ResultCodeErrorLabel"), GetRes("ResultCode_" + (int)resultCode), PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning,
                            ButtonPressed: args =>
                            {
                                if (args.peButton == PIAlertBox.EAlertBoxButtons.Ok)
                                {
                                    waitingDialog.Close(true);
                                }
                            });
                    }
                    else
                    { 
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Get HandlingInstructions"));
                        // Each nested else runs the next step only after the one before returned
                        // Ok, so resultCode ends up holding the first failing code, or Ok.
                        resultCode = MasterData.FillHandlingInstructions();
                        if (resultCode != PIDevice.EResultCodes.Ok)
                        {
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, GetRes("ResultCode_" + (int)resultCode)));
                            this.StandardAlertBox(GetRes("ResultCodeErrorLabel"), GetRes("ResultCode_" + (int)resultCode), PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning,
                                ButtonPressed: args =>
                                {
                                    if (args.peButton == PIAlertBox.EAlertBoxButtons.Ok)
                                    {
                                        waitingDialog.Close(true);
                                    }
                                });
                        }
                        else
                        {
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Get HandlingInstructionsPics"));
                            resultCode = MasterData.FillHandlingInstructionsPics();
                            if (resultCode != PIDevice.EResultCodes.Ok)
                            {
                                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, GetRes("ResultCode_" + (int)resultCode)));
                                this.StandardAlertBox(GetRes("ResultCodeErrorLabel"), GetRes("ResultCode_" + (int)resultCode), PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning,
                                ButtonPressed: args =>
                                {
                                    if (args.peButton == PIAlertBox.EAlertBoxButtons.Ok)
                                    {
                                        waitingDialog.Close(true);
                                    }
                                });
                            }
                            else
                            {
                                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Get storage means"));
                                resultCode = MasterData.FillStorageMeans();
                                if (resultCode != PIDevice.EResultCodes.Ok)
                                {
                                    Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, GetRes("ResultCode_" + (int)resultCode)));
                                    this.StandardAlertBox(GetRes("ResultCodeErrorLabel"), GetRes("ResultCode_" + (int)resultCode), PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning,
                                ButtonPressed: args =>
                                {
                                    if (args.peButton == PIAlertBox.EAlertBoxButtons.Ok)
                                    {
                                        waitingDialog.Close(true);
                                    }
                                });
                                }
                            }
                        }
                    }

                    // This close runs after the loading chain whatever its outcome, in addition to
                    // any close from an alert button.
                    waitingDialog.Close(true);
                }
                else
                {
                    // The failure alert and the dialog close are posted with RunOnUiThread.
                    RunOnUiThread(() =>
                    {
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Error Register device not ok"));
                        this.StandardAlertBox(GetRes("ResultCodeErrorLabel"), "error", PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning);
                        waitingDialog.Close(true);
                    }
                    );
                }
                // This is reached after every registration outcome. The main form starts only
                // when registration and every loading step succeeded.
                CloseProgressDialog(pbRegisterResult && resultCode == PIDevice.EResultCodes.Ok, true, cdriver);
            }, true, name);
        }

        /// <summary>
        /// Registers the device only. On failure it shows an error on the UI thread and closes the
        /// waiting dialog; on success the callback does nothing further.
        /// </summary>
        private void RegisterLoginAction()
        {
            bool pbRegisterResult = false;
            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Register device"));
            string name = txtDriverId.pText;
            MasterData.RegisterDevice(txtDriverId.pText, (resultC, sNewHashKey, cdriver) =>
            {
                if (resultC != PIDevice.EResultCodes.Ok)
                {
                    pbRegisterResult = false;
                }
                else
                {
                    pbRegisterResult = true;
                }
                if (!pbRegisterResult)
                {
                    RunOnUiThread(() =>
                    {
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Error Register device not ok"));
                        this.StandardAlertBox(GetRes("ResultCodeErrorLabel"), "error", PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning);

                        waitingDialog.Close(true);
                    }
                    );
                }
            }, true, name);
        }


        /// <summary>
        /// Starts the main form only when both flags are true. For example, (true, true) calls
        /// StartMainForm, while (false, true) or (true, false) do nothing.
        /// </summary>
        public void CloseProgressDialog(bool starting, bool startingMainForm, CDriver driver)
        {
            if (startingMainForm)
            {
                if (starting == true)
                {
                    StartMainForm();
                }
            }
        }

        /// <summary>
        /// Sets the config flag, creates the main menu form and wires its back, lifecycle and
        /// drawer callbacks before showing it.
        /// </summary>
        public void StartMainForm()
        {
            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Start Main Form"));
            Application.pbIsConfigInitialized = true;
            frmMainMenuMan frmMainMenuMan = (CoreForms.frmMainMenuMan)CreateForm(typeof(frmMainMenuMan));
            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Main Form with overlay"));

            frmMainMenuMan.BackAction = frmMainMenuMan.BackAction_Click;
            frmMainMenuMan.FormPauseAction = frmMainMenuMan.FormOnPause;
            frmMainMenuMan.FormResumeAction = frmMainMenuMan.FormOnResume;
            frmMainMenuMan.FormStartAction = frmMainMenuMan.FormOnStart;
            frmMainMenuMan.FormStopAction = frmMainMenuMan.FormOnStop;
            frmMainMenuMan.BurgerItemSelected = frmMainMenuMan.BurgerMenuItemSelected;
            frmMainMenuMan.Show(false);
        }


        public string GetRes(string res)
        {
            // A new PIResourceStrings instance is created on every lookup.
            return new PIResourceStrings().GetStringResource(res);
        }


        public override int FormTag
        {
            get
            {
                return 1111;
            }
        }


        public override List<System.Threading.Thread> AllApplicationThreads()
        {
            // The base form receives the thread lists held on Application rather than keeping its
            // own.
            return Application.allThreads;
        }

        public override List<ThreadInterface.IWorkerThread> AllApplicationWorkerThreads()
        {
            return Application.allWorkerThreads;
        }


        /// <summary>
        /// An empty override: this form shows no message when a scan process closes.
        /// </summary>
        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
        {
        }

        /// <summary>
        /// Passes the surface height as the width argument and the width as the height, to match
        /// the 90-degree display orientation set in SurfaceCreated. It then applies the chosen
        /// preview size and starts the preview.
        /// </summary>
        public void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] global::Android.Graphics.Format format, int width, int height)
        {
            Camera.Parameters parameters = camera.GetParameters();
            var supportedSizes = camera.GetParameters().SupportedPreviewSizes;
            Camera.Size optimalSize = GetOptimalPreviewSize(supportedSizes, height, width);
            parameters.SetPreviewSize(optimalSize.Width, optimalSize.Height);
            camera.SetParameters(parameters);
            camera.StartPreview();
        }

        /// <summary>
        /// Picks a preview size in two passes. The first keeps only sizes whose aspect ratio is
        /// within 0.1 of w/h and takes the height closest to h. For example, with w=1920 and
        /// h=1080, the size 1920x1080 (difference 0) beats 1280x720 (difference 360), and 640x480
        /// (ratio 1.33) is skipped. Ties keep the earlier size.
        /// </summary>
        private Camera.Size GetOptimalPreviewSize(IList<Camera.Size> sizes, int w, int h)
        {
            double targetRatio = (double)w / h;
            if (sizes == null) return null;

            Camera.Size optimalSize = null;
            double minDiff = double.MaxValue;
            int targetHeight = h;
            foreach (Camera.Size size in sizes)
            {
                double ratio = (double)size.Width / size.Height;
                if (Math.Abs(ratio - targetRatio) > 0.1) continue;
                if (Math.Abs(size.Height - targetHeight) < minDiff)
                {
                    optimalSize = size;
                    minDiff = Math.Abs(size.Height - targetHeight);
                }
            }

            // When no size is within the ratio limit, the second pass ignores the ratio and takes
            // the height closest to h. A null list has already returned null above.
            if (optimalSize == null)
            {
                minDiff = double.MaxValue;
                foreach (Camera.Size size in sizes)
                {
                    if (Math.Abs(size.Height - targetHeight) < minDiff)
                    {
                        optimalSize = size;
                        minDiff = Math.Abs(size.Height - targetHeight);
                    }
                }
            }

            return optimalSize;
        }

        /// <summary>
        /// Opens the camera and binds it to the surface, rotated by 90 degrees, with NV21 preview
        /// frames. It picks a size from the "preview-size-values" string, sets continuous focus
        /// when supported and turns the flash off. It then sizes the pixel buffer and installs
        /// CameraLoginListener with the current driver's general settings, or null when no driver
        /// is stored.
        /// </summary>
        public void SurfaceCreated(ISurfaceHolder holder)
        {
            camera = Camera.Open();
            Camera.Parameters parameters = camera.GetParameters();
            camera.SetPreviewDisplay(holder);
            camera.SetDisplayOrientation(90);

            parameters.PreviewFormat = global::Android.Graphics.ImageFormatType.Nv21;
            string parameterString = parameters.Get("preview-size-values");
            if (parameterString != null && parameterString.Length > 0)
            {
                // The list has the form "WxH,WxH,...". Each size at least as wide as the measured
                // preview is set in turn, and the loop stops at the first narrower one. For
                // example, "1920x1080,1280x720,640x480" with a preview 1080 wide sets 1920x1080,
                // then 1280x720, then stops at 640, leaving 1280x720.
                string[] sizes = parameterString.Split(',');

                if (sizes.Length > 0)
                {
                    foreach (string s in sizes)
                    {
                        string[] dimensions = s.Split('x');
                        if (dimensions.Length > 1)
                        {
                            Camera.Size sizeObject = new Camera.Size(camera, int.Parse(dimensions[0]), int.Parse(dimensions[1]));
                            if (sizeObject.Width < preview.pView.MeasuredWidth)
                                break;
                            else
                                parameters.SetPreviewSize(sizeObject.Width, sizeObject.Height);
                        }
                    }
                }
            }

            // These are read after the size loop, so they hold the size finally set on the
            // parameters.
            m_width = parameters.PreviewSize.Width;
            m_height = parameters.PreviewSize.Height;

            if (parameters.SupportedFocusModes.Contains(FOCUS_MODE_CONTINUOUS_PICTURE))
            {
                parameters.FocusMode = FOCUS_MODE_CONTINUOUS_PICTURE;
            }

            parameters.FlashMode = "off"; //3-modi: off/on/auto
            // The buffer is allocated from the chosen size before the listener that receives the
            // same dimensions is created.
            m_rgbData = new int[m_width * m_height];
            camera.SetParameters(parameters);
            CDriver driver = CDriver.GetCurrentDriver();
            CMTGeneralSettings settings = null;
            if (driver != null)
            {
                settings = driver.pGeneralSettings;
            }
            camera.SetPreviewCallback(new CameraLoginListener(this, barcodeReader, m_Context, m_width, m_height, m_iAllowedBarcodes, settings, camera));
        }

        /// <summary>
        /// Stops and releases the camera only when dmgCamStarted is false. The preview callback is
        /// removed before StopPreview so no frame reaches the listener during teardown, and the
        /// field is nulled after Release.
        /// </summary>
        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            if (camera != null && !dmgCamStarted)
            {
                camera.SetPreviewCallback(null);
                camera.StopPreview();
                camera.Release();
                camera = null;
            }
            if (!dmgCamStarted && barcodeReader != null)
            {
                barcodeReader = null;
            }
        }

        /// <summary>
        /// This implements the scan listener interface with an empty body, so scans reported
        /// through this method have no effect on this form.
        /// </summary>
        public void barcodeRead(RalleVo.BarcodeReadEvent e, string barcode)
        {
        }

    }
}
