/*
 * Represents a driver row in the local SQLite store. It also provides lookups for the current
 * driver, for the driver's language codes and for its linked settings, device and OU. Each lookup
 * runs its query inside a CSQL.LockDb() scope and materializes the result there. The settings,
 * general settings, device and OU properties cache their first result in private fields, while the
 * language code properties re-read the CDefLanguage table on every access. The [Ignore] attributes
 * keep pDevice, pGeneralSettings and pOU out of the column mapping.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Fennenix.Mobil.BaseLib;
using SQLite;
using System.Collections.Generic;

namespace DatabaseLib
{
    [Serializable]
    public class CDriver
    {
        /// <summary>
        /// Cache for pxlCMTSettings; once it is set, even to an empty list, it is never reloaded.
        /// </summary>
        private List<CMTSettings> m_xlCMTSettings;
        private CMTGeneralSettings m_GeneralSetting;
        private CDevice m_Device = null;
        private COU m_ou = null;
        /// <summary>
        /// Datensatz ID
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }
        

        /// <summary>
        /// vollständiger Name des Fahrers
        /// </summary>
        public String psName { get; set; }

        /// <summary>
        /// E-Mail Adresse
        /// </summary>
        public String psEmail { get; set; }

        /// <summary>
        /// Telefonnummer
        /// </summary>
        public String psMobilePhoneNumber { get; set; }
        
        /// <summary>
        /// Versionsnummer
        /// </summary>
        public String psReleaseNumber { get; set; }

        /// <summary>
        /// IMEI
        /// </summary>
        public String psIMEI { get; set; }

        /// <summary>
        /// gerätespezifische Nr.
        /// </summary>
        public string psAndroidDeviceNumber { get; set; }

        /// <summary>
        /// Identität des Fahrers im Transpo-Dispo
        /// </summary>
        public string psDriverTranspoDispoTray { get; set; }

        /// <summary>
        /// Mehrfachzuordnung von Auftragspositionen
        /// </summary>
        public bool pbIsAllowDynAssign { get; set; }

        /// <summary>
        /// OU-Name
        /// </summary>
        public string psOuName { get; set; }

        /// <summary>
        /// automatische Anmeldung
        /// </summary>
        public bool pbAutoLogin { get; set; }

        /// <summary>
        /// Firmenlogo
        /// </summary>
        public byte[] byLogo { get; set; }

        /// <summary>
        /// Spracheinstellung
        /// </summary>
        public string psLanguage { get; set; }

        /// <summary>
        /// App-Sprache des Servers fürs mobile Gerät
        /// </summary>
        public string psAppLanguage { get; set; }

        /// <summary>
        /// Kundenfreigabesprache optional
        /// </summary>
        public string psCustomerLanguage { get; set; }

        /// <summary>
        /// Fahrerfoto
        /// </summary>
        public string psDriverImage { get; set; }

        /// <summary>
        /// Benutzername
        /// </summary>
        public string psUserName { get; set; }
        /// <summary>
        /// Passwort 
        /// </summary>
        public string psPassword { get; set; }
        /// <summary>
        /// ID des Geräts
        /// </summary>
        public int pi4DeviceOId { get; set; }
        /// <summary>
        /// versteckter Fahrer
        /// </summary>
        public bool pbIsHiddenDriver { get; set; }
        /// <summary>
        /// Fahrer-Type NONE - NEW VEHICLE - FORWARDING VEHICLE
        /// </summary>
        public EDriverType eDriverType { get; set; }
        /// <summary>
        /// Fahrer Aktiv / Deaktiv
        /// </summary>
        public bool pbIsActive { get; set; }
        public String psLoginHashKey { get; set; }
        /// <summary>
        /// angebender Server bei der Anmeldung
        /// </summary>
        public int pi4ServerOId { get; set; }

        /// <summary>
        /// ist der Fahrer welterhin eindeutig aktiv für die eingehende Routenaufträge
        /// </summary>
        public bool pbIsCurrent { get; set; }

        /// <summary>
        /// fragt den aktuellen Fahrer (der letzte angemeldete Fahrer) ab
        /// </summary>
        /// <returns></returns>
        public static CDriver GetCurrentDriver()
        {
            CDriver oDriver = null;
            using (CSQL.LockDb())
            {
                // Picks the first row with pbIsCurrent set, or null if there is none; if several
                // rows are flagged, the row returned depends on table order.
                oDriver = CSQL.pDBLocked.Table<CDriver>().Where(d => d.pbIsCurrent == true).FirstOrDefault();
            }
            return oDriver;
        }

        public int GetDriverLanguageCode
        {
            get
            {
                // The whole CDefLanguage table is loaded inside the lock and then searched in
                // memory, so the name comparison is ordinary case-sensitive C# string equality.
                List<CDefLanguage> xlDefLanguages = null;
                using (CSQL.LockDb())
                {
                    xlDefLanguages = CSQL.pDBLocked.Table<CDefLanguage>().ToList();
                }
                // Example: if psLanguage matches no row's psLanguage, or the table is empty,
                // FirstOrDefault gives null and the code falls back to 2.
                var defLang = xlDefLanguages.Where(l => l.psLanguage == psLanguage).FirstOrDefault();
                if (defLang != null)
                {
                    return defLang.piLanguageId;
                }
                return 2;//Englisch
            }
        }
        /// <summary>
        /// Same lookup as GetDriverLanguageCode, but keyed on psCustomerLanguage, with the same
        /// fallback to 2 when no name matches.
        /// </summary>
        public int GetCustomerLanguageCode
        {
            get
            {
                List<CDefLanguage> xlDefLanguages = null;
                using (CSQL.LockDb())
                {
                    xlDefLanguages = CSQL.pDBLocked.Table<CDefLanguage>().ToList();
                }
                var defLang = xlDefLanguages.Where(l => l.psLanguage == psCustomerLanguage).FirstOrDefault();
                if (defLang != null)
                {
                    return defLang.piLanguageId;
                }
                return 2;//Englisch
            }
        }


        public List<CMTSettings> pxlCMTSettings
        {
            get
            {
                if (m_xlCMTSettings == null)
                {
                    using (CSQL.LockDb())
                    {
                        // ToList never returns null, so after the first read the field is
                        // non-null, and later changes to the CMTSettings table are not seen by
                        // this instance.
                        m_xlCMTSettings = CSQL.pDBLocked.Table<CMTSettings>().Where(s => s.piDriverId == this.pi4OId).ToList();
                    }
                }
                return m_xlCMTSettings;
            }
        }

        [Ignore]
        public CDevice pDevice
        {
            get
            {
                // Only a device that is found gets cached; if no row has this pi4DeviceOId, the
                // field stays null and each read queries again.
                if (m_Device == null)
                {
                    using (CSQL.LockDb())
                    {
                        m_Device = CSQL.pDBLocked.Table<CDevice>().Where(s => s.pi4OId == this.pi4DeviceOId).FirstOrDefault();
                    }
                }
                return m_Device;
            }
        }

        [Ignore]
        public CMTGeneralSettings pGeneralSettings
        {
            get
            {
                if (m_GeneralSetting == null)
                {
                    using (CSQL.LockDb())
                    {
                        // Only the first settings row for this driver's pi4OId is used; any
                        // further rows with the same piDriverId are ignored.
                        m_GeneralSetting = CSQL.pDBLocked.Table<CMTGeneralSettings>().Where(s => s.piDriverId == this.pi4OId).FirstOrDefault();
                    }
                }
                return m_GeneralSetting;
            }
        }

        [Ignore]
        public COU pOU
        {
            get
            {
                if (m_ou == null)
                {
                    using(CSQL.LockDb())
                    {
                        // Takes the first COU row in the table; the query has no condition on this
                        // driver's fields.
                        m_ou = CSQL.pDBLocked.Table<COU>().FirstOrDefault();
                    }
                }
                return m_ou;
            }
        }

        #region Additional Information

        /// <summary>
        /// sqlite-net stores this enum as its integer value, so the explicit numbers 0, 1 and 2
        /// must stay stable for existing rows.
        /// </summary>
        public enum EDriverType
        {
            NONE          = 0,
            NV            = 1,
            FV            = 2
        }

        #endregion Additional Information

    }

}
