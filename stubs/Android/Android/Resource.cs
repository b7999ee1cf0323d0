// Stand-in for Android.Resource: the framework resource ids the app refers to (values as in the Android SDK).
namespace Android
{
    public sealed partial class Resource
    {
        public sealed partial class Id { public const int Home = 16908332, Text1 = 16908308, Content = 16908290; }
        public sealed partial class Layout { public const int SimpleSpinnerItem = 17367048, SimpleSpinnerDropDownItem = 17367049; }
        public sealed partial class Drawable { public const int StatSysUploadDone = 17301641, StatSysWarning = 17301642; }
    }
}
