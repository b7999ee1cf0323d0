/*
 * Sets up a new database file with one current driver, imports a tour from the XML constant, and
 * checks the stored transport order type and the status message queued when a tour status is sent.
 * One test instead drives the app process through the login screen's help menu, and one checks the
 * message date text under other cultures. NewDatabaseWithDriver must run first in the database
 * tests, because they read back through CSQL.pDBLocked.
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
        /// One transport order (ObjectId 600) of type "TourStop Load", with one shipment and one
        /// tour stop that unloads that same shipment; the tests swap the type text or expect "600"
        /// back as the order id.
        /// </summary>
        const string TOUR_XML =
            "<TransportOrdersTourStop-XML><TransportOrder ObjectId=\"600\"><Reference>T-600</Reference>" +
            "<TransportOrderType><NameResourceValue>TourStop Load</NameResourceValue></TransportOrderType>" +
            "<Shipment ObjectId=\"4811\"><ServerOId>9101</ServerOId><ShipmentNo>S-7</ShipmentNo><ShipmentType><Code>2</Code></ShipmentType><AutoAccept>Y</AutoAccept></Shipment>" +
            "<TourStop ObjectId=\"88\"><Name>Kunde</Name><Sequence>1</Sequence><Latitude>52.5</Latitude><Longitude>13.4</Longitude>" +
            "<UnloadingShpShipment><Shipment ObjectId=\"4811\"/></UnloadingShpShipment></TourStop></TransportOrder></TransportOrdersTourStop-XML>";

        /// <summary>
        /// Each call opens a new file with a GUID in its name, so tests never share a database. The
        /// DELETE loop then empties the tables the tests read, leaving only the driver inserted
        /// last, which is marked current and active.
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
            foreach (var t in new[] { "CDriver", "CTransportOrder", "COrder", "CTourStop", "CStatus", "CToDo", "CSLTransStatus" })
                db.Execute("DELETE FROM " + t);
            db.Insert(new CDriver { psName = "Test", pbIsCurrent = true, pbIsActive = true });
        }

        // Help from the login screen's side menu: the overview lists the help entries; one opens the tutorial with its
        // video in the language chosen on the login screen.
        [Fact]
        public void HelpListsItsEntriesAndOpensOneInTheChosenLanguage()
        {
            using (var data = new TempFolder())
            using (var host = AppProcess.Device(data.Path))
            {
                // The language is switched to en_gb on the login screen before opening the drawer,
                // so the help entries and tutorial follow that choice.
                LoginTests.StartToLogin(host);
                host.Send("tap imgLanguage");
                host.Send("tap en_gb");
                host.Send("drawer");
                host.Send("tap Help");
                host.Send("tap group");
                Assert.Contains("#item \"Log in\"", host.Screen("#item \"Tour overview\""));
                // Picks the entry at index 2 of the list; the check then waits up to 30 for sound
                // output naming the English video.
                host.Send("pick expList 2");
                Assert.True(host.WaitFor("sound: https://www.example.com/help/tour_en.mp4", 30), "no tutorial with the entry's video in English:\n" + host.Output);
            }
        }

        [Fact]
        public void UnitLoadToursAreImportedAsUnitLoad()
        {
            NewDatabaseWithDriver();

            // Only the replaced type text makes the order UnitLoad; Single() also fails unless
            // exactly one transport order was written.
            Assert.True(CAppDB.ImportOrdersXMLUnitLoad(TOUR_XML.Replace("TourStop Load", "Unit Load")));
            Assert.Equal(CTransportOrder.ETransportOrderType.UnitLoad, CSQL.pDBLocked.Table<CTransportOrder>().Single().peTransportOrderType);
        }

        [Fact]
        public void TourStartStatusIsQueuedAsTheStatusMessageTheWorkerSends()
        {
            NewDatabaseWithDriver();
            // Resource strings are pointed at the system resources before the import and the
            // status send run.
            PIResourceStrings.m_Resources = Android.Content.Res.Resources.System;
            Assert.True(CAppDB.ImportOrdersXMLTour(TOUR_XML, false));
            CTransportOrder tour = CSQL.pDBLocked.Table<CTransportOrder>().Single();

            // A customer status with code "11T"; pbCreateStatus is set, and the last argument to
            // SendStatus is empty.
            var para = new ButtonEventWithParameter { peStatusType = CStatusCode.EStatusType.CustomerStatus, psStatusCode = "11T", pbCreateStatus = true };
            new CoreForms.NonGUI.StatusSendManager().SendStatus(para, tour, "");

            CToDo todo = CToDo.GetActiveToDos(791).Single();
            Assert.Equal(CToDo.EMessageType.StatusMessage, todo.eMessageType);
            CSLTransStatus transStatus = todo.pSLTransStatus;
            Assert.Equal(CStatus.EInternStatusType.TransportOrderStatus, transStatus.peStatusType);
            Assert.Equal("600", transStatus.psLANTEBEXIds);
            Assert.Equal("11T", transStatus.pssStatusCode);
            Assert.True(transStatus.pbCustomerMessageStatus);
        }

        // The service reads the dates of the queued messages as "{ts 'yyyy-MM-dd HH:mm:ss.00'}" whatever the device's
        // language: a Thai phone counts Buddhist years, a Finnish one separates the time with dots.
        [Fact]
        public void MessageDatesAreWrittenInTheServiceFormatOnAnyDeviceLanguage()
        {
            // The thread's culture is saved and restored in finally, so later code on this thread
            // does not run under th-TH or fi-FI.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                var dt = new System.DateTime(2026, 12, 14, 8, 15, 0);
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
                // Two formatting helpers are checked, one under each culture, and both must give
                // the same text.
                Assert.Equal("{ts '2026-12-14 08:15:00.00'}", CAlriraTransportOrder.FormatAsTNDate(dt));
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("fi-FI");
                Assert.Equal("{ts '2026-12-14 08:15:00.00'}", CAppDB.FormatAsTNDate(dt));
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        }
    }
}
