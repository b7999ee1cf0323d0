/*
 * Posts an ongoing, non-clearable status-bar notification whose icon is found by drawable name,
 * and keeps it for later updates. Each instance has its own notification id, so SetIconAndText
 * replaces that same notification and RemoveIcon cancels it.
 */
using System;
using Android.App;
using Android.Content;
using Java.Lang;

namespace GUILayer
{
    public class PIStatusBarIcon
    {
        /// <summary>
        /// The static initializer runs before any instance initializer, so the first instance gets
        /// id 1, the second 2, and so on. Because the counter is shared, instances in one process
        /// never reuse an id.
        /// </summary>
        private int m_i4Id = m_staticIdCounter++;
        private static int m_staticIdCounter = 1;
        private Notification m_Notificator = null;
        private NotificationManager m_Service = null;
        private PIForm m_parent = null;

        public PIStatusBarIcon(PIForm parent, string sIcon)
        {

            m_parent = parent;
            int nIconId = PIResources.GetDrawableResource(sIcon);

            // The service is fetched once and kept, so later updates and RemoveIcon do not depend
            // on this form.
            m_Service = (NotificationManager)parent.m_form.GetSystemService("notification");
            m_Notificator = new Notification(nIconId, null, JavaSystem.CurrentTimeMillis());

            PendingIntent intent = PendingIntent.GetBroadcast(parent.m_form, 0, new Intent(), 0);
            // NoClear together with OngoingEvent keeps the user from dismissing the notification.
            m_Notificator.Flags = NotificationFlags.NoClear | NotificationFlags.OngoingEvent;
            m_Notificator.SetLatestEventInfo(parent.m_form, null, null, intent);

            // Posting under the same id later replaces this notification instead of adding a
            // second one.
            m_Service.Notify(m_i4Id, m_Notificator);
        }

        public void SetIconAndText(string sIcon, string sTitle, string sText)
        {
            // The form that made the icon may be closed by now (the splash); then the last created activity posts it.
            ELActivity form = m_parent.m_form ?? ELActivity.pLastCreatedForm;
            // Runs on that activity's UI thread. It updates the shared Notification object and
            // posts it again under the same id, which replaces the shown entry.
            form.RunOnUiThread(() =>
            {
                PendingIntent intent = PendingIntent.GetBroadcast(form, 0, new Intent(), 0);
                int nIconId = PIResources.GetDrawableResource(sIcon);
                m_Notificator.Icon = nIconId;
                m_Notificator.SetLatestEventInfo(form, sTitle, sText, intent);

                m_Service.Notify(m_i4Id, m_Notificator);
            });
        }
        /// <summary>
        /// Cancels by id only. The Notification object is kept, so a later SetIconAndText posts it
        /// again.
        /// </summary>
        public void RemoveIcon()
        {
            m_Service.Cancel(m_i4Id);
        }
    }
}
