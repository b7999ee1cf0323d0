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

        // On a Honeywell device the transport-order scanner's OK with no code scanned closes it without a lookup.
        [Fact]
        public void HoneywellTransportOrderScanOkWithoutCodeClosesScanner()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            using (var server = AppProcess.Server(received.Path, out int port))
            using (var host = AppProcess.Device(data.Path, port, "--manufacturer Honeywell"))
            {
                LogInToMainMenu(host, server);
                host.Send("tap Auftrag scannen");
                Assert.True(host.WaitFor("activity: start ActivityfrmDolphinTransportOrderScan", 30), "no scanner:\n" + host.Output);
                host.Send("tap btnOk");
                Assert.True(host.WaitFor("activity: finish ActivityfrmDolphinTransportOrderScan", 30), "the scanner stayed open:\n" + host.Output);
                host.Screen("ActivityfrmMainMenuMan (Resumed)");
                Assert.DoesNotContain("GetTransportOrderWithNumber", server.Output);
            }
        }

        // On a Zebra device the login's scan button opens the camera scanner: the code it sees fills the field, the login
        // goes on with it.
        [Fact]
        public void ZebraCameraScanOfDriverIdLogsIn()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            using (var server = AppProcess.Server(received.Path, out int port))
            using (var host = AppProcess.Device(data.Path, port, "--manufacturer \"Zebra Technologies\""))
            {
                LoginTests.StartToLogin(host);
                host.Send("tap btnScanDriverId");
                host.Screen("ActivityfrmBarcode (Resumed)");
                host.Send("wait 1");
                host.Send("scan 1234-99");
                Assert.Contains("#txtDriverId \"1234-99\"", host.Screen("ActivityLoginNormal (Resumed)"));
                host.Send("tap btnDriverLogin");
                Assert.True(host.WaitFor("activity: start ActivityfrmMainMenuMan", 60), "no main menu:\n" + host.Output + server.Output);
                Assert.Contains("IsDriverRelNoValid [1234-99] -> <result>0</result>", server.Output);
            }
        }

        // The package scan at a stop (customer TEST2: the camera scanner with the package overview): after loading, the
        // driver takes all orders of the stop and scans a code, types one, scans an unknown one (refused) and one marked
        // damaged; the overview's OK sends each unit of the stop with its status code (1 OK, 5 damaged, 6 missing); the
        // signer's name and the signature pad then send the orders' status (13, delivered with damage) with the signer.
        [Fact]
        public void PackagesScannedAtAStopReachServiceWithTheirStatus()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            using (var server = AppProcess.Server(received.Path, out int port))
            using (var host = AppProcess.Device(data.Path, port))
            {
                LogInToMainMenu(host, server);
                LoadAtFirstStop(host);
                host.Send("tap btnSelection");               // all orders of the stop
                OpenPackageScan(host);
                host.Send("scan 3400051001001");
                host.Screen("#lblBarcode \"3400051001001\"");
                host.Send("tap btnKeyboard");
                host.Send("type txtBarcode 3400051002001");
                host.Send("tap btnOk");
                host.Screen("#lblBarcode \"3400051002001\"");
                host.Send("scan 4000000000099");
                host.Screen("\"Packstück nicht im Transportauftrag\"");
                host.Send("tap btnPackageDmg");
                host.Send("scan 3400051001002");
                host.Screen("#lblBarcode \"3400051001002\"");
                host.Send("tap btnOk");                      // the overview
                host.Screen("#lblTitleDamaged \"Schaden\"");
                host.Send("tap btnOk");
                host.Send("tap btnInfoDialogOk");
                Assert.True(server.WaitFor("package scan, 7 package status(es) 3400051001001=1 3400051001002=5 3400051002001=1 3400051002101=6 3400051002102=6 3400051002103=6 3400051003001=6", 90), "no package statuses:\n" + server.Output + host.Output);
                host.Send("type txtSigner Meier");           // the scan's signer, then its signature pad
                host.Send("tap btnSignerOk");
                host.Send("wait 1.2");
                host.Send("tap btnSignatureOk");
                host.Screen("#InfoDialog \"Stoppstatus wird gesendet\"");
                host.Send("tap btnInfoDialogOk");
                Assert.True(server.WaitFor("status 13 stop 0 ids 51001,51002,51003 at 0/0 signer 'MEIER'", 90), "no shipment status:\n" + server.Output + host.Output);
            }
        }

        // QUAVEVIO's Honeywell package scan at a stop: a code scanned and then typed again is refused as already
        // scanned, and the stop's count stays at one.
        [Fact]
        public void HoneywellPackageScanRefusesACodeTypedAfterItWasScanned()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            {
                string srv = AppProcess.ServiceData(Path.Combine(received.Path, "data"));
                var ous = System.Xml.Linq.XDocument.Load(Path.Combine(srv, "ous.xml"));
                ous.Root.Elements("Unit").Single(u => (string)u.Attribute("ObjectId") == "11").Element("OU").Element("Name").Value = "QUAVEVIO";
                ous.Save(Path.Combine(srv, "ous.xml"));
                using (var server = AppProcess.Server(received.Path, out int port, srv))
                using (var host = AppProcess.Device(data.Path, port, "--manufacturer Honeywell"))
                {
                    LogInToMainMenu(host, server);
                    LoadAtFirstStop(host);
                    host.Send("tap btnSelection");
                    host.Screen("\"Auftrag scannen\"");
                    host.Send("tap Auftrag scannen");
                    Assert.True(host.WaitFor("activity: start ActivityfrmDolphinBarcodeScanMasterNew", 30), "no scanner:\n" + host.Output);
                    host.Send("scan 3400051001001");
                    host.Screen("#ordersScanText \"1 / 7\"");
                    host.Send("tap btnKeyboard");
                    host.Send("type txtBarcode 3400051001001");
                    host.Send("tap btnOk");
                    Assert.Contains("#ordersScanText \"1 / 7\"", host.Screen("#lblBarcodeScanInfo2 \"Packstück bereits gescannt\""));
                }
            }
        }

        // Photos at a stop: an order photo from the stop menu for the orders taken, and a damage photo of a scanned unit
        // (a second camera session in the run); the image worker uploads each with its order or unit id and description.
        [Fact]
        public void OrderAndDamagePhotosReachService()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            using (var server = AppProcess.Server(received.Path, out int port))
            using (var host = AppProcess.Device(data.Path, port))
            {
                string photo = Path.Combine(data.Path, "photo.jpg");
                using (var bitmap = new System.Drawing.Bitmap(64, 48)) bitmap.Save(photo, System.Drawing.Imaging.ImageFormat.Jpeg);
                LogInToMainMenu(host, server);
                LoadAtFirstStop(host);
                host.Send("tap btnSelection");               // all orders of the stop
                host.Send("drawer");                         // the main menu and the tour again: the stop menu
                host.Send("tap Hauptmenü");
                host.Screen("#lblTourStop");
                host.Send("tap Tour");
                host.Screen("\"Schaden fotografieren\"");
                host.Send("tap Schaden fotografieren");
                TakePhoto(host, photo, "Tuer verbeult");
                host.Send("tap Beladung");
                host.Screen("#btnOrderStatus");
                host.Send("wait 2");
                host.Send("tap btnSelection");
                OpenPackageScan(host);
                host.Send("scan 3400051001001");
                host.Screen("#lblBarcode \"3400051001001\"");
                host.Send("tap btnChangeStatus");            // the unit's page
                host.Send("tap btnCamera");
                TakePhoto(host, photo, "Ecke eingedrueckt");
                Assert.True(server.WaitFor("image for 51001 'Tuer verbeult'", 90), "no order photo:\n" + server.Output + host.Output);
                Assert.True(server.WaitFor("image for 51111 'Ecke eingedrueckt'", 90), "no damage photo:\n" + server.Output + host.Output);
            }
        }

        // A photo unticked in the gallery stays unticked when the driver goes back, takes another and opens the
        // gallery again (the unticked one is deleted at OK, so it must not show the tick).
        [Fact]
        public void UntickedPhotoStaysUntickedInGalleryAfterAnotherPhoto()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            using (var server = AppProcess.Server(received.Path, out int port))
            using (var host = AppProcess.Device(data.Path, port))
            {
                string photo = Path.Combine(data.Path, "photo.jpg");
                using (var bitmap = new System.Drawing.Bitmap(64, 48)) bitmap.Save(photo, System.Drawing.Imaging.ImageFormat.Jpeg);
                LogInToMainMenu(host, server);
                LoadAtFirstStop(host);
                host.Send("tap btnSelection");
                host.Send("drawer");
                host.Send("tap Hauptmenü");
                host.Screen("#lblTourStop");
                host.Send("tap Tour");
                host.Screen("\"Schaden fotografieren\"");
                host.Send("tap Schaden fotografieren");
                Assert.True(host.WaitFor("activity: start ActivityfrmCamera", 30), "no camera:\n" + host.Output);
                host.Send("photo " + photo);
                host.Send("tap btnMakePhoto");
                host.Send("wait 1.2");
                host.Send("tap btnOk");                      // the gallery: the photo ticked
                host.Send("wait 1.2");
                host.Send("tap img");                        // unticked
                host.Send("tap btnGalleryClose");
                host.Send("wait 1.2");
                host.Send("photo " + photo);
                host.Send("tap btnMakePhoto");
                host.Send("wait 1.2");
                host.Send("tap btnOk");
                string screen = host.Screen("#imgSelected");
                string[] cells = screen.Substring(screen.LastIndexOf("== de.fennenix.MobileTrack.ActivityfrmCamera")).Split('\n'); // the last screen printed
                Assert.Equal(2, cells.Count(l => l.Contains("ImageView #img img=")));
                Assert.Single(cells.Where(l => l.Contains("ImageView #imgSelected")));
            }
        }

        static void LoadAtFirstStop(AppProcess host)
        {
            host.Send("tap Tour");
            host.Screen("#lblStop \"Stopp 1/4\"");
            host.Send("tap btnStopStatus");
            host.Send("tap Beladung");
            host.Screen("#btnOrderStatus");
            host.Send("wait 2");                             // the stop's view is built anew
        }

        static void OpenPackageScan(AppProcess host)
        {
            host.Screen("\"Auftrag scannen\"");
            host.Send("tap Auftrag scannen");
            Assert.True(host.WaitFor("activity: start ZxingActivity", 30), "no scanner:\n" + host.Output);
        }

        // The camera's photo taken, kept and described; the camera closes.
        static void TakePhoto(AppProcess host, string photo, string description)
        {
            Assert.True(host.WaitFor("activity: start ActivityfrmCamera", 30), "no camera:\n" + host.Output);
            host.Send("photo " + photo);
            host.Send("tap btnMakePhoto");
            Assert.True(host.WaitFor("camera: picture taken", 30), "no picture:\n" + host.Output);
            host.Send("wait 1.2");                           // the camera's buttons take no second tap within a second
            host.Send("tap btnOk");
            host.Send("wait 1.2");
            host.Send("tap btnGalleryOk");
            host.Send("type txtDescription " + description);
            host.Send("tap btnDescriptionOk");
            Assert.True(host.WaitFor("activity: finish ActivityfrmCamera", 30), "the camera stayed open:\n" + host.Output);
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

        // Logs in as 1234-99 without "stay logged in" and waits for the tour T-5001 on the main menu.
        internal static void LogInToMainMenu(AppProcess host, AppProcess server)
        {
            LoginTests.StartToLogin(host);
            LoginTests.LogIn(host, "1234-99", false);
            Assert.True(server.WaitFor("UpdateOrdersForDriver [1234-99] -> assigned T-5001", 60), "no tour:\n" + server.Output);
            host.Screen("#lblTourStop");
        }
    }
}
