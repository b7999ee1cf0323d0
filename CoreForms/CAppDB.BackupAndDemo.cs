/*
 * Turns a driver's status into an offline to-do record for the upload queue, copies the database
 * file to external storage and passes the copy to PIDevice, starts the push worker threads when
 * their tables report entries, and imports demo tour orders. CreateMessage builds a
 * Messages/Message/Shipment XML document in memory and inserts a CToDo carrying it. The demo
 * import runs in a fixed order: ImportTourOrdersDemo stores the service's demo XML on the driver's
 * OU, TestDemo supplies an embedded fallback, and ImportDemoOrdersXML picks the unit load or tour
 * stop import. All database access happens inside a CSQL.LockDb() scope, and CSQL.pDBLocked is
 * used only there.
 */
using System;
using System.Linq;
using System.Xml;
using Android.OS;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;

namespace CoreForms
{
    /// <summary>
    /// The application database. Implements all the functions that are needed by the application
    /// e.g. Import/Export, Database backup...
    /// </summary>
    public partial class CAppDB
    {
        #region Create Status Message

        /// <summary>
        /// Creating the off-line status message 
        /// </summary>
        /// <param name="Status">Status information</param>
        /// <param name="type">MD type</param>
        /// <param name="isCustomerMessage">Is status code customer message</param>
        internal static void CreateMessage(CStatus Status, CAppDB.EMasterDataType type, bool isCustomerMessage)
        {
            // #77371 DemoData
            if (Status.pOrder != null && Status.pOrder.pbIsDemoData == false)
            {
                // Reached only for a non-demo order; when pOrder is null nothing is logged and no
                // record is created.
                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Create status message"));

                // nur bei Einzelsendung
                if (Status.pAddress == null || Status.pAddress.pOrder == null)
                {
                    // A message is built only when the status has an address that is linked to an
                    // order; otherwise the method returns without inserting anything.
                    return;
                }

                // CToDo anlegen, in XML umwandeln, in UploadInfo schreiben
                XmlDocument xDoc = new XmlDocument();
                xDoc.LoadXml("<Messages></Messages>");
                XmlNode xNodeTransportOrders = xDoc.SelectSingleNode("Messages");

                // Other master data types produce a Message element without the MDType attribute.
                XmlNode xNodeMessage = xDoc.CreateElement("Message");
                if (type == CAppDB.EMasterDataType.StatusCodeOrder || type == CAppDB.EMasterDataType.StatusCodeCustomerMessage)
                {
                    XmlAttribute typeAttribute = xDoc.CreateAttribute("MDType");
                    typeAttribute.Value = type.ToString();
                    xNodeMessage.Attributes.Append(typeAttribute);
                }

                // Both dates use the current time formatted by FormatAsTNDate; MsgType is always
                // "0" and TNSender is empty.
                xNodeMessage.AddValue("FinishOrderDate", FormatAsTNDate(DateTime.Now));
                xNodeMessage.AddValue("MsgType", "0");
                xNodeMessage.AddValue("TNSender", "");
                xNodeMessage.AddValue("CreationDate", FormatAsTNDate(DateTime.Now));

                // The XML gets coordinates only when piSaveGeoCoords is 1, but the to-do record
                // below copies them in every case.
                if (CConfig.pCurrent.piSaveGeoCoords == 1)
                {
                    xNodeMessage.AddValue("Latitude", Status.psCoordinateLatitude.ToString());
                    xNodeMessage.AddValue("Longitude", Status.psCoordinateLongitude.ToString());
                }

                // If the status code lookup, the XML build or the insert throws, the error is
                // logged, no to-do is inserted and the exception does not reach the caller.
                try
                {
                    string statusCodeText = "";

                    // The isCustomerMessage flag alone picks the lookup table; the type parameter
                    // only controls the MDType attribute.
                    if (isCustomerMessage == true)
                    {
                        statusCodeText = CStatusCode.pDicCustomerStatusCodes[Status.ps4StatusCode]
                            .psDescription;
                    }
                    else
                    {
                        statusCodeText = CStatusCode.pdicShipmentAllStatusCodes[Status.ps4StatusCode]
                            .psDescription;
                    }

                    // falls etwas ausgefüllt wurde z.B. Dialog ohne Status, wird der Kommentar gezeigt
                    if (!string.IsNullOrEmpty(Status.psComment))
                    {
                        // For example, the description "Delivered" with the comment "Left at door"
                        // becomes "Delivered\nLeft at door".
                        statusCodeText = statusCodeText + "\n" + Status.psComment;
                    }

                    xNodeMessage.AddValue("MsgText", statusCodeText);

                    XmlNode xNodeShipment = xDoc.CreateElement("Shipment");
                    xNodeMessage.AppendChild(xNodeShipment);
                    // The Shipment node carries the status's pi4OIdTranspoDispoServer as the
                    // sender object id.
                    xNodeShipment.AddValue("OIdSender", Status.pi4OIdTranspoDispoServer.ToString());

                    xNodeTransportOrders.AppendChild(xNodeMessage);

                    // The to-do is created with type 791, message type ScanMessage and status New;
                    // the status fields are copied unchanged, and pi4OIdLANTEBEX is stored as
                    // text.
                    CToDo todo = new CToDo
                    {
                        pi4Type = 791,
                        
                        // Shipment OIDs are stored in additional XML
                        psAdditionalInfo = xNodeTransportOrders.OuterXml,

                        psStatusCode = Status.ps4StatusCode,
                        
                        // Editable text used in customer messages
                        psExtraValue = Status.psMsgTextExtra,
                        
                        psCoordinateLatitude = Status.psCoordinateLatitude,
                        
                        psCoordinateLongitude = Status.psCoordinateLongitude,
                        
                        piProviderType = Status.piProviderType,
                        
                        pfAccuracy = Status.pfAccuracy,
                        
                        psLANTEBEXIds = Status.pi4OIdLANTEBEX.ToString(),
                        
                        eMessageType = CToDo.EMessageType.ScanMessage,

                        pi4Status = CToDo.EToDoStatus.New
                    };


                    using (CSQL.LockDb())
                    {
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "DB Insert new todo"));
                        CSQL.pDBLocked.Insert(todo);
                    }
                }
                catch (Exception ex)
                {
                    // Only the stack trace is logged after this line, not the exception message.
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Status message cannot created."));
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, ex.StackTrace));
                }
            }
        }
        #endregion


        #region Backup and Service Functions
        /// <summary>
        /// Database backup, copying the complete database file to the sdcard
        /// </summary>
        public static void BackupDB()
        {
            try
            {
                // When external storage is not writable, the method does nothing and logs nothing.
                Java.IO.File sd = Android.OS.Environment.ExternalStorageDirectory;
                Java.IO.File data = Android.OS.Environment.DataDirectory;
                

                if (sd.CanWrite())
                {
                    // The source file is mobiletrack.db in the files folder of the package of the
                    // last created form. The copy always gets the same name in the storage root,
                    // so every run writes to the same file.
                    string currentPath = "//data//data//" + ELActivity.pLastCreatedForm.PackageName + "//files//mobiletrack.db";
                    string backupPath = "mobiletrack.db_backup";
                    System.IO.Stream inStream = System.IO.File.OpenRead(currentPath);
                    using (System.IO.Stream outStream = System.IO.File.OpenWrite(sd.AbsolutePath + "//" + backupPath))
                    {
                        CopyStream(inStream, outStream);
                    }

                    bool res = false;

                    string lResult = PIDevice.SendBackupToLANTEBEX(sd.AbsolutePath + "//" + backupPath,"");

                    // Only the Ok return code counts as success; any other result is logged as a
                    // warning.
                    if (PIDevice.GetReturnCode(lResult) == PIDevice.EResultCodes.Ok)
                    {
                        res = true;
                    }
                    if (res == true)
                    {
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Database backup succesfull "));
                    }
                    else
                    {
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.WARNING, "Database backup not sucessfull"));
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, for example a missing database file, is logged with the same
                // warning text as a failed send and is not rethrown.
                Logging.AddMessage(new LogMessage(Logging.LogLevel.WARNING, "Database backup not sucessfull"));
            }
        }


        /// <summary>
        /// Fill the CMessages from the Service
        /// </summary>
        public static void FillMessagesFromService()
        {
            if (Application.pPushMessageWorkerThread != null)
            {
                int messageCount = 0;
                using (CSQL.LockDb())
                {
                    // The count is taken under the lock, but the decision to start the thread is
                    // made after the lock is released.
                    messageCount = CSQL.pDBLocked.GetTableInfo("CMessage").ToList().Count();
                }

                // The worker starts only when the CMessage table reports entries and the thread is
                // not already running, so repeated calls don't start it twice.
                if (messageCount > 0 && !Application.pPushMessageWorkerThread.pbRunning)
                {
                    Application.pPushMessageWorkerThread.StartThread();
                    XLog.DebugLog(XLog.EDebugLogLevel.Debug, "PushMessage worker thread start");
                }
            }
        }
        /// <summary>
        /// fill the mstr info via the service or from the database
        /// </summary>
        public static void FillMasterDataFromService()
        {
            if (Application.pPushMasterDataWorkerThread != null)
            {
                int countReamrks = 0;
                using (CSQL.LockDb())
                {
                    countReamrks = CSQL.pDBLocked.GetTableInfo("CStatusCode").ToList().Count();
                }

                // Unlike the message worker, this start is guarded by pbIsDatabaseActualInserting,
                // not by the thread's own running flag.
                if (countReamrks > 0 && !Application.pbIsDatabaseActualInserting)
                {
                    Application.pPushMasterDataWorkerThread.StartThread();
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "push master worker thread start"));
                }
            }
        }

        #endregion


        #region MyDemo
        /// <summary>
        /// Stores the service's demo XML on the driver's OU. A null or empty result leaves the
        /// stored XML unchanged, and a driver without an OU discards the result.
        /// </summary>
        public static void ImportTourOrdersDemo(CDriver driver)
        {
            string result = "";

            result = PIDevice.GetDemoDataFromLANTEBEX();

            if (!string.IsNullOrEmpty(result))
            {
                // 2019-05-20: Alle Aufträge vorhanden, neu einspielen
                using (CSQL.LockDb())
                {
                    if (driver.pOU != null)
                    {
                        var ou = driver.pOU;
                        ou.psDemoDataXml = result;
                        CSQL.pDBLocked.Update(ou);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the embedded tour stop XML resource and returns its raw text. It is parsed only to
        /// check that it is well formed, and a parse error reaches the caller.
        /// </summary>
        private static string TestDemo()
        {
            using (System.IO.Stream inputStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("CoreForms.Resources.TourStopx.xml"))
            {
                using (var reader = new System.IO.StreamReader(inputStream))
                {
                    var text = reader.ReadToEnd();

                    try
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(text);

                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    return text;
                }
            }
        }

        /// <summary>
        /// Imports the demo tours: fetches the demo XML of the driver's OU from the service
        /// (ImportTourOrdersDemo) and imports it; without a stored demo XML the built-in tour is used.
        /// </summary>
        public static bool ImportDemoOrdersXMLTour()
        {
            CDriver driver = CDriver.GetCurrentDriver();
            if (driver != null)
                ImportTourOrdersDemo(driver);
            // Using the stored XML here means a failed or empty fetch still imports the demo XML
            // saved earlier on the OU.
            string xml = (driver != null && driver.pOU != null) ? driver.pOU.psDemoDataXml : null;
            if (string.IsNullOrEmpty(xml))
                xml = TestDemo();
            return ImportDemoOrdersXML(xml);
        }

        /// <summary>
        /// Unit load tours come in the same tour stop XML as other tours: they are imported the
        /// same way and then marked as unit load.
        /// </summary>
        internal static bool ImportOrdersXMLUnitLoad(string resultXML)
        {
            // The whole document is first imported as a tour; if that fails, no order is marked
            // and false is returned.
            if (!ImportOrdersXMLTour(resultXML))
                return false;
            XmlDocument xmlOrders = new XmlDocument();
            xmlOrders.LoadXml(resultXML);
            // The XML is parsed again, and only orders whose type value is exactly "Unit Load" are
            // matched by ObjectId against stored orders' pi4ServerOId.
            foreach (XmlNode xmlOrder in xmlOrders.SelectNodes("/TransportOrdersTourStop-XML/TransportOrder"))
            {
                if (xmlOrder.SelectSingleNode("TransportOrderType").GetTextSafe("NameResourceValue") != "Unit Load")
                    continue;
                int i4ServerOId = xmlOrder.Attributes["ObjectId"].InnerText.ToInt(0);
                using (CSQL.LockDb())
                {
                    // ToList runs the query before any update, so every stored order with that
                    // server id is marked, duplicates included. The lock is taken once per XML
                    // order.
                    foreach (CTransportOrder tOrder in CSQL.pDBLocked.Table<CTransportOrder>().Where(t => t.pi4ServerOId == i4ServerOId).ToList())
                    {
                        tOrder.peTransportOrderType = CTransportOrder.ETransportOrderType.UnitLoad;
                        CSQL.pDBLocked.Update(tOrder);
                    }
                }
            }
            return true;
        }

        private static bool ImportDemoOrdersXML(string resultXML)
        {
            XmlDocument xmlOrders = new XmlDocument();
            xmlOrders.LoadXml(resultXML);
            foreach (XmlNode xmlOrder in xmlOrders.SelectNodes("/TransportOrdersTourStop-XML/TransportOrder"))
            {
                // The first order with one of these two type values decides the path for the whole
                // document. For example, if the first order has another type and the second is
                // "TourStop Load", everything goes through ImportOrdersXMLTour without unit load
                // marking.
                switch (xmlOrder.SelectSingleNode("TransportOrderType").GetTextSafe("NameResourceValue"))
                {
                    case "Unit Load":
                        return ImportOrdersXMLUnitLoad(resultXML);

                    case "TourStop Load":
                        return ImportOrdersXMLTour(resultXML);
                }
            }
            // False is returned when the document has no TransportOrder or none has a recognized
            // type.
            return false; 
        }

        #endregion

    }
}
