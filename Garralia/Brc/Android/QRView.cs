/*
 * Exposes a Java view class to C# through JNI. Each public constructor and setter turns its
 * managed arguments into JNI values, calls the matching Java constructor or virtual method by its
 * signature string, and frees any temporary Java string it made. The static _members table is
 * built once for the type and is used by every call to find the Java class and its methods. When
 * C# code overrides a setter, the runtime asks the Get...Handler methods for a delegate, and the
 * n_ methods send calls coming from Java to that managed override. Two listener interfaces
 * describe Java callbacks that receive a list and an optional YUV image.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;
using System.Runtime.Versioning;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Android.Views.InputMethods;
using Android.Graphics;

namespace Garralia.Brc.Android {
    
    [global::Android.Runtime.Register ("garralia/brc/android/QRView", DoNotGenerateAcw=true)]
    public class QRView : global::Android.Views.View {
        /// <summary>
        /// Each delegate stays null until its Get...Handler method first runs, which builds it and
        /// stores it here so later requests reuse the same instance.
        /// </summary>
        static Delegate cb_setLicenseKey_Ljava_lang_String_;
        static Delegate cb_setUpgradeKey_Ljava_lang_String_;
        static Delegate cb_setValue_Ljava_lang_String_I;
        internal static new IntPtr class_ref {
            get {
                // Raw JNI handle of the Java class, read from the shared _members table; the new
                // modifier hides the base View member of the same name.
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get {
                return _members;
            }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
        protected override IntPtr ThresholdClass {
            // Gives the base interop code this class's handle and managed type, so method dispatch
            // treats this type rather than View as the boundary.
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps a Java object that already exists; transfer tells the wrapper whether it takes
        /// over the given JNI reference or only borrows it.
        /// </summary>
        protected QRView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        [global::Android.Runtime.RegisterAttribute (".ctor", "(Landroid/content/Context;)V", "")]
        public unsafe QRView (global::Android.Content.Context p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // When this wrapper is already bound to a Java object, creating a second instance is
            // skipped.
            if (Handle != IntPtr.Zero)
                return;

            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                // A null context reaches Java as a null reference (IntPtr.Zero).
                __args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
                // StartCreateInstance uses GetType(), so a managed subclass gets its own Java
                // type. SetHandle takes ownership of the returned local reference before
                // FinishCreateInstance runs the Java constructor with the same arguments.
                var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;)V", GetType (), __args);
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;)V", this, __args);
            } finally {
                // Keeps the context wrapper reachable until the JNI calls finish, so the handle
                // passed to Java stays valid.
                GC.KeepAlive (p0);
            }
        }

        [global::Android.Runtime.RegisterAttribute (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
        public unsafe QRView (global::Android.Content.Context p0, global::Android.Util.IAttributeSet p1) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            try {
                // Same creation steps as the one-argument constructor; either argument may be null
                // and is then passed to Java as IntPtr.Zero.
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
                __args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
                var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", GetType (), __args);
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", this, __args);
            } finally {
                GC.KeepAlive (p0);
                // Both wrappers must stay reachable until the Java constructor has returned.
                GC.KeepAlive (p1);
            }
        }

        static Delegate GetSetLicenseKey_Ljava_lang_String_Handler ()
        {
            // Called by the runtime when a managed type overrides SetLicenseKey; it returns the
            // cached delegate for n_SetLicenseKey and creates it on the first call.
            if (cb_setLicenseKey_Ljava_lang_String_ == null)
                cb_setLicenseKey_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetLicenseKey_Ljava_lang_String_);
            return cb_setLicenseKey_Ljava_lang_String_;
        }

        static void n_SetLicenseKey_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            // Runs when Java calls setLicenseKey. It finds the managed wrapper without taking over
            // the reference, converts the Java string and then calls the virtual method, so a C#
            // override runs.
            QRView __this = global::Java.Lang.Object.GetObject<Garralia.Brc.Android.QRView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            string? p0 = global::Android.Runtime.JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
            __this.SetLicenseKey (p0);
        }

        [global::Android.Runtime.RegisterAttribute ("setLicenseKey", "(Ljava/lang/String;)V", "GetSetLicenseKey_Ljava_lang_String_Handler")]
        public unsafe virtual void SetLicenseKey (string p0)
        {
            // NewString creates a local Java reference, which the finally block deletes even when
            // the Java call throws; otherwise local references would build up on repeated calls.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_p0);
                // Virtual invocation lets a Java subclass override take effect.
                _members.InstanceMethods.InvokeVirtualVoidMethod ("setLicenseKey.(Ljava/lang/String;)V", this, __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }

        static Delegate GetSetUpgradeKey_Ljava_lang_String_Handler ()
        {
            // Same lazy delegate pattern as the license key handler.
            if (cb_setUpgradeKey_Ljava_lang_String_ == null)
                cb_setUpgradeKey_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetUpgradeKey_Ljava_lang_String_);
            return cb_setUpgradeKey_Ljava_lang_String_;
        }

        static void n_SetUpgradeKey_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            // Routes Java calls to setUpgradeKey to the managed virtual method.
            QRView __this = global::Java.Lang.Object.GetObject<Garralia.Brc.Android.QRView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            string? p0 = global::Android.Runtime.JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
            __this.SetUpgradeKey (p0);
        }

        [global::Android.Runtime.RegisterAttribute ("setUpgradeKey", "(Ljava/lang/String;)V", "GetSetUpgradeKey_Ljava_lang_String_Handler")]
        public unsafe virtual void SetUpgradeKey (string p0)
        {
            // The local string reference is freed in finally, as in SetLicenseKey.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_p0);
                _members.InstanceMethods.InvokeVirtualVoidMethod ("setUpgradeKey.(Ljava/lang/String;)V", this, __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }

        static Delegate GetSetValue_Ljava_lang_String_IHandler ()
        {
            // Uses the PPLI marshal type because this method also takes a Java int after the
            // string.
            if (cb_setValue_Ljava_lang_String_I == null)
                cb_setValue_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_SetValue_Ljava_lang_String_I);
            return cb_setValue_Ljava_lang_String_I;
        }

        static void n_SetValue_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
        {
            QRView __this = global::Java.Lang.Object.GetObject<Garralia.Brc.Android.QRView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            string? p0 = global::Android.Runtime.JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
            // p1 arrives as a plain int, so only the string needs conversion.
            __this.SetValue (p0, p1);
        }

        [global::Android.Runtime.RegisterAttribute ("setValue", "(Ljava/lang/String;I)V", "GetSetValue_Ljava_lang_String_IHandler")]
        public unsafe virtual void SetValue (string p0, int p1)
        {
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue (native_p0);
                // The int goes into the argument array by value; only the string made a local
                // reference that needs freeing.
                __args [1] = new JniArgumentValue (p1);
                _members.InstanceMethods.InvokeVirtualVoidMethod ("setValue.(Ljava/lang/String;I)V", this, __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }

        /// <summary>
        /// Built once when the type is initialized, pairing the Java class name with the managed
        /// type; every member above reads it.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("garralia/brc/android/QRView", typeof (QRView));
    }

    // Metadata.xml XPath interface reference: path="/api/package[@name='garralia.brc.android']/interface[@name='OnBarcodeScanActivityRecognitionListener']"
    [global::Android.Runtime.Register ("garralia/brc/android/OnBarcodeScanActivityRecognitionListener", "", "Garralia.Brc.Android.IOnBarcodeScanActivityRecognitionListenerInvoker")]
    public interface IOnBarcodeScanActivityRecognitionListener : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {
        /// <summary>
        /// The Java callback returns a boolean. p0 arrives as a non-generic IList, and p1 may be
        /// null.
        /// </summary>
        [global::Android.Runtime.Register ("onActivityRecognitionResults", "(Ljava/util/List;Landroid/graphics/YuvImage;)Z", "GetOnActivityRecognitionResults_Ljava_util_List_Landroid_graphics_YuvImage_Handler:Garralia.Brc.Android.IOnBarcodeScanActivityRecognitionListenerInvoker, ValreNor")]
        bool OnActivityRecognitionResults (global::System.Collections.IList p0, global::Android.Graphics.YuvImage? p1);
    }

    // Metadata.xml XPath interface reference: path="/api/package[@name='garralia.brc.android']/interface[@name='OnRecognitionListener']"
    [global::Android.Runtime.Register ("garralia/brc/android/OnRecognitionListener", "", "Garralia.Brc.Android.IOnRecognitionListenerInvoker")]
    public interface IOnRecognitionListener : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {
        /// <summary>
        /// Takes the same arguments as the other listener's callback, but returns nothing.
        /// </summary>
        [global::Android.Runtime.Register ("onRecognitionResults", "(Ljava/util/List;Landroid/graphics/YuvImage;)V", "GetOnRecognitionResults_Ljava_util_List_Landroid_graphics_YuvImage_Handler:Garralia.Brc.Android.IOnRecognitionListenerInvoker, ValreNor")]
        void OnRecognitionResults (global::System.Collections.IList p0, global::Android.Graphics.YuvImage? p1);
    }
}
