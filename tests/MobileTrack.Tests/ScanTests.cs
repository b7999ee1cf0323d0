using System;
using System.IO;
using System.Linq;
using DatabaseLib;
using SQLite;
using Xunit;

namespace MobileTrack.Tests
{
    // The scanning jobs driven through the device host: a transport order fetched by its scanned number, the driver id
    // scanned on the login.
    public class ScanTests
    {
        [Fact]
        public void ScannedTransportOrderNumberImportsThatTour()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            using (var server = AppProcess.Server(received.Path, out int port))
            using (var host = AppProcess.Device(data.Path, port))
            {
                LogInToMainMenu(host, server);
                host.Send("tap Auftrag scannen");            // the tile btnScanTransportOrder: the camera scanner
                Assert.True(host.WaitFor("activity: start ZxingActivity", 30), "no scanner:\n" + host.Output);
                host.Send("scan TO-7001");
                host.Screen("#lblBarcodeScanInfo2 \"TO-7001\"");
                host.Send("tap btnOk");
                Assert.True(server.WaitFor("GetTransportOrderWithNumber [1234-99] -> order TO-7001", 30), "not fetched:\n" + server.Output + host.Output);
                Assert.True(server.WaitFor("UpdateOrdersForDriver [1234-99] -> assigned TO-7001", 30), "not confirmed:\n" + server.Output + host.Output);
                Assert.True(host.WaitFor("activity: finish ActivityfrmTransportOrderScan", 30), "the scanner stayed open:\n" + host.Output);
                using (var db = new SQLiteConnection(Path.Combine(data.Path, "files", "mobiletrack.db")))
                    Assert.Equal(7001, db.ExecuteScalar<int>("SELECT pi4ServerOId FROM CTransportOrder WHERE psReference = ?", "TO-7001"));
            }
        }

        [Fact]
        public void ScannedDriverIdFillsTheLoginField()
        {
            using (var data = new TempFolder())
            using (var host = AppProcess.Device(data.Path, 9, "--manufacturer Honeywell"))
            {
                LoginTests.StartToLogin(host);
                host.Send("tap btnScanDriverId");
                Assert.True(host.WaitFor("activity: start ActivityfrmDolphinBarcode", 30), "no scanner:\n" + host.Output);
                host.Send("scan *1234-99*");                  // the card's code with its start and stop signs
                Assert.Contains("#txtDriverId \"1234-99\"", host.Screen("ActivityLoginNormal"));
            }
        }

        // The status codes the app is set up with: the package unit statuses that the scan sends are found by their
        // meaning, and so are the delivery statuses that the scan of a stop gives its shipments.
        [Fact]
        public void SetUpStatusCodesGivePackageUnitAndScanDeliveryStatuses()
        {
            Fennenix.Mobil.BaseLib.Logging.TryToCreate();
            Fennenix.Mobil.BaseLib.CSQL.CreateConnection(Path.Combine(Path.GetTempPath(), "mt-scan-" + Guid.NewGuid().ToString("N") + ".db"));
            GUILayer.PIResources.m_Resources = GUILayer.PIResourceStrings.m_Resources = Android.Content.Res.Resources.System;
            CoreForms.CAppDB.ClearDB();
            Assert.Equal(new[] { "1", "5", "6" }, new[] { CStatusCode.pi4PackageUnitStatusOk, CStatusCode.pi4PackageUnitDamaged, CStatusCode.pi4PackageUnitStatusMissing });
            Assert.Equal(new[] { "10", "12", "13" }, new[] { CStatusCode.DeliveryMainStatus(), CStatusCode.HalfDeliveryMainStatus(), CStatusCode.DamageDeliveryMainStatus() }.Select(c => c?.ps4StatusCode));
        }

        static void LogInToMainMenu(AppProcess host, AppProcess server)
        {
            LoginTests.StartToLogin(host);
            LoginTests.LogIn(host, "1234-99", false);
            Assert.True(server.WaitFor("UpdateOrdersForDriver [1234-99] -> assigned T-5001", 60), "no tour:\n" + server.Output);
            host.Screen("#lblTourStop");
        }
    }
}
