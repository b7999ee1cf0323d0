/*
 * Wraps a Java barcode-reading class so C# code can create it, configure it and read its results
 * through JNI. Every public member follows one path: it looks up a Java field or method by an id
 * string in the shared static _members cache, packs its arguments into JNI values and invokes the
 * Java side. The int properties read and write Java static fields on every access. Each bound
 * instance method is paired with a cached delegate, a handler getter and a static n_ method, which
 * together route calls from Java back into a managed override. Array and string arguments are
 * copied into JNI local references, which are released before the call returns.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Android.Content;

namespace Garralia.Brc.Android
{
    /// <summary>
    /// Binds this type to the named Java class. DoNotGenerateAcw = true means no Java callable
    /// wrapper is generated for this type itself, so the Java class it binds must already exist at
    /// runtime.
    /// </summary>
    [global::Android.Runtime.Register("garralia/brc/android/BarcodeReader", DoNotGenerateAcw = true)]
    public class BarcodeReader : global::Java.Lang.Object
    {
        /// <summary>
        /// Each get and set crosses JNI to the Java static field; nothing is cached on the managed
        /// side, so a read always returns the Java value current at that moment.
        /// </summary>
        [global::Android.Runtime.Register("SDTBARCODETYPE_MSI")]
        public static int SdtbarcodetypeMsi
        {
            get
            {
                // The id is the Java field name, a dot, and the JNI type descriptor "I" for int;
                // _members.StaticFields uses it as the key to find the field.
                const string __id = "SDTBARCODETYPE_MSI.I";
                // Every read is a JNI call, so code that checks these values inside a loop should
                // copy them into a local first.
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODETYPE_MSI.I";
                // The setter changes the Java static field itself, so the new value is seen by
                // Java code and by every other reader in the process, not only by this wrapper.
                _members.StaticFields.SetValue(__id, value);
            }
        }

        /// <summary>
        /// Follows the same pattern as SdtbarcodetypeMsi: a live read and write of a Java static
        /// int, keyed by "name.I".
        /// </summary>
        [global::Android.Runtime.Register("SDTBARCODETYPE_PHARMACODE")]
        public static int SdtbarcodetypePharmacode
        {
            get
            {
                const string __id = "SDTBARCODETYPE_PHARMACODE.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODETYPE_PHARMACODE.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        [global::Android.Runtime.Register("SDTBARCODETYPE_UPCE")]
        public static int SdtbarcodetypeUpce
        {
            get
            {
                const string __id = "SDTBARCODETYPE_UPCE.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODETYPE_UPCE.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        /// <summary>
        /// The value comes only from the Java side at runtime; nothing in this wrapper relates it
        /// to the single-type constants around it.
        /// </summary>
        [global::Android.Runtime.Register("SDTBARCODE_ALL_1D")]
        public static int SdtbarcodeAll1d
        {
            get
            {
                const string __id = "SDTBARCODE_ALL_1D.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODE_ALL_1D.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        [global::Android.Runtime.Register("SDTBARCODE_ALL_2D")]
        public static int SdtbarcodeAll2d
        {
            get
            {
                const string __id = "SDTBARCODE_ALL_2D.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODE_ALL_2D.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        [global::Android.Runtime.Register("SDTBARCODE_CODABAR")]
        public static int SdtbarcodeCodabar
        {
            get
            {
                const string __id = "SDTBARCODE_CODABAR.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODE_CODABAR.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        [global::Android.Runtime.Register("SDTBARCODE_CODE11")]
        public static int SdtbarcodeCode11
        {
            get
            {
                const string __id = "SDTBARCODE_CODE11.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODE_CODE11.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        /// <summary>
        /// Same live static-field binding; writing it changes the Java constant for the whole
        /// process.
        /// </summary>
        [global::Android.Runtime.Register("SDTBARCODE_CODE128")]
        public static int SdtbarcodeCode128
        {
            get
            {
                const string __id = "SDTBARCODE_CODE128.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODE_CODE128.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        [global::Android.Runtime.Register("SDTBARCODE_CODE32")]
        public static int SdtbarcodeCode32
        {
            get
            {
                const string __id = "SDTBARCODE_CODE32.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODE_CODE32.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        [global::Android.Runtime.Register("SDTBARCODE_CODE39")]
        public static int SdtbarcodeCode39
        {
            get
            {
                const string __id = "SDTBARCODE_CODE39.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODE_CODE39.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        [global::Android.Runtime.Register("SDTBARCODE_CODE93")]
        public static int SdtbarcodeCode93
        {
            get
            {
                const string __id = "SDTBARCODE_CODE93.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODE_CODE93.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        [global::Android.Runtime.Register("SDTBARCODE_DATAMATRIX")]
        public static int SdtbarcodeDatamatrix
        {
            get
            {
                const string __id = "SDTBARCODE_DATAMATRIX.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODE_DATAMATRIX.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        [global::Android.Runtime.Register("SDTBARCODE_EAN13")]
        public static int SdtbarcodeEan13
        {
            get
            {
                const string __id = "SDTBARCODE_EAN13.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODE_EAN13.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        [global::Android.Runtime.Register("SDTBARCODE_EAN5")]
        public static int SdtbarcodeEan5
        {
            get
            {
                const string __id = "SDTBARCODE_EAN5.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODE_EAN5.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        [global::Android.Runtime.Register("SDTBARCODE_EAN8")]
        public static int SdtbarcodeEan8
        {
            get
            {
                const string __id = "SDTBARCODE_EAN8.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODE_EAN8.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        [global::Android.Runtime.Register("SDTBARCODE_I2OF5")]
        public static int SdtbarcodeI2of5
        {
            get
            {
                const string __id = "SDTBARCODE_I2OF5.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODE_I2OF5.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        [global::Android.Runtime.Register("SDTBARCODE_INTELLIMAIL")]
        public static int SdtbarcodeIntellimail
        {
            get
            {
                const string __id = "SDTBARCODE_INTELLIMAIL.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODE_INTELLIMAIL.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        [global::Android.Runtime.Register("SDTBARCODE_PATCH_CODE")]
        public static int SdtbarcodePatchCode
        {
            get
            {
                const string __id = "SDTBARCODE_PATCH_CODE.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODE_PATCH_CODE.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        [global::Android.Runtime.Register("SDTBARCODE_PDF417")]
        public static int SdtbarcodePdf417
        {
            get
            {
                const string __id = "SDTBARCODE_PDF417.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODE_PDF417.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        [global::Android.Runtime.Register("SDTBARCODE_PLUS2")]
        public static int SdtbarcodePlus2
        {
            get
            {
                const string __id = "SDTBARCODE_PLUS2.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODE_PLUS2.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        [global::Android.Runtime.Register("SDTBARCODE_PLUS5")]
        public static int SdtbarcodePlus5
        {
            get
            {
                const string __id = "SDTBARCODE_PLUS5.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODE_PLUS5.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        [global::Android.Runtime.Register("SDTBARCODE_POSTNET")]
        public static int SdtbarcodePostnet
        {
            get
            {
                const string __id = "SDTBARCODE_POSTNET.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODE_POSTNET.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        /// <summary>
        /// Same live static-field binding as the other barcode type properties.
        /// </summary>
        [global::Android.Runtime.Register("SDTBARCODE_QRCODE")]
        public static int SdtbarcodeQrcode
        {
            get
            {
                const string __id = "SDTBARCODE_QRCODE.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODE_QRCODE.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        [global::Android.Runtime.Register("SDTBARCODE_UNKNOWN")]
        public static int SdtbarcodeUnknown
        {
            get
            {
                const string __id = "SDTBARCODE_UNKNOWN.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODE_UNKNOWN.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        [global::Android.Runtime.Register("SDTBARCODE_UPCA")]
        public static int SdtbarcodeUpca
        {
            get
            {
                const string __id = "SDTBARCODE_UPCA.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODE_UPCA.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        [global::Android.Runtime.Register("SDTBARCODE_UPCB")]
        public static int SdtbarcodeUpcb
        {
            get
            {
                const string __id = "SDTBARCODE_UPCB.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTBARCODE_UPCB.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        /// <summary>
        /// The read-direction properties are ints. SetReadInputDirections takes a long, so any of
        /// these values can be passed to it through implicit widening.
        /// </summary>
        [global::Android.Runtime.Register("SDTREADDIRECTION_ALL")]
        public static int SdtreaddirectionAll
        {
            get
            {
                const string __id = "SDTREADDIRECTION_ALL.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTREADDIRECTION_ALL.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        [global::Android.Runtime.Register("SDTREADDIRECTION_BTT")]
        public static int SdtreaddirectionBtt
        {
            get
            {
                const string __id = "SDTREADDIRECTION_BTT.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTREADDIRECTION_BTT.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        [global::Android.Runtime.Register("SDTREADDIRECTION_LTR")]
        public static int SdtreaddirectionLtr
        {
            get
            {
                const string __id = "SDTREADDIRECTION_LTR.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTREADDIRECTION_LTR.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        [global::Android.Runtime.Register("SDTREADDIRECTION_RTL")]
        public static int SdtreaddirectionRtl
        {
            get
            {
                const string __id = "SDTREADDIRECTION_RTL.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTREADDIRECTION_RTL.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        [global::Android.Runtime.Register("SDTREADDIRECTION_TTB")]
        public static int SdtreaddirectionTtb
        {
            get
            {
                const string __id = "SDTREADDIRECTION_TTB.I";
                return _members.StaticFields.GetInt32Value(__id);
            }
            set
            {
                const string __id = "SDTREADDIRECTION_TTB.I";
                _members.StaticFields.SetValue(__id, value);
            }
        }

        /// <summary>
        /// This is the raw JNI handle of the bound Java class, borrowed from the cache in _members.
        /// Callers must not delete it, because _members still holds it.
        /// </summary>
        internal static nint class_ref
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Hands the runtime the shared member cache, so base-class machinery resolves fields and
        /// methods against this Java class.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            get
            {
                return _members;
            }
        }

        /// <summary>
        /// Together with ThresholdType, this tells the binding runtime which Java class and managed
        /// type this wrapper is the boundary for, and the runtime uses that when dispatching calls
        /// on subclasses.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override nint ThresholdClass
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Returns the managed type recorded in _members, which is BarcodeReader, not the runtime
        /// type of a subclass instance.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override global::System.Type ThresholdType
        {
            get
            {
                return _members.ManagedPeerType;
            }
        }

        /// <summary>
        /// Used by the runtime to wrap a Java object that already exists. The transfer value says
        /// whether the new wrapper takes over the JNI reference or only borrows it.
        /// </summary>
        protected BarcodeReader(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Maps to the Java constructor that takes a Context and a String, as the JNI signature in
        /// the attribute shows.
        /// </summary>
        [global::Android.Runtime.Register(".ctor", "(Landroid/content/Context;Ljava/lang/String;)V", "")]
        public unsafe BarcodeReader(global::Android.Content.Context p0, string p1) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A non-zero handle means a Java peer is already attached, for instance when Java
            // created the object and the runtime is building its managed side. Constructing again
            // would create a second Java object, so the constructor returns early.
            if (((global::Java.Lang.Object)this).Handle != global::System.IntPtr.Zero)
                return;

            // The managed string becomes a Java local reference before the try, so that the
            // finally block can always delete it.
            nint native_p1 = JNIEnv.NewString(p1);
            try
            {
                // Two argument slots on the stack, in constructor order. A null Context is passed
                // as a null JNI reference instead of failing here.
                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                __args[1] = new JniArgumentValue(native_p1);
                // Allocates a Java object for the runtime type of this instance, so a managed
                // subclass gets its own Java peer class rather than the base class.
                var __r = _members.InstanceMethods.StartCreateInstance("(Landroid/content/Context;Ljava/lang/String;)V", ((object)this).GetType(), __args);
                // TransferLocalRef lets the wrapper take over the new local reference as its
                // handle; nothing else may delete that reference afterwards.
                SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
                // Runs the Java constructor with the same arguments on the object whose handle was
                // just set. It must come after SetHandle so the wrapper is already bound when the
                // constructor runs.
                _members.InstanceMethods.FinishCreateInstance("(Landroid/content/Context;Ljava/lang/String;)V", this, __args);
            }
            finally
            {
                // The string reference is deleted even if construction throws. KeepAlive keeps the
                // Context wrapper, and so its handle, from being collected before the JNI call has
                // finished with it.
                JNIEnv.DeleteLocalRef(native_p1);
                GC.KeepAlive(p0);
            }
        }

        /// <summary>
        /// Holds the delegate that Java calls for getResultsCount. It is built on first request and
        /// reused after that.
        /// </summary>
        static Delegate cb_getResultsCount;
#pragma warning disable 0169
        /// <summary>
        /// This getter is named as the third argument of the Register attribute on ResultsCount.
        /// The runtime finds it by that name when a managed subclass overrides the member, and no
        /// C# code calls it directly.
        /// </summary>
        static Delegate GetGetResultsCountHandler()
        {
            if (cb_getResultsCount == null)
                cb_getResultsCount = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, int>)n_GetResultsCount);
            return cb_getResultsCount;
        }

        /// <summary>
        /// Entry point for calls from Java. It finds the managed wrapper for native__this without
        /// taking over the reference, because JNI owns its arguments, and then reads the virtual
        /// property so that a managed override runs.
        /// </summary>
        static int n_GetResultsCount(IntPtr jnienv, IntPtr native__this)
        {
            global::Garralia.Brc.Android.BarcodeReader __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeReader>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return __this.ResultsCount;
        }
#pragma warning restore 0169

        /// <summary>
        /// Each read makes a JNI call. When looping over results with GetResultAt, read the count
        /// once before the loop instead of on every step.
        /// </summary>
        public virtual unsafe int ResultsCount
        {
            [global::Android.Runtime.Register("getResultsCount", "()I", "GetGetResultsCountHandler")]
            get
            {
                // The id is the method name plus the JNI signature: "()I" means no arguments and
                // an int result.
                const string __id = "getResultsCount.()I";

                // A virtual invoke, so a Java subclass override of getResultsCount is the one that
                // runs.
                var __rm = _members.InstanceMethods.InvokeVirtualInt32Method(__id, this, null);
                return __rm;
            }
        }

        /// <summary>
        /// Cached callback delegate for the Java finalize method, built lazily in the same way as
        /// the other handlers.
        /// </summary>
        static Delegate cb_finalize;
#pragma warning disable 0169
        static Delegate GetFinalizeHandler()
        {
            if (cb_finalize == null)
                cb_finalize = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr>)n_Finalize);
            return cb_finalize;
        }

        /// <summary>
        /// Finds the managed wrapper for the Java object and calls its bound Finalize method.
        /// </summary>
        static void n_Finalize(IntPtr jnienv, IntPtr native__this)
        {
            global::Garralia.Brc.Android.BarcodeReader __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeReader>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            __this.Finalize();
        }
#pragma warning restore 0169

        /// <summary>
        /// This is an ordinary virtual method bound to Java finalize. It is not the C# finalizer,
        /// and calling it runs the Java method at once.
        /// </summary>
        [global::Android.Runtime.Register("finalize", "()V", "GetFinalizeHandler")]
        public virtual unsafe void Finalize()
        {
            const string __id = "finalize.()V";

            // Null is passed as the argument pointer because the Java method takes no parameters.
            _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, null);
        }

        /// <summary>
        /// Cached callback delegate for getResultAt, built on first request.
        /// </summary>
        static Delegate cb_getResultAt_I;
#pragma warning disable 0169
        static Delegate GetGetResultAt_IHandler()
        {
            if (cb_getResultAt_I == null)
                cb_getResultAt_I = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, int, IntPtr>)n_GetResultAt_I);
            return cb_getResultAt_I;
        }

        /// <summary>
        /// The managed override returns a wrapper. ToLocalJniHandle gives Java a fresh local
        /// reference to that wrapper, which Java then owns within its current frame.
        /// </summary>
        static IntPtr n_GetResultAt_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            global::Garralia.Brc.Android.BarcodeReader __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeReader>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return JNIEnv.ToLocalJniHandle(__this.GetResultAt(p0));
        }
#pragma warning restore 0169

        /// <summary>
        /// The signature "(I)L...;" means an int goes in and a Java object reference of the named
        /// class comes out.
        /// </summary>
        [global::Android.Runtime.Register("getResultAt", "(I)Lsdt/brc/android/BarcodeReaderResult;", "GetGetResultAt_IHandler")]
        public virtual unsafe global::Garralia.Brc.Android.BarcodeReaderResult GetResultAt(int p0)
        {
            const string __id = "getResultAt.(I)Lsdt/brc/android/BarcodeReaderResult;";
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(p0);
            var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod(__id, this, __args);
            // TransferLocalRef hands the local reference returned by Java to the new or existing
            // wrapper, so this method does not delete it.
            return global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeReaderResult>(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
        }

        /// <summary>
        /// Cached callback delegate for the byte-array overload of readRGBBuffer.
        /// </summary>
        static Delegate cb_readRGBBuffer_arrayBIII;
#pragma warning disable 0169
        static Delegate GetReadRGBBuffer_arrayBIIIHandler()
        {
            if (cb_readRGBBuffer_arrayBIII == null)
                cb_readRGBBuffer_arrayBIII = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr, int, int, int, int>)n_ReadRGBBuffer_arrayBIII);
            return cb_readRGBBuffer_arrayBIII;
        }

        /// <summary>
        /// Copies the Java array into a new managed array and calls the override. Afterwards it
        /// copies the contents back, so that writes made by the managed code reach the original
        /// Java array. The null check skips the copy-back when no array was obtained.
        /// </summary>
        static int n_ReadRGBBuffer_arrayBIII(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, int p2, int p3)
        {
            global::Garralia.Brc.Android.BarcodeReader __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeReader>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            byte[] p0 = (byte[])JNIEnv.GetArray(native_p0, JniHandleOwnership.DoNotTransfer, typeof(byte));
            int __ret = __this.ReadRGBBuffer(p0, p1, p2, p3);
            if (p0 != null)
                JNIEnv.CopyArray(p0, native_p0);
            return __ret;
        }
#pragma warning restore 0169

        /// <summary>
        /// The JNI signature "([BIII)I" takes a byte array and three ints and returns an int.
        /// </summary>
        [global::Android.Runtime.Register("readRGBBuffer", "([BIII)I", "GetReadRGBBuffer_arrayBIIIHandler")]
        public virtual unsafe int ReadRGBBuffer(byte[]? p0, int p1, int p2, int p3)
        {
            const string __id = "readRGBBuffer.([BIII)I";
            // NewArray copies the whole managed array into a new Java array, and the finally block
            // copies it back again. For a 1,000,000-byte buffer, that moves 2,000,000 bytes across
            // JNI on each call.
            nint native_p0 = JNIEnv.NewArray(p0);
            try
            {
                // The three ints go to Java unchanged and in order; their meaning is set by the
                // Java method, not here.
                JniArgumentValue* __args = stackalloc JniArgumentValue[4];
                __args[0] = new JniArgumentValue(native_p0);
                __args[1] = new JniArgumentValue(p1);
                __args[2] = new JniArgumentValue(p2);
                __args[3] = new JniArgumentValue(p3);
                var __rm = _members.InstanceMethods.InvokeVirtualInt32Method(__id, this, __args);
                return __rm;
            }
            finally
            {
                // The copy-back runs whether the Java call returns or throws, so any changes Java
                // made to the array reach the managed array. The local reference is then released.
                if (p0 != null)
                {
                    JNIEnv.CopyArray(native_p0, p0);
                    JNIEnv.DeleteLocalRef(native_p0);
                }
                // Keeps the managed array reachable until the copy-back and release are done.
                GC.KeepAlive(p0);
            }
        }

        static Delegate cb_readRGBBufferInt_arrayIII;
#pragma warning disable 0169
        static Delegate GetReadRGBBufferInt_arrayIIIHandler()
        {
            if (cb_readRGBBufferInt_arrayIII == null)
                cb_readRGBBufferInt_arrayIII = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr, int, int, int>)n_ReadRGBBufferInt_arrayIII);
            return cb_readRGBBufferInt_arrayIII;
        }

        /// <summary>
        /// Works like the byte handler, but for int arrays, with one fewer int argument.
        /// </summary>
        static int n_ReadRGBBufferInt_arrayIII(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, int p2)
        {
            global::Garralia.Brc.Android.BarcodeReader __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeReader>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            int[] p0 = (int[])JNIEnv.GetArray(native_p0, JniHandleOwnership.DoNotTransfer, typeof(int));
            int __ret = __this.ReadRGBBufferInt(p0, p1, p2);
            if (p0 != null)
                JNIEnv.CopyArray(p0, native_p0);
            return __ret;
        }
#pragma warning restore 0169

        /// <summary>
        /// The int-array overload, with JNI signature "([III)I". Its parameter is not marked
        /// nullable, but null is handled in the same way as in the byte overload.
        /// </summary>
        [global::Android.Runtime.Register("readRGBBufferInt", "([III)I", "GetReadRGBBufferInt_arrayIIIHandler")]
        public virtual unsafe int ReadRGBBufferInt(int[] p0, int p1, int p2)
        {
            const string __id = "readRGBBufferInt.([III)I";
            // Copy cost example: an array of 640 × 480 = 307,200 ints is 1,228,800 bytes, and it
            // is copied into Java here and back again in the finally block.
            nint native_p0 = JNIEnv.NewArray(p0);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[3];
                __args[0] = new JniArgumentValue(native_p0);
                __args[1] = new JniArgumentValue(p1);
                __args[2] = new JniArgumentValue(p2);
                var __rm = _members.InstanceMethods.InvokeVirtualInt32Method(__id, this, __args);
                return __rm;
            }
            finally
            {
                if (p0 != null)
                {
                    // Copies Java-side writes back into the caller's array before the local
                    // reference is deleted; the order matters, because the array cannot be read
                    // once it is deleted.
                    JNIEnv.CopyArray(native_p0, p0);
                    JNIEnv.DeleteLocalRef(native_p0);
                }
                GC.KeepAlive(p0);
            }
        }

        /// <summary>
        /// Cached callback delegate for setActiveScanRectangle.
        /// </summary>
        static Delegate cb_setActiveScanRectangle_IIII;
#pragma warning disable 0169
        static Delegate GetSetActiveScanRectangle_IIIIHandler()
        {
            if (cb_setActiveScanRectangle_IIII == null)
                cb_setActiveScanRectangle_IIII = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int, int, int, int>)n_SetActiveScanRectangle_IIII);
            return cb_setActiveScanRectangle_IIII;
        }

        static void n_SetActiveScanRectangle_IIII(IntPtr jnienv, IntPtr native__this, int p0, int p1, int p2, int p3)
        {
            global::Garralia.Brc.Android.BarcodeReader __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeReader>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            __this.SetActiveScanRectangle(p0, p1, p2, p3);
        }
#pragma warning restore 0169

        /// <summary>
        /// The four ints are passed straight through in order. The wrapper does no range check, so
        /// any limits on the rectangle are enforced only on the Java side.
        /// </summary>
        [global::Android.Runtime.Register("setActiveScanRectangle", "(IIII)V", "GetSetActiveScanRectangle_IIIIHandler")]
        public virtual unsafe void SetActiveScanRectangle(int p0, int p1, int p2, int p3)
        {
            const string __id = "setActiveScanRectangle.(IIII)V";
            JniArgumentValue* __args = stackalloc JniArgumentValue[4];
            __args[0] = new JniArgumentValue(p0);
            __args[1] = new JniArgumentValue(p1);
            __args[2] = new JniArgumentValue(p2);
            __args[3] = new JniArgumentValue(p3);
            _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
        }

        /// <summary>
        /// Cached callback delegate for setCameraSource.
        /// </summary>
        static Delegate cb_setCameraSource_Z;
#pragma warning disable 0169
        static Delegate GetSetCameraSource_ZHandler()
        {
            if (cb_setCameraSource_Z == null)
                cb_setCameraSource_Z = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, bool>)n_SetCameraSource_Z);
            return cb_setCameraSource_Z;
        }

        static void n_SetCameraSource_Z(IntPtr jnienv, IntPtr native__this, bool p0)
        {
            global::Garralia.Brc.Android.BarcodeReader __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeReader>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            __this.SetCameraSource(p0);
        }
#pragma warning restore 0169

        /// <summary>
        /// The JNI descriptor Z is a Java boolean, and the C# bool is passed to it directly.
        /// </summary>
        [global::Android.Runtime.Register("setCameraSource", "(Z)V", "GetSetCameraSource_ZHandler")]
        public virtual unsafe void SetCameraSource(bool p0)
        {
            const string __id = "setCameraSource.(Z)V";
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
        }

        /// <summary>
        /// Cached callback delegate for setExpectedBarcodesCount.
        /// </summary>
        static Delegate cb_setExpectedBarcodesCount_I;
#pragma warning disable 0169
        static Delegate GetSetExpectedBarcodesCount_IHandler()
        {
            if (cb_setExpectedBarcodesCount_I == null)
                cb_setExpectedBarcodesCount_I = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int>)n_SetExpectedBarcodesCount_I);
            return cb_setExpectedBarcodesCount_I;
        }

        static void n_SetExpectedBarcodesCount_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            global::Garralia.Brc.Android.BarcodeReader __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeReader>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            __this.SetExpectedBarcodesCount(p0);
        }
#pragma warning restore 0169

        /// <summary>
        /// The count is passed unchanged; zero, negative or very large values reach Java without
        /// any check here.
        /// </summary>
        [global::Android.Runtime.Register("setExpectedBarcodesCount", "(I)V", "GetSetExpectedBarcodesCount_IHandler")]
        public virtual unsafe void SetExpectedBarcodesCount(int p0)
        {
            const string __id = "setExpectedBarcodesCount.(I)V";
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
        }

        /// <summary>
        /// Cached callback delegate for setLicenseUpgradeKey.
        /// </summary>
        static Delegate cb_setLicenseUpgradeKey_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetSetLicenseUpgradeKey_Ljava_lang_String_Handler()
        {
            if (cb_setLicenseUpgradeKey_Ljava_lang_String_ == null)
                cb_setLicenseUpgradeKey_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_SetLicenseUpgradeKey_Ljava_lang_String_);
            return cb_setLicenseUpgradeKey_Ljava_lang_String_;
        }

        /// <summary>
        /// GetString copies the Java string into a managed string. DoNotTransfer leaves the
        /// argument reference to JNI, which owns it.
        /// </summary>
        static void n_SetLicenseUpgradeKey_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Garralia.Brc.Android.BarcodeReader __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeReader>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer)!;
            __this.SetLicenseUpgradeKey(p0);
        }
#pragma warning restore 0169

        /// <summary>
        /// Passes a string to Java; a null string is accepted by the signature.
        /// </summary>
        [global::Android.Runtime.Register("setLicenseUpgradeKey", "(Ljava/lang/String;)V", "GetSetLicenseUpgradeKey_Ljava_lang_String_Handler")]
        public virtual unsafe void SetLicenseUpgradeKey(string? p0)
        {
            const string __id = "setLicenseUpgradeKey.(Ljava/lang/String;)V";
            // The Java string is created before the try, so the finally block can release it even
            // if the Java call throws. Without that, repeated calls would keep adding local
            // references.
            nint native_p0 = JNIEnv.NewString(p0);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_p0);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_p0);
            }
        }

        /// <summary>
        /// Cached callback delegate for setReadInputDirections.
        /// </summary>
        static Delegate cb_setReadInputDirections_J;
#pragma warning disable 0169
        static Delegate GetSetReadInputDirections_JHandler()
        {
            if (cb_setReadInputDirections_J == null)
                cb_setReadInputDirections_J = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, long>)n_SetReadInputDirections_J);
            return cb_setReadInputDirections_J;
        }

        static void n_SetReadInputDirections_J(IntPtr jnienv, IntPtr native__this, long p0)
        {
            global::Garralia.Brc.Android.BarcodeReader __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeReader>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            __this.SetReadInputDirections(p0);
        }
#pragma warning restore 0169

        /// <summary>
        /// J is the JNI descriptor for a Java long. The int read-direction properties widen to long
        /// implicitly when passed here.
        /// </summary>
        [global::Android.Runtime.Register("setReadInputDirections", "(J)V", "GetSetReadInputDirections_JHandler")]
        public virtual unsafe void SetReadInputDirections(long p0)
        {
            const string __id = "setReadInputDirections.(J)V";
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
        }

        /// <summary>
        /// Cached callback delegate for setReadInputTypes.
        /// </summary>
        static Delegate cb_setReadInputTypes_J;
#pragma warning disable 0169
        static Delegate GetSetReadInputTypes_JHandler()
        {
            if (cb_setReadInputTypes_J == null)
                cb_setReadInputTypes_J = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, long>)n_SetReadInputTypes_J);
            return cb_setReadInputTypes_J;
        }

        static void n_SetReadInputTypes_J(IntPtr jnienv, IntPtr native__this, long p0)
        {
            global::Garralia.Brc.Android.BarcodeReader __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeReader>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            __this.SetReadInputTypes(p0);
        }
#pragma warning restore 0169

        /// <summary>
        /// Takes a Java long. The int barcode type properties widen to long implicitly and are
        /// passed through without a check.
        /// </summary>
        [global::Android.Runtime.Register("setReadInputTypes", "(J)V", "GetSetReadInputTypes_JHandler")]
        public virtual unsafe void SetReadInputTypes(long p0)
        {
            const string __id = "setReadInputTypes.(J)V";
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
        }

        /// <summary>
        /// The one member cache for this class, built from the JNI class name and the managed type.
        /// Every field and method id string used above is looked up through it, so it must match
        /// the Java class the attribute on the type binds.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("garralia/brc/android/BarcodeReader", typeof(BarcodeReader));
    }
}
