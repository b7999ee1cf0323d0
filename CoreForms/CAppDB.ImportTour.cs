/*
 * Imports a tour XML document into the local SQLite tables. For every TransportOrder element it
 * inserts a transport order. For every Shipment not yet stored it inserts a pair of orders: the
 * parsed order and a clone with the opposite order type, plus handling instructions, positions and
 * package units for both. Last come the TourStop elements, with their trailer changes, trailers,
 * shipment links and default address. Each write runs inside a CSQL.LockDb scope through
 * CSQL.pDBLocked, and the key a row gets on insert is read by the rows inserted after it, so the
 * order of inserts matters. The method returns true when every element has been handled, or logs
 * and returns false once any step throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using SQLite;

namespace CoreForms
{
    public partial class CAppDB
    {
        /// <summary>
        /// Returns true after all TransportOrder elements are imported, or false if anything
        /// throws, including unparseable XML, a missing ObjectId attribute or a bad date. Any
        /// exception stops the whole import, and elements after the failing one are not processed.
        /// bIsDemoData is copied onto the transport order and every new order.
        /// </summary>
        internal static bool ImportOrdersXMLTour(string resultXML, bool bIsDemoData = true)
        {
            try
            {
                // LoadXml throws on malformed input, and the catch at the end turns that into a
                // false result before any row is written.
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.LoadXml(resultXML);

                // Only TransportOrder elements directly under the TransportOrdersTourStop-XML root
                // are read. Several transport orders in one document are imported one after
                // another, each with its own shipments and stops.
                foreach (XmlNode xmlNode in xmlDocument.SelectNodes("/TransportOrdersTourStop-XML/TransportOrder"))
                {
                    string textSafe = xmlNode.GetTextSafe("Reference");
                    ELCryptograph elcryptograph = new ELCryptograph();
                    if (!string.IsNullOrEmpty(textSafe))
                    {
                        elcryptograph.EncryptString(textSafe);
                    }
                    // Besides the defaults described below, the three location flags become true
                    // only for the exact text "1", so "true" or "yes" give false. The ObjectId
                    // attribute must exist, or reading InnerText throws.
                    // CDriver.GetCurrentDriver() must return a driver, because its pi4OId is read
                    // directly.
                    CTransportOrder cTransportOrder = null;
                    // An imported tour is demo data unless bIsDemoData is false. It is assigned to
                    // the current driver and given the status New. If GeoTrackInterval is absent, the interval
                    // falls back to 900000.
                    cTransportOrder = new CTransportOrder
                    {
                        pbIsDemoData = bIsDemoData,
                        pi4DriverOId = CDriver.GetCurrentDriver().pi4OId,
                        pi4GeoUpdateInterval = (xmlNode.GetTextSafe("GeoTrackInterval") != null) ? xmlNode.GetTextSafe("GeoTrackInterval").ToInt(900000) : 900000,
                        peTransportOrderStatus = CTransportOrder.ETransportOrderStatus.New,
                        psReference = textSafe,
                        psTrailerID = xmlNode.GetTextSafe("TrailerID"),
                        psVehicleID = xmlNode.GetTextSafe("VehicleID"),
                        pi4ServerOId = xmlNode.Attributes["ObjectId"].InnerText.ToInt(0),
                        psImportTNAlias = xmlNode.GetTextSafe("ImportTNAlias"),
                        psTransportEnd = xmlNode.GetTextSafe("TransportEnd"),
                        psTransportStart = xmlNode.GetTextSafe("TransportStart"),
                        pbIsOnLocationStart = (((xmlNode.GetTextSafe("IsOnLocationStart") == "1") ? 1 : 0) != 0 || false),
                        pbHasArrivedLocationEnd = (((xmlNode.GetTextSafe("HasArrivedLocationEnd") == "1") ? 1 : 0) != 0 || false),
                        pbHasLeftLocationStart = (((xmlNode.GetTextSafe("HasLeftLocationStart") == "1") ? 1 : 0) != 0 || false),
                        pi4ExternalOId = xmlNode.GetTextSafe("ExternalOId").ToInt(0),
                        pi2NoOfTrailerChanges = xmlNode.GetTextSafe("NoOfTrailerChanges").ToInt(0)
                    };
                    // The roll card type maps only the exact, case-sensitive letters Z, V and D.
                    // Any other value, such as "z" or "X", and an empty or missing element all
                    // give NONE.
                    string textSafe2 = xmlNode.GetTextSafe("RollkartenTyp");
                    if (!string.IsNullOrEmpty(textSafe2))
                    {
                        switch (textSafe2)
                        {
                            case "Z":
                                cTransportOrder.peRollcardType = CTransportOrder.ERollcardType.Z;
                                break;
                            case "V":
                                cTransportOrder.peRollcardType = CTransportOrder.ERollcardType.V;
                                break;
                            case "D":
                                cTransportOrder.peRollcardType = CTransportOrder.ERollcardType.D;
                                break;
                            default:
                                cTransportOrder.peRollcardType = CTransportOrder.ERollcardType.NONE;
                                break;
                        }
                    }
                    else
                    {
                        cTransportOrder.peRollcardType = CTransportOrder.ERollcardType.NONE;
                    }
                    // The order type of the transport order is always None here, whatever the XML
                    // holds.
                    cTransportOrder.peTransportOrderType = CTransportOrder.ETransportOrderType.None;
                    // The transport order is inserted before any shipment or stop is read, because
                    // both use its pi4OId as their parent key.
                    using (CSQL.LockDb())
                    {
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "DB Insert new transport order"));
                        CSQL.pDBLocked.Insert(cTransportOrder);
                    }
                    // flag marks a shipment that is already stored. It is reset before the next
                    // iteration so each shipment is judged on its own.
                    bool flag = false;
                    foreach (XmlNode xmlNode3 in xmlNode.SelectNodes("Shipment"))
                    {
                        // The shipment's ObjectId attribute is the server key. Any stored order
                        // with the same pi4OIdServer means this shipment was imported before, and
                        // it is skipped entirely.
                        int iObjectId = xmlNode3.Attributes["ObjectId"].InnerText.ToInt(0);
                        List<COrder> list;
                        using (CSQL.LockDb())
                        {
                            list = (from o in CSQL.pDBLocked.Table<COrder>()
                                    where o.pi4OIdServer == iObjectId
                                    select o).ToList<COrder>();
                        }
                        // When a match is found, the shipment is skipped and flag is cleared
                        // again. Only shipments with no match reach the second check.
                        if (list.Count > 0)
                        {
                            flag = true;
                        }
                        if (flag)
                        {
                            flag = false;
                        }
                        else
                        {
                            // The second duplicate check uses the ServerOId element against
                            // pi4OIdTranspoDispoServer. It loads the whole COrder table into
                            // memory and filters there, outside the lock. A ServerOId that is
                            // missing or not a number is compared as whatever ToInt(0) returns.
                            int tdId = xmlNode3.GetTextSafe("ServerOId").ToInt(0);
                            List<COrder> list2;
                            using (CSQL.LockDb())
                            {
                                list2 = CSQL.pDBLocked.Table<COrder>().ToList<COrder>();
                            }
                            // A match on the dispatch server id also skips the shipment. Only
                            // shipments that pass both checks create new orders.
                            if (list2 != null && list2.Count > 0 && (from o in list2
                                                                     where o.pi4OIdTranspoDispoServer == tdId
                                                                     select o).ToList<COrder>().Count > 0)
                            {
                                flag = false;
                            }
                            else
                            {
                                // Construction of the master order. Every value below is set on
                                // cOrder before the clone is made, so the clone carries them too,
                                // except for the fields changed after cloning.
                                COrder cOrder = new COrder();
                                cOrder.pbIsDemoData = bIsDemoData;
                                cOrder.pxtCreationDate = DateTime.Now;
                                List<CInstruction> list3 = new List<CInstruction>();
                                // The transport order was inserted above, so its pi4OId is already
                                // filled in here.
                                cOrder.pi4OTransportOrderId = cTransportOrder.pi4OId;
                                cOrder.peOrderBadgeState = COrder.EOrderBadgeState.New;
                                cOrder.pi4SequenceOnTransportOrder = xmlNode3.GetTextSafe("SequenceOnTransportOrder").ToInt(0);
                                // The ShipmentType element must exist, because its Code child is
                                // read without a null check, and a missing ShipmentType throws and
                                // ends the import. The numeric code is cast straight to the enum.
                                COrder.EOrderType eorderType = (COrder.EOrderType)xmlNode3.SelectSingleNode("ShipmentType").GetTextSafe("Code").ToInt(0);
                                // Any code that is neither Pickup nor Shipment is forced to
                                // Pickup. For example, a code mapping to some third type becomes
                                // Pickup, and its clone then becomes Shipment.
                                if (eorderType != COrder.EOrderType.Pickup && eorderType != COrder.EOrderType.Shipment)
                                {
                                    eorderType = COrder.EOrderType.Pickup;
                                }
                                cOrder.peOrderType = eorderType;
                                // The mode of transportation maps only the exact letters V and L.
                                // Anything else, and an empty value, gives NONE.
                                string textSafe3 = xmlNode3.GetTextSafe("ModeOfTransportation");
                                if (!string.IsNullOrEmpty(textSafe3))
                                {
                                    switch (textSafe3)
                                    {
                                        case "V":
                                            cOrder.peModeOfTransportation = COrder.EModeOfTransportation.V;
                                            break;
                                        case "L":
                                            cOrder.peModeOfTransportation = COrder.EModeOfTransportation.L;
                                            break;
                                        default:
                                            cOrder.peModeOfTransportation = COrder.EModeOfTransportation.NONE;
                                            break;
                                    }
                                }
                                else
                                {
                                    cOrder.peModeOfTransportation = COrder.EModeOfTransportation.NONE;
                                }
                                // Record state rules, in order. A missing AutoAccept, or the text
                                // "null" in any case, gives Sent. "N" gives Sent unless the order
                                // is a Shipment. Every other value gives Accept, so "N" on a
                                // Shipment order and "Y" on any order both give Accept.
                                if (xmlNode3.GetTextSafe("AutoAccept") == null || xmlNode3.GetTextSafe("AutoAccept").ToLower() == "null")
                                {
                                    cOrder.peRecordState = COrder.ERecordState.Sent;
                                }
                                else if (xmlNode3.GetTextSafe("AutoAccept") == "N" && cOrder.peOrderType != COrder.EOrderType.Shipment)
                                {
                                    cOrder.peRecordState = COrder.ERecordState.Sent;
                                }
                                else
                                {
                                    cOrder.peRecordState = COrder.ERecordState.Accept;
                                }
                                // If the transport order carries a setting with
                                // pbPickupPVAutoAccept set, Accept replaces the state chosen above
                                // for every new order.
                                if (cTransportOrder.pSetting != null && cTransportOrder.pSetting.pbPickupPVAutoAccept)
                                {
                                    cOrder.peRecordState = COrder.ERecordState.Accept;
                                }
                                string textSafe4 = xmlNode3.GetTextSafe("ShipmentNo");
                                cOrder.psReference = textSafe4;
                                cOrder.psAvisNo = xmlNode3.GetTextSafe("AvisNo");
                                // Under the BRIVEVIO customer setting, Referenz2 and
                                // WerkAbladeStelle are merged. With only one of them present, that
                                // one is used. With both present, they are joined by a newline,
                                // for example "R-17" and "Gate 4" become "R-17\nGate 4".
                                if (Application.peCustomerSetting == Application.ECustomerSetting.BRIVEVIO)
                                {
                                    if (string.IsNullOrEmpty(xmlNode3.GetTextSafe("WerkAbladeStelle")))
                                    {
                                        cOrder.psReference2 = xmlNode3.GetTextSafe("Referenz2");
                                    }
                                    else if (string.IsNullOrEmpty(xmlNode3.GetTextSafe("Referenz2")))
                                    {
                                        cOrder.psReference2 = xmlNode3.GetTextSafe("WerkAbladeStelle");
                                    }
                                    else
                                    {
                                        cOrder.psReference2 = string.Format("{0}\n{1}", xmlNode3.GetTextSafe("Referenz2"), xmlNode3.GetTextSafe("WerkAbladeStelle"));
                                    }
                                }
                                else
                                {
                                    cOrder.psReference2 = xmlNode3.GetTextSafe("Referenz2");
                                }
                                // These two keys are the ones the duplicate checks above compare,
                                // so they must be set from the same elements those checks read.
                                cOrder.pi4OIdTranspoDispoServer = xmlNode3.GetTextSafe("ServerOId").ToInt(0);
                                cOrder.pi4OIdServer = xmlNode3.Attributes["ObjectId"].InnerText.ToInt(0);
                                cOrder.psPostageCode = xmlNode3.GetTextSafe("PostageCode");
                                // This assignment reads the GrossWeightUnit element. The gross
                                // weight assignment further down, from GrossWeightValue, is the
                                // value that stays on the order.
                                cOrder.pr4GrossWeight = xmlNode3.GetTextSafe("GrossWeightUnit").ToFloat(0f);
                                cOrder.pi4GrossWeightUnit = xmlNode3.GetTextSafe("GrossWeightUnit").ToInt(0);
                                cOrder.pr4ValueOfGoods = xmlNode3.GetTextSafe("GoodsValueAmount").ToFloat(0f);
                                cOrder.pr4InsuranceValue = xmlNode3.GetTextSafe("InsuranceValueAmount").ToFloat(0f);
                                cOrder.pr4COD = xmlNode3.GetTextSafe("CODValueAmount").ToFloat(0f);
                                cOrder.psFreetext = xmlNode3.GetTextSafe("Freetext");
                                cOrder.pbFirstView = true;
                                // Handling instructions are collected in list3 and inserted only
                                // after the master order has a key. Their pi4Sequence follows
                                // document order, starting at 0, so three HInstruction elements
                                // get 0, 1 and 2.
                                XmlNodeList xmlNodeList = xmlNode3.SelectNodes("HandlingInstructions/HInstruction");
                                if (xmlNodeList != null)
                                {
                                    int num2 = 0;
                                    foreach (XmlNode xmlNode4 in xmlNodeList)
                                    {
                                        CInstruction cInstruction = new CInstruction();
                                        cInstruction.pi4Sequence = num2;
                                        cInstruction.psCode = xmlNode4.GetTextSafe("HICode");
                                        cInstruction.psText = xmlNode4.GetTextSafe("Text");
                                        string text2 = xmlNode4.GetTextSafe("Date");
                                        if (string.IsNullOrEmpty(text2))
                                        {
                                            cInstruction.pbDateAvailable = false;
                                        }
                                        else
                                        {
                                            cInstruction.pbDateAvailable = true;
                                            // A date wrapped as {ts '...'} loses the "{ts "
                                            // prefix, the quotes and the closing brace before
                                            // parsing. DateTime.Parse uses the current culture and
                                            // throws on text it cannot read, which ends the whole
                                            // import.
                                            text2 = text2.Replace("{ts ", "").Replace("'", "").Replace("}", "");
                                            cInstruction.pxsDate = DateTime.Parse(text2);
                                        }
                                        num2++;
                                        list3.Add(cInstruction);
                                    }
                                }
                                // psDescription1 and psDescription2 are set only when their
                                // element has text, so an empty element leaves the field at its
                                // default.
                                if (!string.IsNullOrEmpty(xmlNode3.GetTextSafe("DescText1")))
                                {
                                    cOrder.psDescription1 = xmlNode3.GetTextSafe("DescText1");
                                }
                                if (!string.IsNullOrEmpty(xmlNode3.GetTextSafe("DescText2")))
                                {
                                    cOrder.psDescription2 = xmlNode3.GetTextSafe("DescText2");
                                }
                                // The combined description joins the parts with spaces and adds
                                // labelled loading and unloading places. For example, DescText1
                                // "Pallets", DescText2 "fragile", LoadingPlace "A3" and
                                // UnloadingPlace "B1" give "Pallets fragile Ladestelle:A3
                                // Entladestelle:B1".
                                cOrder.psDescription = xmlNode3.GetTextSafe("DescText1");
                                if (!string.IsNullOrEmpty(xmlNode3.GetTextSafe("DescText2")))
                                {
                                    cOrder.psDescription += " " + xmlNode3.GetTextSafe("DescText2");
                                }
                                if (!string.IsNullOrEmpty(xmlNode3.GetTextSafe("LoadingPlace")))
                                {
                                    cOrder.psDescription += " Ladestelle:" + xmlNode3.GetTextSafe("LoadingPlace");
                                }
                                if (!string.IsNullOrEmpty(xmlNode3.GetTextSafe("UnloadingPlace")))
                                {
                                    cOrder.psDescription += " Entladestelle:" + xmlNode3.GetTextSafe("UnloadingPlace");
                                }
                                // This later assignment decides the stored gross weight. Hazardous
                                // materials is true only for the exact text "1".
                                cOrder.pr4GrossWeight = xmlNode3.GetTextSafe("GrossWeightValue").ToFloat(0f);
                                cOrder.pbHazardousMaterials = (xmlNode3.GetTextSafe("HazardousMaterials") == "1");
                                // Premium orders are packed into one string. Each POrder adds
                                // "id|text#", or just "id#" when the text is empty or missing.
                                XmlNode xmlNode5 = xmlNode3.SelectSingleNode("PremiumOrders");
                                string text3 = "";
                                if (xmlNode5 != null)
                                {
                                    foreach (XmlNode xmlNode6 in xmlNode5.SelectNodes("POrder"))
                                    {
                                        string textSafe5 = xmlNode6.GetTextSafe("POrderId");
                                        string textSafe6 = xmlNode6.GetTextSafe("POrderText");
                                        if (textSafe6 != null && textSafe6 != "")
                                        {
                                            // For example, POrder A with text "express" followed
                                            // by POrder B with no text build "A|express#B#".
                                            text3 = string.Concat(new string[]
                                            {
                                                text3,
                                                textSafe5,
                                                "|",
                                                textSafe6,
                                                "#"
                                            });
                                        }
                                        else
                                        {
                                            text3 = text3 + textSafe5 + "#";
                                        }
                                    }
                                    if (text3 != "")
                                    {
                                        // The trailing "#" is cut off, so the example above is
                                        // stored as "A|express#B". With no POrder elements the
                                        // string stays empty.
                                        text3 = text3.Substring(0, text3.Length - 1);
                                    }
                                }
                                cOrder.psPremiumOrder = text3;
                                // The time slot becomes a display string built from localized
                                // resource texts and the From and To values. For example, From
                                // "08:00" and To "10:00" give the slot label, the from label,
                                // "08:00 - ", the to label and "10:00". A missing TimeSlot, or
                                // both values empty, gives an empty string.
                                XmlNode xmlNode7 = xmlNode3.SelectSingleNode("TimeSlot");
                                if (xmlNode7 != null)
                                {
                                    string textSafe7 = xmlNode7.GetTextSafe("From");
                                    string textSafe8 = xmlNode7.GetTextSafe("To");
                                    if (textSafe7 == "" && textSafe8 == "")
                                    {
                                        cOrder.psTimeSlot = "";
                                    }
                                    else
                                    {
                                        cOrder.psTimeSlot = string.Concat(new string[]
                                        {
                                            GetRes("OrderDetail_OrderTimeSlot"),
                                            " ",
                                            GetRes("OrderDetail_OrderTimeSlotFrom"),
                                            " ",
                                            textSafe7,
                                            " - ",
                                            GetRes("OrderDetail_OrderTimeSlotTo"),
                                            " ",
                                            textSafe8
                                        });
                                    }
                                }
                                else
                                {
                                    cOrder.psTimeSlot = "";
                                }
                                // The clone copies every field set so far, including pi4OIdServer.
                                // The stop linking further down tells the two orders apart only by
                                // order type.
                                COrder cOrder2 = DatabaseLib.COrder.Clone<COrder>(cOrder);
                                cOrder2.pbIsClone = true;
                                // The clone always gets the opposite type: a Pickup master yields
                                // a Shipment clone, and a Shipment master yields a Pickup clone.
                                cOrder2.peOrderType = ((cOrder2.peOrderType == COrder.EOrderType.Pickup) ? COrder.EOrderType.Shipment : COrder.EOrderType.Pickup);
                                using (CSQL.LockDb())
                                {
                                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "DB Insert new order"));
                                    CSQL.pDBLocked.Insert(cOrder);
                                    // Insert fills cOrder.pi4OId, and the clone's pi4MasterOrderId
                                    // is read from it. For that reason the master must be inserted
                                    // first, in the same lock scope.
                                    cOrder2.pi4MasterOrderId = cOrder.pi4OId;
                                    CSQL.pDBLocked.Insert(cOrder2);
                                }
                                // Instructions are attached only to the master order. The clone
                                // gets none.
                                foreach (CInstruction cInstruction2 in list3)
                                {
                                    cInstruction2.pi4OrderOId = cOrder.pi4OId;
                                }
                                using (CSQL.LockDb())
                                {
                                    CSQL.pDBLocked.InsertAll(list3, true);
                                }
                                // Both Consignee and Shipper are selected twice. Consignee feeds
                                // the recipient and the consignee address, and Shipper feeds the
                                // sender and the shipper address. Consignor is read only once.
                                // Each assignment calls ImportAddress on its own, and a missing
                                // node leaves that address unset.
                                XmlNode xmlNode8 = xmlNode3.SelectSingleNode("Address[AddressType/NameResourceValue='Consignee']");
                                XmlNode xmlNode9 = xmlNode3.SelectSingleNode("Address[AddressType/NameResourceValue='Shipper']");
                                XmlNode xmlNode10 = xmlNode3.SelectSingleNode("Address[AddressType/NameResourceValue='Consignor']");
                                XmlNode xmlNode11 = xmlNode3.SelectSingleNode("Address[AddressType/NameResourceValue='Shipper']");
                                XmlNode xmlNode12 = xmlNode3.SelectSingleNode("Address[AddressType/NameResourceValue='Consignee']");
                                if (xmlNode8 != null)
                                {
                                    // These address properties are set after the master order was
                                    // inserted above. No further write of cOrder follows in this
                                    // method.
                                    cOrder.pRecipientAddress = CAppDB.ImportAddress(xmlNode8);
                                }
                                if (xmlNode9 != null)
                                {
                                    cOrder.pSenderAddress = CAppDB.ImportAddress(xmlNode9);
                                }
                                if (xmlNode11 != null)
                                {
                                    cOrder.pShipperAddress = CAppDB.ImportAddress(xmlNode11);
                                }
                                if (xmlNode10 != null)
                                {
                                    cOrder.pConsignorAddress = CAppDB.ImportAddress(xmlNode10);
                                }
                                if (xmlNode12 != null)
                                {
                                    cOrder.pConsigneeAddress = CAppDB.ImportAddress(xmlNode12);
                                }
                                // Each ConsolidatedPu element yields one position on the master
                                // order and a clone of it on the cloned order. A position's
                                // pi4OrderOId must point at an order that is already inserted,
                                // which holds here because both orders were inserted above.
                                foreach (XmlNode xmlNode13 in xmlNode3.SelectNodes("ConsolidatedPu"))
                                {
                                    CPosition cPosition = new CPosition();
                                    cPosition.pi4OrderOId = cOrder.pi4OId;
                                    cPosition.psPackageCode = xmlNode13.GetTextSafe("PackageCode");
                                    cPosition.psContentDesc = xmlNode13.GetTextSafe("ContentDesc");
                                    cPosition.psTLPackageCode = xmlNode13.GetTextSafe("TLPackageCode");
                                    cPosition.pr8GrossWeight = (double)xmlNode13.GetTextSafe("GrossWeightValue").ToFloat(0f);
                                    cPosition.pi4NoPackagesOnPaletts = xmlNode13.GetTextSafe("NoPackagesOnPaletts").ToInt(0);
                                    cPosition.pi4KindOfPackageOnPaletts = xmlNode13.GetTextSafe("KindOfPackageOnPaletts").ToInt(0);
                                    cPosition.psSignAndNo = xmlNode13.GetTextSafe("SignAndNo");
                                    cPosition.pr8FreightWeight = (double)xmlNode13.GetTextSafe("PosWeight").ToFloat(0f);
                                    cPosition.pi4PosNo = xmlNode13.GetTextSafe("NumPu").ToInt(0);
                                    cPosition.pi4Server4OId = xmlNode13.Attributes["ObjectId"].InnerText.ToInt(0);
                                    // In PickupSheet mode, the container fields are read before
                                    // the position is cloned, so the cloned position carries them
                                    // too.
                                    if (CConfig.pCurrent.peAppMode == CConfig.EApplicationMode.PickupSheet)
                                    {
                                        cPosition.psLoadUnit = xmlNode13.GetTextSafe("ContainerType");
                                        cPosition.pi4Amount = xmlNode13.GetTextSafe("NumContainer").ToInt(0);
                                        cPosition.pi4AmountUnits = xmlNode13.GetTextSafe("LoadingContent").ToInt(0);
                                        cPosition.psPartNr = xmlNode13.GetTextSafe("PartNr");
                                    }
                                    // The clone is re-pointed at cOrder2. Both positions are then
                                    // inserted so that their keys can parent the package units
                                    // below.
                                    CPosition cPosition2 = DatabaseLib.CPosition.Clone<CPosition>(cPosition);
                                    cPosition2.pi4OrderOId = cOrder2.pi4OId;
                                    using (CSQL.LockDb())
                                    {
                                        Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "DB Insert position"));
                                        CSQL.pDBLocked.Insert(cPosition);
                                        CSQL.pDBLocked.Insert(cPosition2);
                                    }
                                    // list4 holds the package units of the master position and
                                    // list5 their clones for the cloned position. The two lists
                                    // are built in parallel so that each Pu element gives exactly
                                    // one unit in each list.
                                    List<CPackageUnit> list4 = new List<CPackageUnit>();
                                    List<CPackageUnit> list5 = new List<CPackageUnit>();
                                    foreach (XmlNode xmlNode14 in xmlNode13.SelectNodes("Pu"))
                                    {
                                        CPackageUnit cpackageUnit = new CPackageUnit();
                                        cpackageUnit.pi4ObjectId = xmlNode14.Attributes["ObjectId"].InnerText.ToInt(0);
                                        // cPosition was inserted above, so its pi4OId is filled
                                        // in. Each Pu element must have an ObjectId attribute, or
                                        // the import ends.
                                        cpackageUnit.pi4PositionOId = cPosition.pi4OId;
                                        cpackageUnit.pi4BarcodeType = xmlNode14.GetTextSafe("BarcodeType").ToInt(0);
                                        cpackageUnit.psBarcode = xmlNode14.GetTextSafe("Barcode");
                                        try
                                        {
                                            // The PuType Code is parsed by Enum.TryParse, which
                                            // accepts an enum name or a number. A missing PuType
                                            // element, or any exception while reading it, gives
                                            // None.
                                            XmlNode xmlNode15 = xmlNode14.SelectSingleNode("PuType");
                                            if (xmlNode15 != null)
                                            {
                                                CPackageUnit.EPUType pe4PuType = CPackageUnit.EPUType.None;
                                                Enum.TryParse<CPackageUnit.EPUType>(xmlNode15.GetTextSafe("Code"), out pe4PuType);
                                                cpackageUnit.pePuType = pe4PuType;
                                            }
                                            else
                                            {
                                                cpackageUnit.pePuType = CPackageUnit.EPUType.None;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            cpackageUnit.pePuType = CPackageUnit.EPUType.None;
                                        }
                                        // The clone differs from the original only in its parent
                                        // position key, and it takes the key of the cloned
                                        // position.
                                        CPackageUnit cPackageUnit = DatabaseLib.CPackageUnit.Clone<CPackageUnit>(cpackageUnit);
                                        cPackageUnit.pi4PositionOId = cPosition2.pi4OId;
                                        list5.Add(cPackageUnit);
                                        list4.Add(cpackageUnit);
                                    }
                                    // Both lists are written together once every Pu of this
                                    // position has been read. An empty Pu list inserts no rows.
                                    using (CSQL.LockDb())
                                    {
                                        Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "DB Insert package unit"));
                                        CSQL.pDBLocked.InsertAll(list4, true);
                                        CSQL.pDBLocked.InsertAll(list5, true);
                                    }
                                }
                            }
                        }
                    }
                    // Tour stops are read only after all shipments of this transport order have
                    // been processed. The stop linking below finds orders only in the database, so
                    // a shipment that was skipped as a duplicate is linked only if its earlier
                    // rows match.
                    foreach (XmlNode xmlNode16 in xmlNode.SelectNodes("TourStop"))
                    {
                        CTourStop cTourStop = new CTourStop();
                        cTourStop.peStatus = CTourStop.EStatus.NEW;
                        // The stop's ObjectId attribute becomes its server key. A missing
                        // attribute throws and ends the import.
                        int num3 = xmlNode16.Attributes["ObjectId"].InnerText.ToInt(0);
                        cTourStop.piTransportOrderOId = cTransportOrder.pi4OId;
                        cTourStop.psFreetext = xmlNode16.GetTextSafe("RemarkText");
                        cTourStop.psName = xmlNode16.GetTextSafe("Name");
                        cTourStop.pi4ServerOId = num3;
                        cTourStop.pi4Sequence = xmlNode16.GetTextSafe("Sequence").ToInt(0);
                        cTourStop.psDescription = xmlNode16.GetTextSafe("Description");
                        double dLatitude = 0.0;
                        double dLongitude = 0.0;
                        // Coordinates are parsed with the invariant culture, so "48.137" reads the
                        // same on any device locale. A missing or unreadable value leaves 0.0,
                        // because a failed double.TryParse sets its output to zero.
                        double.TryParse(xmlNode16.GetTextSafe("Latitude"), NumberStyles.Any, CultureInfo.InvariantCulture, out dLatitude);
                        cTourStop.dLatitude = dLatitude;
                        double.TryParse(xmlNode16.GetTextSafe("Longitude"), NumberStyles.Any, CultureInfo.InvariantCulture, out dLongitude);
                        cTourStop.dLongitude = dLongitude;
                        string requestedArrivalTime = xmlNode16.GetTextSafe("RequestedArrivalTime");
                        if (!string.IsNullOrEmpty(requestedArrivalTime))
                        {
                            // The four stop times use the same {ts '...'} unwrapping as the
                            // instruction dates. An empty value leaves the time unset, and
                            // unparseable text throws and ends the import.
                            requestedArrivalTime = requestedArrivalTime.Replace("{ts ", "").Replace("'", "").Replace("}", "");
                            cTourStop.dtRequestedArrivalTime = DateTime.Parse(requestedArrivalTime);
                        }
                        string etaArrivalTime = xmlNode16.GetTextSafe("ETAArrivalTime");
                        if (!string.IsNullOrEmpty(etaArrivalTime))
                        {
                            etaArrivalTime = etaArrivalTime.Replace("{ts ", "").Replace("'", "").Replace("}", "");
                            cTourStop.dtETAArrivalTime = DateTime.Parse(etaArrivalTime);
                        }
                        string arrivalTime = xmlNode16.GetTextSafe("ArrivalTime");
                        if (!string.IsNullOrEmpty(arrivalTime))
                        {
                            arrivalTime = arrivalTime.Replace("{ts ", "").Replace("'", "").Replace("}", "");
                            cTourStop.dtArrivalTime = DateTime.Parse(arrivalTime);
                        }
                        string departureTime = xmlNode16.GetTextSafe("DepartureTime");
                        if (!string.IsNullOrEmpty(departureTime))
                        {
                            departureTime = departureTime.Replace("{ts ", "").Replace("'", "").Replace("}", "");
                            cTourStop.dtDepartureTime = DateTime.Parse(departureTime);
                        }
                        cTourStop.psLocationName = xmlNode16.GetTextSafe("LocationName");
                        // The stop is inserted first so that its pi4OId exists for the trailer
                        // changes, the order links and the address update that follow.
                        using (CSQL.LockDb())
                        {
                            CSQL.pDBLocked.Insert(cTourStop);
                        }
                        // The PickTrailerStop element yields a change of type DROP, and the
                        // DropTrailerstop element further down yields one of type PICK. Either one
                        // marks the stop with pbHasTrailerChanges, and the stop row is updated
                        // right away.
                        XmlNode xmlNode17 = xmlNode16.SelectSingleNode("PickTrailerStopTourStopOfTrailerChange/TrailerChange");
                        if (xmlNode17 != null)
                        {
                            cTourStop.pbHasTrailerChanges = true;
                            using (CSQL.LockDb())
                            {
                                CSQL.pDBLocked.Update(cTourStop);
                            }
                            CTrailerChange cTrailerChange = new CTrailerChange();
                            cTrailerChange.pi4TourStopOId = cTourStop.pi4OId;
                            // A DroppedPickup of "3" or "4" gives a Normal change. Any other
                            // value, including an empty or missing one, gives SwapBody.
                            if (xmlNode17.GetTextSafe("DroppedPickup") == "3" || xmlNode17.GetTextSafe("DroppedPickup") == "4")
                            {
                                cTrailerChange.peChangeType = CTrailerChange.EChangeType.Normal;
                            }
                            else
                            {
                                cTrailerChange.peChangeType = CTrailerChange.EChangeType.SwapBody;
                            }
                            // The fixed coordinates are parsed with the invariant culture, and a
                            // failed parse leaves 0.0. They are stored on the trailer change,
                            // while the stop keeps the coordinates parsed above.
                            cTrailerChange.peType = CTrailerChange.EType.DROP;
                            double pdFixLatitude = 0.0;
                            double pdFixLongitude = 0.0;
                            double.TryParse(xmlNode17.GetTextSafe("FixLatitude"), NumberStyles.Any, CultureInfo.InvariantCulture, out pdFixLatitude);
                            cTourStop.dLatitude = dLatitude;
                            double.TryParse(xmlNode17.GetTextSafe("FixLongitude"), NumberStyles.Any, CultureInfo.InvariantCulture, out pdFixLongitude);
                            cTourStop.dLongitude = dLongitude;
                            cTrailerChange.pdFixLongitude = pdFixLongitude;
                            cTrailerChange.pdFixLatitude = pdFixLatitude;
                            cTrailerChange.psFixLocationText = xmlNode17.GetTextSafe("FixLocationText");
                            cTrailerChange.pbHasToChangeAtFixedLocation = (((xmlNode17.GetTextSafe("HasToChangeAtFixedLocation") == "1") ? 1 : 0) != 0 || false);
                            cTrailerChange.pbIsFreeTrailerChange = (((xmlNode17.GetTextSafe("IsFreeTrailerChange") == "1") ? 1 : 0) != 0 || false);
                            cTrailerChange.psRemarkDriver = xmlNode17.GetTextSafe("RemarkDriver");
                            using (CSQL.LockDb())
                            {
                                CSQL.pDBLocked.Insert(cTrailerChange);
                            }
                            // The Trailer element and its ObjectId attribute are required here. If
                            // either is missing, the access below throws and the whole import
                            // returns false. The trailer links to the trailer change through the
                            // key filled in by the insert just above.
                            XmlNode xmlNode18 = xmlNode17.SelectSingleNode("Trailer");
                            CTrailer cTrailer = new CTrailer();
                            cTrailer.pi4ServerOId = xmlNode18.Attributes["ObjectId"].InnerText.ToInt(0);
                            cTrailer.psTrailerID = xmlNode18.GetTextSafe("TrailerID");
                            cTrailer.psRemarkDispo = xmlNode18.GetTextSafe("RemarkDispo");
                            cTrailer.pbLocked = (((xmlNode18.GetTextSafe("Locked") == "1") ? 1 : 0) != 0 || false);
                            cTrailer.piTrailerChangeOId = cTrailerChange.pi4OId;
                            using (CSQL.LockDb())
                            {
                                CSQL.pDBLocked.Insert(cTrailer);
                            }
                        }
                        // This block mirrors the one above: it marks and updates the stop, parses
                        // the change and its trailer, and inserts them in the same order. The
                        // difference is the source element, which yields type PICK.
                        XmlNode xmlNode19 = xmlNode16.SelectSingleNode("DropTrailerstopTourStopOfTrailerChange/TrailerChange");
                        if (xmlNode19 != null)
                        {
                            cTourStop.pbHasTrailerChanges = true;
                            using (CSQL.LockDb())
                            {
                                CSQL.pDBLocked.Update(cTourStop);
                            }
                            CTrailerChange cTrailerChange2 = new CTrailerChange();
                            cTrailerChange2.pi4TourStopOId = cTourStop.pi4OId;
                            // The change type follows the same "3" or "4" rule as above.
                            cTrailerChange2.peType = CTrailerChange.EType.PICK;
                            if (xmlNode19.GetTextSafe("DroppedPickup") == "3" || xmlNode19.GetTextSafe("DroppedPickup") == "4")
                            {
                                cTrailerChange2.peChangeType = CTrailerChange.EChangeType.Normal;
                            }
                            else
                            {
                                cTrailerChange2.peChangeType = CTrailerChange.EChangeType.SwapBody;
                            }
                            double pdFixLatitude2 = 0.0;
                            double pdFixLongitude2 = 0.0;
                            double.TryParse(xmlNode19.GetTextSafe("FixLatitude"), NumberStyles.Any, CultureInfo.InvariantCulture, out pdFixLatitude2);
                            cTourStop.dLatitude = dLatitude;
                            double.TryParse(xmlNode19.GetTextSafe("FixLongitude"), NumberStyles.Any, CultureInfo.InvariantCulture, out pdFixLongitude2);
                            cTourStop.dLongitude = dLongitude;
                            cTrailerChange2.pdFixLongitude = pdFixLongitude2;
                            cTrailerChange2.pdFixLatitude = pdFixLatitude2;
                            cTrailerChange2.psFixLocationText = xmlNode19.GetTextSafe("FixLocationText");
                            cTrailerChange2.pbHasToChangeAtFixedLocation = (((xmlNode19.GetTextSafe("HasToChangeAtFixedLocation") == "1") ? 1 : 0) != 0 || false);
                            cTrailerChange2.pbIsFreeTrailerChange = (((xmlNode19.GetTextSafe("IsFreeTrailerChange") == "1") ? 1 : 0) != 0 || false);
                            cTrailerChange2.psRemarkDriver = xmlNode19.GetTextSafe("RemarkDriver");
                            using (CSQL.LockDb())
                            {
                                CSQL.pDBLocked.Insert(cTrailerChange2);
                            }
                            XmlNode xmlNode20 = xmlNode19.SelectSingleNode("Trailer");
                            CTrailer cTrailer2 = new CTrailer();
                            cTrailer2.pi4ServerOId = xmlNode20.Attributes["ObjectId"].InnerText.ToInt(0);
                            cTrailer2.psTrailerID = xmlNode20.GetTextSafe("TrailerID");
                            cTrailer2.psRemarkDispo = xmlNode20.GetTextSafe("RemarkDispo");
                            cTrailer2.pbLocked = (((xmlNode20.GetTextSafe("Locked") == "1") ? 1 : 0) != 0 || false);
                            cTrailer2.piTrailerChangeOId = cTrailerChange2.pi4OId;
                            using (CSQL.LockDb())
                            {
                                CSQL.pDBLocked.Insert(cTrailer2);
                            }
                        }
                        // Each loading shipment is matched by server id to the stored Pickup order
                        // only. FirstOrDefault takes one order if several match, and a shipment
                        // with no matching order is ignored.
                        foreach (XmlNode xmlNode21 in xmlNode16.SelectNodes("LoadingShpShipment/Shipment"))
                        {
                            int num4 = xmlNode21.Attributes["ObjectId"].InnerText.ToInt(0);
                            using (CSQL.LockDb())
                            {
                                COrder cOrder3 = (from o in CSQL.pDBLocked.Table<COrder>()
                                                  where o.pi4OIdServer == num4 && o.peOrderType == COrder.EOrderType.Pickup
                                                  select o).FirstOrDefault<COrder>();
                                if (cOrder3 != null)
                                {
                                    cOrder3.pi4TourStopOId = cTourStop.pi4OId;
                                    // pi4TourStopOId keeps only the latest stop, while
                                    // psTourStopOIds collects every stop as a comma-terminated
                                    // list. For example, stops 12 and 15 give "12,15,". Appending
                                    // to a null value starts the list with "12,".
                                    cOrder3.psTourStopOIds = cOrder3.psTourStopOIds + cTourStop.pi4OId.ToString() + ",";
                                    CSQL.pDBLocked.Update(cOrder3);
                                }
                            }
                        }
                        // Unloading shipments are linked the same way, but only to the stored
                        // Shipment order with that server id.
                        foreach (XmlNode xmlNode22 in xmlNode16.SelectNodes("UnloadingShpShipment/Shipment"))
                        {
                            int num5 = xmlNode22.Attributes["ObjectId"].InnerText.ToInt(0);
                            using (CSQL.LockDb())
                            {
                                COrder cOrder4 = (from o in CSQL.pDBLocked.Table<COrder>()
                                                  where o.pi4OIdServer == num5 && o.peOrderType == COrder.EOrderType.Shipment
                                                  select o).FirstOrDefault<COrder>();
                                if (cOrder4 != null)
                                {
                                    cOrder4.pi4TourStopOId = cTourStop.pi4OId;
                                    cOrder4.psTourStopOIds = cOrder4.psTourStopOIds + cTourStop.pi4OId.ToString() + ",";
                                    CSQL.pDBLocked.Update(cOrder4);
                                }
                            }
                        }
                        // An optional Address element becomes the stop's default address. The
                        // address is inserted first so that its key exists, and the stop is then
                        // updated to point at it. A null result from ImportAddress leaves the stop
                        // without one.
                        XmlNode xmlNode23 = xmlNode16.SelectSingleNode("Address");
                        if (xmlNode23 != null)
                        {
                            CAddress cAddress = CAppDB.ImportAddress(xmlNode23);
                            if (cAddress != null)
                            {
                                using (CSQL.LockDb())
                                {
                                    CSQL.pDBLocked.Insert(cAddress);
                                }
                                cTourStop.pi4DefaultAddressOId = cAddress.pi4OId;
                                using (CSQL.LockDb())
                                {
                                    CSQL.pDBLocked.Update(cTourStop);
                                }
                            }
                        }
                    }
                }

                // Reached only when every transport order, shipment and stop has been handled
                // without an exception.
                return true;
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, not the exception message.
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Exception insert order xml: " + ex.StackTrace));
                return false;
            }
        }
    }
}
