// Stand-in for Android.Locations: the location manager hands the fixes that the device host feeds
// (StandIn.FeedLocation) to every registered listener on the UI thread.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;

namespace Android.Locations
{
    /// <summary>
    /// Fixes reach listeners through a static list and StandIn.Post, and distances and bearings are
    /// worked out on a sphere.
    /// </summary>
    public enum Accuracy { NoRequirement = 0, Fine = 1, Coarse = 2 }
    public enum Power { NoRequirement = 0, Low = 1, Medium = 2, High = 3 }
    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

    public partial interface ILocationListener : IJavaObject
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    public partial class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; }
        public string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public float Accuracy { get; set; }
        public long Time { get; set; }
        const double R = 6371008.8;
        static double Rad(double d) => d * Math.PI / 180;
        /// <summary>
        /// This uses the haversine formula on a sphere of radius R, unlike Android, which measures
        /// on the WGS84 ellipsoid; BearingTo is likewise spherical.
        /// </summary>
        public float DistanceTo(Location dest)
        {
            double dLat = Rad(dest.Latitude - Latitude), dLon = Rad(dest.Longitude - Longitude);
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(Rad(Latitude)) * Math.Cos(Rad(dest.Latitude)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return (float)(2 * R * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a)));
        }
        public float BearingTo(Location dest)
        {
            double f1 = Rad(Latitude), f2 = Rad(dest.Latitude), dl = Rad(dest.Longitude - Longitude);
            return (float)(Math.Atan2(Math.Sin(dl) * Math.Cos(f2), Math.Cos(f1) * Math.Sin(f2) - Math.Sin(f1) * Math.Cos(f2) * Math.Cos(dl)) * 180 / Math.PI);
        }
    }

    public partial class Criteria : Java.Lang.Object
    {
        public Accuracy Accuracy { get; set; }
        public Power PowerRequirement { get; set; }
    }

    public partial class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps", NetworkProvider = "network";
        static readonly List<ILocationListener> s_listeners = new List<ILocationListener>();
        public IList<string> GetProviders(Criteria criteria, bool enabledOnly) => new List<string> { GpsProvider, NetworkProvider };
        public string GetBestProvider(Criteria criteria, bool enabledOnly) => GpsProvider;
        /// <summary>
        /// Only a null or empty provider is rejected. The provider name, minTime and minDistance
        /// are otherwise ignored, so every fed fix reaches every registered listener.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            if (string.IsNullOrEmpty(provider)) throw new Java.Lang.IllegalArgumentException("invalid provider: " + provider);
            lock (s_listeners) if (!s_listeners.Contains(listener)) s_listeners.Add(listener);
        }
        internal static void Deliver(Location l)
        {
            List<ILocationListener> ls;
            lock (s_listeners) ls = new List<ILocationListener>(s_listeners);
            foreach (var x in ls) StandIn.Post(() => x.OnLocationChanged(l));
        }
    }

    public partial class Address : Java.Lang.Object
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    // No geocoding service is reachable from the device: lookups find nothing.
    public sealed partial class Geocoder : Java.Lang.Object
    {
        public Geocoder(Android.Content.Context context, Java.Util.Locale locale) { }
        public IList<Address> GetFromLocationName(string locationName, int maxResults) => new List<Address>();
    }
}
