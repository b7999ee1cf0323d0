// Stand-in for Java.IO: files are the host's files (paths under the device's data folder), streams write through.
using System;
using System.IO;
using System.Linq;
using Android.Runtime;

namespace Java.IO
{
    public partial interface ISerializable : IJavaObject { }

    public partial class File : Java.Lang.Object
    {
        public static readonly string Separator = "/";
        readonly string m_path;
        public File(string path) { m_path = path; }
        public File(File dir, string name) { m_path = System.IO.Path.Combine(dir.m_path, name); }
        public File(string dir, string name) { m_path = System.IO.Path.Combine(dir, name); }
        public string Path => m_path;
        public string AbsolutePath => System.IO.Path.GetFullPath(m_path);
        public string Name => System.IO.Path.GetFileName(m_path);
        public bool Exists() => System.IO.File.Exists(m_path) || Directory.Exists(m_path);
        /// <summary>
        /// This reports only whether the path exists, unlike java.io.File, whose canWrite also
        /// checks the write permission.
        /// </summary>
        public bool CanWrite() => Exists();
        public bool Mkdirs() { if (Directory.Exists(m_path)) return false; Directory.CreateDirectory(m_path); return true; }
        public bool Delete()
        {
            if (System.IO.File.Exists(m_path)) { System.IO.File.Delete(m_path); return true; }
            if (Directory.Exists(m_path) && !Directory.EnumerateFileSystemEntries(m_path).Any()) { Directory.Delete(m_path); return true; }
            return false;
        }
        public bool RenameTo(File dest)
        {
            try { if (Directory.Exists(m_path)) Directory.Move(m_path, dest.m_path); else { if (System.IO.File.Exists(m_path)) System.IO.File.Delete(dest.m_path); System.IO.File.Move(m_path, dest.m_path); } return true; } // rename(2) replaces a file
            catch (System.IO.IOException) { return false; }
        }
        public File[] ListFiles() => Directory.Exists(m_path) ? Directory.GetFileSystemEntries(m_path).Select(p => new File(p)).ToArray() : null;
        /// <summary>
        /// No check on the prefix length here, unlike java.io.File, which throws
        /// IllegalArgumentException for a prefix under three characters.
        /// </summary>
        public static File CreateTempFile(string prefix, string suffix, File directory)
        {
            string ext = suffix ?? ".tmp";
            for (var r = new Random(); ; )
            {
                string p = System.IO.Path.Combine(directory.m_path, prefix + r.Next(100000000, int.MaxValue) + ext);
                if (System.IO.File.Exists(p)) continue;
                System.IO.File.WriteAllBytes(p, new byte[0]);
                return new File(p);
            }
        }
        public override string ToString() => m_path;
    }

    public partial class FileOutputStream : Java.Lang.Object
    {
        readonly string m_path;
        public FileOutputStream(File file) { m_path = file.Path; System.IO.File.WriteAllBytes(m_path, new byte[0]); }
        public void Write(byte[] buffer) { using (var s = new FileStream(m_path, FileMode.Append)) s.Write(buffer, 0, buffer.Length); }
        public void Close() { }
    }
}

namespace Java.IO
{
    public partial class FileNotFoundException : IOException { public FileNotFoundException(string m) : base(m) { } }
}

namespace Java.IO
{
    public partial class IOException : Java.Lang.Exception { public IOException(string m) : base(m) { } }
}
