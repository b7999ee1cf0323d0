using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace MobileTrack.Tests
{
    // The logins through the app's own login form against the service stand-in, driven through the device host.
    public class LoginTests
    {
        // By release number: an unknown number is refused with the app's text for the service's code; a known one
        // registers the device, loads the master data and the tour, and opens the main menu with that driver's dashboard.
        [Fact]
        public void UnknownReleaseNumberIsRefusedKnownOneOpensMainMenu()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            using (var server = AppProcess.Server(received.Path, out int port))
            using (var host = AppProcess.Device(data.Path, port))
            {
                StartToLogin(host);
                LogIn(host, "9999-00", false);
                Assert.True(server.WaitFor("IsDriverRelNoValid [9999-00] -> <result>10</result>", 30), "no refusal:\n" + server.Output);
                Assert.Contains("#InfoDialog \"" + AppText("ResultCode_10") + "\"", host.Screen("#InfoDialog"));
                Assert.DoesNotContain("RegisterDevice", server.Output);

                host.Send("tap btnInfoDialogOk");
                LogIn(host, "1234-99", false);
                Assert.True(host.WaitFor("activity: start ActivityfrmMainMenuMan", 60), "no main menu:\n" + host.Output + server.Output);
                Assert.Contains("RegisterDeviceStdX", server.Output);
                Assert.Contains("GetDriverOUSetting [1234-99]", server.Output);
                Assert.True(server.WaitFor("GetOrdersForDriverWithTourStop [1234-99] -> 1 new order(s) T-5001", 30), "no tour:\n" + server.Output);
                string screen = host.Screen("#lblTourStop");
                Assert.Contains("#lblTourStop \"Depot Nord\"", screen);   // the first stop of tour T-5001
                Assert.Contains("tag=btnScanTransportOrder", screen);   // a tile of the dashboard of unit 11 only
                Assert.Contains("\"Max Muster", screen);
            }
        }

        // The phone-number login of the driver whose unit asks for the privacy statement: accepted, it is stored with
        // the service and the main menu opens with that driver's dashboard.
        [Fact]
        public void PhoneNumberLoginAcceptsPrivacyStatementAndOpensMainMenu()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            using (var server = AppProcess.Server(received.Path, out int port))
            using (var host = AppProcess.Device(data.Path, port))
            {
                StartToLogin(host);
                host.Send("tap btnPhoneNumber");
                host.Send("phone +491701234567");
                host.Screen("#btnAccept");
                Assert.Contains("RegisterDeviceByPhoneNumberX", server.Output);
                host.Send("tap btnAccept");
                Assert.True(host.WaitFor("activity: start ActivityfrmMainMenuMan", 60), "no main menu:\n" + host.Output);
                Assert.Contains("SetPrivacyStatementToLANTEBEX [5678-01] -> privacy statement (de) accepted", server.Output);
                Assert.Contains("tag=btnPackageScan", host.Screen("#lblTourStop"));   // a tile of the dashboard of unit 12 only
            }
        }

        // The language chosen on the login screen carries on to the privacy statement; declined, the answer goes to
        // the service and the app ends.
        [Fact]
        public void LanguageChoiceCarriesOnAndDeclinedPrivacyStatementEndsApp()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            using (var server = AppProcess.Server(received.Path, out int port))
            using (var host = AppProcess.Device(data.Path, port))
            {
                StartToLogin(host);
                host.Send("tap imgLanguage");
                host.Send("tap en_gb");
                Assert.Contains("#txtDriverId (hint \"" + AppText("LoginDriverIdHint", "values-en") + "\")", host.Screen("img=drawable/en_gb"));
                LogIn(host, "5678-01", false);
                Assert.Contains("#lblLanguageText \"" + AppText("SelectLanguage", "values-en") + "\"", host.Screen("#btnDecline"));
                host.Send("tap btnDecline");
                host.Send("tap btnInfoDialogOk");
                Assert.True(host.WaitFor("process: killed", 30), "the app did not end:\n" + host.Output);
                Assert.Contains("SetPrivacyStatementToLANTEBEX [5678-01] -> privacy statement (en) declined", server.Output);
            }
        }

        // A language chosen on the privacy statement loads it anew; its accept button comes back, and the consent goes
        // to the service in that language.
        [Fact]
        public void PrivacyStatementInOtherLanguageCanBeAccepted()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            using (var server = AppProcess.Server(received.Path, out int port))
            using (var host = AppProcess.Device(data.Path, port))
            {
                StartToLogin(host);
                LogIn(host, "5678-01", false);
                host.Screen("#btnAccept");
                host.Send("tap imgLanguage");
                host.Send("tap en_gb");
                host.Send("wait 1");
                host.Screen("#btnAccept");
                host.Send("tap btnAccept");
                Assert.True(host.WaitFor("activity: start ActivityfrmMainMenuMan", 60), "no main menu:\n" + host.Output);
                Assert.Contains("SetPrivacyStatementToLANTEBEX [5678-01] -> privacy statement (en) accepted", server.Output);
            }
        }

        // After a refused phone number a typed release number is checked, and after a refused release number a typed
        // phone number: what was typed last.
        [Fact]
        public void IdTypedAfterRefusedOneIsChecked()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            using (var server = AppProcess.Server(received.Path, out int port))
            using (var host = AppProcess.Device(data.Path, port))
            {
                StartToLogin(host);
                host.Send("tap btnPhoneNumber");
                host.Send("phone +491709999999");
                host.Screen("#InfoDialog \"" + AppText("ResultCode_10") + "\"");
                host.Send("tap btnInfoDialogOk");
                LogIn(host, "9999-00", false);
                Assert.True(server.WaitFor("IsDriverRelNoValid [9999-00] -> <result>10</result>", 30), "release number not checked:\n" + server.Output);
                host.Send("tap btnInfoDialogOk");
                LogIn(host, "+491701234567", false);
                Assert.True(server.WaitFor("IsDriverValidForPhoneNumberLogin [+491701234567] -> <result>0</result>", 30), "phone number not checked:\n" + server.Output);
                Assert.Single(Regex.Matches(server.Output, "IsDriverRelNoValid"));
            }
        }

        // Without network, a driver stored by an earlier login logs in offline: the main menu opens without the service.
        [Fact]
        public void OfflineLoginOfStoredDriverOpensMainMenu()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            using (var server = AppProcess.Server(received.Path, out int port))
            {
                using (var host = AppProcess.Device(data.Path, port))
                {
                    StartToLogin(host);
                    LogIn(host, "1234-99", false);
                    Assert.True(host.WaitFor("activity: start ActivityfrmMainMenuMan", 60), "no main menu:\n" + host.Output);
                }
                using (var host = AppProcess.Device(data.Path, port))
                {
                    host.Screen("#btnDriverLogin");
                    host.Send("net off");
                    LogIn(host, "1234-99", false);
                    Assert.True(host.WaitFor("activity: start ActivityfrmMainMenuMan", 30), "no offline login:\n" + host.Output);
                    Assert.Single(Regex.Matches(server.Output, "IsDriverRelNoValid"));
                }
            }
        }

        // From the start to the login screen: the splash asks for the permissions, they are granted.
        internal static string StartToLogin(AppProcess host)
        {
            Assert.True(host.WaitFor("== permission request", 60), "no permission request:\n" + host.Output);
            host.Send("grant");
            Assert.True(host.WaitFor("activity: finish ActivitySplash", 60), "the splash did not go on:\n" + host.Output);
            return host.Screen("#btnDriverLogin");
        }

        internal static void LogIn(AppProcess host, string relNo, bool stayLoggedIn)
        {
            host.Send("type txtDriverId " + relNo);
            if (stayLoggedIn) host.Send("check chkSaveLogin");
            host.Send("tap btnDriverLogin");
        }

        // A text of the app's own resources (values: German, the app's default language).
        static string AppText(string name, string values = "values")
        {
            string file = Path.Combine(Path.GetDirectoryName(typeof(LoginTests).Assembly.Location), "Resources", values, "strings.xml");
            return XDocument.Load(file).Root.Elements("string").First(e => (string)e.Attribute("name") == name).Value;
        }
    }
}
