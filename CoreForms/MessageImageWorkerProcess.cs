/*
 * Once per start, finds the current driver's incoming messages that carry a photo guid. For each
 * one whose JPEG is not yet on external storage, it asks the server for that message, decodes the
 * base64 ImageBlob of the matching Message element and writes the file. pOnDataImported is raised,
 * and true returned, only when at least one file was written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;

namespace CoreForms
{
    /// <summary>
    /// MessageImageWorkerProcess downloads the pictures of incoming messages once per start and
    /// saves them as MobileTrackPics/Image_&lt;guid&gt;.jpg, where the messages form shows them.
    /// </summary>
    public class MessageImageWorkerProcess : CBackgroundPushOrderWorkerThread
    {
        public event Action<object, NewDataEventArgs> pOnDataImported;

        protected override bool SingleWorkLoop()
        {
            CDriver driver = CDriver.GetCurrentDriver();
            if (driver == null)
                return false;
            List<CMessage> messages;
            using (CSQL.LockDb())
                messages = CSQL.pDBLocked.Table<CMessage>().Where(m => m.pi4DriverOId == driver.pi4OId && m.peMessageType == EMessageType.Incomming && m.psPhotoGuid != null && m.psPhotoGuid != "").ToList();
            string sDir = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "MobileTrackPics");
            bool bLoaded = false;
            foreach (CMessage message in messages)
            {
                string sFile = Path.Combine(sDir, string.Format("Image_{0}.jpg", message.psPhotoGuid));
                // An existing file counts as done, so each picture is fetched once; a failed
                // download leaves no file and is tried again on the next start.
                if (File.Exists(sFile))
                    continue;
                try
                {
                    // The server sends the picture blob only for the message asked for.
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(PIDevice.GetMobileTrackMessages(message.pi4ServerObjectId));
                    foreach (XmlNode node in doc.SelectNodes("//Message"))
                    {
                        string sBlob = node.GetTextSafe("ImageBlob");
                        // Writes only the element whose ObjectId, taken from the attribute or else
                        // the child element, equals this message's server id and whose blob is
                        // non-empty.
                        if ((node.Attributes?["ObjectId"]?.InnerText ?? node.GetTextSafe("ObjectId")) != message.pi4ServerObjectId.ToString() || string.IsNullOrEmpty(sBlob))
                            continue;
                        Directory.CreateDirectory(sDir);
                        File.WriteAllBytes(sFile, Convert.FromBase64String(sBlob));
                        bLoaded = true;
                    }
                }
                catch (Exception e)
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Message image download: " + e.Message));
                }
            }
            if (bLoaded)
                pOnDataImported?.Invoke(this, new NewDataEventArgs(NewDataEventArgs.EDataType.Messages));
            return bLoaded;
        }
    }
}
