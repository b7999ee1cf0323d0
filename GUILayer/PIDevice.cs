/*
 * Gathers the app's static helpers for device features and for calls to the remote service. Most
 * service methods follow one pattern: create a fresh CMTCComServiceCrX proxy aimed at serviceUrl,
 * identify the device by the encrypted Android id from GetDeviceId, encrypt every string field
 * with ELCryptograph, make one call and return the decrypted reply; failures either raise
 * pOnLoginError or return an empty string. The remaining helpers wrap platform features: location
 * updates feeding the shared m_lastLocation, notifications, scanner and camera activities whose
 * results arrive through the calling form's ActivityResult event, image and signature files under
 * MobileTrackPics, preferences, battery and network checks, and a thread log file under MTLog.
 * Many of them take their context and system services from ELActivity.pLastCreatedForm, so that
 * form must be set before they run.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using System.Xml;
using PermissionLibrary;
using Java.Net;
using Android.Media;
using System.IO;
using Android.OS;
using Android.Locations;
using Android.Telephony;
using Android.Provider;
using System.Globalization;
using Android.Net;
using System.Linq;
using Android.Accounts;
using AndroidX.Core.App;
using System.Text;
using System.Collections;
using Android.Runtime;
using Android.Speech.Tts;
using Java.Util;
using TSPuStatus;
using Android.Views;

namespace GUILayer
{
    /// <summary>
    /// Extends Java.Lang.Object so that an instance can implement the Java
    /// TextToSpeech.IOnInitListener interface. Nearly all other members are static; instances also
    /// serve as event senders and as the target of AppendThreadLog.
    /// </summary>
    public class PIDevice : Java.Lang.Object, TextToSpeech.IOnInitListener
    {
        #region Public-Methods

        /// <summary>
        /// Fetches update orders with their tour stops for this device; the flag v is not read. Any
        /// failure of the call is swallowed and leaves sOrdersXml empty. The DecryptString call
        /// sits outside the try, so that empty text is still decrypted and returned instead of an
        /// exception reaching the caller.
        /// </summary>
        public static string GetTourUpdateOrdersFromService(bool v)
        {
            ELCryptograph crypt = new ELCryptograph();

            string sOrdersXml = "";
            try
            {
                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                // Each call builds its own proxy and points it at the static serviceUrl at call
                // time, so a change to serviceUrl takes effect on the very next request.
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                // The server identifies the device by this value: the Android id from GetDeviceId,
                // encrypted like every other string field and placed in psIMEI.
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());

                sOrdersXml = service.GetUpdateOrdersForDriverWithTourStop(0, false, driver, "en");

            }
            catch (System.Exception exception)
            {

            }

            return crypt.DecryptString(sOrdersXml);
        }

        /// <summary>
        /// Static get/set over m_PrefManager. Nothing else in this class reads the backing field,
        /// so the property only returns what some caller stored earlier.
        /// </summary>
        public static Android.Preferences.PreferenceManager prefMananger
        {
            get
            {
                return PIDevice.m_PrefManager;
            }
            set
            {
                PIDevice.m_PrefManager = value;
            }
        }

        #region Events

        /// <summary>
        /// Raised from the catch blocks of login, settings and message calls, with a new PIDevice
        /// as sender and an ErrorEventArgs naming the request area. The event is invoked without a
        /// null check, so a handler must be attached before these methods run; otherwise the raise
        /// itself throws inside the catch.
        /// </summary>
        public static event Action<object, ErrorEventArgs> pOnLoginError;

        #endregion

        /// <summary>
        /// Carries the kind of request that failed and the caught exception to handlers of
        /// pOnLoginError.
        /// </summary>
        public class ErrorEventArgs : EventArgs
        {
            /// <summary>
            /// Of these values only Login and Settings are raised by the code in this class.
            /// </summary>
            public enum EDataType
            {
                Login,
                Update,
                ImageUpload,
                Message,
                ScanXML,
                Orders,
                Settings
            }

            public EDataType peDataType { get; set; }
            public Exception pException { get; set; }

            public ErrorEventArgs(EDataType eDataType, Exception ex)
            {
                pException = ex;
                peDataType = eDataType;
            }


        }
        #endregion


        #region Constructor

        /// <summary>
        /// TextToSpeech initialisation callback. It shows a long toast reporting success or failure
        /// on the application context of ELActivity.pLastCreatedForm, so that form must still exist
        /// when the engine finishes starting.
        /// </summary>
        public void OnInit(OperationResult status)
        {
            if (status.Equals(OperationResult.Success))
                Android.Widget.Toast.MakeText(ELActivity.pLastCreatedForm.ApplicationContext, "Text To Speech Succeed!", Android.Widget.ToastLength.Long).Show();
            else
                Android.Widget.Toast.MakeText(ELActivity.pLastCreatedForm.ApplicationContext, "Text To Speech Fail", Android.Widget.ToastLength.Long).Show();
        }

        #endregion
        #region Public-Methods

        /// <summary>
        /// Sends a trailer change described by changeXml. CreateTraileFromXML runs inside the try,
        /// so malformed XML, a missing child element or an unparsable date all end in the catch and
        /// return an empty string, as does any service error.
        /// </summary>
        public static string SendDTrailerChangeToLANTEBEX(string changeXml)
        {
            try
            {
                ELCryptograph crypt = new ELCryptograph();
                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());
                GUILayer.LANTEBEXComServiceX.CMTCSLTrailer trailer = CreateTraileFromXML(changeXml, crypt);

                string sReturns = service.TrailerChange(0, false, driver, trailer, "en");
                return crypt.DecryptString(sReturns);
            }
            catch (System.Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Reports picking up a trailer when no stop or order is known. Both ids are sent as the
        /// encrypted text "0", and the given time is sent unencrypted as a DateTime.
        /// </summary>
        public static string SendTrailerChangePick(string sTrailerId, string sLatitude, string sLongitude, DateTime time, string sRemarkDriver)
        {
            try
            {
                ELCryptograph crypt = new ELCryptograph();
                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());

                GUILayer.LANTEBEXComServiceX.CMTCSLTrailer trailer = new GUILayer.LANTEBEXComServiceX.CMTCSLTrailer();
                // Each value-type field has a companion Specified flag. In XmlSerializer-generated
                // proxies the value is serialized only when that flag is true, so every value set
                // in these builders is paired with its flag.
                trailer.pbPickSpecified = true;
                trailer.pbPick = true;
                trailer.psTStopOIdPick = crypt.EncryptString("0");
                trailer.psTOrderOIds = crypt.EncryptString("0");
                trailer.psRemarkDriver = crypt.EncryptString(sRemarkDriver);

                trailer.psLatitude = crypt.EncryptString(sLatitude);
                trailer.psLongitude = crypt.EncryptString(sLongitude);

                trailer.psTrailerID = crypt.EncryptString(sTrailerId);
                trailer.pdtChangeTime = time;
                trailer.pdtChangeTimeSpecified = true;

                string sReturns = service.TrailerChange(0, false, driver, trailer, "en");
                return crypt.DecryptString(sReturns);
            }
            catch (System.Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Maps a trailerchange/trailer element onto a CMTCSLTrailer. The expected children are
        /// type, stopoid, torderoid, remark, latitude, longitude, licenseplate and date. A missing
        /// child makes its indexer return null, and the InnerText access then throws. Every value
        /// except date is encrypted with the crypt instance passed in.
        /// </summary>
        private static GUILayer.LANTEBEXComServiceX.CMTCSLTrailer CreateTraileFromXML(string changeXml, ELCryptograph crypt)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver set, LoadXml does not fetch external DTDs or entities that the
            // input refers to.
            doc.XmlResolver = null;
            doc.LoadXml(changeXml);
            GUILayer.LANTEBEXComServiceX.CMTCSLTrailer tr = new GUILayer.LANTEBEXComServiceX.CMTCSLTrailer();
            XmlNode changeNode = doc.SelectSingleNode("trailerchange/trailer");
            // Only the exact, case-sensitive text PICK selects a pick. Any other type, such as
            // DROP or pick, is recorded as a drop, and the stop id then goes into the drop field
            // instead.
            if (changeNode["type"].InnerText == "PICK")
            {
                tr.psTStopOIdPick = crypt.EncryptString(changeNode["stopoid"].InnerText);
                tr.pbPickSpecified = true;
                tr.pbPick = true;
            }
            else
            {
                tr.psTStopOIdDrop = crypt.EncryptString(changeNode["stopoid"].InnerText);
                tr.pbDropSpecified = true;
                tr.pbDrop = true;
            }

            tr.psTOrderOIds = crypt.EncryptString(changeNode["torderoid"].InnerText);
            tr.psRemarkDriver = crypt.EncryptString(changeNode["remark"].InnerText);
            tr.psLatitude = crypt.EncryptString(changeNode["latitude"].InnerText);
            tr.psLongitude = crypt.EncryptString(changeNode["longitude"].InnerText);
            tr.psTrailerID = crypt.EncryptString(changeNode["licenseplate"].InnerText);
            // date must hold the decimal text of a DateTime.ToBinary value. long.Parse followed by
            // FromBinary restores the value together with its Kind. A plain timestamp string such
            // as an ISO date throws here.
            tr.pdtChangeTime = DateTime.FromBinary(long.Parse(changeNode["date"].InnerText));
            tr.pdtChangeTimeSpecified = true;

            return tr;
        }

        /// <summary>
        /// Reports whether the privacy statement was accepted, when it was accepted and in which
        /// language. The date and the flag go unencrypted and the language goes encrypted. Errors
        /// return an empty string without raising pOnLoginError.
        /// </summary>
        public static string SendDataProtectionToLANTEBEX(DateTime date, bool isAccepted, string language)
        {
            try
            {
                ELCryptograph crypt = new ELCryptograph();
                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());

                GUILayer.LANTEBEXComServiceX.CMTCSLPrivacy privacy = new GUILayer.LANTEBEXComServiceX.CMTCSLPrivacy();
                privacy.ptAcceptDate = date;
                privacy.ptAcceptDateSpecified = true;
                privacy.pbAcceptedSpecified = true;
                privacy.pbAccepted = isAccepted;
                privacy.psLanguage = crypt.EncryptString(language);

                string sReturns = service.SetPrivacyStatementToLANTEBEX(0, false, driver, privacy, "en");
                return crypt.DecryptString(sReturns);
            }
            catch (System.Exception ex)
            {
                return "";
            }
        }

        public static string InsertPuStatusFromDevice(string scanXml)
        {
            try
            {
                ELCryptograph crypt = new ELCryptograph();
                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());
                // The scan XML is turned into UTF-8 bytes and then Base64 text before it is
                // encrypted, so the service receives Base64 inside the cipher text; for example
                // the three bytes of abc become YWJj first.
                string encrypt = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(scanXml));
                driver.psScanXML = crypt.EncryptString(encrypt);

                string sReturns = service.InsertPuStatusFromDevice(0, false, driver, "en");
                return crypt.DecryptString(sReturns);
            }
            catch (System.Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Logs the app's permission state together with the package name and the OS release. Both
        /// values are read inside the try, so a null ELActivity.pLastCreatedForm also ends in the
        /// empty-string result.
        /// </summary>
        public static string SendPermissionsToLANTEBEX()
        {
            try
            {
                ELCryptograph crypt = new ELCryptograph();
                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());

                driver.psPackageName = crypt.EncryptString(ELActivity.pLastCreatedForm.PackageName);
                driver.psVersion = crypt.EncryptString(PIDevice.AndroidBuildVersion());

                // The permission XML goes through the same UTF-8, Base64 and encrypt chain as the
                // scan data sent by InsertPuStatusFromDevice.
                string encrypt = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(CreatePermissionXML(ELPermission.pxlPermissions)));
                driver.psDeviceInfoDoc = crypt.EncryptString(encrypt);

                string sReturns = service.LANTEBEXLogAppPermissions(0, false, driver, "en");
                return crypt.DecryptString(sReturns);
            }
            catch (System.Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Builds a Permissions root with one Permission element for each item whose pbIsGranted is
        /// false. Granted items are left out, so every Granted attribute written reads False. For
        /// two denied items A and B the result is &lt;Permissions&gt;&lt;Permission Type="A"
        /// Granted="False" /&gt;&lt;Permission Type="B" Granted="False" /&gt;&lt;/Permissions&gt;.
        /// A list with nothing denied yields only the root element, and a null list throws inside
        /// the caller's try.
        /// </summary>
        private static string CreatePermissionXML(List<CPermissionItem> pxlPermissions)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<Permissions></Permissions>");
            XmlNode rootNode = doc.SelectSingleNode("Permissions");

            foreach (CPermissionItem item in pxlPermissions.Where(p => !p.pbIsGranted).ToList())
            {
                XmlNode permissionNode = doc.CreateElement("Permission");

                XmlAttribute typeAttribute = doc.CreateAttribute("Type");
                typeAttribute.Value = item.psPermission;
                permissionNode.Attributes.Append(typeAttribute);

                XmlAttribute grantedAttribute = doc.CreateAttribute("Granted");
                // bool.ToString gives the capitalised words True and False, which is the exact
                // text the attribute receives.
                grantedAttribute.Value = item.pbIsGranted.ToString();
                permissionNode.Attributes.Append(grantedAttribute);

                rootNode.AppendChild(permissionNode);
            }

            return doc.OuterXml;
        }

        /// <summary>
        /// Downloads the settings for this device. On failure it raises pOnLoginError with the
        /// Settings type and returns an empty string at once, skipping the decrypt step.
        /// </summary>
        public static string GetMobileTrackSettings()
        {
            ELCryptograph crypt = new ELCryptograph();
            System.Console.WriteLine(crypt.EncryptString(PIDevice.GetDeviceId()));
            string sSettings = "";
            try
            {
                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());

                sSettings = service.GetMobileTrackSettings(0, false, driver, "en");
            }
            catch (System.Exception exception)
            {
                PIDevice.pOnLoginError(new GUILayer.PIDevice(), new GUILayer.PIDevice.ErrorEventArgs(GUILayer.PIDevice.ErrorEventArgs.EDataType.Settings, exception));
                return "";
            }

            return crypt.DecryptString(sSettings);
        }

        /// <summary>
        /// Uses the same pattern as GetMobileTrackSettings to fetch the storage-means list;
        /// failures are also reported under the Settings type.
        /// </summary>
        public static string GetStorageMeans()
        {
            ELCryptograph crypt = new ELCryptograph();
            string sSettings = "";
            try
            {
                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());

                sSettings = service.GetStoragemeans(0, false, driver, "en");
            }
            catch (System.Exception exception)
            {
                PIDevice.pOnLoginError(new GUILayer.PIDevice(), new GUILayer.PIDevice.ErrorEventArgs(GUILayer.PIDevice.ErrorEventArgs.EDataType.Settings, exception));
                return "";
            }

            return crypt.DecryptString(sSettings);
        }

        /// <summary>
        /// Requests handling-instruction images for the given ids. A null or empty list sends an
        /// empty token string. Otherwise the ids are joined with commas and the trailing comma is
        /// removed: [3, 17] builds "3,17," and then "3,17".
        /// </summary>
        public static string GetHandlingInstructionsPics(List<int> oids = null)
        {
            ELCryptograph crypt = new ELCryptograph();
            string ids = "";

            if (oids != null && oids.Count > 0)
            {
                foreach (int id in oids)
                {
                    ids += id.ToString() + ",";
                }

                ids = ids.Substring(0, ids.Length - 1);
            }

            string result = "";

            try
            {
                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());

                GUILayer.LANTEBEXComServiceX.CMTCSLHandlingInstruction handInst = new GUILayer.LANTEBEXComServiceX.CMTCSLHandlingInstruction();
                // Unlike most fields in this class, the id list is assigned as plain text and does
                // not go through EncryptString.
                handInst.psHITokens = ids;

                result = service.GetHandlingInstructionImages(0, false, driver, handInst, "en");
            }
            catch (System.Exception exception)
            {
                PIDevice.pOnLoginError(new GUILayer.PIDevice(), new GUILayer.PIDevice.ErrorEventArgs(GUILayer.PIDevice.ErrorEventArgs.EDataType.Settings, exception));
                return "";
            }

            return crypt.DecryptString(result);
        }



        /// <summary>
        /// Sends a free-text message to the service after UTF-8 encoding, Base64 and encryption.
        /// The method has no try, so network and service errors reach the caller as exceptions.
        /// </summary>
        public static string SendUserMessageToLANTEBEX(string psAdditionalInfo, double psCoordinateLatitude, double psCoordinateLongitude)
        {
            ELCryptograph crypt = new ELCryptograph();
            string result = "";
            GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
            service.Url = PIDevice.serviceUrl;

            GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
            driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());
            driver.psDeviceInfoDoc = crypt.EncryptString(result);

            GUILayer.LANTEBEXComServiceX.CMTCSLMessage message = new GUILayer.LANTEBEXComServiceX.CMTCSLMessage();
            string encrypt = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(psAdditionalInfo));
            message.psMessage = crypt.EncryptString(encrypt);

            string sReturns = service.SetMessageToLANTEBEX(0, false, driver, message, "en");
            return crypt.DecryptString(sReturns);
        }


        /// <summary>
        /// Fetches every handling instruction for this device. Errors return an empty string and
        /// raise no event.
        /// </summary>
        public static string GetHandlingInstructions()
        {
            ELCryptograph crypt = new ELCryptograph();
            string hInsts = "";
            try
            {
                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());
                
                hInsts = service.GetHandlingInstructions(0, false, driver, "en");
            }
            catch (System.Exception exception)
            {
                return "";
            }

            return crypt.DecryptString(hInsts);
        }

        /// <summary>
        /// Calls GetDriverOUSetting for this device. The catch raises a Login error but does not
        /// return, so execution falls through and the still-empty sDriverXML is passed to
        /// DecryptString.
        /// </summary>
        public static string GetMasterDataForDriverNew() 
        {
            ELCryptograph crypt = new ELCryptograph();
            string sDriverXML = "";
            try
            {
                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());           

                sDriverXML = service.GetDriverOUSetting(0, false, driver, "en");
            }
            catch (System.Exception exception)
            {
                PIDevice.pOnLoginError(new GUILayer.PIDevice(), new GUILayer.PIDevice.ErrorEventArgs(GUILayer.PIDevice.ErrorEventArgs.EDataType.Login, exception));
            }
            return crypt.DecryptString(sDriverXML);
        }

        /// <summary>
        /// Encrypts nine string fields of SLDevStatInfo in place and then sends the object. The
        /// caller's object is changed: afterwards those fields hold cipher text, so sending the
        /// same object a second time would encrypt them twice. The method returns false only for
        /// null input; service errors are not caught and propagate. The decrypted reply is
        /// discarded.
        /// </summary>
        public static bool SendDeviceStateInfoToLANTEBEX(GUILayer.LANTEBEXComServiceX.CMTCSLDeviceStateInfo SLDevStatInfo)
        {
            ELCryptograph crypt = new ELCryptograph();
            bool ok = false;

            GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
            service.Url = PIDevice.serviceUrl;

            GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
            driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());

            if (SLDevStatInfo == null)
            {
                ok = false;
            }
            else
            {
                SLDevStatInfo.psNetworkCountryIso = crypt.EncryptString(SLDevStatInfo.psNetworkCountryIso);
                SLDevStatInfo.psNetworkOperatorMCCMNC = crypt.EncryptString(SLDevStatInfo.psNetworkOperatorMCCMNC);
                SLDevStatInfo.psNetworkOperatorName = crypt.EncryptString(SLDevStatInfo.psNetworkOperatorName);
                SLDevStatInfo.psOperatorName = crypt.EncryptString(SLDevStatInfo.psOperatorName);
                SLDevStatInfo.psPhoneNumber = crypt.EncryptString(SLDevStatInfo.psPhoneNumber);
                SLDevStatInfo.psSignalStrengthFullString = crypt.EncryptString(SLDevStatInfo.psSignalStrengthFullString);
                SLDevStatInfo.psSimNumber = crypt.EncryptString(SLDevStatInfo.psSimNumber);
                SLDevStatInfo.psCellLocation = crypt.EncryptString(SLDevStatInfo.psCellLocation);
                SLDevStatInfo.psMeasureTime = crypt.EncryptString(SLDevStatInfo.psMeasureTime);

                string sReturns = service.SendDeviceStateInfoToLANTEBEX(0, false, driver, SLDevStatInfo, "en");
                crypt.DecryptString(sReturns);
                ok = true;
            }
            return ok;
        }

        /// <summary>
        /// Calls GetDemoDataOU. DecryptString sits inside the try here, so an error while
        /// decrypting also returns an empty string.
        /// </summary>
        public static string GetDemoDataFromLANTEBEX()
        {
            ELCryptograph crypt = new ELCryptograph();
            string language = "";
            try
            {
                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());
                language = service.GetDemoDataOU(0, false, driver, "en");

                return crypt.DecryptString(language);
            }
            catch (System.Exception exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Fetches the general app setting data through GetLANTEBEXAppBinarySettingGeneral. Any
        /// error, including one during decryption, returns an empty string with no event.
        /// </summary>
        public static string GetConfigFilesFromLANTEBEX()
        {
            ELCryptograph crypt = new ELCryptograph();
            string result = "";
            try
            {
                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());
                result = service.GetLANTEBEXAppBinarySettingGeneral(0, false, driver, "en");

                return crypt.DecryptString(result);
            }
            catch (System.Exception exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Updates the push token stored for this device; the token and sLoginHashKey are both sent
        /// encrypted. Failures raise a Login error and return an empty string.
        /// </summary>
        public static string UpdateRegisterDevice(string sLoginHashKey, string token)
        {
            ELCryptograph crypt = new ELCryptograph();
            string result = "";
            try
            {
                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());
                driver.psLoginHashKey = crypt.EncryptString(sLoginHashKey);
                driver.psPushDeviceNumber = crypt.EncryptString(token);

                result = service.UpdateDeviceNumber(0, false, driver, "en");

                return crypt.DecryptString(result);
            }
            catch (System.Exception exception)
            {
                PIDevice.pOnLoginError(new GUILayer.PIDevice(), new GUILayer.PIDevice.ErrorEventArgs(GUILayer.PIDevice.ErrorEventArgs.EDataType.Login, exception));
                return "";
            }
        }

        /// <summary>
        /// Registers the device with its release number, package name, app version, OS release and
        /// push token. isHiddenDriver selects RegisterDeviceStdX over RegisterDeviceStd. The device
        /// id sent comes from GetDeviceId.
        /// </summary>
        public static string RegisterDevice(string sLoginHashKey, string sIMEI, string sPushDeviceNumber, string releaseNumber = "", bool isHiddenDriver = false)
        {
            ELCryptograph crypt = new ELCryptograph();
            string result = "";

            try
            {
                // When a push token is present, the token update runs first inside its own try. A
                // failure there is raised as a Login error but does not stop the registration that
                // follows.
                if (string.IsNullOrEmpty(sPushDeviceNumber))
                {
                    System.Console.WriteLine("Service Not registered...");
                }
                else
                {
                    try
                    {
                        UpdateDeviceNotificationNumber(sPushDeviceNumber);
                        System.Console.WriteLine("Service Already Registered: " + sPushDeviceNumber);
                    }
                    catch (System.Exception exception)
                    {
                        PIDevice.pOnLoginError(new GUILayer.PIDevice(), new GUILayer.PIDevice.ErrorEventArgs(GUILayer.PIDevice.ErrorEventArgs.EDataType.Login, exception));
                    }
                }

                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());
                driver.psReleaseNumber = crypt.EncryptString(releaseNumber);
                // PackageName and VersionNumber are read from ELActivity.pLastCreatedForm, so a
                // null form throws here and ends in the outer catch.
                driver.psPackageName = crypt.EncryptString(ELActivity.pLastCreatedForm.PackageName);
                driver.psVersion = crypt.EncryptString(ELActivity.pLastCreatedForm.VersionNumber);
                driver.psAndroidVersion = crypt.EncryptString(PIDevice.AndroidBuildVersion());
                driver.psPushDeviceNumber = crypt.EncryptString(sPushDeviceNumber);

                if (isHiddenDriver)
                {
                    result = service.RegisterDeviceStdX(0, false, driver, "en");
                }
                else
                {
                    result = service.RegisterDeviceStd(0, false, driver, "en");
                }

                return crypt.DecryptString(result);	
            }
            catch (System.Exception exception)
            {
                PIDevice.pOnLoginError(new GUILayer.PIDevice(), new GUILayer.PIDevice.ErrorEventArgs(GUILayer.PIDevice.ErrorEventArgs.EDataType.Login, exception));
                return "";
            }
        }

        /// <summary>
        /// Cancels a tour stop. Its id travels in psDeviceInfoDoc as encrypted decimal text, so 42
        /// is sent as the string "42". There is no try, so errors propagate to the caller.
        /// </summary>
        public static string StornoTourStop(int sTourstopOid)
        {
            ELCryptograph crypt = new ELCryptograph();
            GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
            service.Url = PIDevice.serviceUrl;

            GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
            driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());
            driver.psDeviceInfoDoc = crypt.EncryptString(sTourstopOid.ToString());

            string sReturns = service.StornoTourStop(0, false, driver, "en");
            return crypt.DecryptString(sReturns);
        }

        /// <summary>
        /// Sends the reason for changing the tour stop order of iTorderOid through
        /// ChangeTourStopOrder, with both values encrypted. Errors propagate to the caller.
        /// </summary>
        public static string UpdateTourStopOrder(string sReason, string iTorderOid)
        {
            ELCryptograph crypt = new ELCryptograph();
            GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
            service.Url = PIDevice.serviceUrl;

            GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
            driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());


            LANTEBEXComServiceX.CMTCSLTransportOrder order = new LANTEBEXComServiceX.CMTCSLTransportOrder();
            order.psOrderTokens = crypt.EncryptString(iTorderOid);
            order.psReason = crypt.EncryptString(sReason);

            string sReturns = service.ChangeTourStopOrder(0, false, driver, order, "en");
            return crypt.DecryptString(sReturns);
        }

        public static string SendDivisDataToLANTEBEX(string message, int transportOrderOId)
        {
            return "";
        }

        public static void SetOfflineModus(EConnectionModus modus)
        {
        }

        /// <summary>
        /// Returns the user-visible OS release string from Build.VERSION.Release; the registration
        /// and permission calls send this value.
        /// </summary>
        public static string AndroidBuildVersion()
        {
            return Build.VERSION.Release;
        }

        /// <summary>
        /// Speaks the message through the TextToSpeech engine owned by the last created form.
        /// QueueMode.Flush drops anything still queued, so a new message cuts off the previous one.
        /// Null or empty text, a missing form or a missing engine all make the call do nothing.
        /// </summary>
        public static void TextReadLoud(string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                if (ELActivity.pLastCreatedForm != null && ELActivity.pLastCreatedForm.m_TextToSpeech != null)
                {
                    ELActivity.pLastCreatedForm.m_TextToSpeech.Speak(message, QueueMode.Flush, new Dictionary<string, string>());
                }
            }
        }

        public static string GetProviderName()
        {
            // "phone" is the value of Context.TelephonyService. The method returns the name of the
            // network operator the device is registered with.
            return ((TelephonyManager)ELActivity.pLastCreatedForm.BaseContext.GetSystemService("phone")).NetworkOperatorName;
        }

        /// <summary>
        /// Returns true in every case. The comparison of total size and free space only writes a
        /// console line.
        /// </summary>
        public static bool IsFreeSpaceAvailabel()
        {
            long total = TotalMemory();
            long freespace = GetAvailableFreeSpace();

            if ((total / 100) * freespace < 20)
            {
                System.Console.WriteLine("kleiner");
            }
            return true;
        }

        /// <summary>
        /// Computes the size of the external storage volume in bytes as block count times block
        /// size. Both values are cast to long before multiplying: 30,000,000 blocks of 4,096 bytes
        /// come to 122,880,000,000, far beyond the Int32 range.
        /// </summary>
        private static long TotalMemory()
        {
            StatFs intStatFs = new StatFs(Android.OS.Environment.ExternalStorageDirectory.Path);

            long totalInternal = ((long)intStatFs.BlockCount * (long)intStatFs.BlockSize);

            return totalInternal;
        }

        /// <summary>
        /// Returns the free bytes available to the app on external storage, computed as available
        /// blocks times block size, or -1 when StatFs throws.
        /// </summary>
        public static long GetAvailableFreeSpace()
        {
            long size = 1024;
            long availableExternalBlocks = -1;

            try
            {
                StatFs statFs = new StatFs(Android.OS.Environment.ExternalStorageDirectory.Path);

                availableExternalBlocks = ((long)statFs.AvailableBlocks * (long)statFs.BlockSize);
            }
            catch (System.Exception exc)
            {
                System.Console.WriteLine(exc.StackTrace);
            }

            return availableExternalBlocks;
        }

        /// <summary>
        /// Returns the count of free blocks, not bytes; multiply it by the block size to get bytes.
        /// A value of -1 signals that StatFs failed.
        /// </summary>
        private static long getExternalStorageAvailableBlocks()
        {
            long availableExternalBlocks = -1;
            try
            {
                StatFs statFs = new StatFs(Android.OS.Environment.ExternalStorageDirectory.Path);
                availableExternalBlocks = statFs.AvailableBlocks;
            }
            catch (System.Exception exc)
            {
                System.Console.WriteLine(exc.StackTrace);
            }
            return availableExternalBlocks;
        }

        /// <summary>
        /// Returns true once creationDate plus i4Hours lies strictly before the current local time.
        /// With i4Hours 48, an item created 49 hours ago passed its limit an hour ago and gives
        /// true, while one created 47 hours ago gives false. DateTime comparison ignores Kind, so
        /// creationDate should be a local time.
        /// </summary>
        public static bool DeleteDateReached(int i4Hours, DateTime creationDate)
        {
            if (creationDate.AddHours(i4Hours) < DateTime.Now)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts PIAlarmReceiver's service right away, then schedules a wake-up broadcast of the
        /// same intent two minutes from now. The broadcast repeats every 24 * 3600 * 1000 =
        /// 86,400,000 ms, which is one day. Request code 1234 together with an equal intent yields
        /// the same PendingIntent, so a second call replaces the earlier schedule rather than
        /// adding another.
        /// </summary>
        public static void AlarmMessage()
        {
            // The German locale only affects calendar conventions; adding two minutes gives the
            // same instant in any locale.
            Java.Util.Calendar cNow = Java.Util.Calendar.GetInstance(Locale.German);
            cNow.Add(CalendarField.Minute, 2);

            Intent intent = new Intent(ELActivity.pLastCreatedForm.BaseContext, typeof(PIAlarmReceiver));
            ELActivity.pLastCreatedForm.BaseContext.StartService(intent);

            PendingIntent pendingIntent = PendingIntent.GetBroadcast(ELActivity.pLastCreatedForm.BaseContext, 1234, intent, 0);
            AlarmManager alarm = (AlarmManager)ELActivity.pLastCreatedForm.GetSystemService(Context.AlarmService);

            alarm.SetRepeating(AlarmType.RtcWakeup, cNow.TimeInMillis, 24 * 3600 * 1000, pendingIntent);
        }

        /// <summary>
        /// Fetches driver messages. With the default objectId of -1 the request asks the server to
        /// leave out image blobs; any other id asks for the blobs of that one message only. The
        /// fetch interval field is set to 4 * 60 * 60 = 14,400.
        /// </summary>
        public static string GetMobileTrackMessages(int objectId = -1)
        {
            ELCryptograph crypt = new ELCryptograph();
            System.Console.WriteLine(crypt.EncryptString(PIDevice.GetDeviceId()));
            string sSettings = "";

            try
            {
                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());

                GUILayer.LANTEBEXComServiceX.CMTCSLMessage message = new GUILayer.LANTEBEXComServiceX.CMTCSLMessage();
                message.i4FetchIntervalSpecified = true;
                message.i4FetchInterval = 4 * 60 * 60;

                if (objectId == -1)
                {
                    message.pbDontSendImageBlobByDefault = true;
                    message.pbDontSendImageBlobByDefaultSpecified = true;
                }
                else
                {
                    message.psMessageOIdsToSendWithImageBlobs = crypt.EncryptString(objectId.ToString());
                }
                sSettings = service.GetDriverMessages(0, false, driver, message, "en");
            }
            catch (System.Exception exception)
            {
                PIDevice.pOnLoginError(new GUILayer.PIDevice(), new GUILayer.PIDevice.ErrorEventArgs(GUILayer.PIDevice.ErrorEventArgs.EDataType.Settings, exception));
                return "";
            }

            // The decrypted reply is Base64 text of UTF-8 bytes. This decoding is outside the try,
            // so a reply that is not valid Base64 throws FormatException to the caller.
            byte[] data = Convert.FromBase64String(crypt.DecryptString(sSettings));
            return Encoding.UTF8.GetString(data);
        }

        /// <summary>
        /// Returns true when AccountManager lists at least one account of type com.google on the
        /// device.
        /// </summary>
        public static bool DeviceHasGoogleAccount(Context context)
        {
            var accMan = AccountManager.Get(context);
            var account = accMan.GetAccountsByType("com.google");
            if (account.Length < 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Posts a battery warning with notification id 3. createNotification uses the same id, so
        /// each of the two replaces the other's notice. The text is Batteriestatus followed by
        /// status and a percent sign, so 15 gives Batteriestatus 15%. The default notification
        /// sound is then played, and any failure to play it is ignored.
        /// </summary>
        public static void createWarningNotification(string title, int status, Context context)
        {
            NotificationManager mNotificationManager;

            mNotificationManager = ELActivity.pLastCreatedForm.GetSystemService(Context.NotificationService) as NotificationManager;
            Notification notification = new Notification(Android.Resource.Drawable.StatSysWarning, title);
            notification.LedOnMS = 300; // 300 ms ledOn
            notification.LedOffMS = 1000; // 1000 ms ledOff
            // ShowLights with the 300 ms on and 1000 ms off pattern asks the LED to blink on
            // devices that have one.
            notification.Flags = NotificationFlags.ShowLights;
            // The icon is looked up by the drawable name icon in the app package. When no such
            // drawable exists, GetIdentifier returns 0.
            notification.Icon = context.Resources.GetIdentifier("icon", "drawable", ELActivity.pLastCreatedForm.PackageName);
            notification.SetLatestEventInfo(context, "Mobile Track", "Batteriestatus " + status + "%", null);
            mNotificationManager.Notify(3, notification); // the first is alert id like 0,1,3 etc. and "notify" is your notification
            try
            {
                Android.Net.Uri notification_uri = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
                Ringtone r = RingtoneManager.GetRingtone(context, notification_uri);
                r.Play();
            }
            catch (System.Exception ex) { }
        }

        /// <summary>
        /// Shows the title as the content text under the fixed heading Mobile Track, using id 5.
        /// This id differs from id 3, so the notice does not replace the warning or the
        /// update-available notification.
        /// </summary>
        public static void createUpdateNotification(string title, Context context)
        {
            NotificationManager mNotificationManager;
            const int notifId = 5;
            Notification notification = new Notification(Android.Resource.Drawable.StatSysUploadDone, title);

            notification.LedOnMS = 300; // 300 ms ledOn
            notification.LedOffMS = 1000; // 1000 ms ledOff

            notification.Flags = NotificationFlags.ShowLights;

            mNotificationManager = ELActivity.pLastCreatedForm.GetSystemService(Context.NotificationService) as NotificationManager;

            notification.Icon = context.Resources.GetIdentifier("icon", "drawable", ELActivity.pLastCreatedForm.PackageName);
            notification.SetLatestEventInfo(context, "Mobile Track", title, null);
            

            mNotificationManager.Notify(notifId, notification); // the first is alert id like 0,1,3 etc. and "notify" is your notification

            notification.Sound = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
        }

        /// <summary>
        /// Shows the update-available notice with id 3. Tapping it starts UpdateActivity.
        /// </summary>
        public static void createNotification(string title, Context context)
        {
            NotificationManager mNotificationManager;
            const int notifId = 3;


            Notification notification = new Notification(Android.Resource.Drawable.StatSysUploadDone, title);
            notification.LedOnMS = 300; // 300 ms ledOn
            notification.LedOffMS = 1000; // 1000 ms ledOff
            notification.Flags = NotificationFlags.ShowLights;


            // UpdateActivity receives the extras payload and NotifID=3. NewTask allows the
            // activity to start outside an existing task.
            Intent notificationIntent = new Intent(context, typeof(UpdateActivity));
            notificationIntent.PutExtra("payload", "payload");
            notificationIntent.AddFlags(ActivityFlags.NewTask);
            notificationIntent.PutExtra("NotifID", notifId);


            // Uses request code 0 and flags 0. The system reuses an existing PendingIntent with an
            // equal intent, and in that case the extras of the existing one are kept.
            PendingIntent pendingNotificationIntent = PendingIntent.GetActivity(context, 0, notificationIntent, 0);



            mNotificationManager = ELActivity.pLastCreatedForm.GetSystemService(Context.NotificationService) as NotificationManager;

            notification.Icon = context.Resources.GetIdentifier("icon", "drawable", ELActivity.pLastCreatedForm.PackageName);
            notification.SetLatestEventInfo(context, "Mobile Track", "Neues Update ist verfügbar", null);
            notification.ContentIntent = pendingNotificationIntent; // <--- this are the actions on what an notification should do (for example navigate to MainActivity)

            

        mNotificationManager.Notify(notifId, notification); // the first is alert id like 0,1,3 etc. and "notify" is your notification

            notification.Sound = RingtoneManager.GetDefaultUri(RingtoneType.Notification);

        }

        /// <summary>
        /// Returns the unique identifier for the device.
        /// </summary>
        /// <returns>Returns the unique identifier for the device.</returns>
        public static string GetDeviceId()
        {
            // Reads Settings.Secure.AndroidId through PIApp.pContentResolver. Every service call
            // in this class sends this value as psIMEI, so whatever this method returns is how the
            // server identifies the device.
            string androidId = Settings.Secure.GetString(PIApp.pContentResolver, Settings.Secure.AndroidId);
            return androidId;
        }

        /// <summary>
        /// Clears the static form registries in PIForm and then ends the process. KillProcess runs
        /// whenever MyPid is positive, as it is for a running app; Environment.Exit(2) is the path
        /// for any other value.
        /// </summary>
        public static void ExitApp()
        {
            if (ELActivity.pLastCreatedForm != null)
            {
                ELActivity.pLastCreatedForm.AllLoadedForms();

                if (PIForm.m_awaitingPIForms != null && PIForm.m_awaitingPIForms.Count > 0)
                {
                    PIForm.m_awaitingPIForms.Clear();
                }
                if (PIForm.m_dicOpenActivities != null && PIForm.m_dicOpenActivities.Count > 0)
                {
                    PIForm.m_dicOpenActivities.Clear();
                }
            }

            // zum Schluss noch kill
            int mPid = Android.OS.Process.MyPid();
            if (mPid > 0)
            {
                Android.OS.Process.KillProcess(mPid);
            }
            else
            {
                System.Environment.Exit(2);
            }
        }

        public static string RegisterNotification()
        {
            return "";
        }

        /// <summary>
        /// Sends one position along with its accuracy, geo type and creation time. Errors are
        /// written to the console and return an empty string.
        /// </summary>
        public static string AddGeoTrackingCoordinatesWithType(int piGeoAccuracy, int piGeoType, int type, double Latitude, double Longitude, DateTime creationDate)
        {

            ELCryptograph crypt = new ELCryptograph();

            string intro = "";
            try
            {

                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());

                GUILayer.LANTEBEXComServiceX.CMTCSLGeoTrack geoTrack = new GUILayer.LANTEBEXComServiceX.CMTCSLGeoTrack();
                geoTrack.pdtCreation = creationDate;
                geoTrack.pdtCreationSpecified = true;
                geoTrack.pi4GeoAccuracy = piGeoAccuracy;
                geoTrack.pi4GeoAccuracySpecified = true;
                // Converting through decimal and formatting with en-GB guarantees a dot as the
                // separator, so 52.5167 is sent as "52.5167" even on a device set to a locale that
                // writes decimal commas.
                geoTrack.psLatitude = crypt.EncryptString(((decimal)Latitude).ToString(new CultureInfo("en-GB")));
                geoTrack.psLongitude = crypt.EncryptString(((decimal)Longitude).ToString(new CultureInfo("en-GB")));
                geoTrack.pi4GeoType = piGeoType;
                geoTrack.pi4GeoTypeSpecified = true;
                geoTrack.pi4AddToObject = 0;
                geoTrack.pi4AddToObjectSpecified = true;

                intro = service.AddGeoTrackingCoordinates(0, false, driver, geoTrack, "en");
                return crypt.DecryptString(intro);
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("Exception add Coordinates:" + ex.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// Decodes the log bytes as UTF-8 text and sends them encrypted in psDeviceInfoDoc. Returns
        /// true whenever the call completes; errors, including a null array, propagate as
        /// exceptions.
        /// </summary>
        public static bool SendLogFileToLANTEBEX(byte[] fileByteArray)
        {
            ELCryptograph crypt = new ELCryptograph();

            string inset = "";

            inset = Encoding.UTF8.GetString(fileByteArray, 0, fileByteArray.Length);

            GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
            service.Url = PIDevice.serviceUrl;

            GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
            driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());
            driver.psDeviceInfoDoc = crypt.EncryptString(inset);


            string sReturns = service.SendLogfileToLANTEBEX(0, false, driver, "en");
            crypt.DecryptString(sReturns);

            return true;
        }

        /// <summary>
        /// Registers by phone number with the package name, app version and OS release. Failures
        /// are swallowed and the empty result is still decrypted, so a caller cannot tell an error
        /// from an empty reply.
        /// </summary>
        public static string RegisterDeviceByPhoneNumberX(string sPushDeviceNumber, string phoneNumber)
        {
            ELCryptograph crypt = new ELCryptograph();
            string result = "";
            try
            {
                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());
                driver.psPhoneNumber = crypt.EncryptString(phoneNumber);
                driver.psPackageName = crypt.EncryptString(ELActivity.pLastCreatedForm.PackageName);

                driver.psPushDeviceNumber = crypt.EncryptString(sPushDeviceNumber);
                driver.psVersion = crypt.EncryptString(ELActivity.pLastCreatedForm.VersionNumber);
                driver.psAndroidVersion = crypt.EncryptString(PIDevice.AndroidBuildVersion());

                result = service.RegisterDeviceByPhoneNumberX(0, false, driver, "en");
            }
            catch (System.Exception exception)
            {
            }

            return crypt.DecryptString(result);
        }

        public static string GetSignersForTransportOrder(int iTransportOrderOId)
        {
            ELCryptograph crypt = new ELCryptograph();
            string sSettings = "";

            return crypt.DecryptString(sSettings);
        }

        public static string GetSigners()
        {
            ELCryptograph crypt = new ELCryptograph();
            string sSettings = "";

            return crypt.DecryptString(sSettings);
        }

        /// <summary>
        /// Sends the app version and maps the decrypted reply through GetReturnCode; for example
        /// &lt;result&gt;28&lt;/result&gt; becomes OUNoAppVersionIsAvailable. A failed call leaves
        /// the result at None.
        /// </summary>
        public static EResultCodes IsUpdateAvailable(string sVersionNumber)
        {
            EResultCodes erResult = EResultCodes.None;
            ELCryptograph crypt = new ELCryptograph();
            try
            {
                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());
                driver.psVersion = crypt.EncryptString(sVersionNumber);

                erResult = GetReturnCode(crypt.DecryptString(service.IsUpdateAvailable(0, false, driver, "en")));
            }
            catch (System.Exception exception)
            {
            }
            return erResult;
        }

        /// <summary>
        /// Calls GetOrdersForDriverWithTourStop for this device; isDBReady is not read. Errors are
        /// swallowed and the empty text is decrypted.
        /// </summary>
        public static string GetTourOrdersFromService(bool isDBReady)
        {
            ELCryptograph crypt = new ELCryptograph();

            string sOrdersXml = "";
            try
            {
                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());

                sOrdersXml = service.GetOrdersForDriverWithTourStop(0, false, driver, "en");
            }
            catch (System.Exception exception) { }

            return crypt.DecryptString(sOrdersXml);
        }

        /// <summary>
        /// Looks up a transport order by the scanned barcode, which is sent encrypted in
        /// psOrderTokens. Errors are swallowed.
        /// </summary>
        public static string GetTransportOrderWithSearchFromService(string scanBarcode)
        {
            ELCryptograph crypt = new ELCryptograph();

            string sOrdersXml = "";
            try
            {
                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());

                GUILayer.LANTEBEXComServiceX.CMTCSLTransportOrder order = new GUILayer.LANTEBEXComServiceX.CMTCSLTransportOrder();
                order.psOrderTokens = crypt.EncryptString(scanBarcode);

                sOrdersXml = service.GetTransportOrderWithNumber(0, false, driver, order, "en");
            }
            catch (System.Exception exception) { }

            return crypt.DecryptString(sOrdersXml);
        }

        /// <summary>
        /// Calls the same service operation, GetOrdersForDriverWithTourStop, as
        /// GetTourOrdersFromService, and handles errors the same way.
        /// </summary>
        public static string GetTourOrderWithIdFromService(bool isDBReady)
        {
            ELCryptograph crypt = new ELCryptograph();

            string sOrdersXml = "";
            try
            {
                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());

                sOrdersXml = service.GetOrdersForDriverWithTourStop(0, false, driver, "en");
            }
            catch (System.Exception exception) { }

            return crypt.DecryptString(sOrdersXml);
        }

        /// <summary>
        /// Converts an InternSLTransStatus into the service's CMTCSLTransportStatus and sends it.
        /// String fields are encrypted, integer fields are set together with their Specified flags,
        /// and signatures are turned into vector text by CSignaturePoints. Any error is swallowed
        /// and the empty reply is decrypted.
        /// </summary>
        public static string InsertStatusFromDevice(InternSLTransStatus transStatus)
        {
            ELCryptograph crypt = new ELCryptograph();
            string insert = "";

            try
            {
                TSPuStatus.CTSPuStatus pXML = new TSPuStatus.CTSPuStatus();

                TSPuStatus.CTSConsPuChange conXML = new TSPuStatus.CTSConsPuChange();

                GUILayer.LANTEBEXComServiceX.CMTCSLTransportStatus sltransStatus = new GUILayer.LANTEBEXComServiceX.CMTCSLTransportStatus();

                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());

                // Position changes are added to conXML only for normal statuses. For a customer
                // message status the change list stays empty, yet pslConsPuChange is still
                // assigned below.
                if (!transStatus.pbCustomerMessageStatus)
                {
                    if (transStatus.dictPostionChange.Count > 0)
                    {
                        foreach (KeyValuePair<int, int> pair in transStatus.dictPostionChange)
                        {
                            // Each dictionary entry becomes one CConsPuChangeData, built from the
                            // key and the value in that order.
                            conXML.lConsPuChangeData.Add(new CTSConsPuChange.CConsPuChangeData(pair.Key, pair.Value));
                        }
                    }
                }

                sltransStatus.pslConsPuChange = conXML.pslConsPuChange;

                // A tour stop id of 0 or less stays unspecified and is therefore not serialized.
                if (transStatus.pi4TourStopOId > 0)
                {
                    sltransStatus.pi4TourStopOId = transStatus.pi4TourStopOId;
                    sltransStatus.pi4TourStopOIdSpecified = true;
                }

                sltransStatus.pi4StatusParentType = (int)transStatus.eType;
                sltransStatus.pi4StatusParentTypeSpecified = true;
                sltransStatus.psReason = crypt.EncryptString(transStatus.psReason);
                sltransStatus.pslPuStatus = pXML.pslPuStatus;
                // The Specified flag mirrors the value itself, so false is never sent explicitly;
                // the service sees the field only when it is true.
                sltransStatus.pbCustomerMessageStatusSpecified = transStatus.pbCustomerMessageStatus;
                sltransStatus.pbCustomerMessageStatus = transStatus.pbCustomerMessageStatus;
                sltransStatus.pi4extraValue = transStatus.pi4extraValue;
                sltransStatus.pi4extraValueSpecified = true;
                sltransStatus.pi4extraValue2 = transStatus.pi4extraValue2;
                sltransStatus.pi4extraValue2Specified = true;
                sltransStatus.pi4i4GeoAccuracy = transStatus.pi4i4GeoAccuracy;
                sltransStatus.pi4i4GeoAccuracySpecified = true;
                sltransStatus.pi4i4GeoType = transStatus.pi4i4GeoType;
                sltransStatus.pi4i4GeoTypeSpecified = true;
                sltransStatus.psCreationDate = crypt.EncryptString(transStatus.psCreationDate);
                sltransStatus.psFinishOrderDate = crypt.EncryptString(transStatus.psCreationDate);
                sltransStatus.pslatitude = crypt.EncryptString(transStatus.pslatitude);
                sltransStatus.pslongitude = crypt.EncryptString(transStatus.pslongitude);
                sltransStatus.psLANTEBEXIds = crypt.EncryptString(transStatus.psLANTEBEXIds);
                sltransStatus.psStatusCode = crypt.EncryptString(transStatus.pssStatusCode);
                sltransStatus.psmessage = crypt.EncryptString(transStatus.psmessage);
                string psSignatureVector = "";
                string psSignatureDriverVector = "";

                // An empty recipient signature sends an encrypted empty vector. A non-empty one is
                // parsed by CSignaturePoints, and its pTXSignature text is sent. The driver
                // signature below follows the same rule.
                if (!string.IsNullOrEmpty(transStatus.psSignatureReceipient))
                {
                    PISignature.CSignaturePoints sigPoints = new PISignature.CSignaturePoints(transStatus.psSignatureReceipient);
                    psSignatureVector = sigPoints.pTXSignature;
                }
                sltransStatus.psSigner = crypt.EncryptString(transStatus.psSignerReceipient);
                sltransStatus.psSignatureVector = crypt.EncryptString(psSignatureVector);

                if (!string.IsNullOrEmpty(transStatus.psSignatureDriver))
                {
                    PISignature.CSignaturePoints sigPoints = new PISignature.CSignaturePoints(transStatus.psSignatureDriver);
                    psSignatureDriverVector = sigPoints.pTXSignature;
                }
                sltransStatus.psSignatureDriverName = crypt.EncryptString(transStatus.psSignerDriver);
                sltransStatus.psSignatureDriverVector = crypt.EncryptString(psSignatureDriverVector);

                insert = service.InsertStatusFromDevice(0, false, driver, sltransStatus, "en");
            }
            catch (System.Exception exception)
            {

            }

            return crypt.DecryptString(insert);
        }

        /// <summary>
        /// Checks a release number on its own: unlike the other calls, the driver object carries no
        /// device id here. Errors raise a Login error and return an empty string.
        /// </summary>
        public static string IsDriverRelNoValid(string releaseNumber)
        {
            ELCryptograph crypt = new ELCryptograph();

            try
            {
                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psReleaseNumber = crypt.EncryptString(releaseNumber);

                string result = service.IsDriverRelNoValid(0, false, driver, "en");

                return crypt.DecryptString(result);
            }
            catch (System.Exception exception)
            {
                PIDevice.pOnLoginError(new GUILayer.PIDevice(), new GUILayer.PIDevice.ErrorEventArgs(GUILayer.PIDevice.ErrorEventArgs.EDataType.Login, exception));
                return "";
            }
        }

        /// <summary>
        /// Checks whether a phone number may be used to log in, with the number as the only field
        /// sent. Errors raise a Login error and return an empty string.
        /// </summary>
        public static string IsDriverRelNoValidForPhonenumberLogin(string psSelectedPhoneNumber)
        {
            ELCryptograph crypt = new ELCryptograph();

            try
            {
                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psPhoneNumber = crypt.EncryptString(psSelectedPhoneNumber);

                string result = service.IsDriverValidForPhoneNumberLogin(0, false, driver, "en");

                return crypt.DecryptString(result);
            }
            catch (System.Exception exception)
            {
                PIDevice.pOnLoginError(new GUILayer.PIDevice(), new GUILayer.PIDevice.ErrorEventArgs(GUILayer.PIDevice.ErrorEventArgs.EDataType.Login, exception));
                return "";
            }
        }

        public static string GetOrdersFromService(bool isDBReady)
        {
            ELCryptograph crypt = new ELCryptograph();
            string sOrdersXml = "";

            return crypt.DecryptString(sOrdersXml);
        }

        /// <summary>
        /// Fetches messages for this device through GetMessageFromLANTEBEX; isDBReady is not read.
        /// Errors raise a Settings error and return an empty string.
        /// </summary>
        public static string GetMessagesFromService(bool isDBReady)
        {
            ELCryptograph crypt = new ELCryptograph();
            System.Console.WriteLine(crypt.EncryptString(PIDevice.GetDeviceId()));
            string sSettings = "";

            try
            {
                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());
                sSettings = service.GetMessageFromLANTEBEX(0, false, driver, "en");
            }
            catch (System.Exception exception)
            {
                PIDevice.pOnLoginError(new GUILayer.PIDevice(), new GUILayer.PIDevice.ErrorEventArgs(GUILayer.PIDevice.ErrorEventArgs.EDataType.Settings, exception));
                return "";
            }

            return crypt.DecryptString(sSettings);
        }

        /// <summary>
        /// Reads the whole backup file into memory, Base64-encodes it and sends it encrypted in
        /// psBackupZip. Base64 makes the payload about a third larger: a 3-byte file becomes 4
        /// characters. Any error, such as a missing file, yields an empty result that still passes
        /// through DecryptString.
        /// </summary>
        public static string SendBackupToLANTEBEX(string backupPath, string sInfo = "")
        {
            ELCryptograph crypt = new ELCryptograph();

            string result = "";
            try
            {
                MemoryStream memStream = new MemoryStream();
                FileStream dbFile = new FileStream(backupPath, FileMode.Open, FileAccess.Read);
                byte[] data = new byte[dbFile.Length];
                dbFile.Read(data, 0, (int)dbFile.Length);

                memStream.Write(data, 0, (int)dbFile.Length);
                string encrypt = Convert.ToBase64String(memStream.ToArray());

                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());
                driver.psBackupZip = crypt.EncryptString(encrypt);

                result = service.InsertBackupToLANTEBEX(0, false, driver, "en");

                dbFile.Close();
                memStream.Close();
            }
            catch (System.Exception ex)
            {
                result = "";
            }
            return crypt.DecryptString(result);
        }

        /// <summary>
        /// Marks orders as handled. The ids are joined with commas, so ["5","8"] becomes "5,8", and
        /// sent as plain text in psOrderTokens. The reply is returned as received, without
        /// DecryptString, and errors propagate. A null or empty list returns an empty string
        /// without any call.
        /// </summary>
        public static string UpdateTodoStatus(List<string> orderIds) 
        {
            ELCryptograph crypt = new ELCryptograph();
            StringBuilder sbIds = new StringBuilder();
            string ids = "";
            string sReturns = "";
            if (orderIds != null && orderIds.Count > 0)
            {
                foreach (string id in orderIds)
                {
                    sbIds.Append(id + ",");
                }

                // The list held at least one id and each append added a comma, so the builder is
                // never empty at this check.
                if (!string.IsNullOrEmpty(sbIds.ToString()))
                {
                    ids = sbIds.ToString().Substring(0, sbIds.ToString().Length - 1);
                    GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                    service.Url = PIDevice.serviceUrl;

                    GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                    driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());


                    service.Url = PIDevice.serviceUrl;

                    GUILayer.LANTEBEXComServiceX.CMTCSLTransportOrder order = new GUILayer.LANTEBEXComServiceX.CMTCSLTransportOrder();
                    order.psOrderTokens = ids;

                    return service.UpdateOrdersForDriver(0, false, driver, order, "en");


                }
            }
            return "";
        }

        public static string SendBMSStatusMessageToLANTEBEX(string message)
        {
            ELCryptograph crypt = new ELCryptograph();
            try
            {
                string encrypt = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(message));

                return "";
            }
            catch (System.Exception ex)
            {
                return "";
            }
        }

        public static string AddImageToLANTEBEX(string imagePath, int pOId, EImageType imageType, string dataDir)
        {
            ELCryptograph crypt = new ELCryptograph();
            string sReturns = "";

            return crypt.DecryptString(sReturns);
        }

        /// <summary>
        /// Uploads one stored image for the listed orders. imagePath is used as the image guid:
        /// EncodeImageToBase64String reads MobileTrackPics/Image_&lt;imagePath&gt;.jpg under
        /// dataDir. The image type is sent as its enum number, so Signature goes as "4". Errors
        /// return an empty string.
        /// </summary>
        public static string AddOrderImageToLANTEBEX(string imagePath, string sOrderOIds, int pOId, EImageType imageType, string description, string dataDir)
        {
            string psReturns = "";
            ELCryptograph crypt = new ELCryptograph();
            try
            {
                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());


                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLImage image = new GUILayer.LANTEBEXComServiceX.CMTCSLImage();

                // Trailing commas are removed one at a time, so "12,15,," becomes "12,15" and a
                // string of only commas becomes empty.
                while (sOrderOIds.EndsWith(","))
                {
                    sOrderOIds = sOrderOIds.Remove(sOrderOIds.Length - 1, 1);
                }

                image.psOrderTokens = crypt.EncryptString(sOrderOIds);

                string imageBase64 = null;
                imageBase64 = EncodeImageToBase64String(imagePath, dataDir);


                image.psImageBase64 = crypt.EncryptString(imageBase64);
                image.psDescription = crypt.EncryptString(description);
                image.psImageType = crypt.EncryptString(((int)imageType).ToString());

                psReturns = service.InsertShipmentImageToLANTEBEX(0, false, driver, image, "en");
            }
            catch (System.Exception ex) { return ""; }
            return crypt.DecryptString(psReturns);
        }

        public static string IsDriverAllowDyAssign()
        {
            ELCryptograph crypt = new ELCryptograph();
            return "";
        }

        public static string SendUnloadingScanMessageToLANTEBEX(string message, string transportOrderId)
        {
            ELCryptograph crypt = new ELCryptograph();
            try
            {
                string encrypt = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(message));

                return "";
            }
            catch (System.Exception ex)
            {
                return "";
            }
        }

        public static string SendLoadingScanMessageToLANTEBEX(string message, string statusCode, string transportOrderId)
        {
            ELCryptograph crypt = new ELCryptograph();
            try
            {
                string encrypt = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(message));
                return "";
            }
            catch (System.Exception ex)
            {
                return "";
            }
        }

        public static string SendMessageToLANTEBEX(string message)
        {
            ELCryptograph crypt = new ELCryptograph();
            try
            {
                string encrypt = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(message));
                return "";
            }
            catch (System.Exception ex)
            {
                return "";
            }
        }

        public static string SendStatusToLANTEBEX(string status, string sLANTEBEXIds, double latitude, double longitude, string statusCode, int extraValue, float accuracy, int type)
        {
            ELCryptograph crypt = new ELCryptograph();
            try
            {
                string encrypt = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(status));

                return "";
            }
            catch (System.Exception ex)
            {
                return "";
            }
        }

        public static string SendAutomotiveScanMessageToLANTEBEX(string message,
                string sLANTEBEXIds,
                double latitude,
                double longitude,
                string statusCode,
                float accuracy, int type)
        {
            ELCryptograph crypt = new ELCryptograph();

            try
            {
                string encrypt = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(message));

                return "";
            }
            catch (System.Exception ex)
            {
                return "";
            }
        }

        public static string SendScanMessageToLANTEBEX(string message,
                string sLANTEBEXIds,
                double latitude,
                double longitude,
                string statusCode,
                float accuracy, int type)
        {
            ELCryptograph crypt = new ELCryptograph();

            try
            {
                string encrypt = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(message));
                return "";
            }
            catch (System.Exception ex)
            {
                return "";
            }
        }

        public static string UpdateDeviceNotificationNumber(string notNumber)
        {
            ELCryptograph crypt = new ELCryptograph();

            return ""; 
        }

        public static string RegisterDeviceNewSecure(string barcode, string registrationId)
        {
            ELCryptograph crypt = new ELCryptograph();
            string result = "";

            try
            {
                // Same push-token branch as in RegisterDevice: an empty token only writes a
                // console line, and a failure while updating a present token is raised as a Login
                // error.
                if (string.IsNullOrEmpty(registrationId))
                {
                    System.Console.WriteLine("Service Not registered...");
                }
                else
                {
                    try
                    {
                        UpdateDeviceNotificationNumber(registrationId);
                        System.Console.WriteLine("Service Already Registered: " + registrationId);
                    }
                    catch (System.Exception exception)
                    {
                        PIDevice.pOnLoginError(new GUILayer.PIDevice(), new GUILayer.PIDevice.ErrorEventArgs(GUILayer.PIDevice.ErrorEventArgs.EDataType.Login, exception));
                    }
                }

                return crypt.DecryptString(result);
            }
            catch (System.Exception exception)
            {
                PIDevice.pOnLoginError(new GUILayer.PIDevice(), new GUILayer.PIDevice.ErrorEventArgs(GUILayer.PIDevice.ErrorEventArgs.EDataType.Login, exception));
                return "";
            }
        }

        /// <summary>
        /// Sends the device info document's inner XML, UTF-8 and Base64 encoded and then encrypted,
        /// and asks for the driver through GetDriverWithOU. On failure a Login error is raised and
        /// execution continues to decrypt the empty result. A null document throws inside the try
        /// and is handled the same way.
        /// </summary>
        public static string GetDriver(XmlDocument deviceInfoDoc)
        {
            ELCryptograph crypt = new ELCryptograph();

            string result = "";
            try
            {
                string encrypt = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(deviceInfoDoc.InnerXml));

                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psDeviceInfoDoc = crypt.EncryptString(encrypt);
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());

                result = service.GetDriverWithOU(0, false, driver, "en");
            }
            catch (System.Exception exception)
            {
                PIDevice.pOnLoginError(new GUILayer.PIDevice(), new GUILayer.PIDevice.ErrorEventArgs(GUILayer.PIDevice.ErrorEventArgs.EDataType.Login, exception));
            }

            return crypt.DecryptString(result);
        }

        /// <summary>
        /// Asks whether the driver on this device is authorized, identifying the device only
        /// through GetDeviceId. Errors raise a Login error and return an empty string.
        /// </summary>
        public static string IsDriverAuthorized(string deviceToken)
        {
            ELCryptograph crypt = new ELCryptograph();

            try
            {
                GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                service.Url = PIDevice.serviceUrl;

                GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());

                string re = service.IsDriverAuhorized(0, false, driver, "en");
                return crypt.DecryptString(re);
            }
            catch (System.Exception exception)
            {
                PIDevice.pOnLoginError(new GUILayer.PIDevice(), new GUILayer.PIDevice.ErrorEventArgs(GUILayer.PIDevice.ErrorEventArgs.EDataType.Login, exception));
                return "";
            }
        }

        /// <summary>
        /// Joins message ids with commas, so ["4","9"] becomes "4,9", and sends them encrypted in
        /// psDeviceInfoDoc. A null or empty list returns an empty string without any call; service
        /// errors raise a Login error.
        /// </summary>
        public static string UpdateMessageTodoStatus(List<string> messageIds) 
        {
            ELCryptograph crypt = new ELCryptograph();
            StringBuilder sbIds = new StringBuilder();

            if (messageIds != null && messageIds.Count > 0)
            {
                foreach (string id in messageIds)
                {
                    sbIds.Append(id + ",");
                }

                string ids = sbIds.ToString().Substring(0, sbIds.ToString().Length - 1);

                try
                {
                    GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX service = new GUILayer.LANTEBEXComServiceX.CMTCComServiceCrX();
                    service.Url = PIDevice.serviceUrl;

                    GUILayer.LANTEBEXComServiceX.CMTCSLDriver driver = new GUILayer.LANTEBEXComServiceX.CMTCSLDriver();
                    driver.psIMEI = crypt.EncryptString(PIDevice.GetDeviceId());

                    driver.psDeviceInfoDoc = crypt.EncryptString(ids);

                    string re = service.UpdateMessagesForDriver(0, false, driver, "en");

                    return crypt.DecryptString(re);
                }
                catch (System.Exception exception)
                {
                    PIDevice.pOnLoginError(new GUILayer.PIDevice(), new GUILayer.PIDevice.ErrorEventArgs(GUILayer.PIDevice.ErrorEventArgs.EDataType.Login, exception));
                    return "";
                }
            }
            else
            {
                return "";
            }
        }

        #region Honeywell Stuff

        public static string SendAlriraStatusToLANTEBEX(string transportOrderOId,
                                                       double coordLatitude,
                                                       double coordLongitude,
                                                       string statusCode,
                                                       float accuracy, int providerType, string realizationDate)
        {
            ELCryptograph crypt = new ELCryptograph();

            return "";
        }

        #endregion Honeywell Stuff

        public static string GetManuellOrdersFromService(bool isDBReady, string psManuellSearch)
        {
            ELCryptograph crypt = new ELCryptograph();

            string sOrdersXml = "";

            return crypt.DecryptString(sOrdersXml);
        }

        public static void GetUpdate(Action<byte[]> FileAction)
        {
        }

        #region Preferences

        /// <summary>
        /// Stores a bool, int or string under preferenceName in a fixed private preference file and
        /// commits synchronously. Any other type, such as a long or null, writes nothing, yet
        /// Commit still runs.
        /// </summary>
        public static void SetPreference(string preferenceName, object prefValue)
        {
            ISharedPreferences preferences = Application.Context.GetSharedPreferences("com.fennenix.mobile.MobileTrack_preferences", FileCreationMode.Private);

            ISharedPreferencesEditor editor = preferences.Edit();
            if (prefValue is bool)
            {
                editor.PutBoolean(preferenceName, (bool)prefValue);
            }

            if (prefValue is int)
            {
                editor.PutInt(preferenceName, (int)prefValue);
            }

            if (prefValue is string)
            {
                editor.PutString(preferenceName, (string)prefValue);
            }
            editor.Commit();

        }

        /// <summary>
        /// Reads a value by its type name. A string preference returns null when unset. A bool uses
        /// true as its default only when defaultType is exactly "true"; any other text means false.
        /// An int parses defaultType, so "5" gives 5 and non-numeric text throws FormatException.
        /// Any other prefType returns an empty string.
        /// </summary>
        public static object GetPreference(string preferenceName, string prefType, string defaultType)
        {
            ISharedPreferences preferences = Application.Context.GetSharedPreferences("com.fennenix.mobile.MobileTrack_preferences", FileCreationMode.Private);
            if (prefType == "string")
            {
                return preferences.GetString(preferenceName, null);
            }
            if (prefType == "bool")
            {
                bool retVal = false;
                if (defaultType == "true")
                {
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                return preferences.GetBoolean(preferenceName, retVal);
            }
            if (prefType == "int")
            {
                // SetPreference stores ints with PutInt, so they are read back as ints.
                return preferences.GetInt(preferenceName, int.Parse(defaultType));
            }

            return "";
        }


        #endregion Preferences

        #endregion
        public static void SetOrderEvent(PIForm frm)
        {
        }

        /// <summary>
        /// Returns the form's underlying m_form as the context for platform calls.
        /// </summary>
        public static Context GetMainContext(PIForm frm)
        {
            return frm.m_form;
        }

        /// <summary>
        /// Returns the order string extra of the intent, or null when the intent has no extras or
        /// no such key; a found value is also echoed to the console.
        /// </summary>
        public string GetBundleExtras(Intent mainIntent)
        {
            string strFirstLevelOrder = null;
            {
                Bundle extras = mainIntent.Extras;
                if (extras != null)
                {
                    strFirstLevelOrder = extras.GetString("order");
                    if (strFirstLevelOrder != null)
                    {
                        System.Console.WriteLine(strFirstLevelOrder);
                    }
                }
                return strFirstLevelOrder;
            }
        }

        #region Logline
        /// <summary>
        /// Writes an Info entry under the tag MTRACK. sFormat goes through string.Format, so
        /// literal braces in it must be doubled or the call throws FormatException.
        /// </summary>
        public static void LogLine(string sFormat, params object[] args)
        {
            Android.Util.Log.WriteLine(Android.Util.LogPriority.Info, "MTRACK", string.Format(sFormat, args));
        }
        #endregion

        /// <summary>
        /// Maps each level to a log priority under the tag MTRACK. Exception is logged at Error
        /// priority, and All matches no branch, so nothing is written for it.
        /// </summary>
        public static void LogMessage(EDebugLogLevel logLevel, string sFormat, params object[] args)
        {
            if (logLevel == EDebugLogLevel.Info)
            {
                Android.Util.Log.WriteLine(Android.Util.LogPriority.Info, "MTRACK", string.Format(sFormat, args));
            }
            else if (logLevel == EDebugLogLevel.Debug)
            {
                Android.Util.Log.WriteLine(Android.Util.LogPriority.Debug, "MTRACK", string.Format(sFormat, args));
            }
            else if (logLevel == EDebugLogLevel.Error)
            {
                Android.Util.Log.WriteLine(Android.Util.LogPriority.Error, "MTRACK", string.Format(sFormat, args));
            }
           else if (logLevel == EDebugLogLevel.Exception)
            {
                Android.Util.Log.WriteLine(Android.Util.LogPriority.Error, "MTRACK", string.Format(sFormat, args));
            }
           else if (logLevel == EDebugLogLevel.Warning)
            {
                Android.Util.Log.WriteLine(Android.Util.LogPriority.Warn, "MTRACK", string.Format(sFormat, args));
            }
        }

        #region Resolution Methods
        /// <summary>
        /// Converts dp to pixels using the display density and rounds half up by adding 0.5 before
        /// truncating. For example, 10 dp at density 1.5 gives 15.0 + 0.5 = 15.5, which truncates
        /// to 15; at density 2.625 it gives 26.25 + 0.5, which truncates to 26.
        /// </summary>
        public static int GetValueForDP(int dp)
        {
            float scale = PIResources.DisplayMetrics.Density;
            return (int)(((float)dp * scale) + 0.5f);
        }

        /// <summary>
        /// Treats i4Pixel as a dip value and returns pixels through ApplyDimension, without
        /// rounding; 10 at density 2.0 gives 20.0.
        /// </summary>
        public static float GetDP(int i4Pixel)
        {
            float retVal = Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, i4Pixel, PIResources.DisplayMetrics);
            return retVal;
        }

        /// <summary>
        /// Scales by DensityDpi over the 160 dpi baseline and truncates. 10 at 240 dpi is 10 * 1.5
        /// = 15, and 10 at 420 dpi is 26.25, returned as 26.
        /// </summary>
        public static int GetPixel(float i4DPUnit)
        {
            int retVal = (int)(i4DPUnit * ((double)PIResources.DisplayMetrics.DensityDpi / 160.0));
            return retVal;
        }
        #endregion

        #region GPS

        /// <summary>
        /// Picks the first enabled provider that matches the accuracy and power criteria. It
        /// requests updates every requestTime ms with no minimum distance, delivered to a new
        /// CGPSListener that stores each location in m_lastLocation. With no matching provider the
        /// name is empty; if the request throws, the error is logged and StopLocator runs. After
        /// registering, it calls CreateAppGPSIconInStatusBar to set up the notification state the
        /// listener uses.
        /// </summary>
        public static void StartLocator(Accuracy accuracy, Power power, long requestTime)
        {
            m_locMgr = ELActivity.pLastCreatedForm.GetSystemService(Context.LocationService) as LocationManager;

            Criteria locationCriteria = new Criteria();
            locationCriteria.Accuracy = accuracy;
            locationCriteria.PowerRequirement = power;

            IList<string> acceptableLocationProviders = m_locMgr.GetProviders(locationCriteria, true);

            if (acceptableLocationProviders.Any())
            {
                _locationProvider = acceptableLocationProviders.First();
            }
            else
            {
                _locationProvider = string.Empty;
            }

            try
            {
                m_locMgr.RequestLocationUpdates(_locationProvider, requestTime, 0, new CGPSListener());
                CreateAppGPSIconInStatusBar(m_locMgr);
            }
            catch (System.Exception exception)
            {
                System.Console.WriteLine("error requestlocationupdates:" + exception.StackTrace);
                StopLocator();
            }
        }

        /// <summary>
        /// Sets mNotificationManager and resets lastStatus to None; UpdateGPSIcon reads both, so
        /// this must run before the first location update arrives. currentLoactionProvider records
        /// the best enabled provider under no criteria, which can differ from the provider actually
        /// requested.
        /// </summary>
        public static void CreateAppGPSIconInStatusBar(LocationManager loc)
        {

            mNotificationManager = ((NotificationManager)ELActivity.pLastCreatedForm.GetSystemService(Context.NotificationService));
            lastStatus = EGPSPower.None;

            Criteria locationCriteria = new Criteria();
            locationCriteria.Accuracy = Accuracy.NoRequirement;
            locationCriteria.PowerRequirement = Power.NoRequirement;
            currentLoactionProvider = loc.GetBestProvider(locationCriteria, true);

        }

        /// <summary>
        /// Switches to the given provider with minTime and minDistance both 0, so updates arrive as
        /// fast as the provider delivers them. Errors are only written to the console.
        /// </summary>
        public void UpdateLoactionManager(string provider, LocationManager loc)
        {
            try
            {
                currentLoactionProvider = provider;
                _locationProvider = provider;

                loc.RequestLocationUpdates(provider, 0, 0, new CGPSListener());


            }
            catch (System.Exception exception)
            {
                System.Console.WriteLine("Exception Update Location manager:" + exception.StackTrace);
            }
        }

        public static void StopLocator()
        {
        }


        /// <summary>
        /// Returns the last location received by CGPSListener, or null before the first update.
        /// </summary>
        public static Android.Locations.Location GetLoc()
        {
            return m_lastLocation;
        }

        /// <summary>
        /// Copies the last location into PIGeoCoordinateData, with provider type 1 for gps and 2
        /// for any other provider such as network. Each value is logged. Returns null until a first
        /// update has arrived.
        /// </summary>
        public static PIGeoCoordinateData GetLocation()
        {
            if (m_lastLocation != null)
            {
                PIGeoCoordinateData result = new PIGeoCoordinateData();
                result.psLatitude = m_lastLocation.Latitude;
                result.psLongitude = m_lastLocation.Longitude;
                result.pfAccuracy = m_lastLocation.Accuracy;
                result.piProviderType = (m_lastLocation.Provider == "gps") ? 1 : 2;

                LogLine("CoordinateLatitude=" + result.psLatitude, new object[0]);
                LogLine("CoordinateLongitude=" + result.psLongitude, new object[0]);
                LogLine("Accuracy=" + result.pfAccuracy, new object[0]);
                LogLine("Provider=" + result.piProviderType, new object[0]);

                return result;
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Listener handed to location requests. Only location changes are handled: each non-null
        /// location becomes the shared m_lastLocation and refreshes the status-bar notification.
        /// </summary>
        private class CGPSListener : Java.Lang.Object, ILocationListener
        {
            public void OnLocationChanged(Location location)
            {
                if (location != null)
                {
                    PIDevice.m_lastLocation = location;
                    UpdateGPSIcon(location);
                }
            }

            public void OnProviderDisabled(string provider)
            {
            }

            public void OnProviderEnabled(string provider)
            {
            }

            public void OnStatusChanged(string provider, Availability status, Bundle extras)
            {
            }

            /// <summary>
            /// Posts an ongoing notification with id 1 that rates accuracy in metres: above 200 is
            /// red, above 30 is yellow, and 30 or below is green. Because the id is shared, each
            /// post replaces the previous one. For example, 250 takes only the first branch, 80
            /// takes the second, and 20 skips both and takes the third. Each post happens only when
            /// lastStatus differs from that level.
            /// </summary>
            public void UpdateGPSIcon(Location loc)
            {
                if (loc.Accuracy > 200)
                {
                    if (lastStatus != EGPSPower.Low)
                    {
                        int mNotificationId = 1;
                        mNotifyBuilder = new NotificationCompat.Builder(ELActivity.pLastCreatedForm.ApplicationContext)
                        .SetContentTitle("GPS Signalstärke")
                        .SetContentText("Das GPS Signal ist sehr schlecht.")
                        .SetSmallIcon(PIResources.GetDrawableResource("imagegpsred"));
                        mNotifyBuilder.SetOngoing(true);
                        mNotificationManager.Notify(mNotificationId, mNotifyBuilder.Build());
                    }
                }
                else if (loc.Accuracy > 30 && lastStatus != EGPSPower.Middle)
                {
                    int mNotificationId = 1;
                    mNotifyBuilder = new NotificationCompat.Builder(ELActivity.pLastCreatedForm.ApplicationContext)
                    .SetContentTitle("GPS Signalstärke")
                    .SetContentText("Das GPS Signal ist ausreichend.")
                    .SetSmallIcon(PIResources.GetDrawableResource("imagegpsyellow"));
                    mNotifyBuilder.SetOngoing(true);
                    mNotificationManager.Notify(mNotificationId, mNotifyBuilder.Build());
                }

                if (loc.Accuracy <= 30 && lastStatus != EGPSPower.High)
                {
                    int mNotificationId = 1;
                    mNotifyBuilder = new NotificationCompat.Builder(ELActivity.pLastCreatedForm.ApplicationContext)
                    .SetContentTitle("GPS Signalstärke")
                    .SetContentText("Das GPS Signal ist sehr gut.")
                    .SetSmallIcon(PIResources.GetDrawableResource("imagegpsgreen"));
                    mNotifyBuilder.SetOngoing(true);
                    mNotificationManager.Notify(mNotificationId, mNotifyBuilder.Build());
                }
            }
        }

        public enum EAccuracy
        {
            Low,
            High,
        }

        #region Navigation

        /// <summary>
        /// Navigiere zu Koordinate (in Google Maps) oder Adresse (per Navigon).
        /// Open points in navigation app for order
        /// </summary>
        public static void NavigateToLoaction(PIForm caller, string city, string street, string plz, int naviType)
        {
            // naviType 1 hands a free-text address, built as street, a comma, postcode, a space
            // and city, to an external navigation app through a custom action; if no app handles
            // it, a warning box is shown. naviType 2 does nothing.
            if (naviType == 1)// Navigon
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(street);
                sb.Append(", ");
                sb.Append(plz);
                sb.Append(" ");
                sb.Append(city);
                try
                {
                    var addressExtra = "free_text_address";
                    Intent intent = new Intent("android.intent.action.navigon.START_PUBLIC");
                    intent.PutExtra(addressExtra, sb.ToString());
                    caller.m_form.StartActivity(intent);
                }
                catch (System.Exception ex)
                {
                    caller.MessageBox("Fehler", "Navigationssoftware Navigon nicht gefunden", EMessageBoxButtons.Ok, "warning", null, false, false, null, -1, null);
                }
            }
            else if (naviType == 2)// Google maps
            {

            }
            else
            {
                try
                {
                    // Any other naviType geocodes the address to at most one result and opens a
                    // google.navigation: URI with its coordinates. Commas are replaced by dots, so
                    // a locale that writes 48,137 still yields 48.137. If geocoding finds nothing
                    // or throws, the address text itself becomes the query.
                    Geocoder gc = new Geocoder(ELActivity.pLastCreatedForm.BaseContext, Java.Util.Locale.Default);
                    IList<Address> ad = gc.GetFromLocationName(street + " " + plz + " " + city, 1);
                    if (ad != null && ad.Count > 0)
                    {
                        try
                        {
                            Android.Net.Uri gmmIntentUri = Android.Net.Uri.Parse("google.navigation:q=" + ad[0].Latitude.ToString().Replace(",", ".") + "," + ad[0].Longitude.ToString().Replace(",", "."));
                            var intent = new Intent(Intent.ActionView, gmmIntentUri);
                            caller.m_form.StartActivity(intent);
                        }
                        catch (System.Exception ex)
                        {
                            Android.Net.Uri gmmIntentUri = Android.Net.Uri.Parse("google.navigation:q=" + street + " " + plz + city);
                            var intent = new Intent(Intent.ActionView, gmmIntentUri);
                            caller.m_form.StartActivity(intent);
                        }
                    }
                    else
                    {
                        Android.Net.Uri gmmIntentUri = Android.Net.Uri.Parse("google.navigation:q=" + street + " " + plz + city);
                        var intent = new Intent(Intent.ActionView, gmmIntentUri);
                        caller.m_form.StartActivity(intent);
                    }
                }
                catch (System.Exception ex)
                {
                    Android.Net.Uri gmmIntentUri = Android.Net.Uri.Parse("google.navigation:q=" + street + " " + plz + city);
                    var intent = new Intent(Intent.ActionView, gmmIntentUri);
                    caller.m_form.StartActivity(intent);
                }
            }
        }

        #endregion

        #region HoneywellBarcode
        /// <summary>
        /// Launches an external scanner activity by explicit component and passes the value extra
        /// to BarcodeRead on success, or null when canceled. A bright-screen wake lock keeps the
        /// display on during scanning and is released in the result handler.
        /// </summary>
        public static void ReadHoneywellBarcodes(PIForm caller, Action<string> BarcodeRead)
        {
            PowerManager.WakeLock m_wl = null;

            Intent intent = new Intent("android.intent.action.PICK");
            intent.SetComponent(new ComponentName("com.honeywell.samples.decodesampleactivity", "com.honeywell.samples.decodesampleactivity.ScanDemoMainActivity"));
            intent.AddCategory("android.intent.category.LAUNCHER");
            intent.SetFlags(ActivityFlags.SingleTop);

            // The variable is declared before the lambda so the lambda can unsubscribe itself.
            // Removing onActivityResult.Invoke works because a delegate made from the same Invoke
            // method on the same target compares equal to the one that was added.
            Action<int, Result, Intent> onActivityResult = null;
            onActivityResult = (int iRequestCode, Result eResultCode, Intent data) =>
            {
                // The request code is not checked, so any result delivered to caller.m_form while
                // this handler is attached is taken as the scan result.
                if (eResultCode != Result.Canceled)
                {
                    BarcodeRead(data.GetStringExtra("value"));
                }
                else
                {
                    BarcodeRead(null);
                }
                m_wl.Release();
                caller.m_form.ActivityResult -= onActivityResult.Invoke;
            };
            PowerManager pm = (PowerManager)ELActivity.pLastCreatedForm.GetSystemService(Context.PowerService);
            m_wl = pm.NewWakeLock(WakeLockFlags.ScreenBright, "MOBILE TRACK");
            m_wl.Acquire();
            caller.m_form.StartActivityForResult(intent, 10);
            caller.m_form.ActivityResult += onActivityResult.Invoke;

        }

        #endregion

        #region BarcodeMethods
        /// <summary>
        /// In dieser Methode müssen alle Schnittstelle implementiert werden,
        /// die für das Betätigen des Barcodescanners verwendet werden.
        /// </summary>
        public static void ReadBarcodes(PIForm caller, Action<string> BarcodeRead, int i4Volume = 1, EBarcodeTypes eBarcodeTypes = EBarcodeTypes.All1D)
        {
            // Follows the same flow as the other scanner method but targets a different scanner
            // component, passing beepVolume (0, 1 or 2) and allowedBarcodeTypes, an EBarcodeTypes
            // bit mask. The default, All1D, allows every 1D type.
            PowerManager.WakeLock m_wl = null;

            Intent intent = new Intent("android.intent.action.PICK");
            intent.SetComponent(new ComponentName("com.fennenix.barcodescanner", "com.fennenix.barcodescanner.MainForm"));
            intent.AddCategory("android.intent.category.LAUNCHER");
            intent.SetFlags(ActivityFlags.SingleTop);
            intent.PutExtra("beepVolume", i4Volume);                 // 0/1/2
            intent.PutExtra("allowedBarcodeTypes", (int)eBarcodeTypes);


            Action<int, Result, Intent> onActivityResult = null;
            onActivityResult = (int iRequestCode, Result eResultCode, Intent data) =>
            {
                if (eResultCode != Result.Canceled)
                {
                    BarcodeRead(data.GetStringExtra("value"));
                }
                else
                {
                    BarcodeRead(null);
                }
                m_wl.Release();
                caller.m_form.ActivityResult -= onActivityResult.Invoke;
            };

            PowerManager pm = (PowerManager)ELActivity.pLastCreatedForm.GetSystemService(Context.PowerService);
            m_wl = pm.NewWakeLock(WakeLockFlags.ScreenBright, "MOBILE TRACK");
            m_wl.Acquire();
            caller.m_form.StartActivityForResult(intent, 10);
            caller.m_form.ActivityResult += onActivityResult.Invoke;


        }

        /// <summary>
        /// Works like ReadBarcodes but takes no wake lock and defaults to All2D.
        /// </summary>
        public static void ReadQRBarcodes(PIForm caller, Action<string> BarcodeRead, int i4Volume = 1, EBarcodeTypes eBarcodeTypes = EBarcodeTypes.All2D)
        {
            Intent intent = new Intent("android.intent.action.PICK");
            intent.SetComponent(new ComponentName("com.fennenix.barcodescanner", "com.fennenix.barcodescanner.MainForm"));
            intent.AddCategory("android.intent.category.LAUNCHER");
            intent.SetFlags(ActivityFlags.SingleTop);
            intent.PutExtra("beepVolume", i4Volume);                 // 0/1/2
            intent.PutExtra("allowedBarcodeTypes", (int)eBarcodeTypes);

            Action<int, Result, Intent> onActivityResult = null;
            onActivityResult = (int iRequestCode, Result eResultCode, Intent data) =>
            {
                if (eResultCode != Result.Canceled)
                {
                    BarcodeRead(data.GetStringExtra("value"));
                }
                else
                {
                    BarcodeRead(null);
                }
                caller.m_form.ActivityResult -= onActivityResult.Invoke;
            };

            caller.m_form.StartActivityForResult(intent, 10);
            caller.m_form.ActivityResult += onActivityResult.Invoke;
        }

        #endregion

        #region HasInternet
        /// <summary>
        /// Returns true only when an active network is connected and an HTTP request to surl
        /// answers 200 within the 2000 ms connect timeout. Any other status code, no network, or
        /// any exception gives false. The StrictMode change allows this network access on the
        /// calling thread, including the main thread, and it stays in effect for that thread
        /// afterwards.
        /// </summary>
        public static bool isConnected(string surl)
        {
            StrictMode.SetThreadPolicy(new StrictMode.ThreadPolicy.Builder().PermitAll().Build());

            try
            {
                ConnectivityManager cm = (ConnectivityManager)ELActivity.pLastCreatedForm.GetSystemService("connectivity");
                NetworkInfo nif = cm.ActiveNetworkInfo;

                if (nif != null && nif.IsConnected)
                {
                    HttpURLConnection urlc = (HttpURLConnection)(new Java.Net.URL(surl).OpenConnection());
                    urlc.ConnectTimeout = 2000;
                    urlc.SetRequestProperty("Connection", "close");
                    urlc.Connect();

                    if (urlc.ResponseCode == HttpStatus.Ok)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("" + e.Message);
            }

            return false;
        }
        #endregion HasInternet



        #region FriendlyCamera

        /// <summary>
        /// Starts the camera so that it writes a JPEG to MobileTrackPics/Image_&lt;guid&gt;.jpg on
        /// external storage, then passes the guid to PictureRead on success or null when canceled.
        /// The guid and the file are kept in the static testGuid and _file, so only one capture may
        /// be in progress at a time; a second call overwrites them before the first returns.
        /// </summary>
        public static void GetPicture(PIForm caller, Action<string> PictureRead)
        {
            Intent intent = new Intent(MediaStore.ActionImageCapture);

            Java.IO.File baseSDCardDir = new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, "MobileTrackPics");
            if (!baseSDCardDir.Exists())
            {
                baseSDCardDir.Mkdirs();
            }

            testGuid = System.Guid.NewGuid().ToString();
            _file = new Java.IO.File(baseSDCardDir, String.Format("Image_{0}.jpg", testGuid));
            intent.PutExtra(MediaStore.ExtraOutput, Android.Net.Uri.FromFile(_file));
            Action<int, Result, Intent> onActivityResult = null;
            onActivityResult = (int iRequestCode, Result eResultCode, Intent data) =>
            {
                // Only result Ok with request code 255 counts as success, and the media scan
                // broadcast makes the new file visible to gallery apps. A result that is neither
                // that nor Canceled leaves the handler attached.
                if (eResultCode == Result.Ok && iRequestCode == 255)
                {
                    Intent mediaScanIntent = new Intent("android.intent.action.MEDIA_SCANNER_SCAN_FILE");
                    Android.Net.Uri contentUri = Android.Net.Uri.FromFile(_file);
                    mediaScanIntent.SetData(contentUri);
                    ELActivity.pLastCreatedForm.SendBroadcast(mediaScanIntent);
                    PictureRead(testGuid);
                    caller.m_form.ActivityResult -= onActivityResult.Invoke;
                }
                else
                {
                    if (eResultCode == Result.Canceled)
                    {
                        PictureRead(null);
                        caller.m_form.ActivityResult -= onActivityResult.Invoke;
                    }
                }
            };
            caller.m_form.StartActivityForResult(intent, 255);
            caller.m_form.ActivityResult += onActivityResult.Invoke;
        }

        /// <summary>
        /// Deletes Image_&lt;guid&gt;.jpg from MobileTrackPics under the external storage root and
        /// returns whether it was removed; an absent file also gives false. GetImageFromDevice and
        /// EncodeImageToBase64String look under dataDir instead.
        /// </summary>
        public static bool DeleteImageFromGallery(string imageGuid)
        {
            var dir = new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, "MobileTrackPics");
            _file = new Java.IO.File(dir, String.Format("Image_{0}.jpg", imageGuid));
            return _file.Delete();
        }

        /// <summary>
        /// Draws the current short date and short time, joined by an underscore, in blue text of
        /// size 35 near the top-left corner. The baseline sits at 15 plus the measured width of yY.
        /// </summary>
        private static void AddTimeStamp(Android.Graphics.Canvas cs)
        {
            DateTime ds = DateTime.Now;
            Paint tPaint = new Paint();
            tPaint.TextSize = 35;
            tPaint.Color = Color.Blue;
            tPaint.SetStyle(Paint.Style.Fill);
            float height = tPaint.MeasureText("yY");
            cs.DrawText(ds.ToShortDateString() + "_" + ds.ToShortTimeString(), 20, height + 15, tPaint);
        }

        /// <summary>
        /// Flattens the signature onto a white canvas, adds the timestamp, compresses it to JPEG at
        /// quality 100, encrypts the bytes with EncryptFile and writes them to
        /// MobileTrackPics/Signature_&lt;guid&gt;.jpg under dataDir. The file holds cipher text
        /// despite its extension, and EncodeSignatureImageToBase64 reverses it with DecrypFile.
        /// Returns the full path.
        /// </summary>
        public static string SaveSignatureScreenshotToDevice(Android.Graphics.Bitmap bitmap, string dataDir)
        {
            Android.Graphics.Bitmap b = Android.Graphics.Bitmap.CreateBitmap(bitmap.Width, bitmap.Height, Android.Graphics.Bitmap.Config.Argb4444);
            Android.Graphics.Canvas cs = new Android.Graphics.Canvas(b);

            // Painting white first turns transparent parts of the signature white, since JPEG has
            // no alpha channel.
            cs.DrawColor(Android.Graphics.Color.White);
            cs.DrawBitmap(bitmap, 0, 0, null);

            AddTimeStamp(cs);

            var dir = new Java.IO.File(dataDir, "MobileTrackPics");

            MemoryStream memory = new MemoryStream();

            b.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 100, memory);
            byte[] encrypt = memory.ToArray();

            ELCryptograph crypt = new ELCryptograph();

            byte[] data = crypt.EncryptFile(encrypt);

            if (!dir.Exists())
            {
                dir.Mkdirs();
            }

            // A new guid for each call gives every signature its own file; it also overwrites the
            // shared testGuid.
            testGuid = System.Guid.NewGuid().ToString();
            string path = dir + Java.IO.File.Separator + String.Format("Signature_{0}.jpg", testGuid);
            FileStream fo = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            fo.Write(data, 0, data.Length);
            fo.Flush();
            fo.Close();

            return path;
        }

        /// <summary>
        /// Copies in chunks of 32 * 1024 = 32,768 bytes until Read returns 0. Neither stream is
        /// flushed or closed here.
        /// </summary>
        public static void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[32 * 1024];
            int read;
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
            }
        }

        /// <summary>
        /// Loads Image_&lt;guid&gt;.jpg from MobileTrackPics under dataDir at a quarter of its
        /// width and height to save memory, so a 4000 x 3000 photo decodes to 1000 x 750.
        /// DecodeFile returns null when the file is missing or unreadable. _file is cleared
        /// afterwards.
        /// </summary>
        public static Android.Graphics.Bitmap GetImageFromDevice(string packGuid, string dataDir)
        {
            var dir = new Java.IO.File(dataDir, "MobileTrackPics");
            _file = new Java.IO.File(dir, string.Format("Image_{0}.jpg", packGuid));
            Android.Graphics.BitmapFactory.Options opt = new Android.Graphics.BitmapFactory.Options();
            opt.InSampleSize = 4;
            opt.InJustDecodeBounds = false;
            opt.InPreferredConfig = Android.Graphics.Bitmap.Config.Argb8888;
            Android.Graphics.Bitmap bitmap = Android.Graphics.BitmapFactory.DecodeFile(_file.AbsolutePath, opt);
            _file.Dispose();
            _file = null;
            return bitmap;
        }

        /// <summary>
        /// Loads the stored photo through MediaStore and re-encodes it as JPEG at quality 100
        /// before Base64, so the bytes sent are a fresh compression rather than the file's original
        /// bytes.
        /// </summary>
        public static string EncodeImageToBase64String(string imageGuid, string dataDir)
        {
            var dir = new Java.IO.File(dataDir, "MobileTrackPics");
            _file = new Java.IO.File(dir, string.Format("Image_{0}.jpg", imageGuid));
            Android.Net.Uri uri = Android.Net.Uri.FromFile(_file);

            return (encodeTobase64(Android.Provider.MediaStore.Images.Media.GetBitmap(PIApp.pContentResolver, uri)));

        }

        /// <summary>
        /// Reads an encrypted signature file written by SaveSignatureScreenshotToDevice and
        /// decrypts it. It then writes the plain JPEG to a temporary file in MobileTrackPics on
        /// external storage so BitmapFactory can decode it, and returns the image re-encoded as
        /// Base64.
        /// </summary>
        public static string EncodeSignatureImageToBase64(string imagePath)
        {
            MemoryStream ms = new MemoryStream();

            using (FileStream fs = new FileStream(imagePath, FileMode.Open))
                fs.CopyTo(ms);

            Java.IO.File baseSDCardDir = new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, "MobileTrackPics");

            var length = ms.Length;

            byte[] encrypt = ms.ToArray();

            ELCryptograph crypt = new ELCryptograph();

            byte[] data = crypt.DecrypFile(encrypt);

            Java.IO.File tempImageFile = Java.IO.File.CreateTempFile("tmp_Image", "jpg", baseSDCardDir);

            Java.IO.FileOutputStream fos = new Java.IO.FileOutputStream(tempImageFile);
            fos.Write(data);
            fos.Close();

            // The decrypted copy is deleted once it is encoded, so no plain image stays on the
            // external storage.
            string sBase64 = encodeTobase64(Android.Graphics.BitmapFactory.DecodeFile(tempImageFile.AbsolutePath));
            tempImageFile.Delete();
            return sBase64;
        }

        /// <summary>
        /// Compresses the bitmap as JPEG at quality 100 and returns the Base64 text of the bytes,
        /// in which every 3 bytes become 4 characters.
        /// </summary>
        private static string encodeTobase64(Android.Graphics.Bitmap image)
        {
            Android.Graphics.Bitmap immage = image;
            MemoryStream memory = new MemoryStream();

            immage.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 100, memory);
            return Convert.ToBase64String(memory.ToArray());

        }

        /***
         * Method to decode a base64 string to a bitmap.
         * 
         * @param input
         *            A string that is encoded in base64
         * @return The bitmap that is encoded in the string
         */
        public static Android.Graphics.Bitmap decodeBase64(String input)
        {
            byte[] decodedByte = Convert.FromBase64String(input);
            return Android.Graphics.BitmapFactory.DecodeByteArray(decodedByte, 0, decodedByte.Length);
        }

        #endregion FriendlyCamera

        /// <summary>
        /// Helper method to extract a result code from the result XML
        /// XML is of the format: <result>xyz</result>
        /// </summary>
        public static EResultCodes GetReturnCode(string xmlResult)
        {
            // For example, <result>20</result> gives DriverIsDynAssign, while text such as abc,
            // empty input or invalid XML gives None. The cast accepts any integer, so 34, which
            // has no member, still returns an unnamed EResultCodes value.
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.LoadXml(xmlResult);
                XmlNode node = doc.SelectSingleNode("result");

                // A document whose root element has any other name counts as success.
                if (node == null) return EResultCodes.Ok;

                return (EResultCodes)int.Parse(node.InnerText);
            }
            catch (System.Exception ex) { }
            return EResultCodes.None;
        }

        /// <summary>
        ///  Prüft ob das mobile Datennetz aktiv ist
        /// </summary>
        /// <returns>true wenn aktiv, ansonsten false</returns> 
        public static bool IsNetworkAktive()
        {
            // Calls the hidden getMobileDataEnabled method of ConnectivityManager by reflection
            // and returns its value. A Java exception, for example when the method does not exist,
            // returns false; only Java.Lang.Exception is caught.
            ConnectivityManager cm = (ConnectivityManager)ELActivity.pLastCreatedForm.GetSystemService("connectivity");
            try
            {
                Java.Lang.Reflect.Method dataMtd = Java.Lang.Class.ForName(cm.Class.Name).GetDeclaredMethod("getMobileDataEnabled");
                dataMtd.Accessible = true;
                return (bool)dataMtd.Invoke(cm);
            }
            catch (Java.Lang.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Prüft das Online-Modus am Device
        /// </summary>
        /// <returns></returns>
        public static EConnectingType GetNetworkOnlineType()
        {
            // Returns WIFI or MOBILE for a connected or connecting network of that type; any other
            // connection type stays None. With no active network, ActiveNetworkInfo is null, the
            // property access throws, and the catch returns None.
            EConnectingType eConType = EConnectingType.None;
            try
            {
                ConnectivityManager cm = (ConnectivityManager)ELActivity.pLastCreatedForm.GetSystemService("connectivity");
                if (cm.ActiveNetworkInfo.IsConnectedOrConnecting)
                {
                    if (cm.ActiveNetworkInfo.Type == ConnectivityType.Wifi)
                    {
                        eConType = EConnectingType.WIFI;
                    }
                    else if (cm.ActiveNetworkInfo.Type == ConnectivityType.Mobile)
                    {
                        eConType = EConnectingType.MOBILE;
                    }
                }
                else
                {
                    eConType = EConnectingType.None;
                }

                return eConType;
            }
            catch (System.Exception exception)
            {
                System.Console.WriteLine(exception.Message);
                return EConnectingType.None;
            }
        }

        /// <summary>
        /// Prüft ob das Device am Laden ist
        /// </summary>
        /// <returns></returns>
        public static bool IsDeviceIsLoading()
        {
            // Registering a null receiver for the sticky battery broadcast returns its last intent
            // without subscribing to further updates. Charging or Full counts as charging; any
            // error returns false.
            try
            {
                IntentFilter iFilter = new IntentFilter(Intent.ActionBatteryChanged);
                Intent batteryStatus = ELActivity.pLastCreatedForm.ApplicationContext.RegisterReceiver(null, iFilter);
                int status = batteryStatus.GetIntExtra(BatteryManager.ExtraStatus, -1);
                bool isCharging = status == (int)BatteryStatus.Charging || status == (int)BatteryStatus.Full;
                return isCharging;
            }
            catch (System.Exception exception)
            {

            }

            return false;
        }

        /// <summary>
        /// Returns the raw level extra, or -1 when it is absent. The level is on the scale given by
        /// the intent's scale extra, which is not read here, so it equals a percentage only when
        /// that scale is 100.
        /// </summary>
        public static int GetBatterieLevel()
        {
            IntentFilter iFilter = new IntentFilter(Intent.ActionBatteryChanged);
            Intent batteryStatus = ELActivity.pLastCreatedForm.ApplicationContext.RegisterReceiver(null, iFilter);
            int level = batteryStatus.GetIntExtra(BatteryManager.ExtraLevel, -1);
            return level;
        }

        /// <summary>
        /// Writes one console block for each known network, with its type name, availability,
        /// connection states and extra info; blocks are separated by a blank line.
        /// </summary>
        public static void CheckNetworkStatus()
        {
            try
            {
                ConnectivityManager cm = (ConnectivityManager)ELActivity.pLastCreatedForm.GetSystemService("connectivity");
                NetworkInfo[] netInfo = cm.GetAllNetworkInfo();
                StringBuilder sb = new StringBuilder();
                foreach (NetworkInfo ni in netInfo)
                {
                    if (sb.Length > 0) sb.Append("\n");
                    sb.Append(ni.TypeName + "\n");
                    sb.Append("IsAvailable: " + ni.IsAvailable + "\n");
                    sb.Append("IsConnectedOrConnecting: " + ni.IsConnectedOrConnecting + "\n");
                    sb.Append("IsConnected: " + ni.IsConnected + "\n");
                    sb.Append("ExtraInfo: " + ni.ExtraInfo + "\n");

                }
                System.Console.WriteLine("" + sb.ToString());
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("Net", ex);
            }
        }

        /// <summary>
        /// Löst einen Aukruf aus
        /// </summary>
        public static void MakePhoneCall(string number)
        {
            // ActionCall dials directly instead of opening the dialer, which requires the
            // CALL_PHONE permission. The number is inserted after tel: without escaping.
            Intent callIntent = new Intent(Intent.ActionCall);
            callIntent.SetData(Android.Net.Uri.Parse(string.Format("tel:{0}", number)));
            ELActivity.pLastCreatedForm.StartActivity(callIntent);
        }

        /// <summary>
        /// Erzeugt einen Sound
        /// </summary>
        public static void PlayNotificationSound()
        {
            try
            {
                Android.Net.Uri notification_uri = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
                Ringtone r = RingtoneManager.GetRingtone(ELActivity.pLastCreatedForm.ApplicationContext, notification_uri);
                r.Play();
            }

            catch (System.Exception ex) { }
        }

        /// <summary>
        /// Löst Vibrationsalarm aus
        /// </summary>
        public static void Vibrate()
        {
            ((Vibrator)ELActivity.pLastCreatedForm.GetSystemService(Context.VibratorService)).Vibrate(700);
        }

        /// <summary>
        /// Erzeugung der neuen Log-Datei im Externen Speicher
        /// </summary>
        public static void CreateLogFile()
        {
            // Makes sure the MTLog folder exists on external storage and that today's file exists.
            // The file is named MTLog_Threads, then the date as year-month-day without leading
            // zeros, then .txt. OpenOrCreate followed by Close creates an empty file or leaves an
            // existing one untouched. LogFileName then points to it for AppendThreadLog.
            var dir = new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, APP_SD_LOG_PATH);

            if (!dir.Exists())
            {
                dir.Mkdirs();
            }

            DateTime d = DateTime.Today;
            string sFilePath = Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + APP_SD_LOG_PATH + Java.IO.File.Separator + "MTLog_Threads" + String.Format("{0:yyyy-M-d}", d) + ".txt";
            var stream = new FileStream(sFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            stream.Close();
            LogFileName = sFilePath;
        }

        /// <summary>
        /// Checks for a file by name inside the MTLog folder on external storage.
        /// </summary>
        private bool fileExistsInSD(string sFileName)
        {
            var file = new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + APP_SD_LOG_PATH + Java.IO.File.Separator + sFileName);
            return file.Exists();
        }

        public static List<LogLevelThread> LogLevels { get; set; }
        /// <summary>
        /// Path of the current thread log, set by CreateLogFile; while it is null or empty,
        /// AppendThreadLog writes nothing.
        /// </summary>
        public static string LogFileName { get; set; }

        /// <summary>
        /// Initialisierung des Loggings
        /// </summary>
        /// <param name="logLevels">Welche Loglevel sollen erzeugt werden</param>
        public static void InitLogging(List<LogLevelThread> logLevels)
        {
            LogLevels = logLevels;
            // CreateLogFile must run before any AddThreadMessage; until LogFileName is set,
            // messages are dropped.
            CreateLogFile();
        }

        /// <summary>
        /// Message an den Logger der Threads senden
        /// </summary>
        public static void AddThreadMessage(LogThreadMessage message)
        {
            // Stamps the message with the current local time, replacing any time the caller set,
            // then writes it through a temporary PIDevice because AppendThreadLog is an instance
            // method.
            message.dtLogTime = DateTime.Now;

            GUILayer.PIDevice dev = new GUILayer.PIDevice();
            dev.AppendThreadLog(message);
        }

        private bool isStopping = false;

        /// <summary>
        /// Schreiben des Log-Eintrags in die Datei
        /// </summary>
        public void AppendThreadLog(LogThreadMessage message)
        {
            // Appends one line in the form date_time|LEVEL|message|| to LogFileName. Each call
            // opens the file in append mode and closes it again, so written lines are on disk
            // before the call returns. Write errors only produce a console line.
            if (isStopping)
            {
                CreateLogFile();
            }

            if (!string.IsNullOrEmpty(LogFileName))
            {
                try
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat("{0}|{1}|{2}||", message.dtLogTime.ToShortDateString() + "_" + message.dtLogTime.ToShortTimeString(), GetLogLevelString(message.eLogLevel), message.psLogMessage);

                    var dir = Android.OS.Environment.ExternalStorageDirectory;

                    using (StreamWriter file = new StreamWriter(LogFileName, true))
                    {
                        file.WriteLine(sb.ToString());
                        file.Flush();
                    }
                }
                catch (System.Exception exc)
                {
                    System.Console.WriteLine("Exception write log");
                }
            }
        }

        /// <summary>
        /// Returns the upper-case name of the level, or an empty string for a value not listed in
        /// the switch.
        /// </summary>
        private string GetLogLevelString(LogLevelThread level)
        {
            string id = "";

            switch (level)
            {
                case LogLevelThread.DEBUG:
                    id = "DEBUG";
                    break;
                case LogLevelThread.INFO:
                    id = "INFO";
                    break;
                case LogLevelThread.ERROR:
                    id = "ERROR";
                    break;
                case LogLevelThread.EXCEPTION:
                    id = "EXCEPTION";
                    break;
                case LogLevelThread.WARNING:
                    id = "WARNING";
                    break;
                case LogLevelThread.ALL:
                    id = "ALL";
                    break;
            }
            return id;
        }

        public enum LogLevelThread
        {
            INFO,
            DEBUG,
            ERROR,
            EXCEPTION,
            WARNING,
            ALL
        }

        /// <summary>
        /// Aktualisiert (falls vorhanden) den Badge für den Menu-Button....
        /// </summary>
        /// <returns></returns>
        public static PIForm UpdateBadge()
        {
            // Returns the first loaded form whose runtime type name is frmMainMenuWithOverlay, or
            // null if there is none. A Stack enumerates from the most recently pushed item, so the
            // newest matching form wins.
            Stack<PIForm> loadedForms = ELActivity.pLastCreatedForm.AllLoadedForms();
            if (loadedForms != null && loadedForms.Count > 0)
            {
                foreach (PIForm form in loadedForms)
                {
                    if (form.GetType().Name == "frmMainMenuWithOverlay")
                    {
                        return form;
                    }
                }
            }
            return null;
        }
        #region UpdateFormClass
        public static string DeleteAllNotificationsForDriver()
        {
            ELCryptograph crypt = new ELCryptograph();

            return "";
        }
        #endregion

        #region Variables

        public static int MY_DATA_CHECK_CODE = 0;
        /// <summary>
        /// Endpoint assigned to every proxy at the start of each service call, so a change affects
        /// all later calls.
        /// </summary>
        public static string serviceUrl = "http://apps.tracking.example/ELWCFService/LANTEBEXComServiceCrX";
        /// <summary>
        /// Written by CGPSListener on every location update and read by GetLoc and GetLocation;
        /// null until the first update.
        /// </summary>
        private static Android.Locations.Location m_lastLocation = null;
        /// <summary>
        /// Provider name recorded by CreateAppGPSIconInStatusBar or UpdateLoactionManager.
        /// </summary>
        public static string currentLoactionProvider = "";

        public static TextToSpeech mTts;

        public static Android.Locations.LocationManager _locMgr;

        public static Android.Locations.LocationManager m_locMgr;

        /// <summary>
        /// Set by CreateAppGPSIconInStatusBar and used by UpdateGPSIcon to post the notification
        /// with id 1.
        /// </summary>
        public static NotificationManager mNotificationManager;
        public static NotificationCompat.Builder mNotifyBuilder;
     
        /// <summary>
        /// Reset to None by CreateAppGPSIconInStatusBar; UpdateGPSIcon posts a level only when it
        /// differs from this value.
        /// </summary>
        public static EGPSPower lastStatus;

        /// <summary>
        /// Provider last requested by StartLocator or UpdateLoactionManager; empty when
        /// StartLocator found no match.
        /// </summary>
        private static string _locationProvider;
        /// <summary>
        /// Shared by the camera and image helpers. GetPicture's callback reads it after the camera
        /// returns, so another helper that assigns it in between changes which file gets scanned.
        /// </summary>
        private static Java.IO.File _file;
        private static Android.Preferences.PreferenceManager m_PrefManager;
        /// <summary>
        /// Guid of the last GetPicture call or signature save; GetPicture hands it to its callback.
        /// </summary>
        private static string testGuid;

        /// <summary>
        /// Folder name under external storage that holds the thread log files.
        /// </summary>
        private const string APP_SD_LOG_PATH = "MTLog";

        #endregion
        #region Enumerations

        /// <summary>
        /// Typ der Internetverbindunge
        /// </summary>
        public enum EConnectingType
        {
            /// <summary>
            /// GetNetworkOnlineType returns only None, WIFI or MOBILE.
            /// </summary>
            None = -1,

            ALLWAYS = 0,

            /// <summary>
            /// WLAN-Verbindung wird benutzt
            /// </summary>
            WIFI = 1,

            /// <summary>
            /// Mobile Datenverbindung wird benutzt
            /// </summary>
            MOBILE = 2,
        }
        #endregion Enumerations

        #region offline/online Handling

        /// <summary>
        /// Connection Modus
        /// </summary>
        public enum EConnectionModus
        {
            /// <summary>
            /// Im Onln Modus arbeiten
            /// </summary>
            Online = 1,

            /// <summary>
            /// Im Offline-Modus arbeiten
            /// </summary>
            Offline = 2
        }

        #endregion offline/online Handling

        #region Enumerations
        /// <summary>
        /// Die möglichen Barcode-Typen
        /// </summary>
        public enum EBarcodeTypes
        {
            /// <summary>
            /// Bit flags sent to the scanner as allowedBarcodeTypes and combined with |. All1D is
            /// 0x1FFFF, bits 0 to 16, which covers every 1D member from 0x0001 to 0x0200. All2D is
            /// 0xE0000, bits 17 to 19, which contains DataMatrix (0x20000) and QRCode (0x80000).
            /// </summary>
            Codabar = 0x0001,
            Code11 = 0x0020,
            Code128 = 0x0002,
            Code32 = 0x0004,
            Code39 = 0x0008,
            Code93 = 0x0010,
            Ean13 = 0x0040,
            Ean5 = 0x0100,
            Ean8 = 0x0080,
            I2Of5 = 0x0200,
            QRCode = 0x80000,
            DataMatrix = 0x20000,
            All2D = 0xE0000,
            All1D = 0x1FFFF,
        }
        #endregion
        #region Enumerations

        public enum EDebugLogLevel
        {
            /// <summary>
            /// LogMessage handles Info through Warning; All writes nothing there.
            /// </summary>
            Info = 1,
            Debug = 2,
            Error = 3,
            Exception = 4,
            Warning = 5,
            All = 6
        }

        public enum EGPSPower
        {
            /// <summary>
            /// High, Middle and Low match the green, yellow and red levels of UpdateGPSIcon; None
            /// is the reset value.
            /// </summary>
            High = 1,
            Middle = 2,
            Low = 3,
            None = 4
        }

        #endregion

        #region Enumerations

        /// <summary>
        /// Enthält die verschiedenen Ergebnisse im Dialog
        /// </summary>
        public enum EResultCodes
        {
            /// <summary>
            /// Kein Result vorhanden, Fehler
            /// </summary>
            None = -1,

            /// <summary>
            /// Alles ist OK
            /// </summary>
            Ok = 0,

            // 10
            DriverNotInDatabase = 10,

            // 11
            DriverAssignDateNotValid = 11,

            // 12
            DriverIsNotActive = 12,

            // 13
            NoShipmentForBMSAvailable = 13,

            // 14
            ErrorAddBMSBinaryToShipment = 14,

            // 15
            ErrorAddDamageImage = 15,

            // 16
            ErrorAddSignatureImage = 16,

            // 17
            ErrorAddStatus = 17,

            // 18
            ErrorAddScanXMLToShipment = 18,

            // 19
            ErrorUpdateOrdersForDriver = 19,

            // 20
            DriverIsDynAssign = 20,

            // 21
            DriversIsNotDynAssign = 21,

            // 22
            ErrorAddDBBackupToDriver = 22,

            // 23
            ErrorAddLogToDriver = 23,

            // 24
            DriverNotValidForMobileScan = 24,

            // 25
            ErrorAddDivisBinary = 25,

            // 26, 27, 28
            OUNotInDatabase = 26,
            OUNotValid = 27,
            OUNoAppVersionIsAvailable = 28,

            // 29
            ErrorAddLoadingScanBinary = 29,

            // 30
            DriverNotAllowedForLASI = 30,

            DriverOUNotAllowedForAutomotiveMode = 31,
            FenceAssignmentFail = 32,
            ErrorOrderAssignmentFail = 33,

            /// <summary>
            /// No member has the value 34; GetReturnCode still casts such a number, which yields an
            /// unnamed code.
            /// </summary>
            AnotherDriverHasAlreadyDoneThisOrder = 35,

            TransportOrderNotFound = 36,

            ErrorAddJalnonixBinary = 37,

            ErrorInvalidHashKeyCode = 38,

            ErrorParameterGeneral = 39,

            ErrorDriverNotAllowedForPhoneNumberLogin = 40,

            ErrorInDbConnection = 41,

            ErrorTransportOrderNotFound = 42,
        };
        #endregion
        #region Enumerations

        /// <summary>
        /// Die möglichen Bild-Typen.
        /// </summary>
        public enum EImageType
        {
            /// <summary>
            /// Sent to the service as the decimal text of the number, so Damage goes as "3";
            /// changing a value changes what the server receives.
            /// </summary>
            Damage = 3,
            Signature = 4,
            ShipmentImage = 9,
            RecipientPicture = 10,
            PutInPlaceImage = 13,
            DriverImage = 16,
        }
        #endregion
    }
}
