/*
 * Reacts to a notification tap by clearing all the app's notifications and then acting on the
 * "payload" extra. "call" dials a fixed number, and "camera" opens image capture. Any other
 * non-empty value runs the static StartUpdate action and closes the activity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using System;

namespace GUILayer
{
    /// <summary>
    /// Opened from a notification tap; the payload extra decides what to start.
    /// </summary>
    [Activity(Label = "MessageActivity", Theme = "@android:style/Theme.NoTitleBar")]
    public class UpdateActivity : Activity
    {
        /// <summary>
        /// Must be assigned elsewhere before a payload other than "call" or "camera" arrives.
        /// </summary>
        public static Action StartUpdate;
        private static ProgressDialog _progressDialog = null;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            NotificationManager notificationManager = (NotificationManager)GetSystemService(NotificationService);
        
            int notificationId = Intent.Extras != null ? Intent.Extras.GetInt("NotifID") : 0;
            //Cancel all notification
            notificationManager.CancelAll();

            Android.OS.Bundle extras = this.Intent.Extras;
            if (extras != null)
            {
                string payloadValue= extras.GetString("payload");
                // A null or empty payload matches no branch, so the activity stays open.
                if(payloadValue != null && payloadValue.Equals("call"))
                {
                    var callIntent = new Intent(Intent.ActionCall);
                    callIntent.SetData(Android.Net.Uri.Parse("tel:5550100000"));
                    StartActivity(callIntent);
                }
                else if(payloadValue != null && payloadValue.Equals("camera"))
                {
                    var intent = new Intent(Android.Provider.MediaStore.ActionImageCapture);
                    StartActivity(intent);
                }
                else if( payloadValue != null && payloadValue.Length > 0 )
                {
                    System.Console.WriteLine(payloadValue);

                    StartUpdate();
                    // Only this branch finishes; the call and camera branches leave the activity
                    // behind the app they start.
                    Finish();
                }
            }
        }
    }
}
