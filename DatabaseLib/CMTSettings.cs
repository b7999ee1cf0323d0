/*
 * Maps a per-driver row of transport-order settings: GPS tracking, auto-finish, signature and
 * signatory flags for delivery and pickup, status handling options, an hour count for deleting
 * transport orders, and the transport order types taken from the enums of CTransportOrder and
 * CAlriraTransportOrder.
 */
using System;
using SQLite;

namespace DatabaseLib
{
    [Serializable]
    public class CMTSettings
    {
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }

        public int piDriverId { get; set; }

        public bool pbGPSTracking { get; set; }

        public bool pbShpAutofinish { get; set; }

        public bool pbPVSignature { get; set; }

        public bool pbPVSignatory { get; set; }

        public bool pbPickupPVSignature { get; set; }

        public bool pbPickupPVSignatory { get; set; }

        public bool pbPVShipmentState { get; set; }

        public bool pbPVFinishWithoutState { get; set; }

        public bool pbPVShowStorageMeans { get; set; }

        public bool pbPickupPVAutoAccept { get; set; }

        public int pi4DeleteTransportOrderHours { get; set; }

        public bool pbShowShpStatusComment { get; set; }

        public bool pbShpStatusPropagation { get; set; }

        public bool pbShpReqManStatusMandatory { get; set; }

        /// <summary>
        /// Values start at 1, so a stored 0, the default for an unset integer, matches no named
        /// member.
        /// </summary>
        public enum EDetailView
        {
            Order = 1,

            Status = 2,

            Both = 3
        }
        public EDetailView pePVDetailTransportOrderState { get; set; }

        public bool pbSendSpecialStatus { get; set; }

        public string psPVReadyForUnloadStatus { get; set; }

        public CTransportOrder.ETransportOrderType peLANTEBEXTransportType { get; set; }

        public CAlriraTransportOrder.EAlriraTransportOrderType peAlriraLANTEBEXTransportType { get; set; }

        public bool pbDamagePicure { get; set; }
    }
}
