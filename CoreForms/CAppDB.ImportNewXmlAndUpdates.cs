/*
 * Imports transport orders and their shipments from XML into the local SQLite-style tables, and
 * also holds a few device helpers: a location log, a database backup and an auto-login reset.
 * ImportOrdersNewXML walks each TransportOrder, skips it when its Reference is already stored, and
 * otherwise inserts the transport order, then each shipment (COrder), its positions and their
 * package units. Each child reads its parent's pi4OId after the parent's insert, so the inserts
 * must keep this order. Every database access runs inside its own CSQL.LockDb() scope and goes
 * through CSQL.pDBLocked.
 */
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.OS;
using Android.Provider;
using Android.Webkit;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using FirebaseLib;
using GeoLocationService;
using GUILayer;
using Java.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace CoreForms
{
    public partial class CAppDB
    {
        /// <summary>
        /// Master data type codes; None is 0, so an unset field of this type reads as None.
        /// </summary>
        public enum EMasterDataType
        {
            StatusCodeCustomerMessage = 1,
            StatusCodeOrder = 2,
            None = 0,
        }


        #region Import functions
        /// <summary>
        /// Returns the shipment ObjectIds met in the XML, whether the shipment was newly stored or
        /// already present, so the caller gets every id the feed delivered. Any exception,
        /// including a malformed document, a missing ObjectId attribute or a failing date parse,
        /// makes the method return null instead of the collected list.
        /// </summary>
        internal static  List<string> ImportOrdersNewXML(string xml)
        {
            // Writes the whole incoming XML to the console, so large feeds show up in full in the
            // log output.
            System.Console.WriteLine(xml);
            List<string> xReturn = new List<string>();
            try
            {

             
                XmlDocument xDoc = new XmlDocument();
                // With no resolver, external DTDs and entities named in the feed are not fetched
                // while loading.
                xDoc.XmlResolver = null;
                xDoc.LoadXml(xml);
                foreach (XmlNode xTransportOrderNode in xDoc.SelectNodes("/TransportOrders-XML/TransportOrder"))
                {
                    string sReference = Extensions.GetTextSafe(xTransportOrderNode,"Reference");
                    // A transport order counts as a duplicate only by matching psReference; other
                    // fields are not compared.
                    var bExists = false;
                         using (var l = CSQL.LockDb())
                         {
                             bExists = CSQL.pDBLocked.Table<CTransportOrder>().Where(o => o.psReference == sReference).Count() > 0;
                         }


                        // For an already known transport order nothing is updated; only its
                        // shipment ids are reported. These are the raw attribute texts, while new
                        // transport orders report the parsed integers.
                        if (bExists)
                        {
                            foreach (XmlNode xOrderNode in xTransportOrderNode.SelectNodes("Shipment"))
                            {
                                // The Attributes indexer yields null for a missing attribute, so a
                                // Shipment without ObjectId throws here and the whole import
                                // returns null.
                                string sOrderRef = xOrderNode.Attributes["ObjectId"].InnerText;
                                xReturn.Add(sOrderRef);
                            }
                        }
                        else
                        {
                            CTransportOrder o = new CTransportOrder();
                            o.psReference = sReference;
                            o.psImportTNAlias = Extensions.GetTextSafe(xTransportOrderNode, "ImportTNAlias"); ;
                            o.psTransportEnd = Extensions.GetTextSafe(xTransportOrderNode, "TransportEnd");
                            o.psTransportStart = Extensions.GetTextSafe(xTransportOrderNode, "TransportStart");
                            // Only the exact text "1" gives true; "0", "true", an empty or a
                            // missing element all give false.
                            o.pbIsOnLocationStart = ((Extensions.GetTextSafe(xTransportOrderNode, "IsOnLocationStart") == "1") ? 1 : 0) != 0;
                            o.pbHasArrivedLocationEnd = ((Extensions.GetTextSafe(xTransportOrderNode, "HasArrivedLocationEnd") == "1") ? 1 : 0) != 0;
                            o.pbHasLeftLocationStart = ((Extensions.GetTextSafe(xTransportOrderNode, "HasLeftLocationStart") == "1") ? 1 : 0) != 0;
                            o.pi4ExternalOId = Extensions.ToInt( Extensions.GetTextSafe(xTransportOrderNode, "ExternalOId"),0);



                            // Maps the type's display name; any other value leaves
                            // peTransportOrderType at its default.
                            string xType = Extensions.GetTextSafe(xTransportOrderNode.SelectSingleNode("TransportOrderType"), "NameResourceValue");
                            switch (xType)
                            {
                                case "Unit Load":
                                    o.peTransportOrderType = CTransportOrder.ETransportOrderType.UnitLoad; break;
                                case "Direct Load":
                                    o.peTransportOrderType = CTransportOrder.ETransportOrderType.DirectLoad; break;
                                case "Direct Assign Load":
                                    o.peTransportOrderType = CTransportOrder.ETransportOrderType.DirectAssignLoad; break;
                            }

                            using (var l = CSQL.LockDb())
                            {
                                CSQL.pDBLocked.Insert(o);
                            }

                            // Shipments are de-duplicated by their server ObjectId (pi4OIdServer),
                            // independently of the new transport order, so a shipment already
                            // stored under another transport order is reported but not
                            // re-inserted.
                            bool bOrderExist = false;
                            foreach (XmlNode xOrderNode in xTransportOrderNode.SelectNodes("Shipment"))
                            {
                            string sReferences = Extensions.GetTextSafe(xOrderNode, "Reference");

                            // A non-numeric ObjectId becomes 0, so such shipments are matched
                            // against any stored order whose server id is 0.
                            int pi4ObjectId = Extensions.ToInt(xOrderNode.Attributes["ObjectId"].InnerText,0);

                            using (var l = CSQL.LockDb())
                            {
                                bOrderExist = CSQL.pDBLocked.Table<COrder>().Where(s => s.pi4OIdServer == pi4ObjectId).Count() > 0;
                            }

                            if (bOrderExist)
                            {
                                xReturn.Add(pi4ObjectId.ToString());
                            }
                            else
                            {



                            COrder o2 = new COrder();
                            o2.pxtCreationDate = DateTime.Now;
                            // o.pi4OId is read only after o was inserted above, linking the
                            // shipment to the transport order row just stored.
                            o2.pi4OTransportOrderId = o.pi4OId;


                            o2.peOrderBadgeState = COrder.EOrderBadgeState.Read;
                            xReturn.Add(pi4ObjectId.ToString());

                            o2.pi4SequenceOnTransportOrder = Extensions.ToInt(Extensions.GetTextSafe(xOrderNode, "SequenceOnTransportOrder"), 0);

                            // Status
                            COrder.EOrderType xOrderType = (COrder.EOrderType)Extensions.ToInt(Extensions.GetTextSafe(xOrderNode.SelectSingleNode("ShipmentType"), "Code"), 0);
                            o2.peOrderType = xOrderType;
                            // Any AutoAccept value other than exactly "N", including a missing
                            // element, accepts the order; FTL orders are always accepted. Example:
                            // AutoAccept "N" with a non-FTL type gives New.
                            if ( Extensions.GetTextSafe(xOrderNode, "AutoAccept") != "N" || o2.peOrderType == COrder.EOrderType.FTL)
                                o2.peRecordState = COrder.ERecordState.Accept;
                            else
                                o2.peRecordState = COrder.ERecordState.New;

                            string sOrderNr = null;

                            {
                                sOrderNr = Extensions.GetTextSafe(xOrderNode, "ShipmentNo");
                            }
                            o2.psReference = sOrderNr;
                            o2.pi4OIdTranspoDispoServer = Extensions.ToInt(Extensions.GetTextSafe(xOrderNode, "ServerOId"), 0);
                            o2.pi4OIdServer = Extensions.ToInt(xOrderNode.Attributes["ObjectId"].InnerText, 0);
                            o2.psPostageCode = Extensions.GetTextSafe(xOrderNode, "PostageCode");
                            o2.pr4ValueOfGoods = Extensions.ToFloat(Extensions.GetTextSafe(xOrderNode, "GoodsValueAmount"), 0f);
                            o2.pr4InsuranceValue = Extensions.ToFloat(Extensions.GetTextSafe(xOrderNode, "InsuranceValueAmount"), 0f);
                            o2.pr4COD = Extensions.ToFloat(Extensions.GetTextSafe(xOrderNode, "CODValueAmount"), 0f);

                            o2.psDescription = Extensions.GetTextSafe(xOrderNode, "DescText1");
                            // Builds one description line. Example: DescText1 "Pallets", no
                            // DescText2, LoadingPlace "Gate 3", no UnloadingPlace gives "Pallets
                            // Ladestelle:Gate 3".
                            if (!string.IsNullOrEmpty(Extensions.GetTextSafe(xOrderNode, "DescText2"))) o2.psDescription += (" " + Extensions.GetTextSafe(xOrderNode, "DescText2"));
                            if (!string.IsNullOrEmpty(Extensions.GetTextSafe(xOrderNode, "LoadingPlace"))) o2.psDescription += " Ladestelle:" + Extensions.GetTextSafe(xOrderNode, "LoadingPlace");
                            if (!string.IsNullOrEmpty(Extensions.GetTextSafe(xOrderNode, "UnloadingPlace"))) o2.psDescription += " Entladestelle:" + Extensions.GetTextSafe(xOrderNode, "UnloadingPlace");



                            o2.pr4GrossWeight = Extensions.ToFloat(Extensions.GetTextSafe(xOrderNode, "GrossWeightValue"), 0f);
                            o2.pbHazardousMaterials = (Extensions.GetTextSafe(xOrderNode, "HazardousMaterials") == "1") ? true : false;



                            // Premium orders are packed into one string: entries separated by '#',
                            // with id and memo separated by '|' when a memo exists.
                            XmlNode xNodePOrders = xOrderNode.SelectSingleNode("PremiumOrders");
                            string sPOrders = "";

                            if (xNodePOrders != null)
                            {
                                foreach (XmlNode i in xNodePOrders.SelectNodes("POrder"))
                                {
                                    string sText = Extensions.GetTextSafe(i, "POrderId");
                                    string sMemo = Extensions.GetTextSafe(i, "POrderText");

                                    if (sMemo != null && sMemo != "")
                                        sPOrders += sText + "|" + sMemo + "#";
                                    else
                                        sPOrders += sText + "#";
                                }
                                // Drops the trailing '#'. Example: A with memo "m" and B without
                                // memo builds "A|m#B#", stored as "A|m#B".
                                if (sPOrders != "") sPOrders = sPOrders.Substring(0, sPOrders.Length - 1);
                            }

                            o2.psPremiumOrder = sPOrders;
                            XmlNode sTimeSlot = xOrderNode.SelectSingleNode("TimeSlot");

                            if (sTimeSlot != null)
                            {
                                string sTimeFrom = Extensions.GetTextSafe(sTimeSlot, "From");
                                string sTimeTo = Extensions.GetTextSafe(sTimeSlot, "To");

                                // The slot stays empty only when both bounds are empty; with one
                                // bound missing the localized text still shows "From x - To ".
                                if (sTimeFrom == "" && sTimeTo == "")
                                    o2.psTimeSlot = "";
                                else
                                    o2.psTimeSlot = GetRes("OrderDetail_OrderTimeSlot") + " " +
                                   GetRes("OrderDetail_OrderTimeSlotFrom") + " " + sTimeFrom + " - " +
                                   GetRes("OrderDetail_OrderTimeSlotTo") + " " + sTimeTo;
                            }
                            else
                                o2.psTimeSlot = "";

                            

                            // Load date and unit totals are set only in PickupSheet mode; in other
                            // modes pxtLoadDate keeps its default.
                            if ((CConfig.EApplicationMode)CConfig.pCurrent.peAppMode == CConfig.EApplicationMode.PickupSheet)
                            {
                                // ParseExact throws when LoadingDate is missing or not
                                // month/day/year, which aborts the whole import.
                                DateTime dt = DateTime.ParseExact(Extensions.GetTextSafe(xOrderNode, "LoadingDate"), "MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                                o2.pxtLoadDate = dt;
                            }

                            if ((CConfig.EApplicationMode)CConfig.pCurrent.peAppMode == CConfig.EApplicationMode.PickupSheet)
                            {
                                int i4Units = 0;
                                // Reads positions of the whole transport order, not of this
                                // shipment, and the last parseable LoadingContent wins. Example:
                                // "4", "x", "7" gives 7; no parseable value gives 0.
                                foreach (XmlNode xInquiry in xTransportOrderNode.SelectNodes("TransportOrderPositions/ConsolidatedPu"))
                                {
                                    string sUnits = Extensions.GetTextSafe(xInquiry, "LoadingContent");
                                    int iUnits;
                                    if (int.TryParse(sUnits, out iUnits))
                                        i4Units = iUnits;
                                }

                                o2.pi4Units = i4Units;
                            }

                            using (var l = CSQL.LockDb())
                            {
                                // Inserting the order here gives o2.pi4OId, which the positions
                                // below need as their parent key.
                                CSQL.pDBLocked.Insert(o2);
                            }
                            

                            //Addresses

                            XmlNode xConsigneeNode = null;
                            XmlNode xShiperNode = null;

                            // Shipper and consignee roles are swapped by order type. For FTL the
                            // Consignee address becomes the recipient and the Shipper the sender;
                            // for all other types the Shipper becomes the recipient and the
                            // Consignee the sender.
                            if (o2.peOrderType == COrder.EOrderType.FTL)
                            {
                                xConsigneeNode = xOrderNode.SelectSingleNode("Address[AddressType/NameResourceValue='Consignee']");
                                xShiperNode = xOrderNode.SelectSingleNode("Address[AddressType/NameResourceValue='Shipper']");
                            }
                            else
                            {
                                xConsigneeNode = xOrderNode.SelectSingleNode("Address[AddressType/NameResourceValue='Shipper']");
                                xShiperNode = xOrderNode.SelectSingleNode("Address[AddressType/NameResourceValue='Consignee']");
                            }


                            
                              // A missing address node leaves the corresponding address reference
                              // unset.
                              if (xConsigneeNode != null)
                                  o2.pRecipientAddress = ImportNewAddress(xConsigneeNode);

                            if (xShiperNode != null)
                                o2.pSenderAddress = ImportNewAddress(xShiperNode);
                              



                             

                            //Positions
                            foreach (XmlNode xPositionNode in xOrderNode.SelectNodes("ConsolidatedPu"))
                            {

                                CPosition xPosition = new CPosition();
                                // Uses the order key assigned by the insert of o2 above.
                                xPosition.pi4OrderOId = o2.pi4OId;

                                xPosition.psPackageCode = Extensions.GetTextSafe(xPositionNode, "PackageCode");
                                xPosition.psContentDesc = Extensions.GetTextSafe(xPositionNode, "ContentDesc");
                                xPosition.psTLPackageCode = Extensions.GetTextSafe(xPositionNode, "TLPackageCode");
                                xPosition.pr8GrossWeight = (double)Extensions.ToFloat(Extensions.GetTextSafe(xPositionNode, "GrossWeightValue"),0);
                                xPosition.pi4NoPackagesOnPaletts = Extensions.ToInt(Extensions.GetTextSafe(xPositionNode, "NoPackagesOnPaletts"), 0);
                                xPosition.pi4KindOfPackageOnPaletts = Extensions.ToInt(Extensions.GetTextSafe(xPositionNode, "KindOfPackageOnPaletts"), 0);
                                xPosition.psSignAndNo = Extensions.GetTextSafe(xPositionNode, "SignAndNo");
                                xPosition.pr8FreightWeight = (double)Extensions.ToFloat(Extensions.GetTextSafe(xPositionNode, "PosWeight"), 0);
                                xPosition.pi4PosNo = Extensions.ToInt( Extensions.GetTextSafe(xPositionNode, "NumPu"),0);
                                // As with shipments, a ConsolidatedPu without an ObjectId
                                // attribute throws and aborts the import.
                                xPosition.pi4Server4OId = Extensions.ToInt(xPositionNode.Attributes["ObjectId"].InnerText, 0);

                                // Container type, counts and part number are only taken in
                                // PickupSheet mode.
                                if ((CConfig.EApplicationMode)CConfig.pCurrent.peAppMode == CConfig.EApplicationMode.PickupSheet)
                                {
                                    xPosition.psLoadUnit = Extensions.GetTextSafe(xPositionNode, "ContainerType");
                                    xPosition.pi4Amount = Extensions.ToInt(Extensions.GetTextSafe(xPositionNode, "NumContainer"), 0);
                                    xPosition.pi4AmountUnits = Extensions.ToInt(Extensions.GetTextSafe(xPositionNode, "LoadingContent"), 0);
                                    xPosition.psPartNr = Extensions.GetTextSafe(xPositionNode, "PartNr");
                                }

                                using (var l = CSQL.LockDb())
                                {
                                    CSQL.pDBLocked.Insert(xPosition);
                                }
                                    

                                // Package units of one position are collected first and written in
                                // one InsertAll call, which may receive an empty list.
                                List<CPackageUnit> xPackageUnits = new List<CPackageUnit>();


                                foreach (XmlNode xPUNode in xPositionNode.SelectNodes("Pu"))
                                {

                                    CPackageUnit xPackageUnit = new CPackageUnit();
                                    xPackageUnit.pi4ObjectId = Extensions.ToInt(xPUNode.Attributes["ObjectId"].InnerText, 0);
                                    // Uses the position key set by the insert just above, so the
                                    // units must be built after it.
                                    xPackageUnit.pi4PositionOId = xPosition.pi4OId;
                                    xPackageUnit.pi4BarcodeType = Extensions.ToInt(Extensions.GetTextSafe(xPUNode, "BarcodeType"), 0);
                                    xPackageUnit.psBarcode = Extensions.GetTextSafe(xPUNode, "Barcode");

                                    xPackageUnits.Add(xPackageUnit);


                                }


                                using (var l = CSQL.LockDb())
                                {
                                    CSQL.pDBLocked.InsertAll(xPackageUnits);
                                }
                                    



                            }


                            }
                            }

                        }

                }
            }
             catch (Exception ex)
            {
                return null;
            }


           


            return xReturn;
        }

        /// <summary>
        /// Maps the child elements of one Address node to a new CAddress and does not store it; the
        /// caller attaches it to the order. The city comes from City1; unparseable coordinates fall
        /// back to 0.
        /// </summary>
        private static CAddress ImportNewAddress(XmlNode AddressNode)
        {
            

            CAddress xAddress = new CAddress();

            xAddress.psCID = Extensions.GetTextSafe(AddressNode, "CID");
            xAddress.psName1 = Extensions.GetTextSafe(AddressNode, "Name1");
            xAddress.psName2 = Extensions.GetTextSafe(AddressNode, "Name2");
            xAddress.psStreet1 = Extensions.GetTextSafe(AddressNode, "Street1");
            xAddress.psStreet2 = Extensions.GetTextSafe(AddressNode, "Street2");
            xAddress.psZip = Extensions.GetTextSafe(AddressNode, "Zip");
            xAddress.psCity = Extensions.GetTextSafe(AddressNode, "City1");
            xAddress.psCountry = Extensions.GetTextSafe(AddressNode, "Country");
            xAddress.psTel = Extensions.GetTextSafe(AddressNode, "Tel");
            xAddress.psFax = Extensions.GetTextSafe(AddressNode, "Fax");
            xAddress.psContact = Extensions.GetTextSafe(AddressNode, "Contact");
            xAddress.dLatitude = Extensions.ToFloat(Extensions.GetTextSafe(AddressNode, "Latitude"), 0);
            xAddress.dLogitude = Extensions.ToFloat(Extensions.GetTextSafe(AddressNode, "Longitude"), 0);


            return xAddress;
        }
        #endregion

        #region Tests
        /// <summary>
        /// Logs the device's current coordinates at debug level; when no location is available
        /// nothing is logged.
        /// </summary>
        internal static void GetCurrentPositionAction()
        {
            var loc = PIDevice.GetLocation();

            if(loc!=null)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Current Longitude =" + loc.psLongitude));
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Current Latitude =" + loc.psLatitude));
            }
        }
        #endregion

        #region Backup database

        internal static void GetSQLbaseUpdate(string sQuery)
        {
        }

        /// <summary>
        /// Copies the app's mobiletrack.db from its private files folder to external storage as
        /// mobiletrack.db_backup, then passes that file together with sInfo to
        /// PIDevice.SendBackupToLANTEBEX. Nothing happens when external storage is not writable.
        /// The result code decides between a debug and a warning log entry, and any exception is
        /// logged with its stack trace instead of being thrown.
        /// </summary>
        internal static void GetDatabaseUpdate(string sInfo)
        {
            try
            {
                File xSDPath = Android.OS.Environment.ExternalStorageDirectory;

                File xDownloadsPath = Android.OS.Environment.DataDirectory;
                if (xSDPath.CanWrite())
                {
                    // The path is built from the package name of the last created form, so a form
                    // must have been created before this runs.
                    string inFileName = "//data//data//" + ELActivity.pLastCreatedForm.PackageName + "//files//mobiletrack.db";


                    string outFileName = "mobiletrack.db_backup";


                    var image = System.IO.File.OpenRead(inFileName);


                    // The backup is written to the root of the external storage directory under a
                    // fixed name, so each run targets the same file.
                    using (var output = System.IO.File.OpenWrite(xSDPath.AbsolutePath + @"//" + outFileName))
                    {
                        CopyStream(image, output);
                    }


                    bool success = false;
                    var sResult = PIDevice.SendBackupToLANTEBEX(xSDPath.AbsolutePath + @"//" + outFileName, sInfo);

                    // Only EResultCodes.Ok counts as success; every other code is logged as a
                    // failed backup.
                    if (PIDevice.GetReturnCode(sResult) == PIDevice.EResultCodes.Ok)
                    {
                        success = true;
                    }

                    
                    

                    if (success==true)
                    {
                        
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Database backup succesfull "));
                        
                    }
                    else
                    {
                        
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.WARNING, "Database backup not sucessfull"));
                        
                    }
                }

            }
            catch (Exception ex)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Database backup exception:" + ex.StackTrace));
            }
        }
        /// <summary>
        /// Copies input to output in 8 KiB chunks until Read returns 0. Only the bytes actually
        /// read are written. Example: 20000 bytes go out as 8192, 8192 and 3616. Neither stream is
        /// flushed or closed here; the caller owns both.
        /// </summary>
        public static void CopyStream(System.IO.Stream input, System.IO.Stream output)
        {
            byte[] buffer = new byte[8 * 1024];


            int len;


            while ((len = input.Read(buffer, 0, buffer.Length)) > 0)
            {


                output.Write(buffer, 0, len);


            }
        }
        #endregion


        #region Database Tabellenaktualisierung
        /// <summary>
        /// Holds the database lock for the whole check. When the first CAppInfo row reports no
        /// available update, auto-login is switched off in the stored config preference, under the
        /// condition below for the current driver, and in the platform preference PREF_LOGIN_AUTO.
        /// FirstOrDefault yields null on an empty table, so at least one CAppInfo row must exist.
        /// </summary>
        internal static void FillUpdateAction()
        {
            using (var l = CSQL.LockDb())
            {

                if (!CSQL.pDBLocked.Table<CAppInfo>().FirstOrDefault().pbUpdateIsAvailable)
                {

                    CConfigPreference xConfigPreference = CConfigPreference.GetConfigPreference();
                    // A missing config preference is skipped, and the driver and platform
                    // preference are still handled.
                    if (xConfigPreference != null)
                    {
                        xConfigPreference.pbAutoLogin = false;
                        CSQL.pDBLocked.Update(xConfigPreference);
                    }



                    // The driver update runs only when GetTableInfo("CDriver") returns no entries.
                    if (CSQL.pDBLocked.GetTableInfo("CDriver").Count == 0)
                    {
                        CDriver xDriver = CDriver.GetCurrentDriver();
                        xDriver.pbAutoLogin = false;
                        CSQL.pDBLocked.Update(xDriver);
                    }


                    // Set inside the lock, after the database rows, so all three auto-login flags
                    // are cleared in one pass.
                    PIDevice.SetPreference("PREF_LOGIN_AUTO",false);
                }
            }


        }
        #endregion
    }
}
