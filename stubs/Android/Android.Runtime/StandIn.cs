// The hub of the Android stand-in, for the stand-in itself and for the device host: folders, resource ids,
// the UI thread, the activity back stack, recorded device output and the device inputs the host feeds.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;

namespace Android.Runtime
{
    public static partial class StandIn
    {
        #region Folders and resources
        static string s_appDir, s_dataDir;
        static Type s_appResource;
        static Dictionary<int, Tuple<string, string>> s_idToName;
        static Dictionary<string, int> s_nameToId;

        // The app's generated resource class (de.fennenix.MobileTrack.Resource).
        public static Type AppResourceType => s_appResource ?? (s_appResource = ResourceTypes().FirstOrDefault(t => t.FullName == "de.fennenix.MobileTrack.Resource"));
        public static IEnumerable<Type> ResourceTypes()
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types) if (t.Name == "Resource" && t.IsClass && t.GetNestedTypes().Length > 0) yield return t;
            }
        }
        // Folder that holds Resources/, Assets/ and AndroidManifest.xml (next to MobileTrack.dll).
        public static string AppDir
        {
            get
            {
                if (s_appDir != null) return s_appDir;
                var asm = AppResourceType?.Assembly ?? AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "MobileTrack");
                return s_appDir = Path.GetDirectoryName((asm ?? typeof(StandIn).Assembly).Location);
            }
            set { s_appDir = value; }
        }
        // The device's storage: shared preferences, files, databases, external storage.
        public static string DataDir
        {
            get { if (s_dataDir == null) DataDir = Environment.GetEnvironmentVariable("MT_DEVICE_DATA") ?? Path.Combine(Path.GetTempPath(), "mobiletrack-device"); return s_dataDir; }
            set
            {
                s_dataDir = value; Directory.CreateDirectory(value);
                // Granted permissions stay granted across starts, as on a device.
                if (File.Exists(PermissionsFile)) lock (GrantedPermissions) GrantedPermissions.UnionWith(File.ReadAllLines(PermissionsFile));
            }
        }
        static void BuildResourceMaps()
        {
            if (s_idToName != null) return;
            var i2n = new Dictionary<int, Tuple<string, string>>();
            var n2i = new Dictionary<string, int>();
            var app = AppResourceType;
            foreach (var t in app != null ? new[] { app }.Concat(ResourceTypes().Where(x => x != app)) : ResourceTypes())
                foreach (var nested in t.GetNestedTypes())
                {
                    string kind = nested.Name.ToLowerInvariant();
                    foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(x => x.FieldType == typeof(int)))
                    {
                        int id = (int)f.GetValue(null);
                        // Styleable indexes (0, 1, ...) are no resource ids.
                        if (kind != "styleable" && !i2n.ContainsKey(id)) i2n[id] = Tuple.Create(kind, f.Name);
                        if (!n2i.ContainsKey(kind + "/" + f.Name)) n2i[kind + "/" + f.Name] = id;
                    }
                }
            s_nameToId = n2i; s_idToName = i2n;
        }
        // (kind, name) of a resource id, kind as the nested class name in lower case ("layout", "string", "id", ...).
        public static Tuple<string, string> ResourceName(int id) { BuildResourceMaps(); s_idToName.TryGetValue(id, out var r); return r; }
        public static int ResourceId(string kind, string name) { BuildResourceMaps(); s_nameToId.TryGetValue(kind.ToLowerInvariant() + "/" + name, out int id); return id; }
        #endregion

        #region Recorded output
        public static readonly List<string> Recorded = new List<string>();
        // Every line the device would show or play (toast, dialog, notification, speech, vibration, sound, log).
        public static event Action<string> Output;
        // Android.Util.Log lines go to the recorded output too when set (else to stderr).
        public static bool LogToOutput;
        public static void Record(string kind, string text)
        {
            string line = kind + ": " + text;
            lock (Recorded) Recorded.Add(line);
            Output?.Invoke(line);
        }
        #endregion

        #region UI thread
        static readonly BlockingCollection<Action> s_queue = new BlockingCollection<Action>();
        static System.Threading.Thread s_ui;
        public static bool IsUiThread => System.Threading.Thread.CurrentThread == s_ui;
        // Starts the UI thread (once); work posted before runs when it starts.
        public static void StartUiThread()
        {
            lock (s_queue)
            {
                if (s_ui != null) return;
                s_ui = new System.Threading.Thread(() => { foreach (var a in s_queue.GetConsumingEnumerable()) { RunGuarded(a); System.Threading.Interlocked.Decrement(ref s_pending); } }) { IsBackground = true, Name = "main" };
                s_ui.Start();
            }
        }
        static int s_pending;
        public static void Post(Action a) { StartUiThread(); System.Threading.Interlocked.Increment(ref s_pending); s_queue.Add(a); }
        public static void PostDelayed(Action a, long ms)
        {
            if (ms <= 0) { Post(a); return; }
            System.Threading.Timer t = null;
            t = new System.Threading.Timer(_ => { t.Dispose(); Post(a); }, null, ms, System.Threading.Timeout.Infinite);
        }
        // Runs a on the UI thread and waits for it (runs it at once when already there).
        public static void Run(Action a)
        {
            if (IsUiThread) { a(); return; }
            Exception err = null;
            using (var done = new System.Threading.ManualResetEventSlim())
            {
                Post(() => { try { a(); } catch (Exception e) { err = e; } finally { done.Set(); } });
                done.Wait();
            }
            if (err != null) throw new TargetInvocationException(err);
        }
        // Waits until the UI thread has no work left (delayed work not counted).
        public static void WaitIdle() { if (IsUiThread) return; do Run(() => { }); while (System.Threading.Volatile.Read(ref s_pending) > 0); }
        static void RunGuarded(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                // The app's handler sees it first; unless it marks it handled, the device reports the crash.
                bool handled = false;
                try { handled = AndroidEnvironment.Raise(e); } catch (Exception e2) { Record("crash", "in the unhandled-exception handler: " + e2); }
                if (!handled) Record("crash", e.ToString());
            }
        }
        #endregion

        #region Application, activities, dialogs, permissions
        public static Application Application { get; set; }
        // Starts the app as Android does: the [Application] class through its (IntPtr, JniHandleOwnership)
        // constructor and OnCreate, then the MainLauncher activity, all on the UI thread.
        public static void StartApp(Assembly app)
        {
            Type[] types;
            try { types = app.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            Type appType = types.FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.IsDefined(typeof(ApplicationAttribute), false));
            Type main = types.FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttributes(typeof(ActivityAttribute), false).Cast<ActivityAttribute>().Any(a => a.MainLauncher));
            Post(() =>
            {
                if (appType != null)
                {
                    var ctor = appType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
                    var a = (Application)(ctor != null ? ctor.Invoke(new object[] { JNIEnv.NewHandle(null), JniHandleOwnership.DoNotTransfer }) : Activator.CreateInstance(appType, true));
                    a.OnCreate();
                }
                else Application = new Application();
                if (main != null) Launch(main);
            });
        }
        public static void Launch(Type activityType) => Activity.Launch(null, new Intent(Application, activityType) { Action = Intent.ActionMain }, -1);
        // The back key.
        public static void Back() => Post(() => CurrentActivity?.OnBackPressed());
        public static readonly List<Activity> BackStack = new List<Activity>();
        public static Activity CurrentActivity { get { lock (BackStack) return BackStack.LastOrDefault(); } }
        public static readonly List<Dialog> Dialogs = new List<Dialog>();
        // Posted notifications by id; the host taps one with Notifications[id].ContentIntent?.Send().
        public static readonly Dictionary<int, Notification> Notifications = new Dictionary<int, Notification>();
        // An intent started for a result that no activity class answers (camera, phone, picker): the host answers it.
        public static Intent PendingExternal { get; internal set; }
        internal static Activity PendingExternalCaller; internal static int PendingExternalCode;
        // For a camera intent (MediaStore.ActionImageCapture) answered Ok, the photo file is written to the intent's output.
        public static void FeedActivityResult(Result result, Intent data)
        {
            var caller = PendingExternalCaller; int code = PendingExternalCode; var asked = PendingExternal;
            if (asked?.Action == Android.Provider.MediaStore.ActionImageCapture && result == Result.Ok && File.Exists(PhotoFile)
                && asked.GetParcelableExtra(Android.Provider.MediaStore.ExtraOutput) is Android.Net.Uri output && output.Path != null)
                File.Copy(PhotoFile, output.Path, true);
            PendingExternal = null; PendingExternalCaller = null;
            if (caller != null) Post(() => caller.DeliverResult(code, result, data));
        }
        // The open permission request (ActivityCompat.RequestPermissions); the host answers it.
        public static PermissionRequest PendingPermission { get; internal set; }
        public static void AnswerPermissions(bool granted)
        {
            var r = PendingPermission;
            if (r == null) return;
            PendingPermission = null;
            if (granted) lock (GrantedPermissions) { GrantedPermissions.UnionWith(r.Permissions); File.WriteAllLines(PermissionsFile, GrantedPermissions); }
            var res = r.Permissions.Select(p => granted ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied).ToArray();
            Post(() => r.Activity.OnRequestPermissionsResult(r.RequestCode, r.Permissions, res));
        }
        public static readonly HashSet<string> GrantedPermissions = new HashSet<string>();
        static string PermissionsFile => Path.Combine(DataDir, "granted_permissions");
        #endregion

        #region Device inputs
        public static string Manufacturer = "StandIn";
        public static string Model = "Headless";
        public static string OsRelease = "10";
        public static int SdkInt = 29;
        public static string AndroidId = "5a1e0d3c9b7f2e41";
        public static string NetworkOperator = "StandIn Mobile";
        public static string NetworkOperatorCode = "26201";
        public static string NetworkCountryIso = "de";
        public static bool Roaming;
        public static string PhoneNumber = "+4915100000000";
        public static string SimSerialNumber = "8949010000000000000";
        public static int SignalLevel = 3;
        public static int CellLac = 4711, CellId = 12345;
        public static string Locale = "de_DE";
        // The accounts on the device (AccountManager).
        public static readonly List<Android.Accounts.Account> Accounts = new List<Android.Accounts.Account>();
        public static int BatteryLevel = 80;
        public static bool Charging;
        public static bool NetworkOn = true;
        public static bool Wifi;
        // The photo file the camera delivers on TakePicture; a picture asked for before one is set waits for it.
        static string s_photo;
        public static string PhotoFile { get => s_photo; set { s_photo = value; var p = PendingPicture; PendingPicture = null; p?.Invoke(); } }
        internal static Action PendingPicture;
        // A preview frame, made for the camera's preview size (width, height) in its format, for every camera that is
        // previewing; answers whether one was.
        public static bool FeedPreviewFrame(Func<int, int, byte[]> frame) => Android.Hardware.Camera.DeliverFrame(frame);
        // Heading (azimuth), pitch and roll in degrees, for orientation sensor listeners.
        public static void FeedOrientation(float azimuth, float pitch, float roll) => Android.Hardware.SensorManager.Deliver(Android.Hardware.SensorType.Orientation, new[] { azimuth, pitch, roll });
        public static Android.Locations.Location LastLocation;
        public static void SetBattery(int level, bool charging)
        {
            BatteryLevel = level; Charging = charging;
            SendBroadcast(BatteryIntent());
        }
        internal static Intent BatteryIntent()
        {
            var i = new Intent(Intent.ActionBatteryChanged);
            i.PutExtra(Android.OS.BatteryManager.ExtraLevel, BatteryLevel);
            i.PutExtra(Android.OS.BatteryManager.ExtraScale, 100);
            i.PutExtra(Android.OS.BatteryManager.ExtraStatus, (int)(Charging ? (BatteryLevel >= 100 ? Android.OS.BatteryStatus.Full : Android.OS.BatteryStatus.Charging) : Android.OS.BatteryStatus.Discharging));
            return i;
        }
        public static void SetNetwork(bool on, bool wifi = false)
        {
            NetworkOn = on; Wifi = wifi;
            // The app's HTTP requests (SOAP, WebClient, Java.Net) are then created here: none while the network is off.
            System.Net.WebRequest.RegisterPrefix("http://", NetworkRequests.Instance);
            SendBroadcast(new Intent(Android.Net.ConnectivityManager.ConnectivityAction));
        }
        sealed class NetworkRequests : System.Net.IWebRequestCreate
        {
            internal static readonly NetworkRequests Instance = new NetworkRequests();
            public System.Net.WebRequest Create(Uri uri) => NetworkOn ? System.Net.WebRequest.CreateDefault(uri)
                : throw new System.Net.WebException("Network is unreachable", System.Net.WebExceptionStatus.ConnectFailure);
        }
        public static void FeedLocation(double latitude, double longitude, float accuracy = 5, double altitude = 0)
        {
            var l = new Android.Locations.Location("gps") { Latitude = latitude, Longitude = longitude, Accuracy = accuracy, Altitude = altitude, Time = Java.Lang.JavaSystem.CurrentTimeMillis() };
            LastLocation = l;
            Android.Locations.LocationManager.Deliver(l);
        }
        #endregion

        #region Broadcasts
        internal static readonly List<Tuple<BroadcastReceiver, IntentFilter, Context>> Receivers = new List<Tuple<BroadcastReceiver, IntentFilter, Context>>();
        // Delivers an intent to the registered receivers whose filter names its action, and to a receiver class it names.
        public static void SendBroadcast(Intent intent)
        {
            List<Tuple<BroadcastReceiver, IntentFilter, Context>> hit;
            lock (Receivers) hit = Receivers.Where(r => r.Item2.Matches(intent)).ToList();
            foreach (var r in hit) Post(() => r.Item1.OnReceive(r.Item3, intent));
            if (intent.ComponentType != null && typeof(BroadcastReceiver).IsAssignableFrom(intent.ComponentType))
                Post(() => ((BroadcastReceiver)Activator.CreateInstance(intent.ComponentType, true)).OnReceive(Application, intent));
        }
        #endregion
    }

    public sealed partial class PermissionRequest
    {
        public Activity Activity; public string[] Permissions; public int RequestCode;
    }
}
