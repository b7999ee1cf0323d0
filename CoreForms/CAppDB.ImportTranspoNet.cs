/*
 * Turns a Rollcard XML document into stored database records, and formats values used in the
 * transport network exchange. ImportXml loads the XML and stores every incoming message for the
 * current driver. It then creates one demo transport order and, for each Shipment node, builds an
 * order with its handling instructions, addresses, positions and package units. Each parent row is
 * stored before its child rows, because the children take the parent's pi4OId as their link. Each
 * database write runs in its own CSQL.LockDb() scope, and any exception ends the import, with its
 * message returned instead of null.
 */
using System;
using System.Collections.Generic;
using Android.App;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using System.Xml;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace CoreForms
{
    public partial class CAppDB
    {
        /// <summary>
        /// Raised once at the end of ImportXml, after the last shipment, with a new CAppDB as
        /// sender and the Orders data type. It is raised even when the XML holds no Shipment nodes.
        /// </summary>
        public static event Action<object, PushOrderWorkerProcess.NewDataEventArgs> pOnDemoDataImported;

        /// <summary>
        /// Imports XML from the transportnet adapter or the demo file
        /// </summary>
        internal static string ImportXml(string xml, out bool bImportedMessages, out bool bImportedOrders)
        {
            // Out parameters must be assigned before the try block. Each flag turns true as soon
            // as one message or one shipment has been handled, so after a failure a flag may be
            // true while the method returns an error text.
            bImportedMessages = false;
            bImportedOrders = false;

            try
            {
                XmlDocument XMLDoc = new XmlDocument();
                XMLDoc.LoadXml(xml);

                // Messages are collected first and written in a single InsertAll call after the
                // loop. Every one is tied to the driver that is current at import time.
                List<CMessage> Messages = new List<CMessage>();

                foreach (XmlNode MessageNode in XMLDoc.SelectNodes("/Rollcard/Message"))
                {
                    CMessage message = new CMessage();
                    message.pi4DriverOId = CDriver.GetCurrentDriver().pi4OId;
                    message.peMessageType = EMessageType.Incomming;

                    message.peRecordState = COrder.ERecordState.Accept;
                    message.psMsgText = MessageNode.GetTextSafe("MsgText");
                    message.pxtCreationDate = DateTime.Now;
                    message.psTNRecipient = MessageNode.GetTextSafe("TNRecipient");
                    message.psTNSender = MessageNode.GetTextSafe("TNSender");

                    Messages.Add(message);
                    bImportedMessages = true;
                }

                using (CSQL.LockDb())
                    CSQL.pDBLocked.InsertAll(Messages);

                // Sequence numbers the shipments in XML order (0, 1, 2, …) on the single transport
                // order created below.
                int Sequence = 0;
                CTransportOrder TransportOrder = null;

                TransportOrder = new CTransportOrder();
                TransportOrder.peTransportOrderStatus = CTransportOrder.ETransportOrderStatus.New;
                TransportOrder.psReference = "demo1";
                TransportOrder.psImportTNAlias = "demo1";
                TransportOrder.psTransportEnd = "";
                TransportOrder.psTransportStart = FormatAsTNDate(DateTime.Now);
                TransportOrder.pbIsOnLocationStart = false;
                TransportOrder.pbHasArrivedLocationEnd = false;
                TransportOrder.pbHasLeftLocationStart = false;
                TransportOrder.pi4ExternalOId = 0;
                TransportOrder.peTransportOrderType = CTransportOrder.ETransportOrderType.None;

                using (CSQL.LockDb())
                    CSQL.pDBLocked.Insert(TransportOrder);

                foreach (XmlNode ShipmentNode in XMLDoc.SelectNodes("/Rollcard/Shipment"))
                {
                    COrder Order = new COrder();
                    Order.pxtCreationDate = DateTime.Now;
                    List<CInstruction> Instructions = new List<CInstruction>();

                    Order.pbIsDemoData = true;
                    Order.peOrderBadgeState = COrder.EOrderBadgeState.Read;

                    Order.pi4SequenceOnTransportOrder = Sequence;
                    Order.pi4OTransportOrderId = TransportOrder.pi4OId;
                    Sequence++;

					#region select order type and state
                    // The type is set first, as the state below depends on it. An unreadable
                    // ShpType falls back to 0, so the order becomes a Delivery. Only the exact
                    // value 2 selects SelfCollector.
                    if ((ShipmentNode.GetTextSafe("ShpType")).ToInt(0) == 2)
                        Order.peOrderType = COrder.EOrderType.Pickup;
                    else
                        Order.peOrderType = COrder.EOrderType.Shipment;

					// This must follow the type selection above, because it reads peOrderType.
					// With AutoAccept "N", a Pickup is still set to Accept and only a Shipment
					// stays New. Any other AutoAccept value, including an empty one, gives Accept.
					if (ShipmentNode.GetTextSafe("AutoAccept") == "N")
                    {
                        Order.peRecordState = COrder.ERecordState.New;

                        if (Order.peOrderType == COrder.EOrderType.Pickup)
                            Order.peRecordState = COrder.ERecordState.Accept;
                    }
                    else
                        Order.peRecordState = COrder.ERecordState.Accept;
                    #endregion

                    // Status and AdditionalFile are read only when the Shipment element has more
                    // than two attributes. A Status of "Done" also makes the order read-only,
                    // while any other value keeps the state chosen above.
                    if (ShipmentNode.Attributes.Count > 2)
                    {
                        if (ShipmentNode.Attributes["Status"].InnerText == "Done")
                        {
                            Order.pbReadOnly = true;
                            Order.peRecordState = COrder.ERecordState.Done;
                        }
                        else if (ShipmentNode.Attributes["Status"].InnerText == "Work")
                        {
                            Order.peRecordState = COrder.ERecordState.Work;
                        }

                        Order.psAdditionalFile = ShipmentNode.Attributes["AdditionalFile"].InnerText;
                    }

                    Order.pi4OIdServer = ShipmentNode.GetTextSafe("OIdSender").ToInt(0);

                    Order.psReference = ShipmentNode.GetTextSafe("ShipmentNo");
                    Order.psPostageCode = ShipmentNode.GetTextSafe("PostageCode");
                    Order.pr4ValueOfGoods = ShipmentNode.GetTextSafe("GoodsValueAmount").ToFloat(0);
                    Order.pr4InsuranceValue = ShipmentNode.GetTextSafe("InsuranceValueAmount").ToFloat(0);
                    Order.pr4COD = ShipmentNode.GetTextSafe("CODValueAmount").ToFloat(0);
                    Order.psFreetext = ShipmentNode.GetTextSafe("Freetext");
                    Order.pbFirstView = true;

                    #region Handling Instructions
                    // Instructions are numbered per shipment from 0. They are only linked to the
                    // order after the order is stored, because they need its pi4OId.
                    XmlNodeList HInstructionNodes = ShipmentNode.SelectNodes("HandlingInstructions/HInstruction");

                    if (HInstructionNodes != null)
                    {
                        int Sequence2 = 0;

                        foreach (XmlNode HInstructionNode in HInstructionNodes)
                        {
                            CInstruction Instruction = new CInstruction();

                            Instruction.pi4Sequence = Sequence2;
                            Instruction.psCode = HInstructionNode.GetTextSafe("HICode");
                            Instruction.psText = HInstructionNode.GetTextSafe("Text");

                            String DateString = HInstructionNode.GetTextSafe("Date");

                            if (string.IsNullOrEmpty(DateString))
                                Instruction.pbDateAvailable = false;

                            else
                            {
                                Instruction.pbDateAvailable = true;
                                // This strips the wrapper that FormatAsTNDate produces, so "{ts
                                // 'yyyy-MM-dd HH:mm:ss.00'}" becomes "yyyy-MM-dd HH:mm:ss.00"
                                // before DateTime.Parse. A text that still will not parse throws
                                // and ends the whole import.
                                DateString = DateString.Replace("{ts ", "").Replace("'", "").Replace("}", "");
                                Instruction.pxsDate = DateTime.Parse(DateString);
                            }

                            Sequence2++;
                            Instructions.Add(Instruction);
                        }
                    }
                    #endregion

                    // Only the exact text "1" marks hazardous materials.
                    Order.pbHazardousMaterials = ShipmentNode.GetTextSafe("HazardousMaterials") == "1";

					#region Premium Orders
					var POrdersSection = ShipmentNode.SelectSingleNode("PremiumOrders");
					// Entries are joined as "id|text" or just "id", each followed by '#', and the
					// final '#' is cut off. Example: POrder 7 with text "Fragile" and POrder 9
					// without text give "7|Fragile#9#", stored as "7|Fragile#9". Without a
					// PremiumOrders node the value stays "".
					string POrders = "";

					if (POrdersSection != null)
					{
						foreach (XmlNode pOrdNode in POrdersSection.SelectNodes("POrder"))
						{
							var POrdId = pOrdNode.GetTextSafe("POrderId");
							var POrderText = pOrdNode.GetTextSafe("POrderText");

							if (POrderText != null && POrderText != "")
								POrders += POrdId + "|" + POrderText + "#";

							else
								POrders += POrdId + "#";
						}

						if (POrders != "")
							POrders = POrders.Substring(0, POrders.Length - 1);
					}

					Order.psPremiumOrder = POrders;
					#endregion

					#region Timeslot
					var TimeSlotSection = ShipmentNode.SelectSingleNode("TimeSlot");

					if (TimeSlotSection != null)
					{
						var TimeSlotStart = TimeSlotSection.GetTextSafe("From");
						var TimeSlotEnd = TimeSlotSection.GetTextSafe("To");

						// The slot is cleared only when both ends are empty. Example: From
						// "08:00", To "10:00" gives the localized slot label, the "from" word,
						// "08:00 - ", the "to" word and "10:00", joined by spaces. If only one end
						// is set, the other appears empty in the text.
						if ((TimeSlotStart == "") && (TimeSlotEnd == ""))
							Order.psTimeSlot = "";

                        else
                            Order.psTimeSlot = GetRes("OrderDetail_OrderTimeSlot") + " " + GetRes("OrderDetail_OrderTimeSlotFrom") + " " + TimeSlotStart + " - " + GetRes("OrderDetail_OrderTimeSlotTo") + " " + TimeSlotEnd;
                    }
                    else
                    {
                        Order.psTimeSlot = "";
                    }
                    #endregion

                    if (CConfig.pCurrent.peAppMode == CConfig.EApplicationMode.PickupSheet)
                    {
                        // In PickupSheet mode LoadingDate must match MM/dd/yyyy exactly under the
                        // invariant culture. A missing or differently formatted date throws and
                        // aborts the import.
                        DateTime LoadingDateTime = DateTime.ParseExact(ShipmentNode.GetTextSafe("LoadingDate"), "MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                        Order.pxtLoadDate = LoadingDateTime;
                    }

                    if (!string.IsNullOrEmpty(ShipmentNode.GetTextSafe("DescText1")))
                        Order.psDescription1 = ShipmentNode.GetTextSafe("DescText1");

                    if(!string.IsNullOrEmpty(ShipmentNode.GetTextSafe("DescText2")))
                        Order.psDescription2 = ShipmentNode.GetTextSafe("DescText2");

                    // psDescription1 and psDescription2 are only set when their source is
                    // non-empty, but psDescription is always rebuilt. Example: DescText1 "Crates",
                    // DescText2 empty and LoadingPlace "Hall 3" give "Crates Ladestelle:Hall 3".
                    Order.psDescription = ShipmentNode.GetTextSafe("DescText1");

                    if (!string.IsNullOrEmpty(ShipmentNode.GetTextSafe("DescText2")))
                        Order.psDescription += " " + ShipmentNode.GetTextSafe("DescText2");

                    if (!string.IsNullOrEmpty(ShipmentNode.GetTextSafe("LoadingPlace")))
                        Order.psDescription += " Ladestelle:" + ShipmentNode.GetTextSafe("LoadingPlace");

                    if (!string.IsNullOrEmpty(ShipmentNode.GetTextSafe("UnloadingPlace")))
                        Order.psDescription += " Entladestelle:" + ShipmentNode.GetTextSafe("UnloadingPlace");

                    Order.pr4GrossWeight = ShipmentNode.GetTextSafe("GrossWeightValue").ToFloat(0);

                    // ADRRole '1' selects the recipient address and '0' the sender. A missing role
                    // leaves that address unset.
                    XmlNode RecipientAddressNode = ShipmentNode.SelectSingleNode("Address[ADRRole='1']");
                    XmlNode SenderAddressNode = ShipmentNode.SelectSingleNode("Address[ADRRole='0']");

                    if (RecipientAddressNode != null)
                        Order.pRecipientAddress = ImportAddress(RecipientAddressNode);

                    if (SenderAddressNode != null)
                        Order.pSenderAddress = ImportAddress(SenderAddressNode);

                    if (CConfig.pCurrent.peAppMode == CConfig.EApplicationMode.PickupSheet)
                    {
                        // UnitCount is overwritten, not summed. The last Position whose
                        // LoadingContent parses as an integer wins. Example: values "5", "x" and
                        // "3" give 3, and no parseable value gives 0.
                        int UnitCount = 0;

                        foreach (XmlNode PositionNode in ShipmentNode.SelectNodes("Position"))
                        {
                            int pu;

                            if (int.TryParse(PositionNode.GetTextSafe("LoadingContent"), out pu))
                                UnitCount = pu;
                        }

                        Order.pi4Units = UnitCount;
                    }

                    // Setting an address above has stored the order already; one without
                    // addresses is stored here.
                    using (CSQL.LockDb())
                    {
                        // An id of 0 means the order has no stored row yet, so it is inserted;
                        // otherwise the existing row is updated. Instructions and positions below
                        // all read Order.pi4OId after this step.
                        if (Order.pi4OId == 0)
                            CSQL.pDBLocked.Insert(Order);
                        else
                            CSQL.pDBLocked.Update(Order);
                    }

                    foreach (CInstruction Instruction in Instructions)
                        Instruction.pi4OrderOId = Order.pi4OId;

                    // An empty Instructions list is passed to InsertAll as well.
                    using (CSQL.LockDb())
                        CSQL.pDBLocked.InsertAll(Instructions);

                    #region position importing
                    foreach (XmlNode PositionNode in ShipmentNode.SelectNodes("Position"))
                    {
                        CPosition Position = new CPosition();
                        Position.pi4OrderOId = Order.pi4OId;
                        Position.psPackageCode = PositionNode.GetTextSafe("PackageCode");
                        Position.psContentDesc = PositionNode.GetTextSafe("ContentDesc");
                        Position.psTLPackageCode = PositionNode.GetTextSafe("TLPackageCode");
                        Position.pr8GrossWeight = PositionNode.GetTextSafe("GrossWeightValue").ToFloat(0);
                        Position.pi4NoPackagesOnPaletts = PositionNode.GetTextSafe("NoPackagesOnPaletts").ToInt(0);
                        Position.pi4KindOfPackageOnPaletts = PositionNode.GetTextSafe("KindOfPackageOnPaletts").ToInt(0);
                        Position.psSignAndNo = PositionNode.GetTextSafe("SignAndNo");
                        Position.pr8FreightWeight = PositionNode.GetTextSafe("PosWeight").ToFloat(0);
                        Position.pi4PosNo = PositionNode.GetTextSafe("NumPu").ToInt(0);
                        // Unlike most fields, the server id comes from the ObjectId attribute of
                        // the Position element. The package units below read ObjectId from a child
                        // element instead.
                        Position.pi4Server4OId = PositionNode.Attributes["ObjectId"].InnerText.ToInt(0);

                        // These four fields are filled only in PickupSheet mode. In other modes
                        // they keep whatever CPosition sets by default.
                        if (CConfig.pCurrent.peAppMode == CConfig.EApplicationMode.PickupSheet)
                        {
                            Position.psLoadUnit = PositionNode.GetTextSafe("ContainerType");
                            Position.pi4Amount = PositionNode.GetTextSafe("NumContainer").ToInt(0);
                            Position.pi4AmountUnits = PositionNode.GetTextSafe("LoadingContent").ToInt(0);
                            Position.psPartNr = PositionNode.GetTextSafe("PartNr");
                        }

                        using (CSQL.LockDb())
                            CSQL.pDBLocked.Insert(Position);

                        List<CPackageUnit> PackageUnits = new List<CPackageUnit>();

                        foreach (XmlNode PGNode in PositionNode.SelectNodes("Pu"))
                        {
                            CPackageUnit PG = new CPackageUnit();
                            PG.pi4ObjectId = PGNode.GetTextSafe("ObjectId").ToInt(0);
                            PG.pi4PositionOId = Position.pi4OId;
                            PG.pi4BarcodeType = PGNode.GetTextSafe("BarcodeType").ToInt(0);
                            PG.psBarcode = PGNode.GetTextSafe("Barcode");

                            PackageUnits.Add(PG);
                        }

                        using (CSQL.LockDb())
                            CSQL.pDBLocked.InsertAll(PackageUnits);
                    }
                    #endregion

                    // This is set only after the shipment's orders, instructions, positions and
                    // package units are all written.
                    bImportedOrders = true;
                }

                pOnDemoDataImported(new CAppDB(), new PushOrderWorkerProcess.NewDataEventArgs(PushOrderWorkerProcess.NewDataEventArgs.EDataType.Orders));
            }
            catch (Exception e)
            {
                // Only the message text reaches the caller. Rows inserted before the failure, such
                // as messages, the transport order or earlier shipments, are not removed here.
                return e.Message;
            }
            return null;
        }

        /// <summary>
        /// Copies eleven child texts of one Address node into a new CAddress, with no checks.
        /// Whatever GetTextSafe returns for a missing child is stored as is.
        /// </summary>
        private static CAddress ImportAddress(XmlNode AddressNode)
        {
            return new CAddress()
            {
                psCID = AddressNode.GetTextSafe("CID"),
                psName1 = AddressNode.GetTextSafe("Name1"),
                psName2 = AddressNode.GetTextSafe("Name2"),
                psStreet1 = AddressNode.GetTextSafe("Street1"),
                psStreet2 = AddressNode.GetTextSafe("Street2"),
                psZip = AddressNode.GetTextSafe("ZIP"),
                psCity = AddressNode.GetTextSafe("City"),
                psCountry = AddressNode.GetTextSafe("Country"),
                psTel = AddressNode.GetTextSafe("Tel"),
                psFax = AddressNode.GetTextSafe("Fax"),
                psContact = AddressNode.GetTextSafe("Contact")
            };
        }

        /// <summary>
        /// Builds the "{ts '…'}" timestamp text that ImportXml later strips in its instruction date
        /// parsing. The escaped hyphens stay literal and the invariant culture keeps the digits and
        /// separators fixed, with ".00" appended as fractional seconds.
        /// </summary>
        public static string FormatAsTNDate(DateTime dt)
        {
            return "{ts '" + dt.ToString("yyyy\\-MM\\-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + ".00'}";
        }

        /// <summary>
        /// Returns a fixed header prefix followed by the sender and server values, each separated
        /// by a single space.
        /// </summary>
        private static string CreateTranspoNetHeader(string tnsSender, string tnsServer)
        {
            return string.Format("@@PHSCANXML  512  35  1 7 {0} {1}", tnsSender, tnsServer);
        }

        /// <summary>
        /// Creates a new resource reader on every call and returns the string for the given key.
        /// ImportXml calls it three times per shipment that has a time slot.
        /// </summary>
        public static string GetRes(string res)
        {
            GUILayer.PIResourceStrings RStr = new GUILayer.PIResourceStrings();
            return RStr.GetStringResource(res);
        }
    }
}
