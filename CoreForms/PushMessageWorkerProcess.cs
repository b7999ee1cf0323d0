/*
 * Once per start, collects incoming messages for the current driver from two server calls and
 * stores those not yet in the local table through ImportMessages. It then confirms every id read
 * back to the server. After a non-empty import it raises pOnDataImported and starts the picture
 * worker, which reads the photo guids of the new rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;

namespace CoreForms
{
    /// <summary>
    /// PushMessageWorkerProcess fetches the new messages for the driver once per start, stores
    /// them as incoming CMessage rows and confirms them to the server.
    /// </summary>
    public class PushMessageWorkerProcess : CBackgroundPushOrderWorkerThread
    {
        public event Action<object, NewDataEventArgs> pOnDataImported;

        protected override bool SingleWorkLoop()
        {
            CDriver driver = CDriver.GetCurrentDriver();
            if (driver == null)
                return false;
            string sDriverMessages = "";
            // A FormatException from this call is swallowed and leaves the text empty, which
            // ImportMessages turns into no ids, so the other source is still imported.
            try
            {
                sDriverMessages = PIDevice.GetMobileTrackMessages();
            }
            catch (FormatException)
            {
            }
            List<string> ids = ImportMessages(PIDevice.GetMessagesFromService(true), driver);
            ids.AddRange(ImportMessages(sDriverMessages, driver));
            if (ids.Count == 0)
                return false;
            // Distinct drops ids that both sources returned, so each message is confirmed once.
            PIDevice.UpdateMessageTodoStatus(ids.Distinct().ToList());
            pOnDataImported?.Invoke(this, new NewDataEventArgs(NewDataEventArgs.EDataType.Messages));
            // Pictures of the new messages are fetched separately.
            if (Application.pMessageImageWorkerThread != null)
                Application.pMessageImageWorkerThread.StartThread();
            return true;
        }

        /// <summary>
        /// Stores every Message element (ObjectId, MsgText, TNSender, TNRecipient, SenderName,
        /// CreationDate, ImageGuid) not stored yet as a new incoming message of the driver and
        /// returns the ids of all messages read.
        /// </summary>
        public static List<string> ImportMessages(string xml, CDriver driver)
        {
            List<string> ids = new List<string>();
            if (string.IsNullOrEmpty(xml))
                return ids;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.LoadXml(xml);
            }
            catch (XmlException)
            {
                return ids;
            }
            foreach (XmlNode node in doc.SelectNodes("//Message"))
            {
                string sId = node.Attributes?["ObjectId"]?.InnerText ?? node.GetTextSafe("ObjectId");
                int i4Id = sId.ToInt(0);
                // An ObjectId that ToInt(0) does not turn into a positive number is skipped, so it
                // is neither stored nor confirmed.
                if (i4Id <= 0)
                    continue;
                // The id is recorded before the existence check, so a message stored on an earlier
                // run is confirmed again.
                ids.Add(sId);
                using (CSQL.LockDb())
                {
                    // A message counts as stored when a row with the same server id exists for
                    // this driver; the lock is held from this check through the insert.
                    if (CSQL.pDBLocked.Table<CMessage>().Where(m => m.pi4ServerObjectId == i4Id && m.pi4DriverOId == driver.pi4OId).Count() > 0)
                        continue;
                    DateTime dtCreation;
                    // Strips a wrapper of the form {ts 'value'} down to value before
                    // invariant-culture parsing; a missing or unparsable date falls back to the
                    // local time now.
                    string sDate = (node.GetTextSafe("CreationDate") ?? "").Replace("{ts ", "").Replace("'", "").Replace("}", "");
                    if (!DateTime.TryParse(sDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtCreation))
                        dtCreation = DateTime.Now;
                    CSQL.pDBLocked.Insert(new CMessage
                    {
                        pi4ServerObjectId = i4Id,
                        pi4DriverOId = driver.pi4OId,
                        peMessageType = EMessageType.Incomming,
                        peMessageBadgeState = EMessageBadgeState.New,
                        psMsgText = node.GetTextSafe("MsgText"),
                        psTNSender = node.GetTextSafe("TNSender"),
                        psTNRecipient = node.GetTextSafe("TNRecipient"),
                        psSenderName = node.GetTextSafe("SenderName"),
                        psPhotoGuid = node.GetTextSafe("ImageGuid"),
                        pxtCreationDate = dtCreation
                    });
                }
            }
            return ids;
        }
    }
}
