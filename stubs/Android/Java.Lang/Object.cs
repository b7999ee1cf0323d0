// Stand-in for Java.Lang (Mono.Android): the Java base object with its handle, strings, IRunnable, exceptions.
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    public partial class Object : IJavaObject, IJavaPeerable, IDisposable
    {
        IntPtr m_handle;
        public Object() { SetHandle(JNIEnv.NewHandle(null), JniHandleOwnership.DoNotTransfer); }
        public Object(IntPtr handle, JniHandleOwnership transfer) { if (handle != IntPtr.Zero) SetHandle(handle, transfer); }
        public IntPtr Handle => m_handle;
        public virtual JniPeerMembers JniPeerMembers => null;
        protected virtual IntPtr ThresholdClass => IntPtr.Zero;
        protected virtual Type ThresholdType => GetType();
        public bool IsDisposed { get; private set; }
        protected void SetHandle(IntPtr value, JniHandleOwnership transfer) { m_handle = value; if (value != IntPtr.Zero) JNIEnv.SetPeer(value, this); }
        /// <summary>
        /// Here Dispose only runs Dispose(bool) and sets IsDisposed; the handle and its peer entry
        /// stay, unlike Mono.Android, which releases the Java reference.
        /// </summary>
        public void Dispose() { if (IsDisposed) return; Dispose(true); IsDisposed = true; }
        public void UnregisterFromRuntime() => JNIEnv.RemovePeer(m_handle);
        protected virtual void Dispose(bool disposing) { }
        /// <summary>
        /// The ownership argument is ignored in this stub; the result comes only from
        /// JNIEnv.GetPeer's lookup of the handle.
        /// </summary>
        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class => JNIEnv.GetPeer<T>(handle);
        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class => JNIEnv.GetPeer<T>(handle);
        public static implicit operator Object(string s) => s == null ? null : new String(s);
        public static implicit operator Object(int v) => new Wrapped(v);
        public static implicit operator Object(long v) => new Wrapped(v);
        public static implicit operator Object(bool v) => new Wrapped(v);
        public static implicit operator Object(double v) => new Wrapped(v);
        public static explicit operator string(Object o) => o?.ToString();
        public static explicit operator int(Object o) => Convert.ToInt32(((Wrapped)o).Value);
        public static explicit operator long(Object o) => Convert.ToInt64(((Wrapped)o).Value);
        public static explicit operator bool(Object o) => (bool)((Wrapped)o).Value;
    }

    // A boxed .NET value standing where Java would hold java.lang.Integer etc.
    public partial class Wrapped : Object
    {
        public object Value { get; }
        public Wrapped(object value) { Value = value; }
        public override string ToString() => Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);
        public override bool Equals(object o) => o is Wrapped w && Equals(w.Value, Value);
        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
    }

    public partial interface ICharSequence : IJavaObject, IEnumerable<char>
    {
        char CharAt(int index);
        int Length();
        ICharSequence SubSequenceFormatted(int start, int end);
    }

    public sealed partial class String : Object, ICharSequence
    {
        readonly string m_s;
        public String(string s) { m_s = s ?? ""; }
        public String() : this("") { }
        public char CharAt(int index) => m_s[index];
        public int Length() => m_s.Length;
        public ICharSequence SubSequenceFormatted(int start, int end) => new String(m_s.Substring(start, end - start));
        public override string ToString() => m_s;
        public override bool Equals(object o) => o is String s && s.m_s == m_s;
        public override int GetHashCode() => m_s.GetHashCode();
        public IEnumerator<char> GetEnumerator() => m_s.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => m_s.GetEnumerator();
        public static implicit operator string(String s) => s?.m_s;
    }

    public partial interface IRunnable : IJavaObject { void Run(); }

    public partial class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public Throwable(string message, System.Exception inner) : base(message, inner) { }
    }
    public partial class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }
    public partial class RuntimeException : Exception { public RuntimeException() { } public RuntimeException(string m) : base(m) { } }
    public partial class IllegalArgumentException : RuntimeException { public IllegalArgumentException() { } public IllegalArgumentException(string m) : base(m) { } }
    public partial class Error : Throwable { public Error() { } public Error(string m) : base(m) { } }
    public partial class OutOfMemoryError : Error { public OutOfMemoryError() { } public OutOfMemoryError(string m) : base(m) { } }

    public static partial class JavaSystem
    {
        static readonly DateTime s_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public static long CurrentTimeMillis() => (long)(DateTime.UtcNow - s_epoch).TotalMilliseconds;
    }

    public static partial class Math
    {
        public static int Round(float f) => (int)System.Math.Floor(f + 0.5f);
        public static long Round(double d) => (long)System.Math.Floor(d + 0.5d);
    }
}

namespace Java.Lang
{
    public partial class IllegalStateException : RuntimeException { public IllegalStateException(string m) : base(m) { } }
}
