using Android.OS;

namespace GeoLocationService
{
    /// <summary>
    /// Local binder of LocationUpdatesService: the bound form gets the service instance from it.
    /// </summary>
    public class LocationUpdatesServiceBinder : Binder
    {
        readonly LocationUpdatesService m_Service;

        public LocationUpdatesServiceBinder(LocationUpdatesService service)
        {
            m_Service = service;
        }

        public LocationUpdatesService GetLocationUpdatesService()
        {
            return m_Service;
        }
    }
}
