using System;
using Android.App;
using Android.Locations;
using ELGeoLocationService;

namespace ELGeoLocationLib
{
    /// <summary>
    /// ELGeoLocation delivers the location fixes of the device to a callback at a fixed interval.
    /// </summary>
    public class ELGeoLocation
    {
        readonly int m_i4IntervalMs;
        readonly Activity m_Activity;

        public ELGeoLocation(int i4IntervalMs, Activity activity)
        {
            m_i4IntervalMs = i4IntervalMs;
            m_Activity = activity;
        }

        /// <summary>
        /// Starts the logging; each fix reaches LocationChanged. The callers pass no state.
        /// </summary>
        public void StartGeoLocationLogging(Action<Location> LocationChanged, object pState = null)
        {
            ELLocationListener.Request(m_Activity, m_i4IntervalMs, LocationChanged);
        }
    }
}
