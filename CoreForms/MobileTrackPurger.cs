using System;
using System.IO;
using System.Linq;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;

namespace CoreForms
{
    /// <summary>
    /// MobileTrackPurger deletes the tracking data that has been sent: GPS points, to-dos,
    /// device-state records older than the keep time, and the uploaded deletable images with
    /// their files.
    /// </summary>
    public class MobileTrackPurger : CBackgroundWorkerThread
    {
        /// <summary>
        /// Sent data is kept 72 hours unless the driver's settings give another purge time.
        /// </summary>
        public const int KEEP_HOURS = 72;

        public MobileTrackPurger()
        {
            pi4Sleep = 3600000;
            pi4SleepByActivity = 3600000;
        }

        protected override bool SingleWorkLoop()
        {
            if (Application.pbMobileTrackPurgerIsRunning || Application.pbIsDatabaseActualInserting)
                return false;
            Application.pbMobileTrackPurgerIsRunning = true;
            try
            {
                CMTSettings settings = CDriver.GetCurrentDriver()?.pxlCMTSettings.FirstOrDefault();
                return Purge(DateTime.Now.AddHours(-(settings != null && settings.pi4DeleteTransportOrderHours > 0 ? settings.pi4DeleteTransportOrderHours : KEEP_HOURS))) > 0;
            }
            finally
            {
                Application.pbMobileTrackPurgerIsRunning = false;
            }
        }

        /// <summary>
        /// Deletes what was sent (status 6) before dtLimit; returns the number of rows deleted.
        /// </summary>
        public static int Purge(DateTime dtLimit)
        {
            int i4Deleted = 0;
            using (CSQL.LockDb())
            {
                foreach (CGPSToDo gps in CSQL.pDBLocked.Table<CGPSToDo>().Where(g => g.pi4Status == 6 && g.dtCreationDate < dtLimit).ToList())
                    i4Deleted += CSQL.pDBLocked.Delete(gps);
                foreach (CToDo todo in CSQL.pDBLocked.Table<CToDo>().Where(t => t.pi4Status == CToDo.EToDoStatus.Done && t.pdtCreationDate < dtLimit).ToList())
                    i4Deleted += CSQL.pDBLocked.Delete(todo);
                foreach (CDeviceStateInfo info in CSQL.pDBLocked.Table<CDeviceStateInfo>().Where(d => d.pxtMeasureTime < dtLimit).ToList())
                    i4Deleted += CSQL.pDBLocked.Delete(info);
                // Image to-dos carry no date; an uploaded deletable image goes with its file.
                foreach (CToDoImage image in CSQL.pDBLocked.Table<CToDoImage>().Where(i => i.pi4Status == 6 && i.pbIsDeletable).ToList())
                {
                    if (!string.IsNullOrEmpty(image.psImagePath) && File.Exists(image.psImagePath))
                        File.Delete(image.psImagePath);
                    i4Deleted += CSQL.pDBLocked.Delete(image);
                }
            }
            return i4Deleted;
        }
    }
}
