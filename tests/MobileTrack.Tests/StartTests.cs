using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace MobileTrack.Tests
{
    // The start job, driven through the device host as a person would: a first start on a fresh data folder asks for
    // the permissions and, once they are granted, ends on the login screen with its views; a start with a driver
    // stored by a login with "stay logged in" opens the main menu at once.
    public class StartTests
    {
        [Fact]
        public void FirstStartEndsOnLoginScreen()
        {
            using (var data = new TempFolder())
            using (var host = AppProcess.Device(data.Path))
            {
                string screen = LoginTests.StartToLogin(host);
                Assert.Contains("== de.fennenix.MobileTrack.ActivityLogin", screen);
                Assert.Contains("EditText #txtDriverId", screen);
                Assert.Contains("CheckBox #chkSaveLogin [ ]", screen);
            }
        }

        [Fact]
        public void StartWithStoredDriverAndAutoLoginOpensMainMenu()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            using (var server = AppProcess.Server(received.Path, out int port))
            {
                using (var host = AppProcess.Device(data.Path, port))
                {
                    LoginTests.StartToLogin(host);
                    LoginTests.LogIn(host, "1234-99", true);
                    Assert.True(host.WaitFor("activity: start ActivityfrmMainMenuMan", 60), "no main menu after the login:\n" + host.Output);
                }
                using (var host = AppProcess.Device(data.Path, port))
                {
                    Assert.True(host.WaitFor("activity: start ActivityfrmMainMenuMan", 60), "the second start did not open the main menu:\n" + host.Output);
                    Assert.True(host.WaitFor("activity: finish ActivitySplash", 30), "the splash stayed open:\n" + host.Output);
                    Assert.DoesNotContain("start ActivityLogin", host.Output);
                    Assert.Contains("#dashboardgrid", host.Screen("#dashboardgrid"));
                }
            }
        }
    }

    // A program of the tests run as a process (the device host with the app, or the service stand-in): lines go to
    // its standard input, its output is collected and waited for.
    sealed class AppProcess : IDisposable
    {
        static readonly string Bin = Path.GetDirectoryName(typeof(AppProcess).Assembly.Location);
        readonly Process m_process;
        readonly StringBuilder m_output = new StringBuilder();
        readonly bool m_isDevice;

        AppProcess(string exe, string args, string home, string proxy)
        {
            var psi = new ProcessStartInfo("mono", "--debug \"" + exe + "\" " + args) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            if (m_isDevice = home != null) psi.EnvironmentVariables["HOME"] = home; // the host runs in place, not as its own child
            psi.EnvironmentVariables["http_proxy"] = proxy;
            m_process = Process.Start(psi);
            m_process.OutputDataReceived += (s, e) => { lock (m_output) m_output.AppendLine(e.Data); };
            m_process.BeginOutputReadLine();
        }

        // The device host on a data folder; the app reaches the service through the proxy (port 9: no service).
        public static AppProcess Device(string data, int port = 9, string options = "")
        {
            string home = Path.Combine(data, "files");
            Directory.CreateDirectory(home);
            return new AppProcess(typeof(DeviceHost.Device).Assembly.Location, "--data \"" + data + "\" " + options, home, "http://127.0.0.1:" + port);
        }

        // A copy of the service stand-in's data in folder, so that what one test's service keeps (its registered
        // devices) does not reach the next.
        public static string ServiceData(string folder)
        {
            string bin = Path.Combine(Bin, "LantebexData");
            foreach (string f in Directory.GetFiles(bin, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(folder + f.Substring(bin.Length)));
                File.Copy(f, folder + f.Substring(bin.Length));
            }
            return folder;
        }

        // The service stand-in with a copy of its data (or the given data folder) on a free port; what the app sends is
        // kept in the folder received.
        public static AppProcess Server(string received, out int port, string data = null)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new AppProcess(Path.Combine(Bin, "LantebexServer.exe"), "--port " + port + " --data \"" + (data ?? ServiceData(Path.Combine(received, "data"))) + "\" --out \"" + received + "\"", null, "");
            Assert.True(server.WaitFor("LANTEBEX stand-in on port", 30), "the service did not start:\n" + server.Output);
            return server;
        }

        public string Output { get { lock (m_output) return m_output.ToString(); } }

        public void Send(string line) => m_process.StandardInput.WriteLine(line);

        public bool WaitFor(string text, int seconds)
        {
            for (int i = 0; i < seconds * 10; i++)
            {
                if (Output.Contains(text)) return true;
                Thread.Sleep(100);
            }
            return false;
        }

        // The screen as the host prints it, once it shows the expected text (asked again while the app works on).
        public string Screen(string expected)
        {
            for (int i = 0; i < 15; i++)
            {
                lock (m_output) m_output.Clear();
                Send("screen");
                if (WaitFor(expected, 2)) return Output;
            }
            throw new Xunit.Sdk.XunitException("not on the screen: " + expected + "\n" + Output);
        }

        public void Dispose()
        {
            try { Send("quit"); } catch (IOException) { } // the host quits; the service runs until it is ended
            if (!m_process.WaitForExit(m_isDevice ? 10000 : 0)) m_process.Kill();
            m_process.Dispose();
        }
    }

    sealed class TempFolder : IDisposable
    {
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mt-test-" + Guid.NewGuid().ToString("N"));
        public TempFolder() { Directory.CreateDirectory(Path); }
        public void Dispose() { try { Directory.Delete(Path, true); } catch (IOException) { } catch (UnauthorizedAccessException) { } }
    }
}
