/*
 * Runs a background worker that, on each pass, reads the location published by
 * CELGeoTrackingWorkerProcess and hands it to the pOnGeoUpdate subscribers as the sender. Adding a
 * handler also calls StartThread. m_LastLocation keeps the object last delivered, so the same
 * object is not raised twice.
 */
using System;
using Android.Locations;

namespace CoreForms
{
    /// <summary>
    /// GeoTrackingCompassWorkerProcess feeds the navigation compass: whenever the current location
    /// changes it raises pOnGeoUpdate with the location as sender. It runs while someone listens.
    /// </summary>
    public class GeoTrackingCompassWorkerProcess : CBackgroundWorkerThread
    {
        Action<object, GeoDataEventArgs> m_OnGeoUpdate;
        Location m_LastLocation;

        public class GeoDataEventArgs : EventArgs
        {
        }

        public event Action<object, GeoDataEventArgs> pOnGeoUpdate
        {
            add
            {
                m_OnGeoUpdate += value;
                StartThread();
            }
            remove
            {
                m_OnGeoUpdate -= value;
            }
        }

        public GeoTrackingCompassWorkerProcess()
        {
            pi4Sleep = 2000;
            pi4SleepByActivity = 2000;
        }

        protected override bool SingleWorkLoop()
        {
            Location location = CELGeoTrackingWorkerProcess.pCurrentLocation;
            // Copies the delegate first, so a handler removed on another thread between the null
            // check and the call cannot leave a null to invoke.
            Action<object, GeoDataEventArgs> onGeoUpdate = m_OnGeoUpdate;
            if (location == null || onGeoUpdate == null || location == m_LastLocation)
                return false;
            m_LastLocation = location;
            onGeoUpdate(location, new GeoDataEventArgs());
            return true;
        }
    }
}
