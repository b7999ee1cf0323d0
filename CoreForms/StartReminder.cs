/*
 * Broadcast receiver declared to run in the separate ":remote" process. On every broadcast it only
 * writes an informational log line.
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
    public class StartReminder : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            Android.Util.Log.Info("Storehouse Manager", "Alarm went off!");
        }
    }
}
