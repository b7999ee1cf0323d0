// Stand-in for Java.Interop: the JNI member tables of generated bindings. There is no Java VM here; every
// field access, method call and constructor of a bound Java class is routed by (Java class name, member id)
// to a C# handler registered in JniPeerMembers.Handlers (the C# stand-in of that Java library registers them).
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Java.Interop
{
    public partial interface IJavaPeerable
    {
        JniPeerMembers JniPeerMembers { get; }
    }

    // One argument of a JNI call: a primitive or an object handle.
    public partial struct JniArgumentValue
    {
        long m_l; double m_d;
        public JniArgumentValue(IntPtr v) { m_l = (long)v; m_d = 0; }
        public JniArgumentValue(int v) { m_l = v; m_d = v; }
        public JniArgumentValue(long v) { m_l = v; m_d = v; }
        public JniArgumentValue(bool v) { m_l = v ? 1 : 0; m_d = m_l; }
        public JniArgumentValue(float v) { m_d = v; m_l = (long)v; }
        public JniArgumentValue(double v) { m_d = v; m_l = (long)v; }
        public JniArgumentValue(JniObjectReference v) : this(v.Handle) { }
        public int AsInt32 => (int)m_l;
        public long AsInt64 => m_l;
        public bool AsBoolean => m_l != 0;
        public float AsSingle => (float)m_d;
        public double AsDouble => m_d;
        public IntPtr AsHandle => (IntPtr)m_l;
        // The .NET value behind an object argument (string, array, peer or Java-side object).
        public object AsObject => JNIEnv.GetValue(AsHandle);
    }

    public partial struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle) { Handle = handle; }
        public IntPtr Handle { get; }
        public bool IsValid => Handle != IntPtr.Zero;
    }

    public sealed partial class JniType
    {
        public JniType(string name) { Name = name; PeerReference = new JniObjectReference(JNIEnv.NewHandle(name)); }
        public string Name { get; }
        public JniObjectReference PeerReference { get; }
    }

    // A handler gets the managed peer (null for static fields) and the arguments, and answers the Java method's value
    // (int, long, bool, float, double, string, Java.Lang.Object, any object for an object result, or null).
    public delegate object JniHandler(IJavaPeerable self, JniArgumentValue[] args);

    public partial class JniPeerMembers
    {
        // Key: "<java/class/Name>#<member id>", member ids as the bindings write them: "NAME.I" for a static
        // int field, "name.(sig)R" for a method, "<init>.(sig)V" for a constructor.
        public static readonly Dictionary<string, JniHandler> Handlers = new Dictionary<string, JniHandler>();
        // Static field values, keyed like Handlers; a stand-in may seed them.
        public static readonly Dictionary<string, object> StaticFieldValues = new Dictionary<string, object>();
        public static void Register(string jniPeerTypeName, string memberId, JniHandler handler) { lock (Handlers) Handlers[jniPeerTypeName + "#" + memberId] = handler; }

        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName; ManagedPeerType = managedPeerType;
            JniPeerType = new JniType(jniPeerTypeName);
            StaticFields = new JniStaticFields(this); InstanceMethods = new JniInstanceMethods(this);
        }
        public string JniPeerTypeName { get; }
        public Type ManagedPeerType { get; }
        public JniType JniPeerType { get; }
        public JniStaticFields StaticFields { get; }
        public JniInstanceMethods InstanceMethods { get; }

        internal unsafe object Call(string id, IJavaPeerable self, JniArgumentValue* args, int count = -1)
        {
            JniHandler h;
            lock (Handlers) Handlers.TryGetValue(JniPeerTypeName + "#" + id, out h);
            if (h == null) throw new Java.Lang.Exception("no stand-in for " + JniPeerTypeName + "." + id);
            if (count < 0) count = ArgCount(id);
            var a = new JniArgumentValue[count];
            for (int i = 0; i < count; i++) a[i] = args[i];
            return h(self, a);
        }

        // Number of parameters in a JNI signature "name.(I[BLjava/lang/String;)V".
        static int ArgCount(string id)
        {
            int p = id.IndexOf('('), n = 0;
            if (p < 0) return 0;
            for (int i = p + 1; id[i] != ')'; i++)
            {
                if (id[i] == '[') continue;
                if (id[i] == 'L') i = id.IndexOf(';', i);
                n++;
            }
            return n;
        }

        static IntPtr ToHandle(object r) => r == null ? IntPtr.Zero : r is Java.Lang.Object o ? o.Handle : r is IntPtr p ? p : JNIEnv.NewHandle(r);

        public sealed partial class JniStaticFields
        {
            readonly JniPeerMembers m_m;
            internal JniStaticFields(JniPeerMembers m) { m_m = m; }
            string Key(string id) => m_m.JniPeerTypeName + "#" + id;
            public unsafe int GetInt32Value(string id)
            {
                lock (StaticFieldValues) if (StaticFieldValues.TryGetValue(Key(id), out object v)) return Convert.ToInt32(v);
                return Convert.ToInt32(m_m.Call(id, null, null, 0));
            }
            public void SetValue(string id, int value) { lock (StaticFieldValues) StaticFieldValues[Key(id)] = value; }
        }

        public sealed partial class JniInstanceMethods
        {
            readonly JniPeerMembers m_m;
            internal JniInstanceMethods(JniPeerMembers m) { m_m = m; }
            public unsafe JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
            {
                return new JniObjectReference(JNIEnv.NewHandle(null));
            }
            // The constructor handler "<init>.(sig)V", if any, runs here with the peer already bound to its handle.
            public unsafe void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters)
            {
                bool has;
                lock (Handlers) has = Handlers.ContainsKey(m_m.JniPeerTypeName + "#<init>." + constructorSignature);
                if (has) m_m.Call("<init>." + constructorSignature, self, parameters);
            }
            public unsafe void InvokeVirtualVoidMethod(string id, IJavaPeerable self, JniArgumentValue* parameters) => m_m.Call(id, self, parameters);
            public unsafe bool InvokeVirtualBooleanMethod(string id, IJavaPeerable self, JniArgumentValue* parameters) => Convert.ToBoolean(m_m.Call(id, self, parameters));
            public unsafe int InvokeVirtualInt32Method(string id, IJavaPeerable self, JniArgumentValue* parameters) => Convert.ToInt32(m_m.Call(id, self, parameters));
            public unsafe long InvokeVirtualInt64Method(string id, IJavaPeerable self, JniArgumentValue* parameters) => Convert.ToInt64(m_m.Call(id, self, parameters));
            public unsafe float InvokeVirtualSingleMethod(string id, IJavaPeerable self, JniArgumentValue* parameters) => Convert.ToSingle(m_m.Call(id, self, parameters));
            public unsafe JniObjectReference InvokeVirtualObjectMethod(string id, IJavaPeerable self, JniArgumentValue* parameters) => new JniObjectReference(ToHandle(m_m.Call(id, self, parameters)));
        }
    }

    public static partial class EventHelper
    {
        public static void AddEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor> creator, Action<TInterface> setListener, Action<TImplementor> add)
            where TImplementor : Java.Lang.Object, TInterface
        {
            TImplementor impl = implementor?.Target as TImplementor;
            if (impl == null) { impl = creator(); implementor = new WeakReference(impl, true); setListener(impl); }
            add(impl);
        }
        public static void RemoveEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor, bool> empty, Action<TInterface> unsetListener, Action<TImplementor> remove)
            where TImplementor : Java.Lang.Object, TInterface
        {
            TImplementor impl = implementor?.Target as TImplementor;
            if (impl == null) return;
            remove(impl);
            if (empty(impl)) { implementor = null; unsetListener(default(TInterface)); }
        }
    }
}
