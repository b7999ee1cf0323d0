// Stand-in for Android.Content.Res: resources (strings from Resources/values[-lang]/strings.xml by the
// configured locale, ids from the app's Resource class), configuration, display metrics, assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Runtime;
using Android.Util;

namespace Android.Content.Res
{
    public partial class Resources : Java.Lang.Object
    {
        public static Resources System { get; } = new Resources();
        readonly Dictionary<string, Dictionary<string, string>> m_strings = new Dictionary<string, Dictionary<string, string>>();

        public Configuration Configuration { get; private set; } = new Configuration { Locale = new Java.Util.Locale(StandIn.Locale) };
        // A 720 x 1280 phone screen at 320 dpi.
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics { WidthPixels = 720, HeightPixels = 1280, Density = 2f, DensityDpi = 320, ScaledDensity = 2f };

        public void UpdateConfiguration(Configuration config, DisplayMetrics metrics)
        {
            Configuration = new Configuration(config);
            if (metrics != null && metrics != DisplayMetrics) { DisplayMetrics.WidthPixels = metrics.WidthPixels; DisplayMetrics.HeightPixels = metrics.HeightPixels; DisplayMetrics.Density = metrics.Density; DisplayMetrics.DensityDpi = metrics.DensityDpi; DisplayMetrics.ScaledDensity = metrics.ScaledDensity; }
        }

        /// <summary>
        /// defPackage is ignored and name is passed on as given, while Android also accepts a
        /// "package:type/name" form in name.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage) => StandIn.ResourceId(defType == "anim" ? "animation" : defType == "dimen" ? "dimension" : defType == "attr" ? "attribute" : defType, name);

        // The string for id in the current locale: values-<lang>/strings.xml, else values/strings.xml.
        public string GetString(int id)
        {
            var n = StandIn.ResourceName(id);
            if (n == null || n.Item1 != "string") throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
            string lang = Configuration.Locale?.Language;
            // Only the language picks a folder here, while Android also matches region and other
            // qualifiers.
            if (!string.IsNullOrEmpty(lang) && Strings("values-" + lang).TryGetValue(n.Item2, out string s)) return s;
            if (Strings("values").TryGetValue(n.Item2, out s)) return s;
            throw new NotFoundException("String resource " + n.Item2);
        }

        Dictionary<string, string> Strings(string folder)
        {
            lock (m_strings)
            {
                if (m_strings.TryGetValue(folder, out var d)) return d;
                d = new Dictionary<string, string>();
                string f = Path.Combine(StandIn.AppDir, "Resources", folder, "strings.xml");
                if (File.Exists(f))
                    foreach (var e in XDocument.Load(f).Root.Elements("string"))
                        d[(string)e.Attribute("name")] = Unescape(e.Value);
                return m_strings[folder] = d;
            }
        }
        static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\t", "\t");

        public partial class NotFoundException : Java.Lang.RuntimeException { public NotFoundException(string m) : base(m) { } }
    }

    public partial class Configuration : Java.Lang.Object
    {
        public Configuration() { }
        public Configuration(Configuration o) { Locale = o.Locale; }
        public Java.Util.Locale Locale { get; set; }
    }

    // The app's Assets/ folder next to MobileTrack.dll.
    public sealed partial class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager Instance = new AssetManager();
        static string Root => Path.Combine(StandIn.AppDir, "Assets");
        public string[] List(string path)
        {
            string d = Path.Combine(Root, path ?? "");
            return Directory.Exists(d) ? Directory.GetFileSystemEntries(d).Select(Path.GetFileName).OrderBy(x => x, StringComparer.Ordinal).ToArray() : new string[0];
        }
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(Root, fileName));
    }

    public sealed partial class TypedArray : Java.Lang.Object
    {
        /// <summary>
        /// Always gives defValue in this stub, unlike Android, which gives the resource id stored
        /// at index.
        /// </summary>
        public int GetResourceId(int index, int defValue) => defValue;
        public void Recycle() { }
    }
}
