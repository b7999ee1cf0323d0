/*
 * Represents one package unit as an SQLite row, tied to its position through pi4PositionOId. The
 * status, loading, unloading and scanned-barcode lists are re-queried on every read under the
 * shared CSQL lock. The parent position is loaded once and then cached. Each Exists flag runs such
 * a query. Damage image GUIDs are parsed from a comma-separated string, and Clone deep-copies an
 * object through binary serialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using Fennenix.Mobil.BaseLib;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace DatabaseLib
{
    [Serializable]
    public class CPackageUnit
    {
        /// <summary>
        /// Values run implicitly from 0 to 4, so Add is 3 and UnloadingAdd is 4.
        /// </summary>
        public enum EPUStatusType
        { 
            Manuell = 0,
            Scan,
            ScanAuto,
            Add,
            UnloadingAdd

        }
        public enum EPUType
        {
            None = 0,
            Vehicle,
            Material
        }
        private CPosition m_Position;
        private List<CStatus> m_xlStatus;
        private List<CScannedBarcode> m_xlScannedBarcodes;
        private List<CLoadingStatus> m_xlLoadingStatus;
        private List<CUnloadingStatus> m_xlUnloadingStatus;
        [PrimaryKey][AutoIncrement]
        public int pi4OId { get; set; }
        public int pi4PositionOId { get; set; }
        public int pi4BarcodeType { get; set; }	
        public string psBarcode { get; set; }
        public string psPictureString { get; set; }
        public string psPictureGuid { get; set; }
        public string psPictureGuidList { get; set; }
        public int pi4ObjectId { get; set; }
        public EPUStatusType pePuStatusType{ get; set; }
        public EPUType pePuType{ get; set; }

        /// <summary>
        /// [Ignore] keeps this computed list out of the table mapping. The same holds for the other
        /// list and flag properties marked with it.
        /// </summary>
        [Ignore]
        public List<CStatus> pxlStatus
        {
            get
            {
                using (CSQL.LockDb())
                {
                    // The list is reloaded on each get. The field only holds the last result and
                    // is never read back as a cache.
                    m_xlStatus = CSQL.pDBLocked.Table<CStatus>().Where(status => status.pi4PUOId == this.pi4OId).ToList();
                }

                return m_xlStatus;
            }
        }

        [Ignore]
        public List<CScannedBarcode> pxlScannedBarcodes
        {
            get
            {
                using (CSQL.LockDb())
                {
                    // This one matches on pi4ObjectId, not on pi4OId, so it returns barcode rows
                    // whose pi4PUObjectId equals this unit's object id.
                    m_xlScannedBarcodes = CSQL.pDBLocked.Table<CScannedBarcode>().Where(status => status.pi4PUObjectId == this.pi4ObjectId).ToList();
                }

                return m_xlScannedBarcodes;
            }
        }

        [Ignore]
        public List<CLoadingStatus> pxlLoadingStatus
        {
            get
            {
                    using (CSQL.LockDb())
                    {
                        m_xlLoadingStatus = CSQL.pDBLocked.Table<CLoadingStatus>().Where(status => status.pi4PUOId == this.pi4OId).ToList();
                    }

                return m_xlLoadingStatus;
            }
        }

        [Ignore]
        public List<CUnloadingStatus> pxlUnloadingStatus
        {
            get
            {
                    using (CSQL.LockDb())
                    {
                        m_xlUnloadingStatus = CSQL.pDBLocked.Table<CUnloadingStatus>().Where(status => status.pi4PUOId == this.pi4OId).ToList();
                    }

                return m_xlUnloadingStatus;
            }
        }


        
        private List<string> m_xlDmgImagesGuids;

        public List<string> pxlDmgImagesGuids
        {
            get
            {
                try
                {
                    
                    m_xlDmgImagesGuids = new List<string>();

                    // RemoveEmptyEntries drops blanks, so "a,,b," yields ["a","b"] and an empty
                    // string yields an empty list. A null psPictureGuidList throws inside Split,
                    // and the catch then returns null.
                    m_xlDmgImagesGuids = new List<string>(psPictureGuidList.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList());
                    return m_xlDmgImagesGuids;
                }
                catch (Exception) { return null; }
            }
        }

        public CPackageUnit()
        {

        }


        public CPackageUnit(int i4PositionOId, string sBarcode)
        {
            psBarcode = sBarcode;
            pi4PositionOId = i4PositionOId;
        }



		 /// <summary>
		 /// Each read runs a full query through pxlStatus just to test the count. The two flags
		 /// below do the same with their lists.
		 /// </summary>
		 [Ignore]
        public bool pbStatusExists {
            get {return pxlStatus.Count > 0;}
        }

        [Ignore]
        public bool pbLoadingStatusExists
        {
            get { return pxlLoadingStatus.Count > 0; }
        }

        [Ignore]
        public bool pbUnloadingStatusExists
        {
            get { return pxlUnloadingStatus.Count > 0; }
        }



        public CPosition pPosition
        {
            get
            {
                // Once a position is found it is kept, so a later change to pi4PositionOId does
                // not reload it. A miss stays null and is retried on the next read.
                if (m_Position == null)
                {
                    using (CSQL.LockDb())
                    {
                        m_Position = CSQL.pDBLocked.Table<CPosition>().Where(pos => pos.pi4OId == this.pi4PositionOId).FirstOrDefault();
                    }
                }

                return m_Position;
            }
        }

        public static T Clone<T>(T source)
        {
            // T must carry [Serializable], otherwise ArgumentException is thrown before any work
            // is done. Every object reachable from source must be serializable too, or Serialize
            // throws.
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("The type must be serializable.", "source");
            }

            // Don't serialize a null object, simply return the default for that object
            if (Object.ReferenceEquals(source, null))
            {
                return default(T);
            }

            IFormatter formatter = new BinaryFormatter();
            Stream stream = new MemoryStream();

            using (stream)
            {
                formatter.Serialize(stream, source);
                // The stream is rewound so that Deserialize reads from the first byte that was
                // written. The result is a new object graph, not shared references.
                stream.Seek(0, SeekOrigin.Begin);
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
