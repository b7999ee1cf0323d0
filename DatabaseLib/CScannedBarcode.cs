/*
 * One scanned barcode row tied to an object by pi4PUObjectId, with damage, photo, scan and
 * manual-entry flags and the scan time.
 */
using System;
using Fennenix.Mobil.BaseLib;
using SQLite;

namespace DatabaseLib
{
    [Serializable()]
    public class CScannedBarcode
    {
        [PrimaryKey, AutoIncrement()]
        public int pi4OId { get; set; }
        public int pi4PUObjectId { get; set; }
        public string Barcode { get; set; }
        public string Info { get; set; }
        public bool pbIsDamaged { get; set; }
        public bool pbHasPhoto { get; set; }
        public bool pbIsScanned { get; set; }
        public bool pbManuellScanned { get; set; }
        public DateTime ptScanTime { get; set; }
    }
}
