using System;
using System.Collections.Generic;
using System.Linq;
using Fennenix.Mobil.BaseLib;
using static Fennenix.Mobil.BaseLib.Logging;
using GUILayer;
using System.Xml;
using DatabaseLib;
using static DatabaseLib.CDriver;

namespace CoreForms
{
    public class MessageWorkerProcess : CBackgroundMessageWorkerThread
    {
        public const int IMPORT_XML = 133;
        public const int EXPORT_XML = 791;

        public event Action<object, NewDataEventArgs> pOnDataImported;
        /// <summary>
        /// Raised with EDataType.Messages after a user message's CMessage row was marked as sent.
        /// </summary>
        public event Action<object, NewDataEventArgs> pOnMessageChanged;
        /// <summary>
        /// Tells a handler which kind of local data changed, so it can refresh only that part.
        /// </summary>
        public class NewDataEventArgs : EventArgs
        {
            public enum EDataType { Messages, Orders, Status }
            public EDataType peDataType { get; set; }
            public NewDataEventArgs(EDataType eDataType)
            {
                peDataType = eDataType;
            }
        }
        /// <summary>
        /// Sets both inherited wait fields to 10000; the base class reads them between passes.
        /// </summary>
        public MessageWorkerProcess()
        {
            pi4Sleep = 10000;
            pi4SleepByActivity = 10000;

        }
        protected override bool SingleWorkLoop()
        {
            PIDevice.EResultCodes code = (PIDevice.EResultCodes)(-1);
            List<CToDo> db = null;
            // Any error while reading the queue is swallowed and leaves db null, so the pass sends
            // nothing and the worker waits for its next turn.
            try
            {
                db = CToDo.GetActiveToDos(EXPORT_XML);
            }
            catch
            {
            }
            if (db != null)
            {

                bool bOrderChanged = false;
                bool bMessageChanged = false;
                foreach (CToDo ToDo in db.OrderBy(x => x.pdtCreationDate))
                {
                    ToDo.pi4Status = CToDo.EToDoStatus.Pending;
                    Logging.AddMessage(new LogMessage(LogLevel.DEBUG, "Set Todo status to 2 (ready to send)"));
                    // Only the database work is done under the lock; the PIDevice sends below run
                    // outside it, so a slow send does not hold the database.
                    using (CSQL.LockDb())
                    {
                        CSQL.pDBLocked.Update(ToDo);
                    }
                    try
                    {
                        bool bSend = false;
                        if (ToDo.eMessageType == CToDo.EMessageType.ScanMessage)
                        {
                            Logging.AddMessage(new LogMessage(LogLevel.DEBUG, "Send scanmessage"));
                            // Only scan messages have their XML patched first, so the
                            // FinishOrderDate they carry is the moment of sending, not of queuing.
                            // Bad XML in psAdditionalInfo makes PatchSendDate throw, which the
                            // catch below handles.
                            var res = PIDevice.GetReturnCode(PIDevice.SendScanMessageToLANTEBEX(PatchSendDate(ToDo.psAdditionalInfo), ToDo.psLANTEBEXIds,
                                    ToDo.psCoordinateLatitude, ToDo.psCoordinateLongitude, ToDo.psStatusCode,
                                    ToDo.pfAccuracy, ToDo.piProviderType));
                            if (res == PIDevice.EResultCodes.Ok) bSend = true;
                            else code = res;
                        }
                        else if (ToDo.eMessageType == CToDo.EMessageType.PuScanXml)
                        {
                            Logging.AddMessage(new LogMessage(LogLevel.DEBUG, "Send puscan message"));
                            var res = PIDevice.GetReturnCode(PIDevice.InsertPuStatusFromDevice(ToDo.psAdditionalInfo));
                            if (res == PIDevice.EResultCodes.Ok) bSend = true;
                            else code = res;
                        }
                        else if (ToDo.eMessageType == CToDo.EMessageType.TrailerChange)
                        {
                            Logging.AddMessage(new LogMessage(LogLevel.DEBUG, "Send user message"));
                            var res = PIDevice.GetReturnCode(PIDevice.SendDTrailerChangeToLANTEBEX(ToDo.psAdditionalInfo));
                            if (res == PIDevice.EResultCodes.Ok) bSend = true;
                            else code = res;
                        }
                        else if (ToDo.eMessageType == CToDo.EMessageType.UserMessage)
                        {
                            Logging.AddMessage(new LogMessage(LogLevel.DEBUG, "Send user message"));
                            var res = PIDevice.GetReturnCode(PIDevice.SendUserMessageToLANTEBEX(ToDo.psAdditionalInfo,
                                    ToDo.psCoordinateLatitude, ToDo.psCoordinateLongitude));
                            if (res == PIDevice.EResultCodes.Ok) bSend = true;
                            else code = res;
                        }
                        else if (ToDo.eMessageType == CToDo.EMessageType.AutomotiveScanMessage)
                        {
                            Logging.AddMessage(new LogMessage(LogLevel.DEBUG, "Send Automotive scanmessage"));
                            var res = PIDevice.GetReturnCode(PIDevice.SendAutomotiveScanMessageToLANTEBEX(ToDo.psAdditionalInfo,
                                    ToDo.psLANTEBEXIds, ToDo.psCoordinateLatitude, ToDo.psCoordinateLongitude, ToDo.psStatusCode,
                                    ToDo.pfAccuracy, ToDo.piProviderType));
                            if (res == PIDevice.EResultCodes.Ok) bSend = true;
                            else code = res;
                        }
                        else if (ToDo.eMessageType == CToDo.EMessageType.TourStopOrder)
                        {
                            Logging.AddMessage(new LogMessage(LogLevel.DEBUG, "Send change tour stop order message"));
                            var res = PIDevice.GetReturnCode(PIDevice.UpdateTourStopOrder(ToDo.psAdditionalInfo, ToDo.psLANTEBEXIds));
                            if (res == PIDevice.EResultCodes.Ok) bSend = true;
                            else code = res;
                        }
                        else if (ToDo.eMessageType == CToDo.EMessageType.OrderMessage)
                        {
                            Logging.AddMessage(new LogMessage(LogLevel.DEBUG, "Send order message"));
                            var res = PIDevice.GetReturnCode(PIDevice.SendMessageToLANTEBEX(ToDo.psAdditionalInfo));
                            if (res == PIDevice.EResultCodes.Ok) bSend = true;
                            else code = res;
                        }
                        else if (ToDo.eMessageType == CToDo.EMessageType.StatusMessage)
                        {
                            Logging.AddMessage(new LogMessage(LogLevel.DEBUG, "Send status message"));
                            // The status is copied field by field into a new InternSLTransStatus,
                            // and only that copy is passed to InsertStatusFromDevice.
                            InternSLTransStatus pslTrs = new InternSLTransStatus();
                            if (ToDo.pSLTransStatus != null)
                            {
                                if (ToDo.pSLTransStatus.pxlChangedPositions.Count > 0)
                                {
                                    foreach (CPosition pos in ToDo.pSLTransStatus.pxlChangedPositions)
                                    {
                                        // The first position seen for a server OId wins. Example:
                                        // positions (OId 5, No 1), (OId 5, No 3), (OId 7, No 2)
                                        // give the map {5: 1, 7: 2}.
                                        if (!pslTrs.dictPostionChange.ContainsKey(pos.pi4Server4OId))
                                            pslTrs.dictPostionChange.Add(pos.pi4Server4OId, pos.pi4ChangedPosNo);
                                    }
                                }

                                pslTrs.eType = ToDo.pSLTransStatus.peStatusType;
                                pslTrs.pi4TourStopOId = ToDo.pSLTransStatus.pi4TourStopOId;
                                pslTrs.pbCustomerMessageStatus = ToDo.pSLTransStatus.pbCustomerMessageStatus;
                                pslTrs.pi4extraValue = ToDo.pSLTransStatus.pi4extraValue;
                                pslTrs.pi4extraValue2 = ToDo.pSLTransStatus.pi4extraValue2;
                                pslTrs.pi4i4GeoAccuracy = ToDo.pSLTransStatus.pi4i4GeoAccuracy;
                                pslTrs.pi4i4GeoType = ToDo.pSLTransStatus.pi4i4GeoType;
                                pslTrs.pi4shipmentId = ToDo.pSLTransStatus.pi4shipmentId;
                                pslTrs.psCreationDate = ToDo.pSLTransStatus.psCreationDate;
                                pslTrs.psFinishOrderDate = ToDo.pSLTransStatus.psFinishOrderDate;
                                pslTrs.pslatitude = ToDo.pSLTransStatus.pslatitude;
                                pslTrs.pslongitude = ToDo.pSLTransStatus.pslongitude;
                                pslTrs.psmessage = ToDo.pSLTransStatus.psmessage;
                                pslTrs.psLANTEBEXIds = ToDo.pSLTransStatus.psLANTEBEXIds;
                                pslTrs.psReason = ToDo.pSLTransStatus.psReason;
                                pslTrs.pssStatusCode = ToDo.pSLTransStatus.pssStatusCode;
                                pslTrs.pslPuStatus = ToDo.pSLTransStatus.pslPuStatus;
                                pslTrs.psSignatureVector = ToDo.pSLTransStatus.psSignatureVector;
                                pslTrs.psSigner = ToDo.pSLTransStatus.psSigner;
                                pslTrs.psSignerReceipient = ToDo.pSLTransStatus.psSignerReceipient;
                                pslTrs.psSignerDriver = ToDo.pSLTransStatus.psSignerDriver;
                                pslTrs.psSignatureDriver = ToDo.pSLTransStatus.psSignatureDriver;
                                pslTrs.psSignatureReceipient = ToDo.pSLTransStatus.psSignatureReceipient;

                                var res = PIDevice.GetReturnCode(PIDevice.InsertStatusFromDevice(pslTrs));
                                if (res == PIDevice.EResultCodes.Ok) bSend = true;
                                else code = res;
                            }
                            else
                            {
                                Logging.AddMessage(new LogMessage(LogLevel.WARNING, "Parameter send status error"));
                                code = PIDevice.EResultCodes.ErrorAddStatus;
                            }
                        }
                        else if (ToDo.eMessageType == CToDo.EMessageType.AlriraStatusMessage)
                        {
                            Logging.AddMessage(new LogMessage(LogLevel.DEBUG, "Send alrira message"));
                            var res = PIDevice.GetReturnCode(PIDevice.SendAlriraStatusToLANTEBEX(ToDo.psLANTEBEXIds, ToDo.psCoordinateLatitude,
                                    ToDo.psCoordinateLongitude, ToDo.psStatusCode, ToDo.pfAccuracy, ToDo.piProviderType,
                                    ToDo.psAdditionalInfo));
                            if (res == PIDevice.EResultCodes.Ok) bSend = true;
                            else code = res;
                        }
                        else if (ToDo.eMessageType == CToDo.EMessageType.LoadingScanMessage)
                        {
                            Logging.AddMessage(new LogMessage(LogLevel.DEBUG, "Send loading scanmessage"));
                            var res = PIDevice.GetReturnCode(PIDevice.SendLoadingScanMessageToLANTEBEX(ToDo.psAdditionalInfo,
                                    ToDo.psStatusCode, ToDo.psLANTEBEXIds));
                            if (res == PIDevice.EResultCodes.Ok) bSend = true;
                            else code = res;
                        }

                        else if (ToDo.eMessageType == CToDo.EMessageType.UnloadingScanMessage)
                        {
                            Logging.AddMessage(new LogMessage(LogLevel.DEBUG, "Send unloading scanmessage"));
                            var res = PIDevice.GetReturnCode(PIDevice.SendUnloadingScanMessageToLANTEBEX(ToDo.psAdditionalInfo,
                                    ToDo.psLANTEBEXIds));
                            if (res == PIDevice.EResultCodes.Ok) bSend = true;
                            else code = res;
                        }

                        if (bSend)
                        {
                            Logging.AddMessage(new LogMessage(LogLevel.DEBUG, "Set Todo status to 6(send successfully)"));
                            ToDo.pi4Status = CToDo.EToDoStatus.Done;
                            using (CSQL.LockDb())
                            {
                                CSQL.pDBLocked.Update(ToDo);
                            }
                            if (ToDo.eMessageType == CToDo.EMessageType.UserMessage)
                            {
                                using (CSQL.LockDb())
                                {
                                    CMessage pMesg = CSQL.pDBLocked.Table<CMessage>().Where(mesg => mesg.pi4ToDoId == ToDo.pi4OId).FirstOrDefault();
                                    if (pMesg != null)
                                    {
                                        pMesg.peMessageState = EMessageState.Send;
                                        CSQL.pDBLocked.Update(pMesg);
                                        bMessageChanged = true;
                                    }
                                }
                            }
                            List<CReference> pReference = null;
                            using (CSQL.LockDb())
                            {
                                // The references are copied into a list inside the lock, so the
                                // loops below can run while the lock is released.
                                pReference = CSQL.pDBLocked.Table<CReference>().Where(Ref => Ref.pi4ToDoId == ToDo.pi4OId).ToList();
                            }
                            if (pReference != null)
                            {
                                foreach (CReference pReferences in pReference)
                                {
                                    if (pReferences.pOrder != null)
                                    {
                                        // Orders not flagged ready to send keep their record
                                        // state, but they still set bOrderChanged below.
                                        if (pReferences.pOrder.pbReadyToSent == true)
                                        {
                                            if (pReferences.pOrder.pTransportOrderType == CTransportOrder.ETransportOrderType.None)
                                            {
                                                // A pickup and its twin order are both marked
                                                // SentTwin only after the second of the pair gets
                                                // here. The first one to arrive is only moved to
                                                // Sending and waits for its twin. This check assumes
                                                // pTwinOrder is set for every ready pickup. It is
                                                // read once, as each access runs a new query.
                                                COrder xTwinOrder = pReferences.pOrder.pTwinOrder;
                                                if (xTwinOrder.peRecordState == COrder.ERecordState.Work)
                                                {
                                                    // The twin is saved inside this branch; the current
                                                    // order is saved with the shared update after the
                                                    // if-else.
                                                    pReferences.pOrder.peRecordState = COrder.ERecordState.Sent;
                                                    xTwinOrder.peRecordState = COrder.ERecordState.Sent;
                                                    using (CSQL.LockDb())
                                                    {
                                                        CSQL.pDBLocked.Update(xTwinOrder);
                                                    }
                                                }
                                                else
                                                {
                                                    pReferences.pOrder.peRecordState = COrder.ERecordState.Work;
                                                }
                                            }
                                            else
                                            {
                                                // Orders of any other transport type need no pairing
                                                // and go straight to Sent.
                                                pReferences.pOrder.peRecordState = COrder.ERecordState.Sent;
                                            }
                                            // This single update saves whichever state the
                                            // branches above chose for the referenced order.
                                            using (CSQL.LockDb())
                                            {
                                                CSQL.pDBLocked.Update(pReferences.pOrder);
                                            }
                                        }
                                        // This is set for every referenced order, ready or not, so
                                        // handlers are told about orders whose state did not
                                        // change too.
                                        bOrderChanged = true;
                                    }
                                    if (pReferences.pMessage != null)
                                    {
                                        // A linked message uses the order record-state enum and is
                                        // always set to Sent on success.
                                        pReferences.pMessage.peRecordState = COrder.ERecordState.Sent;
                                        using (CSQL.LockDb())
                                        {
                                            CSQL.pDBLocked.Update(pReferences.pMessage);
                                        }
                                        bOrderChanged = true;
                                    }

                                }
                            }
                            // Automatic deletion only happens when the current driver's
                            // multi-setting "AutoDelFinishShipment" exists and reads "1". It works
                            // on the same reference list, after the state updates above have been
                            // saved.
                            CDriver pCurrentDriver = CDriver.GetCurrentDriver();
                            if (pCurrentDriver.pGeneralSettings.pdxlMultiSetting.ContainsKey("AutoDelFinishShipment") &&
                                    pCurrentDriver.pGeneralSettings.pdxlMultiSetting.TryGetValue("AutoDelFinishShipment") == "1" && pReference != null)
                            {
                                foreach (CReference pReferences in pReference)
                                {
                                    if (pReferences.pOrder != null)
                                    {
                                        Logging.AddMessage(new LogMessage(LogLevel.DEBUG, "Delete order with oid " + pReferences.pOrder.pi4OIdServer));

                                        // The order's links are removed before the order row
                                        // itself, so nothing is left pointing to the deleted
                                        // order.
                                        pReferences.pOrder.DeleteOrderLinks();
                                        using (CSQL.LockDb())
                                        {
                                            CSQL.pDBLocked.Delete(pReferences.pOrder);
                                        }

                                    }
                                }

                            }
                        }
                        else
                        {
                            Logging.AddMessage(new LogMessage(LogLevel.WARNING, "Todo send is failed"));
                            Logging.AddMessage(new LogMessage(LogLevel.WARNING, "ResultCode =" + code.ToString()));
                            // The result code selects a stored status: FenceAssignmentFail and
                            // ErrorOrderAssignmentFail give 99,
                            // AnotherDriverHasAlreadyDoneThisOrder gives 77,
                            // ErrorTransportOrderNotFound gives 66. Every other code uses the
                            // branch below.
                            if (code == PIDevice.EResultCodes.FenceAssignmentFail || code == PIDevice.EResultCodes.ErrorOrderAssignmentFail)
                            {

                                Logging.AddMessage(new LogMessage(LogLevel.WARNING, "Set Todo status to 99"));
                                ToDo.pi4Status = 99;
                            }
                            else if (code == PIDevice.EResultCodes.AnotherDriverHasAlreadyDoneThisOrder)
                            {

                                Logging.AddMessage(new LogMessage(LogLevel.WARNING, "Set Todo status to 77"));
                                Logging.AddMessage(new LogMessage(LogLevel.WARNING, "AnotherDriverHasAlreadyDoneThisOrder"));
                                ToDo.pi4Status = 77;
                            }
                            else if (code == PIDevice.EResultCodes.ErrorTransportOrderNotFound)
                            {

                                Logging.AddMessage(new LogMessage(LogLevel.WARNING, "Set Todo status to 66"));
                                Logging.AddMessage(new LogMessage(LogLevel.WARNING, "ErrorTransportOrderNotFound"));
                                ToDo.pi4Status = 66;
                            }
                            else
                            {
                                Logging.AddMessage(new LogMessage(LogLevel.DEBUG, "Set Todo status to 1 again"));
                                if (Application.peCustomerSetting == Application.ECustomerSetting.QUAVEVIO)
                                {
                                    ToDo.pi4Status = 99;
                                }
                                else
                                {
                                    ToDo.pi4Status = CToDo.EToDoStatus.New;
                                }
                            }
                            // The failure status is written in one update after the mapping,
                            // replacing the Pending state saved at the start.
                            using (CSQL.LockDb())
                            {
                                CSQL.pDBLocked.Update(ToDo);
                            }


                        }

                        if (bMessageChanged && pOnMessageChanged != null)
                        {
                            pOnMessageChanged(this, new NewDataEventArgs(NewDataEventArgs.EDataType.Messages));
                        }

                        if (bOrderChanged && pOnDataImported != null)
                        {
                            pOnDataImported(this, new NewDataEventArgs(NewDataEventArgs.EDataType.Orders));
                        }
                    }
                    catch (Exception msgWorkerEx)
                    {
                        // Only stack traces are logged, the outer one and the inner one, or an
                        // empty string when there is no inner exception.
                        Logging.AddMessage(new LogMessage(LogLevel.EXCEPTION, "Exception Message worker: " + msgWorkerEx.StackTrace));
                        Logging.AddMessage(new LogMessage(LogLevel.EXCEPTION, "Inner Exception Message worker: " + (msgWorkerEx.InnerException != null ? msgWorkerEx.InnerException.StackTrace : "")));
                        Logging.AddMessage(new LogMessage(LogLevel.WARNING, "Todo send is failed"));
                        // The catch reuses code from the try block, so these checks see the last
                        // failure recorded in this pass, even if the exception came from a step
                        // after a successful send.
                        if (code == PIDevice.EResultCodes.FenceAssignmentFail || code == PIDevice.EResultCodes.ErrorOrderAssignmentFail)
                        {
                            Logging.AddMessage(new LogMessage(LogLevel.WARNING, "Set Todo status to 99"));
                            ToDo.pi4Status = 99;
                        }
                        if (code == PIDevice.EResultCodes.AnotherDriverHasAlreadyDoneThisOrder)
                        {

                            Logging.AddMessage(new LogMessage(LogLevel.WARNING, "Set Todo status to 77"));
                            Logging.AddMessage(new LogMessage(LogLevel.WARNING, "AnotherDriverHasAlreadyDoneThisOrder"));
                            ToDo.pi4Status = 77;
                        }
                        Logging.AddMessage(new LogMessage(LogLevel.DEBUG, "Set Todo status to 1 again"));
                        ToDo.pi4Status = CToDo.EToDoStatus.New;
                        using (CSQL.LockDb())
                        {
                            CSQL.pDBLocked.Update(ToDo);
                        }
                    }
                }

            }
            return false;
        }
        /// <summary>
        /// Parses the given XML and sets the text of every FinishOrderDate element, at any depth,
        /// to the current time as formatted by CAppDB.FormatAsTNDate. It then returns the whole
        /// document as a string. If no such element exists, the XML comes back re-serialized with
        /// its content unchanged. LoadXml throws on input that is not well-formed, and that
        /// exception goes to the caller.
        /// </summary>
        private string PatchSendDate(string p)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(p);
            XmlNodeList pxmlNodeList = doc.SelectNodes("//FinishOrderDate");
            foreach (XmlNode pXml in pxmlNodeList)
            {
                pXml.InnerText = CAppDB.FormatAsTNDate(System.DateTime.Now);
            }
            return doc.InnerXml;
        }
    }

}
