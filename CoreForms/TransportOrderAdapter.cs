/*
 * Shows transport orders in a PIListView with the transportorder_item layout and lets the user
 * highlight one. FillRow hands each row with data to FillListViewItem. FillListViewItem writes the
 * header and title text only for new rows, then colors the row from the item's isSelected flag. A
 * touch on a row clears the flag on every item in the static list view, marks the touched item on
 * frmSelectTransportOrder and asks for a refresh, so the rows are repainted. The static fields
 * hold whatever the latest constructor set.
 */
using Android.Graphics;
using DatabaseLib;
using GUILayer;
using System;
using System.Linq;

namespace CoreForms
{
    public class TransportOrderAdapter : PIDataAdapter
    {
        public static PIListView _listView;
        public static TransportOrderAdapter _pSettingsAdapter;

        public TransportOrderAdapter(PIListView listView) : base(listView, "transportorder_item")
        {
            _listView = listView;
            _pSettingsAdapter = this;
        }

        public override void FillRow(int i4Position, PIListViewItem row)
        {
            if (row.pData != null)
            {
                FillListViewItem(row);
            }
        }

        public void FillListViewItem(PIListViewItem lvi)
        {
            TransportOrderItem transportOrderItem = (TransportOrderItem)lvi.pData;
            PILabel pILabel = lvi.GetControl<PILabel>("lblTONr");
            PILabel pILabel2 = lvi.GetControl<PILabel>("lblTitle");

            if (lvi.pbNew)
            {
                // Subscribing only when pbNew is set keeps a row that is filled again from adding
                // another handler.
                lvi.MouseDown += (object? sender, EventArgs e) => { SetCheckColor(lvi); };
                pILabel.pText = string.Format(GetRes("TransportOrderSelection_Header"), transportOrderItem.psNumber);
                pILabel2.pText = GetTitle(transportOrderItem.pTransportOrder);
            }
            // Selected rows use #ff064A7D behind the row and white behind both labels; unselected
            // rows swap the pair.
            if (((TransportOrderItem)lvi.pData).isSelected)
            {
                pILabel2.SetHTMLBackgroundColor("#ffffff");
                pILabel.SetHTMLBackgroundColor("#ffffff");
                lvi.SetBackgroundColor(Color.ParseColor("#ff064A7D"));
                ((TransportOrderItem)lvi.pData).isSelected = true;
            }
            else
            {
                pILabel2.SetHTMLBackgroundColor("#ff064A7D");
                pILabel.SetHTMLBackgroundColor("#ff064A7D");
                lvi.SetBackgroundColor(System.Drawing.Color.White);
            }
        }

        private static void ClearSelection()
        {
            // The foreach casts each entry, so pDataItems must hold only TransportOrderItem
            // objects or an InvalidCastException is thrown.
            foreach (TransportOrderItem item in _listView.pDataItems)
            {
                item.isSelected = false;
            }
        }

        private static void SetCheckColor(PIListViewItem lvi)
        {
            ClearSelection();
            if (lvi.pForm is frmSelectTransportOrder)
            {
                if (!((TransportOrderItem)lvi.pData).isSelected)
                {
                    lvi.SetBackgroundColor(Color.ParseColor("#ff064A7D"));
                    ((TransportOrderItem)lvi.pData).isSelected = true;
                }
                else
                {
                    lvi.SetBackgroundColor(System.Drawing.Color.White);
                }
            }
            // Asks the list's adapter to refresh, so FillRow runs again and each row is recolored
            // from its flag.
            _listView.pAdapter.NotifyDataSetChanged();
        }
        private string GetTitle(CTransportOrder tOrder)
        {
            // Takes the stop with the lowest pi4Sequence; with no stops the title is the empty
            // string.
            CTourStop? tourStop = tOrder.pxlTourStops.OrderBy(t => t.pi4Sequence).FirstOrDefault();
            if (tourStop == null)
            {
                return "";
            }
            // The format receives the start date, the end date and the first stop's location name.
            return string.Format(GetRes("TransportOrderSelection_Title"), GetDate(tOrder.psTransportStart), GetDate(tOrder.psTransportEnd), tourStop.psLocationName);
        }


        private DateTime GetDate(string sDate)
        {
            if (!string.IsNullOrEmpty(sDate))
            {
                // Removes the "{ts ", single-quote and "}" wrapper so only the timestamp text
                // reaches DateTime.Parse, which uses the current culture and throws
                // FormatException on text it cannot read.
                return DateTime.Parse(sDate.Replace("{ts ", "").Replace("'", "").Replace("}", ""));
            }
            // Null or empty input falls back to the current local time instead of failing.
            return DateTime.Now;
        }

        public string GetRes(string res)
        {
            // Each lookup creates a new PIResourceStrings; nothing is cached.
            PIResourceStrings resourceHandler = new PIResourceStrings();
            return resourceHandler.GetStringResource(res);
        }

    }

}
