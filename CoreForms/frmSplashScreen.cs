using System;
using System.Collections.Generic;
using System.Threading;
using Android.Speech.Tts;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using PermissionLibrary;
using ThreadInterface;

namespace CoreForms
{
    /// <summary>
    /// Start form of the app: asks for the app's permissions, sets up text-to-speech and the
    /// database, starts the workers that run from start-up and then opens the main menu (auto-login
    /// with a stored driver) or the login.
    /// </summary>
    [GUIEntryPoint]
    public class frmSplashScreen : PIForm
    {
        private bool m_bContinued;

        public override int FormTag => 100;

        public override void InitForm()
        {
            ELActivity activity = GetMForm();
            activity.m_TextToSpeech = new TextToSpeech(activity, activity);
            activity.SetText2SpeechEnginePackageName?.Invoke(activity.m_TextToSpeech.DefaultEngine);

            PIForm.FormPermissionCheck += FrmSplashScreen_FormPermissionCheck;
            if (ELPermission.CheckAllPermissionAndShowDialog(activity))
            {
                FormShown += (sender, e) => ContinueStart();
            }
        }

        private void FrmSplashScreen_FormPermissionCheck(object sender, EventArgs e)
        {
            ContinueStart();
        }

        /// <summary>
        /// Runs once, when the permissions are answered (or were all granted already).
        /// </summary>
        private void ContinueStart()
        {
            if (m_bContinued)
            {
                return;
            }
            m_bContinued = true;
            PIForm.FormPermissionCheck -= FrmSplashScreen_FormPermissionCheck;

            bool bFirstStart;
            using (CSQL.LockDb())
            {
                bFirstStart = CSQL.pDBLocked.GetTableInfo(nameof(CConfigEntry)).Count == 0;
            }
            if (bFirstStart)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "First start: database set up"));
                CAppDB.ClearDB();
                CConfig.pCurrent.RefreshConfig();
            }

            StartWorkers();

            CDriver driver = CDriver.GetCurrentDriver();
            CConfigPreference preference = CConfigPreference.GetConfigPreference();
            Application.peCustomerSetting = GetCustomerSetting(driver?.pOU?.psName);
            if (driver != null && preference != null && preference.pbAutoLogin)
            {
                StartMainForm();
            }
            else
            {
                PIForm login = CreateForm(typeof(frmLoginScreenNormal));
                login.Show();
            }
            Application.pApplication.pSplashForm = null;
            Close(false);
        }

        /// <summary>
        /// The customer setting is the organisation unit's name of the driver, where it names
        /// one of the known customers.
        /// </summary>
        internal static Application.ECustomerSetting GetCustomerSetting(string sName)
        {
            Application.ECustomerSetting eSetting;
            if (!string.IsNullOrEmpty(sName) && Enum.TryParse(sName.Trim(), true, out eSetting))
            {
                return eSetting;
            }
            return Application.ECustomerSetting.NONE;
        }

        /// <summary>
        /// The senders of the queued data run from start-up: these are the workers that the
        /// activities restart on resume.
        /// </summary>
        private static void StartWorkers()
        {
            Application.pLogFileWorkerThread.StartThread();
            Application.pMessageWorkerThread.StartThread();
            Application.pImageWorkerThread.StartThread();
            Application.pDeleteTOrderWorkerThread.StartThread();
            new GeoTrackingToDoWorkerProcess().StartThread();
            // Watchers of the device and housekeeping, also from start-up.
            Application.pNetworkStatusWorkerThread.StartThread();
            Application.pBatterieCheckWorkerThread.StartThread();
            Application.pUpdateWorkerThread.StartThread();
            Application.pMobileTrackPurger.StartThread();
            Application.pMessagePurger.StartThread();
        }

        private void StartMainForm()
        {
            Application.pbIsConfigInitialized = true;
            frmMainMenuMan frmMan = (frmMainMenuMan)CreateForm(typeof(frmMainMenuMan));
            frmMan.FormPauseAction = frmMan.FormOnPause;
            frmMan.FormResumeAction = frmMan.FormOnResume;
            frmMan.FormStartAction = frmMan.FormOnStart;
            frmMan.FormStopAction = frmMan.FormOnStop;
            frmMan.BackAction = frmMan.BackAction_Click;
            frmMan.BurgerItemSelected = frmMan.BurgerMenuItemSelected;
            frmMan.Show();
        }

        public override List<Thread> AllApplicationThreads()
        {
            return Application.allThreads;
        }

        public override List<IWorkerThread> AllApplicationWorkerThreads()
        {
            return Application.allWorkerThreads;
        }

        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
        {
        }
    }
}
