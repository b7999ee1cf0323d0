// Stand-in for Android.Content.Context and ContextWrapper: services, resources, preferences, activities,
// broadcasts; everything lives in memory and under the device's data folder (StandIn.DataDir).
using System;
using System.Collections.Generic;
using System.IO;
using Android.Runtime;

namespace Android.Content
{
    public abstract partial class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method", LayoutInflaterService = "layout_inflater", NotificationService = "notification",
            VibratorService = "vibrator", PowerService = "power", AlarmService = "alarm", LocationService = "location", SensorService = "sensor",
            ConnectivityService = "connectivity", ActivityService = "activity", TelephonyService = "phone";

        // Type of each system service; a service is made once per context (constructor (Context) or ()).
        static readonly Dictionary<string, string> s_services = new Dictionary<string, string>
        {
            { InputMethodService, "Android.Views.InputMethods.InputMethodManager" }, { LayoutInflaterService, "Android.Views.LayoutInflater" },
            { NotificationService, "Android.App.NotificationManager" },
            { VibratorService, "Android.OS.Vibrator" }, { PowerService, "Android.OS.PowerManager" }, { AlarmService, "Android.App.AlarmManager" },
            { LocationService, "Android.Locations.LocationManager" }, { SensorService, "Android.Hardware.SensorManager" },
            { ConnectivityService, "Android.Net.ConnectivityManager" }, { ActivityService, "Android.App.ActivityManager" },
            { TelephonyService, "Android.Telephony.TelephonyManager" },
        };
        readonly Dictionary<string, Java.Lang.Object> m_services = new Dictionary<string, Java.Lang.Object>();

        protected Context() { }
        protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            lock (m_services)
            {
                if (m_services.TryGetValue(name, out var s)) return s;
                if (!s_services.TryGetValue(name, out string tn)) return null;
                Type t = typeof(Context).Assembly.GetType(tn);
                if (t == null) return null;
                var ctor = t.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new[] { typeof(Context) }, null);
                s = (Java.Lang.Object)(ctor != null ? ctor.Invoke(new object[] { this }) : Activator.CreateInstance(t, true));
                return m_services[name] = s;
            }
        }

        public virtual Context ApplicationContext => (Context)StandIn.Application ?? this;
        public virtual Context BaseContext => this;
        public virtual string PackageName => Android.Content.PM.PackageManager.Manifest.PackageName;
        public virtual Res.Resources Resources => Res.Resources.System;
        public virtual Res.AssetManager Assets => Res.AssetManager.Instance;
        public virtual PM.PackageManager PackageManager => PM.PackageManager.Instance;
        public virtual ContentResolver ContentResolver => ContentResolver.Instance;

        public virtual void StartActivity(Intent intent) => Android.App.Activity.Launch(this as Android.App.Activity, intent, -1);
        public virtual ComponentName StartService(Intent intent) => Android.App.Service.Start(this, intent);
        /// <summary>
        /// flags are not passed on in this stub, while on Android they decide such things as
        /// whether the service is created for the binding (AutoCreate).
        /// </summary>
        public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags) => Android.App.Service.BindTo(this, service, conn);
        public virtual void UnbindService(IServiceConnection conn) => Android.App.Service.Unbind(conn);
        public virtual void SendBroadcast(Intent intent) => StandIn.SendBroadcast(intent);

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            if (receiver != null) lock (StandIn.Receivers) StandIn.Receivers.Add(Tuple.Create(receiver, filter, this));
            // Sticky broadcast: the battery state is answered at once.
            return filter.HasAction(Intent.ActionBatteryChanged) ? StandIn.BatteryIntent() : null;
        }
        /// <summary>
        /// A receiver that was never registered is passed over silently here, while Android throws
        /// IllegalArgumentException.
        /// </summary>
        public virtual void UnregisterReceiver(BroadcastReceiver receiver) { lock (StandIn.Receivers) StandIn.Receivers.RemoveAll(r => r.Item1 == receiver); }

        /// <summary>
        /// mode is ignored in this stub, while Android throws a SecurityException for WorldReadable
        /// or WorldWriteable from Android 7 on.
        /// </summary>
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);

        public virtual Android.Content.PM.Permission CheckSelfPermission(string permission)
        {
            lock (StandIn.GrantedPermissions) return StandIn.GrantedPermissions.Contains(permission) ? PM.Permission.Granted : PM.Permission.Denied;
        }

        /// <summary>
        /// attrs is ignored and the array holds nothing in this stub, unlike Android, which reads
        /// the attributes from the theme.
        /// </summary>
        public Res.TypedArray ObtainStyledAttributes(int[] attrs) => new Res.TypedArray();
    }

    public partial class ContextWrapper : Context
    {
        Context m_base;
        public ContextWrapper() { }
        public ContextWrapper(Context baseContext) { m_base = baseContext; }
        protected ContextWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public override Context BaseContext => m_base ?? this;
    }

    public enum FileCreationMode { Private = 0, Append = 32768, WorldReadable = 1, WorldWriteable = 2 }
    [Flags] public enum Bind { AutoCreate = 1, DebugUnbind = 2, NotForeground = 4 }
    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

    public partial interface IServiceConnection : IJavaObject
    {
        void OnServiceConnected(ComponentName name, Android.OS.IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    public partial class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();
    }

    public partial class ActivityNotFoundException : Java.Lang.RuntimeException { public ActivityNotFoundException(string m) : base(m) { } }

    public partial class IntentSender : Java.Lang.Object
    {
        internal Intent m_intent;
        public partial class SendIntentException : Java.Lang.Exception { public SendIntentException() { } }
    }
}
