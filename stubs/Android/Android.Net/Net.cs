// Stand-in for Android.Net: URIs, and the connectivity state that the device host switches (StandIn.NetworkOn/Wifi).
using System;
using Android.Runtime;

namespace Android.Net
{
    public abstract partial class Uri : Java.Lang.Object
    {
        /// <summary>
        /// Uris keep the raw string and parse its parts on each read, while connectivity answers
        /// come straight from the StandIn flags.
        /// </summary>
        public static Uri Parse(string uriString) => new StringUri(uriString);
        public static Uri FromFile(Java.IO.File file) => new StringUri("file://" + file.AbsolutePath);
        public abstract string Scheme { get; }
        public abstract string Path { get; }
        public string LastPathSegment { get { string p = Path?.TrimEnd('/'); return string.IsNullOrEmpty(p) ? null : p.Substring(p.LastIndexOf('/') + 1); } }

        sealed class StringUri : Uri
        {
            readonly string m_s;
            public StringUri(string s) { m_s = s; }
            public override string Scheme { get { int i = m_s.IndexOf(':'); return i > 0 ? m_s.Substring(0, i) : null; } }
            public override string Path
            {
                get
                {
                    string s = m_s; int q = s.IndexOfAny(new[] { '?', '#' }); if (q >= 0) s = s.Substring(0, q);
                    int c = s.IndexOf(':'); if (c > 0 && c < s.IndexOf('/') + 1) s = s.Substring(c + 1); else if (c > 0 && s.IndexOf('/') < 0) return null;
                    if (s.StartsWith("//")) { int sl = s.IndexOf('/', 2); s = sl < 0 ? "" : s.Substring(sl); }
                    return System.Uri.UnescapeDataString(s);
                }
            }
            public override string ToString() => m_s;
        }
    }

    public enum ConnectivityType { Mobile = 0, Wifi = 1 }

    public partial class ConnectivityManager : Java.Lang.Object
    {
        public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";
        public NetworkInfo ActiveNetworkInfo => StandIn.NetworkOn ? new NetworkInfo(StandIn.Wifi ? ConnectivityType.Wifi : ConnectivityType.Mobile) : null;
        /// <summary>
        /// Both entries are always returned, whatever the host's flags say.
        /// </summary>
        public NetworkInfo[] GetAllNetworkInfo() => new[] { new NetworkInfo(ConnectivityType.Mobile), new NetworkInfo(ConnectivityType.Wifi) };
        // Hidden Android method, reached by reflection (Class.GetDeclaredMethod("getMobileDataEnabled")).
        bool GetMobileDataEnabled() => StandIn.NetworkOn && !StandIn.Wifi;
    }

    public partial class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(ConnectivityType type) { Type = type; }
        public ConnectivityType Type { get; }
        public string TypeName => Type == ConnectivityType.Wifi ? "WIFI" : "MOBILE";
        public bool IsConnected => StandIn.NetworkOn && StandIn.Wifi == (Type == ConnectivityType.Wifi);
        public bool IsConnectedOrConnecting => IsConnected;
        /// <summary>
        /// Mobile is always reported as available, whether the network is on or off.
        /// </summary>
        public bool IsAvailable => Type == ConnectivityType.Mobile || StandIn.Wifi;
        public string ExtraInfo => Type == ConnectivityType.Mobile ? StandIn.NetworkOperator : null;
    }
}
