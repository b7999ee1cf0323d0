// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): the app's messaging service gets each push and each new
// token as Android would deliver them, through an intent to the service that declares the MESSAGING_EVENT filter.
// The device host sends a push with FirebaseMessaging.Push(...) and a token refresh with FirebaseInstanceId.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Firebase.Messaging
{
    public partial class RemoteMessage : Java.Lang.Object
    {
        const string NotificationPrefix = "gcm.notification.";
        readonly Bundle m_bundle;
        public RemoteMessage(Bundle bundle) { m_bundle = bundle ?? new Bundle(); }

        public string MessageId => m_bundle.GetString("google.message_id");
        // The data payload (never null; empty when the push has none).
        public IDictionary<string, string> Data => m_bundle.KeySet().Where(k => !k.StartsWith("google.") && !k.StartsWith("gcm.")).ToDictionary(k => k, k => m_bundle.GetString(k));

        // The notification part, or null when the push has none.
        public Notification GetNotification() => m_bundle.KeySet().Any(k => k.StartsWith(NotificationPrefix)) ? new Notification(m_bundle) : null;

        public partial class Notification : Java.Lang.Object
        {
            readonly Bundle m_b;
            internal Notification(Bundle b) { m_b = b; }
            public string Title => m_b.GetString(NotificationPrefix + "title");
            public string Body => m_b.GetString(NotificationPrefix + "body");
            public string Tag => m_b.GetString(NotificationPrefix + "tag");
        }
    }

    public partial class FirebaseMessagingService : Service
    {
        internal const string ActionMessagingEvent = "com.google.firebase.MESSAGING_EVENT", ActionNewToken = "com.google.firebase.messaging.NEW_TOKEN";

        public virtual void OnMessageReceived(RemoteMessage message) { }
        public virtual void OnNewToken(string token) { }
        public override IBinder OnBind(Intent intent) => null;

        // The work runs off the main thread, as with the SDK's executor.
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                string id = intent.GetStringExtra("google.message_id");
                try
                {
                    if (intent.Action == ActionNewToken) OnNewToken(intent.GetStringExtra("token"));
                    else OnMessageReceived(new RemoteMessage(intent.Extras));
                    FirebaseMessaging.Done(id, null);
                }
                catch (Exception e) { FirebaseMessaging.Done(id, e); }
            });
            return StartCommandResult.NotSticky;
        }
    }

    public static partial class FirebaseMessaging
    {
        static readonly ConcurrentDictionary<string, System.Threading.Tasks.TaskCompletionSource<bool>> s_open = new ConcurrentDictionary<string, System.Threading.Tasks.TaskCompletionSource<bool>>();

        // A push from the server: data payload and/or notification. The task ends when the app's service has handled it.
        public static System.Threading.Tasks.Task Push(IDictionary<string, string> data, string title = null, string body = null, string tag = null)
        {
            var b = new Bundle();
            foreach (var kv in data ?? new Dictionary<string, string>()) b.PutString(kv.Key, kv.Value);
            if (title != null) b.PutString("gcm.notification.title", title);
            if (body != null) b.PutString("gcm.notification.body", body);
            if (tag != null) b.PutString("gcm.notification.tag", tag);
            return Send(FirebaseMessagingService.ActionMessagingEvent, b);
        }

        internal static System.Threading.Tasks.Task Send(string action, Bundle extras)
        {
            Type service = ServiceType();
            Context app = Android.App.Application.Context;
            if (service == null || app == null) return System.Threading.Tasks.Task.FromException(new InvalidOperationException("no app service declares " + FirebaseMessagingService.ActionMessagingEvent));
            string id = Guid.NewGuid().ToString("N");
            extras.PutString("google.message_id", id);
            var done = s_open[id] = new System.Threading.Tasks.TaskCompletionSource<bool>();
            app.StartService(new Intent(app, service).SetAction(action).PutExtras(extras));
            return done.Task;
        }

        internal static void Done(string id, Exception e)
        {
            if (id == null || !s_open.TryRemove(id, out var t)) return;
            if (e == null) t.SetResult(true); else t.SetException(e);
        }

        // The app's service for the messaging event: a FirebaseMessagingService that declares the intent filter.
        static Type ServiceType() => AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
            .FirstOrDefault(t => typeof(FirebaseMessagingService).IsAssignableFrom(t) && !t.IsAbstract
                && t.GetCustomAttributes(typeof(IntentFilterAttribute), false).Cast<IntentFilterAttribute>().Any(f => f.Actions.Contains(FirebaseMessagingService.ActionMessagingEvent)));

        static IEnumerable<Type> Types(System.Reflection.Assembly a)
        {
            try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }
    }
}
