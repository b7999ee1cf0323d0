using System;
using System.Linq;
using Android.Locations;
using DatabaseLib;
using ELGeoLocationService;
using Fennenix.Mobil.BaseLib;
using GUILayer;

namespace CoreForms
{
    /// <summary>
    /// CELGeoTrackingWorkerProcess follows the location fixes of the device and keeps the last one
    /// in pCurrentLocation (the location service updates it too). While GPS tracking is switched on
    /// in the driver's settings, each loop queues the position as a CGPSToDo row.
    /// </summary>
    public class CELGeoTrackingWorkerProcess : CBackgroundWorkerThread
    {
        ELLocationListener m_Listener;

        public static Location pCurrentLocation { get; set; }

        public CELGeoTrackingWorkerProcess()
        {
            pi4Sleep = 60000;
            pi4SleepByActivity = 60000;
        }

        protected override bool SingleWorkLoop()
        {
            if (m_Listener == null)
                m_Listener = ELLocationListener.Request(PIApp.AndroidApplication.GetAppBaseContext(), pi4Sleep, l => pCurrentLocation = l);
            Location location = pCurrentLocation;
            CDriver driver = CDriver.GetCurrentDriver();
            if (location == null || driver == null || !driver.pxlCMTSettings.Any(s => s.pbGPSTracking))
                return false;
            using (CSQL.LockDb())
                CSQL.pDBLocked.Insert(new CGPSToDo
                {
                    dtCreationDate = DateTime.Now,
                    pi4GeoAccuracy = (int)location.Accuracy,
                    pi4Status = 1,
                    pdLatitude = location.Latitude,
                    pdLongitude = location.Longitude
                });
            return true;
        }
    }
}
