// Stand-in for the Java class loader as the app's own Java libraries need it: the C# stand-ins of those
// libraries (assemblies named *.Java.dll beside this one, each with a static JavaLibrary.Register()) put their
// handlers into the table before the first JNI member table is used.
using System.IO;
using System.Linq;
using System.Reflection;

namespace Java.Interop
{
    public partial class JniPeerMembers
    {
        static JniPeerMembers()
        {
            foreach (string f in Directory.GetFiles(Path.GetDirectoryName(typeof(JniPeerMembers).Assembly.Location), "*.Java.dll"))
                Assembly.LoadFrom(f).GetTypes().FirstOrDefault(t => t.Name == "JavaLibrary")?.GetMethod("Register")?.Invoke(null, null);
        }
    }
}
