/*
 * Broadcast receiver declared to run in the separate ":remote" process. On receiving any broadcast
 * it only logs an informational message.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace CoreForms
{
    [BroadcastReceiver(Enabled = true, Process = ":remote")]
    public class UninstallReminder: BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            Android.Util.Log.Info("MobileTrackInstall", "App installed");
        }
    }
}
