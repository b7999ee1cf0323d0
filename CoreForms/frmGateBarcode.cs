/*
 * Screen whose OK button posts an ongoing, high-priority notification with a fixed gate
 * instruction text. InitForm picks colours and hooks the button; on API level 26 and above the
 * click first registers a low-importance channel, which Android requires before posting there.
 */
using System;
using System.Collections.Generic;
using Android.Content.Res;
using Android.OS;
using Android.Widget;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using Android.App;
using Android.Runtime;
using Android.Graphics;
using Android.Views;
using System.Threading;
using Android.Content;
using ZXing.Mobile;
using AndroidX.Core.App;

namespace CoreForms
{
    public class frmGateBarcode : PIForm
    {
        string pItemColor;
        string pTextColor;
        string pButtonColor;
        /// <summary>
        /// The same id is used to create the channel and to build the notification, so both must
        /// stay equal.
        /// </summary>
        string ChannelId = "channel_02";

        ImageButton btnOk;
        ImageButton btnCancel;
        NotificationManager NotificationManager;

        public override void InitForm()
        {
            // For these two settings a null app colour set leaves all three colour fields unset.
            if (Application.peCustomerSetting == Application.ECustomerSetting.QUAVEVIO || Application.peCustomerSetting == Application.ECustomerSetting.TEST2)
            {
                DatabaseLib.CAppColor orderColor = DatabaseLib.CDriver.GetCurrentDriver().pOU.GetAppColor;
                if (orderColor != null)
                {
                    pItemColor = orderColor.psPopupBackgroundColor;
                    pTextColor = orderColor.psButtonTextColor;
                    pButtonColor = orderColor.psButtonColor;
                }
            }
            else
            {
                pItemColor = DatabaseLib.CDriver.GetCurrentDriver().pOU.psColor;
                pTextColor = DatabaseLib.CDriver.GetCurrentDriver().pOU.psTextColor;
                pButtonColor = DatabaseLib.CDriver.GetCurrentDriver().pOU.psColor;
            }
            // The button is looked up in the activity's view by resource name.
            btnOk = GetMForm().FindViewById<ImageButton>(GUILayer.PIResourceExternal.GetId("btnOk"));
            btnOk.Click += BtnOk_Click;
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            NotificationManager = (NotificationManager)GetMForm().GetSystemService(Context.NotificationService);
            // Notification channels exist from API 26; creating a channel with an id that already
            // exists does not add a second one.
            if ((int)Build.VERSION.SdkInt >= 26)
            {
                string str = "Mobile Track";
                NotificationChannel nc = new NotificationChannel(ChannelId, str, NotificationImportance.Low);
                nc.SetShowBadge(false);
                NotificationManager.CreateNotificationChannel(nc);
            }

            // SetOngoing(true) keeps the notification from being swiped away by the user.
            NotificationCompat.Builder builder = new NotificationCompat.Builder(GetMForm(), ChannelId)
                .SetContentText("BITTE FAHREN SIE ZU TOR 7")
                .SetContentTitle("MOBILE TRACK")
                .SetBadgeIconType(NotificationCompat.BadgeIconNone)
                .SetOngoing(true)
                .SetPriority(NotificationCompat.PriorityHigh)
                .SetCategory(NotificationPriorityCategory.Messages.ToString())
                .SetSmallIcon(GUILayer.PIResources.GetExtDrawableResource("iconmt1"))
                .SetTicker("BITTE FAHREN SIE ZU TOR 7");

            if ((int)Build.VERSION.SdkInt >= 26)
            {
                builder.SetChannelId(ChannelId);
            }
            // A fixed id makes repeated taps replace the same notification instead of stacking new
            // ones.
            NotificationManager.Notify(1233445, builder.Build());
        }

        public override int FormTag
        {
            get
            {
                // Fixed tag value returned to the base form.
                return 123444454;
            }
        }

        public override System.Collections.Generic.List<Thread> AllApplicationThreads()
        {
            return Application.allThreads;
        }

        public override System.Collections.Generic.List<ThreadInterface.IWorkerThread> AllApplicationWorkerThreads()
        {
            return Application.allWorkerThreads;
        }

        /// <summary>
        /// Does nothing on this screen.
        /// </summary>
        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
        {


        }
    }
}
