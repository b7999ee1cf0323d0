// Stand-in for Android.Content.PM: package info from the app's AndroidManifest.xml (next to MobileTrack.dll);
// an update archive (.apk) is read as a zip holding a plain AndroidManifest.xml and META-INF signature files.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Android.Runtime;

namespace Android.Content.PM
{
    public enum Permission { Granted = 0, Denied = -1 }
    [Flags] public enum PackageInfoFlags { Activities = 1, Signatures = 64, MetaData = 128 }

    public partial class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();
        static PackageInfo s_manifest;
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";

        internal static PackageInfo Manifest
        {
            get
            {
                if (s_manifest != null) return s_manifest;
                string f = Path.Combine(StandIn.AppDir, "AndroidManifest.xml");
                var info = File.Exists(f) ? Parse(File.ReadAllText(f)) : new PackageInfo { PackageName = "" };
                string meta = Path.Combine(StandIn.AppDir, "META-INF");
                info.Signatures = Directory.Exists(meta) ? SignatureFiles(Directory.GetFiles(meta).Select(x => Tuple.Create(Path.GetFileName(x), File.ReadAllBytes(x)))) : new List<Signature>();
                return s_manifest = info;
            }
        }
        static PackageInfo Parse(string xml)
        {
            var m = XDocument.Parse(xml).Root;
            return new PackageInfo { PackageName = (string)m.Attribute("package"), VersionName = (string)m.Attribute(A + "versionName"), VersionCode = (int?)m.Attribute(A + "versionCode") ?? 0 };
        }
        /// <summary>
        /// Each Signature here holds a whole signature file's bytes, while Android's holds the
        /// signing certificate, so ToCharsString gives different text.
        /// </summary>
        static List<Signature> SignatureFiles(IEnumerable<Tuple<string, byte[]>> files) =>
            files.Where(x => new[] { ".RSA", ".DSA", ".EC" }.Contains(Path.GetExtension(x.Item1).ToUpperInvariant())).OrderBy(x => x.Item1).Select(x => new Signature(x.Item2)).ToList();

        /// <summary>
        /// flags are ignored in this stub, so Signatures is always filled, while Android fills it
        /// only when Signatures is asked for.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != Manifest.PackageName) throw new NameNotFoundException(packageName);
            return Manifest;
        }
        public PackageInfo GetPackageInfo(string packageName, int flags) => GetPackageInfo(packageName, (PackageInfoFlags)flags);

        public PackageInfo GetPackageArchiveInfo(string archiveFilePath, PackageInfoFlags flags)
        {
            try
            {
                using (var zip = ZipFile.OpenRead(archiveFilePath))
                {
                    var man = zip.GetEntry("AndroidManifest.xml");
                    if (man == null) return null;
                    PackageInfo info;
                    using (var r = new StreamReader(man.Open())) info = Parse(r.ReadToEnd());
                    info.Signatures = SignatureFiles(zip.Entries.Where(e => e.FullName.StartsWith("META-INF/")).Select(e =>
                    {
                        using (var ms = new MemoryStream()) { using (var s = e.Open()) s.CopyTo(ms); return Tuple.Create(e.Name, ms.ToArray()); }
                    }));
                    return info;
                }
            }
            catch (Exception) { return null; }
        }

        public partial class NameNotFoundException : Java.Lang.Exception { public NameNotFoundException(string m) : base(m) { } }
    }

    public partial class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
        public IList<Signature> Signatures { get; set; }
    }

    public sealed partial class Signature : Java.Lang.Object
    {
        readonly byte[] m_bytes;
        public Signature(byte[] bytes) { m_bytes = bytes; }
        public string ToCharsString() => string.Concat(m_bytes.Select(b => b.ToString("x2")));
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, Sensor = 4 }
}
