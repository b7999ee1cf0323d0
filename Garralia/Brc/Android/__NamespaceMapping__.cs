using System;

// JNI marshal delegates of the binding: after _JniMarshal_ the parameter letters (P = JNIEnv and this/class,
// L = object reference, I = int, J = long, Z = boolean, F = float), after the second _ the return type (V = void).
delegate int _JniMarshal_PP_I(IntPtr jnienv, IntPtr klass);
delegate long _JniMarshal_PP_J(IntPtr jnienv, IntPtr klass);
delegate bool _JniMarshal_PP_Z(IntPtr jnienv, IntPtr klass);
delegate float _JniMarshal_PP_F(IntPtr jnienv, IntPtr klass);
delegate IntPtr _JniMarshal_PP_L(IntPtr jnienv, IntPtr klass);
delegate void _JniMarshal_PPI_V(IntPtr jnienv, IntPtr klass, int p0);
delegate void _JniMarshal_PPZ_V(IntPtr jnienv, IntPtr klass, bool p0);
delegate void _JniMarshal_PPL_V(IntPtr jnienv, IntPtr klass, IntPtr p0);
delegate void _JniMarshal_PPFF_V(IntPtr jnienv, IntPtr klass, float p0, float p1);
delegate void _JniMarshal_PPLI_V(IntPtr jnienv, IntPtr klass, IntPtr p0, int p1);
