/*
 * A LinearLayout subclass with no added behavior. Its constructors pass straight to the base,
 * covering creation from code, inflation with XML attributes, and wrapping an existing Java
 * handle.
 */
using System;

namespace GUILayer
{
    using Android.Content;
    using Android.Graphics;
    using Android.Runtime;
    using Android.Util;
    using Android.Views;
    using Android.Widget;

    public class SpecialLinearLayout : LinearLayout
    {
        public SpecialLinearLayout(Context context) : base(context) { }
        public SpecialLinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public SpecialLinearLayout(Context context, IAttributeSet attr) : base(context, attr) { }
    }

}
