/*
 * Sets up and fills the app's local SQLite database and builds XML from its data. All database
 * work runs through CSQL.pDBLocked inside a CSQL.LockDb() scope. ClearDB creates the tables and
 * seeds configuration entries, status codes and lookup tables from text resources embedded in the
 * assembly. CreateEncryptedFields and CreateDemoData load further embedded XML; the demo data goes
 * through ImportXml after the order-related tables have been emptied. LogMessageInDB keeps a
 * capped log table, and CreateUnloadingScanXMLDocument and SerializeAddress turn orders and
 * addresses into XML.
 */
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using static DatabaseLib.CReference;
using static DatabaseLib.CStatus;
using static DatabaseLib.CStatusCode;

// The tests call CAppDB's internal import and to-do methods.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("MobileTrack.Tests")]

namespace CoreForms
{
    public partial class CAppDB
    {
        /// <summary>
        /// ClearDB writes this value as the text "29" into the DBVersion config entry, with
        /// pbClientSetting false.
        /// </summary>
        public const int DBVERSION = 29;
        /// <summary>
        /// Appends one CLogging row with the given level and message. The count check, the possible
        /// delete and the insert all run inside one LockDb scope, and the lock is released when the
        /// using block ends.
        /// </summary>
        public static void LogMessageInDB(CLogging.ELogLevel logLevel, string sMessage)
        {
            using (var i4Lock = CSQL.LockDb())
            {
                // When the table holds exactly 2500 rows, the row with the earliest pLogDate is
                // deleted before the new one goes in, so the insert keeps the count at 2500. At
                // any other count nothing is deleted.
                if (CSQL.pDBLocked.Table<CLogging>().Count() == 2500)
                {
                    // FirstOrDefault returns null only for an empty table, which cannot happen at
                    // a count of 2500. pLogDate holds dates only, so rows from the same day
                    // compare equal, and whichever of them the query returns first is removed.
                    var lastrecord = CSQL.pDBLocked.Table<CLogging>().OrderBy(l => l.pLogDate).FirstOrDefault();
                    CSQL.pDBLocked.Delete(lastrecord);

                }
                CLogging cLog = new CLogging();
                cLog.peLogLevel = logLevel;
                // DateTime.Today carries the date with the time set to midnight, so all entries
                // from one day share one pLogDate value.
                cLog.pLogDate = DateTime.Today;
                cLog.psLogMessage = sMessage;
                CSQL.pDBLocked.Insert(cLog);
            }
        }
        /// <summary>
        /// Reads the embedded EncryptedFields.xml resource and inserts one CEncryptedFields row for
        /// each /EncryptedFields/EncryptedField element, taking its TableName and Fields child
        /// texts through GetTextSafe. If the resource is missing, GetManifestResourceStream returns
        /// null and the StreamReader constructor throws before the try block, so that exception
        /// reaches the caller.
        /// </summary>
        public static void CreateEncryptedFields()
        {
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("CoreForms.Resources.EncryptedFields.xml"))
            using (var reader = new System.IO.StreamReader(stream))
            {
                string sXMLString = reader.ReadToEnd();
                // Any exception from parsing or inserting is caught and dropped, and the method
                // returns normally. InsertAll runs with runInTransaction true, so a failing insert
                // rolls back all rows of this call.
                try
                {
                    XmlDocument xmldDoc = new XmlDocument();
                    xmldDoc.LoadXml(sXMLString);
                    List<CEncryptedFields> encryptedfields = new List<CEncryptedFields>();

                    // A document without matching elements gives an empty list, and InsertAll then
                    // writes nothing.
                    foreach (XmlNode xml in xmldDoc.SelectNodes("/EncryptedFields/EncryptedField"))
                    {
                        CEncryptedFields encfield = new CEncryptedFields();
                        encfield.psTableName = xml.GetTextSafe("TableName");
                        encfield.psFields = xml.GetTextSafe("Fields");

                        encryptedfields.Add(encfield);
                    }
                    // The database lock is taken only after the whole XML has been parsed into the
                    // list.
                    using (CSQL.LockDb())
                        CSQL.pDBLocked.InsertAll(encryptedfields, true);
                }
                catch (Exception)
                {
                }

            }
        }
        /// <summary>
        /// Empties the address, to-do, update-instruction, order, position, barcode, package unit,
        /// transport order and encrypted field tables. For Stueckgut or PickupSheet it then imports
        /// a demo XML embedded in the assembly; for any other mode the tables are only emptied. The
        /// resource name is built from peDemoCustomerMode, so each demo customer mode needs its own
        /// resource.
        /// </summary>
        public static void CreateDemoData(CConfig.EApplicationMode DataType)
        {

            // All deletes share one LockDb scope, which is released before ImportXml is called.
            using (CSQL.LockDb())
            {
                CSQL.pDBLocked.DeleteAll<CAddress>();
                CSQL.pDBLocked.DeleteAll<CToDo>();
                CSQL.pDBLocked.DeleteAll<CDivisTodo>();
                CSQL.pDBLocked.DeleteAll<CUpdateInstructions>();
                CSQL.pDBLocked.DeleteAll<CChildUpdateInstructions>();
                CSQL.pDBLocked.DeleteAll<COrder>();
                CSQL.pDBLocked.DeleteAll<CPosition>();
                CSQL.pDBLocked.DeleteAll<CScannedBarcode>();
                CSQL.pDBLocked.DeleteAll<CPackageUnit>();
                CSQL.pDBLocked.DeleteAll<CTransportOrder>();
                CSQL.pDBLocked.DeleteAll<CEncryptedFields>();
            }
            if (DataType == CConfig.EApplicationMode.Stueckgut)
            {
                string sDemoMode = CConfig.pCurrent.peDemoCustomerMode.ToString();
                // A demo mode named X gives CoreForms.Resources.DemoData_XTest.xml. A missing
                // resource yields a null stream, and the StreamReader constructor then throws.
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("CoreForms.Resources.DemoData_" + sDemoMode + "Test.xml"))
                using (var reader = new System.IO.StreamReader(stream))
                {
                    // The whole resource text goes to ImportXml, and both of its out results are
                    // discarded.
                    ImportXml(reader.ReadToEnd(), out _, out _);
                }


            }
            else if (DataType == CConfig.EApplicationMode.PickupSheet)
            {
                // piSingleBarcodeScan is set on the current config before the pickup sheet demo
                // data is imported.
                CConfig.pCurrent.piSingleBarcodeScan = 1;
                string sDemoMode = CConfig.pCurrent.peDemoCustomerMode.ToString();
                // Unlike the Stueckgut branch, this name puts an underscore before the suffix:
                // mode X gives DemoData_X_PUS.xml.
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("CoreForms.Resources.DemoData_" + sDemoMode + "_PUS.xml"))
                using (var reader = new System.IO.StreamReader(stream))
                {
                    ImportXml(reader.ReadToEnd(), out _, out _);
                }

            }
        }



        /// <summary>
        /// Creates the app's tables and seeds them inside one outer LockDb scope. It inserts fixed
        /// config entries and four placeholder status codes. It then reads status codes, status
        /// code mappings, damage codes, premium status codes and languages line by line from
        /// embedded text resources. A non-default i4LKWNum adds three config entries whose values
        /// are built from it.
        /// </summary>
        internal static void ClearDB(int i4LKWNum = -1)
        {
            using (CSQL.LockDb())
            {
                // CreateTable from sqlite-net creates a table only if it does not exist yet, so
                // rows already present stay and the inserts below add to them.
                CSQL.pDBLocked.CreateTable<CAddress>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CStorageMean>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CConfigEntry>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CToDo>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CSLTransStatus>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CDivisTodo>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CScanToDo>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<COrder>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CPosition>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CScannedBarcode>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CPackageUnit>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CStatusCode>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CStatus>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CLoadingStatus>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CUnloadingStatus>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CPredefinedMessage>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CMessage>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CStatusCodeMapping>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CDamageCode>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CPremiumStatusCodes>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CReference>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CMainData>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CDefLanguage>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CTourStop>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CInstruction>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CTrailer>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CTrailerChange>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<COrderImage>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CPackageItem>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CDeviceStateInfo>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CUpdateInstructions>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CChildUpdateInstructions>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CAlriraStatus>(CreateFlags.None);
                CSQL.pDBLocked.CreateTable<CAlriraTransportOrder>(CreateFlags.None);
                // These entries leave pbClientSetting at its default, while many of the entries
                // further down set it to false explicitly.
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "VolumeBeep", psValue = "1" });
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "AllowedBarcodes", psValue = "0x2" });
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "LogLevel", psValue = "0x7FFFFFFF" });
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "LogDebugLevel", psValue = "6" });
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "LogDBLimit", psValue = "10" });
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "GeoLocationSendTimeSek", psValue = "10" });
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "SyncTime", psValue = "20" });
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "SingleBarcodeScan", psValue = "0" });
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "WaitTimeStatusCode", psValue = "1050" });
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "WaitTimeStatusCodeEnd", psValue = "1060" });
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "DBVersion", psValue = DBVERSION.ToString(), pbClientSetting = false });
                // Both caches are cleared at this point, before any status code row is inserted.
                CStatusCode.ClearCache();
                CPredefinedMessage.ClearCache();
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "ChkSignature", psValue = "1", pbClientSetting = false });
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "ChkSignatory", psValue = "0", pbClientSetting = false });
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "ChkShipmentStatus", psValue = "1", pbClientSetting = false });
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "ChkDamagePattern", psValue = "0", pbClientSetting = false });
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "ChkStatusClosedAllowed", psValue = "1", pbClientSetting = false });
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "ChkShowLoadingPackageView", psValue = "1", pbClientSetting = false });
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "ChkConfigSaveGeoCoords", psValue = "1", pbClientSetting = false });
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "ViewActive", psValue = "1", pbClientSetting = false });
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "OrderDefaultState", psValue = "1", pbClientSetting = false });
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "ScanDetailDefaultState", psValue = "1", pbClientSetting = false });
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "AppMode", psValue = "tx" });
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "CommMode", psValue = "tx", pbClientSetting = false });
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "FTPAddress", psValue = "ftp://203.0.113.10/roll.xml" });
                // CServerConnector's address http://<ServerAddress>/<ServerPath>/Operator.svc/: the service of PIDevice.serviceUrl.
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "ServerAddress", psValue = "apps.tracking.example" });
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "ServerPath", psValue = "ELWCFService" });
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "User", psValue = "MobileTrack" });
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "Password", psValue = "" });
                // The default -1 skips these three entries. The format "00" pads to at least two
                // digits, so 7 becomes "07" while 123 stays "123".
                if (i4LKWNum != -1)
                {
                    CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "FTPUser", psValue = "user0" + i4LKWNum.ToString("00") + "@ftp.transport.example" });
                    CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "FTPPassword", psValue = "<FTP_PASSWORD>" });
                    CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "TNSender", psValue = "MIRONOR0" + i4LKWNum.ToString("00") });
                }
                CSQL.pDBLocked.Insert(new CConfigEntry() { psKey = "TNRecipient", psValue = "GSFMTD0" });
                // For each of the four status types, one placeholder code "-1" with empty text and
                // an invisible comment field goes in ahead of the codes from the file.
                CSQL.pDBLocked.Insert(new CStatusCode() { ps4StatusCode = "-1", psDescription = "", peAction = CStatusCode.EAction.None, peCommentField = CStatusCode.ECommentField.Invisible, psAbbreviation = "", peStatusType = CStatusCode.EStatusType.PositionStatus });
                CSQL.pDBLocked.Insert(new CStatusCode() { ps4StatusCode = "-1", psDescription = "", peAction = CStatusCode.EAction.None, peCommentField = CStatusCode.ECommentField.Invisible, psAbbreviation = "", peStatusType = CStatusCode.EStatusType.OrderStatus });
                CSQL.pDBLocked.Insert(new CStatusCode() { ps4StatusCode = "-1", psDescription = "", peAction = CStatusCode.EAction.None, peCommentField = CStatusCode.ECommentField.Invisible, psAbbreviation = "", peStatusType = CStatusCode.EStatusType.CustomerStatus });
                CSQL.pDBLocked.Insert(new CStatusCode() { ps4StatusCode = "-1", psDescription = "", peAction = CStatusCode.EAction.None, peCommentField = CStatusCode.ECommentField.Invisible, psAbbreviation = "", peStatusType = CStatusCode.EStatusType.Reason });
                List<CStatusCode> statuscodes = new List<CStatusCode>();
                // StatusCodes.txt is read line by line, and blank lines are skipped. A line
                // starting with '-', '+' or '*' only switches the section and is not stored: '-'
                // selects PositionStatus, '+' CustomerStatus and '*' Reason. Lines before the
                // first marker are OrderStatus, and each section lasts until the next marker.
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("CoreForms.Resources.StatusCodes.txt"))
                using (var reader = new System.IO.StreamReader(stream))
                {
                    // At most one of these flags is true at a time; all false means the order
                    // status section.
                    bool loadingstatus = false;
                    bool unloadingstatus = false;
                    bool damagestatus = false;
                    while (!reader.EndOfStream)
                    {
                        string sLine = reader.ReadLine();

                        if (!string.IsNullOrWhiteSpace(sLine))
                        {
                            if (sLine.StartsWith("-"))
                            {
                                loadingstatus = true;
                                damagestatus = false;
                                unloadingstatus = false;
                            }
                            else if (sLine.StartsWith("+"))
                            {
                                loadingstatus = false;
                                damagestatus = false;
                                unloadingstatus = true;
                            }
                            else if (sLine.StartsWith("*"))
                            {
                                loadingstatus = false;
                                unloadingstatus = false;
                                damagestatus = true;
                            }
                            else if (loadingstatus)
                            {
                                // Line format is code:abbreviation:description[:flags[:meaning]].
                                // At least three fields are required, or the indexing throws. Flag
                                // 'U' sets KeepLoading, 'c' makes a comment optional and 'C' makes
                                // it required. 'C' is checked last, so "cC" ends up required. The
                                // fifth field is kept as psSpecialMeaning (e.g. OK, Damage, Missing
                                // for the package unit statuses).
                                var sStatusCodeParts = sLine.Split(':');
                                // The flag checks are case-sensitive and look only at the fourth
                                // field. For "10:AB:Text:Uc", the action is Photo and the comment
                                // field Visible.
                                bool bKeepLoading = (sStatusCodeParts.Length > 3) && sStatusCodeParts[3].Contains('U');
                                bool bCommentNeeded = (sStatusCodeParts.Length > 3) && sStatusCodeParts[3].Contains('C');
                                bool bCommentOptional = (sStatusCodeParts.Length > 3) && sStatusCodeParts[3].Contains('c');

                                var eCommentField = ECommentField.Invisible;
                                if (bCommentOptional)
                                    eCommentField = ECommentField.Visible;
                                if (bCommentNeeded)
                                    eCommentField = ECommentField.Mandatory;


                                // Only this branch and the order status branch fill
                                // psSpecialMeaning.
                                statuscodes.Add(new CStatusCode() { ps4StatusCode = sStatusCodeParts[0], psDescription = sStatusCodeParts[2], peAction = bKeepLoading ? CStatusCode.EAction.Photo : CStatusCode.EAction.None, peCommentField = eCommentField, psSpecialMeaning = sStatusCodeParts.Length > 4 ? sStatusCodeParts[4] : null, psAbbreviation = sStatusCodeParts[1], peStatusType = CStatusCode.EStatusType.PositionStatus });
                            }
                            else if (unloadingstatus)
                            {
                                // Parsed the same way as the PositionStatus branch, but
                                // psSpecialMeaning is never set and the type is CustomerStatus.
                                var sStatusCodeParts = sLine.Split(':');
                                bool bKeepLoading = (sStatusCodeParts.Length > 3) && sStatusCodeParts[3].Contains('U');
                                bool bCommentNeeded = (sStatusCodeParts.Length > 3) && sStatusCodeParts[3].Contains('C');
                                bool bCommentOptional = (sStatusCodeParts.Length > 3) && sStatusCodeParts[3].Contains('c');
                                var eCommentField = ECommentField.Invisible;
                                if (bCommentOptional)
                                    eCommentField = ECommentField.Visible;
                                if (bCommentNeeded)
                                    eCommentField = ECommentField.Mandatory;
                                statuscodes.Add(new CStatusCode() { ps4StatusCode = sStatusCodeParts[0], psDescription = sStatusCodeParts[2], peAction = bKeepLoading ? CStatusCode.EAction.Photo : CStatusCode.EAction.None, peCommentField = eCommentField, psAbbreviation = sStatusCodeParts[1], peStatusType = CStatusCode.EStatusType.CustomerStatus });
                            }
                            else if (damagestatus)
                            {
                                // Parsed the same way again, stored as Reason without
                                // psSpecialMeaning.
                                var sStatusCodeParts = sLine.Split(':');
                                bool bKeepLoading = (sStatusCodeParts.Length > 3) && sStatusCodeParts[3].Contains('U');
                                bool bCommentNeeded = (sStatusCodeParts.Length > 3) && sStatusCodeParts[3].Contains('C');
                                bool bCommentOptional = (sStatusCodeParts.Length > 3) && sStatusCodeParts[3].Contains('c');
                                var eCommentField = ECommentField.Invisible;
                                if (bCommentOptional)
                                    eCommentField = ECommentField.Visible;
                                if (bCommentNeeded)
                                    eCommentField = ECommentField.Mandatory;
                                statuscodes.Add(new CStatusCode() { ps4StatusCode = sStatusCodeParts[0], psDescription = sStatusCodeParts[2], peAction = bKeepLoading ? CStatusCode.EAction.Photo : CStatusCode.EAction.None, peCommentField = eCommentField, psAbbreviation = sStatusCodeParts[1], peStatusType = CStatusCode.EStatusType.Reason });

                            }
                            else
                            {
                                // Order status lines have no flags field: the fourth field, if
                                // present, becomes psSpecialMeaning, the action is always None and
                                // the comment field always Visible. At least three fields are
                                // needed, or the indexing throws.
                                var sStatusCodeParts = sLine.Split(':');
                                var sSpecialMeaning = sStatusCodeParts.Length > 3 ? sStatusCodeParts[3] : null;
                                statuscodes.Add(new CStatusCode() { ps4StatusCode = sStatusCodeParts[0], psDescription = sStatusCodeParts[2], peAction = CStatusCode.EAction.None, peCommentField = ECommentField.Visible, psSpecialMeaning = sSpecialMeaning, psAbbreviation = sStatusCodeParts[1], peStatusType = CStatusCode.EStatusType.OrderStatus });

                            }
                        }

                    }
                    // The codes of the file are in "en", the language every status code lookup
                    // falls back to.
                    statuscodes.ForEach(c => c.psLanguage = "en");
                    // With runInTransaction true, all status codes of this batch are inserted in
                    // one transaction, and a failure rolls them all back.
                    using (CSQL.LockDb())
                        CSQL.pDBLocked.InsertAll(statuscodes, true);
                    ImportXml(reader.ReadToEnd(), out _, out _);
                }
                // Each non-blank line of StatusCodeMapping.txt needs at least four colon-separated
                // fields: shipment status code, package status codes, check type and type. For
                // "500:10,11:a:2", psPackageStatusCodes becomes "10,11" and the check is
                // ECheck.All; any third field other than "a" gives ECheck.Single. The fourth field
                // goes through ToInt(0) and is cast to EType.
                List<CStatusCodeMapping> statuscodemapping = new List<CStatusCodeMapping>();
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("CoreForms.Resources.StatusCodeMapping.txt"))
                using (var reader = new System.IO.StreamReader(stream))
                {

                    while (!reader.EndOfStream)
                    {
                        string sLine = reader.ReadLine();

                        if (!string.IsNullOrWhiteSpace(sLine))
                        {
                            var parts = sLine.Split(':');
                            string sType = parts[3];
                            statuscodemapping.Add(new CStatusCodeMapping()
                            {
                                piShipmentStatusCode = parts[0].ToInt(),
                                peECheckType = parts[2].ToString().Equals("a") ? CStatusCodeMapping.ECheck.All : CStatusCodeMapping.ECheck.Single,
                                peEType = (CStatusCodeMapping.EType)sType.ToInt(0),
                                psPackageStatusCodes = parts[1]
                            });
                        }
                    }
                }
                using (CSQL.LockDb())
                    CSQL.pDBLocked.InsertAll(statuscodemapping, true);

                // Only the first field of each DamageCode.txt line is kept; anything after the
                // first colon is ignored.
                List<CDamageCode> damagecodemapping = new List<CDamageCode>();
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("CoreForms.Resources.DamageCode.txt"))
                using (var reader = new System.IO.StreamReader(stream))
                {

                    while (!reader.EndOfStream)
                    {
                        string sLine = reader.ReadLine();

                        if (!string.IsNullOrWhiteSpace(sLine))
                        {
                            var parts = sLine.Split(':');
                            damagecodemapping.Add(new CDamageCode()
                            {
                                psDamageStatusCodes = parts[0],
                            });
                        }
                    }
                }
                using (CSQL.LockDb())
                    CSQL.pDBLocked.InsertAll(damagecodemapping, true);

                // Each line needs two fields: the status code, converted by ToInt, and the premium
                // status code kept as text.
                List<CPremiumStatusCodes> premiumstatuscodemapping = new List<CPremiumStatusCodes>();
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("CoreForms.Resources.PremiumStatusCode.txt"))
                using (var reader = new System.IO.StreamReader(stream))
                {

                    while (!reader.EndOfStream)
                    {
                        string sLine = reader.ReadLine();

                        if (!string.IsNullOrWhiteSpace(sLine))
                        {
                            var parts = sLine.Split(':');
                            premiumstatuscodemapping.Add(new CPremiumStatusCodes()
                            {
                                pi4StatusCode = parts[0].ToInt(),
                                psPremiumStatusCode = parts[1],
                            });
                        }
                    }
                }
                using (CSQL.LockDb())
                    CSQL.pDBLocked.InsertAll(premiumstatuscodemapping, true);

                // Each languages.txt line needs three fields: the id, converted by ToInt, the
                // language text and the image resource id.
                List<CDefLanguage> deflang = new List<CDefLanguage>();
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("CoreForms.Resources.languages.txt"))
                using (var reader = new System.IO.StreamReader(stream))
                {

                    while (!reader.EndOfStream)
                    {
                        string sLine = reader.ReadLine();

                        if (!string.IsNullOrWhiteSpace(sLine))
                        {
                            var parts = sLine.Split(':');
                            deflang.Add(new CDefLanguage()
                            {
                                piLanguageId = parts[0].ToInt(),
                                psLanguage = parts[1],
                                psImageResId = parts[2]
                            });
                        }
                    }
                }
                using (CSQL.LockDb())
                    CSQL.pDBLocked.InsertAll(deflang, true);
            }
        }

        /// <summary>
        /// Builds the document as one string and parses it with LoadXml at the end. Each non-null
        /// order becomes an order element with its server id and an end status. Each of its package
        /// units that has an unloading status adds a pu element with the barcode and the code of
        /// its last unloading status. An empty sequence gives an empty scanxml root.
        /// </summary>
        public static XmlDocument CreateUnloadingScanXMLDocument(IEnumerable<COrder> xmlOrders)
        {
            XmlDocument xmlResultDoc = new XmlDocument();
            StringBuilder sbUnloadingScanXML = new StringBuilder();
            sbUnloadingScanXML.Append("<scanxml>");
            foreach (var currentOrder in xmlOrders)
            {
                if (currentOrder != null)
                {
                    // When no end status is found for a direction, "0" is sent as the order
                    // status. Both lookups run for every order, although only one result is used.
                    string UnloadingStatusDelivery = DatabaseLib.CStatusCode.UnloadingEndStatusDelivery() != null ? DatabaseLib.CStatusCode.UnloadingEndStatusDelivery().ps4StatusCode : "0";
                    string UnloadingStatusPickup = DatabaseLib.CStatusCode.UnloadingEndStatusPickup() != null ? DatabaseLib.CStatusCode.UnloadingEndStatusPickup().ps4StatusCode : "0";
                    string UnloadingStatus = "";
                    // Only Pickup orders take the pickup code; every other order type takes the
                    // delivery code.
                    if (currentOrder.peOrderType == COrder.EOrderType.Pickup)
                        UnloadingStatus = UnloadingStatusPickup;
                    else
                        UnloadingStatus = UnloadingStatusDelivery;
                    sbUnloadingScanXML.Append("<order orderOId=\"" + currentOrder.pi4OIdServer.ToString() + "\" status=\"" + UnloadingStatus + "\">");
                    // An order whose pxlPackageUnits is null still gets an order element, with no
                    // pu children.
                    if (currentOrder.pxlPackageUnits != null)
                    {
                        foreach (CPackageUnit cpu in currentOrder.pxlPackageUnits)
                        {
                            if (cpu.pbUnloadingStatusExists)
                            {
                                // Only the last entry of pxlUnloadingStatus is sent, so earlier
                                // statuses of the same unit are left out.
                                string PackageUnloadingStatus = cpu.pxlUnloadingStatus.LastOrDefault().ps4StatusCode;

                                sbUnloadingScanXML.AppendFormat("<pu code=\"{0}\" status=\"{1}\"/>", cpu.psBarcode, PackageUnloadingStatus);
                            }
                        }
                    }
                    sbUnloadingScanXML.Append("</order>");
                }
            }
            sbUnloadingScanXML.Append("</scanxml>");
            // LoadXml throws XmlException if the assembled text is not well-formed.
            xmlResultDoc.LoadXml(sbUnloadingScanXML.ToString());
            return xmlResultDoc;
        }


        /// <summary>
        /// Cuts text into consecutive pieces of chunkSize characters, the last one shorter when the
        /// length is not a multiple. For example, "abcdefghij" with 4 gives "abcd", "efgh" and
        /// "ij". Empty text gives an empty list. chunkSize must be positive, since i only moves
        /// forward by length.
        /// </summary>
        private IList<string> SplitIntoChunks(string text, int chunkSize)
        {
            List<string> chunks = new List<string>();
            // Iterate and push the next chunk out
            int i = 0;
            while (i < text.Length)
            {
                // Checking last chunk
                int length = Math.Min(chunkSize, text.Length - i);
                chunks.Add(text.Substring(i, length));
                i += length;
            }

            return chunks;
        }
        /// <summary>
        /// Appends an Address element to ShipmentNode and fills it, in a fixed order, with the role
        /// number and the address fields through AddValue. ShipmentNode must belong to a document,
        /// since CreateElement is called on its OwnerDocument, which is null when the node is an
        /// XmlDocument itself.
        /// </summary>
        private static void SerializeAddress(XmlNode ShipmentNode, CAddress Address, int i4AdrRole)
        {
            XmlNode nodeAdr = ShipmentNode.AppendChild(ShipmentNode.OwnerDocument.CreateElement("Address"));
            // The role comes from the caller as the first child, because CAddress itself supplies
            // none of the values written here for it.
            nodeAdr.AddValue("ADRRole", i4AdrRole.ToString());
            nodeAdr.AddValue("CID", Address.psCID);
            nodeAdr.AddValue("Name1", Address.psName1);
            nodeAdr.AddValue("Name2", Address.psName2);
            nodeAdr.AddValue("Street1", Address.psStreet1);
            nodeAdr.AddValue("Street2", Address.psStreet2);
            nodeAdr.AddValue("ZIP", Address.psZip);
            nodeAdr.AddValue("City", Address.psCity);
            nodeAdr.AddValue("Country", Address.psCountry);
            nodeAdr.AddValue("Tel", Address.psTel);
            nodeAdr.AddValue("Fax", Address.psFax);
            nodeAdr.AddValue("Contact", Address.psContact);
        }

    }
}
