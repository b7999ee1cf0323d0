// Stand-in for AndroidX.Core: permission checks and requests (a request waits in StandIn.PendingPermission until
// the device host answers it) and the notification builder.
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;

namespace AndroidX.Core.Content
{
    public partial class ContextCompat : Java.Lang.Object
    {
        /// <summary>
        /// Permission checks go to the context. A permission request is stored as the pending one
        /// and recorded. The notification builder fills one Notification, which Build copies.
        /// </summary>
        public static Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);
    }
}

namespace AndroidX.Core.App
{
    public partial class ActivityCompat : AndroidX.Core.Content.ContextCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            StandIn.PendingPermission = new PermissionRequest { Activity = activity, Permissions = permissions, RequestCode = requestCode };
            StandIn.Record("permission", "request " + requestCode + ": " + string.Join(", ", permissions));
        }
    }

    public partial class NotificationCompat : Java.Lang.Object
    {
        public const int BadgeIconNone = 0, PriorityHigh = 1;

        public partial class Builder : Java.Lang.Object
        {
            readonly Notification m_n = new Notification();
            public Builder(Context context) { }
            public Builder(Context context, string channelId) { m_n.ChannelId = channelId; }
            public Builder SetContentTitle(string title) { m_n.Title = title; return this; }
            public Builder SetContentText(string text) { m_n.Text = text; return this; }
            public Builder SetTicker(string text) { m_n.TickerText = text; return this; }
            public Builder SetSmallIcon(int icon) { m_n.Icon = icon; return this; }
            public Builder SetSound(Android.Net.Uri sound) { m_n.Sound = sound; return this; }
            public Builder SetOngoing(bool ongoing) { m_n.Flags = ongoing ? m_n.Flags | NotificationFlags.OngoingEvent : m_n.Flags & ~NotificationFlags.OngoingEvent; return this; }
            public Builder SetAutoCancel(bool autoCancel) { m_n.Flags = autoCancel ? m_n.Flags | NotificationFlags.AutoCancel : m_n.Flags & ~NotificationFlags.AutoCancel; return this; }
            public Builder SetChannelId(string channelId) { m_n.ChannelId = channelId; return this; }
            public Builder SetContentIntent(PendingIntent intent) { m_n.ContentIntent = intent; return this; }
            /// <summary>
            /// Priority, badge icon type and category are dropped here, while the real builder
            /// keeps them on the notification.
            /// </summary>
            public Builder SetPriority(int priority) => this;
            public Builder SetBadgeIconType(int icon) => this;
            public Builder SetCategory(string category) => this;
            public Notification Build() => new Notification { Title = m_n.Title, Text = m_n.Text, TickerText = m_n.TickerText, Icon = m_n.Icon, Sound = m_n.Sound, Flags = m_n.Flags, ChannelId = m_n.ChannelId, ContentIntent = m_n.ContentIntent };
        }
    }
}
