using System;
using ThreadInterface;

namespace CoreForms
{
    /// <summary>
    /// Reads the phone's signal and network state, stores it locally and sends it to the server.
    /// </summary>
    public class DeviceStateInfoWorkerThread : CDeviceStateToDoWorkerThread
    {

        public DeviceStateInfoWorkerThread()
        {
            // Set to 1 second, but the base loop raises every wait to at least 15 seconds.
            pi4Sleep = 1000;
            pi4SleepByActivity = 1000;
        }

        protected override bool SingleWorkLoop()
        {
            // Without a network connection nothing is measured or sent for this cycle.
            if (GUILayer.PIDevice.GetNetworkOnlineType() == GUILayer.PIDevice.EConnectingType.None)
            {
                return false;
            }
            GUILayer.PIForm CurrentForm = GUILayer.PIForm.pTopForm;
            // The measurement object is created on the UI thread of the topmost form and reports
            // back through GetSignalInfo.
            CurrentForm.RunOnUiThread(() => new DeviceStateInfoLib.DeviceStateInfo(CurrentForm.GetMForm(), GetSignalInfo));
            // Always returns false, so the pi4Sleep interval is used in either case.
            return false;
        }

        /// <summary>
        /// Builds the server object and a local database record from the same measurement, then
        /// sends the server object.
        /// </summary>
        private void GetSignalInfo(DeviceStateInfoLib.DeviceStateInfo sSigInfo)
        {
            GUILayer.LANTEBEXComServiceX.CMTCSLDeviceStateInfo syncObj = new GUILayer.LANTEBEXComServiceX.CMTCSLDeviceStateInfo();
            syncObj.pbIsGSM = sSigInfo.bIsGSM;
            // Each Specified flag is set to true so the paired value field is included when the
            // object is sent.
            syncObj.pbIsGSMSpecified = true;
            syncObj.pbIsRoamingActive = sSigInfo.pbIsRoamingActive;
            syncObj.pbIsRoamingActiveSpecified = true;
            syncObj.pi4SignalLevel = sSigInfo.pi4SignalLevel;
            syncObj.pi4SignalLevelSpecified = true;
            syncObj.pi4SignalStrength = sSigInfo.pi4SignalStrength;
            syncObj.pi4SignalStrengthSpecified = true;
            syncObj.pi4SignalStrengthLevel = sSigInfo.pi4SignalStrengthLevel;
            syncObj.pi4SignalStrengthLevelSpecified = true;
            syncObj.psNetworkCountryIso = sSigInfo.psNetworkCountryIso;
            syncObj.psNetworkOperatorMCCMNC = sSigInfo.psNetworkOperatorMCCMNC;
            syncObj.psNetworkOperatorName = sSigInfo.psNetworkOperatorName;
            syncObj.psOperatorName = sSigInfo.psOperatorName;
            syncObj.psPhoneNumber = sSigInfo.psPhoneNumber;
            syncObj.psSignalStrengthFullString = sSigInfo.psSignalStrengthFullString;
            syncObj.psSimNumber = sSigInfo.psSimNumber;
            syncObj.psCellLocation = sSigInfo.psCellLocation;
            // The server gets the measurement time as a formatted string, while the local record
            // keeps it as a DateTime.
            syncObj.psMeasureTime = CAppDB.FormatAsTNDate(DateTime.Now);
#region save in DB          
            // Speicherung der Signalinfos in die lokale DB
            DatabaseLib.CDeviceStateInfo info = new DatabaseLib.CDeviceStateInfo();
            DatabaseLib.CDriver _driver = DatabaseLib.CDriver.GetCurrentDriver();
            info.pIsGSM = sSigInfo.bIsGSM;
            info.pxtMeasureTime = DateTime.Now;
            if (_driver != null)
            {
                // Without a current driver the record is stored with no driver OId.
                info.pi4DriverOId = _driver.pi4OId;
            }
            info.pIsNetworkRoamingActive = sSigInfo.pbIsRoamingActive;
            info.psPhoneNumber = sSigInfo.psPhoneNumber;
            info.psSimNumber = sSigInfo.psSimNumber;
            info.psSimOperatorName = sSigInfo.psOperatorName;
            info.psSignalStrengthFullString = sSigInfo.psSignalStrengthFullString;
            info.psNetworkOperatorName = sSigInfo.psNetworkOperatorName;
            using (Fennenix.Mobil.BaseLib.CSQL.LockDb())
            {
                Fennenix.Mobil.BaseLib.CSQL.pDBLocked.Insert(info);
                Fennenix.Mobil.BaseLib.Logging.AddMessage(new Fennenix.Mobil.BaseLib.LogMessage(Fennenix.Mobil.BaseLib.Logging.LogLevel.INFO, "DB Insert of new DeviceStateInfo object."));
            }
#endregion
            // The record is stored before sending, so it stays in the local database even if the
            // send fails.
            GUILayer.PIDevice.SendDeviceStateInfoToLANTEBEX(syncObj);
        }
    }
}
