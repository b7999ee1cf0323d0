using Fennenix.Mobil.BaseLib;
using SQLite;
using System;
using System.Linq;

namespace DatabaseLib
{
    /// <summary>
    /// Netzinformation des Geräts
    /// </summary>
    [Serializable]
    public class CDeviceStateInfo
    {
        private CDriver m_Driver = null;

        /// <summary>
        /// Datensatz ID
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }

        /// <summary>
        /// One row per network reading, tied to a driver through pi4DriverOId.
        /// </summary>
        public DateTime pxtMeasureTime { get; set; }
        /// <summary>
        /// Ist verbunden oder roaming aktiv
        /// </summary>
        public bool pIsNetworkRoamingActive { get; set; }
        /// <summary>
        /// GSM-Telefonnummer
        /// </summary>
        public string psPhoneNumber { get; set; }
        /// <summary>
        /// Kartenseriennummer
        /// </summary>
        public string psSimNumber { get; set; }

        public string psSimOperatorName {get;set;}

        /// <summary>
        /// Signalstärke
        /// </summary>
        public string psSignalStrengthFullString { get; set; }

        public string psNetworkOperatorName { get; set; }

        public string psNetworkCountryIso { get; set; }
        /// <summary>
        /// die letzte bekannte MCC und das letzte bekannte MNC vom Gerät
        /// </summary>
        public string psNetworkOperatorMCCMNC { get; set; }

        public string psCellLocation { get; set; }

        public Int16 pi2SignalStrengthLevel { get; set; }

        public Int16 pi2SignalStrength { get; set; }

        public Int16 pi2SignalLevel { get; set; }

        public bool pIsGSM { get; set; }

        public int pi4DriverOId { get; set; }

        /// <summary>
        /// [Ignore] keeps this out of the table schema. The driver is loaded by pi4DriverOId.
        /// </summary>
        [Ignore]
        public CDriver pDriver
        {
            get
            {
                // Only a driver that was found gets cached, so a missing one is looked up again.
                // The id is not checked for 0, so 0 also runs a query, which returns null unless a
                // row has that id.
                if (m_Driver == null)
                {
                    using (CSQL.LockDb())
                    {
                        m_Driver = CSQL.pDBLocked.Table<CDriver>().Where(d => d.pi4OId == pi4DriverOId).FirstOrDefault();
                    }
                }
                return m_Driver;
            }
        }
    }
}
