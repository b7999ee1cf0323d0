/*
 * Broadcast receiver that shows the alarm_message string from the received intent as a short
 * toast. It falls back to a fixed error toast when reading the extras throws, for example when the
 * intent carries no extras at all.
 */
using System;
using Android.App;
using Android.Content;
using Android.Widget;

namespace GUILayer
{
    public class PIAlarmReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                String message_id = intent.Extras.GetString("alarm_message");
                Toast.MakeText(context, message_id, ToastLength.Short).Show();

            }
            catch (Exception ex)
            {
                Toast.MakeText(context, "There was an error somewhere, but we still received an alarm", ToastLength.Short).Show();
                System.Console.WriteLine(ex.StackTrace);
            }
        }

    }
}
