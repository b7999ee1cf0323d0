/*
 * Registers a listener with the LocationManager and forwards each non-null fix to a stored action;
 * provider enable, disable and status events are ignored. Request builds the listener, picks the
 * provider, starts the updates and returns the listener to the caller.
 */
using System;
using Android.Locations;
using Android.OS;

namespace ELGeoLocationService
{
    /// <summary>
    /// Hands every location fix of the LocationManager to an action.
    /// </summary>
    public class ELLocationListener : Java.Lang.Object, ILocationListener
    {
        readonly Action<Location> m_LocationChanged;

        public ELLocationListener(Action<Location> locationChanged)
        {
            m_LocationChanged = locationChanged;
        }

        public void OnLocationChanged(Location location)
        {
            if (location != null)
                m_LocationChanged(location);
        }

        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, Availability status, Bundle extras)
        {
        }

        /// <summary>
        /// Registers the listener with the best enabled provider at the given interval in ms.
        /// </summary>
        public static ELLocationListener Request(Android.Content.Context context, int i4IntervalMs, Action<Location> locationChanged)
        {
            LocationManager locMgr = (LocationManager)context.GetSystemService(Android.Content.Context.LocationService);
            ELLocationListener listener = new ELLocationListener(locationChanged);
            // An empty Criteria with enabledOnly true picks among enabled providers; if none is
            // enabled the result is null and "gps" is used.
            string sProvider = locMgr.GetBestProvider(new Criteria(), true) ?? "gps";
            // A minimum distance of 0 leaves only the time interval to limit updates.
            locMgr.RequestLocationUpdates(sProvider, i4IntervalMs, 0, listener);
            return listener;
        }
    }
}
