/*
 * Receives Firebase Cloud Messaging events for the app. When Firebase issues a new registration
 * token, it is sent to the server under the current driver's login key. For an incoming push, the
 * tag, body and title are read from the data payload, or from the notification part if there is no
 * data. The numeric tag is cast to EPushMessageType, and SendNotification runs the matching
 * ELFirebase action. Then, unless that type is handled silently, it posts a system notification
 * showing the text.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using AndroidX.Core.App;
using DatabaseLib;
using Firebase.Iid;
using Firebase.Messaging;
using GUILayer;
using System;
using System.Linq;

namespace FirebaseLib
{
    [Service(Exported = true, Enabled = true), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class ELFirebaseMessageService : FirebaseMessagingService
    {
        public override void OnNewToken(string p0)
        {
            base.OnNewToken(p0);
            SendRegistrationToServer(p0);
        }

        // If no driver is logged in, the token is not sent anywhere.
        void SendRegistrationToServer(string refreshedToken)
        {
            CDriver currentDriver = CDevice.GetCurrentDriver();
            if (currentDriver != null)
            {
                PIDevice.UpdateRegisterDevice(currentDriver.psLoginHashKey, refreshedToken);
            }
        }

        // The numeric values are compared with the integer parsed from the message tag. Values
        // with no member, such as 7 or 12, fall through to the default branch in SendNotification.
        public enum EPushMessageType
        {
            NewOrder = 1,
            NewMessage = 2,
            Register = 3,
            Unregister = 4,
            Update = 5,
            MasterData = 6,
			DatabaseBackup = 9,
            CurrentPosition = 10,
            SQLUpdate = 11,
            UpdateOrder = 14,
            FinishOrder = 15,
            DeviceStateInfo = 16,
            TourStart = 17
        }

        public override void OnMessageReceived(RemoteMessage message)
        {
            try
            {
                var remoteMessageData = message.Data;
                int pageIDRef = 0;
                string body = "";
                string title = "";
                if (remoteMessageData != null)
                {
                    string pageIDStr = "";
                    remoteMessageData.TryGetValue("tag", out pageIDStr);
                    // A missing or non-numeric tag makes TryParse leave 0. No member has the value
                    // 0, so the message falls to the default branch and only a notification is
                    // shown.
                    int.TryParse(pageIDStr, out pageIDRef);
                    remoteMessageData.TryGetValue("body", out body);
                    remoteMessageData.TryGetValue("title", out title);

                }
                else
                {
                    int.TryParse( message.GetNotification().Tag, out pageIDRef);
                    body = (message.GetNotification().Body);
                    title = (message.GetNotification().Title);

                }

                base.OnMessageReceived(message);
                // When the body is empty, the title becomes the text that is shown and parsed.
                if (String.IsNullOrEmpty(body))
                    SendNotification(title, (EPushMessageType)pageIDRef);
                else
                    SendNotification(body, (EPushMessageType)pageIDRef);
            }
            catch (Exception)
            {

            }
        }

        void SendNotification(string body, EPushMessageType pushType)
        {
                // Set to true for types handled in the background, which suppresses the
                // notification below.
                var evalueBrowserSilentMode = false;
            switch (pushType)
            {
                case EPushMessageType.NewOrder:
                    ELFirebase.GetOrderAction();
                    break;

                case EPushMessageType.NewMessage:
                    ELFirebase.GetMessageAction();
                    break;

                case EPushMessageType.DatabaseBackup:
                    evalueBrowserSilentMode = true;
                    ELFirebase.GetBackupAction();
                    break;

                case EPushMessageType.TourStart:

                    evalueBrowserSilentMode = true;
                    int tourUid = 0;

                    // The tour id is the third piece after splitting on '!' and ':', cut at its
                    // first double quote. For example, "a:b:42\"x" splits into "a", "b", "42\"x",
                    // which gives 42. If there are fewer than three pieces, the id stays 0.
                    var temp2 = body.Split(new[] { '!', ':' }).ToList();
                    if (temp2 != null && temp2.Count > 2)
                        int.TryParse(temp2[2].Split('"').ToList()[0], out tourUid);

                    ELFirebase.GetTourStartAction(tourUid);

                    break;

                case EPushMessageType.UpdateOrder:
                    ELFirebase.GetUpdateOrderAction();
                    break;

                case EPushMessageType.DeviceStateInfo:
                    int state = 0;
                    var temp = body.Split(new[] { '|' }).ToList();
                    // The state is silent only when the body has a '|' section. For example,
                    // "x|state=3" gives state 3. A second section without '=' throws, and the
                    // catch in OnMessageReceived absorbs it.
                    if (temp != null && temp.Count > 1)
                    {
                        evalueBrowserSilentMode = true;
                        int.TryParse(temp[1].Split('=')[1], out state);
                    }
                    ELFirebase.GetDeviceStateInfoAction(state);

                    break;
                default:

                    break;
            }

            // NewOrder, NewMessage, UpdateOrder and any other unmatched type always show a
            // notification.
            if (!evalueBrowserSilentMode)
            {

                Android.Net.Uri soundUri = RingtoneManager.GetDefaultUri(RingtoneType.Notification);

                NotificationCompat.Builder notificationBuilder = new NotificationCompat.Builder(this)
                    .SetSmallIcon(PIResources.GetExtDrawableResource("iconmt1"))
                    .SetContentTitle("MOBILE TRACK")
                    .SetContentText(body)
                    .SetAutoCancel(true)
                    .SetSound(soundUri);

                // Posting with the fixed id 0 replaces any earlier notification from this service
                // instead of adding another one.
                NotificationManager.FromContext(this).Notify(0, notificationBuilder.Build());
            }
        }

    }
}
