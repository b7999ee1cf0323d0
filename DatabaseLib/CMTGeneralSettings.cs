/*
 * Maps a per-driver row of general app settings such as scanner, barcode, photo, GPS and
 * transmission options. Extra free-form settings kept in psSettingMulti1 as key=value pairs
 * separated by semicolons are parsed into a new dictionary on every read of pdxlMultiSetting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace DatabaseLib
{
    [Serializable]
    public class CMTGeneralSettings
    {
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }

        public int piDriverId { get; set; }

        public bool pbShowFreightTools { get; set; }

        public bool pbGPSActiveOnStart { get; set; }

        public int pi4ShowOrderDetails { get; set; }

        public bool pbTransmitDamagePics { get; set; }

        public bool pbTransmitSignature { get; set; }

        public bool pbUseScanner { get; set; }

        public int pi4BarcodeTypes { get; set; }

        public int pi4BarcodeDigits { get; set; }

        public bool pbVibrateOnBarcode { get; set; }

        public bool pbAllowPhotoOnOrder { get; set; }

        public int pi4GPSLogInterval { get; set; }

        public enum EGPSAccurate
        {
            Automatic = 0,

            Exact = 1,

            Rough = 2
        }

        public EGPSAccurate peGPSAccurate { get; set; }

        public enum EImageSendOpt
        {
            Always = 0,

            WiFi = 1,

            Mobile = 2
        }

        public EImageSendOpt peImageSendOpt { get; set; }

        public bool pbOpenPhotoOnRecipSignature { get; set; }

        public bool pbAllowBarcodeScanOnPickup { get; set; }

        public bool pbAlriraActive { get; set; }

        public int pi4PuDamagePic { get; set; }

        public enum EGPSPowerMode
        {
            Automatic = 0,

            High = 1,

            Low = 2
        }

        public EGPSPowerMode peGPSPowerMode { get; set; }

        public bool pbAllowManuallTour { get; set; }

        public string psSettingMulti1 { get; set; }

        public int pi4DeviceStateInfoInterval { get; set; }

        public bool pbRegisterWithPhoneNumberAllowed { get; set; }

        public Dictionary<string, string> pdxlMultiSetting
        {
            get
            {
                // Because a fresh dictionary is built per read, changes made to the returned
                // object are not written back to psSettingMulti1; a null string yields an empty
                // dictionary.
                Dictionary<string, string> pdxlSettings = new Dictionary<string, string>();
                foreach (string psSetting in (psSettingMulti1 ?? String.Empty).Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries).ToList())
                {
                    List<string> psOne = psSetting.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    // An entry needs exactly two parts, both non-blank after trimming, and a key
                    // not yet seen, so the first occurrence wins. Example: "a=1; b =
                    // 2;a=3;c;x=y=z" gives a→1 and b→2, while "a=3" is a duplicate, "c" has one
                    // part and "x=y=z" has three.
                    if (psOne != null && psOne.Count == 2 && !pdxlSettings.ContainsKey(psOne[0].Trim()) && !String.IsNullOrEmpty(psOne[0].Trim()) && !String.IsNullOrEmpty(psOne[1].Trim()))
                    {
                        pdxlSettings.Add(psOne[0].Trim(), psOne[1].Trim());
                    }
                }
                return pdxlSettings;
            }
        }
        private Dictionary<string, string> m_dxlMultiSetting;
    }
}
