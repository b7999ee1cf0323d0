using DatabaseLib;
using GUILayer;

namespace CoreForms
{
    /// <summary>
    /// MasterDataUpdateWorkerProcess asks the server for the driver's master data and settings
    /// every hour; when they differ from the last answer it flags the update and lets the master
    /// data worker load them.
    /// </summary>
    public class MasterDataUpdateWorkerProcess : CBackgroundWorkerThread
    {
        public MasterDataUpdateWorkerProcess()
        {
            pi4Sleep = 3600000;
            pi4SleepByActivity = 3600000;
        }

        protected override bool SingleWorkLoop()
        {
            if (CDriver.GetCurrentDriver() == null || Application.pbIsDatabaseActualInserting)
                return false;
            string sMasterData = PIDevice.GetMasterDataForDriverNew();
            string sSettings = PIDevice.GetMobileTrackSettings();
            if (string.IsNullOrEmpty(sMasterData) || PIDevice.GetReturnCode(sMasterData) != PIDevice.EResultCodes.Ok)
                return false;
            bool bFirst = Application.pxsUpdateMasterDataXML == null;
            bool bChanged = sMasterData != Application.pxsUpdateMasterDataXML || sSettings != Application.pxsUpdateMasterDataMTSettingsXML;
            Application.pxsUpdateMasterDataXML = sMasterData;
            Application.pxsUpdateMasterDataMTSettingsXML = sSettings;
            // The first answer after the start is what the login loaded already.
            if (!bChanged || bFirst)
                return false;
            Application.pMasterDatabUpdateIsAvailable = true;
            Application.pPushMasterDataWorkerThread?.StartThread();
            return true;
        }
    }
}
