using DatabaseLib;
using GUILayer;
using System;

namespace CoreForms
{
    /// <summary>
    /// Row data for one transport order: number, description, id, the order itself and an action,
    /// all set by the constructor.
    /// </summary>
    public class TransportOrderItem : PIListViewItemData
    {
        public string psNumber { get; set; }
        public string psDescription { get; set; }
        public int pi4OId { get; set; }
        public CTransportOrder pTransportOrder { get; set; }
        public Action pAction
        {
            get; set;
        }

        /// <summary>
        /// Not set by the constructor, so it starts false; TransportOrderAdapter uses it to track
        /// the highlighted row.
        /// </summary>
        public bool isSelected { get; set; }

        public TransportOrderItem(string sNumber, string description, int i4OId, Action action, CTransportOrder transportOrder)
        {
            psNumber = sNumber;
            pi4OId = i4OId;
            psDescription = description;
            pAction = action;
            pTransportOrder = transportOrder;
        }
    }
}
