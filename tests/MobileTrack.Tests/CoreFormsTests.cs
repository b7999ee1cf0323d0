/*
 * Tests for the app's core forms and data layer. The help test drives a device host process
 * through its menus and reads its screen and output. The other database tests build a fresh
 * database through NewDatabaseWithDriver, import or insert a tour, then read the stored rows or
 * the queued status messages back. The last test checks that both date formatters ignore the
 * thread's culture, and it restores that culture afterwards.
 */
using System.IO;
using System.Linq;
using CoreForms;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using Xunit;

namespace MobileTrack.Tests
{
    public class CoreFormsTests
    {
        /// <summary>
        /// One transport order (ObjectId 600, reference T-600) of type "TourStop Load" with one
        /// auto-accepted shipment 4811, and one tour stop that unloads that shipment; tests swap
        /// the type text to import other kinds.
        /// </summary>
        const string TOUR_XML =
            "<TransportOrdersTourStop-XML><TransportOrder ObjectId=\"600\"><Reference>T-600</Reference>" +
            "<TransportOrderType><NameResourceValue>TourStop Load</NameResourceValue></TransportOrderType>" +
            "<Shipment ObjectId=\"4811\"><ServerOId>9101</ServerOId><ShipmentNo>S-7</ShipmentNo><ShipmentType><Code>2</Code></ShipmentType><AutoAccept>Y</AutoAccept></Shipment>" +
            "<TourStop ObjectId=\"88\"><Name>Kunde</Name><Sequence>1</Sequence><Latitude>52.5</Latitude><Longitude>13.4</Longitude>" +
            "<UnloadingShpShipment><Shipment ObjectId=\"4811\"/></UnloadingShpShipment></TourStop></TransportOrder></TransportOrdersTourStop-XML>";

        /// <summary>
        /// Must run before each database test: it opens a new database file with a unique name in
        /// the temp folder, creates every table the imports and status code touch, and leaves one
        /// current, active driver.
        /// </summary>
        static void NewDatabaseWithDriver()
        {
            Logging.TryToCreate();
            CSQL.CreateConnection(Path.Combine(Path.GetTempPath(), "mt-coreforms-" + System.Guid.NewGuid().ToString("N") + ".db"));
            var db = CSQL.pDBLocked;
            db.CreateTable<CDriver>(); db.CreateTable<CTransportOrder>(); db.CreateTable<COrder>(); db.CreateTable<CInstruction>();
            db.CreateTable<CTourStop>(); db.CreateTable<CPosition>(); db.CreateTable<CPackageUnit>(); db.CreateTable<CAddress>();
            db.CreateTable<CTrailerChange>(); db.CreateTable<CTrailer>(); db.CreateTable<CMTSettings>(); db.CreateTable<CStatus>();
            db.CreateTable<CStatusCode>(); db.CreateTable<CToDo>(); db.CreateTable<CSLTransStatus>(); db.CreateTable<CGPSToDo>();
            // Empties these tables so that each test's Single() calls see only the rows that test
            // writes.
            foreach (var t in new[] { "CDriver", "CTransportOrder", "COrder", "CTourStop", "CStatus", "CToDo", "CSLTransStatus" })
                db.Execute("DELETE FROM " + t);
            db.Insert(new CDriver { psName = "Test", pbIsCurrent = true, pbIsActive = true });
        }

        // Help from the login screen's side menu: the overview lists the help entries; one opens the tutorial with its
        // video in the language chosen on the login screen.
        [Fact]
        public void HelpListsItsEntriesAndOpensOneInTheChosenLanguage()
        {
            // The device keeps its data in a temp folder that is removed when the block ends, so
            // every run starts with no stored settings.
            using (var data = new TempFolder())
            using (var host = AppProcess.Device(data.Path))
            {
                LoginTests.StartToLogin(host);
                // English is chosen before the menu opens, and the tutorial's video link at the
                // end must end in _en.
                host.Send("tap imgLanguage");
                host.Send("tap en_gb");
                host.Send("drawer");
                host.Send("tap Help");
                host.Send("tap group");
                // The help overview is read once its "Tour overview" item shows, and that screen
                // must also list "Log in".
                Assert.Contains("#item \"Log in\"", host.Screen("#item \"Tour overview\""));
                // Picks entry 2 of the list, the one whose tutorial carries the video checked
                // below.
                host.Send("pick expList 2");
                Assert.True(host.WaitFor("sound: https://www.example.com/help/tour_en.mp4", 30), "no tutorial with the entry's video in English:\n" + host.Output);
            }
        }

        [Fact]
        public void UnitLoadToursAreImportedAsUnitLoad()
        {
            NewDatabaseWithDriver();

            // With only the type name changed to "Unit Load", the same XML must be stored as a
            // UnitLoad order.
            Assert.True(CAppDB.ImportOrdersXMLUnitLoad(TOUR_XML.Replace("TourStop Load", "Unit Load")));
            Assert.Equal(CTransportOrder.ETransportOrderType.UnitLoad, CSQL.pDBLocked.Table<CTransportOrder>().Single().peTransportOrderType);
        }

