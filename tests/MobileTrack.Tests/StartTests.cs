using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace MobileTrack.Tests
{
    // The start job, driven through the device host as a person would: a first start on a fresh data folder asks for
    // the permissions and, once they are granted, ends on the login screen with its views.
    public class StartTests
    {
        [Fact]
        public void FirstStartEndsOnLoginScreen()
        {
            string data = Path.Combine(Path.GetTempPath(), "mt-start-" + Guid.NewGuid().ToString("N"));
            var psi = new ProcessStartInfo("mono", "--debug \"" + typeof(DeviceHost.Device).Assembly.Location + "\" --data \"" + data + "\"")
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            psi.EnvironmentVariables["http_proxy"] = "http://127.0.0.1:9"; // no service: nothing leaves the machine
            var output = new StringBuilder();
            using (var host = Process.Start(psi))
            {
                host.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                host.BeginOutputReadLine();
                try
                {
                    Assert.True(WaitFor(output, "== permission request", 60), "no permission request:\n" + output);
                    host.StandardInput.WriteLine("grant");
                    Assert.True(WaitFor(output, "activity: finish ActivitySplash", 60), "the splash did not go on:\n" + output);
                    lock (output) output.Clear();
                    host.StandardInput.WriteLine("screen");
                    Assert.True(WaitFor(output, "#btnDriverLogin", 30), "no login screen:\n" + output);
                    string screen;
                    lock (output) screen = output.ToString();
                    Assert.Contains("== de.fennenix.MobileTrack.ActivityLogin", screen);
                    Assert.Contains("EditText #txtDriverId", screen);
                    Assert.Contains("CheckBox #chkSaveLogin [ ]", screen);
                }
                finally
                {
                    host.StandardInput.Close();
                    if (!host.WaitForExit(10000)) host.Kill();
                    try { Directory.Delete(data, true); } catch (IOException) { }
                }
            }
        }

        static bool WaitFor(StringBuilder output, string text, int seconds)
        {
            for (int i = 0; i < seconds * 10; i++)
            {
                lock (output) if (output.ToString().Contains(text)) return true;
                Thread.Sleep(100);
            }
            return false;
        }
    }
}
