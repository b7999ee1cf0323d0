using System;
using System.IO;
using System.Json;
using System.Linq;
using System.Net;
using CoreForms;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using Fennenix.Mobil.Connector;
using GUILayer;
using Xunit;

namespace MobileTrack.Tests
{
    // Settings, gate notice, exit and the background senders, driven through the device host against the service
    // stand-in as a driver would use them; then the purge rules the housekeeping workers rest on.
    public class SyncTests
    {
        static void LogInToMainMenu(AppProcess host, AppProcess server)
        {
            LoginTests.StartToLogin(host);
            LoginTests.LogIn(host, "1234-99", true);
            Assert.True(host.WaitFor("activity: start ActivityfrmMainMenuMan", 60), "no main menu:\n" + host.Output + server.Output);
            host.Screen("tag=btnGate");
        }

        // The settings show the version and the stored "stay logged in"; a backup reaches the service;
        // exit ends the app; a GPS fix is queued and, on the next start (straight to the main menu by auto-login), sent
        // as geo tracking point.
        [Fact]
        public void BackupIsSentAndGpsFixGoesOutOnAutoLoginStart()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            using (var server = AppProcess.Server(received.Path, out int port))
            {
                using (var host = AppProcess.Device(data.Path, port))
                {
                    LogInToMainMenu(host, server);
                    host.Send("gps 53.5511 9.9937");
                    host.Send("drawer");
                    host.Send("tap Einstellungen");
                    string screen = host.Screen("#lblAppVersionText");
                    Assert.Contains("\"App-Version 1.29\"", screen);
                    Assert.Contains("CheckBox #checkBox [x]", screen);
                    host.Send("tap layDatabaseBackup");
                    Assert.True(host.WaitFor("toast: Backup complete", 30), "no backup:\n" + host.Output);
                    Assert.Contains("InsertBackupToLANTEBEX [1234-99] -> backup saved", server.Output);
                    Assert.DoesNotContain("AddGeoTrackingCoordinates", server.Output);

                    host.Send("drawer");
                    host.Send("tap Beenden");
                    host.Send("tap bms_btnaccept");
                    Assert.True(host.WaitFor("process: killed", 20), "the app did not end:\n" + host.Output);
                }
                using (var host = AppProcess.Device(data.Path, port))
                {
                    if (host.WaitFor("== permission request", 10)) host.Send("grant");
                    Assert.True(host.WaitFor("activity: start ActivityfrmMainMenuMan", 60), "no auto-login:\n" + host.Output);
                    Assert.DoesNotContain("ActivityLoginNormal", host.Output);
                    Assert.True(server.WaitFor("AddGeoTrackingCoordinates [1234-99] -> GPS 53.5511/9.9937", 30), "no GPS point:\n" + server.Output);
                }
            }
        }

