using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CoreForms;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using Xunit;

namespace MobileTrack.Tests
{
    // The tour screen: from the main menu's tour tile to a stop, a stop status that the to-do worker sends to the
    // service, a cancelled stop; the stop order the driver changes; the rules the stop view rests on.
    public class TourTests
    {
        [Fact]
        public void ArrivalReachesServiceAndCancelledStopIsMarked()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            using (var server = AppProcess.Server(received.Path, out int port))
            using (var host = AppProcess.Device(data.Path, port))
            {
                ScanTests.LogInToMainMenu(host, server);
                host.Send("tap Tour");                       // the tile btnOrders: one open tour, so its details
                host.Screen("#lblStop \"Stopp 1/4\"");
                host.Send("tap btnStopStatus");              // the first stop, Depot Nord, with its three shipments
                string screen = host.Screen("#view_pagerall");
                Assert.Contains("SN-51003", screen);
                host.Send("tap Angekommen");
                Assert.True(server.WaitFor("InsertStatusFromDevice [1234-99] -> status 30 stop 0 ids 51001,51002,51003", 60), "no arrival:\n" + server.Output + host.Output);
                host.Send("tap Storno");
                host.Screen("tag=btnStornoTourStopCancel_Click");
                host.Send("wait 1");                         // the form takes no second tap within a second
                host.Send("tap btnDialogOk");
                Assert.True(server.WaitFor("StornoTourStop [1234-99] -> stop 5201 of T-5001 cancelled", 30), "no cancel:\n" + server.Output);
                Assert.Contains("LinearLayout #storno", host.Screen("#storno"));
            }
        }

