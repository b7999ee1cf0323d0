/*
 * Builds a vertical list of LE rows in a LinearLayout, one inflated layout per DataItemLE.
 * InitLayout stores the layout resource and view type and creates dataItems, so it must run before
 * Add or Clear. Add appends the item, inflates a row, lets pShowNormalViewAction fill it and then
 * attaches it, keeping dataItems and the child views in the same order.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using static GUILayer.PILayoutListLE;
using Android.Text;
using Android.Graphics;
using Android.App;
using Android.Graphics.Drawables;
using Android.Util;

namespace GUILayer
{
    public class PILayoutListLE : PIControl
    {

        public enum EOrderViewType
        { 
                Normal,
                Special,
                DirectLoad,
        }
        public class DataItemLE
        {
            internal int pi4Row { get; set; }
        };

        PIForm pParent;
        Context mContext;

        /// <summary>
        /// Fills a freshly inflated row from its item; it must be set before Add, which calls it
        /// for every row.
        /// </summary>
        public Action<DataItemLE,PILayoutListLE> pShowNormalViewAction { get; set; }

        public int m_pi4ResourceId;
        EOrderViewType m_peOrderViewType;

        // Liste der zugeordneten Layout-Items
        //
        public List<DataItemLE> dataItems;

        public LinearLayout pLinearLayoutView
        {
            get
            {
                return pView as LinearLayout;
            }
        }

        private PILayoutListLE(PIForm parent, View btn) : base(parent, btn)
	    {
            mContext = parent.GetMForm();
            pParent = parent;
	    }

        /// <summary>
        /// Wraps the private constructor so callers can create an instance from a parent form and
        /// its view.
        /// </summary>
        public static PILayoutListLE pPILayoutListLE(PIForm parent, View btn, bool intern)
        {
            return new PILayoutListLE(parent, btn);

        }

        public void InitLayout(String resource, EOrderViewType type)
        {
            m_peOrderViewType = type;
            m_pi4ResourceId = PIResources.GetLayoutResource(resource);
            dataItems = new List<DataItemLE>();
        }
        /// <summary>
        /// Empties the item list and the child rows together so they stay index-aligned.
        /// </summary>
        public void Clear()
        {
            dataItems.Clear();
            pLinearLayoutView.RemoveAllViews();
        }

        public void SetHalfHeight()
        {
            // Sets a fixed height of 200; the params are reassigned so the view applies the
            // change.
            ViewGroup.LayoutParams layoutParams = pLinearLayoutView.LayoutParameters;
            layoutParams.Height = 200;   //this is in pixels
            pLinearLayoutView.LayoutParameters = layoutParams;
        }

        /// <summary>
        /// Returns half the display height in pixels using integer division, e.g. 1280 gives 640.
        /// </summary>
        public int getScreenResolution()
        {
            Android.Views.Display display = pParent.m_form.Window.WindowManager.DefaultDisplay;
            DisplayMetrics outMetrics = new DisplayMetrics();
            display.GetMetrics(outMetrics);
            int width = outMetrics.WidthPixels;
            int heigh = outMetrics.HeightPixels;

            return (outMetrics.HeightPixels/2);
        }
        public void Add(DataItemLE newItem)
        {
            dataItems.Add(newItem);
            // Not attached on inflation, so the action can fill the row before AddView adds it at
            // the end.
            var item = ((Android.App.Activity)ELActivity.pLastCreatedForm).LayoutInflater.Inflate(this.m_pi4ResourceId, this.pLinearLayoutView, false);

            PILayoutListLE pControlForm = PILayoutListLE.FromView<PILayoutListLE>(this.pForm, item);

            // All view types run the same action.
            switch (this.m_peOrderViewType)
            {
                case EOrderViewType.Normal:
                    {
                        this.pShowNormalViewAction(newItem, pControlForm);
                        break;
                    }
                default:
                    {

                        this.pShowNormalViewAction(newItem, pControlForm);
                        break;
                    }
            }

            this.pLinearLayoutView.AddView(item);
        }
    }
}
