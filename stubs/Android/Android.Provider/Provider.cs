// Stand-in for Android.Provider: secure settings (the Android id) and the media store (camera intent, bitmaps of files).
using Android.Content;
using Android.Runtime;

namespace Android.Provider
{
    public static partial class Settings
    {
        public static partial class Secure
        {
            public const string AndroidId = "android_id";
            /// <summary>
            /// Only android_id gives a value in this stub; on Android every secure setting can be
            /// read.
            /// </summary>
            public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? StandIn.AndroidId : null;
        }
    }

    public static partial class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE", ExtraOutput = "output";
        public static partial class Images
        {
            public static partial class Media
            {
                public static Android.Graphics.Bitmap GetBitmap(ContentResolver cr, Android.Net.Uri url)
                {
                    if (!System.IO.File.Exists(url.Path)) throw new Java.IO.FileNotFoundException(url.ToString());
                    return Android.Graphics.BitmapFactory.DecodeFile(url.Path);
                }
            }
        }
    }
}
