// Stand-in for java.lang.Class and java.lang.reflect.Method: reflection over the .NET stand-in types.
using System;
using System.Linq;

namespace Java.Lang
{
    public partial class Object
    {
        public Class Class => new Class(GetType());
    }

    public sealed partial class Class : Object
    {
        readonly Type m_type;
        public Class(Type type) { m_type = type; }
        public string Name => m_type.FullName;
        public static Class ForName(string name)
        {
            Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null);
            if (t == null) throw new ClassNotFoundException(name);
            return new Class(t);
        }
        public Reflect.Method GetDeclaredMethod(string name, params Class[] parameterTypes)
        {
            string net = char.ToUpperInvariant(name[0]) + name.Substring(1);
            // Matches by name, with the first letter also tried upper-cased, and by parameter
            // count alone, ignoring the types, and also takes inherited public methods, unlike
            // Java, which needs the exact parameter types of a declared method.
            var m = m_type.GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static)
                .FirstOrDefault(x => (x.Name == name || x.Name == net) && x.GetParameters().Length == parameterTypes.Length);
            if (m == null) throw new NoSuchMethodException(name);
            return new Reflect.Method(m);
        }
    }

    public partial class ReflectiveOperationException : Exception { public ReflectiveOperationException(string m) : base(m) { } }
    public partial class ClassNotFoundException : ReflectiveOperationException { public ClassNotFoundException(string m) : base(m) { } }
    public partial class NoSuchMethodException : ReflectiveOperationException { public NoSuchMethodException(string m) : base(m) { } }
}

namespace Java.Lang.Reflect
{
    public sealed partial class Method : Java.Lang.Object
    {
        readonly System.Reflection.MethodInfo m_method;
        internal Method(System.Reflection.MethodInfo m) { m_method = m; }
        public bool Accessible { get; set; }
        public Java.Lang.Object Invoke(Java.Lang.Object receiver, params Java.Lang.Object[] args)
        {
            object r = m_method.Invoke(receiver, args);
            return r as Java.Lang.Object ?? (r is string s ? new Java.Lang.String(s) : r == null ? null : new Java.Lang.Wrapped(r));
        }
    }
}
