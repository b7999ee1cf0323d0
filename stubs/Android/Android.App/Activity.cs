// Stand-in for Android.App.Activity, Application and Service: the lifecycle on the UI thread, the back stack
// (StandIn.BackStack), results between activities, and the manifest attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    public partial class Activity : ContextWrapper
    {
        enum State { New, Created, Started, Resumed, Paused, Stopped, Destroyed }
        State m_state;
        Activity m_resultTo;
        int m_requestCode = -1;
        Result m_resultCode = Result.Canceled;
        Intent m_resultData;

        public Activity() { }
        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Intent Intent { get; set; }
        public Application Application => StandIn.Application;
        public bool IsFinishing { get; private set; }
        // The lifecycle state, for the device host.
        public string LifecycleState => m_state.ToString();

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
        public virtual void OnConfigurationChanged(Configuration newConfig) { }
        public virtual void OnBackPressed() => Finish();

        public override void StartActivity(Intent intent) => Launch(this, intent, -1);
        public virtual void StartActivityForResult(Intent intent, int requestCode) => Launch(this, intent, requestCode);
        public void SetResult(Result resultCode) { m_resultCode = resultCode; }
        public void SetResult(Result resultCode, Intent data) { m_resultCode = resultCode; m_resultData = data; }
        public void RunOnUiThread(Action action) { if (StandIn.IsUiThread) action(); else StandIn.Post(action); }

        // Finishing runs after the current UI work: the activity is paused, stopped and destroyed, the one below resumes.
        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            StandIn.Post(() => Remove(this, true));
        }
        /// <summary>
        /// Only this activity finishes, whereas Android's FinishAndRemoveTask also finishes the
        /// other activities of its task and removes the task.
        /// </summary>
        public virtual void FinishAndRemoveTask() => Finish();
        /// <summary>
        /// The child is finished here, whereas Android's default FinishFromChild calls Finish on
        /// this activity.
        /// </summary>
        public virtual void FinishFromChild(Activity child) => child.Finish();

        internal void DeliverResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        internal static void Launch(Activity from, Intent intent, int requestCode)
        {
            Type t = intent.ComponentType;
            if (t == null || !typeof(Activity).IsAssignableFrom(t))
            {
                // An intent whose component is not an activity is only recorded, with no intent
                // filter resolution, whereas Android starts a matching activity or throws
                // ActivityNotFoundException when none matches.
                StandIn.Record("intent", (requestCode >= 0 ? "for result " + requestCode + " " : "") + intent);
                if (requestCode >= 0 && from != null) { StandIn.PendingExternalCaller = from; StandIn.PendingExternalCode = requestCode; StandIn.PendingExternal = intent; }
                return;
            }
            StandIn.Post(() => Create(from, t, intent, requestCode));
        }

        static void Create(Activity from, Type t, Intent intent, int requestCode)
        {
            Activity prev = StandIn.CurrentActivity;
            if ((intent.Flags & ActivityFlags.ClearTop) != 0)
            {
                Activity existing;
                lock (StandIn.BackStack) existing = StandIn.BackStack.LastOrDefault(a => a.GetType() == t && !a.IsFinishing);
                if (existing != null)
                {
                    List<Activity> above;
                    lock (StandIn.BackStack) above = StandIn.BackStack.Skip(StandIn.BackStack.IndexOf(existing) + 1).ToList();
                    foreach (var a in above) { a.IsFinishing = true; Remove(a, false); }
                    if ((intent.Flags & ActivityFlags.SingleTop) != 0) { existing.Intent = intent; existing.OnNewIntent(intent); existing.MoveToFront(); return; }
                    existing.IsFinishing = true; Remove(existing, false);
                    prev = StandIn.CurrentActivity;
                }
            }
            else if ((intent.Flags & ActivityFlags.SingleTop) != 0 && prev != null && prev.GetType() == t && !prev.IsFinishing)
            {
                prev.Intent = intent; prev.OnNewIntent(intent); return;
            }
            var act = (Activity)Activator.CreateInstance(t, true);
            act.Intent = intent;
            if (requestCode >= 0) { act.m_resultTo = from; act.m_requestCode = requestCode; }
            if (prev != null && prev.m_state == State.Resumed) { prev.OnPause(); prev.m_state = State.Paused; }
            lock (StandIn.BackStack) StandIn.BackStack.Add(act);
            StandIn.Record("activity", "start " + t.Name);
            act.m_state = State.Created;
            act.OnCreate(null);
            if (!act.IsFinishing) act.MoveToFront();
            // The bundle filled here is discarded and OnCreate above always gets null, whereas
            // Android hands saved state back when it recreates the activity.
            if (prev != null && prev.m_state == State.Paused) { prev.OnSaveInstanceState(new Bundle()); Android.Views.SurfaceView.ShowSurfaces(prev, false); prev.OnStop(); prev.m_state = State.Stopped; }
        }

        void MoveToFront()
        {
            if (m_state == State.Stopped) { OnRestart(); m_state = State.Created; }
            if (m_state == State.Created) { OnStart(); m_state = State.Started; }
            if (m_state == State.Started || m_state == State.Paused)
            {
                if (m_state == State.Started) OnPostCreate(null);
                OnResume(); OnPostResume(); m_state = State.Resumed;
                Android.Views.SurfaceView.ShowSurfaces(this, true);
            }
        }

        static void Remove(Activity a, bool resumeBelow)
        {
            bool wasTop;
            lock (StandIn.BackStack)
            {
                if (!StandIn.BackStack.Contains(a)) return;
                wasTop = StandIn.BackStack.Last() == a;
                StandIn.BackStack.Remove(a);
            }
            if (a.m_state == State.Resumed) { a.OnPause(); a.m_state = State.Paused; }
            Android.Views.SurfaceView.ShowSurfaces(a, false);
            if (a.m_resultTo != null && a.m_requestCode >= 0) a.m_resultTo.OnActivityResult(a.m_requestCode, a.m_resultCode, a.m_resultData);
            Activity top = StandIn.CurrentActivity;
            if (wasTop && resumeBelow && top != null && !top.IsFinishing) top.MoveToFront();
            if (a.m_state == State.Paused || a.m_state == State.Started) a.OnStop();
            a.OnDestroy(); a.m_state = State.Destroyed;
            a.Window.Detach();
            StandIn.Record("activity", "finish " + a.GetType().Name + (top == null ? " (no activity left)" : ""));
        }
    }

    public partial class Application : ContextWrapper
    {
        public Application() { StandIn.Application = this; }
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { StandIn.Application = this; }
        public static Context Context => StandIn.Application;
        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }
    }

    public enum StartCommandResult { NotSticky = 2, Sticky = 1, RedeliverIntent = 3 }
    [Flags] public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

    // Services live in this process: started or bound services are made once and kept until stopped.
    public abstract partial class Service : ContextWrapper
    {
        static readonly Dictionary<Type, Service> s_running = new Dictionary<Type, Service>();
        static readonly Dictionary<IServiceConnection, Service> s_bound = new Dictionary<IServiceConnection, Service>();
        protected Service() { }
        protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public abstract IBinder OnBind(Intent intent);
        public virtual bool OnUnbind(Intent intent) => false;

        static Service Get(Type t, bool create)
        {
            lock (s_running)
            {
                if (s_running.TryGetValue(t, out var s) || !create) return s;
                s = (Service)Activator.CreateInstance(t, true);
                s_running[t] = s;
                s.OnCreate();
                return s;
            }
        }
        static Type ServiceType(Intent i) => i.ComponentType != null && typeof(Service).IsAssignableFrom(i.ComponentType) ? i.ComponentType : null;

        internal static ComponentName Start(Context from, Intent intent)
        {
            Type t = ServiceType(intent);
            if (t == null) { StandIn.Record("service", "no service for " + intent); return null; }
            // Each start passes start id 1, whereas Android gives every start command a new,
            // increasing id.
            StandIn.Post(() => Get(t, true).OnStartCommand(intent, 0, 1));
            return new ComponentName(from.PackageName, t.FullName);
        }
        internal static bool BindTo(Context from, Intent intent, IServiceConnection conn)
        {
            Type t = ServiceType(intent);
            if (t == null) return false;
            StandIn.Post(() =>
            {
                var s = Get(t, true);
                lock (s_bound) s_bound[conn] = s;
                // OnBind runs for every binding, whereas Android calls it once and hands the same
                // binder to later clients with a matching intent.
                conn.OnServiceConnected(new ComponentName(from.PackageName, t.FullName), s.OnBind(intent));
            });
            return true;
        }
        internal static void Unbind(IServiceConnection conn)
        {
            Service s;
            lock (s_bound) { if (!s_bound.TryGetValue(conn, out s)) return; s_bound.Remove(conn); }
            // OnUnbind gets a null intent and runs for each unbinding client, whereas Android
            // passes the binding intent and calls it only after all clients have unbound.
            StandIn.Post(() => s.OnUnbind(null));
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public string Name { get; set; }
        public bool MainLauncher { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ApplicationAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ServiceAttribute : Attribute { public bool Exported { get; set; } public bool Enabled { get; set; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed partial class IntentFilterAttribute : Attribute { public IntentFilterAttribute(string[] actions) { Actions = actions; } public string[] Actions { get; } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class BroadcastReceiverAttribute : Attribute { public bool Enabled { get; set; } public string Process { get; set; } }
}
