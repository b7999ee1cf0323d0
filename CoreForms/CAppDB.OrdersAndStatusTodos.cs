using System;
using System.Linq;
using GeoLocationService;
using DatabaseLib;
using System.Collections.Generic;
using BaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using System.Xml;
using Android.Content;
using ELGeoLocationLib;
using Android.Locations;

/// <summary>
/// App db.
/// Static Class gives access to Database
/// </summary>
namespace CoreForms
{
    public partial class CAppDB
    {
        /// <summary>
        /// Starts the push-update worker only when four things hold: the worker object exists, the
        /// COrder table reports at least one column, configuration is initialized, and
        /// pbIsDatabaseActualInserting is false. Otherwise the call returns without any effect.
        /// </summary>
        internal static void UpdateOrdersFromService()
        {
            // A missing worker thread makes this call do nothing.
            if (Application.pPushUpdateOrderWorkerThread != null)
            {
                int i4NumberOfColumns = 0;
                // The lock is held only while the column info is read. It is released before the
                // configuration flags are checked and the thread is started.
                using (CSQL.LockDb())
                {
                    i4NumberOfColumns = CSQL.pDBLocked.GetTableInfo(nameof(COrder)).ToList().Count();
                }

                // An empty column list for COrder leaves the worker unstarted, whatever the
                // configuration flags say.
                if (i4NumberOfColumns > 0)
                {
                    if (Application.pbIsConfigInitialized && !Application.pbIsDatabaseActualInserting)
                    {
                        Application.pPushUpdateOrderWorkerThread.StartThread();

                        XLog.DebugLog(XLog.EDebugLogLevel.Debug, "PushUpdateOrder worker thread start");
                    }
                }
            }
        }

        /// <summary>
        /// Fetches new orders from the service: starts the push order worker, like
        /// UpdateOrdersFromService starts the update worker.
        /// </summary>
        internal static void FillOrdersFromService()
        {
            if (Application.pPushOrderWorkerThread != null)
            {
                int i4NumberOfColumns = 0;
                using (CSQL.LockDb())
                {
                    i4NumberOfColumns = CSQL.pDBLocked.GetTableInfo(nameof(CTransportOrder)).ToList().Count();
                }

                // The same three conditions as in UpdateOrdersFromService, here checked in one
                // test against the CTransportOrder table.
                if (i4NumberOfColumns > 0 && Application.pbIsConfigInitialized && !Application.pbIsDatabaseActualInserting)
                {
                    Application.pPushOrderWorkerThread.StartThread();
                    XLog.DebugLog(XLog.EDebugLogLevel.Debug, "PushOrder worker thread start");
                }
            }
        }

        internal static void CreateMessage(IEnumerable<COrder> Orders, int i4MessageType, string sMessageText)
        {
            Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Create message for order"));

            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml("<Messages></Messages>");
            XmlNode node_messages = xmlDocument.SelectSingleNode("Messages");

            foreach (var o in Orders)
            {
                // Called on each order before any of its fields are read for the message.
                o.Refresh();

                var node_message = xmlDocument.CreateElement("Message");

                // MsgType carries the caller's value as a decimal string. Sender and recipient are
                // written as empty elements.
                node_message.AddValue("MsgType", i4MessageType.ToString());
                node_message.AddValue("TNSender", "");
                node_message.AddValue("TNRecipient", "");
                // Both dates take DateTime.Now through separate calls, so they differ by at most
                // the time between the two calls.
                node_message.AddValue("FinishOrderDate", FormatAsTNDate(DateTime.Now));
                node_message.AddValue("CreationDate", FormatAsTNDate(DateTime.Now));

                // The coordinate elements are written only when piSaveGeoCoords equals exactly 1.
                // Any other value leaves both of them out.
                if (CConfig.pCurrent.piSaveGeoCoords == 1)
                {
                    node_message.AddValue("Latitude", o.psCoordinateLatitude.ToString());
                    node_message.AddValue("Longitude", o.psCoordinateLongitude.ToString());
                }

                node_message.AddValue("MsgText", sMessageText);

                XmlNode nodeShipment = xmlDocument.CreateElement("Shipment");
                node_message.AppendChild(nodeShipment);

                // The Shipment child identifies the order by its dispatch server id, not by its
                // local id.
                nodeShipment.AddValue("OIdSender", o.pi4OIdTranspoDispoServer.ToString());

                node_messages.AppendChild(node_message);
            }

            // The document is serialized with indentation through an XmlTextWriter. The CMessage
            // overload below stores OuterXml without indentation instead.
            var sw = new System.IO.StringWriter();
            var xw = new System.Xml.XmlTextWriter(sw);
            xw.Formatting = System.Xml.Formatting.Indented;
            xmlDocument.WriteTo(xw);

            var toDo = new CToDo
            {
                pi4Type = 791,
                psAdditionalInfo = sw.ToString(),
                eMessageType = CToDo.EMessageType.OrderMessage,
                pi4Status = CToDo.EToDoStatus.New,
            };

            using (var permanent = CSQL.LockDb())
            {
                CSQL.pDBLocked.Insert(toDo);
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert new todo"));
            }
        }