        [Fact]
        public void TourStartStatusIsQueuedAsTheStatusMessageTheWorkerSends()
        {
            NewDatabaseWithDriver();
            // Both status tests set the resources to the system set before any status code runs.
            PIResourceStrings.m_Resources = Android.Content.Res.Resources.System;
            Assert.True(CAppDB.ImportOrdersXMLTour(TOUR_XML, false));
            CTransportOrder tour = CSQL.pDBLocked.Table<CTransportOrder>().Single();

            var para = new ButtonEventWithParameter { peStatusType = CStatusCode.EStatusType.CustomerStatus, psStatusCode = "11T", pbCreateStatus = true };
            new CoreForms.NonGUI.StatusSendManager().SendStatus(para, tour, "");

            CToDo todo = CToDo.GetActiveToDos(791).Single();
            Assert.Equal(CToDo.EMessageType.StatusMessage, todo.eMessageType);
            CSLTransStatus transStatus = todo.pSLTransStatus;
            Assert.Equal(CStatus.EInternStatusType.TransportOrderStatus, transStatus.peStatusType);
            // The status names the tour by its ObjectId from the XML, 600, not by its reference
            // T-600.
            Assert.Equal("600", transStatus.psLANTEBEXIds);
            Assert.Equal("11T", transStatus.pssStatusCode);
            Assert.True(transStatus.pbCustomerMessageStatus);
        }

        // A tour that has no shipment of its own yet still gets its start status, for the tour.
        [Fact]
        public void TourStartStatusOfATourWithoutShipmentsNamesTheTour()
        {
            NewDatabaseWithDriver();
            PIResourceStrings.m_Resources = Android.Content.Res.Resources.System;
            // Inserted straight into the database without any shipment; its server id 601 is the
            // id the status must carry.
            var tour = new CTransportOrder { pi4ServerOId = 601, psReference = "T-601" };
            CSQL.pDBLocked.Insert(tour);

            var para = new ButtonEventWithParameter { peStatusType = CStatusCode.EStatusType.CustomerStatus, psStatusCode = "11T", pbCreateStatus = true };
            new CoreForms.NonGUI.StatusSendManager().SendStatus(para, tour, "");

            CSLTransStatus transStatus = CToDo.GetActiveToDos(791).Single().pSLTransStatus;
            Assert.Equal(CStatus.EInternStatusType.TransportOrderStatus, transStatus.peStatusType);
            Assert.Equal("601", transStatus.psLANTEBEXIds);
        }

        // The transportnet adapter's shipments: one without addresses is stored with its position, and a self
        // collector that is not accepted automatically is accepted as the type says.
        [Fact]
        public void TranspoNetShipmentIsStoredAsTheTypeAndAcceptanceSay()
        {
            NewDatabaseWithDriver();
            CConfig.InitConfig();
            CSQL.pDBLocked.CreateTable<CMessage>();
            // No addresses are given, only one position (ObjectId 78); ShpType 2 with AutoAccept N
            // is expected to give an accepted pickup order.
            CAppDB.ImportXml("<Rollcard><Shipment><OIdSender>77</OIdSender><ShipmentNo>S-77</ShipmentNo><AutoAccept>N</AutoAccept>" +
                "<ShpType>2</ShpType><Position ObjectId=\"78\"><NumPu>1</NumPu></Position></Shipment></Rollcard>", out _, out bool bImportedOrders);

            Assert.True(bImportedOrders);
            COrder order = CSQL.pDBLocked.Table<COrder>().Single();
            Assert.Equal(COrder.EOrderType.Pickup, order.peOrderType);
            Assert.Equal(COrder.ERecordState.Accept, order.peRecordState);
            // The position must point at the stored order's OId, so the position is linked to the
            // imported shipment.
            Assert.Equal(order.pi4OId, CSQL.pDBLocked.Table<CPosition>().Single().pi4OrderOId);
        }

        // The service reads the dates of the queued messages as "{ts 'yyyy-MM-dd HH:mm:ss.00'}" whatever the device's
        // language: a Thai phone counts Buddhist years, a Finnish one separates the time with dots.
        [Fact]
        public void MessageDatesAreWrittenInTheServiceFormatOnAnyDeviceLanguage()
        {
            // The current culture is saved here and set back in finally, so later tests on this
            // thread do not run under th-TH or fi-FI.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                // Under th-TH's default Buddhist calendar, 2026 would come out as year 2569, so
                // the expected string proves that the Gregorian year is used.
                var dt = new System.DateTime(2026, 12, 14, 8, 15, 0);
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
                Assert.Equal("{ts '2026-12-14 08:15:00.00'}", CAlriraTransportOrder.FormatAsTNDate(dt));
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("fi-FI");
                // The same check runs for CAppDB's formatter, under a culture whose time separator
                // is a dot.
                Assert.Equal("{ts '2026-12-14 08:15:00.00'}", CAppDB.FormatAsTNDate(dt));
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        }
    }
}
