/*
 * Tests the order import and the master-data filling. Each import test first calls
 * NewDatabaseWithDriver, which opens a new database file and stores one current driver. It then
 * passes an XML string to PushOrderWorkerProcess.ImportOrders and checks the returned id strings,
 * the import flag and the rows written to the tables. The master-data test fills a settings object
 * straight from an XML element and uses no database.
 */
using System;
using System.IO;
using System.Linq;
using CoreForms;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using Xunit;

namespace MobileTrack.Tests
{
    public class WorkerTests
    {
        /// <summary>
        /// One transport order with one shipment (4711) and one tour stop (77). The stop lists that
        /// same shipment under LoadingShpShipment, and the first test relies on this to expect the
        /// order to be linked to the stop.
        /// </summary>
        const string TOUR_XML =
            "<TransportOrdersTourStop-XML><TransportOrder ObjectId=\"500\"><Reference>T-500</Reference>" +
            "<TransportOrderType><NameResourceValue>TourStop Load</NameResourceValue></TransportOrderType>" +
            "<Shipment ObjectId=\"4711\"><ServerOId>9001</ServerOId><ShipmentNo>S-1</ShipmentNo><ShipmentType><Code>1</Code></ShipmentType><AutoAccept>Y</AutoAccept></Shipment>" +
            "<TourStop ObjectId=\"77\"><Name>Depot</Name><Sequence>1</Sequence><Latitude>52.5</Latitude><Longitude>13.4</Longitude>" +
            "<LoadingShpShipment><Shipment ObjectId=\"4711\"/></LoadingShpShipment></TourStop></TransportOrder></TransportOrdersTourStop-XML>";

        /// <summary>
        /// A new file name built from a Guid gives each test its own database. The driver returned
        /// is read after Insert, so the first test can compare the tour's driver OId with the OId
        /// assigned on insert.
        /// </summary>
        static CDriver NewDatabaseWithDriver()
        {
            Logging.TryToCreate();
            CSQL.CreateConnection(Path.Combine(Path.GetTempPath(), "mt-worker-" + Guid.NewGuid().ToString("N") + ".db"));
            var db = CSQL.pDBLocked;
            db.CreateTable<CDriver>(); db.CreateTable<CTransportOrder>(); db.CreateTable<COrder>(); db.CreateTable<CInstruction>();
            db.CreateTable<CTourStop>(); db.CreateTable<CPosition>(); db.CreateTable<CPackageUnit>(); db.CreateTable<CAddress>();
            db.CreateTable<CTrailerChange>(); db.CreateTable<CTrailer>(); db.CreateTable<CMTSettings>();
            // These four tables are emptied because the tests query them with Single or Count,
            // which need exactly the rows the test itself creates.
            foreach (var t in new[] { "CDriver", "CTransportOrder", "COrder", "CTourStop" })
                db.Execute("DELETE FROM " + t);
            var driver = new CDriver { psName = "Test", pbIsCurrent = true, pbIsActive = true };
            db.Insert(driver);
            return driver;
        }

        [Fact]
        public void TourImportStoresTheTourOnceAndConfirmsItsShipments()
        {
            CDriver driver = NewDatabaseWithDriver();

            // The id comes back as shipment number plus a suffix. It is "4711|1" on the first
            // import and "4711|3" when the same tour is imported again.
            var ids = PushOrderWorkerProcess.ImportOrders(TOUR_XML, out bool bImported);
            Assert.True(bImported);
            Assert.Equal(new[] { "4711|1" }, ids);
            // The shipment may also be stored as clone rows, so the test picks the row that is not
            // a clone.
            COrder order = CSQL.pDBLocked.Table<COrder>().Where(o => o.pi4OIdServer == 4711 && !o.pbIsClone).First();
            Assert.False(order.pbIsDemoData);
            CTransportOrder tour = CSQL.pDBLocked.Table<CTransportOrder>().Single();
            Assert.Equal(driver.pi4OId, tour.pi4DriverOId);
            CTourStop stop = CSQL.pDBLocked.Table<CTourStop>().Single();
            Assert.Equal(tour.pi4OId, stop.piTransportOrderOId);
            Assert.Equal(stop.pi4OId, order.pi4TourStopOId);

            // The same tour again is only confirmed, not stored a second time.
            ids = PushOrderWorkerProcess.ImportOrders(TOUR_XML, out bImported);
            Assert.False(bImported);
            // The repeat import reports the same shipment with the other suffix, and the count
            // confirms that no second tour row was added.
            Assert.Equal(new[] { "4711|3" }, ids);
            Assert.Equal(1, CSQL.pDBLocked.Table<CTransportOrder>().Count());
        }

        [Fact]
        public void ServerErrorIsNoImport()
        {
            NewDatabaseWithDriver();
            // A reply holding only a result element gives null ids and no import.
            Assert.Null(PushOrderWorkerProcess.ImportOrders("<result>19</result>", out bool bImported));
            Assert.False(bImported);
        }

        // Orders fetched as TransportOrders: a new shipment is stored before its positions, which point to it; a weight
        // written with a decimal comma is no number, not one ten times too large.
        [Fact]
        public void NewShipmentOfTransportOrdersIsStoredWithItsPositions()
        {
            NewDatabaseWithDriver();
            CConfig.InitConfig();
            var ids = PushOrderWorkerProcess.ImportOrders("<TransportOrders><TransportOrder><Shipments><Shipment ObjectId=\"8801\">" +
                "<ShipmentNo>S-88</ShipmentNo><GrossWeightValue>1,5</GrossWeightValue><ShipmentType><Code>1</Code></ShipmentType><LoadingDate>12/17/2026</LoadingDate><TransportOrderPositions>" +
                "<ConsolidatedPu ObjectId=\"8811\"><NumPu>1</NumPu><Pu ObjectId=\"8812\"><Barcode>3400088001001</Barcode></Pu></ConsolidatedPu>" +
                "</TransportOrderPositions></Shipment></Shipments></TransportOrder></TransportOrders>", out bool bImported);

            Assert.True(bImported);
            Assert.Equal(new[] { "8801" }, ids);
            COrder order = CSQL.pDBLocked.Table<COrder>().Single();
            Assert.Equal("S-88", order.psReference);
            Assert.Equal(0f, order.pr4GrossWeight);
            Assert.Equal(order.pi4OId, CSQL.pDBLocked.Table<CPosition>().Single().pi4OrderOId);
        }

        [Fact]
        public void MasterDataElementsFillTheTableFieldsByName()
        {
            var doc = new System.Xml.XmlDocument();
            doc.LoadXml("<GeneralSettings><OId>99</OId><ShowFreightTools>1</ShowFreightTools><DeviceStateInfoInterval>30</DeviceStateInfoInterval>" +
                "<GPSAccurate>Exact</GPSAccurate><SettingMulti1>ShowDataProtection=1</SettingMulti1></GeneralSettings>");

            CMTGeneralSettings settings = MasterData.Fill(doc.DocumentElement, new CMTGeneralSettings());
            // The OId element holds 99, yet the field stays 0, so filling by name does not take
            // the OId from the element.
            Assert.Equal(0, settings.pi4OId);
            Assert.True(settings.pbShowFreightTools);
            Assert.Equal(30, settings.pi4DeviceStateInfoInterval);
            // The enum value is read from its name given as text.
            Assert.Equal(CMTGeneralSettings.EGPSAccurate.Exact, settings.peGPSAccurate);
            // The SettingMulti1 text "ShowDataProtection=1" is split at the equals sign into a key
            // and a value in the dictionary.
            Assert.Equal("1", settings.pdxlMultiSetting["ShowDataProtection"]);
        }
    }
}
