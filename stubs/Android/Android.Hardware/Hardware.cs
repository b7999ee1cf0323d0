// Stand-in for Android.Hardware: one back camera whose preview frames and pictures come from the device host
// (StandIn.FeedPreviewFrame, StandIn.PhotoFile), the orientation sensor (StandIn.FeedOrientation) and the
// geomagnetic declination (from the dipole model of the earth's field).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Runtime;

namespace Android.Hardware
{
    /// <summary>
    /// Open cameras and sensor listeners live in static lists, and every callback reaches the app
    /// through StandIn.Post, so it arrives on the UI thread's next turn.
    /// </summary>
    public enum CameraFacing { Back = 0, Front = 1 }

    public partial class Camera : Java.Lang.Object
    {
        static readonly List<Camera> s_open = new List<Camera>();
        Parameters m_params = new Parameters();
        IPreviewCallback m_preview;
        bool m_previewing;

        public static int NumberOfCameras => 1;
        public static Camera Open() => Open(0);
        /// <summary>
        /// The id is ignored. While one Camera is unreleased, every further Open throws, as Android
        /// does for a camera already in use.
        /// </summary>
        public static Camera Open(int cameraId)
        {
            lock (s_open)
            {
                if (s_open.Count > 0) throw new Java.Lang.RuntimeException("Fail to connect to camera service");
                var c = new Camera(); s_open.Add(c); return c;
            }
        }
        /// <summary>
        /// The id is ignored and only Facing is set, unlike Android, which also fills in the sensor
        /// orientation.
        /// </summary>
        public static void GetCameraInfo(int cameraId, CameraInfo info) => info.Facing = CameraFacing.Back;
        public Parameters GetParameters() => m_params.Copy();
        public void SetParameters(Parameters p) => m_params = p.Copy();
        public void SetPreviewCallback(IPreviewCallback cb) => m_preview = cb;
        /// <summary>
        /// This method and SetDisplayOrientation have empty bodies, so no preview is shown or
        /// rotated, unlike Android.
        /// </summary>
        public void SetPreviewDisplay(Android.Views.ISurfaceHolder holder) { }
        public void SetDisplayOrientation(int degrees) { }
        public void StartPreview() => m_previewing = true;
        public void StopPreview() => m_previewing = false;
        public void Release() { m_previewing = false; m_preview = null; lock (s_open) s_open.Remove(this); }
        // The picture is the photo file the host has set (StandIn.PhotoFile), as JPEG bytes.
        public void TakePicture(IShutterCallback shutter, IPictureCallback raw, IPictureCallback jpeg)
        {
            // Unlike Android, there is no check that the preview is running, and the raw callback
            // is never called. Without a photo file, the request is kept in StandIn.PendingPicture
            // and the call returns with no callback.
            string f = StandIn.PhotoFile;
            if (f == null || !File.Exists(f)) { StandIn.Record("camera", "picture requested: feed a photo file"); StandIn.PendingPicture = () => TakePicture(shutter, raw, jpeg); return; }
            byte[] data = File.ReadAllBytes(f);
            m_previewing = false;
            StandIn.Record("camera", "picture taken from " + f);
            StandIn.Post(() => { shutter?.OnShutter(); jpeg?.OnPictureTaken(data, this); });
        }
        internal static bool DeliverFrame(Func<int, int, byte[]> render)
        {
            List<Camera> cams;
            lock (s_open) cams = s_open.Where(c => c.m_previewing && c.m_preview != null).ToList();
            foreach (var c in cams) { var cb = c.m_preview; var size = c.m_params.PreviewSize; byte[] frame = render(size.Width, size.Height); StandIn.Post(() => cb.OnPreviewFrame(frame, c)); }
            return cams.Count > 0;
        }

        public partial interface IPreviewCallback : IJavaObject { void OnPreviewFrame(byte[] data, Camera camera); }
        public partial interface IPictureCallback : IJavaObject { void OnPictureTaken(byte[] data, Camera camera); }
        public partial interface IShutterCallback : IJavaObject { void OnShutter(); }

        public partial class CameraInfo : Java.Lang.Object { public CameraFacing Facing { get; set; } }

