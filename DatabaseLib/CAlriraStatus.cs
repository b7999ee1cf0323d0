/*
 * Stores one transport-order status as an SQLite row, with its code, time, coordinates, accuracy,
 * kind and transmit flag. The linked CAlriraTransportOrder is looked up on first read and then
 * kept.
 */
using System;
using SQLite;
using Fennenix.Mobil.BaseLib;

namespace DatabaseLib
{
	[Serializable]
    public class CAlriraStatus
    {
        /// <summary>
        /// Numbering starts at 1, so PositionStatus is 2 and None is 5.
        /// </summary>
        public enum EStatusType
        {
            OrderStatus = 1,
            PositionStatus,
            CustomerStatus,
            Reason,
            None
        } 
        private CAlriraTransportOrder m_Order;

        [PrimaryKey][AutoIncrement]
        public int pi4OId { get; set; }
        public string ps4StatusCode { get; set; }
		public DateTime pxtCreatedOn { get; set; }

        public int pi4AlriraTOrderOId { get; set; }

		public double psCoordinateLongitude { get; set; }
		public double psCoordinateLatitude { get; set; }
        public string psCoordinateSite { get; set; }
        public float pfAccuracy { get; set; }
        public int piProviderType { get; set; }     // 1= GPS 2= Network

        public EStatusType peStatusType { get; set; }
		public int pi4RollCardId { get; set; }

		public CAlriraTransportOrder pAlriraTOrder
		{
			get
			{
				// A zero pi4AlriraTOrderOId returns null without a query. A lookup that finds
				// nothing leaves m_Order null, so the next read queries again.
				if (m_Order == null  && pi4AlriraTOrderOId != 0)
				{
					using (CSQL.LockDb())
					{
						m_Order = CSQL.pDBLocked.Table<CAlriraTransportOrder>().Where(pos => pos.pi4OId == this.pi4AlriraTOrderOId).FirstOrDefault();

					}
				}
				return m_Order;
			}
		}

		public bool pbTransmitted { get; set; }


		 
    }
}
