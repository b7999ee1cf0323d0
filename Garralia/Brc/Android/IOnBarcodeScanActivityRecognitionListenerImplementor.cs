/*
 * Bridges a Java recognition callback to a .NET event. Each call from Java carries a list and a
 * YuvImage; these are wrapped in event args and passed to Handler, and the Handled flag the
 * handler leaves is returned to Java as the result. __IsEmpty reports whether any handler is
 * attached.
 */
using System;
using Android.Runtime;

namespace Garralia.Brc.Android
{
    /// <summary>
    /// Arguments of BarcodeScanActivityScanParameters.Recognition. Handled is returned to the Java
    /// caller of onActivityRecognitionResults.
    /// </summary>
    public partial class BarcodeScanActivityRecognitionEventArgs : global::System.EventArgs
    {
        public BarcodeScanActivityRecognitionEventArgs(bool handled, global::System.Collections.IList p0, global::Android.Graphics.YuvImage? p1)
        {
            this.handled = handled;
            this.p0 = p0;
            this.p1 = p1;
        }

        bool handled;
        public bool Handled
        {
            get { return handled; }
            set { handled = value; }
        }

        global::System.Collections.IList p0;
        public global::System.Collections.IList P0
        {
            get { return p0; }
        }

        global::Android.Graphics.YuvImage? p1;
        public global::Android.Graphics.YuvImage? P1
        {
            get { return p1; }
        }
    }

    /// <summary>
    /// The Java listener behind the Recognition event: each call raises Handler with the parameters
    /// object as sender. With no handler attached the call answers false.
    /// </summary>
    [global::Android.Runtime.Register("mono/garralia/brc/android/OnBarcodeScanActivityRecognitionListenerImplementor")]
    internal sealed partial class IOnBarcodeScanActivityRecognitionListenerImplementor : global::Java.Lang.Object, IOnBarcodeScanActivityRecognitionListener
    {
        /// <summary>
        /// Passed unchanged as the sender of every Handler call.
        /// </summary>
        object sender;

        public IOnBarcodeScanActivityRecognitionListenerImplementor(object sender)
        {
            this.sender = sender;
        }

#pragma warning disable 0649
        public EventHandler<BarcodeScanActivityRecognitionEventArgs?>? Handler;
#pragma warning restore 0649

        public bool OnActivityRecognitionResults(global::System.Collections.IList p0, global::Android.Graphics.YuvImage? p1)
        {
            // Read once, so a handler removed on another thread between the check and the call is
            // not invoked as null.
            var __h = Handler;
            if (__h == null)
                return false;
            // Handled starts as true, so Java gets true unless a handler clears it; with several
            // handlers the last write wins.
            var __e = new BarcodeScanActivityRecognitionEventArgs(true, p0, p1);
            __h(sender, __e);
            return __e.Handled;
        }

        internal static bool __IsEmpty(IOnBarcodeScanActivityRecognitionListenerImplementor value)
        {
            // True exactly when OnActivityRecognitionResults would answer false without raising
            // anything.
            return value.Handler == null;
        }
    }
}
