using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;

namespace CoreForms
{
    /// <summary>
    /// PushOrderWorkerProcess fetches the driver's tours from the server once per start, imports
    /// them and confirms the imported shipments to the server.
    /// </summary>
    public class PushOrderWorkerProcess : CBackgroundPushOrderWorkerThread
    {
        public event Action<object, NewDataEventArgs> pOnDataImported;
        public event Action<object, NewDataEventArgs> pOnNoDataImported;

        protected override bool SingleWorkLoop()
        {
            bool bImported = false;
            if (CDriver.GetCurrentDriver() != null)
            {
                importResult = ImportOrders(PIDevice.GetTourOrdersFromService(true), out bImported);
                // The server marks the shipments it gets back as delivered to the device.
                if (importResult != null && importResult.Count > 0)
                    PIDevice.UpdateTodoStatus(importResult);
            }
            if (bImported)
                pOnDataImported?.Invoke(this, new NewDataEventArgs(NewDataEventArgs.EDataType.Orders));
            else
                pOnNoDataImported?.Invoke(this, new NewDataEventArgs(NewDataEventArgs.EDataType.Orders));
            InfoUpdateAction?.Invoke(bImported);
            return bImported;
        }

        /// <summary>
        /// Imports an order document of the server into the tables through CAppDB's import code,
        /// chosen by the root element. Returns the shipment ids to confirm ("id|1" for a shipment
        /// imported now, "id|3" for one that was already stored, plain ids for the other formats)
        /// or null when nothing could be read; bImported tells whether new data was stored.
        /// </summary>
        public static List<string> ImportOrders(string xml, out bool bImported)
        {
            bImported = false;
            if (string.IsNullOrEmpty(xml) || PIDevice.GetReturnCode(xml) != PIDevice.EResultCodes.Ok)
                return null;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.LoadXml(xml);
            }
            catch (XmlException)
            {
                return null;
            }
            List<string> ids = null;
            Application.pbIsDatabaseActualInserting = true;
            try
            {
                switch (doc.DocumentElement.Name)
                {
                    case "TransportOrdersTourStop-XML":
                        ids = new List<string>();
                        foreach (XmlNode shipment in doc.SelectNodes("/TransportOrdersTourStop-XML/TransportOrder/Shipment"))
                        {
                            int i4ObjectId = shipment.Attributes["ObjectId"].InnerText.ToInt(0);
                            bool bKnown;
                            using (CSQL.LockDb())
                                bKnown = CSQL.pDBLocked.Table<COrder>().Where(o => o.pi4OIdServer == i4ObjectId).Count() > 0;
                            ids.Add(i4ObjectId + (bKnown ? "|3" : "|1"));
                        }
                        // Only a document with a shipment not stored yet is imported, so fetching
                        // the same tour again creates no second transport order.
                        if (ids.Any(i => i.EndsWith("|1")))
                            bImported = CAppDB.ImportOrdersXMLTour(xml, false);
                        break;
                    case "TransportOrders-XML":
                        int i4Orders = CountRows<COrder>();
                        ids = CAppDB.ImportOrdersNewXML(xml);
                        bImported = CountRows<COrder>() > i4Orders;
                        break;
                    case "TransportOrders":
                        ids = CAppDB.ImportOrdersXML(xml);
                        bImported = ids != null && ids.Count > 0;
                        break;
                }
            }
            finally
            {
                Application.pbIsDatabaseActualInserting = false;
            }
            return ids;
        }

        static int CountRows<T>() where T : new()
        {
            using (CSQL.LockDb())
                return CSQL.pDBLocked.Table<T>().Count();
        }
    }
}
