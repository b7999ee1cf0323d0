// Stand-in for Android.Runtime (Mono.Android): handle ownership, binding attributes, the JNI handle table
// (handles are numbers that name .NET values: peers, strings, arrays) and resource id updates.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    public partial interface IJavaObject : IDisposable { IntPtr Handle { get; } }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed partial class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public RegisterAttribute(string name, string signature, string connector) { Name = name; Signature = signature; Connector = connector; }
        public string Name { get; }
        public string Signature { get; set; }
        public string Connector { get; set; }
        public bool DoNotGenerateAcw { get; set; }
        public int ApiSince { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed partial class GeneratedEnumAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed partial class PreserveAttribute : Attribute { public bool AllMembers { get; set; } public bool Conditional { get; set; } }

    public sealed partial class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception e) { Exception = e; }
        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public static partial class AndroidEnvironment
    {
        // Raised by the UI thread for an exception that no caller caught; answers whether a handler marked it handled.
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;
        internal static bool Raise(Exception e)
        {
            var h = UnhandledExceptionRaiser;
            if (h == null) return false;
            var a = new RaiseThrowableEventArgs(e);
            h(null, a);
            return a.Handled;
        }
    }

    public partial class XAPeerMembers : Java.Interop.JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType) { }
    }

    public static partial class JNINativeWrapper
    {
        /// <summary>
        /// In this stub the delegate comes back unwrapped; Xamarin.Android wraps it so exceptions
        /// thrown in it reach the unhandled-exception handling.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }

    public static partial class JNIEnv
    {
        static long s_next = 0x10000;
        static readonly Dictionary<IntPtr, object> s_values = new Dictionary<IntPtr, object>();
        static readonly Dictionary<IntPtr, WeakReference> s_peers = new Dictionary<IntPtr, WeakReference>();

        // A new handle, naming value (null: a fresh Java object with no value of its own).
        public static IntPtr NewHandle(object value)
        {
            lock (s_values) { var h = (IntPtr)(s_next += 4); if (value != null) s_values[h] = value; return h; }
        }
        static int s_sets;
        internal static void SetPeer(IntPtr h, Java.Lang.Object peer)
        {
            lock (s_values)
            {
                s_peers[h] = new WeakReference(peer);
                if (++s_sets % 20000 == 0) foreach (var k in s_peers.Where(kv => !kv.Value.IsAlive).Select(kv => kv.Key).ToList()) s_peers.Remove(k);
            }
        }
        internal static void RemovePeer(IntPtr h) { lock (s_values) s_peers.Remove(h); }
        // The .NET value a handle names: its peer, or the string/array/object stored under it.
        public static object GetValue(IntPtr h)
        {
            lock (s_values)
            {
                if (s_peers.TryGetValue(h, out var w) && w.Target != null) return w.Target;
                s_values.TryGetValue(h, out object v); return v;
            }
        }
        public static T GetPeer<T>(IntPtr h) where T : class
        {
            if (h == IntPtr.Zero) return null;
            object v = GetValue(h);
            if (v is T t) return t;
            if (v is string s && typeof(T).IsAssignableFrom(typeof(Java.Lang.String))) return new Java.Lang.String(s) as T;
            var ctor = typeof(T).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
            if (ctor == null || typeof(T).IsAbstract) return null;
            return (T)ctor.Invoke(new object[] { h, JniHandleOwnership.DoNotTransfer });
        }
        public static IntPtr NewString(string s) => s == null ? IntPtr.Zero : NewHandle(s);
        /// <summary>
        /// transfer is ignored here and in GetArray, so no handle is released by reading it;
        /// Xamarin.Android deletes the reference after reading when ownership is transferred.
        /// </summary>
        public static string GetString(IntPtr h, JniHandleOwnership transfer) => GetValue(h)?.ToString();
        public static IntPtr NewArray(Array a) => a == null ? IntPtr.Zero : NewHandle(a.Clone());
        public static Array GetArray(IntPtr h, JniHandleOwnership transfer, Type elementType) => (GetValue(h) as Array)?.Clone() as Array;
        public static void CopyArray(Array src, IntPtr dest) { if (GetValue(dest) is Array d) Array.Copy(src, d, Math.Min(src.Length, d.Length)); }
        public static void CopyArray(IntPtr src, Array dest) { if (GetValue(src) is Array s) Array.Copy(s, dest, Math.Min(s.Length, dest.Length)); }
        public static void DeleteLocalRef(IntPtr h) { lock (s_values) s_values.Remove(h); }
        public static IntPtr ToLocalJniHandle(IJavaObject o) => o == null ? IntPtr.Zero : o.Handle;
    }

    public static partial class ResourceIdManager
    {
        // Gives the library Resource classes the app's ids for the same names, as the app's build does.
        [ThreadStatic] static bool s_busy;
        public static void UpdateIdValues()
        {
            Type app = StandIn.AppResourceType;
            if (app == null || s_busy) return;
            s_busy = true;
            try {
            foreach (var lib in StandIn.ResourceTypes())
            {
                if (lib == app) continue;
                foreach (var nested in lib.GetNestedTypes())
                {
                    var appNested = app.GetNestedType(nested.Name);
                    if (appNested == null) continue;
                    foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(x => !x.IsLiteral && !x.IsInitOnly && x.FieldType == typeof(int)))
                    {
                        var af = appNested.GetField(f.Name, BindingFlags.Public | BindingFlags.Static);
                        if (af != null && af.FieldType == typeof(int)) f.SetValue(null, af.GetValue(null));
                    }
                }
            }
            } finally { s_busy = false; }
        }
    }
}

namespace Android.Runtime
{
    public static partial class CharSequenceExtensions
    {
        public static string SubSequence(this Java.Lang.ICharSequence s, int start, int end) => s.ToString().Substring(start, end - start);
    }
}