        // The main menu after an exit question answered No, by the back key and by the burger's exit: its refresh still
        // reports back; the driver tile opens the messages once.
        [Fact]
        public void ExitAnsweredNoKeepsMainMenuWorking()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            using (var server = AppProcess.Server(received.Path, out int port))
            using (var host = AppProcess.Device(data.Path, port))
            {
                LogInToMainMenu(host, server);
                host.Send("back");
                host.Screen("#txtTitle \"BEENDEN\"");
                host.Send("tap bms_btnexit");
                host.Send("drawer");
                host.Send("tap Beenden");
                host.Send("tap bms_btnexit");
                host.Send("tap Aktualisieren");
                host.Screen("#InfoDialog \"Keine neuen Daten\"");
                host.Send("tap btnInfoDialogOk");
                host.Screen("img=drawable/ausrufezeichen");   // unread messages: the driver tile opens them
                host.Send("tap btnDriver");
                host.Send("screen");
                Assert.True(host.WaitFor("== de.fennenix.MobileTrack.ActivityfrmMessages", 30), "no messages:\n" + host.Output);
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(host.Output, "activity: start ActivityfrmMessages"));
            }
        }

        // A unit of customer JALVARO offers Help in the main menu's drawer: back from Help, the main menu still raises the
        // badge of the driver tile for a message that a message push fetches.
        [Fact]
        public void MainMenuBackFromHelpShowsNewMessage()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            {
                string srv = AppProcess.ServiceData(Path.Combine(received.Path, "data"));
                string ous = Path.Combine(srv, "ous.xml"), messages = Path.Combine(srv, "messages.xml");
                File.WriteAllText(ous, File.ReadAllText(ous).Replace("<Name>TEST2</Name>", "<Name>JALVARO</Name>"));
                var waiting = System.Xml.Linq.XDocument.Load(messages);
                waiting.Root.Elements("Message").Single(m => (string)m.Attribute("Driver") == "1234-99").Remove();   // nothing unread at the login
                waiting.Save(messages);
                using (var server = AppProcess.Server(received.Path, out int port, srv))
                using (var host = AppProcess.Device(data.Path, port))
                {
                    LogInToMainMenu(host, server);
                    Assert.DoesNotContain("img=drawable/ausrufezeichen", host.Screen("tag=btnDriver"));
                    host.Send("drawer");
                    host.Send("tap Hilfe");
                    host.Screen("#btnGoBack");
                    host.Send("tap btnGoBack");
                    host.Screen("ActivityfrmMainMenuMan (Resumed)");
                    server.Send("message 1234-99 Bitte Tor 5");
                    host.Send("push tag=2");
                    Assert.True(server.WaitFor("GetMessageFromLANTEBEX [1234-99] -> 1 message(s) delivered", 30), "no message fetched:\n" + server.Output);
                    host.Screen("img=drawable/ausrufezeichen");
                }
            }
        }

        // A unit of a customer with its own colours (TEST2) whose master data bring no AppColor: the main menu and the
        // messages open in the unit's colours.
        [Fact]
        public void MessagesOpenForUnitWithoutAppColor()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            {
                string srv = AppProcess.ServiceData(Path.Combine(received.Path, "data"));
                var ous = System.Xml.Linq.XDocument.Load(Path.Combine(srv, "ous.xml"));
                ous.Root.Elements("Unit").Single(u => (string)u.Attribute("ObjectId") == "11").Element("AppColor").Remove();
                ous.Save(Path.Combine(srv, "ous.xml"));
                using (var server = AppProcess.Server(received.Path, out int port, srv))
                using (var host = AppProcess.Device(data.Path, port))
                {
                    LogInToMainMenu(host, server);
                    host.Screen("img=drawable/ausrufezeichen");   // unread messages: the driver tile opens them
                    host.Send("tap btnDriver");
                    Assert.Contains("#btnSend", host.Screen("ActivityfrmMessages (Resumed)"));
                }
            }
        }

        // The gate tile posts the ongoing notice; a device-state push starts the worker,
        // which reports to the service; without network the status icon says offline.
        [Fact]
        public void DeviceStateOfflineIconAndGateNotice()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            using (var server = AppProcess.Server(received.Path, out int port))
            using (var host = AppProcess.Device(data.Path, port))
            {
                LogInToMainMenu(host, server);
                Assert.Contains("SendLogfileToLANTEBEX", server.Output);
                host.Send("push tag=16 title=MT body=DeviceState|state=60");
                Assert.True(server.WaitFor("SendDeviceStateInfoToLANTEBEX [1234-99] -> device state", 30), "no device state:\n" + server.Output);

                host.Send("tap btnGate");
                host.Screen("ActivityGateBarcode");
                host.Send("tap btnOk");
                Assert.True(host.WaitFor("MOBILE TRACK - BITTE FAHREN SIE ZU TOR 7", 10), host.Output);

                host.Send("net off");
                Assert.True(host.WaitFor("notification: #1 MOBILE TRACK - Offline", 45), "still online:\n" + host.Output);
            }
        }

        // The update job: a newer version on the service brings the update notification; tapped, the package comes
        // through the proxy, passes the signature check and goes to the installer; the next start opens normally.
        [Fact]
        public void NewerVersionOnTheServiceIsDownloadedCheckedAndHandedToTheInstaller()
        {
            using (var data = new TempFolder())
            using (var srv = new TempFolder())
            using (var received = new TempFolder())
            {
                AppProcess.ServiceData(srv.Path);
                string manifest = Path.Combine(srv.Path, "update", "AndroidManifest.xml");
                File.WriteAllText(manifest, File.ReadAllText(manifest).Replace("versionName=\"1.29\"", "versionName=\"1.30\""));
                using (var server = AppProcess.Server(received.Path, out int port, srv.Path))
                {
                    using (var host = AppProcess.Device(data.Path, port))
                    {
                        LogInToMainMenu(host, server);
                        Assert.True(host.WaitFor("Mobile Track - Neues Update ist verfügbar", 30), host.Output);   // notification 3
                        host.Send("notify 3");
                        Assert.True(host.WaitFor("intent: Intent { act=android.intent.action.VIEW dat=file://" + data.Path + "/sdcard/appupdate.apk", 60), host.Output + server.Output);
                        Assert.Contains("-> app 1.29, offered 1.30", server.Output);   // IsUpdateAvailable
                        Assert.Contains("MobileTrack.zip -> package of", server.Output);
                    }
                    using (var host = AppProcess.Device(data.Path, port))
                    {
                        Assert.True(host.WaitFor("activity: start ActivityLoginNormal", 60), "no login screen:\n" + host.Output);
                        Assert.DoesNotContain("uncaught", host.Output);
                    }
                }
            }
        }

        // The update tapped without network: the download does not start and its progress dialog, which the driver
        // cannot cancel, goes away again.
        [Fact]
        public void UpdateTappedOfflineDoesNotLeaveTheDownloadDialogOpen()
        {
            using (var data = new TempFolder())
            using (var srv = new TempFolder())
            using (var received = new TempFolder())
            {
                AppProcess.ServiceData(srv.Path);
                string manifest = Path.Combine(srv.Path, "update", "AndroidManifest.xml");
                File.WriteAllText(manifest, File.ReadAllText(manifest).Replace("versionName=\"1.29\"", "versionName=\"1.30\""));
                using (var server = AppProcess.Server(received.Path, out int port, srv.Path))
                using (var host = AppProcess.Device(data.Path, port))
                {
                    LogInToMainMenu(host, server);
                    Assert.True(host.WaitFor("Mobile Track - Neues Update ist verfügbar", 30), host.Output);
                    Assert.True(server.WaitFor("UpdateOrdersForDriver", 30), server.Output);   // the tour's import is done
                    host.Send("net off");
                    host.Send("notify 3");
                    Assert.True(host.WaitFor("dialog: Downloading ...", 30), host.Output);
                    host.Send("wait 3");
                    Assert.DoesNotContain("== dialog", host.Screen("ActivityfrmMainMenuMan"));
                }
            }
        }

        // The data-chunk calls at the address that a first start configures: two chunks go up, the one the service
        // holds for the device comes down and, once confirmed, is offered no more.
        [Fact]
        public void DataChunksGoUpAndTheWaitingOneComesDownOnce()
        {
            NewDatabase();
            CAppDB.ClearDB();
            CConfig.InitConfig();
            CConfig.pCurrent.RefreshConfig();
            using (var received = new TempFolder())
            using (var server = AppProcess.Server(received.Path, out int port))
            {
                IWebProxy proxy = WebRequest.DefaultWebProxy;
                WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
                try
                {
                    Assert.True((bool)CServerConnector.UploadDataChunk("c1", "GPS 53.55/9.99"));
                    Assert.True((bool)CServerConnector.UploadDataChunk("c2", "GPS 53.56/9.98"));
                    JsonValue chunk = CServerConnector.GetAvailableDataChunk();
                    Assert.Equal("OU 11: Depot Nord, Tor 3 ab 06:00 offen", (string)chunk["data"]);
                    Assert.True((bool)CServerConnector.ConfirmImportDataChunk((string)chunk["guid"], 0));
                    Assert.Null(CServerConnector.GetAvailableDataChunk());
                }
                finally { WebRequest.DefaultWebProxy = proxy; }
                Assert.Equal(2, Directory.GetFiles(Path.Combine(received.Path, "chunks")).Length);
            }
        }

        static void NewDatabase()
        {
            Logging.TryToCreate();
            CSQL.CreateConnection(Path.Combine(Path.GetTempPath(), "mt-sync-" + Guid.NewGuid().ToString("N") + ".db"));
            foreach (var t in new[] { typeof(CGPSToDo), typeof(CToDo), typeof(CToDoImage), typeof(CDeviceStateInfo), typeof(CMessage) })
                CSQL.pDBLocked.CreateTable(t);
        }

        // Only what was sent (status 6) before the limit goes; unsent GPS points stay, whatever their age.
        [Fact]
        public void TrackingPurgeDeletesOnlySentOldRows()
        {
            NewDatabase();
            DateTime old = DateTime.Now.AddHours(-100);
            CSQL.pDBLocked.Insert(new CGPSToDo { pi4Status = 6, dtCreationDate = old });
            CSQL.pDBLocked.Insert(new CGPSToDo { pi4Status = 1, dtCreationDate = old, pdLatitude = 1 });
            CSQL.pDBLocked.Insert(new CGPSToDo { pi4Status = 6, dtCreationDate = DateTime.Now, pdLatitude = 2 });

            Assert.Equal(1, MobileTrackPurger.Purge(DateTime.Now.AddHours(-MobileTrackPurger.KEEP_HOURS)));
            Assert.Equal(new double[] { 1, 2 }, CSQL.pDBLocked.Table<CGPSToDo>().ToList().Select(g => g.pdLatitude).OrderBy(d => d));
        }

        // A shipment is old once the hours have passed since its creation.
        [Fact]
        public void DeleteDateIsReachedOnlyAfterTheHoursSinceCreation()
        {
            Assert.True(PIDevice.DeleteDateReached(24, DateTime.Now.AddHours(-25)));
            Assert.False(PIDevice.DeleteDateReached(24, DateTime.Now.AddHours(-23)));
        }

        // Old messages go together with their send to-do; newer ones and other to-dos stay.
        [Fact]
        public void MessagePurgeTakesTheMessagesToDoAlong()
        {
            NewDatabase();
            var todo = new CToDo { pi4Status = 1 };
            CSQL.pDBLocked.Insert(todo);
            var other = new CToDo { pi4Status = 1 };
            CSQL.pDBLocked.Insert(other);
            CSQL.pDBLocked.Insert(new CMessage { psMsgText = "alt", pxtCreationDate = DateTime.Now.AddDays(-40), pi4ToDoId = todo.pi4OId });
            CSQL.pDBLocked.Insert(new CMessage { psMsgText = "neu", pxtCreationDate = DateTime.Now.AddDays(-2) });

            Assert.Equal(1, MessagePurger.Purge(DateTime.Now.AddDays(-MessagePurger.KEEP_DAYS)));
            // Workers of earlier tests may still write into the open database: only this test's rows count.
            Assert.Equal("neu", CSQL.pDBLocked.Table<CMessage>().ToList().Single(m => m.psMsgText == "alt" || m.psMsgText == "neu").psMsgText);
            var todoIds = CSQL.pDBLocked.Table<CToDo>().ToList().ConvertAll(t => t.pi4OId);
            Assert.Contains(other.pi4OId, todoIds);
            Assert.DoesNotContain(todo.pi4OId, todoIds);
        }
    }
}
