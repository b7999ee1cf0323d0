using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;

namespace CoreForms
{
    /// <summary>
    /// UpdateWorkerProcess checks every hour whether a new app version is available and then
    /// notifies the driver once; tapping the notification starts the update.
    /// </summary>
    public class UpdateWorkerProcess : CBackgroundWorkerThread
    {
        public UpdateWorkerProcess()
        {
            pi4Sleep = 3600000;
            pi4SleepByActivity = 3600000;
        }

        protected override bool SingleWorkLoop()
        {
            if (Application.pbUpdateIsAvailable || Application.pbUpdateIsRunning)
                return false;
            if (PIDevice.IsUpdateAvailable(PIApp.pVersionNumber) != PIDevice.EResultCodes.Ok && !CAppInfo.IsUpdateAvailable())
                return false;
            Application.pbUpdateIsAvailable = true;
            using (CSQL.LockDb())
            {
                CAppInfo appInfo = CSQL.pDBLocked.Table<CAppInfo>().FirstOrDefault();
                if (appInfo != null && !appInfo.pbUpdateIsAvailable)
                {
                    appInfo.pbUpdateIsAvailable = true;
                    CSQL.pDBLocked.Update(appInfo);
                }
            }
            // The notification whose tap starts the update (UpdateActivity → Application.StartUpdate).
            PIDevice.createNotification(new PIResourceStrings().GetStringResource("UpdateAvailable"), PIApp.AndroidApplication.GetAppBaseContext());
            return true;
        }
    }
}
