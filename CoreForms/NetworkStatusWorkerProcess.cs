/*
 * Polls every 30 seconds whether the device has a network and reaches the service URL, and acts
 * only when the resulting mode differs from the app's stored mode. On a change it stores the mode,
 * passes it to PIDevice, updates the status icon and logs it. A change from Offline to Online also
 * restarts the message and image workers.
 */
using GUILayer;
using Fennenix.Mobil.BaseLib;

namespace CoreForms
{
    /// <summary>
    /// NetworkStatusWorkerProcess watches whether the server can be reached and sets the
    /// connection mode; when the device comes back online the queued to-dos and images are sent.
    /// </summary>
    public class NetworkStatusWorkerProcess : CBackgroundWorkerThread
    {
        public NetworkStatusWorkerProcess()
        {
            pi4Sleep = 30000;
            pi4SleepByActivity = 30000;
        }

        protected override bool SingleWorkLoop()
        {
            // Because of the short-circuit, the service URL is only probed when some network type
            // is present.
            bool bOnline = PIDevice.GetNetworkOnlineType() != PIDevice.EConnectingType.None && PIDevice.isConnected(PIDevice.serviceUrl);
            PIDevice.EConnectionModus eModus = bOnline ? PIDevice.EConnectionModus.Online : PIDevice.EConnectionModus.Offline;
            // An unchanged mode returns false, so nothing is logged on repeated polls.
            if (eModus == Application.eConnectionModus)
                return false;
            // This must run before the stored mode is overwritten on the next line, because it
            // needs the previous mode; only a switch from Offline counts.
            bool bBackOnline = bOnline && Application.eConnectionModus == PIDevice.EConnectionModus.Offline;
            Application.eConnectionModus = eModus;
            PIDevice.SetOfflineModus(eModus);
            Application.pOfflineStatusIcon?.SetIconAndText("online_i", "MOBILE TRACK", eModus.ToString());
            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Connection mode " + eModus));
            if (bBackOnline)
            {
                Application.pMessageWorkerThread?.StartThread();
                Application.pImageWorkerThread?.StartThread();
            }
            return true;
        }
    }
}
