/*
 * Imports shipments from a transport-order XML string into the local database as orders, with
 * their positions and package units. Each Shipment element under
 * /TransportOrders/TransportOrder/Shipments is checked against existing orders by ShipmentNo, and
 * only unknown ones are built from child elements and attributes. The order is inserted first,
 * then each position, then that position's package units, so every child can take the OId its
 * parent was given on insert. Every database access runs inside its own CSQL.LockDb() scope. The
 * caller gets the ObjectId strings of the newly created orders, or null if any exception escapes.
 */
using Fennenix.Mobil.BaseLib;
using DatabaseLib;
using System.Linq.Expressions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Linq;
using System.Xml;
using static CoreForms.CAppDB;

namespace CoreForms
{
    public partial class CAppDB
    {
        /// <summary>
        /// Returns the ObjectId attribute of every shipment that produced a new order, in document
        /// order. If any step throws, for example a missing attribute or an unparsable date, it
        /// returns null instead.
        /// </summary>
        internal static List<string> ImportOrdersXML(
            String xml)
        {
            List<string> ldUpdateOrderOId = new List<string>();
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);
                // The sequence runs across all shipments in the document, not per TransportOrder,
                // and advances only for new orders. With three shipments where the second already
                // exists, the new orders get sequences 0 and 1.
                int i4SequenceOnTransportOrder = 0;
                foreach (XmlNode nShipment in doc.SelectNodes("/TransportOrders/TransportOrder/Shipments/Shipment"))
                {
                    string sOrderNr = nShipment.GetTextSafe("ShipmentNo");
                    bool lbFound = false;
                    using (CSQL.LockDb())
                    {
                        // A shipment counts as already imported when any stored order has its
                        // ShipmentNo as psReference. That shipment is then skipped entirely.
                        if (CSQL.pDBLocked.Table<COrder>().Where(o => o.psReference == sOrderNr).Count() > 0)
                            lbFound = true;
                    }
                    if (!lbFound)
                    {
                        COrder order = new COrder();
                        List<CInstruction> ldInstructs = new List<CInstruction>();
                        order.peOrderBadgeState = COrder.EOrderBadgeState.Scan;
                        // Reading the attribute throws if ObjectId is absent, which sends the
                        // whole import to the catch block.
                        String orderOId = nShipment.Attributes["ObjectId"].InnerText;
                        ldUpdateOrderOId.Add(orderOId);
                        order.pi4SequenceOnTransportOrder = i4SequenceOnTransportOrder;
                        i4SequenceOnTransportOrder++;
                        // ShipmentType/Code 2 marks a pickup, and any other or unparsable code
                        // falls back to 0 and makes it a shipment.
                        if (nShipment.SelectSingleNode("ShipmentType").GetTextSafe("Code").ToInt(0) == 2)
                            order.peOrderType = COrder.EOrderType.Pickup;
                        else
                            order.peOrderType = COrder.EOrderType.Shipment;
                        // Pickups are always accepted, and shipments are accepted unless
                        // AutoAccept is exactly "N".
                        if (nShipment.GetTextSafe("AutoAccept") != "N" || order.peOrderType == COrder.EOrderType.Pickup)
                            order.peRecordState = COrder.ERecordState.Accept;
                        else
                            order.peRecordState = COrder.ERecordState.New;
                        // With more than two attributes, the Status and AdditionalFile attributes
                        // are expected to exist. A Status other than "Done" or "Work" keeps the
                        // state chosen above, and "Done" also makes the order read-only.
                        if (((XmlElement)nShipment).Attributes.Count > 2)
                        {
                            if (((XmlElement)nShipment).Attributes["Status"].InnerText == "Done")
                            {
                                order.pbReadOnly = true;
                                order.peRecordState = COrder.ERecordState.Done;
                            }
                            else if (((XmlElement)nShipment).Attributes["Status"].InnerText == "Work")
                                order.peRecordState = COrder.ERecordState.Work;
                            order.psAdditionalFile = ((XmlElement)nShipment).Attributes["AdditionalFile"].InnerText;
                        }
                        // Numeric fields use ToInt/ToFloat with a default of 0, so missing or
                        // malformed values become 0 rather than failing.
                        order.pi4OIdTranspoDispoServer = nShipment.GetTextSafe("ServerOId").ToInt(0);
                        order.pi4OIdServer = nShipment.Attributes["ObjectId"].InnerText.ToInt(0);
                        order.psReference = nShipment.GetTextSafe("ShipmentNo");
                        order.psPostageCode = nShipment.GetTextSafe("PostageCode");
                        order.pr4ValueOfGoods = nShipment.GetTextSafe("GoodsValueAmount").ToFloat(0);
                        order.pr4InsuranceValue = nShipment.GetTextSafe("InsuranceValueAmount").ToFloat(0);
                        order.pr4COD = nShipment.GetTextSafe("CODValueAmount").ToFloat(0);
                        order.pbFirstView = true;
                        order.psFreetext = nShipment.GetTextSafe("Freetext");
                        XmlNodeList ldOrderInstructions = nShipment.SelectNodes("HandlingInstructions/HInstruction");
                        if (ldOrderInstructions != null)
                        {
                            int liInstructionSequence = 0;
                            foreach (XmlNode nInstruction in ldOrderInstructions)
                            {
                                CInstruction instruct = new CInstruction();
                                instruct.pi4Sequence = liInstructionSequence;
                                instruct.psCode = nInstruction.GetTextSafe("HICode");
                                instruct.psText = nInstruction.GetTextSafe("Text");
                                // An empty Date marks the instruction as having no date. Otherwise
                                // the text is unwrapped before parsing.
                                String lsDate = nInstruction.GetTextSafe("Date");
                                if (String.IsNullOrEmpty(lsDate))
                                    instruct.pbDateAvailable = false;
                                else
                                {
                                    instruct.pbDateAvailable = true;
                                    // A value written as {ts '...'} loses the "{ts " prefix, the
                                    // quotes and the closing brace, leaving bare date text.
                                    // DateTime.Parse then reads it with the current culture, and a
                                    // failure aborts the import.
                                    lsDate = lsDate.Replace("{ts ", "").Replace("'", "").Replace("}", "");
                                    instruct.pxsDate = DateTime.Parse(lsDate);
                                }
                                liInstructionSequence++;
                                ldInstructs.Add(instruct);
                            }
                        }
                        order.pbHazardousMaterials = nShipment.GetTextSafe("HazardousMaterials") == "1";
                        XmlNode nPremiumOrders = nShipment.SelectSingleNode("PremiumOrders");
                        // Premium orders are joined as "ID|text" entries, or just "ID" when the
                        // text is empty, each followed by '#'. The last '#' is then cut off, so
                        // POrders (A, "x") and (B, "") give "A|x#B".
                        string sOrders = "";
                        if (nPremiumOrders != null)
                        {
                            foreach (XmlNode nOrderPosition in nPremiumOrders.SelectNodes("POrder"))
                            {
                                string ID = nOrderPosition.GetTextSafe("POrderId");
                                string text = nOrderPosition.GetTextSafe("POrderText");
                                if (text != null && text != "")
                                {
                                    sOrders += ID + "|" + text + "#";
                                }
                                else
                                {
                                    sOrders += ID + "#";
                                }

                            }
                            if (sOrders != "")
                                sOrders = sOrders.Substring(0, sOrders.Length - 1);
                        }
                        order.psPremiumOrder = sOrders;
                        // The time slot text is built from localized resource labels plus the raw
                        // From and To values. It stays empty when the node is missing or both
                        // values are empty.
                        XmlNode nTimeSlot = nShipment.SelectSingleNode("TimeSlot");
                        if (nTimeSlot != null)
                        {
                            string from = nTimeSlot.GetTextSafe("From");
                            string to = nTimeSlot.GetTextSafe("To");
                            if (from == "" && to == "")
                                order.psTimeSlot = "";
                            else
                                order.psTimeSlot = GetRes("OrderDetail_OrderTimeSlot") + " " + GetRes("OrderDetail_OrderTimeSlotFrom") + " " + from + " - " + GetRes("OrderDetail_OrderTimeSlotTo") + " " + to;
                        }
                        else
                            order.psTimeSlot = "";

                        if (CConfig.pCurrent.peAppMode == CConfig.EApplicationMode.Stueckgut)
                        {
                            // In Stueckgut mode LoadingDate must be exactly MM/dd/yyyy. Any other
                            // form throws and aborts the import.
                            DateTime dtDate = DateTime.ParseExact(nShipment.GetTextSafe("LoadingDate"), "MM/dd/yyyy", CultureInfo.InvariantCulture);
                            order.pxtLoadDate = dtDate;
                        }
                        // The two description fields are set only when their texts are non-empty,
                        // so otherwise they keep whatever default COrder gives them.
                        if (!String.IsNullOrEmpty(nShipment.GetTextSafe("DescText1")))
                        {
                            order.psDescription1 = nShipment.GetTextSafe("DescText1");
                        }
                        if (!String.IsNullOrEmpty(nShipment.GetTextSafe("DescText2")))
                        {
                            order.psDescription2 = nShipment.GetTextSafe("DescText2");
                        }
                        // The combined description appends DescText2 and the labelled loading and
                        // unloading places only when present. For example, DescText1 "A" with
                        // LoadingPlace "X" gives "A Ladestelle:X".
                        order.psDescription = nShipment.GetTextSafe("DescText1");
                        if (!String.IsNullOrEmpty(nShipment.GetTextSafe("DescText2")))
                        {
                            order.psDescription += " " + nShipment.GetTextSafe("DescText2");
                        }
                        if (!String.IsNullOrEmpty(nShipment.GetTextSafe("LoadingPlace")))
                        {
                            order.psDescription += " Ladestelle:" + nShipment.GetTextSafe("LoadingPlace");
                        }
                        if (!String.IsNullOrEmpty(nShipment.GetTextSafe("UnloadingPlace")))
                        {
                            order.psDescription += " Entladestelle:" + nShipment.GetTextSafe("UnloadingPlace");
                        }
                        order.pr4GrossWeight = nShipment.GetTextSafe("GrossWeightValue").ToFloat(0);
                        if (CConfig.pCurrent.peAppMode == CConfig.EApplicationMode.Stueckgut)
                        {
                            // The last position whose LoadingContent parses as an integer sets the
                            // unit count; the values are not summed. LoadingContent values 5,
                            // "abc", 3 give 3, and no parsable value leaves 0.
                            int nExpectedUnitCount = 0;
                            foreach(XmlNode nExpectedUnits in nShipment.SelectNodes("TransportOrderPositions/ConsolidatedPu"))
                            {
                                if (int.TryParse(nExpectedUnits.GetTextSafe("LoadingContent"), out var temp))
                                {
                                    nExpectedUnitCount = temp;
                                }
                            }
                            order.pi4Units = nExpectedUnitCount;

                        }
                        // The new order is stored before its positions so that order.pi4OId can be
                        // copied into each position.
                        using (CSQL.LockDb())
                            CSQL.pDBLocked.Insert(order);


                        // Positions are read from the same ConsolidatedPu nodes used for the unit
                        // count above.
                        foreach (XmlNode nPosition in nShipment.SelectNodes("TransportOrderPositions/ConsolidatedPu"))
                        {
                            CPosition position = new CPosition();
                            // The order was inserted above, so its generated OId is available
                            // here.
                            position.pi4OrderOId = order.pi4OId;
                            position.psPackageCode = nPosition.GetTextSafe("PackageCode");
                            position.psContentDesc = nPosition.GetTextSafe("ContentDesc");
                            position.psTLPackageCode = nPosition.GetTextSafe("TLPackageCode");
                            position.pr8GrossWeight = (Double)nPosition.GetTextSafe("GrossWeightValue").ToFloat(0);
                            position.pi4NoPackagesOnPaletts = nPosition.GetTextSafe("NoPackagesOnPaletts").ToInt(0);
                            position.pi4KindOfPackageOnPaletts = nPosition.GetTextSafe("KindOfPackageOnPaletts").ToInt(0);
                            position.psSignAndNo = nPosition.GetTextSafe("SignAndNo");
                            position.pr8FreightWeight = (Double)nPosition.GetTextSafe("PosWeight").ToFloat(0);
                            position.pi4PosNo = nPosition.GetTextSafe("NumPu").ToInt(0);
                            position.pi4Server4OId = nPosition.Attributes["ObjectId"].InnerText.ToInt(0);
                            // Container type, container count, loading content and part number are
                            // stored only in Stueckgut mode.
                            if (CConfig.pCurrent.peAppMode == CConfig.EApplicationMode.Stueckgut)
                            {
                                position.psLoadUnit = nPosition.GetTextSafe("ContainerType");
                                position.pi4Amount = nPosition.GetTextSafe("NumContainer").ToInt(0);
                                position.pi4AmountUnits = nPosition.GetTextSafe("LoadingContent").ToInt(0);
                                position.psPartNr = nPosition.GetTextSafe("PartNr");
                            }
                            // The position is inserted before its package units are built, so
                            // position.pi4OId is set when each unit copies it.
                            using (CSQL.LockDb())
                                CSQL.pDBLocked.Insert(position);

                            // Each Pu child becomes one package unit, and all of a position's
                            // units are inserted in a single InsertAll call.
                            List<CPackageUnit> ldPus = new List<CPackageUnit>();
                            foreach (XmlNode nPacArticle in nPosition.SelectNodes("Pu"))
                            {
                                CPackageUnit pu = new CPackageUnit();
                                pu.pi4ObjectId = nPacArticle.Attributes["ObjectId"].InnerText.ToInt(0);
                                pu.pi4PositionOId = position.pi4OId;
                                pu.pi4BarcodeType = nPacArticle.GetTextSafe("BarcodeType").ToInt(0);
                                pu.psBarcode = nPacArticle.GetTextSafe("Barcode");
                                ldPus.Add(pu);
                            }
                            using (CSQL.LockDb())
                                CSQL.pDBLocked.InsertAll(ldPus, true);

                            // The recipient is the address whose AddressType/Code is 1 and the
                            // sender the one with code 0. These lookups sit inside the position
                            // loop, so they run once per position and not at all for a shipment
                            // without positions.
                            XmlNode nRecAddress = nShipment.SelectSingleNode("Addresses/Address[AddressType/Code='" + "1" + "']");
                            XmlNode nSendAddress = nShipment.SelectSingleNode("Addresses/Address[AddressType/Code='" + "0" + "']");
                            // ImportAddress is called only when a matching node exists, so a
                            // missing address leaves the order's property unchanged.
                            if (nRecAddress != null)
                                order.pRecipientAddress = ImportAddress(nRecAddress);
                            if (nSendAddress != null)
                                order.pSenderAddress = ImportAddress(nSendAddress);


                        }

                    }
                }
            }
            catch (Exception e)
            {
                // Orders inserted before the failure are not removed by this handler, and the
                // caller only receives null.
                return null;
            }
            // An empty list means the XML parsed but held no new shipments.
            return ldUpdateOrderOId;

        }
        private static void CreateCloneShipment(COrder masterOrder)
        {
        }
    }





}
