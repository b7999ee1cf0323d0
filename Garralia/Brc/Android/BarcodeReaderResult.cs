/*
 * Binds a Java class to a managed peer. One static JniPeerMembers, keyed by the Java class name,
 * supplies the class handle, the threshold values and the instance-method dispatch that both
 * string getters use. Each getter invokes its Java method by name and signature and converts the
 * returned reference to a .NET string.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Garralia.Brc.Android
{
    /// <summary>
    /// One decoded barcode of the last frame, as BarcodeReader.GetResultAt hands it out. Both
    /// properties are read from the Java object on every access.
    /// </summary>
    [global::Android.Runtime.Register("sdt/brc/android/BarcodeReaderResult", DoNotGenerateAcw = true)]
    public class BarcodeReaderResult : global::Java.Lang.Object
    {
        /// <summary>
        /// Shared by all instances; its Java name matches the Register attribute so lookups resolve
        /// against that class.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("sdt/brc/android/BarcodeReaderResult", typeof(BarcodeReaderResult));

        internal static nint class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        protected override nint ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Used when wrapping an existing Java object; transfer tells the peer whether it takes
        /// ownership of the reference.
        /// </summary>
        protected BarcodeReaderResult(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual unsafe string Value
        {
            [global::Android.Runtime.Register("getValue", "()Ljava/lang/String;", "")]
            get
            {
                const string __id = "getValue.()Ljava/lang/String;";
                // The id joins the method name and its JNI signature; null passes no arguments.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod(__id, this, null);
                // TransferLocalRef lets GetString release the local reference after copying the
                // text; the ! only silences the nullable warning.
                return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            }
        }

        public virtual unsafe string TypeName
        {
            [global::Android.Runtime.Register("getTypeName", "()Ljava/lang/String;", "")]
            get
            {
                const string __id = "getTypeName.()Ljava/lang/String;";
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod(__id, this, null);
                // Same call and conversion as Value, for getTypeName.
                return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            }
        }
    }
}
