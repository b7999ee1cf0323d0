// Stand-in for Android.OS: bundles, build info, storage folders, clock, battery, power, vibrator, timers, tasks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Runtime;

namespace Android.OS
{
    public sealed partial class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> m_map = new Dictionary<string, object>();
        public Bundle() { }
        public Bundle(Bundle b) { if (b != null) PutAll(b); }
        internal void Put(string key, object value) => m_map[key] = value;
        public void PutAll(Bundle b) { foreach (var kv in b.m_map) m_map[kv.Key] = kv.Value; }
        public bool ContainsKey(string key) => m_map.ContainsKey(key);
        public ICollection<string> KeySet() => m_map.Keys.ToList();
        public Java.Lang.Object Get(string key) { m_map.TryGetValue(key, out object v); return v as Java.Lang.Object ?? (v is string s ? new Java.Lang.String(s) : v == null ? null : new Java.Lang.Wrapped(v)); }
        public void PutString(string key, string value) => m_map[key] = value;
        public string GetString(string key) { m_map.TryGetValue(key, out object v); return v as string; }
        public void PutInt(string key, int value) => m_map[key] = value;
        public int GetInt(string key) => m_map.TryGetValue(key, out object v) && v is int i ? i : 0;
        public void PutBoolean(string key, bool value) => m_map[key] = value;
        public bool GetBoolean(string key) => m_map.TryGetValue(key, out object v) && v is bool b && b;
        public void PutSerializable(string key, Java.IO.ISerializable value) => m_map[key] = value;
        public Java.IO.ISerializable GetSerializable(string key) { m_map.TryGetValue(key, out object v); return v as Java.IO.ISerializable; }
    }

    public static partial class Build
    {
        public static string Manufacturer => StandIn.Manufacturer;
        public static string Model => StandIn.Model;
        public static partial class VERSION
        {
            public static string Release => StandIn.OsRelease;
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)StandIn.SdkInt;
        }
    }
    public enum BuildVersionCodes { Lollipop = 21, M = 23, N = 24, O = 26, P = 28, Q = 29 }

    public static partial class SystemClock
    {
        /// <summary>
        /// ElapsedRealtime and UptimeMillis both count from the first use of this class, not from
        /// boot, and always agree in this stub; on Android, uptime stops during deep sleep while
        /// elapsed realtime keeps counting.
        /// </summary>
        static readonly System.Diagnostics.Stopwatch s_boot = System.Diagnostics.Stopwatch.StartNew();
        public static long ElapsedRealtime() => s_boot.ElapsedMilliseconds;
        public static long UptimeMillis() => s_boot.ElapsedMilliseconds;
    }

    // Folders of the device, under the data folder.
    public static partial class Environment
    {
        static Java.IO.File Dir(string name) { var p = Path.Combine(StandIn.DataDir, name); Directory.CreateDirectory(p); return new Java.IO.File(p); }
        public static Java.IO.File ExternalStorageDirectory => Dir("sdcard");
        public static Java.IO.File DataDirectory => Dir("data");
    }

    public sealed partial class StatFs : Java.Lang.Object
    {
        readonly DriveInfo m_drive;
        public StatFs(string path) { m_drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path))); }
        /// <summary>
        /// In this stub the block size is always 4096, while Android's StatFs reports the real
        /// block size of the file system.
        /// </summary>
        public int BlockSize => 4096;
        public int BlockCount => (int)Math.Min(int.MaxValue, m_drive.TotalSize / 4096);
        public int AvailableBlocks => (int)Math.Min(int.MaxValue, m_drive.AvailableFreeSpace / 4096);
    }

    public partial class Vibrator : Java.Lang.Object
    {
        public void Vibrate(long milliseconds) => StandIn.Record("vibrate", milliseconds + " ms");
    }

    [Flags] public enum WakeLockFlags { Partial = 1, ScreenDim = 6, ScreenBright = 10, Full = 26, AcquireCausesWakeup = 0x10000000, OnAfterRelease = 0x20000000 }

    public partial class PowerManager : Java.Lang.Object
    {
        /// <summary>
        /// The flags are ignored here; on Android they choose the lock's level.
        /// </summary>
        public WakeLock NewWakeLock(WakeLockFlags flags, string tag) => new WakeLock(tag);
        public partial class WakeLock : Java.Lang.Object
        {
            readonly string m_tag;
            internal WakeLock(string tag) { m_tag = tag; }
            public bool IsHeld { get; private set; }
            /// <summary>
            /// In this stub one Release clears IsHeld however many times Acquire ran, whereas
            /// Android's wake locks count references by default and stay held until every Acquire
            /// is released.
            /// </summary>
            public void Acquire() { IsHeld = true; StandIn.Record("wakelock", "acquire " + m_tag); }
            public void Release() { IsHeld = false; StandIn.Record("wakelock", "release " + m_tag); }
        }
    }

    public partial class BatteryManager : Java.Lang.Object
    {
        public const string ExtraLevel = "level", ExtraScale = "scale", ExtraStatus = "status";
    }
    public enum BatteryStatus { Unknown = 1, Charging = 2, Discharging = 3, NotCharging = 4, Full = 5 }

    public static partial class Process
    {
        public static int MyPid() => System.Diagnostics.Process.GetCurrentProcess().Id;
        // Ends the app: the host sees the process exit.
        public static void KillProcess(int pid) { StandIn.Record("process", "killed"); System.Environment.Exit(0); }
    }

    public sealed partial class StrictMode
    {
        /// <summary>
        /// This stub does nothing with the policy; Android applies it to the calling thread.
        /// </summary>
        public static void SetThreadPolicy(ThreadPolicy policy) { }
        public sealed partial class ThreadPolicy
        {
            public sealed partial class Builder
            {
                public Builder PermitAll() => this;
                public ThreadPolicy Build() => new ThreadPolicy();
            }
        }
    }

    public partial interface IBinder : IJavaObject { }
    public partial interface IParcelable : IJavaObject { }
    public partial class Binder : Java.Lang.Object, IBinder { }

    // Ticks on the UI thread every interval until millisInFuture has passed, then finishes.
    public abstract partial class CountDownTimer : Java.Lang.Object
    {
        readonly long m_future, m_interval;
        System.Threading.Timer m_timer;
        long m_end;
        protected CountDownTimer(long millisInFuture, long countDownInterval) { m_future = millisInFuture; m_interval = countDownInterval; }
        public abstract void OnFinish();
        public abstract void OnTick(long millisUntilFinished);
        public CountDownTimer Start()
        {
            m_end = SystemClock.ElapsedRealtime() + m_future;
            Cancel();
            m_timer = new System.Threading.Timer(_ => StandIn.Post(Tick), null, 0, System.Threading.Timeout.Infinite);
            return this;
        }
        public void Cancel() { m_timer?.Dispose(); m_timer = null; }
        void Tick()
        {
            if (m_timer == null) return;
            long left = m_end - SystemClock.ElapsedRealtime();
            if (left <= 0) { Cancel(); OnFinish(); return; }
            OnTick(left);
            m_timer?.Change(Math.Min(left, m_interval), System.Threading.Timeout.Infinite);
        }
    }

    // OnPreExecute on the UI thread, RunInBackground on a worker thread, progress and result back on the UI thread.
    public abstract partial class AsyncTask<TParams, TProgress, TResult> : Java.Lang.Object
    {
        protected abstract TResult RunInBackground(params TParams[] @params);
        protected virtual void OnPreExecute() { }
        protected virtual void OnPostExecute(TResult result) { }
        protected virtual void OnProgressUpdate(params TProgress[] values) { }
        protected void PublishProgress(params TProgress[] values) => StandIn.Post(() => OnProgressUpdate(values));
        public AsyncTask<TParams, TProgress, TResult> Execute(params TParams[] @params)
        {
            // A task can be executed more than once in this stub; Android throws
            // IllegalStateException on a second Execute.
            StandIn.Run(OnPreExecute);
            System.Threading.Tasks.Task.Run(() => RunInBackground(@params)).ContinueWith(t =>
            {
                if (t.IsFaulted) StandIn.Post(() => throw t.Exception.InnerException);
                else StandIn.Post(() => OnPostExecute(t.Result));
            });
            return this;
        }
    }
}
