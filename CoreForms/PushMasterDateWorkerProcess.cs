/*
 * Reloads the current driver's master data in a fixed chain, where each step runs only if the one
 * before returned Ok. It logs the last result, clears the update-available flag on full success
 * and reports success or failure through InfoUpdateAction.
 */
using GUILayer;
using Fennenix.Mobil.BaseLib;

namespace CoreForms
{
    /// <summary>
    /// PushMasterDateWorkerProcess loads the master data of the driver again, once per start:
    /// settings, handling instructions with their pictures and storage means.
    /// </summary>
    public class PushMasterDateWorkerProcess : CBackgroundPushOrderWorkerThread
    {
        protected override bool SingleWorkLoop()
        {
            // Without a driver nothing is loaded and InfoUpdateAction is not called.
            if (DatabaseLib.CDriver.GetCurrentDriver() == null)
                return false;
            PIDevice.EResultCodes eResult = MasterData.FillMasterData(PIForm.pTopForm);
            if (eResult == PIDevice.EResultCodes.Ok)
                eResult = MasterData.FillHandlingInstructions();
            if (eResult == PIDevice.EResultCodes.Ok)
                eResult = MasterData.FillHandlingInstructionsPics();
            if (eResult == PIDevice.EResultCodes.Ok)
                eResult = MasterData.FillStorageMeans();
            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Master data reloaded: " + eResult));
            if (eResult == PIDevice.EResultCodes.Ok)
                Application.pMasterDatabUpdateIsAvailable = false;
            InfoUpdateAction?.Invoke(eResult == PIDevice.EResultCodes.Ok);
            return eResult == PIDevice.EResultCodes.Ok;
        }
    }
}
