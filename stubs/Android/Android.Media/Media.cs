// Stand-in for Android.Media: sounds are recorded (resource name or URI), not played.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.Media
{
    public partial class MediaPlayer : Java.Lang.Object
    {
        /// <summary>
        /// A player reports its source and volume through StandIn.Record, and the prepared and
        /// completion callbacks are posted to the UI thread.
        /// </summary>
        string m_source;
        public MediaPlayer() { }
        public static MediaPlayer Create(Context context, int resid) => new MediaPlayer { m_source = StandIn.ResourceName(resid)?.Item2 ?? "#" + resid };
        public bool IsPlaying { get; private set; }
        public bool Looping { get; set; }
        public void SetDataSource(Context context, Android.Net.Uri uri) => m_source = uri.ToString();
        public void SetDisplay(Android.Views.ISurfaceHolder sh) { }
        IOnPreparedListener m_onPrepared;
        bool m_released;
        public void Prepare() { if (m_source == null || m_released) throw new Java.Lang.IllegalStateException("no data source"); }
        // Prepares on the UI thread's next turn and tells the listener.
        public void SetOnPreparedListener(IOnPreparedListener listener) => m_onPrepared = listener;
        public void PrepareAsync() { Prepare(); StandIn.Post(() => { if (!m_released) m_onPrepared?.OnPrepared(this); }); }
        public void Release() { m_released = true; IsPlaying = false; }
        // A sound that does not loop completes on the UI thread's next turn.
        public event EventHandler Completion;
        /// <summary>
        /// Left and right are merged into their maximum, unlike Android, which keeps the two
        /// channel volumes apart.
        /// </summary>
        public void SetVolume(float leftVolume, float rightVolume) => Volume = Math.Max(leftVolume, rightVolume);
        public float Volume { get; private set; } = 1f;
        public void Start()
        {
            if (m_released) throw new Java.Lang.IllegalStateException("released");
            if (!Looping) StandIn.Post(() => { if (!m_released) Completion?.Invoke(this, EventArgs.Empty); });
            IsPlaying = Looping; StandIn.Record("sound", m_source + (Volume < 1f ? " volume " + Volume.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) : "") + (Looping ? " (looping)" : ""));
        }

        public partial interface IOnPreparedListener : IJavaObject { void OnPrepared(MediaPlayer mp); }
    }

    public enum RingtoneType { Ringtone = 1, Notification = 2, Alarm = 4 }

    public sealed partial class RingtoneManager : Java.Lang.Object
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) => Android.Net.Uri.Parse("content://settings/system/" + type.ToString().ToLowerInvariant() + "_sound");
        public static Ringtone GetRingtone(Context context, Android.Net.Uri uri) => new Ringtone(uri);
    }

    public sealed partial class Ringtone : Java.Lang.Object
    {
        readonly Android.Net.Uri m_uri;
        internal Ringtone(Android.Net.Uri uri) { m_uri = uri; }
        public void Play() => StandIn.Record("sound", m_uri.ToString());
    }
}
