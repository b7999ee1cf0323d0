/*
 * Imports a transport-orders XML document into the local SQLite database as demo data. For each
 * TransportOrder element it looks up an existing transport order by its encrypted reference, or
 * inserts a new one. Each Shipment not already stored becomes an order plus a clone of the
 * opposite order type. Handling instructions are attached to the primary order, while positions
 * and package units are written twice, once for each of the pair. Every database access happens
 * inside its own CSQL.LockDb scope, and an exception anywhere stops the import, leaving earlier
 * inserts in place.
 */
using Android.Graphics;
using Android.OS;
using Android.Util;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using FirebaseLib;
using Java.Util;
using SQLite;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using static Fennenix.Mobil.BaseLib.Logging;
using Bitmap = Android.Graphics.Bitmap;
using Log = Android.Util.Log;
using Path = System.IO.Path;

namespace CoreForms
{
    public partial class CAppDB
    {
        /// <summary>
        /// Takes the raw XML text and returns nothing. Results exist only as rows inserted through
        /// CSQL.pDBLocked, and failures appear only as log messages.
        /// </summary>
        internal static void ImportDEMO_DIRECTLOAD_OrdersXML(string xml)
        {
            Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Import xml"));

            // One try block wraps the whole import, so a failure in any shipment ends processing
            // of every later shipment and transport order. Rows inserted before the failure are
            // not rolled back, because each insert runs in its own lock scope.
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.LoadXml(xml);
                // Only TransportOrder elements directly under a TransportOrders-XML root are read.
                // A document with another root element imports nothing and raises no error.
                foreach (XmlNode xmlNode1 in xmlDocument.SelectNodes("/TransportOrders-XML/TransportOrder"))
                {
                    DatabaseLib.CTransportOrder cTransportOrder1 = (DatabaseLib.CTransportOrder)null;
                    // The reference is encrypted before the lookup, and an empty or missing
                    // reference leaves sRefCrypt empty. The query then matches only orders whose
                    // stored reference is also empty.
                    string str = xmlNode1.GetTextSafe("Reference");
                    GUILayer.ELCryptograph elCryptograph = new GUILayer.ELCryptograph();
                    string sRefCrypt = string.Empty;
                    if (!string.IsNullOrEmpty(str))
                        sRefCrypt = elCryptograph.EncryptString(str);
                    // CSQL.pDBLocked is used only inside a LockDb using block. Every query and
                    // insert below repeats this pattern, holding the lock for that one statement
                    // and no longer.
                    using (CSQL.LockDb())
                        cTransportOrder1 = Fennenix.Mobil.BaseLib.CSQL.pDBLocked.Table<DatabaseLib.CTransportOrder>().Where(o => o.psReference == sRefCrypt).FirstOrDefault();
                    if (cTransportOrder1 == null)
                    {
                        cTransportOrder1 = new DatabaseLib.CTransportOrder();
                        cTransportOrder1.peTransportOrderStatus = DatabaseLib.CTransportOrder.ETransportOrderStatus.New;
                        cTransportOrder1.psReference = str;
                        // A TransportOrder without an ObjectId attribute throws here. The outer
                        // catch handles it, and the rest of the import is abandoned.
                        cTransportOrder1.pi4ServerOId = xmlNode1.Attributes["ObjectId"].InnerText.ToInt(0);
                        cTransportOrder1.psImportTNAlias = xmlNode1.GetTextSafe("ImportTNAlias");
                        cTransportOrder1.psTransportEnd = xmlNode1.GetTextSafe("TransportEnd");
                        cTransportOrder1.psTransportStart = xmlNode1.GetTextSafe("TransportStart");
                        // The three location flags are true only for the exact text "1". Values
                        // such as "true", "Y" or a missing element all give false.
                        cTransportOrder1.pbIsOnLocationStart = xmlNode1.GetTextSafe("IsOnLocationStart") == "1";
                        cTransportOrder1.pbHasArrivedLocationEnd = xmlNode1.GetTextSafe("HasArrivedLocationEnd") == "1";
                        cTransportOrder1.pbHasLeftLocationStart = xmlNode1.GetTextSafe("HasLeftLocationStart") == "1";
                        cTransportOrder1.pi4ExternalOId = xmlNode1.GetTextSafe("ExternalOId").ToInt(0);
                        cTransportOrder1.peTransportOrderType = DatabaseLib.CTransportOrder.ETransportOrderType.None;
                        using (CSQL.LockDb())
                        {
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert new transport order"));
                            // The new transport order is inserted before its shipments are
                            // processed, because each order created below reads
                            // cTransportOrder1.pi4OId as its parent key.
                            Fennenix.Mobil.BaseLib.CSQL.pDBLocked.Insert(cTransportOrder1);
                        }
                    }
                    // flag1 marks a shipment as already present. It is set and cleared within the
                    // same iteration, so each shipment starts with it false.
                    bool flag1 = false;
                    foreach (XmlNode xmlNode2 in xmlNode1.SelectNodes("Shipment"))
                    {
                        int num1 = xmlNode2.Attributes["ObjectId"].InnerText.ToInt(0);
                        List<DatabaseLib.COrder> cOrderList = (List<DatabaseLib.COrder>)null;
                        using (CSQL.LockDb())
                            cOrderList = Fennenix.Mobil.BaseLib.CSQL.pDBLocked.Table<DatabaseLib.COrder>().Where(o => o.pi4OIdServer == num1).ToList();
                        if (cOrderList.Count > 0)
                            flag1 = true;
                        if (flag1)
                        {
                            flag1 = false;
                        }
                        else
                        {
                            int num2 = xmlNode2.GetTextSafe("ServerOId").ToInt(0);
                            List<DatabaseLib.COrder> list = (List<DatabaseLib.COrder>)null;
                            using (CSQL.LockDb())
                                list = Fennenix.Mobil.BaseLib.CSQL.pDBLocked.Table<DatabaseLib.COrder>().ToList<DatabaseLib.COrder>();
                            if (list != null && list.Count > 0 && list.Where<DatabaseLib.COrder>((Func<DatabaseLib.COrder, bool>)(o => o.pi4OIdTranspoDispoServer == num2)).ToList<DatabaseLib.COrder>().Count > 0)
                            {
                                flag1 = false;
                            }
                            else
                            {
                                DatabaseLib.COrder o1 = new DatabaseLib.COrder();
                                o1.pxtCreationDate = DateTime.Now;
                                List<DatabaseLib.CInstruction> cInstructionList = new List<DatabaseLib.CInstruction>();
                                o1.pi4OTransportOrderId = cTransportOrder1.pi4OId;
                                o1.peOrderBadgeState = DatabaseLib.COrder.EOrderBadgeState.New;
                                o1.pbIsDemoData = true;
                                o1.pi4SequenceOnTransportOrder = xmlNode2.GetTextSafe("SequenceOnTransportOrder").ToInt(0);
                                // The order type is the numeric ShipmentType/Code cast straight to
                                // EOrderType. A missing ShipmentType element makes
                                // SelectSingleNode return null, and the outer catch handles the
                                // resulting exception.
                                DatabaseLib.COrder.EOrderType eOrderType1 = (DatabaseLib.COrder.EOrderType)xmlNode2.SelectSingleNode("ShipmentType").GetTextSafe("Code").ToInt(0);
                                o1.peOrderType = eOrderType1;
                                // Example: with AutoAccept "N" and type Pickup, the state is
                                // Cancel. With AutoAccept "N" and type Shipment, or with any
                                // AutoAccept value other than "N" including none, the state is
                                // Accept.
                                if (xmlNode2.GetTextSafe("AutoAccept") != "N" || o1.peOrderType == DatabaseLib.COrder.EOrderType.Shipment)
                                    o1.peRecordState = DatabaseLib.COrder.ERecordState.Accept;
                                else
                                    o1.peRecordState = DatabaseLib.COrder.ERecordState.Cancel;
                                // The transport order's setting can turn a Cancel into Accept, but
                                // it never turns an Accept into Cancel.
                                if (cTransportOrder1.pSetting != null && cTransportOrder1.pSetting.pbPickupPVAutoAccept)
                                    o1.peRecordState = DatabaseLib.COrder.ERecordState.Accept;
                                string textSafe1 = xmlNode2.GetTextSafe("ShipmentNo");
                                o1.psReference = textSafe1;
                                o1.pi4OIdTranspoDispoServer = xmlNode2.GetTextSafe("ServerOId").ToInt(0);
                                o1.pi4OIdServer = xmlNode2.Attributes["ObjectId"].InnerText.ToInt(0);
                                o1.psPostageCode = xmlNode2.GetTextSafe("PostageCode");
                                o1.pr4ValueOfGoods = xmlNode2.GetTextSafe("GoodsValueAmount").ToFloat(0.0f);
                                o1.pr4InsuranceValue = xmlNode2.GetTextSafe("InsuranceValueAmount").ToFloat(0.0f);
                                o1.pr4COD = xmlNode2.GetTextSafe("CODValueAmount").ToFloat(0.0f);
                                o1.psFreetext = xmlNode2.GetTextSafe("Freetext");
                                o1.pbFirstView = true;
                                XmlNodeList xmlNodeList1 = (XmlNodeList)xmlNode2.SelectNodes("HandlingInstructions/HInstruction");
                                if (xmlNodeList1 != null)
                                {
                                    int num3 = 0;
                                    // Instructions are numbered 0, 1, 2 in document order. They
                                    // are collected in memory and inserted only after the order
                                    // has its id.
                                    foreach (XmlNode xmlNode3 in xmlNodeList1)
                                    {
                                        DatabaseLib.CInstruction cInstruction = new DatabaseLib.CInstruction();
                                        cInstruction.pi4Sequence = num3;
                                        cInstruction.psCode = xmlNode3.GetTextSafe("HICode");
                                        cInstruction.psText = xmlNode3.GetTextSafe("Text");
                                        string textSafe2 = xmlNode3.GetTextSafe("Date");
                                        if (string.IsNullOrEmpty(textSafe2))
                                        {
                                            cInstruction.pbDateAvailable = false;
                                        }
                                        else
                                        {
                                            cInstruction.pbDateAvailable = true;
                                            // The date text may arrive wrapped as {ts 'value'}.
                                            // Removing "{ts ", the quotes and "}" leaves the plain
                                            // value for DateTime.Parse, which uses the current
                                            // culture and throws on text it cannot read.
                                            string s = textSafe2.Replace("{ts ", "").Replace("'", "").Replace("}", "");
                                            cInstruction.pxsDate = DateTime.Parse(s);
                                        }
                                        ++num3;
                                        cInstructionList.Add(cInstruction);
                                    }
                                }
                                if (!string.IsNullOrEmpty(xmlNode2.GetTextSafe("DescText1")))
                                    o1.psDescription1 = xmlNode2.GetTextSafe("DescText1");
                                if (!string.IsNullOrEmpty(xmlNode2.GetTextSafe("DescText2")))
                                    o1.psDescription2 = xmlNode2.GetTextSafe("DescText2");
                                // The combined description always starts from DescText1 and then
                                // appends the other parts. Example: DescText1 "A", DescText2 "B"
                                // and LoadingPlace "C" give "A B Ladestelle:C".
                                o1.psDescription = xmlNode2.GetTextSafe("DescText1");
                                if (!string.IsNullOrEmpty(xmlNode2.GetTextSafe("DescText2")))
                                    o1.psDescription += " " + xmlNode2.GetTextSafe("DescText2");
                                if (!string.IsNullOrEmpty(xmlNode2.GetTextSafe("LoadingPlace")))
                                    o1.psDescription += " Ladestelle:" + xmlNode2.GetTextSafe("LoadingPlace");
                                if (!string.IsNullOrEmpty(xmlNode2.GetTextSafe("UnloadingPlace")))
                                    o1.psDescription += " Entladestelle:" + xmlNode2.GetTextSafe("UnloadingPlace");
                                o1.pr4GrossWeight = xmlNode2.GetTextSafe("GrossWeightValue").ToFloat(0.0f);
                                o1.pbHazardousMaterials = xmlNode2.GetTextSafe("HazardousMaterials") == "1";
                                XmlNode selectSingleNode2 = (XmlNode)xmlNode2.SelectSingleNode("PremiumOrders");
                                string str1 = "";
                                if (selectSingleNode2 != null)
                                {
                                    // Each premium order is written as id|text, or as just id when
                                    // there is no text, and the entries are joined with '#'.
                                    // Example: id 7 with text "Express" and id 9 without text give
                                    // "7|Express#9#".
                                    foreach (XmlNode xmlNode3 in selectSingleNode2.SelectNodes("POrder"))
                                    {
                                        string textSafe2 = xmlNode3.GetTextSafe("POrderId");
                                        string textSafe3 = xmlNode3.GetTextSafe("POrderText");
                                        if (textSafe3 != null && textSafe3 != "")
                                            str1 = str1 + textSafe2 + "|" + textSafe3 + "#";
                                        else
                                            str1 = str1 + textSafe2 + "#";
                                    }
                                    // This drops the trailing '#', so the example above becomes
                                    // "7|Express#9". Without POrder elements the string stays
                                    // empty and nothing is trimmed.
                                    if (str1 != "")
                                        str1 = str1.Substring(0, str1.Length - 1);
                                }
                                o1.psPremiumOrder = str1;
                                XmlNode xmlNode4 = (XmlNode)xmlNode2.SelectSingleNode("TimeSlot");
                                if (xmlNode4 != null)
                                {
                                    string textSafe2 = xmlNode4.GetTextSafe("From");
                                    string textSafe3 = xmlNode4.GetTextSafe("To");
                                    // The time slot is cleared only when both From and To are
                                    // empty. If just one is present, the label is still built,
                                    // with an empty side.
                                    if (textSafe2 == "" && textSafe3 == "")
                                        o1.psTimeSlot = "";
                                    else
                                        o1.psTimeSlot = GetRes("OrderDetail_OrderTimeSlot") + " " + GetRes("OrderDetail_OrderTimeSlotFrom") + " " + textSafe2 + " - " + GetRes("OrderDetail_OrderTimeSlotTo") + " " + textSafe3;
                                }
                                else
                                    o1.psTimeSlot = "";
                                if (DatabaseLib.CConfig.pCurrent.peAppMode == DatabaseLib.CConfig.EApplicationMode.PickupSheet)
                                {
                                    // In PickupSheet mode LoadingDate must be exactly MM/dd/yyyy.
                                    // A missing or differently formatted date makes ParseExact
                                    // throw, and the outer catch then stops the import.
                                    DateTime dateTime = DateTime.ParseExact(xmlNode2.GetTextSafe("LoadingDate"), "MM/dd/yyyy", (IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
                                    o1.pxtLoadDate = dateTime;
                                }
                                if (DatabaseLib.CConfig.pCurrent.peAppMode == DatabaseLib.CConfig.EApplicationMode.PickupSheet)
                                {
                                    int num3 = 0;
                                    // The units value is read from the transport order's own
                                    // positions, not the shipment's. Each parseable LoadingContent
                                    // overwrites the previous one, so the last wins: values 5, "x"
                                    // and 8 give 8, not a sum.
                                    foreach (XmlNode xmlNode3 in xmlNode1.SelectNodes("TransportOrderPositions/ConsolidatedPu"))
                                    {
                                        int result;
                                        if (int.TryParse(xmlNode3.GetTextSafe("LoadingContent"), out result))
                                            num3 = result;
                                    }
                                    o1.pi4Units = num3;
                                }
                                // The clone is taken after every field is set, so it copies them
                                // all. Only pbIsClone, the order type and pi4MasterOrderId are
                                // changed below.
                                DatabaseLib.COrder cOrder = DatabaseLib.COrder.Clone<DatabaseLib.COrder>(o1);
                                cOrder.pbIsClone = true;
                                // A Pickup clone becomes a Shipment, and every other type becomes
                                // a Pickup. A primary order of any third type therefore gets a
                                // Pickup partner.
                                cOrder.peOrderType = cOrder.peOrderType == DatabaseLib.COrder.EOrderType.Pickup ? DatabaseLib.COrder.EOrderType.Shipment : DatabaseLib.COrder.EOrderType.Pickup;
                                using (CSQL.LockDb())
                                {
                                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert new order"));
                                    Fennenix.Mobil.BaseLib.CSQL.pDBLocked.Insert(o1);
                                    // o1.pi4OId is read only after Insert(o1). The clone's master
                                    // link therefore uses the key that the insert produced for the
                                    // primary order.
                                    cOrder.pi4MasterOrderId = o1.pi4OId;
                                    Fennenix.Mobil.BaseLib.CSQL.pDBLocked.Insert(cOrder);
                                }
                                foreach (DatabaseLib.CInstruction cInstruction in cInstructionList)
                                    cInstruction.pi4OrderOId = o1.pi4OId;
                                using (CSQL.LockDb())
                                    Fennenix.Mobil.BaseLib.CSQL.pDBLocked.InsertAll((IEnumerable)cInstructionList, true);
                                // Addresses are chosen by the NameResourceValue of their
                                // AddressType, either Consignee or Shipper. If an address element
                                // is missing, the matching property is left unset.
                                XmlNode selectSingleNode3 = xmlNode2.SelectSingleNode("Address[AddressType/NameResourceValue='Consignee']");
                                XmlNode selectSingleNode4 = xmlNode2.SelectSingleNode("Address[AddressType/NameResourceValue='Shipper']");
                                // The addresses are assigned to o1 only after o1 and its clone
                                // were inserted, and only the primary order receives them here.
                                if (selectSingleNode3 != null)
                                    o1.pRecipientAddress = ImportAddress(selectSingleNode3);
                                if (selectSingleNode4 != null)
                                    o1.pSenderAddress = ImportAddress(selectSingleNode4);
                                // Each ConsolidatedPu inside the shipment becomes one position for
                                // the primary order and one mirrored position for the clone.
                                foreach (XmlNode xmlNode3 in xmlNode2.SelectNodes("ConsolidatedPu"))
                                {
                                    DatabaseLib.CPosition cPosition = new DatabaseLib.CPosition();
                                    cPosition.pi4OrderOId = o1.pi4OId;
                                    cPosition.psPackageCode = xmlNode3.GetTextSafe("PackageCode");
                                    cPosition.psContentDesc = xmlNode3.GetTextSafe("ContentDesc");
                                    cPosition.psTLPackageCode = xmlNode3.GetTextSafe("TLPackageCode");
                                    cPosition.pr8GrossWeight = (double)xmlNode3.GetTextSafe("GrossWeightValue").ToFloat(0.0f);
                                    cPosition.pi4NoPackagesOnPaletts = xmlNode3.GetTextSafe("NoPackagesOnPaletts").ToInt(0);
                                    cPosition.pi4KindOfPackageOnPaletts = xmlNode3.GetTextSafe("KindOfPackageOnPaletts").ToInt(0);
                                    cPosition.psSignAndNo = xmlNode3.GetTextSafe("SignAndNo");
                                    cPosition.pr8FreightWeight = (double)xmlNode3.GetTextSafe("PosWeight").ToFloat(0.0f);
                                    cPosition.pi4PosNo = xmlNode3.GetTextSafe("NumPu").ToInt(0);
                                    // A position without an ObjectId attribute throws here. The
                                    // outer catch handles it, and the rest of the import is
                                    // abandoned.
                                    cPosition.pi4Server4OId = xmlNode3.Attributes["ObjectId"].InnerText.ToInt(0);
                                    if (DatabaseLib.CConfig.pCurrent.peAppMode == DatabaseLib.CConfig.EApplicationMode.PickupSheet)
                                    {
                                        cPosition.psLoadUnit = xmlNode3.GetTextSafe("ContainerType");
                                        cPosition.pi4Amount = xmlNode3.GetTextSafe("NumContainer").ToInt(0);
                                        cPosition.pi4AmountUnits = xmlNode3.GetTextSafe("LoadingContent").ToInt(0);
                                        cPosition.psPartNr = xmlNode3.GetTextSafe("PartNr");
                                    }
                                    // The copy is taken before either position is inserted, and it
                                    // is then redirected to the clone order's id.
                                    DatabaseLib.CPosition cPosition1 = DatabaseLib.CPosition.Clone<DatabaseLib.CPosition>(cPosition);
                                    cPosition1.pi4OrderOId = cOrder.pi4OId;
                                    using (CSQL.LockDb())
                                    {
                                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert position"));
                                        // Both positions must be inserted before the package-unit
                                        // loop, because that loop reads their pi4OId values as
                                        // parent keys.
                                        Fennenix.Mobil.BaseLib.CSQL.pDBLocked.Insert(cPosition);
                                        Fennenix.Mobil.BaseLib.CSQL.pDBLocked.Insert(cPosition1);
                                    }
                                    List<DatabaseLib.CPackageUnit> cPackageUnitList1 = new List<DatabaseLib.CPackageUnit>();
                                    List<DatabaseLib.CPackageUnit> cPackageUnitList2 = new List<DatabaseLib.CPackageUnit>();
                                    // Each Pu is likewise doubled. The original points at the
                                    // primary position and the copy at the clone's position, and
                                    // both keep the same ObjectId and barcode.
                                    foreach (XmlNode xmlNode5 in xmlNode3.SelectNodes("Pu"))
                                    {
                                        DatabaseLib.CPackageUnit cPackageUnit = new DatabaseLib.CPackageUnit();
                                        cPackageUnit.pi4ObjectId = xmlNode5.Attributes["ObjectId"].InnerText.ToInt(0);
                                        cPackageUnit.pi4PositionOId = cPosition.pi4OId;
                                        cPackageUnit.pi4BarcodeType = xmlNode5.GetTextSafe("BarcodeType").ToInt(0);
                                        cPackageUnit.psBarcode = xmlNode5.GetTextSafe("Barcode");
                                        DatabaseLib.CPackageUnit cPackageUnit1 = DatabaseLib.CPackageUnit.Clone<DatabaseLib.CPackageUnit>(cPackageUnit);
                                        cPackageUnit1.pi4PositionOId = cPosition1.pi4OId;
                                        cPackageUnitList2.Add(cPackageUnit1);
                                        cPackageUnitList1.Add(cPackageUnit);
                                    }
                                    using (CSQL.LockDb())
                                    {
                                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert package unit"));
                                        // Both lists are inserted under one lock, each in its own
                                        // transaction. A position without Pu elements inserts two
                                        // empty lists.
                                        Fennenix.Mobil.BaseLib.CSQL.pDBLocked.InsertAll((IEnumerable)cPackageUnitList1, true);
                                        Fennenix.Mobil.BaseLib.CSQL.pDBLocked.InsertAll((IEnumerable)cPackageUnitList2, true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, not the exception message. The method returns
                // normally, so a caller cannot tell from it whether the import finished.
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Exception insert order xml: " + ex.StackTrace));
            }
        }
    }
}