        // With stop changes disabled (StopChangeDisabled=1) only the first open stop can be worked: once the first stop
        // is cancelled, the second is the one shown open, the later ones stay greyed out.
        [Fact]
        public void NextOpenStopIsShownAfterFirstStopIsCancelled()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            {
                string srv = AppProcess.ServiceData(Path.Combine(received.Path, "data"));
                string ous = Path.Combine(srv, "ous.xml");
                File.WriteAllText(ous, File.ReadAllText(ous).Replace("<SettingMulti1>AutoDelFinishShipment=1;", "<SettingMulti1>StopChangeDisabled=1;AutoDelFinishShipment=1;"));
                using (var server = AppProcess.Server(received.Path, out int port, srv))
                using (var host = AppProcess.Device(data.Path, port))
                {
                    ScanTests.LogInToMainMenu(host, server);
                    host.Send("tap Tour");
                    host.Screen("#lblStop \"Stopp 1/4\"");
                    host.Send("tap btnStopStatus");
                    host.Screen("#view_pagerall");
                    host.Send("tap Storno");
                    host.Screen("tag=btnStornoTourStopCancel_Click");
                    host.Send("wait 1");                         // the form takes no second tap within a second
                    host.Send("tap btnDialogOk");
                    Assert.True(server.WaitFor("StornoTourStop [1234-99] -> stop 5201 of T-5001 cancelled", 30), "no cancel:\n" + server.Output);
                    string screen = host.Screen("#storno");             // the list as rebuilt after the cancel
                    string second = screen.Substring(screen.IndexOf("\"Stopp 2/4\""));
                    Assert.DoesNotContain("#greyout", second.Substring(0, second.IndexOf("\"Stopp 3/4\"")));
                    Assert.Contains("#greyout", second.Substring(second.IndexOf("\"Stopp 3/4\"")));
                }
            }
        }

        // A stop closed with "Alles OK" is listed on the finished-stops screen with the tour's truck and trailer; the open
        // stops are not.
        [Fact]
        public void FinishedStopsListTheClosedStopWithTruckAndTrailer()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            using (var server = AppProcess.Server(received.Path, out int port))
            using (var host = AppProcess.Device(data.Path, port))
            {
                ScanTests.LogInToMainMenu(host, server);
                host.Send("tap Tour");
                host.Screen("#lblStop \"Stopp 1/4\"");
                host.Send("tap btnStopStatus");
                host.Screen("\"Alles OK\"");
                host.Send("tap Alles OK");
                host.Screen("#btnConfirmOk");
                host.Send("wait 1");                         // the form takes no second tap within a second
                host.Send("tap btnConfirmOk");
                Assert.True(server.WaitFor("status 11 stop 0 ids 51001,51002,51003", 60), "stop not closed:\n" + server.Output + host.Output);
                host.Send("drawer");
                host.Send("tap Erledigte Stopps");
                string screen = host.Screen("ActivityfrmFinishedStops (Resumed)");
                Assert.Contains("#lblStop \"Stopp 1/4\"", screen);
                Assert.DoesNotContain("Stopp 2/4", screen);
                Assert.Contains("#lblTruck \"HH-MX 123\"", screen);
                Assert.Contains("#lblTrailer \"HH-TR 401\"", screen);
            }
        }

        // A stop with a trailer change opens on the trailer page: the driver drops the trailer, the trailer-change screen
        // queues it, the message worker sends it (TrailerChange) and the stop is closed (15S). The tour is TO-7001 given
        // to driver 1234-99 (beside T-5001) through the service's inbox, its first stop with a trailer to drop. Before
        // that, with no location fix yet, the driver picks up a trailer from the main menu's drawer.
        [Fact]
        public void TrailerDroppedAtAStopReachesService()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            {
                string srv = AppProcess.ServiceData(Path.Combine(received.Path, "data"));
                string inbox = Path.Combine(srv, "inbox"), file = Path.Combine(inbox, "tour-trailer-" + Guid.NewGuid().ToString("N") + ".xml");
                var tour = new System.Xml.Linq.XElement(System.Xml.Linq.XDocument.Load(Path.Combine(srv, "tours.xml")).Root.Elements("TransportOrder").Single(t => (string)t.Element("Reference") == "TO-7001"));
                tour.SetAttributeValue("ObjectId", 7601);
                tour.SetAttributeValue("Driver", "1234-99");
                tour.Element("Reference").Value = "T-7601";
                foreach (var e in tour.Descendants().Where(e => e.Attribute("ObjectId") != null)) e.SetAttributeValue("ObjectId", (int)e.Attribute("ObjectId") + 600);
                foreach (var e in tour.Descendants("ServerOId")) e.Value = ((int)e + 600).ToString();
                tour.Element("TourStop").Add(System.Xml.Linq.XElement.Parse("<PickTrailerStopTourStopOfTrailerChange><TrailerChange><DroppedPickup>3</DroppedPickup>" +
                    "<Trailer ObjectId=\"7692\"><TrailerID>HH-TR 900</TrailerID><RemarkDispo>Tor 4</RemarkDispo></Trailer></TrailerChange></PickTrailerStopTourStopOfTrailerChange>"));
                Directory.CreateDirectory(inbox);
                new System.Xml.Linq.XElement("TransportOrdersTourStop-XML", tour).Save(file);
                using (var server = AppProcess.Server(received.Path, out int port, srv))
                using (var host = AppProcess.Device(data.Path, port))
                {
                    Assert.True(server.WaitFor("order T-7601 (7601) queued for 1234-99", 30), "no order:\n" + server.Output);
                    LoginTests.StartToLogin(host);
                    LoginTests.LogIn(host, "1234-99", false);
                    Assert.True(server.WaitFor("UpdateOrdersForDriver [1234-99] -> assigned T-5001,T-7601", 60), "no tour:\n" + server.Output);
                    host.Screen("#lblTourStop");
                    // Before any location fix, a trailer picked up from the drawer goes out without coordinates.
                    host.Send("drawer");
                    host.Send("tap Trailer aufnehmen");
                    host.Screen("ActivityfrmTrailerChange (Resumed)");
                    host.Send("pick spinner1 2");
                    host.Send("tap btnManuelInput");
                    host.Send("type txtManuellPlate HH-TR 77");
                    host.Send("tap btnNext");
                    host.Send("type txtDriverRemark Hof 3");
                    host.Send("tap btnNext");
                    Assert.True(server.WaitFor("trailer HH-TR 77 picked stop 0 at / remark 'Hof 3'", 60), "no trailer pick:\n" + server.Output + host.Output);
                    host.Screen("ActivityfrmMainMenuMan (Resumed)");
                    host.Send("tap Tour");
                    host.Screen("#lblTONr \"Auftrag T-7601\"");
                    host.Send("pick listView 1");
                    host.Send("tap btnOk");
                    host.Screen("#lblStop \"Stopp 1/2\"");
                    host.Send("gps 53.54 9.98");
                    host.Send("tap btnStopStatus");
                    host.Screen("\"Trailer abstellen\"");
                    host.Send("wait 1");
                    host.Send("tap Trailer abstellen");
                    host.Screen("ActivityfrmTrailerChange (Resumed)");
                    host.Send("pick spinner1 2");
                    host.Send("tap btnManuelInput");
                    host.Send("tap btnNext");
                    host.Send("type txtDriverRemark Tor 4");
                    host.Send("tap btnNext");
                    Assert.True(server.WaitFor("dropped stop 7801 at 53.54/9.98 remark 'Tor 4'", 60), "no trailer change:\n" + server.Output + host.Output);
                    Assert.True(server.WaitFor("status 15S", 30), "stop not closed:\n" + server.Output);
                }
            }
        }

        // A driver of unit 12 with two tours: the work-time tile records the start of work (5E), at its next opening the
        // end (6E) once, and the tour tile asks which tour to open, then opens the chosen one.
        [Fact]
        public void WorkTimeStartIsSentAndTourIsChosenFromSeveral()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            using (var server = AppProcess.Server(received.Path, out int port))
            using (var host = AppProcess.Device(data.Path, port))
            {
                LogInWithTwoTours(host, server);
                host.Screen("tag=btnTimeManager");
                host.Send("tap Working time");
                host.Screen("#btnWorkTimeStart");
                host.Send("tap btnWorkTimeStart");
                Assert.True(server.WaitFor("InsertStatusFromDevice [5678-01] -> status 5E", 60), "no work time:\n" + server.Output);
                host.Send("tap Working time");
                host.Send("tap btnWorkTimeStop");
                Assert.True(server.WaitFor("InsertStatusFromDevice [5678-01] -> status 6E", 60), "no end of work:\n" + server.Output);
                host.Send("wait 5");
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(server.Output, "status 6E"));
                host.Send("tap Tour");
                host.Screen("#lblTONr \"Auftrag T-6001-1\"");
                host.Send("pick listView 1");
                host.Send("tap btnOk");
                Assert.Contains("#lblTruck \"M-EB 678\"", host.Screen("ActivityfrmTourDetails (Resumed)"));
            }
        }

        // Driver 5678-01 with two tours closes a stop of the second, T-6001-1, and starts it from the finished stops' tour
        // overview; the main menu's drawer entry "Tourübersicht" then opens that started tour, not the first one.
        [Fact]
        public void MainMenuTourOverviewOpensTheStartedTour()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            using (var server = AppProcess.Server(received.Path, out int port))
            using (var host = AppProcess.Device(data.Path, port))
            {
                LogInWithTwoTours(host, server);
                host.Screen("tag=btnOrders");
                host.Send("tap Tour");
                host.Screen("#lblTONr \"Auftrag T-6001-1\"");
                host.Send("pick listView 1");
                host.Send("tap btnOk");
                host.Send("tap btnStopStatus");                  // its first stop closed with "Alles OK"
                host.Screen("\"Alles OK\"");
                host.Send("tap Alles OK");
                host.Screen("#btnConfirmOk");
                host.Send("wait 1");                             // the form takes no second tap within a second
                host.Send("tap btnConfirmOk");
                Assert.True(server.WaitFor("InsertStatusFromDevice [5678-01] -> status 11 ", 60), "stop not closed:\n" + server.Output + host.Output);
                host.Send("drawer");
                host.Send("tap Erledigte Stopps");
                host.Screen("ActivityfrmFinishedStops (Resumed)");
                host.Send("drawer");
                host.Send("tap Tourübersicht");
                host.Screen("#lblTONr \"Auftrag T-6001-1\"");
                host.Send("pick listView 1");                    // the tour chosen here is started
                host.Send("tap btnOk");
                host.Screen("ActivityfrmTourDetails (Resumed)");
                host.Send("drawer");
                host.Send("tap Hauptmenü");
                host.Screen("ActivityfrmMainMenuMan (Resumed)");
                host.Send("drawer");
                host.Send("tap Tourübersicht");
                host.Screen("#lblOrderAddress \"SN-61001-1\\n");     // the shipments of T-6001-1, not of T-6001
            }
        }

        // At a stop with one shipment the driver opens the quantity deviation, cancels it, opens it again, lowers the count
        // and signs: 51 reaches the service with the signer's name, then the closing 15S with the stop's shipment. Taking
        // the second stop first sends the new stop order.
        [Fact]
        public void QuantityDeviationIsSignedAndClosesTheStop()
        {
            using (var data = new TempFolder())
            using (var received = new TempFolder())
            using (var server = AppProcess.Server(received.Path, out int port))
            using (var host = AppProcess.Device(data.Path, port))
            {
                ScanTests.LogInToMainMenu(host, server);
                host.Send("tap Tour");
                host.Screen("#lblStop \"Stopp 1/4\"");
                host.Send("tap btnStopStatus 2");            // Baumarkt Hansen, with SN-51001 to deliver
                Assert.True(server.WaitFor("ChangeTourStopOrder [1234-99] -> T-5001 stop order 5202,5201,5203,5204", 60), "no stop order:\n" + server.Output);
                host.Send("tap Beladung");
                host.Send("wait 1");
                host.Send("tap btnOrderStatus");
                host.Send("tap Mengenabweichung");
                host.Send("wait 1");
                host.Send("tap btnQuantityDeviCancel");
                host.Screen("\"Mengenabweichung\"");
                host.Send("wait 1");
                host.Send("tap Mengenabweichung");
                host.Send("tap btnMinus");
                host.Send("tap btnQuantityDeviOk");
                host.Send("type txtSigner Hans Meier");
                host.Send("wait 1");
                host.Send("tap btnSignerOk");
                host.Send("wait 1");
                host.Send("tap btnSignatureOk");
                Assert.True(server.WaitFor("status 51 stop 0 ids 51001 at 0/0 signer 'HANS MEIER'", 60), "no quantity deviation:\n" + server.Output + host.Output);
                host.Send("wait 1");
                host.Send("tap btnInfoDialogOk");
                Assert.True(server.WaitFor("status 15S stop 0 ids 51001 ", 60), "stop not closed:\n" + server.Output + host.Output);
            }
        }

        const string TOUR_XML =
            "<TransportOrdersTourStop-XML><TransportOrder ObjectId=\"600\"><Reference>T-600</Reference>" +
            "<TransportOrderType><NameResourceValue>TourStop Load</NameResourceValue></TransportOrderType>" +
            "<Shipment ObjectId=\"61\"><ServerOId>61</ServerOId><ShipmentNo>S-61</ShipmentNo><ShipmentType><Code>1</Code></ShipmentType><AutoAccept>Y</AutoAccept></Shipment>" +
            "<TourStop ObjectId=\"71\"><Name>A</Name><Sequence>1</Sequence><LoadingShpShipment><Shipment ObjectId=\"61\"/></LoadingShpShipment><UnloadingShpShipment/></TourStop>" +
            "<TourStop ObjectId=\"72\"><Name>B</Name><Sequence>2</Sequence><LoadingShpShipment/><UnloadingShpShipment><Shipment ObjectId=\"61\"/></UnloadingShpShipment></TourStop>" +
            "<TourStop ObjectId=\"73\"><Name>C</Name><Sequence>3</Sequence><LoadingShpShipment/><UnloadingShpShipment/></TourStop>" +
            "</TransportOrder></TransportOrdersTourStop-XML>";

        // Driver 5678-01 of unit 12 logs in with a second tour queued for him and accepts the privacy statement.
        static void LogInWithTwoTours(AppProcess host, AppProcess server)
        {
            server.Send("order 5678-01");                // a second tour for the driver
            LoginTests.StartToLogin(host);
            LoginTests.LogIn(host, "5678-01", false);
            host.Screen("#btnAccept");                   // unit 12 asks for the privacy statement first
            host.Send("pick webView 100000");
            host.Send("tap btnAccept");
            Assert.True(server.WaitFor("UpdateOrdersForDriver [5678-01] -> assigned T-6001,T-6001-1", 60), "no tours:\n" + server.Output);
        }

        static CTransportOrder NewDatabaseWithTour()
        {
            Logging.TryToCreate();
            CSQL.CreateConnection(Path.Combine(Path.GetTempPath(), "mt-tour-" + Guid.NewGuid().ToString("N") + ".db"));
            var db = CSQL.pDBLocked;
            foreach (var t in new[] { typeof(CDriver), typeof(CTransportOrder), typeof(COrder), typeof(CInstruction), typeof(CTourStop), typeof(CPosition),
                typeof(CPackageUnit), typeof(CAddress), typeof(CTrailerChange), typeof(CTrailer), typeof(CMTSettings), typeof(CToDo), typeof(CStatus) })
            {
                db.CreateTable(t);
                db.Execute("DELETE FROM " + t.Name);   // the connection may be one an earlier test opened
            }
            db.Insert(new CDriver { psName = "Test", pbIsCurrent = true, pbIsActive = true });
            PushOrderWorkerProcess.ImportOrders(TOUR_XML, out bool imported);
            Assert.True(imported);
            return db.Table<CTransportOrder>().Single();
        }

        // The driver takes the third stop first: it gets the lowest sequence, the others keep their order behind it, and
        // the new order is queued for the to-do worker (ChangeTourStopOrder) as "server id|sequence" pairs.
        [Fact]
        public void ChosenStopMovesToFrontAndNewOrderIsQueued()
        {
            CTransportOrder tour = NewDatabaseWithTour();
            var form = (frmTourDetails)Activator.CreateInstance(typeof(frmTourDetails), true);
            CTourStop stopC = tour.pxlTourStops.Single(s => s.pi4ServerOId == 73);
            var moved = (CTourStop)typeof(frmTourDetails).GetMethod("UpdateSequenceInList", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { stopC, tour });

            Assert.Equal(1, moved.pi4Sequence);
            Assert.Equal(new[] { 73, 71, 72 }, tour.pxlTourStops.OrderBy(s => s.pi4Sequence).Select(s => s.pi4ServerOId));
            CToDo todo = CSQL.pDBLocked.Table<CToDo>().Single();
            Assert.Equal(CToDo.EMessageType.TourStopOrder, todo.eMessageType);
            Assert.Equal("73|1;71|2;72|3", todo.psAdditionalInfo);
            Assert.Equal("600", todo.psLANTEBEXIds);
        }

        // The tour's status pages come from the embedded popup XML in document order; the form jumps to them by the
        // numbers of EPage / EViewPages and of the stop menu's inner pager, and calls the handlers the XML names.
        [Theory]
        [InlineData("data_popup.xml"), InlineData("data_popup_quavevio.xml"), InlineData("data_popup_jalvaro.xml"), InlineData("data_popup_test.xml"), InlineData("data_popup_seltetec.xml")]
        public void PopupPagesStandWhereTheFormJumpsAndNameItsHandlers(string file)
        {
            Assembly app = typeof(frmTourDetails).Assembly;
            System.Xml.Linq.XElement[] pages;
            using (Stream s = app.GetManifestResourceStream("CoreForms.Resources." + file))
                pages = System.Xml.Linq.XDocument.Load(s).Root.Element("layouts").Elements("layout").ToArray();
            Func<string, string, int> page = (en, name) => (int)Enum.Parse(app.GetType("CoreForms.frmTourDetails+" + en), name);
            Func<System.Xml.Linq.XElement, string> kind = l => (string)l.Attribute("type");
            Assert.Equal("ELPageViewer", kind(pages[page("EPage", "PageTourStop")]));
            Assert.Equal("ELPauseStartDetail", kind(pages[page("EPage", "PagePause")]));
            Assert.Equal("ELQuantityDeviation", kind(pages[page("EPage", "PageChangePosNum")]));
            Assert.Equal("btnQuanDevSignerOK_Click", (string)pages[page("EPage", "PageSignature")].Attribute("click"));   // the quantity deviation's signer
            Assert.Equal("btnBackToOverviewOk_Click", (string)pages[page("EPage", "PageTourBack")].Attribute("clickConfirmOk"));
            Assert.Equal("btnStornoTourStopOk_Click", (string)pages[page("EViewPages", "frmCancelTourStop")].Attribute("clickDialogOk"));
            Assert.Equal("btnCompleteAllOrdersOk_Click", (string)pages[page("EViewPages", "frmShowAllOrders")].Attribute("clickConfirmOk"));
            Assert.Equal("btnCompleteOrderOk_Click", (string)pages[page("EPage", "PageInfo")].Attribute("okClick"));
            Assert.Equal("btnQuanDevSignatureDriverOK_Click", (string)pages[page("EViewPages", "frmShowSignatureDriver")].Attribute("clickOK"));
            // The package scan goes on to 22 (signer) and 23 (signature pad), the flight button to 24; pause end is offered.
            Assert.Equal("btnScanPackageSignerOK_Click", (string)pages[22].Attribute("click"));
            Assert.Equal("ELSignatureView", kind(pages[23]));
            Assert.Equal("btnFlightStart_Click", (string)pages[24].Descendants("control").First().Attribute("click"));
            Assert.Contains(pages, p => p.Descendants("control").Any(c => (string)c.Attribute("click") == "btnPauseEnd_Click"));
            // The stop menu's inner pages: 1 receiver signature, 2 signer, 4 status dialog, 5 driver signature, 6 reason.
            string[] inner = pages[0].Elements("layout").Select(l => kind(l) + " " + ((string)l.Attribute("signatureType") ?? (string)l.Attribute("okClick") ?? "")).ToArray();
            Assert.Equal(new[] { "ELSignatureView 0", "ELSignerView ", "ELInfoDialog btnCompleteOrderOk_Click", "ELSignatureView 1", "ELViewWithTextInput " }, inner.Skip(1).Where((x, i) => i != 2));
            // Every handler named exists on the form as a public method.
            foreach (var a in pages.SelectMany(p => p.DescendantsAndSelf()).SelectMany(e => e.Attributes()).Where(a => a.Name.LocalName.StartsWith("click") || a.Name.LocalName.EndsWith("Click")))
                Assert.True(typeof(frmTourDetails).GetMethod(a.Value) != null, a.Value + " is not a handler of the tour form");
        }

        // A shipment is drawn cancelled at its stop only when one of its stops was cancelled, not once its pickup stop is done;
        // the tour ends when every stop is done or cancelled, a cancelled last stop too.
        [Fact]
        public void CancelledStopsMarkTheirShipmentsAndEndTheTour()
        {
            CTransportOrder tour = NewDatabaseWithTour();
            var form = (frmTourDetails)Activator.CreateInstance(typeof(frmTourDetails), true);
            Func<string, object[], object> call = (name, args) => typeof(frmTourDetails).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
            Action<int, CTourStop.EStatus> set = (id, status) => { CTourStop s = tour.pxlTourStops.Single(t => t.pi4ServerOId == id); s.peStatus = status; CSQL.pDBLocked.Update(s); };
            COrder delivery = tour.pxlTourStops.Single(s => s.pi4ServerOId == 72).pxlUnloadingShipments.Single();

            set(71, CTourStop.EStatus.END);
            Assert.False(((DataItemOrderView)call("GetDataItemView", new object[] { delivery, false })).pbIsStorno);
            Assert.False((bool)call("CheckForRollcardEnd", new object[] { tour }));
            set(72, CTourStop.EStatus.STORNO);
            Assert.True(((DataItemOrderView)call("GetDataItemView", new object[] { delivery, false })).pbIsStorno);
            set(73, CTourStop.EStatus.STORNO);
            Assert.True((bool)call("CheckForRollcardEnd", new object[] { tour }));
            Assert.Equal(CTransportOrder.ETransportOrderStatus.End, CSQL.pDBLocked.Find<CTransportOrder>(tour.pi4OId).peTransportOrderStatus);
        }

        // Statuses are queued from several threads at once (SendStatus), a to-do and a GPS point each: under CSQL.LockDb
        // every insert gets its own row's id, in either table.
        [Fact]
        public void InsertsUnderLockDbFromSeveralThreadsKeepTheirOwnIds()
        {
            NewDatabaseWithTour();
            CSQL.pDBLocked.CreateTable<CGPSToDo>();
            var todos = new System.Collections.Concurrent.ConcurrentBag<CToDo>();
            var points = new System.Collections.Concurrent.ConcurrentBag<CGPSToDo>();
            System.Threading.Thread[] threads = Enumerable.Range(0, 4).Select(t => new System.Threading.Thread(() =>
            {
                for (int i = 0; i < 200; i++)
                    using (CSQL.LockDb())
                    {
                        if (t % 2 == 0) { var todo = new CToDo { psAdditionalInfo = t + "/" + i }; CSQL.pDBLocked.Insert(todo); todos.Add(todo); }
                        else { var point = new CGPSToDo { pdLatitude = t * 1000 + i }; CSQL.pDBLocked.Insert(point); points.Add(point); }
                    }
            })).ToArray();
            foreach (var t in threads) t.Start();
            foreach (var t in threads) t.Join();
            Assert.All(todos, x => Assert.Equal(x.psAdditionalInfo, CSQL.pDBLocked.Find<CToDo>(x.pi4OId)?.psAdditionalInfo));
            Assert.All(points, x => Assert.Equal(x.pdLatitude, CSQL.pDBLocked.Find<CGPSToDo>(x.pi4OId)?.pdLatitude));
        }

        // A stop lists the shipments picked up there (pickups) and those delivered there (deliveries), each at its own stop.
        [Fact]
        public void StopListsItsPickupsAndDeliveries()
        {
            CTransportOrder tour = NewDatabaseWithTour();
            CTourStop a = tour.pxlTourStops.Single(s => s.pi4ServerOId == 71), b = tour.pxlTourStops.Single(s => s.pi4ServerOId == 72);
            Assert.Equal(new[] { "S-61" }, a.pxlLoadingShipments.Select(o => o.psReference));
            Assert.Empty(a.pxlUnloadingShipments);
            Assert.Equal(new[] { "S-61" }, b.pxlUnloadingShipments.Select(o => o.psReference));
            Assert.Empty(b.pxlLoadingShipments);
        }
    }
}
