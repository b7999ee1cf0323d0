using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using SQLite;
using EResultCodes = GUILayer.PIDevice.EResultCodes;

namespace CoreForms
{
    /// <summary>
    /// Login-time registration of the device and loading of the driver's master data into the
    /// local tables. The server answers are XML whose elements carry the table fields under the
    /// property name without its type prefix (psName = Name, pbIsActive = IsActive, ...).
    /// </summary>
    public static class MasterData
    {
        static Action<EResultCodes, string, CDriver> m_RegisterCallback;
        static Action<EResultCodes> m_UpdateRegisterCallback;
        static CDriver m_UpdateDriver;
        static int m_i4PreviousDriverOId;

        #region Registration

        /// <summary>
        /// Registers the device for the driver (by release number, or by phone number) with the
        /// Firebase token of the device; the callback gets the result, the login hash key and the
        /// stored driver.
        /// </summary>
        public static void RegisterDevice(string sDriverId, Action<EResultCodes, string, CDriver> callback, bool oldLogin, string releaseNumber = "", bool withPhoneNumber = false, string phoneNumber = "", bool isHiddenDriver = false)
        {
            m_RegisterCallback = callback;
            CDriver current = CDriver.GetCurrentDriver();
            m_i4PreviousDriverOId = current != null ? current.pi4OId : 0;
            string sRelNo = string.IsNullOrEmpty(releaseNumber) ? sDriverId : releaseNumber;
            GetToken(current != null ? current.psLoginHashKey ?? "" : "", FinishRegistration, oldLogin, sRelNo, withPhoneNumber, phoneNumber, isHiddenDriver);
        }

        /// <summary>
        /// Sends the current Firebase token of the device for the driver's login hash key.
        /// </summary>
        public static void UpdateRegisterDevice(CDriver driver, string sLoginHashKey, Action<EResultCodes> callback, bool oldLogin, string releaseNumber, string phoneNumber, bool isHiddenDriver)
        {
            m_UpdateRegisterCallback = callback;
            m_UpdateDriver = driver;
            GetToken(sLoginHashKey ?? "", FinishUpdateRegistration, oldLogin, releaseNumber, false, phoneNumber, isHiddenDriver);
        }

