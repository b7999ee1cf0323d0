// Stand-in for AndroidX.Fragment.App: FragmentActivity, the base of AppCompatActivity.
using System;
using Android.App;
using Android.Runtime;

namespace AndroidX.Fragment.App
{
    public partial class FragmentActivity : Activity
    {
        public FragmentActivity() { }
        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