        /// <summary>
        /// Sets the device state info.
        /// </summary>
        /// <param name="iInterval">I interval.</param>
        internal static void SetDeviceStateInfo(int iInterval)
        {
            // The settings object is changed in memory and then written back under the lock,
            // before the worker is touched.
            CMTGeneralSettings generalSettings = CDriver.GetCurrentDriver().pGeneralSettings;
            generalSettings.pi4DeviceStateInfoInterval = iInterval;
            using (CSQL.LockDb())
            {
                CSQL.pDBLocked.Update(generalSettings);
            }

            // An interval in seconds above zero starts the reporting worker or just changes the
            // sleep of a running one, e.g. 30 gives 30000 ms. Zero or less stops it. The value is
            // saved to the driver's general settings first in both cases.
            if (iInterval > 0)
            {
                if (!Application.pDeviceStateInfoWorkerThread.isRunning())
                {
                    // The interval in seconds is stored on the worker as milliseconds before
                    // StartThread is called.
                    Application.pDeviceStateInfoWorkerThread.pi4Sleep = iInterval * 1000;
                    Application.pDeviceStateInfoWorkerThread.StartThread();
                }
                else
                {
                    // A running worker is not restarted. Only its pi4Sleep value changes.
                    Application.pDeviceStateInfoWorkerThread.pi4Sleep = iInterval * 1000;
                }
            }
            else
            {
                // A stop is requested only when the worker is running, so repeated calls with zero
                // do nothing more.
                if (Application.pDeviceStateInfoWorkerThread.isRunning())
                {
                    Application.pDeviceStateInfoWorkerThread.EndThread();
                }
            }
        }

