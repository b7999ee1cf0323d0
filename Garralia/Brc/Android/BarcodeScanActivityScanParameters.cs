/*
 * Exposes a Java scan-settings object to managed code and lets the Java side call back into
 * managed overrides. Each property accessor and SetCustomScanArea calls the matching Java virtual
 * method through the shared _members table, converting ints, bools, floats, longs, strings and
 * objects into JNI argument values on the way in and back into managed values on the way out. The
 * static n_ methods run the opposite way: Java reaches them through delegates that the cb_ fields
 * cache, and each one looks up the managed peer from the native handle and forwards to the managed
 * member, so a managed subclass's override runs. The Recognition event is built on the
 * RecognitionListener property: one implementor object, held weakly, is installed as the listener,
 * and handlers are added to it and removed from it.
 */
using System;
using Android.Runtime;
using Android.Views;
using Java.Interop;

namespace Garralia.Brc.Android {
	// Metadata.xml XPath class reference: path="/api/package[@name='garralia.brc.android']/class[@name='BarcodeScanActivityScanParameters']"
	[global::Android.Runtime.Register ("garralia/brc/android/BarcodeScanActivityScanParameters", DoNotGenerateAcw=true)]
	public class BarcodeScanActivityScanParameters : global::Java.Lang.Object {
		/// <summary>
		/// One static lookup table per managed type, keyed by the Java class name, that every
		/// constructor, property and method in this class goes through. The "name.signature"
		/// strings held in the __id constants select the Java method or constructor from it, so a
		/// typo in one of those strings breaks only that member, and only when it is called.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("garralia/brc/android/BarcodeScanActivityScanParameters", typeof (BarcodeScanActivityScanParameters));

		/// <summary>
		/// Raw JNI handle of the Java class. It is read from the same table, so it stays valid for
		/// as long as _members does.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Returns this type's table rather than the base class's, so the base Java.Lang.Object
			// machinery resolves members against this Java class.
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			// The class handle the runtime compares against when it dispatches calls for instances
			// of this type. It is the same handle that class_ref returns.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			// The managed counterpart of ThresholdClass, which is this wrapper type as it was
			// registered with _members.
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps a Java object that already exists instead of creating one. transfer tells the
		/// wrapper whether to take over the reference (for example, a local reference that it then
		/// owns) or to leave it with the caller. GetObject relies on this constructor when Java
		/// hands back an instance that has no managed wrapper yet.
		/// </summary>
		protected BarcodeScanActivityScanParameters (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='garralia.brc.android']/class[@name='BarcodeScanActivityScanParameters']/constructor[@name='BarcodeScanActivityScanParameters' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe BarcodeScanActivityScanParameters () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle is already present when the Java side created the object first and the
			// runtime is now building its managed peer. Returning here avoids creating a second
			// Java object for the same wrapper.
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "()V";
			// Starts creating the Java object through its no-argument constructor, passing no
			// arguments.
			var __o = _members.InstanceMethods.StartCreateInstance (__id, GetType (), null);
			// Attaches the new Java reference to this wrapper and lets the wrapper own that local
			// reference. This has to happen before FinishCreateInstance, so that the finishing
			// step works on this wrapper's Java object.
			SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='garralia.brc.android']/class[@name='BarcodeScanActivityScanParameters']/constructor[@name='BarcodeScanActivityScanParameters' and count(parameter)=1 and parameter[1][@type='garralia.brc.android.BarcodeScanActivityScanParameters']]"
		[global::Android.Runtime.Register (".ctor", "(Lsdt/brc/android/BarcodeScanActivityScanParameters;)V", "")]
		public unsafe BarcodeScanActivityScanParameters (global::Garralia.Brc.Android.BarcodeScanActivityScanParameters p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same guard as the no-argument constructor: when the runtime is activating this peer
			// for an existing Java object, no new object is created and p0 is ignored.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null p0 reaches Java as a null reference. Otherwise the Java handle of the
				// other wrapper is passed to the Java constructor that takes another instance of
				// this class.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				const string __id = "(Lsdt/brc/android/BarcodeScanActivityScanParameters;)V";
				var __o = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// Keeps p0 reachable until the Java constructor has finished with its handle.
				// Without this, the garbage collector could finalize p0 after its handle was read
				// and release the reference while Java was still using it.
				global::System.GC.KeepAlive (p0);
			}
		}

