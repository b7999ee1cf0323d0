// Stand-in for Android.Text.Method: the password transformation a text field can have.
using Android.Runtime;

namespace Android.Text.Method
{
    public partial interface ITransformationMethod : IJavaObject { }
    public partial class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod();
    }
}