        /// <summary>
        /// Nothing happens when no transport order has this server id.
        /// </summary>
        internal static void StartTour(int iOid)
        {
            CTransportOrder transportOrder = null;
            using (var permanent = CSQL.LockDb())
            {
                // When several transport orders share this server id, only the first one returned
                // is used.
                transportOrder = CSQL.pDBLocked.Table<CTransportOrder>().Where(o => o.pi4ServerOId == iOid).FirstOrDefault();
            }

            if(transportOrder != null)
            {
                // The status goes out through StatusSendManager as a customer status with
                // pbCreateStatus set. An empty string is passed as the third argument.
                NonGUI.StatusSendManager sendStatusManager = new NonGUI.StatusSendManager();
                ButtonEventWithParameter buttonEventWithParameter = new ButtonEventWithParameter();
                buttonEventWithParameter.peStatusType = CStatusCode.EStatusType.CustomerStatus;
                // Starting a tour sends the driver status "11T" for the transport order before the
                // tour timer starts.
                buttonEventWithParameter.psStatusCode = "11T";

                buttonEventWithParameter.pbCreateStatus = true;

                sendStatusManager.SendStatus(buttonEventWithParameter,
                                             transportOrder,
                                             "");

                // The tour timer starts only after SendStatus has returned.
                LocationUpdatesService.StartTourTimer(true);

                List<COrder> orders = new List<COrder>();

                // Only non-clone shipments are collected. A tour cancelled by dispatch keeps its
                // status; any other status is set to accepted.
                if (transportOrder != null)
                {
                    using (var permanent = CSQL.LockDb())
                    {
                        // The shipment list is read inside the same lock as the status update that
                        // follows.
                        orders = transportOrder.pxlShipments.Where(s => !s.pbIsClone).ToList();

                        if (transportOrder.peTransportOrderStatus != CTransportOrder.ETransportOrderStatus.Cancel)
                        {
                            transportOrder.peTransportOrderStatus = CTransportOrder.ETransportOrderStatus.Accept;
                            // The transport order is written back only when its status was changed
                            // to Accept.
                            CSQL.pDBLocked.Update(transportOrder);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Create message format needed by TourNet server for send a message
        /// </summary>
        /// <param name="message">CMessage</param>
        internal static void CreateMessage(CMessage message)
        {
            Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Create message"));

            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml("<Messages></Messages>");
            XmlNode node_messages = xmlDocument.SelectSingleNode("Messages");

            var node_message = xmlDocument.CreateElement("Message");

            // MsgType is always 0 here. Unlike the order overload, no TNRecipient element is
            // written.
            node_message.AddValue("MsgType", 0.ToString());
            node_message.AddValue("TNSender", "");

            node_message.AddValue("FinishOrderDate", FormatAsTNDate(DateTime.Now));
            // FinishOrderDate is the time of the call, while CreationDate is the message's own
            // creation date.
            node_message.AddValue("CreationDate", FormatAsTNDate(message.pxtCreationDate));

            if (CConfig.pCurrent.piSaveGeoCoords == 1)
            {
                node_message.AddValue("Latitude", message.psCoordinateLatitude.ToString());
                node_message.AddValue("Longitude", message.psCoordinateLongitude.ToString());
            }

            node_message.AddValue("MsgText", message.psMsgText);

            // A shipment node is only added when the message belongs to an order; an order id of 0
            // means a message without an order.
            if (message.pi4OrderOId != 0)
            {
                XmlNode nodeShipment = xmlDocument.CreateElement("Shipment");
                node_message.AppendChild(nodeShipment);

                // This reads the message's pOrder navigation. A nonzero pi4OrderOId therefore
                // needs that order to be reachable.
                nodeShipment.AddValue("OIdSender", message.pOrder.pi4OIdTranspoDispoServer.ToString());
            }

            node_messages.AppendChild(node_message);

            // psLANTEBEXIds holds the local order id as text, which is "0" for a message without
            // an order.
            var toDo = new CToDo
            {
                pi4Type = 791,
                psAdditionalInfo = node_messages.OuterXml,
                psLANTEBEXIds = message.pi4OrderOId.ToString(),
                eMessageType = CToDo.EMessageType.OrderMessage,
                pi4Status = CToDo.EToDoStatus.New,
            };

            using (var permanent = CSQL.LockDb())
            {
                CSQL.pDBLocked.Insert(toDo);
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert new todo"));

                CReference reference = new CReference();
                reference.pi4ToDoId = toDo.pi4OId;
                reference.pi4MessageOId = message.pi4OId;

                CSQL.pDBLocked.Insert(reference);
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert new reference"));
            }
        }

        public static void CreateStatusTodo(int i4TourStopOId, string sCode, CStatusCode.EStatusType type, List<COrder> orderList, string sExtraValue = "", string sExtraValue2 = "", 
                                            bool isTransportOrderStatus = false, string reason = "", Dictionary<PISignature.ESignatureType, ELSignature> xlSignature = null, bool isHiddenStatus = false, bool isShipStatus = false,
                                            CTransportOrder xTransportOrder = null)
        {
            List<CStatus> statusList = new List<CStatus>();
            // The lookup can return null. The code handles that further down by sending sCode
            // unchanged.
            var status = CStatusCode.GetStatusForCode(sCode, type);
            // A transport order status names its transport order, also when it has no orders.
            CTransportOrder transportOrder = xTransportOrder;

            if (orderList != null && orderList.Count > 0)
            {
                // When orders are given, the first order's transport order replaces
                // xTransportOrder.
                transportOrder = orderList.FirstOrDefault().pTransportOrder;
            }

            Location currentLocation = CELGeoTrackingWorkerProcess.pCurrentLocation;

            //Create status for all orders in tour.
            //Status is in database local and not in todo!
            if (orderList != null)
            {
                foreach (var order in orderList)
                {
                    // The address id is 0 when the order has no visited address.
                    CStatus statusPickUp = new CStatus
                    {
                        pbIsHiddenStatus = isHiddenStatus,
                        pbIsShipStatus = isShipStatus,
                        pi4OrderOId = order.pi4OId,
                        pi4AddressOId = order.GetVisitedAddress() == null ? 0 : order.GetVisitedAddress().pi4OId,
                        pi4OIdTranspoDispoServer = order.pi4OIdTranspoDispoServer,
                        pi4OIdLANTEBEX = order.pi4OIdServer,
                        ps4StatusCode = sCode,
                        psComment = "",
                        pxtCreatedOn = DateTime.Now,
                    };

                    if (currentLocation != null)
                    {
                        statusPickUp.psCoordinateLatitude = currentLocation.Latitude;
                        statusPickUp.psCoordinateLongitude = currentLocation.Longitude;
                        statusPickUp.piProviderType = 0;
                        statusPickUp.pfAccuracy = currentLocation.Accuracy;

                        // One CGPSToDo is written per order. Three orders with a fix give three
                        // GPS rows with identical coordinates.
                        var geoToDo = new CGPSToDo
                        {
                            dtCreationDate = DateTime.Now,
                            pi4GeoType = 1,
                            pi4type = 0,
                            pi4GeoAccuracy = (int)currentLocation.Accuracy,
                            pi4Status = 8,
                            pdLatitude = currentLocation.Latitude,
                            pdLongitude = currentLocation.Longitude
                        };

                        using (var permanent = CSQL.LockDb())
                        {
                            CSQL.pDBLocked.Insert(geoToDo);
                        }
                    }

                    // The status is inserted and its order saved in the same lock scope, one order
                    // at a time.
                    using (var permanent = CSQL.LockDb())
                    {
                        statusList.Add(statusPickUp);
                        CSQL.pDBLocked.Insert(statusPickUp);
                        CSQL.pDBLocked.Update(order);
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB insert new accept pickup status"));
                    }
                }
            }

            // firstStatus is null whenever orderList is null or empty, so this branch needs at
            // least one order.
            CStatus firstStatus = statusList.FirstOrDefault();
            if (firstStatus != null)
            {
                CSLTransStatus slTransStatus = new CSLTransStatus();

                if (type == CStatusCode.EStatusType.OrderStatus)
                {
                    slTransStatus.peStatusType = CStatus.EInternStatusType.Shipmentstatus;
                    slTransStatus.pbCustomerMessageStatus = false;
                    

                    // Order statuses mark each order as having a shipment status and collect the
                    // server ids of positions whose number was changed, as a comma-separated list
                    // that keeps a trailing comma, e.g. "17,23,".
                    foreach (COrder order in orderList)
                    {
                        order.hasShipmentStatus = true;

                        foreach (var lPositon in order.pxlPositions)
                        {
                            // A position counts only if it is flagged as changed and its number
                            // really differs. A flag with an equal number is skipped.
                            if (lPositon.isPosNumChanged && lPositon.pi4PosNo != lPositon.pi4ChangedPosNo)
                            {
                                slTransStatus.psChangedPositionOIds += lPositon.pi4Server4OId.ToString() + ",";
                            }
                        }

                        // Each order is saved again so that hasShipmentStatus is stored.
                        using (var permanent = CSQL.LockDb())
                        {
                            CSQL.pDBLocked.Update(order);
                        }
                    }

                    string sLantebexIds = "";

                    // Builds the server id list without a leading or trailing comma, e.g.
                    // "101,102,103" for three orders.
                    foreach (var orderStatus in statusList)
                    {
                        if (string.IsNullOrEmpty(sLantebexIds))
                        {
                            // The id comes from the status's pOrder navigation, not from the
                            // orderList entry.
                            sLantebexIds = orderStatus.pOrder.pi4OIdServer.ToString();
                        }
                        else
                        {
                            sLantebexIds += "," + orderStatus.pOrder.pi4OIdServer.ToString();
                        }
                    }

                    slTransStatus.psLANTEBEXIds = sLantebexIds;
                }
                else if (type == CStatusCode.EStatusType.CustomerStatus)
                {
                    // A tour stop status sends the tour stop id. A transport order status sends
                    // the transport order's server id instead.
                    slTransStatus.pbCustomerMessageStatus = true;
                    if (!isTransportOrderStatus)
                    {
                        slTransStatus.peStatusType = CStatus.EInternStatusType.TourStopStatus;
                        slTransStatus.psLANTEBEXIds = i4TourStopOId.ToString();
                        slTransStatus.pi4TourStopOId = i4TourStopOId;
                    }
                    else
                    {
                        slTransStatus.peStatusType = CStatus.EInternStatusType.TransportOrderStatus;
                        slTransStatus.psLANTEBEXIds = transportOrder.pi4ServerOId.ToString();
                    }
                }

                // The creation date is taken at the moment the record is built, not from the
                // CStatus timestamps.
                slTransStatus.psCreationDate = FormatAsTNDate(DateTime.Now);

                // An unknown code is still sent as given when no status definition matches it.
                if (status != null)
                {
                    slTransStatus.pssStatusCode = status.ps4StatusCode;
                }
                else
                {
                    slTransStatus.pssStatusCode = sCode;
                }

                slTransStatus.psReason = reason;

                // Latitude and longitude come from the first status only; every order in the list
                // was stamped with the same current location, so one pair stands for all. The
                // en-GB culture forces a dot as decimal separator whatever the device locale is,
                // e.g. 52.5163 instead of 52,5163.
                slTransStatus.pslatitude = ((decimal)firstStatus.psCoordinateLatitude).ToString(new System.Globalization.CultureInfo("en-GB"));
                slTransStatus.pslongitude = ((decimal)firstStatus.psCoordinateLongitude).ToString(new System.Globalization.CultureInfo("en-GB"));
                slTransStatus.pi4i4GeoAccuracy = (int)firstStatus.pfAccuracy;
                // Both extra values are converted to whole minutes, e.g. "2:15" gives 135 and an
                // empty string gives 0.
                slTransStatus.pi4extraValue = CAppDB.GetMinutesFromString(sExtraValue);
                slTransStatus.pi4extraValue2 = CAppDB.GetMinutesFromString(sExtraValue2);

                // Only the Receipient and Driver keys are used. Entries with any other key are
                // ignored.
                if (xlSignature != null)
                {
                    foreach (var kv in xlSignature)
                    {
                        if(kv.Key == PISignature.ESignatureType.Receipient)
                        {
                            slTransStatus.psSignerReceipient = kv.Value.psSignerName;
                            slTransStatus.psSignatureReceipient = kv.Value.pSignature.ToString();
                        }

                        if(kv.Key == PISignature.ESignatureType.Driver)
                        {
                            slTransStatus.psSignerDriver = kv.Value.psSignerName;
                            slTransStatus.psSignatureDriver = kv.Value.pSignature.ToString();
                        }
                    }
                }

                if (orderList != null)
                {
                    if (orderList.Any(o => o.pbIsDemoData == true))
                    {
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "order is demo data no todo generated"));
                        return;
                    }

                    CToDo toDo = new CToDo()
                    {
                        pi4Type = 791,
                        pdtCreationDate = DateTime.Now,
                        eMessageType = CToDo.EMessageType.StatusMessage,
                        pi4Status = CToDo.EToDoStatus.New,
                    };

                    using (var permanent = CSQL.LockDb())
                    {
                        CSQL.pDBLocked.Insert(toDo);
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert new todo"));
                    }

                    slTransStatus.pi4ToDoOId = toDo.pi4OId;

                    using (var permanent = CSQL.LockDb())
                    {
                        CSQL.pDBLocked.Insert(slTransStatus);
                    }
                }
                else
                {
                    CToDo toDo = new CToDo()
                    {
                        pi4Type = 791,
                        pdtCreationDate = DateTime.Now,
                        eMessageType = CToDo.EMessageType.StatusMessage,
                        pi4Status = CToDo.EToDoStatus.New,
                    };

                    using (var permanent = CSQL.LockDb())
                    {
                        CSQL.pDBLocked.Insert(toDo);
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert new todo"));
                    }

                    slTransStatus.pi4ToDoOId = toDo.pi4OId;

                    using (var permanent = CSQL.LockDb())
                    {
                        CSQL.pDBLocked.Insert(slTransStatus);
                    }
                }
            }
            else
            {
                // Without stored statuses there is no CStatus to copy from, so coordinates come
                // straight from the current location. In this path signatures are not attached.
                if(type == CStatusCode.EStatusType.CustomerStatus)
                {
                    CSLTransStatus slTransStatus = new CSLTransStatus();

                    slTransStatus.pbCustomerMessageStatus = true;
                    if (!isTransportOrderStatus)
                    {
                        slTransStatus.peStatusType = CStatus.EInternStatusType.TourStopStatus;
                        slTransStatus.psLANTEBEXIds = i4TourStopOId.ToString();
                        slTransStatus.pi4TourStopOId = i4TourStopOId;
                    }
                    else
                    {
                        slTransStatus.peStatusType = CStatus.EInternStatusType.TransportOrderStatus;
                        slTransStatus.psLANTEBEXIds = transportOrder.pi4ServerOId.ToString();
                    }

                    slTransStatus.psCreationDate = FormatAsTNDate(DateTime.Now);

                    if (status != null)
                    {
                        slTransStatus.pssStatusCode = status.ps4StatusCode;
                    }
                    else
                    {
                        slTransStatus.pssStatusCode = sCode;
                    }

                    slTransStatus.psReason = reason;

                    // Without a fix, the latitude, longitude and accuracy fields are left unset on
                    // the record.
                    if (currentLocation != null)
                    {
                        slTransStatus.pslatitude = ((decimal)currentLocation.Latitude).ToString(new System.Globalization.CultureInfo("en-GB"));
                        slTransStatus.pslongitude = ((decimal)currentLocation.Longitude).ToString(new System.Globalization.CultureInfo("en-GB"));
                        slTransStatus.pi4i4GeoAccuracy = (int)currentLocation.Accuracy;
                    }
                    slTransStatus.pi4extraValue = CAppDB.GetMinutesFromString(sExtraValue);
                    slTransStatus.pi4extraValue2 = CAppDB.GetMinutesFromString(sExtraValue2);

                    CToDo toDo = new CToDo()
                    {
                        pi4Type = 791,
                        pdtCreationDate = DateTime.Now,
                        eMessageType = CToDo.EMessageType.StatusMessage,
                        pi4Status = CToDo.EToDoStatus.New,
                    };

                    using (var permanent = CSQL.LockDb())
                    {
                        CSQL.pDBLocked.Insert(toDo);
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert new todo"));
                    }

                    slTransStatus.pi4ToDoOId = toDo.pi4OId;

                    using (var permanent = CSQL.LockDb())
                    {
                        CSQL.pDBLocked.Insert(slTransStatus);
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 for null or empty input without parsing. Other text goes through GetTimeSpan
        /// and is truncated to whole minutes.
        /// </summary>
        private static int GetMinutesFromString(string sExtraValue)
        {
            if (string.IsNullOrEmpty(sExtraValue))
            {
                return 0;
            }

            // TotalMinutes of the parsed span, truncated to int; "1:30" becomes 90, "0:05" becomes
            // 5.
            return (int)CAppDB.GetTimeSpan(sExtraValue).TotalMinutes;
        }

        /// <summary>
        /// Expects text of the form hours:minutes. Parts after the second colon are ignored, and
        /// seconds are always 0. Text without a colon, or with non-numeric parts, throws. Minutes
        /// above 59 carry into hours through the TimeSpan constructor, e.g. "0:90" becomes 1:30,
        /// which is 90 minutes.
        /// </summary>
        private static TimeSpan GetTimeSpan(string delaytime)
        {
            string[] valuen = delaytime.Split(':');

            int hours = Convert.ToInt32(valuen[0]);
            int minutes = Convert.ToInt32(valuen[1]);

            return new TimeSpan(hours, minutes, 0);
        }

        internal static void CreateAlriraMessage(CAlriraStatus status, CAlriraTransportOrder real)
        {
            Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Create alrira status message"));

            var status_stop = CStatusCode.pDicCustomerStatusCodes.Where(c => c.Value.pxlSpecialMeaning.Contains("Stop")).FirstOrDefault();
            // When no code matches, FirstOrDefault returns a default pair with a null Value. The
            // null check covers that case.
            if (status_stop.Value != null && status.ps4StatusCode == status_stop.Value.ps4StatusCode)
            {
                using(CSQL.LockDb())
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Set alrira order to done"));
                    real.peRecordState = CAlriraTransportOrder.ERecordState.Done;
                    CSQL.pDBLocked.Update(real);
                }
            }

            try
            {
                var toDo = new CToDo
                {
                    pi4Type = 791,
                    psStatusCode = status.ps4StatusCode,
                    psCoordinateLatitude = status.psCoordinateLatitude,
                    psCoordinateLongitude = status.psCoordinateLongitude,
                    piProviderType = status.piProviderType,
                    pfAccuracy = status.pfAccuracy,
                    psAdditionalInfo = FormatAsTNDate(status.pxtCreatedOn),
                    psLANTEBEXIds = status.pi4RollCardId.ToString(),
                    eMessageType = CToDo.EMessageType.AlriraStatusMessage,
                    pi4Status = CToDo.EToDoStatus.New,
                };

                using (CSQL.LockDb())
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert new todo"));
                    CSQL.pDBLocked.Insert(toDo);
                }
            }
            catch (Exception ex)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Status message for alrira cannot created."));
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, ex.StackTrace));
            }
        }

        internal static void CreateAlriraMessage(CStatus status)
        {
            Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Create alrira status message"));

            try
            {

                // Unlike the other overload this one also passes the extra message text and does
                // not change any transport order record.
                var toDo = new CToDo
                {
                    pi4Type = 791,
                    psStatusCode = status.ps4StatusCode,
                    psExtraValue = status.psMsgTextExtra,
                    psCoordinateLatitude = status.psCoordinateLatitude,
                    psCoordinateLongitude = status.psCoordinateLongitude,
                    piProviderType = status.piProviderType,
                    pfAccuracy = status.pfAccuracy,
                    psAdditionalInfo = FormatAsTNDate(status.pxtCreatedOn),
                    psLANTEBEXIds = status.pi4RollCardId.ToString(),
                    eMessageType = CToDo.EMessageType.AlriraStatusMessage,
                    pi4Status = CToDo.EToDoStatus.New,
                };

                using (CSQL.LockDb())
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert new todo"));
                    // The insert runs under the lock. A failure here ends in the catch block
                    // below.
                    CSQL.pDBLocked.Insert(toDo);
                }
            }
            catch (Exception ex)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Status message for alrira cannot created."));
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, ex.StackTrace));
            }
        }
    }
}
