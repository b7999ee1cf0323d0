/*
 * Shows a vertical list of tour-stop rows in a LinearLayout, each inflated from one layout
 * resource and filled by a callback the caller supplies. InitLayout stores the layout, view type
 * and update action and creates dataItems, so it must run before Add or Clear, and
 * pShowNormalViewAction must be set before Add. Add greys out hidden items through a child view
 * named greyout. It then passes the row, its wrapped controls and the update action to the
 * callback.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using static GUILayer.PILayoutListForOrder;

namespace GUILayer
{
    public class PILayoutListForAddTourStop : PIControl
    {
        public int m_pi4ResourceId;
        public List<DataItemTourStop> dataItems;

        public Android.Widget.LinearLayout pLinearLayoutView { get { return pView as LinearLayout; } }
        private PIForm pParent;
        private Context mContext;

        /// <summary>
        /// Inside this class the nested EOrderViewType, which adds Hidden, takes precedence over
        /// the enum imported from PILayoutListForOrder.
        /// </summary>
        private EOrderViewType m_peOrderViewType;

        /// <summary>
        /// Not called here; it is only handed on to the row callback.
        /// </summary>
        private Action pUpdateAction;

        public Action<DataItemTourStop, PILayoutListForAddTourStop, Action> pShowNormalViewAction { get; set; }

        public enum EOrderViewType
        {
            Normal = 0,
            Special = 1,
            DirectLoad = 2,
            Hidden = 3
        }

        public class DataItemTourStop
        {
            public DataItemTourStop()
            {

            }

            internal int pi4Row { get; set; }

            public bool isHidden { get; set; }
        }

        private PILayoutListForAddTourStop(PIForm parent, View btn) : base(parent, btn)
        {
            // The screen helpers later cast the parent form's m_form to Activity.
            mContext = parent.GetMForm();
            pParent = parent;
        }

        public void InitLayout(string resource, EOrderViewType type, Action UpdateAction)
        {

            pUpdateAction = UpdateAction;
            m_peOrderViewType = type;

            m_pi4ResourceId = PIResources.GetLayoutResource(resource);
            dataItems = new List<DataItemTourStop>();

        }

        public void Clear()
        {
            this.dataItems.Clear();
            this.pLinearLayoutView.RemoveAllViews();
            this.pLinearLayoutView.Invalidate();
        }

        public void SetHalfHeight()
        {
            ViewGroup.LayoutParams param = this.pLinearLayoutView.LayoutParameters;
            // LayoutParams height is in pixels, so the list becomes 200 px high whatever the
            // screen density.
            param.Height = 200;// new value for height
            this.pLinearLayoutView.LayoutParameters = param;
        }

        public int getFullScreenHeight()
        {
            Display display = (((Activity)pParent.m_form).Window.WindowManager).DefaultDisplay;
            Android.Util.DisplayMetrics metricsB = new Android.Util.DisplayMetrics();

            display.GetMetrics(metricsB);
            var width = metricsB.WidthPixels;

            return metricsB.HeightPixels;
        }

        public int getScreenResolution()
        {
            Display display = (((Activity)pParent.m_form).Window.WindowManager).DefaultDisplay;
            Android.Util.DisplayMetrics metricsB = new Android.Util.DisplayMetrics();

            display.GetMetrics(metricsB);
            var width = metricsB.WidthPixels;

            // Integer division, so a 1921 px display gives 960.
            return metricsB.HeightPixels / 2;
        }

        public void Add(DataItemTourStop newItem)
        {
            dataItems.Add(newItem);

            View v = ((Activity)ELActivity.pLastCreatedForm).LayoutInflater.Inflate(m_pi4ResourceId, pLinearLayoutView, false);

            // The row layout must contain a LinearLayout with this id.
            LinearLayout linearlayoutHide = (LinearLayout)v.FindViewById<LinearLayout>(PIResources.GetIdResource("greyout"));

            // Invisible rather than Gone, so the overlay keeps its space in the row layout.
            if (newItem.isHidden == true)
                linearlayoutHide.Visibility = ViewStates.Visible;
            else
                linearlayoutHide.Visibility = ViewStates.Invisible;

            PILayoutListForAddTourStop layoutControls = FromView<PILayoutListForAddTourStop>(pForm, v);
            // Both branches make the same call, so every view type is bound the same way.
            if (m_peOrderViewType == EOrderViewType.Normal)
            {
                pShowNormalViewAction(newItem, layoutControls, pUpdateAction);
            }
            else
            {
                pShowNormalViewAction(newItem, layoutControls, pUpdateAction);
            }

            this.pLinearLayoutView.AddView(v);
        }
    }
}
