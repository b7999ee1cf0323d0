// Stand-in for Android.Views.InputMethods: the soft keyboard is a shown/hidden flag (the device host types for it).
using Android.Content;
using Android.OS;

namespace Android.Views.InputMethods
{
    [System.Flags] public enum ShowFlags { None = 0, Implicit = 1, Forced = 2 }
    [System.Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
    public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7 }

    public partial class InputMethodManager : Java.Lang.Object
    {
        static bool s_Shown;
        public InputMethodManager(Context context) { }
        /// <summary>True while the keyboard is up.</summary>
        public bool IsAcceptingText => s_Shown;
        public bool IsActive => s_Shown;
        public bool ShowSoftInput(View view, ShowFlags flags) { s_Shown = true; view?.RequestFocus(); return true; }
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) { bool was = s_Shown; s_Shown = false; return was; }
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => s_Shown = !s_Shown;
    }
}
