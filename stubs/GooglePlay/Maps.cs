// Stand-in for the Google Maps Android API (Android.Gms.Maps, Android.Gms.Maps.Model): a map view that keeps its
// camera and markers in memory; there are no tiles to draw.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps.Model
{
    public sealed partial class LatLng : Java.Lang.Object
    {
        /// <summary>
        /// The library's LatLng clamps latitude to [-90, 90] and wraps longitude into [-180, 180).
        /// This stub keeps both values as given, so LatLng(100, 190) stays (100, 190) rather than
        /// becoming (90, -170).
        /// </summary>
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
        public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "lat/lng: ({0},{1})", Latitude, Longitude);
    }

    public sealed partial class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, float zoom, float tilt, float bearing) { Target = target; Zoom = zoom; Tilt = tilt; Bearing = bearing; }
        public LatLng Target { get; }
        public float Zoom { get; }
        public float Tilt { get; }
        public float Bearing { get; }
    }

    public sealed partial class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }
        public string Title { get; private set; }
        public MarkerOptions SetPosition(LatLng position) { Position = position; return this; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
    }

    public sealed partial class Marker : Java.Lang.Object
    {
        internal Marker(MarkerOptions o) { Position = o.Position; Title = o.Title; }
        public LatLng Position { get; }
        public string Title { get; }
    }

    public sealed partial class PolylineOptions : Java.Lang.Object
    {
        int m_color; float m_width; bool m_geodesic;
        public PolylineOptions InvokeColor(int color) { m_color = color; return this; }
        public PolylineOptions InvokeWidth(float width) { m_width = width; return this; }
        public PolylineOptions Geodesic(bool geodesic) { m_geodesic = geodesic; return this; }
    }
}

namespace Android.Gms.Maps
{
    public sealed partial class GoogleMapOptions : Java.Lang.Object
    {
        internal int m_mapType = GoogleMap.MapTypeNormal;
        internal CameraPosition m_camera;
        bool m_compass = true, m_rotate = true, m_tilt = true;
        public GoogleMapOptions InvokeMapType(int mapType) { m_mapType = mapType; return this; }
        public GoogleMapOptions InvokeCompassEnabled(bool enabled) { m_compass = enabled; return this; }
        public GoogleMapOptions InvokeRotateGesturesEnabled(bool enabled) { m_rotate = enabled; return this; }
        public GoogleMapOptions InvokeTiltGesturesEnabled(bool enabled) { m_tilt = enabled; return this; }
        public GoogleMapOptions InvokeCamera(CameraPosition camera) { m_camera = camera; return this; }
    }

    public partial interface IOnMapReadyCallback : IJavaObject { void OnMapReady(GoogleMap googleMap); }

    public sealed partial class CameraUpdate : Java.Lang.Object
    {
        internal readonly LatLng m_target;
        internal CameraUpdate(LatLng target) { m_target = target; }
    }

    public static partial class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLng(LatLng latLng) => new CameraUpdate(latLng);
    }

    public sealed partial class GoogleMap : Java.Lang.Object
    {
        public const int MapTypeNone = 0, MapTypeNormal = 1;
        readonly List<Marker> m_markers = new List<Marker>();
        internal GoogleMap(GoogleMapOptions o) { MapType = o.m_mapType; CameraPosition = o.m_camera ?? new CameraPosition(new LatLng(0, 0), 0, 0, 0); }
        public int MapType { get; set; }
        public CameraPosition CameraPosition { get; private set; }
        public IList<Marker> Markers => m_markers.AsReadOnly();
        public void Clear() => m_markers.Clear();
        public Marker AddMarker(MarkerOptions options) { var m = new Marker(options); m_markers.Add(m); return m; }
        public void MoveCamera(CameraUpdate update)
        {
            var c = CameraPosition;
            CameraPosition = new CameraPosition(update.m_target, c.Zoom, c.Tilt, c.Bearing);
        }
    }

    // The map widget: hands its map to the callbacks once it has been created (OnCreate) and a map was asked for.
    public partial class MapView : Android.Widget.FrameLayout
    {
        readonly GoogleMap m_map;
        readonly List<IOnMapReadyCallback> m_waiting = new List<IOnMapReadyCallback>();
        bool m_created;

        public MapView(Context context, GoogleMapOptions options) : base(context) { m_map = new GoogleMap(options ?? new GoogleMapOptions()); }

        public void OnCreate(Bundle savedInstanceState) { m_created = true; Deliver(); }
        public void GetMapAsync(IOnMapReadyCallback callback) { m_waiting.Add(callback); if (m_created) Deliver(); }

        void Deliver()
        {
            var ready = m_waiting.ToArray();
            m_waiting.Clear();
            foreach (var cb in ready) StandIn.Post(() => cb.OnMapReady(m_map));
        }

        public override string ToString()
        {
            var c = m_map.CameraPosition;
            return "map at " + c.Target + ", zoom " + c.Zoom + ", markers: " + string.Join("; ", m_map.Markers.Select(m => m.Title + " " + m.Position));
        }
    }
}
