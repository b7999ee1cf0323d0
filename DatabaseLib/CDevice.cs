/*
 * Represents the stored device row and reads the drivers linked to it; GetDevice returns the first
 * device row, and every query runs inside a LockDb scope.
 */
using Fennenix.Mobil.BaseLib;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DatabaseLib
{
    [Serializable]
    public class CDevice
    {
        private List<CDriver> m_xlDrivers = null;
        private COU m_ou = null;
        /// <summary>
        /// Datensatz ID
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }

        public string psName { get; set; }

        public string psHelpXml { get; set; }

        public string psHelpDefaultXml { get; set; }

        public bool pbDataProtection { get; set; }


        public static CDriver GetCurrentDriver()
        {
            CDriver oDriver = null;
            using (CSQL.LockDb())
            {
                // Unlike CDriver.GetCurrentDriver, which filters on pbIsCurrent, this picks the
                // first driver with pbIsActive set, or null.
                oDriver = CSQL.pDBLocked.Table<CDriver>().Where(d => d.pbIsActive == true).FirstOrDefault();
            }
            return oDriver;
        }

        public static CDevice GetDevice()
        {
            CDevice oDevice = null;
            using (CSQL.LockDb())
            {
                oDevice = CSQL.pDBLocked.Table<CDevice>().FirstOrDefault();
            }
            return oDevice;
        }
        
        public List<CDriver> pxlDrivers
        {
            get
            {
                // Not cached: each get replaces the list with a fresh query of the drivers whose
                // pi4DeviceOId equals this row's pi4OId. The ToList inside the lock completes the
                // query before the scope ends.
                m_xlDrivers = new List<CDriver>();
                using (CSQL.LockDb())
                {
                    m_xlDrivers = CSQL.pDBLocked.Table<CDriver>().Where(d => d.pi4DeviceOId == this.pi4OId).ToList();
                }
                return m_xlDrivers;
            }
        }
    }
}
