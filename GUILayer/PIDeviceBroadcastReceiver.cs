/*
 * Turns screen-off broadcasts into a call to EndAction and screen-on broadcasts into a call to
 * StartAction, ignoring any other action.
 */
using System;
using Android.Content;

namespace GUILayer
{
    public class PIDeviceBroadcastReceiver : BroadcastReceiver
    {
        public Action StartAction;
        public Action EndAction;

        public override void OnReceive(Context context, Intent intent)
        {
            // Both callbacks must be assigned before a broadcast arrives; if either is missing,
            // the broadcast is only logged to the console.
            if (StartAction != null && EndAction != null)
            {
                String action = intent.Action;

                if (action.Equals(Intent.ActionScreenOff))
                {
                    AppGoSleep();
                }
                else if (action.Equals(Intent.ActionScreenOn))
                {
                    AppWakeOn();
                }
            }
            else
            {
                Console.WriteLine("Error Broadcastreceiver");
            }
        }

        private void AppGoSleep()
        {
            this.EndAction();
        }

        private void AppWakeOn()
        {
            this.StartAction();
        }
    }
}
