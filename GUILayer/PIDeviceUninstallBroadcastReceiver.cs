/*
 * Runs UninstallAction when a broadcast arrives whose action is ActionPackageFirstLaunch; other
 * actions are ignored, and a broadcast that arrives while the callback is unset is only logged.
 */
using System;
using Android.Content;

namespace GUILayer
{
    public class PIDeviceUninstallBroadcastReceiver : BroadcastReceiver
    {
        public Action UninstallAction;
       

        public override void OnReceive(Context context, Intent intent)
        {
            if (UninstallAction != null)
            {
                String action = intent.Action;

                if ( action.Equals(Intent.ActionPackageFirstLaunch))
                {
                    AppUninstall();
                }

            }
            else
            {
                Console.WriteLine("Error Broadcastreceiver");
            }
        }

        private void AppUninstall()
        {
            this.UninstallAction();
        }

       
    }
}
