/*
 * Builds a vertical list of tour rows inside a LinearLayout, one inflated layout per DataItemTour.
 * InitLayout must run first: it stores the layout resource, the view type and the update callback,
 * and it creates dataItems, which Add and Clear both rely on. Add appends the item and inflates a
 * row. It shows or hides the row's storno and greyout overlays from the item's flags. It then
 * hands the row control to pShowNormalViewAction with the stored update callback before attaching
 * the row. dataItems and the child views stay in the same order, so the nth item matches the nth
 * row.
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
    public class PILayoutListForTour : PIControl
    {

        public enum EOrderViewType
        { 
                Normal,
                Special,
                DirectLoad,
                Hidden,
        }
        public class DataItemTour
        {
            internal int pi4Row { get; set; }
            public bool isHidden { get; set; }

	        public bool isStorno { get; set; }
        };

        PIForm pParent;
        Context mContext;

        /// <summary>
        /// Fills a freshly inflated row, receiving the item, the row's control and the update
        /// callback given to InitLayout; it must be set before Add, which invokes it for every row.
        /// </summary>
        public Action<DataItemTour,PILayoutListForTour,Action> pShowNormalViewAction { get; set; }

        public int m_pi4ResourceId;
        EOrderViewType m_peOrderViewType;

        // Liste der zugeordneten Layout-Items
        //
        Action pUpdateAction;
        /// <summary>
        /// Created by InitLayout; Add and Clear keep it index-aligned with the child views of the
        /// layout.
        /// </summary>
        public List<DataItemTour> dataItems;

        public LinearLayout pLinearLayoutView
        {
            get
            {
                // Null when the underlying view is not a LinearLayout, in which case Add, Clear
                // and SetHalfHeight cannot work on it.
                return pView as LinearLayout;
            }
        }

        private PILayoutListForTour(PIForm parent, View btn) : base(parent, btn)
	    {
            mContext = parent.GetMForm();
            pParent = parent;
	    }

        public void InitLayout(String resource, EOrderViewType type, Action UpdateAction)
        {
            pUpdateAction = UpdateAction;
            m_peOrderViewType = type;
            m_pi4ResourceId = PIResources.GetLayoutResource(resource);
            dataItems = new List<DataItemTour>();
        }
        public void Clear()
        {
            dataItems.Clear();
            pLinearLayoutView.RemoveAllViews();
            // Requests a redraw once the children are removed.
            pLinearLayoutView.Invalidate();
        }

        public void SetHalfHeight()
        {
            // Sets a fixed height of 200 regardless of screen size; the params object is assigned
            // back so the view picks up the change.
            ViewGroup.LayoutParams layoutParams = pLinearLayoutView.LayoutParameters;
            layoutParams.Height = 200;   //this is in pixels
            pLinearLayoutView.LayoutParameters = layoutParams;
        }

        /// <summary>
        /// Returns the full height in pixels of the form window's default display.
        /// </summary>
        public int getFullScreenHeight()
        {
            Android.Views.Display display = pParent.m_form.Window.WindowManager.DefaultDisplay;
            DisplayMetrics outMetrics = new DisplayMetrics();
            display.GetMetrics(outMetrics);
            int width = outMetrics.WidthPixels;
            int heigh = outMetrics.HeightPixels;

            return outMetrics.HeightPixels;
        }

        /// <summary>
        /// Returns half the display height in pixels with integer division, e.g. 1920 gives 960 and
        /// 1081 gives 540.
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
        public void Add(DataItemTour newItem)
        {
            dataItems.Add(newItem);
            // Inflated with attachToRoot false so the row gets layout params for the LinearLayout
            // without being added yet; it is attached only after the action has filled it.
            var item = ((Android.App.Activity)ELActivity.pLastCreatedForm).LayoutInflater.Inflate(this.m_pi4ResourceId, this.pLinearLayoutView, false);
            LinearLayout stornoLayout = item.FindViewById<LinearLayout>(PIResources.GetIdResource("storno"));
            LinearLayout greyOutLayout = item.FindViewById<LinearLayout>(PIResources.GetIdResource("greyout"));
            // Invisible, unlike Gone, hides the overlay but keeps its space in the row.
            if(newItem.isStorno)
            {
                stornoLayout.Visibility = ViewStates.Visible;
            } else
            {
                stornoLayout.Visibility = ViewStates.Invisible;
            }

            if (newItem.isHidden)
            {
                greyOutLayout.Visibility = ViewStates.Visible;
            }
            else
            {
                greyOutLayout.Visibility = ViewStates.Invisible;
            }
            
            PILayoutListForTour pControlForm = PILayoutListForTour.FromView<PILayoutListForTour>(this.pForm, item);

            // Every view type, Normal or any other, runs the same action with the same arguments.
            switch (this.m_peOrderViewType)
            {
                case EOrderViewType.Normal:
                    {
                        this.pShowNormalViewAction(newItem, pControlForm, pUpdateAction);
                        break;
                    }
                default:
                    {

                        this.pShowNormalViewAction(newItem, pControlForm, pUpdateAction);
                        break;
                    }
            }

            this.pLinearLayoutView.AddView(item);
        }
    }
}