		static Delegate? cb_getBarcodeTypes;
		/// <summary>
		/// Builds the callback delegate on first request and returns the cached one after that. The
		/// name of this method appears in the Register attribute on the BarcodeTypes getter, which
		/// is how the runtime finds it when it binds Java's getBarcodeTypes to managed code.
		/// </summary>
		static Delegate GetGetBarcodeTypesHandler ()
		{
			if (cb_getBarcodeTypes is null)
				cb_getBarcodeTypes = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetBarcodeTypes);
			return cb_getBarcodeTypes;
		}

		/// <summary>
		/// Runs when Java calls getBarcodeTypes on an instance whose managed type overrides
		/// BarcodeTypes. It reads the virtual managed property, so the override's value goes back
		/// to Java as an int.
		/// </summary>
		static int n_GetBarcodeTypes (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer is used because the native__this reference belongs to the calling JNI
			// frame: the wrapper may use it but must not delete it.
			global::Garralia.Brc.Android.BarcodeScanActivityScanParameters __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeScanActivityScanParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.BarcodeTypes;
		}

		static Delegate? cb_setBarcodeTypes_I;
		static Delegate GetSetBarcodeTypes_IHandler ()
		{
			if (cb_setBarcodeTypes_I is null)
				cb_setBarcodeTypes_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetBarcodeTypes_I);
			return cb_setBarcodeTypes_I;
		}

		/// <summary>
		/// Reverse path for setBarcodeTypes. The int Java passed is assigned to the managed
		/// property, which in the base class calls back into Java through the setter below.
		/// </summary>
		static void n_SetBarcodeTypes_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Garralia.Brc.Android.BarcodeScanActivityScanParameters __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeScanActivityScanParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.BarcodeTypes = p0;
		}

		public virtual unsafe int BarcodeTypes {
			// Metadata.xml XPath method reference: path="/api/package[@name='garralia.brc.android']/class[@name='BarcodeScanActivityScanParameters']/method[@name='getBarcodeTypes' and count(parameter)=0]"
			[Register ("getBarcodeTypes", "()I", "GetGetBarcodeTypesHandler")]
			get {
				const string __id = "getBarcodeTypes.()I";
				// Calls Java's getBarcodeTypes with no arguments. Because the call is virtual, a
				// Java subclass's override answers it.
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='garralia.brc.android']/class[@name='BarcodeScanActivityScanParameters']/method[@name='setBarcodeTypes' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setBarcodeTypes", "(I)V", "GetSetBarcodeTypes_IHandler")]
			set {
				const string __id = "setBarcodeTypes.(I)V";
				// One argument slot on the stack, needed only for the length of the call. Any int
				// value passes through unchanged: no range is checked on this side.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			}
		}

		static Delegate? cb_getEnableFlashLight;
		static Delegate GetGetEnableFlashLightHandler ()
		{
			if (cb_getEnableFlashLight is null)
				cb_getEnableFlashLight = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_GetEnableFlashLight);
			return cb_getEnableFlashLight;
		}

		/// <summary>
		/// Java boolean (Z) callback for getEnableFlashLight. It returns the managed property, so a
		/// managed override decides the value Java sees.
		/// </summary>
		static bool n_GetEnableFlashLight (IntPtr jnienv, IntPtr native__this)
		{
			global::Garralia.Brc.Android.BarcodeScanActivityScanParameters __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeScanActivityScanParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.EnableFlashLight;
		}

		static Delegate? cb_setEnableFlashLight_Z;
		static Delegate GetSetEnableFlashLight_ZHandler ()
		{
			if (cb_setEnableFlashLight_Z is null)
				cb_setEnableFlashLight_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_SetEnableFlashLight_Z);
			return cb_setEnableFlashLight_Z;
		}

		/// <summary>
		/// Assigns the flag Java passed to the managed EnableFlashLight property.
		/// </summary>
		static void n_SetEnableFlashLight_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Garralia.Brc.Android.BarcodeScanActivityScanParameters __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeScanActivityScanParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.EnableFlashLight = p0;
		}

		public virtual unsafe bool EnableFlashLight {
			// Metadata.xml XPath method reference: path="/api/package[@name='garralia.brc.android']/class[@name='BarcodeScanActivityScanParameters']/method[@name='getEnableFlashLight' and count(parameter)=0]"
			[Register ("getEnableFlashLight", "()Z", "GetGetEnableFlashLightHandler")]
			get {
				const string __id = "getEnableFlashLight.()Z";
				// Reads the Java flag through a virtual boolean call, with no arguments.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='garralia.brc.android']/class[@name='BarcodeScanActivityScanParameters']/method[@name='setEnableFlashLight' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setEnableFlashLight", "(Z)V", "GetSetEnableFlashLight_ZHandler")]
			set {
				const string __id = "setEnableFlashLight.(Z)V";
				// Packs the bool into the single JNI argument that setEnableFlashLight takes.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			}
		}

		static Delegate? cb_isCustomScanArea;
		static Delegate GetIsCustomScanAreaHandler ()
		{
			if (cb_isCustomScanArea is null)
				cb_isCustomScanArea = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsCustomScanArea);
			return cb_isCustomScanArea;
		}

		/// <summary>
		/// Callback for isCustomScanArea. Only a getter is bound for this property, so Java can
		/// read it through the managed peer but no managed setter exists to forward to.
		/// </summary>
		static bool n_IsCustomScanArea (IntPtr jnienv, IntPtr native__this)
		{
			global::Garralia.Brc.Android.BarcodeScanActivityScanParameters __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeScanActivityScanParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.IsCustomScanArea;
		}

		public virtual unsafe bool IsCustomScanArea {
			// Metadata.xml XPath method reference: path="/api/package[@name='garralia.brc.android']/class[@name='BarcodeScanActivityScanParameters']/method[@name='isCustomScanArea' and count(parameter)=0]"
			[Register ("isCustomScanArea", "()Z", "GetIsCustomScanAreaHandler")]
			get {
				// Read-only property: whatever value Java returns is passed through as-is.
				const string __id = "isCustomScanArea.()Z";
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		static Delegate? cb_getLicenseKey;
		static Delegate GetGetLicenseKeyHandler ()
		{
			if (cb_getLicenseKey is null)
				cb_getLicenseKey = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetLicenseKey);
			return cb_getLicenseKey;
		}

		/// <summary>
		/// Hands the managed LicenseKey back to Java as a freshly created Java string local
		/// reference. Java receives that new reference as the method's result.
		/// </summary>
		static IntPtr n_GetLicenseKey (IntPtr jnienv, IntPtr native__this)
		{
			global::Garralia.Brc.Android.BarcodeScanActivityScanParameters __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeScanActivityScanParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.LicenseKey);
		}

		static Delegate? cb_setLicenseKey_Ljava_lang_String_;
		static Delegate GetSetLicenseKey_Ljava_lang_String_Handler ()
		{
			if (cb_setLicenseKey_Ljava_lang_String_ is null)
				cb_setLicenseKey_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetLicenseKey_Ljava_lang_String_);
			return cb_setLicenseKey_Ljava_lang_String_;
		}

		static void n_SetLicenseKey_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Garralia.Brc.Android.BarcodeScanActivityScanParameters __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeScanActivityScanParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Copies the Java string argument into a managed string. DoNotTransfer leaves the
			// argument reference with the JNI caller, which releases it when the call returns.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.LicenseKey = p0;
		}

		public virtual unsafe string LicenseKey {
			// Metadata.xml XPath method reference: path="/api/package[@name='garralia.brc.android']/class[@name='BarcodeScanActivityScanParameters']/method[@name='getLicenseKey' and count(parameter)=0]"
			[Register ("getLicenseKey", "()Ljava/lang/String;", "GetGetLicenseKeyHandler")]
			get {
				const string __id = "getLicenseKey.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// TransferLocalRef makes GetString take over the local reference that the Java
				// call returned. After the characters are copied it deletes that reference, so
				// repeated reads do not pile up local references.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='garralia.brc.android']/class[@name='BarcodeScanActivityScanParameters']/method[@name='setLicenseKey' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setLicenseKey", "(Ljava/lang/String;)V", "GetSetLicenseKey_Ljava_lang_String_Handler")]
			set {
				const string __id = "setLicenseKey.(Ljava/lang/String;)V";
				// Creates a Java string local reference for the call. The setter owns it, which is
				// why the finally block deletes it.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Runs whether the Java call returns or throws, so each set releases exactly
					// the one local reference it created and the JNI local-reference table does
					// not fill up with repeated assignments.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		static Delegate? cb_getLicenseUpgradeKey;
		static Delegate GetGetLicenseUpgradeKeyHandler ()
		{
			if (cb_getLicenseUpgradeKey is null)
				cb_getLicenseUpgradeKey = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetLicenseUpgradeKey);
			return cb_getLicenseUpgradeKey;
		}

		/// <summary>
		/// Same string round trip as n_GetLicenseKey, applied to LicenseUpgradeKey.
		/// </summary>
		static IntPtr n_GetLicenseUpgradeKey (IntPtr jnienv, IntPtr native__this)
		{
			global::Garralia.Brc.Android.BarcodeScanActivityScanParameters __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeScanActivityScanParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.LicenseUpgradeKey);
		}

		static Delegate? cb_setLicenseUpgradeKey_Ljava_lang_String_;
		static Delegate GetSetLicenseUpgradeKey_Ljava_lang_String_Handler ()
		{
			if (cb_setLicenseUpgradeKey_Ljava_lang_String_ is null)
				cb_setLicenseUpgradeKey_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetLicenseUpgradeKey_Ljava_lang_String_);
			return cb_setLicenseUpgradeKey_Ljava_lang_String_;
		}

		static void n_SetLicenseUpgradeKey_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// Resolves the peer, copies the Java string argument without taking ownership of its
			// reference, and forwards it to the managed setter.
			global::Garralia.Brc.Android.BarcodeScanActivityScanParameters __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeScanActivityScanParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.LicenseUpgradeKey = p0;
		}

		public virtual unsafe string LicenseUpgradeKey {
			// Metadata.xml XPath method reference: path="/api/package[@name='garralia.brc.android']/class[@name='BarcodeScanActivityScanParameters']/method[@name='getLicenseUpgradeKey' and count(parameter)=0]"
			[Register ("getLicenseUpgradeKey", "()Ljava/lang/String;", "GetGetLicenseUpgradeKeyHandler")]
			get {
				const string __id = "getLicenseUpgradeKey.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Consumes the returned local reference while it converts the Java string to a
				// managed string.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='garralia.brc.android']/class[@name='BarcodeScanActivityScanParameters']/method[@name='setLicenseUpgradeKey' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setLicenseUpgradeKey", "(Ljava/lang/String;)V", "GetSetLicenseUpgradeKey_Ljava_lang_String_Handler")]
			set {
				const string __id = "setLicenseUpgradeKey.(Ljava/lang/String;)V";
				// The local reference created here is released in the finally block below, whether
				// or not the Java call throws, as in the LicenseKey setter.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		static Delegate? cb_getOverlayView;
		static Delegate GetGetOverlayViewHandler ()
		{
			if (cb_getOverlayView is null)
				cb_getOverlayView = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetOverlayView);
			return cb_getOverlayView;
		}

		/// <summary>
		/// Returns the managed OverlayView to Java as a new local reference to its underlying Java
		/// object.
		/// </summary>
		static IntPtr n_GetOverlayView (IntPtr jnienv, IntPtr native__this)
		{
			global::Garralia.Brc.Android.BarcodeScanActivityScanParameters __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeScanActivityScanParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.OverlayView);
		}

		static Delegate? cb_setOverlayView_Landroid_view_View_;
		static Delegate GetSetOverlayView_Landroid_view_View_Handler ()
		{
			if (cb_setOverlayView_Landroid_view_View_ is null)
				cb_setOverlayView_Landroid_view_View_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetOverlayView_Landroid_view_View_);
			return cb_setOverlayView_Landroid_view_View_;
		}

		static void n_SetOverlayView_Landroid_view_View_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Garralia.Brc.Android.BarcodeScanActivityScanParameters __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeScanActivityScanParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Finds the managed wrapper for the Java View that was passed in, or creates one,
			// without taking ownership of the caller's reference.
			global::Android.Views.View p0 = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.OverlayView = p0;
		}

		public virtual unsafe global::Android.Views.View OverlayView {
			// Metadata.xml XPath method reference: path="/api/package[@name='garralia.brc.android']/class[@name='BarcodeScanActivityScanParameters']/method[@name='getOverlayView' and count(parameter)=0]"
			[Register ("getOverlayView", "()Landroid/view/View;", "GetGetOverlayViewHandler")]
			get {
				const string __id = "getOverlayView.()Landroid/view/View;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// GetObject returns the managed wrapper already tied to that Java object if one
				// exists, and otherwise creates one. TransferLocalRef lets it consume the local
				// reference that the call returned.
				return global::Java.Lang.Object.GetObject<global::Android.Views.View> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='garralia.brc.android']/class[@name='BarcodeScanActivityScanParameters']/method[@name='setOverlayView' and count(parameter)=1 and parameter[1][@type='android.view.View']]"
			[Register ("setOverlayView", "(Landroid/view/View;)V", "GetSetOverlayView_Landroid_view_View_Handler")]
			set {
				const string __id = "setOverlayView.(Landroid/view/View;)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// A null View is passed to Java as a null reference. Otherwise the view's own
					// Java handle is passed.
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Keeps the view alive until setOverlayView has returned, so its Java
					// reference cannot be released in the middle of the call.
					global::System.GC.KeepAlive (value);
				}
			}
		}

		static Delegate? cb_getParentActivity;
		static Delegate GetGetParentActivityHandler ()
		{
			if (cb_getParentActivity is null)
				cb_getParentActivity = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetParentActivity);
			return cb_getParentActivity;
		}

		static IntPtr n_GetParentActivity (IntPtr jnienv, IntPtr native__this)
		{
			global::Garralia.Brc.Android.BarcodeScanActivityScanParameters __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeScanActivityScanParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Gives Java a new local reference to the Java object behind the managed
			// ParentActivity.
			return JNIEnv.ToLocalJniHandle (__this.ParentActivity);
		}

		static Delegate? cb_setParentActivity_Landroid_app_Activity_;
		static Delegate GetSetParentActivity_Landroid_app_Activity_Handler ()
		{
			if (cb_setParentActivity_Landroid_app_Activity_ is null)
				cb_setParentActivity_Landroid_app_Activity_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetParentActivity_Landroid_app_Activity_);
			return cb_setParentActivity_Landroid_app_Activity_;
		}

		static void n_SetParentActivity_Landroid_app_Activity_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Garralia.Brc.Android.BarcodeScanActivityScanParameters __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeScanActivityScanParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Wraps the Activity reference that Java passed in, leaving ownership with the caller,
			// and assigns it through the managed property.
			global::Android.App.Activity p0 = global::Java.Lang.Object.GetObject<global::Android.App.Activity> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.ParentActivity = p0;
		}

		public virtual unsafe global::Android.App.Activity ParentActivity {
			// Metadata.xml XPath method reference: path="/api/package[@name='garralia.brc.android']/class[@name='BarcodeScanActivityScanParameters']/method[@name='getParentActivity' and count(parameter)=0]"
			[Register ("getParentActivity", "()Landroid/app/Activity;", "GetGetParentActivityHandler")]
			get {
				const string __id = "getParentActivity.()Landroid/app/Activity;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Converts the returned Activity reference into its managed wrapper and consumes
				// the local reference in the process.
				return global::Java.Lang.Object.GetObject<global::Android.App.Activity> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='garralia.brc.android']/class[@name='BarcodeScanActivityScanParameters']/method[@name='setParentActivity' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
			[Register ("setParentActivity", "(Landroid/app/Activity;)V", "GetSetParentActivity_Landroid_app_Activity_Handler")]
			set {
				const string __id = "setParentActivity.(Landroid/app/Activity;)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// Null becomes a null Java reference. Any other Activity passes its existing
					// handle, and no new reference is created.
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Keeps the managed Activity reachable for the whole duration of the Java
					// call.
					global::System.GC.KeepAlive (value);
				}
			}
		}

		static Delegate? cb_getRecognitionListener;
		static Delegate GetGetRecognitionListenerHandler ()
		{
			if (cb_getRecognitionListener is null)
				cb_getRecognitionListener = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetRecognitionListener);
			return cb_getRecognitionListener;
		}

		static IntPtr n_GetRecognitionListener (IntPtr jnienv, IntPtr native__this)
		{
			global::Garralia.Brc.Android.BarcodeScanActivityScanParameters __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeScanActivityScanParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Returns the managed listener to Java as a local reference to its Java peer.
			return JNIEnv.ToLocalJniHandle (__this.RecognitionListener);
		}

		static Delegate? cb_setRecognitionListener_Lsdt_brc_android_OnBarcodeScanActivityRecognitionListener_;
		static Delegate GetSetRecognitionListener_Lsdt_brc_android_OnBarcodeScanActivityRecognitionListener_Handler ()
		{
			if (cb_setRecognitionListener_Lsdt_brc_android_OnBarcodeScanActivityRecognitionListener_ is null)
				cb_setRecognitionListener_Lsdt_brc_android_OnBarcodeScanActivityRecognitionListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetRecognitionListener_Lsdt_brc_android_OnBarcodeScanActivityRecognitionListener_);
			return cb_setRecognitionListener_Lsdt_brc_android_OnBarcodeScanActivityRecognitionListener_;
		}

		static void n_SetRecognitionListener_Lsdt_brc_android_OnBarcodeScanActivityRecognitionListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Garralia.Brc.Android.BarcodeScanActivityScanParameters __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeScanActivityScanParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Java passes a listener object, which is resolved to the managed interface type so
			// that the managed RecognitionListener setter can take it.
			global::Garralia.Brc.Android.IOnBarcodeScanActivityRecognitionListener p0 = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.IOnBarcodeScanActivityRecognitionListener> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.RecognitionListener = p0;
		}

		public virtual unsafe global::Garralia.Brc.Android.IOnBarcodeScanActivityRecognitionListener RecognitionListener {
			// Metadata.xml XPath method reference: path="/api/package[@name='garralia.brc.android']/class[@name='BarcodeScanActivityScanParameters']/method[@name='getRecognitionListener' and count(parameter)=0]"
			[Register ("getRecognitionListener", "()Lsdt/brc/android/OnBarcodeScanActivityRecognitionListener;", "GetGetRecognitionListenerHandler")]
			get {
				const string __id = "getRecognitionListener.()Lsdt/brc/android/OnBarcodeScanActivityRecognitionListener;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Resolves the Java listener to the managed interface type. If no managed wrapper
				// exists for that Java object yet, GetObject creates one.
				return global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.IOnBarcodeScanActivityRecognitionListener> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='garralia.brc.android']/class[@name='BarcodeScanActivityScanParameters']/method[@name='setRecognitionListener' and count(parameter)=1 and parameter[1][@type='garralia.brc.android.OnBarcodeScanActivityRecognitionListener']]"
			[Register ("setRecognitionListener", "(Lsdt/brc/android/OnBarcodeScanActivityRecognitionListener;)V", "GetSetRecognitionListener_Lsdt_brc_android_OnBarcodeScanActivityRecognitionListener_Handler")]
			set {
				const string __id = "setRecognitionListener.(Lsdt/brc/android/OnBarcodeScanActivityRecognitionListener;)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// The listener is typed as an interface, so it is cast through object to
					// Java.Lang.Object to get at its handle. A listener implemented by a plain
					// managed class that does not derive from Java.Lang.Object fails this cast
					// with an InvalidCastException before Java is ever called.
					__args [0] = new JniArgumentValue (((object) value) == null ? IntPtr.Zero : ((global::Java.Lang.Object) (object) value).Handle);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Keeps the listener alive until setRecognitionListener has returned.
					global::System.GC.KeepAlive (value);
				}
			}
		}

		static Delegate? cb_getScanAreaRelativeHeight;
		static Delegate GetGetScanAreaRelativeHeightHandler ()
		{
			if (cb_getScanAreaRelativeHeight is null)
				cb_getScanAreaRelativeHeight = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_F) n_GetScanAreaRelativeHeight);
			return cb_getScanAreaRelativeHeight;
		}

		/// <summary>
		/// Callback for the Java float getter. Its result comes from the managed property, which
		/// may be overridden.
		/// </summary>
		static float n_GetScanAreaRelativeHeight (IntPtr jnienv, IntPtr native__this)
		{
			global::Garralia.Brc.Android.BarcodeScanActivityScanParameters __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeScanActivityScanParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.ScanAreaRelativeHeight;
		}

		public virtual unsafe float ScanAreaRelativeHeight {
			// Metadata.xml XPath method reference: path="/api/package[@name='garralia.brc.android']/class[@name='BarcodeScanActivityScanParameters']/method[@name='getScanAreaRelativeHeight' and count(parameter)=0]"
			[Register ("getScanAreaRelativeHeight", "()F", "GetGetScanAreaRelativeHeightHandler")]
			get {
				const string __id = "getScanAreaRelativeHeight.()F";
				// Read-only float from Java, with no managed setter. The value is passed through
				// unchanged, and no range is checked on this side.
				var __rm = _members.InstanceMethods.InvokeVirtualSingleMethod (__id, this, null);
				return __rm;
			}
		}

		static Delegate? cb_getScanAreaRelativeWidth;
		static Delegate GetGetScanAreaRelativeWidthHandler ()
		{
			if (cb_getScanAreaRelativeWidth is null)
				cb_getScanAreaRelativeWidth = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_F) n_GetScanAreaRelativeWidth);
			return cb_getScanAreaRelativeWidth;
		}

		/// <summary>
		/// Same pattern as n_GetScanAreaRelativeHeight, applied to the width getter.
		/// </summary>
		static float n_GetScanAreaRelativeWidth (IntPtr jnienv, IntPtr native__this)
		{
			global::Garralia.Brc.Android.BarcodeScanActivityScanParameters __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeScanActivityScanParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.ScanAreaRelativeWidth;
		}

		public virtual unsafe float ScanAreaRelativeWidth {
			// Metadata.xml XPath method reference: path="/api/package[@name='garralia.brc.android']/class[@name='BarcodeScanActivityScanParameters']/method[@name='getScanAreaRelativeWidth' and count(parameter)=0]"
			[Register ("getScanAreaRelativeWidth", "()F", "GetGetScanAreaRelativeWidthHandler")]
			get {
				const string __id = "getScanAreaRelativeWidth.()F";
				// Returns the Java float unchanged. As with the height, the relation between this
				// value and SetCustomScanArea is decided entirely on the Java side.
				var __rm = _members.InstanceMethods.InvokeVirtualSingleMethod (__id, this, null);
				return __rm;
			}
		}

		static Delegate? cb_getShowScanArea;
		static Delegate GetGetShowScanAreaHandler ()
		{
			if (cb_getShowScanArea is null)
				cb_getShowScanArea = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_GetShowScanArea);
			return cb_getShowScanArea;
		}

		/// <summary>
		/// Callback for getShowScanArea, which forwards to the managed property.
		/// </summary>
		static bool n_GetShowScanArea (IntPtr jnienv, IntPtr native__this)
		{
			global::Garralia.Brc.Android.BarcodeScanActivityScanParameters __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeScanActivityScanParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.ShowScanArea;
		}

		static Delegate? cb_setShowScanArea_Z;
		static Delegate GetSetShowScanArea_ZHandler ()
		{
			if (cb_setShowScanArea_Z is null)
				cb_setShowScanArea_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_SetShowScanArea_Z);
			return cb_setShowScanArea_Z;
		}

		/// <summary>
		/// Sets the managed ShowScanArea property from the flag that Java passed.
		/// </summary>
		static void n_SetShowScanArea_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Garralia.Brc.Android.BarcodeScanActivityScanParameters __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeScanActivityScanParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.ShowScanArea = p0;
		}

		public virtual unsafe bool ShowScanArea {
			// Metadata.xml XPath method reference: path="/api/package[@name='garralia.brc.android']/class[@name='BarcodeScanActivityScanParameters']/method[@name='getShowScanArea' and count(parameter)=0]"
			[Register ("getShowScanArea", "()Z", "GetGetShowScanAreaHandler")]
			get {
				const string __id = "getShowScanArea.()Z";
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='garralia.brc.android']/class[@name='BarcodeScanActivityScanParameters']/method[@name='setShowScanArea' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setShowScanArea", "(Z)V", "GetSetShowScanArea_ZHandler")]
			set {
				const string __id = "setShowScanArea.(Z)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Packs the bool into the single argument that setShowScanArea takes.
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			}
		}

		static Delegate? cb_getTimeStamp;
		static Delegate GetGetTimeStampHandler ()
		{
			if (cb_getTimeStamp is null)
				cb_getTimeStamp = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_J) n_GetTimeStamp);
			return cb_getTimeStamp;
		}

		/// <summary>
		/// Java long (J) callback. It returns the managed TimeStamp value as a 64-bit integer.
		/// </summary>
		static long n_GetTimeStamp (IntPtr jnienv, IntPtr native__this)
		{
			global::Garralia.Brc.Android.BarcodeScanActivityScanParameters __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeScanActivityScanParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.TimeStamp;
		}

		public virtual unsafe long TimeStamp {
			// Metadata.xml XPath method reference: path="/api/package[@name='garralia.brc.android']/class[@name='BarcodeScanActivityScanParameters']/method[@name='getTimeStamp' and count(parameter)=0]"
			[Register ("getTimeStamp", "()J", "GetGetTimeStampHandler")]
			get {
				const string __id = "getTimeStamp.()J";
				// Read-only 64-bit value from Java. No conversion or unit change is applied here.
				var __rm = _members.InstanceMethods.InvokeVirtualInt64Method (__id, this, null);
				return __rm;
			}
		}

		static Delegate? cb_setCustomScanArea_FF;
		static Delegate GetSetCustomScanArea_FFHandler ()
		{
			if (cb_setCustomScanArea_FF is null)
				cb_setCustomScanArea_FF = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPFF_V) n_SetCustomScanArea_FF);
			return cb_setCustomScanArea_FF;
		}

		/// <summary>
		/// Forwards Java's two float arguments to the managed method in the same order, so a
		/// managed override sees them exactly as Java passed them.
		/// </summary>
		static void n_SetCustomScanArea_FF (IntPtr jnienv, IntPtr native__this, float p0, float p1)
		{
			global::Garralia.Brc.Android.BarcodeScanActivityScanParameters __this = global::Java.Lang.Object.GetObject<global::Garralia.Brc.Android.BarcodeScanActivityScanParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.SetCustomScanArea (p0, p1);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='garralia.brc.android']/class[@name='BarcodeScanActivityScanParameters']/method[@name='setCustomScanArea' and count(parameter)=2 and parameter[1][@type='float'] and parameter[2][@type='float']]"
		[Register ("setCustomScanArea", "(FF)V", "GetSetCustomScanArea_FFHandler")]
		public virtual unsafe void SetCustomScanArea (float p0, float p1)
		{
			const string __id = "setCustomScanArea.(FF)V";
			// Two argument slots, filled in the order of the Java parameters. For example,
			// SetCustomScanArea(0.8f, 0.3f) sends 0.8 as the first float and 0.3 as the second,
			// and swapping the two assignments below would swap what Java receives.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (p0);
			__args [1] = new JniArgumentValue (p1);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		#pragma warning disable 0169
		/// <summary>
		/// Holds the implementor behind the Recognition event as a weak reference, so this field by
		/// itself does not keep the implementor alive. The add and remove accessors read and update
		/// it through EventHelper.
		/// </summary>
		WeakReference? weak_implementor___SetRecognitionListener;
		#pragma warning restore 0169

		/// <summary>
		/// Factory that EventHelper calls when it needs a new implementor. The implementor is given
		/// this parameters object, which it can use as the event sender.
		/// </summary>
		IOnBarcodeScanActivityRecognitionListenerImplementor __CreateIOnBarcodeScanActivityRecognitionListenerImplementor ()
		{
			return new IOnBarcodeScanActivityRecognitionListenerImplementor (this);
		}

		public event EventHandler<global::Garralia.Brc.Android.BarcodeScanActivityRecognitionEventArgs?> Recognition {
			add {
				// If the weak reference still points to a live implementor, EventHelper reuses it.
				// Otherwise it creates one with the factory, stores it, and installs it through
				// the RecognitionListener setter, replacing whatever listener was set before. The
				// new handler is then added to that implementor.
				global::Java.Interop.EventHelper.AddEventHandler<global::Garralia.Brc.Android.IOnBarcodeScanActivityRecognitionListener, global::Garralia.Brc.Android.IOnBarcodeScanActivityRecognitionListenerImplementor> (
						ref weak_implementor___SetRecognitionListener,
						__CreateIOnBarcodeScanActivityRecognitionListenerImplementor,
						(__v) => RecognitionListener = __v,
						(__h) => __h.Handler += value);
			}
			remove {
				// Takes the handler off the implementor. When __IsEmpty reports that no handlers
				// remain, the listener is cleared by setting RecognitionListener to null, and the
				// stored implementor is dropped, so a later add starts again with a fresh
				// implementor.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Garralia.Brc.Android.IOnBarcodeScanActivityRecognitionListener, global::Garralia.Brc.Android.IOnBarcodeScanActivityRecognitionListenerImplementor> (
						ref weak_implementor___SetRecognitionListener,
						global::Garralia.Brc.Android.IOnBarcodeScanActivityRecognitionListenerImplementor.__IsEmpty,
						(__v) => RecognitionListener = null,
						(__h) => __h.Handler -= value);
			}
		}
	}
}
