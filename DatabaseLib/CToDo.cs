/*
 * Defines work items still to be sent: CToDo rows for messages and CToDoImage rows for images,
 * each with a status marking whether it is still open. The static getters return the open rows,
 * status 1 or 2, read inside CSQL.LockDb, and a CToDo can look up its linked CSLTransStatus by its
 * own key.
 */
using System;
using Fennenix.Mobil.BaseLib;
using SQLite;
using System.Collections.Generic;
using System.Linq;
namespace DatabaseLib
{
    public class CToDo
    {
        public enum EMessageType
        {
            ScanMessage,
            OrderMessage,
            StatusMessage,
            ImageMessage,
            AlriraStatusMessage, 
            LoadingScanMessage,
            UnloadingScanMessage,
            UpdateOrderImport,
            AutomotiveScanMessage,
            DataSetMessage,
            UserMessage,
            TrailerChange,
            PuScanXml,
            TourStopOrder,
        }
        /// <summary>
        /// Values of pi4Status: 1 waiting to be sent, 2 being sent, 6 sent successfully.
        /// </summary>
        public static class EToDoStatus
        {
            public const int New = 1, Pending = 2, Done = 6;
        }

        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }
        public int pi4Priority { get; set; }
        public string psLANTEBEXIds { get; set; }
        public DateTime pdtCreationDate { get; set; }
        public int pi4Status { get; set; }
        public string psStatusCode { get; set; }
        public int pi4Type { get; set; }
        public string psAdditionalInfo { get; set; }
        public string psErrorText { get; set; }
        public string psGuid { get; set; }
        public string psExtraValue { get; set; }
        public double psCoordinateLongitude { get; set; }
        public double psCoordinateLatitude { get; set; }
        public float pfAccuracy { get; set; }
        public int piProviderType { get; set; }
        /// <summary>
        /// Stored separately from pi4Type; GetActiveToDos filters only on pi4Type.
        /// </summary>
        public EMessageType eMessageType { get; set; }
        public int pTransStatusOId { get; set; }
        public static List<CToDo> GetActiveToDos(int i4Type)
        {
            List<CToDo> xlToDos = null;
            using (CSQL.LockDb())
            {
                // Done rows (6) and any other status value are excluded; with three rows of the
                // matching type in statuses 1, 2 and 6, two come back.
                xlToDos = CSQL.pDBLocked.Table<CToDo>().Where(
                    ToDo => (ToDo.pi4Status == EToDoStatus.New || ToDo.pi4Status == EToDoStatus.Pending) && ToDo.pi4Type == i4Type).ToList();
            }
            return xlToDos;
        }

        /// <summary>
        /// Overwritten on each read of pSLTransStatus, so it holds only the last lookup.
        /// </summary>
        CSLTransStatus m_SLTransStatus;
        public CSLTransStatus pSLTransStatus
        {
            get
            {
                using (CSQL.LockDb())
                {
                    // Queried on every access; gives the first CSLTransStatus whose pi4ToDoOId
                    // equals this row's pi4OId, or null if there is none.
                    m_SLTransStatus = CSQL.pDBLocked.Table<CSLTransStatus>().Where(pos => pos.pi4ToDoOId == this.pi4OId).FirstOrDefault();
                }
                return m_SLTransStatus;
            }
        }

    }
    [System.Serializable]
    public class CToDoImage
    {
        public enum EImageType
        {
            Damage = 3,
            Signature = 4,
            ShipmentImage = 9,
            RecipientPicture = 10,
            PutInPlaceImage = 13,
            DriverImage = 16
        }
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }
        public int pi4TryCount { get; set; }
        public EImageType peImageType { get; set; }
        public int pi4ObjectId { get; set; }
        public string psOrderOIds { get; set; }
        public int pi4Status { get; set; }
        public string psDescription { get; set; }
        public string psErrorText { get; set; }
        public string psImagePath { get; set; }
        public bool pbIsDeletable { get; set; }
        /// <summary>
        /// Returns all image rows in status 1 or 2, the same values as EToDoStatus.New and Pending,
        /// with no filter on image type or pi4TryCount.
        /// </summary>
        public static List<CToDoImage> GetActiveImageToDos()
        {
            List<CToDoImage> xlToDos = null;
            using (CSQL.LockDb())
            {
                xlToDos = CSQL.pDBLocked.Table<CToDoImage>().Where(
                    ToDo => ToDo.pi4Status == 1 || ToDo.pi4Status == 2).ToList();
            }
            return xlToDos;
        }
    }
}
