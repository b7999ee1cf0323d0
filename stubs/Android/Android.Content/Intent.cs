// Stand-in for Android.Content.Intent, IntentFilter, ComponentName and BroadcastReceiver.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000, ClearTop = 0x4000000, SingleTop = 0x20000000, ClearTask = 0x8000, NoHistory = 0x40000000, ReorderToFront = 0x20000 }

    public partial class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW", ActionCall = "android.intent.action.CALL", ActionMain = "android.intent.action.MAIN",
            ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED", ActionScreenOn = "android.intent.action.SCREEN_ON",
            ActionScreenOff = "android.intent.action.SCREEN_OFF", ActionPackageFirstLaunch = "android.intent.action.PACKAGE_FIRST_LAUNCH",
            ActionBootCompleted = "android.intent.action.BOOT_COMPLETED", CategoryLauncher = "android.intent.category.LAUNCHER";

        public Intent() { }
        public Intent(string action) { Action = action; }
        /// <summary>
        /// packageContext is ignored and Component stays null in this stub, while Android's
        /// constructor sets the component from the context's package and the class.
        /// </summary>
        public Intent(Context packageContext, Type type) { ComponentType = type; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Intent o) { Action = o.Action; Data = o.Data; Type = o.Type; ComponentType = o.ComponentType; Component = o.Component; Flags = o.Flags; if (o.m_extras != null) m_extras = new Bundle(o.m_extras); Categories.AddRange(o.Categories); }

        Bundle m_extras;
        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public List<string> Categories { get; } = new List<string>();
        // The .NET class the intent names (Intent(Context, Type) or a ComponentName whose class is found).
        public Type ComponentType { get; private set; }
        public ComponentName Component { get; private set; }
        public Bundle Extras => m_extras == null ? null : new Bundle(m_extras);
        Bundle E => m_extras ?? (m_extras = new Bundle());

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri uri) { Data = uri; return this; }
        public Intent SetDataAndType(Android.Net.Uri uri, string type) { Data = uri; Type = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent AddCategory(string category) { Categories.Add(category); return this; }
        public Intent SetComponent(ComponentName component)
        {
            Component = component;
            ComponentType = component == null ? null : FindType(component.ClassName);
            return this;
        }

        // A class named in Java style ("pkg.Name") or by its .NET full name, or by the activity's registered Name.
        internal static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] ts;
                try { ts = a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { ts = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in ts)
                    if (t.FullName == name || string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase)
                        || t.GetCustomAttributes(typeof(Android.App.ActivityAttribute), false).Cast<Android.App.ActivityAttribute>().Any(x => x.Name == name))
                        return t;
            }
            return null;
        }

        public Intent PutExtra(string name, string value) { E.PutString(name, value); return this; }
        public Intent PutExtra(string name, int value) { E.PutInt(name, value); return this; }
        public Intent PutExtra(string name, Java.Lang.Object value) { E.Put(name, value); return this; }
        public Intent PutExtras(Bundle extras) { E.PutAll(extras); return this; }
        public string GetStringExtra(string name) => m_extras?.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => m_extras != null && m_extras.ContainsKey(name) ? m_extras.GetInt(name) : defaultValue;
        public Java.Lang.Object GetParcelableExtra(string name) => m_extras?.Get(name) as Java.Lang.Object;

        public override string ToString() => "Intent { " + (Action != null ? "act=" + Action + " " : "") + (Data != null ? "dat=" + Data + " " : "") + (ComponentType != null ? "cmp=" + ComponentType.FullName + " " : Component != null ? "cmp=" + Component.ClassName + " " : "") + "}";
    }

    public partial class IntentFilter : Java.Lang.Object
    {
        readonly List<string> m_actions = new List<string>();
        public IntentFilter() { }
        public IntentFilter(string action) { m_actions.Add(action); }
        /// <summary>
        /// The same action can be added twice here, while Android keeps each action once.
        /// </summary>
        public void AddAction(string action) => m_actions.Add(action);
        public bool HasAction(string action) => m_actions.Contains(action);
        public int Priority { get; set; }
        /// <summary>
        /// Only the action is compared here, while Android's IntentFilter also matches categories,
        /// data and type.
        /// </summary>
        internal bool Matches(Intent i) => i.Action != null && m_actions.Contains(i.Action);
    }

    public sealed partial class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
        public ComponentName(Context pkg, Type cls) { PackageName = pkg?.PackageName; ClassName = cls.FullName; }
        public string PackageName { get; }
        public string ClassName { get; }
        public string ShortClassName => PackageName != null && ClassName.StartsWith(PackageName + ".") ? ClassName.Substring(PackageName.Length) : ClassName;
    }

    public abstract partial class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver() { }
        protected BroadcastReceiver(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract void OnReceive(Context context, Intent intent);
    }
}

namespace Android.Content
{
    public partial class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
}