        public partial class Size : Java.Lang.Object
        {
            public Size(Camera camera, int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public partial class Parameters : Java.Lang.Object
        {
            public const string FlashModeTorch = "torch", FlashModeOff = "off", FlashModeAuto = "auto", FocusModeContinuousPicture = "continuous-picture", FocusModeAuto = "auto";
            static readonly int[][] s_sizes = { new[] { 1280, 720 }, new[] { 800, 480 }, new[] { 640, 480 }, new[] { 320, 240 } };
            Dictionary<string, string> m_values = new Dictionary<string, string>
            {
                { "preview-size", "640x480" }, { "preview-size-values", string.Join(",", s_sizes.Select(s => s[0] + "x" + s[1])) },
                { "preview-format", "yuv420sp" }, { "flash-mode", FlashModeOff }, { "focus-mode", FocusModeAuto },
                { "focus-mode-values", FocusModeAuto + "," + FocusModeContinuousPicture }, { "zoom", "0" }, { "max-zoom", "10" }, { "zoom-supported", "true" },
            };
            internal Parameters Copy() => new Parameters { m_values = new Dictionary<string, string>(m_values) };
            public string Get(string key) { m_values.TryGetValue(key, out string v); return v; }
            public Size PreviewSize { get { var p = Get("preview-size").Split('x'); return new Size(null, int.Parse(p[0]), int.Parse(p[1])); } }
            public void SetPreviewSize(int width, int height) => m_values["preview-size"] = width + "x" + height;
            public IList<Size> SupportedPreviewSizes => s_sizes.Select(s => new Size(null, s[0], s[1])).ToList();
            public Android.Graphics.ImageFormatType PreviewFormat { get; set; } = Android.Graphics.ImageFormatType.Nv21;
            public string FlashMode { get => Get("flash-mode"); set => m_values["flash-mode"] = value; }
            public string FocusMode { get => Get("focus-mode"); set => m_values["focus-mode"] = value; }
            public IList<string> SupportedFocusModes => Get("focus-mode-values").Split(',').ToList();
            public int Zoom { get => int.Parse(Get("zoom")); set => m_values["zoom"] = value.ToString(); }
            public int MaxZoom => int.Parse(Get("max-zoom"));
            public bool IsZoomSupported => Get("zoom-supported") == "true";
        }
    }

    public enum SensorType { Accelerometer = 1, MagneticField = 2, Orientation = 3 }
    public enum SensorDelay { Fastest = 0, Game = 1, Ui = 2, Normal = 3 }
    public enum SensorStatus { Unreliable = 0, AccuracyLow = 1, AccuracyMedium = 2, AccuracyHigh = 3 }

    public partial class Sensor : Java.Lang.Object
    {
        internal Sensor(SensorType type) { Type = type; }
        public SensorType Type { get; }
    }

    public partial class SensorEvent : Java.Lang.Object
    {
        internal SensorEvent(Sensor s, float[] values) { Sensor = s; Values = values; }
        public Sensor Sensor { get; }
        public IList<float> Values { get; }
    }

    public partial interface ISensorEventListener : IJavaObject
    {
        void OnAccuracyChanged(Sensor sensor, SensorStatus accuracy);
        void OnSensorChanged(SensorEvent e);
    }

    public partial class SensorManager : Java.Lang.Object
    {
        static readonly List<Tuple<ISensorEventListener, Sensor>> s_listeners = new List<Tuple<ISensorEventListener, Sensor>>();
        /// <summary>
        /// This always returns a new Sensor and never null, unlike Android, which gives null for a
        /// sensor type the device lacks.
        /// </summary>
        public Sensor GetDefaultSensor(SensorType type) => new Sensor(type);
        // A listener registered again for the same sensor is kept once, and the call answers false.
        public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay rate)
        {
            lock (s_listeners)
            {
                if (s_listeners.Any(x => x.Item1 == listener && x.Item2.Type == sensor.Type)) return false;
                s_listeners.Add(Tuple.Create(listener, sensor));
            }
            return true;
        }
        public void UnregisterListener(ISensorEventListener listener) { lock (s_listeners) s_listeners.RemoveAll(x => x.Item1 == listener); }
        internal static void Deliver(SensorType type, float[] values)
        {
            List<Tuple<ISensorEventListener, Sensor>> ls;
            lock (s_listeners) ls = s_listeners.Where(x => x.Item2.Type == type).ToList();
            foreach (var x in ls) StandIn.Post(() => x.Item1.OnSensorChanged(new SensorEvent(x.Item2, values)));
        }
    }

    // Declination of a tilted dipole field: the angle between true north and the direction to the geomagnetic
    // north pole (80.65 N, 72.68 W), seen from the given place.
    public partial class GeomagneticField : Java.Lang.Object
    {
        /// <summary>
        /// altitudeMeters and timeMillis are ignored, unlike Android, which computes the field from
        /// the World Magnetic Model for that height and date.
        /// </summary>
        public GeomagneticField(float gdLatitudeDeg, float gdLongitudeDeg, float altitudeMeters, long timeMillis)
        {
            double r = Math.PI / 180, f1 = gdLatitudeDeg * r, f2 = 80.65 * r, dl = (-72.68 - gdLongitudeDeg) * r;
            Declination = (float)(Math.Atan2(Math.Sin(dl) * Math.Cos(f2), Math.Cos(f1) * Math.Sin(f2) - Math.Sin(f1) * Math.Cos(f2) * Math.Cos(dl)) / r);
        }
        public float Declination { get; }
    }
}
