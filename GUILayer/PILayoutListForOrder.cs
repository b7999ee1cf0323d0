/*
 * Lists order rows in a LinearLayout, taking one of two row layouts for each item according to its
 * pbIstFirstRow flag. InitLayout resolves both layouts, records the view type and creates
 * dataItems, so it must run before Add or Clear. Add inflates the chosen row and wraps it so its
 * controls can be reached. It then leaves filling the row to pShowNormalViewAction before
 * appending it.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Text;
using Java.Util;
using Android.Graphics;

namespace GUILayer
{
    public class PILayoutListForOrder : PIControl
    {
        public int m_pi4ResourceIdFirstRow;
        public int m_pi4ResourceIdSecondRow;
        public List<DataItemOrder> dataItems;

        public LinearLayout pLinearLayoutView { get { return pView as LinearLayout; } }

        private EOrderViewType m_peOrderViewType;

        /// <summary>
        /// Set by the caller before Add; it receives the item and the row's wrapped controls.
        /// </summary>
        public Action<DataItemOrder, PILayoutListForOrder> pShowNormalViewAction { get; set; }

        public enum EOrderViewType
        {
            Normal = 0,
            Special = 1,
            DirectLoad = 2
        }

        public class DataItemOrder
        {
            public DataItemOrder()
            {

            }

            public bool pbIstFirstRow { get; set; }

            public string psPickupStatus { get; set; }

            internal int pi4Row { get; set; }
        }

        private PILayoutListForOrder(PIForm parent, View btn) : base(parent, btn)
        {

        }

        public void InitLayout(string firstResource, string secondResource, EOrderViewType type)
        {
            m_peOrderViewType = type;

            m_pi4ResourceIdFirstRow = PIResources.GetLayoutResource(firstResource);
            m_pi4ResourceIdSecondRow = PIResources.GetLayoutResource(secondResource);
            dataItems = new List<DataItemOrder>();
        }

        public void Clear()
        {
            this.dataItems.Clear();
            this.pLinearLayoutView.RemoveAllViews();
        }

        public void Add(DataItemOrder newItem)
        {
            dataItems.Add(newItem);

            View v = null;

            // Items with the flag set get the first layout; all others, including those left at
            // the default false, get the second.
            if (newItem.pbIstFirstRow == true)
                v = ((Activity)ELActivity.pLastCreatedForm).LayoutInflater.Inflate(m_pi4ResourceIdFirstRow, pLinearLayoutView, false);
            else
                v = ((Activity)ELActivity.pLastCreatedForm).LayoutInflater.Inflate(m_pi4ResourceIdSecondRow, pLinearLayoutView, false);

            PILayoutListForOrder layoutControls = FromView<PILayoutListForOrder>(pForm, v);
            // Both branches make the same call, so the view type does not change how rows are
            // filled.
            if (m_peOrderViewType == EOrderViewType.Normal)
            {
                pShowNormalViewAction(newItem, layoutControls);
            }
            else
            {
                pShowNormalViewAction(newItem, layoutControls);
            }

            this.pLinearLayoutView.AddView(v);
        }
    }
}
