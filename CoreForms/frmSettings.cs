/*
 * Settings screen with an app version label, a database backup row, a roll-card delete row, an
 * auto-login checkbox, an optional demo-data import row and a drawer (burger) menu for moving to
 * other forms. InitForm picks the colours, wires the rows to handlers, sets the checkbox from the
 * stored preference and then fills the drawer, so the colours must be set before FillBurger runs.
 * Drawer clicks reach ClickMenu through the static BurgerAdapter_Base.EditClick callback, which
 * this form sets on init, show and resume and clears on close. The auto-login flag is kept in four
 * places at once: the driver, the config preference record, the device preference and the
 * checkbox.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Fennenix.Mobil.BaseLib;
using DatabaseLib;
using GUILayer;
using Java.IO;
using SQLite;
using ThreadInterface;

namespace CoreForms
{
    public class frmSettings : PIForm
    {
        /// <summary>
        /// Drawer list. It is filled by FillBurger and passed to the drawer layout in ClickMenu so
        /// an open drawer can be closed before navigating.
        /// </summary>
        PIListView left_drawer;
        /// <summary>
        /// Target list of FillSettings. It must already be assigned before that method adds rows.
        /// </summary>
        PIListView listSettings;
        /// <summary>
        /// Kept in step with the stored auto-login flag: InitForm sets its first state and
        /// SetAutoLogin updates it on every toggle.
        /// </summary>
        PICheckBox checkBox;
        /// <summary>
        /// ExitApp reaches the exit dialog through this static property, so it must hold a live
        /// form before ExitApp is called.
        /// </summary>
        public static frmSettings pInstance { get; set; }

        /// <summary>
        /// Colour strings passed to Color.ParseColor for the toolbar and to every drawer item built
        /// in FillBurger.
        /// </summary>
        string pItemColor;
        string pTextColor;
        string pButtonColor;

        /// <summary>
        /// The steps run in a set order. The colours come first because the toolbar colour needs
        /// pItemColor. FillBurger comes last because it needs left_drawer and both colour fields.
        /// </summary>
        public override void InitForm()
        {
            // For these three customer settings the colours come from the driver's app colour
            // object. If that object is null, the item and text colours fall back to the unit colours.
            // pButtonColor is only set in this branch.
            if (Application.peCustomerSetting == Application.ECustomerSetting.QUAVEVIO
                || Application.peCustomerSetting == Application.ECustomerSetting.TEST2
                || Application.peCustomerSetting == Application.ECustomerSetting.JALVARO)
            {
                CAppColor appColor = CDriver.GetCurrentDriver().pOU.GetAppColor;

                if (appColor != null)
                {
                    pItemColor = appColor.psPopupBackgroundColor;
                    pTextColor = appColor.psButtonTextColor;
                    pButtonColor = appColor.psButtonColor;
                }
                else
                {
                    pItemColor = CDriver.GetCurrentDriver().pOU.psColor;
                    pTextColor = CDriver.GetCurrentDriver().pOU.psTextColor;
                }
            }
            else
            {
                pItemColor = CDriver.GetCurrentDriver().pOU.psColor;
                pTextColor = CDriver.GetCurrentDriver().pOU.psTextColor;
            }

            // FormShown sets the drawer callback again and FormClosed clears it, so drawer clicks
            // reach this form only while it is open.
            FormClosed += FrmSettings_FormClosed;
            FormShown += FrmSettings_FormShown;

            left_drawer = GetControl<PIListView>("left_drawer");
            // The adapter type is set before FillBurger adds items. EditClick is static, so
            // whichever form assigned it last receives every drawer click.
            left_drawer.SetAdapterType(typeof(BurgerAdapter));
            BurgerAdapter_Base.EditClick = ClickMenu;
            
            var driver1 = CDriver.GetCurrentDriver();

            PILabel lblAppVersionText = GetControl<PILabel>("lblAppVersionText");
            PILabel lblDeleteRollcardText = GetControl<PILabel>("lblDeleteRollcardText");
            PILabel lblAutoLoginTitle = GetControl<PILabel>("lblAutoLoginTitle");
            PILabel lblDatabaseBackupText = GetControl<PILabel>("lblDatabaseBackupText");

            checkBox = GetControl<PICheckBox>("checkBox");
            PILinearLayout toolbar_lin = GetControl<PILinearLayout>("toolbar_lin");
            // pItemColor must be in a format Color.ParseColor accepts, such as "#RRGGBB", or the
            // call throws and InitForm stops here.
            toolbar_lin.SetBackgroundColor(Color.ParseColor(pItemColor));
            
            PILinearLayout layDatabaseBackup = GetControl<PILinearLayout>("layDatabaseBackup");
            PILinearLayout layDeleteRollCard = GetControl<PILinearLayout>("layDeleteRollCard");
            PILinearLayout layDemoData = GetControl<PILinearLayout>("layDemoData");
            layDemoData.Click += LayDemoData_Click;

            layDatabaseBackup.Click += BtnDatabaseBackup_Click;
            layDeleteRollCard.Click += BtnDeleteRollcard_Click;

            // The resource string is a format string, and its {0} placeholder is replaced by the
            // app version number.
            lblAppVersionText.pText = string.Format(GetRes("SettingsAppVersion"), PIApp.pVersionNumber);
            lblDeleteRollcardText.pText = GetRes("SettingsDeleteRollcard");
            lblAutoLoginTitle.pText = GetRes("SettingLogin");
            lblDatabaseBackupText.pText = GetRes("SettingDatabaseBackup");

            // If the cached preference is missing, the first row of the CConfigPreference table is
            // read under the database lock.
            CConfigPreference configPref = CConfigPreference.GetConfigPreference();

            if (configPref == null)
            {
                using (CSQL.LockDb())
                {
                    configPref = CSQL.pDBLocked.Table<CConfigPreference>().FirstOrDefault();
                }
            }

            // The demo-data row is shown only when the driver's multi-setting ShowDemoData equals
            // exactly "1". Any other value, a missing key or missing general settings hide it. If
            // there is no current driver, the row's visibility is left unchanged.
            if (driver1 != null)
            {
                if (driver1.pGeneralSettings != null)
                {
                    if (driver1.pGeneralSettings.pdxlMultiSetting.ContainsKey("ShowDemoData"))
                    {
                        if (driver1.pGeneralSettings.pdxlMultiSetting.TryGetValue("ShowDemoData") == "1")
                        {
                            layDemoData.pbVisible = true;
                        }
                        else
                        {
                            layDemoData.pbVisible = false;
                        }
                    }
                    else
                    {
                        layDemoData.pbVisible = false;
                    }
                }
                else
                {
                    layDemoData.pbVisible = false;
                }
            }
            
            // The initial state comes from the stored preference record, not from the driver.
            // SetAutoLogin later toggles based on the same record.
            checkBox.pChecked = configPref.pbAutoLogin;
            checkBox.Click += CheckBox_Click;

            FillBurger();
        }

        /// <summary>
        /// If the driver settings hold a non-empty SettingDemoPassword, the import runs only after
        /// the typed password matches. Without one, the demo orders are imported at once.
        /// </summary>
        private void LayDemoData_Click(object sender, EventArgs e)
        {
            CMTGeneralSettings settings = CDriver.GetCurrentDriver().pGeneralSettings;

            if (settings.pdxlMultiSetting.ContainsKey("SettingDemoPassword") && !string.IsNullOrEmpty(settings.pdxlMultiSetting.TryGetValue("SettingDemoPassword")))
            {
                string settingPassword = settings.pdxlMultiSetting.TryGetValue("SettingDemoPassword");
                bool isPasswordOk = false;

                // The callback runs after the user taps a button. It uses the settingPassword
                // captured here.
                AlertBoxWithPasswordTextInput(GetRes("SettingDemoPassword"), GetRes("SettingDemoPasswordInput"), PIAlertBoxBase.EAlertBoxButtons.Ok | PIAlertBoxBase.EAlertBoxButtons.Cancel, PIAlertBoxBase.EDialogIcons.Info, new Action<AlertBoxBaseEventArgs>((args) =>
                {
                    if (args.peButton == PIAlertBoxBase.EAlertBoxButtons.Ok)
                    {
                        // The comparison is an exact string match, so it is case-sensitive. The
                        // text is read from the dialog's static instance.
                        if (settingPassword.Equals(PIAlertBoxWithPasswordTextInput.m_cInstance.GetTextInput()))
                        {
                            isPasswordOk = true;
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Password fro settings match"));

                            // The import reports success as a bool. Either way the user only gets
                            // a fixed English toast.
                            if (CAppDB.ImportDemoOrdersXMLTour())
                            {
                                Toast.MakeText(GetMForm(), "Load demo data complete", ToastLength.Long).Show();
                            }
                            else
                            {
                                Toast.MakeText(GetMForm(), "Load demo data error", ToastLength.Long).Show();
                            }
                        }
                        else
                        {
                            PasswordIsWrong();
                        }
                    }

                    // The password dialog is closed after every button, including Cancel, and also
                    // after a wrong-password warning has been opened.
                    PIAlertBoxWithPasswordTextInput.m_cInstance.Close();
                }), 0, null);
            }
            else
            {
                if (CAppDB.ImportDemoOrdersXMLTour())
                {
                    Toast.MakeText(GetMForm(), "Load demo data complete", ToastLength.Long).Show();
                }
                else
                {
                    Toast.MakeText(GetMForm(), "Load demo data error", ToastLength.Long).Show();
                }
            }
        }

        /// <summary>
        /// Shows a warning with one Ok button that only closes it. There is no retry, so the user
        /// has to tap the demo row again.
        /// </summary>
        private void PasswordIsWrong()
        {
            StandardAlertBox(GetRes("SettingDemoPassword"), GetRes("SettingDemoPasswordNotOk"), PIAlertBox.EAlertBoxButtons.Ok, PIAlertBox.EDialogIcons.Warning, new Action<AlertBoxEventArgs>((args) =>
            {
                PIAlertBox.Close();
            }), -1);
        }

        /// <summary>
        /// The Click handlers wrap parameterless methods so that FillSettings can also pass those
        /// same methods as row actions.
        /// </summary>
        private void CheckBox_Click(object sender, EventArgs e)
        {
            SetAutoLogin();
        }

        private void BtnDeleteRollcard_Click(object sender, EventArgs e)
        {
            DeleteRollcard();
        }

        private void BtnDatabaseBackup_Click(object sender, EventArgs e)
        {
            BackupDB();
        }

        private void FillSettings()
        {
            CDriver driver = CDriver.GetCurrentDriver();

            listSettings.Add(new DataItemSettingsView(new SettingItem("version", "VERSION", PIApp.pVersionNumber, null)));
            listSettings.Add(new DataItemSettingsView(new SettingItem("backup", "DATENBANK BACKUP", null, BackupDB)));
            listSettings.Add(new DataItemSettingsView(new SettingItem("deleterollcard", "ROLLKARTE LÖSCHEN", null, DeleteRollcard)));
            listSettings.Add(new DataItemSettingsView(new SettingItem("autologin", "ANGEMELDET BLEIBEN", driver.pbAutoLogin, SetAutoLogin)));
        }

        /// <summary>
        /// Copies in 8192-byte blocks until Read returns 0, and writes only the bytes actually
        /// read. For example, 20000 bytes are written as 8192, 8192 and 3616. Neither stream is
        /// flushed or closed here; the caller owns both.
        /// </summary>
        public static void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[8192];

            int len = -1;

            while ((len = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, len);
            }
        }

        /// <summary>
        /// Copies the database file to external storage as mobiletrack.db_backup, then uploads that
        /// copy with SendBackupToLANTEBEX. Returns without a message when external storage is not
        /// writable. Any exception text is shown as a toast.
        /// </summary>
        private void BackupDB()
        {
            try
            {
                Java.IO.File sd = Android.OS.Environment.ExternalStorageDirectory;
                var data = Android.OS.Environment.DataDirectory;

                // This return ends the whole method. The braced block after it is only a scope and
                // does not depend on the condition.
                if (!sd.CanWrite()) return;
                {
                    // Builds the path of the app's private database file from the package name.
                    // The doubled slashes are taken by the file system as single separators.
                    string sourcestring = "//data//data//"
                        + GetMForm().PackageName
                        + "//files//mobiletrack.db";

                    string destinationstring = "mobiletrack.db_backup";
                    
                    System.IO.Stream input = System.IO.File.OpenRead(sourcestring);

                    // The using block closes the output stream before the upload starts, so the
                    // upload reads the finished copy.
                    using (Stream output = System.IO.File.OpenWrite(sd.AbsolutePath + "//" + destinationstring))
                    {
                        CopyStream(input, output);
                    }

                    bool backupVersand = false;

                    // The device call's result is mapped to a result code. Only EResultCodes.Ok
                    // counts as a sent backup.
                    if (PIDevice.GetReturnCode(PIDevice.SendBackupToLANTEBEX(sd.AbsolutePath + "//" + destinationstring, "")) == PIDevice.EResultCodes.Ok)
                    {
                        backupVersand = true;
                    }

                    if (backupVersand)
                    {
                        Toast.MakeText(GetMForm(), "Backup complete", ToastLength.Long).Show();
                    }
                    else
                    {
                        Toast.MakeText(GetMForm(), "Backup error", ToastLength.Long).Show();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from opening, copying or uploading all end here, and the full exception
                // text is shown as a toast.
                Toast.MakeText(GetMForm(), ex.ToString(), ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Empties the local tour data in stages. It clears the selected orders, deletes cancelled
        /// shipments with their links, removes the links of each transport order and then wipes the
        /// tour-related tables. Each stage takes its own database lock, so the stages do not run as
        /// one unit.
        /// </summary>
        private void DeleteRollcard()
        {
            CTOrderSelected.DeleteAll();
            List<CTransportOrder> tOrds = null;

            using (CSQL.LockDb())
            {
                // ToList loads the rows while the lock is held. An empty table gives an empty
                // list, not null.
                tOrds = CSQL.pDBLocked.Table<CTransportOrder>().ToList();
            }

            if (tOrds != null)
            {
                foreach (CTransportOrder tOrder in tOrds)
                {
                    var tSetting = tOrder.pSetting;

                    using (CSQL.LockDb())
                    {
                        // Only shipments in the Cancel state are deleted one by one here. Their
                        // links are removed before the order row. All other orders go with the
                        // COrder table wipe below.
                        foreach (COrder tOrderOrder in tOrder.pxlShipments.Where(o => o.peRecordState == COrder.ERecordState.Cancel))
                        {
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Delete order with oid " + tOrderOrder.pi4OIdServer));
                            tOrderOrder.DeleteOrderLinks();
                            CSQL.pDBLocked.Delete(tOrderOrder);
                        }
                    }
                }
            }

            using (CSQL.LockDb())
            {
                foreach (CTransportOrder tOrder in tOrds)
                {
                    // Links hang off each transport order, so they are deleted before the
                    // transport order rows.
                    tOrder.DeleteLinks();
                }

                CSQL.pDBLocked.DeleteAll<CTransportOrder>();
            }

            using (CSQL.LockDb())
            {
                // The table wipe removes every row of these types, whatever its state.
                CSQL.pDBLocked.DeleteAll<CTransportOrder>();
                CSQL.pDBLocked.DeleteAll<CTourStop>();
                CSQL.pDBLocked.DeleteAll<CUpdateInstructions>();
                CSQL.pDBLocked.DeleteAll<CChildUpdateInstructions>();
                CSQL.pDBLocked.DeleteAll<COrder>();
                CSQL.pDBLocked.DeleteAll<CStatus>();
                CSQL.pDBLocked.DeleteAll<CPackageUnit>();
                CSQL.pDBLocked.DeleteAll<CScannedBarcode>();
                CSQL.pDBLocked.DeleteAll<CPosition>();
                CSQL.pDBLocked.DeleteAll<CReference>();
                CSQL.pDBLocked.DeleteAll<CLoadingStatus>();
                CSQL.pDBLocked.DeleteAll<CUnloadingStatus>();
            }

            // The toast uses the last created activity's context instead of GetMForm. The German
            // text says the data was deleted.
            Toast.MakeText(GUILayer.ELActivity.pLastCreatedForm.ApplicationContext, "Daten wurden gelöscht!", ToastLength.Long).Show();
        }

        /// <summary>
        /// Flips the auto-login flag based on the stored preference, not on the checkbox. For
        /// example, with a stored true the driver, checkbox, device preference PREF_LOGIN_AUTO and
        /// record all become false. The driver and the record are then saved together under one
        /// lock.
        /// </summary>
        private void SetAutoLogin()
        {
            CDriver driver = CDriver.GetCurrentDriver();
            CConfigPreference configPref = CConfigPreference.GetConfigPreference();

            // Same fallback as in InitForm: the first stored preference row is used when no cached
            // preference exists.
            if (configPref == null)
            {
                using (CSQL.LockDb())
                {
                    configPref = CSQL.pDBLocked.Table<CConfigPreference>().FirstOrDefault();
                }
            }

            if (configPref.pbAutoLogin)
            {
                driver.pbAutoLogin = false;
                checkBox.pChecked = false;
                PIDevice.SetPreference("PREF_LOGIN_AUTO", false);
                configPref.pbAutoLogin = false;
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Auto login false"));
            }
            else
            {
                driver.pbAutoLogin = true;
                checkBox.pChecked = true;
                PIDevice.SetPreference("PREF_LOGIN_AUTO", true);
                configPref.pbAutoLogin = true;
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Auto login true"));
            }

            using (CSQL.LockDb())
            {
                CSQL.pDBLocked.Update(driver);
                CSQL.pDBLocked.Update(configPref);
            }
        }
        
        /// <summary>
        /// Only the one item id checked here is passed on to OptionSelected. Every other menu item
        /// is ignored.
        /// </summary>
        public void BurgerMenuItemSelected(IMenuItem item)
        {
            var left_drawer = GetControl<PIListView>("left_drawer");
            var drawer_layout = GetControl<PIDrawerLayout>("drawer_layout");

            if (item.ItemId == 16908332)
            {
                OptionSelected(item);
            }
        }

        private void FrmSettings_FormShown(object sender, EventArgs e)
        {
            BurgerAdapter_Base.EditClick = ClickMenu;
        }

        private void FrmSettings_FormClosed(object sender, EventArgs e)
        {
            BurgerAdapter_Base.EditClick = null;
        }

        /// <summary>
        /// Assigns the drawer callback again on resume only if another form's close has cleared it.
        /// </summary>
        public void FormOnResume()
        {
            if (BurgerAdapter_Base.EditClick == null)
            {
                BurgerAdapter_Base.EditClick = ClickMenu;
            }
        }

        /// <summary>
        /// iValue is the item id set in FillBurger. An open drawer is closed first. Id 1 has no
        /// case, so tapping it only closes the drawer.
        /// </summary>
        public void ClickMenu(int iValue)
        {
            PILinearLayout lineBurgerMain = GetControl<PILinearLayout>("layBurgerMain");
            PIDrawerLayout drawerLayout = GetControl<PIDrawerLayout>("drawer_layout");
            PILinearLayout lineBurgerInfoMain = GetControl<PILinearLayout>("layBurgerInfoMain");

            if (drawerLayout.IsBurgerOpen(left_drawer))
            {
                drawerLayout.CloseBurger(left_drawer);
            }

            switch (iValue)
            {
                case 2:
                    {
                        // Each opened form gets its own handler methods wired before Show.
                        frmMainMenuMan frmMainMan = (frmMainMenuMan)CreateForm(typeof(frmMainMenuMan));
                        frmMainMan.BurgerItemSelected = frmMainMan.BurgerMenuItemSelected;
                        frmMainMan.BackAction = frmMainMan.BackAction_Click;

                        frmMainMan.FormPauseAction = frmMainMan.FormOnPause;
                        frmMainMan.FormResumeAction = frmMainMan.FormOnResume;
                        frmMainMan.FormStartAction = frmMainMan.FormOnStart;
                        frmMainMan.FormStopAction = frmMainMan.FormOnStop;

                        frmMainMan.Show(false);

                        break;
                    }
                case 3:
                    {
                        List<CTransportOrder> tOrdList = null;
                        using (CSQL.LockDb())
                        {
                            // Only transport orders that have not reached End are offered.
                            tOrdList = CSQL.pDBLocked.Table<CTransportOrder>().Where(t => t.peTransportOrderStatus != CTransportOrder.ETransportOrderStatus.End).ToList();
                        }

                        if (tOrdList != null)
                        {
                            // With two or more open orders, the user picks one. With one order or
                            // none, tour details open directly.
                            if (tOrdList.Count > 1)
                            {
                                frmSelectTransportOrder selectTransportOrder = (frmSelectTransportOrder)CreateForm(typeof(frmSelectTransportOrder));

                                selectTransportOrder.pxlTransportOrders = tOrdList;
                                selectTransportOrder.pSelectAction = (tOrder) =>
                                {
                                    // The picker closes first. A null selection means nothing was
                                    // picked, and no form is opened.
                                    selectTransportOrder.Close(true);
                                    
                                    // Wenn Transportauftrag angeklickt worden ist, Details anzeigen
                                    if (tOrder != null)
                                    {
                                        using (CSQL.LockDb())
                                        {
                                            // Alle nicht gelieferten Aufträge auf Kommissioniert setzen
                                            foreach (CTransportOrder tOrdOther in tOrdList)
                                            {
                                                // Every listed order, including the selected one, is
                                                // set to End first. The selected order is then set
                                                // to Active. Running this loop after the Active step
                                                // would undo it.
                                                tOrdOther.peTransportOrderStatus = CTransportOrder.ETransportOrderStatus.End;
                                                CSQL.pDBLocked.Update(tOrdOther);
                                            }

                                            // Jetzt den selektierten Tourenauftrag auf Fahrt gesetzt um den Status des 
                                            // Tour selbst ändern zu können.
                                            tOrder.peTransportOrderStatus = CTransportOrder.ETransportOrderStatus.Active;
                                            CSQL.pDBLocked.Update(tOrder);
                                        }

                                        frmTourDetails frmTourDetails = (frmTourDetails)CreateForm(typeof(frmTourDetails));
                                        frmTourDetails.pSelectedTransportOrder = tOrder;

                                        frmTourDetails.FormResumeAction = frmTourDetails.FormOnResume;
                                        frmTourDetails.BurgerItemSelected = frmTourDetails.BurgerMenuItemSelected;
                                        frmTourDetails.BackAction = frmTourDetails.BackAction_Click;
                                        frmTourDetails.BackToOverviewAction = frmTourDetails.BackToOverviewAction_Click;
                                        frmTourDetails.Show(false);
                                    }
                                };
                                selectTransportOrder.Show(false);
                            }
                            else
                            {
                                // Nur einen Auftrag --> sofort Details anzeigen
                                frmTourDetails frmTourDetails = (frmTourDetails)CreateForm(typeof(frmTourDetails));
                                frmTourDetails.BurgerItemSelected = frmTourDetails.BurgerMenuItemSelected;
                                frmTourDetails.BackAction = frmTourDetails.BackAction_Click;
                                frmTourDetails.FormResumeAction = frmTourDetails.FormOnResume;
                                // With no open orders, FirstOrDefault gives null, so the details
                                // form gets no selected order.
                                frmTourDetails.pSelectedTransportOrder = tOrdList.FirstOrDefault();
                                frmTourDetails.BackToOverviewAction = frmTourDetails.BackToOverviewAction_Click;

                                frmTourDetails.Show(false);
                            }
                        }

                        break;
                    }
                case 4:
                    {
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Starting finished stops"));

                        frmFinishedStops finishedStops = (frmFinishedStops)CreateForm(typeof(frmFinishedStops));
                        finishedStops.FormResumeAction = finishedStops.FormOnResume;
                        finishedStops.BurgerItemSelected = finishedStops.BurgerMenuItemSelected;
                        finishedStops.BackAction = finishedStops.BackAction_Click;
                        finishedStops.Show(false);

                        break;
                    }
                case 5:
                    {
                        ReloadTourStops();
                        break;
                    }
                case 6:
                    {
                        // Id 6 opens the same exit confirmation that ExitApp uses.
                        BackAction_Click();
                        break;
                    }
            }
        }

        private void ReloadTourStops()
        {

        }

        public static void ExitApp()
        {
            pInstance.BackAction_Click();
        }

        /// <summary>
        /// On Ok, it aborts every thread in Application.allThreads, removes the offline status
        /// icon, finishes all activities and exits. Any other button only closes the dialog.
        /// </summary>
        public void BackAction_Click()
        {
            StandardAlertBox(GetRes("Main_Exit"), GetRes("Main_ExitMsg"), PIAlertBox.EAlertBoxButtons.Ok | PIAlertBox.EAlertBoxButtons.Cancel, PIAlertBox.EDialogIcons.Warning, new Action<AlertBoxEventArgs>((args) =>
            {
                if (args.peButton == PIAlertBox.EAlertBoxButtons.Ok)
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Close all threads"));
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Exit application"));

                    try
                    {
                        Application.allThreads.ForEach((thread) =>
                        {
                            thread.Abort();
                        });

                        Application.pOfflineStatusIcon.RemoveIcon();
                        GUILayer.ELActivity.FinishAllActivities();
                        PIDevice.ExitApp();
                    }
                    catch (Exception e)
                    {
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Exception Exit app:" + e.StackTrace));

                        Application.allThreads.ForEach((thread) =>
                        {
                            thread.Abort();
                        });

                        Application.pOfflineStatusIcon.RemoveIcon();
                        GUILayer.ELActivity.FinishAllActivities();
                        PIDevice.ExitApp();
                    }
                }
                else
                {
                    PIAlertBox.Close();
                }
            }), -1);
        }

        /// <summary>
        /// Builds the drawer items with ids 1 to 6, matching the cases in ClickMenu. Ids 3 and 4
        /// are added only when at least one transport order exists, in any state. Only item 1 gets
        /// true as its fourth argument.
        /// </summary>
        private void FillBurger()
        {
            CTransportOrder tord = null;

            using (CSQL.LockDb())
            {
                // The table is read only to test whether it has any transport order; the row
                // itself is not used.
                tord = CSQL.pDBLocked.Table<CTransportOrder>().FirstOrDefault();
            }

            left_drawer.Add(new BurgerListViewItem(1, "burgermenue_bms_einstellungen_base", GetRes("TitleLabelSettings"), true, pItemColor, pTextColor));
            left_drawer.Add(new BurgerListViewItem(2, "burgermenue_bms_start_base", GetRes("AppMainMenu"), false, pItemColor, pTextColor));

            if (tord != null)
            {
                left_drawer.Add(new BurgerListViewItem(3, "burgermenue_mt_lkw_base", GetRes("TitleLabelTourOverview"), false, pItemColor, pTextColor));
                left_drawer.Add(new BurgerListViewItem(4, "burgermenue_mt_finishedstops_base", GetRes("TitleLabelFinishedStops"), false, pItemColor, pTextColor));
            }

            left_drawer.Add(new BurgerListViewItem(5, "startseite_mt_refresh_base", GetRes("TitleLabelRefresh"), false, pItemColor, pTextColor));
            left_drawer.Add(new BurgerListViewItem(6, "burgermenue_bms_beenden_base", GetRes("TitleLabelExit"), false, pItemColor, pTextColor));
        }

        public override int FormTag
        {
            get
            {
                return 0x45B;
            }
        }

        /// <summary>
        /// Returns the shared application thread list itself, which is the list that
        /// BackAction_Click aborts on exit.
        /// </summary>
        public override List<Thread> AllApplicationThreads()
        {
            return Application.allThreads;
        }
        
        /// <summary>
        /// Returns the shared application worker-thread list itself.
        /// </summary>
        public override List<IWorkerThread> AllApplicationWorkerThreads()
        {
            return Application.allWorkerThreads;
        }
        
        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
        {
            
        }
    }
}
