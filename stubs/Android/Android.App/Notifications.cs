// Stand-in for Android.App notifications, pending intents, alarms and the activity manager: notifications are
// recorded and kept by id (StandIn.Notifications) so that the host can list and tap them; alarms run on timers.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
    [Flags] public enum NotificationFlags { ShowLights = 1, OngoingEvent = 2, Insistent = 4, OnlyAlertOnce = 8, AutoCancel = 16, NoClear = 32 }
    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4 }
    public enum NotificationPriorityCategory { Alarms = 32, Calls = 8, Events = 2, Messages = 4, Reminders = 1 }

    public partial class Notification : Java.Lang.Object
    {
        public Notification() { }
        public Notification(int icon, string tickerText) { Icon = icon; TickerText = tickerText; }
        public Notification(int icon, string tickerText, long when) : this(icon, tickerText) { When = when; }
        public int Icon { get; set; }
        public string TickerText { get; set; }
        public long When { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public string ChannelId { get; set; }
        public NotificationFlags Flags { get; set; }
        public int LedOnMS { get; set; }
        public int LedOffMS { get; set; }
        public Android.Net.Uri Sound { get; set; }
        public PendingIntent ContentIntent { get; set; }
        public void SetLatestEventInfo(Context context, string contentTitle, string contentText, PendingIntent contentIntent)
        {
            Title = contentTitle; Text = contentText; ContentIntent = contentIntent;
        }
        public override string ToString()
        {
            string s = string.Join(" - ", new[] { Title, Text ?? TickerText }.Where(x => !string.IsNullOrEmpty(x)));
            return s != "" ? s : "icon " + (StandIn.ResourceName(Icon)?.Item2 ?? Icon.ToString());
        }
    }

    public partial class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public bool ShowBadge { get; private set; } = true;
        public void SetShowBadge(bool showBadge) => ShowBadge = showBadge;
    }

    public partial class NotificationManager : Java.Lang.Object
    {
        internal static readonly Dictionary<string, NotificationChannel> s_channels = new Dictionary<string, NotificationChannel>();
        public static NotificationManager FromContext(Context context) => (NotificationManager)context.GetSystemService(Context.NotificationService);
        /// <summary>
        /// An id already registered keeps its first channel object, whereas Android updates the
        /// existing channel's name from the new one.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel) { lock (s_channels) if (!s_channels.ContainsKey(channel.Id)) s_channels[channel.Id] = channel; }
        public void Notify(int id, Notification notification)
        {
            lock (StandIn.Notifications) StandIn.Notifications[id] = notification;
            StandIn.Record("notification", "#" + id + " " + notification);
        }
        public void Cancel(int id) { lock (StandIn.Notifications) StandIn.Notifications.Remove(id); }
        public void CancelAll() { lock (StandIn.Notifications) StandIn.Notifications.Clear(); }
    }

    [Flags] public enum PendingIntentFlags { OneShot = 0x40000000, NoCreate = 0x20000000, CancelCurrent = 0x10000000, UpdateCurrent = 0x8000000, Immutable = 0x4000000 }

    public sealed partial class PendingIntent : Java.Lang.Object
    {
        readonly Context m_context; readonly Intent m_intent; readonly bool m_activity;
        PendingIntent(Context c, Intent i, bool activity) { m_context = c; m_intent = i; m_activity = activity; }
        /// <summary>
        /// The request code and flags are ignored, so each call makes a new pending intent, whereas
        /// Android matches an existing one by intent and request code and applies flags such as
        /// NoCreate or UpdateCurrent.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, intent, true);
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, intent, false);
        public IntentSender IntentSender => new IntentSender { m_intent = m_intent };
        // What tapping the notification (or the alarm firing) does.
        public void Send()
        {
            if (m_activity) Activity.Launch(null, m_intent, -1);
            else StandIn.SendBroadcast(m_intent);
        }
    }

    public enum AlarmType { RtcWakeup = 0, Rtc = 1, ElapsedRealtimeWakeup = 2, ElapsedRealtime = 3 }

    public partial class AlarmManager : Java.Lang.Object
    {
        static readonly List<System.Threading.Timer> s_timers = new List<System.Threading.Timer>();
        public void SetRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation)
        {
            long now = type == AlarmType.Rtc || type == AlarmType.RtcWakeup ? Java.Lang.JavaSystem.CurrentTimeMillis() : Android.OS.SystemClock.ElapsedRealtime();
            // Every call adds another timer, whereas Android replaces an alarm already set for the
            // same pending intent; the timers also fire on time, where Android may deliver
            // repeating alarms late.
            var t = new System.Threading.Timer(_ => operation.Send(), null, Math.Max(0, triggerAtMillis - now), intervalMillis);
            lock (s_timers) s_timers.Add(t);
        }
    }

    public partial class ActivityManager : Java.Lang.Object
    {
        public IList<RunningTaskInfo> GetRunningTasks(int maxNum)
        {
            var top = StandIn.CurrentActivity;
            return top == null ? new List<RunningTaskInfo>() : new List<RunningTaskInfo> { new RunningTaskInfo { TopActivity = new ComponentName(top.PackageName, top.GetType().FullName) } };
        }
        public partial class RunningTaskInfo : Java.Lang.Object { public ComponentName TopActivity { get; internal set; } }
    }
}
