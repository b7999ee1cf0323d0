/*
 * Defines the record for one entry of the permission list, with its Android permission string,
 * display name, mandatory and granted flags, and a type code whose numbers also serve as request
 * codes.
 */
using AndroidX.Core.Content;

namespace PermissionLibrary
{
    public class CPermissionItem
    {
        #region PROPERTIES
        public int pi4PermissonId { get; set; }
        public string psPermission { get; set; }
        public string psPermissionName { get; set; }
        public bool pbIsMandatory { get; set; }
        public bool pbIsGranted { get; set; }
        /// <summary>
        /// Filled from the integer "type" attribute of the permission XML, so the number in the XML
        /// must match a member value below.
        /// </summary>
        public EELPermissionType pePermissionType { get; set; }
        #endregion
        #region

        public enum EELPermissionType
        {
            /// <summary>
            /// Zero is also the request code used when every ungranted permission is requested
            /// together.
            /// </summary>
            All = 0,
            CAMERA = 1,
            INTERNET = 2,
            PHONE = 3,
            FILESYSTEM = 4,
            WAKELOCK = 5,
            VIBRATE = 6,
            ACCOUNTMANAGER = 7,
            GETACCOUNTS = 8,
            NETWORKSTATE = 9,
            FINELOCATION = 10,
            GETTASKS = 11,
            COARSELOCATION = 12,
            PHONESTATE = 13,
            READCALENDAR = 14,
            WRITECALENDAR = 15,
            // permissions that ELActivity reports by name, beyond the Android ones above
            WriteExternalStorage, ReadExternalStorage, WriteLogFile, MaskExportPath, BadgeLogicxPath, GlobalTSAccess, GlobalTSAccess2,
            /// <summary>
            /// Members without explicit values continue from 15, so WriteExternalStorage is 16 and
            /// Zabbix_TSPuStatus is 26.
            /// </summary>
            Zabbix_ReadLogFile, Zabbix_WriteFolder, Zabbix_ReadFolder, Zabbix_TSPuStatus,
        }
        #endregion
    }
}