        /// <summary>
        /// Asks Firebase for the token; without Firebase the device registers without one.
        /// </summary>
        static void GetToken(string sLoginHashKey, Action<string, string, bool, string, bool, string, bool> finish, bool oldLogin, string releaseNumber, bool withPhoneNumber, string phoneNumber, bool isHiddenDriver)
        {
            FirebaseLib.ELFirebase firebase = null;
            try
            {
                firebase = new FirebaseLib.ELFirebase(ELActivity.pLastCreatedForm.Intent);
            }
            catch (Exception e)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.WARNING, "Firebase not available: " + e.Message));
            }
            if (firebase != null)
                firebase.GetInstanceRegistrationToken(sLoginHashKey, finish, oldLogin, releaseNumber, withPhoneNumber, phoneNumber, isHiddenDriver);
            else
                finish(sLoginHashKey, "", oldLogin, releaseNumber, withPhoneNumber, phoneNumber, isHiddenDriver);
        }

        static void FinishRegistration(string sLoginHashKey, string sToken, bool oldLogin, string releaseNumber, bool withPhoneNumber, string phoneNumber, bool isHiddenDriver)
        {
            CDriver driver = null;
            EResultCodes eResult;
            try
            {
                string sReply = withPhoneNumber
                    ? PIDevice.RegisterDeviceByPhoneNumberX(sToken, phoneNumber)
                    : PIDevice.RegisterDevice(sLoginHashKey, PIDevice.GetDeviceId(), sToken, releaseNumber, isHiddenDriver);
                eResult = GetResult(sReply);
                if (eResult == EResultCodes.Ok)
                {
                    driver = StoreDriver(sReply, withPhoneNumber ? null : releaseNumber, withPhoneNumber ? phoneNumber : null, sToken, isHiddenDriver);
                    sLoginHashKey = driver.psLoginHashKey;
                }
            }
            catch (Exception e)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.EXCEPTION, "Register device: " + e.Message));
                eResult = EResultCodes.None;
            }
            m_RegisterCallback?.Invoke(eResult, sLoginHashKey, driver);
        }

        static void FinishUpdateRegistration(string sLoginHashKey, string sToken, bool oldLogin, string releaseNumber, bool withPhoneNumber, string phoneNumber, bool isHiddenDriver)
        {
            EResultCodes eResult = GetResult(PIDevice.UpdateRegisterDevice(sLoginHashKey, sToken));
            if (eResult == EResultCodes.Ok && m_UpdateDriver != null && !string.IsNullOrEmpty(sToken))
            {
                m_UpdateDriver.psAndroidDeviceNumber = sToken;
                using (CSQL.LockDb())
                    CSQL.pDBLocked.Update(m_UpdateDriver);
            }
            m_UpdateRegisterCallback?.Invoke(eResult);
        }

        /// <summary>
        /// Stores the driver of a registration answer (root Driver) as the current and active
        /// driver of this device; a driver known by release number, phone number or server id is
        /// updated.
        /// </summary>
        public static CDriver StoreDriver(string sReply, string releaseNumber, string phoneNumber, string sToken, bool isHiddenDriver)
        {
            XmlNode node = Load(sReply)?.SelectSingleNode("//Driver");
            if (node == null)
                throw new XmlException("No driver in the registration answer");
            using (CSQL.LockDb())
            {
                CSQL.pDBLocked.CreateTable<CDriver>();
                CSQL.pDBLocked.CreateTable<CDevice>();
                CDevice device = CSQL.pDBLocked.Table<CDevice>().FirstOrDefault();
                if (device == null)
                {
                    device = new CDevice { psName = PIDevice.GetDeviceId() };
                    CSQL.pDBLocked.Insert(device);
                }
                CDriver parsed = Fill(node, new CDriver());
                CDriver driver = CSQL.pDBLocked.Table<CDriver>().ToList().FirstOrDefault(d =>
                    (!string.IsNullOrEmpty(releaseNumber) && d.psReleaseNumber == releaseNumber)
                    || (!string.IsNullOrEmpty(phoneNumber) && d.psMobilePhoneNumber == phoneNumber)
                    || (parsed.pi4ServerOId > 0 && d.pi4ServerOId == parsed.pi4ServerOId)) ?? new CDriver();
                Fill(node, driver);
                if (!string.IsNullOrEmpty(releaseNumber))
                    driver.psReleaseNumber = releaseNumber;
                if (!string.IsNullOrEmpty(phoneNumber))
                    driver.psMobilePhoneNumber = phoneNumber;
                driver.psIMEI = PIDevice.GetDeviceId();
                driver.psAndroidDeviceNumber = sToken;
                driver.pbIsHiddenDriver = isHiddenDriver;
                driver.pi4DeviceOId = device.pi4OId;
                SetCurrent(driver);
                return driver;
            }
        }

        /// <summary>
        /// Makes the driver the only current and active one; inserts it when it is new.
        /// </summary>
        static void SetCurrent(CDriver driver)
        {
            foreach (CDriver other in CSQL.pDBLocked.Table<CDriver>().ToList().Where(d => d.pi4OId != driver.pi4OId && (d.pbIsCurrent || d.pbIsActive)))
            {
                other.pbIsCurrent = false;
                other.pbIsActive = false;
                CSQL.pDBLocked.Update(other);
            }
            driver.pbIsCurrent = true;
            driver.pbIsActive = true;
            if (driver.pi4OId == 0)
                CSQL.pDBLocked.Insert(driver);
            else
                CSQL.pDBLocked.Update(driver);
            // The preference row made before any driver existed (and written by the login's
            // auto-login box) belongs to this driver from now on.
            CSQL.pDBLocked.Execute("UPDATE CConfigPreference SET piDriverId = ? WHERE piDriverId = 0", driver.pi4OId);
        }

        #endregion

        #region Master data

        /// <summary>
        /// Loads the driver (answer element Driver), his organisation unit (OU, AppColor) and the
        /// app settings (GeneralSettings, Settings) of the current driver.
        /// </summary>
        public static EResultCodes FillMasterData(PIForm form)
        {
            CDriver driver = CDriver.GetCurrentDriver();
            if (driver == null)
                return EResultCodes.DriverNotInDatabase;
            // Only a driver the server accepts for this device gets his master data.
            EResultCodes eResult = GetResult(PIDevice.IsDriverAuthorized(driver.psAndroidDeviceNumber));
            if (eResult != EResultCodes.Ok)
                return eResult;
            string sMasterData = PIDevice.GetMasterDataForDriverNew();
            eResult = GetResult(sMasterData);
            if (eResult != EResultCodes.Ok)
                return eResult;
            string sSettings = PIDevice.GetMobileTrackSettings();
            eResult = GetResult(sSettings);
            if (eResult != EResultCodes.Ok)
                return eResult;
            XmlDocument docMaster = Load(sMasterData);
            XmlDocument docSettings = Load(sSettings);
            using (CSQL.LockDb())
            {
                SQLiteConnection db = CSQL.pDBLocked;
                db.CreateTable<COU>();
                db.CreateTable<CAppColor>();
                db.CreateTable<CMTGeneralSettings>();
                db.CreateTable<CMTSettings>();
                XmlNode nDriver = docMaster.SelectSingleNode("//Driver");
                if (nDriver != null)
                {
                    Fill(nDriver, driver);
                    db.Update(driver);
                }
                XmlNode nOU = docMaster.SelectSingleNode("//OU");
                if (nOU != null)
                {
                    // The driver reads the first OU row, so the table holds the one OU of the driver.
                    db.DeleteAll<COU>();
                    COU ou = Fill(nOU, new COU());
                    db.Insert(ou);
                    driver.psOuName = ou.psName;
                    db.Update(driver);
                    Application.peCustomerSetting = frmSplashScreen.GetCustomerSetting(ou.psName);
                    XmlNode nColor = docMaster.SelectSingleNode("//AppColor");
                    if (nColor != null)
                    {
                        db.DeleteAll<CAppColor>();
                        CAppColor color = Fill(nColor, new CAppColor());
                        color.pi4OuId = ou.pi4OId;
                        db.Insert(color);
                    }
                }
                XmlNode nGeneral = docSettings.SelectSingleNode("//GeneralSettings");
                if (nGeneral != null)
                {
                    db.Execute("DELETE FROM CMTGeneralSettings WHERE piDriverId = ?", driver.pi4OId);
                    CMTGeneralSettings general = Fill(nGeneral, new CMTGeneralSettings());
                    general.piDriverId = driver.pi4OId;
                    db.Insert(general);
                }
                XmlNode nSettings = docSettings.SelectSingleNode("//Settings");
                if (nSettings != null)
                {
                    db.Execute("DELETE FROM CMTSettings WHERE piDriverId = ?", driver.pi4OId);
                    CMTSettings settings = Fill(nSettings, new CMTSettings());
                    settings.piDriverId = driver.pi4OId;
                    db.Insert(settings);
                }
            }
            return EResultCodes.Ok;
        }

        /// <summary>
        /// Replaces the handling instructions (HandlingInstruction elements).
        /// </summary>
        public static EResultCodes FillHandlingInstructions()
        {
            return FillTable<CHandlingInstruction>(PIDevice.GetHandlingInstructions(), "HandlingInstruction");
        }

        /// <summary>
        /// Replaces the icons (HIImage elements) of the handling instructions that have a picture.
        /// </summary>
        public static EResultCodes FillHandlingInstructionsPics()
        {
            System.Collections.Generic.List<int> oids;
            using (CSQL.LockDb())
            {
                CSQL.pDBLocked.CreateTable<CHandlingInstruction>();
                oids = CSQL.pDBLocked.Table<CHandlingInstruction>().Where(h => h.pbHasPicture).ToList().Select(h => h.pi4HIOId).Distinct().ToList();
            }
            if (oids.Count == 0)
                return EResultCodes.Ok;
            return FillTable<CHIImage>(PIDevice.GetHandlingInstructionsPics(oids), "HIImage");
        }

        /// <summary>
        /// Replaces the storage means (StorageMean elements).
        /// </summary>
        public static EResultCodes FillStorageMeans()
        {
            return FillTable<CStorageMean>(PIDevice.GetStorageMeans(), "StorageMean");
        }

        static EResultCodes FillTable<T>(string sReply, string sElement) where T : new()
        {
            EResultCodes eResult = GetResult(sReply);
            if (eResult != EResultCodes.Ok)
                return eResult;
            XmlDocument doc = Load(sReply);
            using (CSQL.LockDb())
            {
                CSQL.pDBLocked.CreateTable<T>();
                CSQL.pDBLocked.DeleteAll<T>();
                foreach (XmlNode node in doc.SelectNodes("//" + sElement))
                    CSQL.pDBLocked.Insert(Fill(node, new T()));
            }
            return EResultCodes.Ok;
        }

        #endregion

        #region Offline login

        /// <summary>
        /// Without a connection the stored driver may log in again with his release number (or
        /// the number before its hyphen, or his phone number) when his master data is stored.
        /// </summary>
        public static bool IsDriverOfflineAuhorized(string sDriverId, CDriver driver)
        {
            if (driver == null || string.IsNullOrEmpty(sDriverId))
                return false;
            string sRelNo = driver.psReleaseNumber ?? "";
            bool bKnown = sRelNo == sDriverId || sRelNo.Split('-')[0] == sDriverId || driver.psMobilePhoneNumber == sDriverId;
            if (!bKnown || driver.pGeneralSettings == null || driver.pOU == null)
                return false;
            driver.pbIsActive = true;
            using (CSQL.LockDb())
                CSQL.pDBLocked.Update(driver);
            return true;
        }

        /// <summary>
        /// Undoes a failed login: the driver that was current before the registration is current
        /// again and the configuration counts as not initialized.
        /// </summary>
        public static void FallbackLogin()
        {
            Application.pbIsConfigInitialized = false;
            using (CSQL.LockDb())
            {
                CDriver previous = m_i4PreviousDriverOId > 0 ? CSQL.pDBLocked.Table<CDriver>().Where(d => d.pi4OId == m_i4PreviousDriverOId).FirstOrDefault() : null;
                if (previous != null)
                    SetCurrent(previous);
            }
        }

        #endregion

        #region XML

        static EResultCodes GetResult(string sReply)
        {
            return string.IsNullOrEmpty(sReply) ? EResultCodes.None : PIDevice.GetReturnCode(sReply);
        }

        static XmlDocument Load(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            return doc;
        }

        static readonly Regex m_Prefix = new Regex("^(ps|pb|pi4|pi2|pi|pe|pr4|pr8|pd|pxt|dt|by|pa)(?=[A-Z])");

        /// <summary>
        /// Sets each property of obj from the child element named like the property without its
        /// type prefix; the local primary key is never set. Booleans are "1"/"true", byte arrays
        /// Base64, enums their number or name.
        /// </summary>
        public static T Fill<T>(XmlNode node, T obj)
        {
            foreach (PropertyInfo prop in typeof(T).GetProperties())
            {
                if (!prop.CanWrite || prop.GetCustomAttribute<PrimaryKeyAttribute>() != null || prop.GetCustomAttribute<IgnoreAttribute>() != null)
                    continue;
                XmlNode child = node.SelectSingleNode(m_Prefix.Replace(prop.Name, ""));
                if (child == null)
                    continue;
                string sValue = child.InnerText;
                Type type = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
                object value;
                if (type == typeof(string))
                    value = sValue;
                else if (type == typeof(bool))
                    value = sValue == "1" || sValue.Equals("true", StringComparison.OrdinalIgnoreCase);
                else if (type == typeof(byte[]))
                    value = Convert.FromBase64String(sValue);
                else if (type.IsEnum)
                    value = Enum.Parse(type, sValue, true);
                else if (type == typeof(DateTime))
                    value = DateTime.Parse(sValue.Replace("{ts ", "").Replace("'", "").Replace("}", ""), CultureInfo.InvariantCulture);
                else
                    value = Convert.ChangeType(sValue, type, CultureInfo.InvariantCulture);
                prop.SetValue(obj, value);
            }
            return obj;
        }

        #endregion
    }
}
