using System;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using CoreForms;
using DatabaseLib;
using ELGeoLocationService;
using Fennenix.Mobil.BaseLib;

namespace GeoLocationService
{
    /// <summary>
    /// Bound service that records the positions of the device: the fixes go to the form's
    /// callback, and while a tour runs the tour timer stores the position as a CGPSToDo row every
    /// tour interval.
    /// </summary>
    [Service]
    public class LocationUpdatesService : Service
    {
        const int DEFAULT_INTERVAL = 900000;
        static Timer m_TourTimer;
        static readonly object m_TimerLock = new object();
        ELLocationListener m_Listener;

        public override IBinder OnBind(Intent intent)
        {
            return new LocationUpdatesServiceBinder(this);
        }

        /// <summary>
        /// Requests location updates at the GPS interval of the driver's settings (seconds,
        /// default 60); every fix becomes the current location and is handed to LocationChanged.
        /// </summary>
        public void RequestLocationUpdates(Activity activity, Action<Location> LocationChanged)
        {
            CMTGeneralSettings settings = CDriver.GetCurrentDriver()?.pGeneralSettings;
            int i4Interval = settings != null && settings.pi4GPSLogInterval > 0 ? settings.pi4GPSLogInterval * 1000 : 60000;
            m_Listener = ELLocationListener.Request(activity, i4Interval, location =>
            {
                CELGeoTrackingWorkerProcess.pCurrentLocation = location;
                LocationChanged?.Invoke(location);
            });
        }

        /// <summary>
        /// Starts the tour timer at the interval of the running tour; with bTrackNow the current
        /// position is stored at once and the interval counts from now, otherwise a running timer
        /// goes on unchanged.
        /// </summary>
        public static void StartTourTimer(bool bTrackNow)
        {
            lock (m_TimerLock)
            {
                if (m_TourTimer != null && !bTrackNow)
                    return;
                m_TourTimer?.Dispose();
                int i4Interval = GetTourInterval();
                m_TourTimer = new Timer(_ => StoreTourPosition(), null, bTrackNow ? 0 : i4Interval, i4Interval);
            }
        }

        public static bool StatusTourTimer()
        {
            lock (m_TimerLock)
                return m_TourTimer != null;
        }

        public static void StopTourTimer()
        {
            lock (m_TimerLock)
            {
                m_TourTimer?.Dispose();
                m_TourTimer = null;
            }
        }

        static int GetTourInterval()
        {
            CDriver driver = CDriver.GetCurrentDriver();
            if (driver == null)
                return DEFAULT_INTERVAL;
            CTransportOrder tOrder;
            using (CSQL.LockDb())
                tOrder = CSQL.pDBLocked.Table<CTransportOrder>().Where(t => t.pi4DriverOId == driver.pi4OId && t.pi4GeoUpdateInterval > 0).OrderByDescending(t => t.pi4OId).FirstOrDefault();
            return tOrder != null ? tOrder.pi4GeoUpdateInterval : DEFAULT_INTERVAL;
        }

        /// <summary>
        /// Queues the current position for the geo tracking worker (status 1 = to send).
        /// </summary>
        static void StoreTourPosition()
        {
            Location location = CELGeoTrackingWorkerProcess.pCurrentLocation;
            if (location == null)
                return;
            CGPSToDo todo = new CGPSToDo
            {
                dtCreationDate = DateTime.Now,
                pi4GeoAccuracy = (int)location.Accuracy,
                pi4Status = 1,
                pdLatitude = location.Latitude,
                pdLongitude = location.Longitude
            };
            using (CSQL.LockDb())
                CSQL.pDBLocked.Insert(todo);
        }
    }
}
