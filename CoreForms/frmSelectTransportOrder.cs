/*
 * Lists the transport orders supplied by the caller and reports the one the user picks through
 * pSelectAction. pxlTransportOrders must be set before InitForm, which picks the colours for the
 * current customer setting, applies them, sets the list adapter and fills the list. OK passes the
 * first selected item's order to the callback, and Cancel closes the form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using DatabaseLib;
using GUILayer;

namespace CoreForms
{
    public class frmSelectTransportOrder : PIForm
    {
        public List<CTransportOrder> pxlTransportOrders { get; set; }
        public CTransportOrder pSelectedTransportOrder { get; set; }

        private PIListView listView;
        private PIButton btnOk;
        private PIButton btnCancel;
        private PILabel lblTitle;
        /// <summary>
        /// These colour strings are resolved in InitForm and passed to Color.ParseColor, so each
        /// must be a format it accepts.
        /// </summary>
        private string pItemColor;
        private string pTextColor;
        private string pButtonColor;

        public Action<CTransportOrder> pSelectAction { get; set; }
        public override void InitForm()
        {
            // These three customer settings take their colours from the unit's app colour record;
            // if that record is null the unit's own colours are used instead.
            if (Application.peCustomerSetting == Application.ECustomerSetting.QUAVEVIO || Application.peCustomerSetting == Application.ECustomerSetting.TEST2 || Application.peCustomerSetting == Application.ECustomerSetting.JALVARO)
            {
                // Reads the app colour record of the current driver's unit.
                CAppColor color = CDriver.GetCurrentDriver().pOU.GetAppColor;
                if (color != null)
                {
                    pItemColor = color.psPopupBackgroundColor;
                    pTextColor = color.psButtonTextColor;
                    pButtonColor = color.psButtonColor;
                }
                else
                {
                    pItemColor = CDriver.GetCurrentDriver().pOU.psColor;
                    pTextColor = CDriver.GetCurrentDriver().pOU.psTextColor;
                    pButtonColor = CDriver.GetCurrentDriver().pOU.psColor;
                }
            }
            else
            {
                pItemColor = CDriver.GetCurrentDriver().pOU.psColor;
                pTextColor = CDriver.GetCurrentDriver().pOU.psTextColor;
                pButtonColor = CDriver.GetCurrentDriver().pOU.psColor;
            }
            PILinearLayout layout = GetControl<PILinearLayout>("selectLayout");
            // The item colour doubles as the background of the whole selection layout.
            layout.SetBackgroundColor(Color.ParseColor(pItemColor));
            lblTitle = GetControl<PILabel>("lblTitle");
            lblTitle.pText = GetRes("TransportOrder_ViewTitle");
            btnOk = GetControl<PIButton>("btnOk");

            btnOk.SetBackgroundColor(Color.ParseColor(pButtonColor));
            btnCancel = GetControl<PIButton>("btnCancel");
            btnCancel.SetBackgroundColor(Color.ParseColor(pButtonColor));
            btnOk.Click += BtnOk_Click;
            btnCancel.Click += BtnCancel_Click;

            listView = GetControl<PIListView>("listView");
            // The adapter type is set before FillList so that the added items are rendered by
            // TransportOrderAdapter.
            listView.SetAdapterType(typeof(TransportOrderAdapter));
            FillList();
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            Close(true);
        }

        /// <summary>
        /// Takes the first item marked selected. With none selected nothing happens and the form
        /// stays open, and the form also stays open after a selection. Every list item must be a
        /// TransportOrderItem, or the foreach cast throws.
        /// </summary>
        private void BtnOk_Click(object sender, EventArgs e)
        {
            CTransportOrder selectedTransportOrder = null;
            List<PIListViewItemData> items = listView.pDataItems.ToList<PIListViewItemData>();
            foreach (TransportOrderItem item in items)
            {
                if (item.isSelected)
                {
                    selectedTransportOrder = item.pTransportOrder;
                    break;
                }
            }
            if (selectedTransportOrder != null)
            {
                pSelectAction(selectedTransportOrder);
            }
        }
        private void FillList()
        {
            // Adds one item per order, in list order. Each item keeps the order itself, so that
            // BtnOk_Click can return it.
            foreach (CTransportOrder transportOrder in pxlTransportOrders)
            {
                listView.Add(new TransportOrderItem(transportOrder.psReference, transportOrder.psTransportStart,
                    transportOrder.pi4ServerOId, null, transportOrder));
            }
        }
        public override int FormTag => 12344443;

        public override List<System.Threading.Thread> AllApplicationThreads()
        {
            return Application.allThreads;
        }

        public override List<ThreadInterface.IWorkerThread> AllApplicationWorkerThreads()
        {
            return Application.allWorkerThreads;
        }

        /// <summary>
        /// No message box is shown for this form.
        /// </summary>
        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
        {
            return;
        }
    }
}
