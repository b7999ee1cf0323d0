/*
 * Lists package-unit rows in a LinearLayout from one layout resource, with one click action shared
 * by all rows. InitLayout stores the layout and the click action and creates dataItems, so it runs
 * before Add or Clear. pShowNormalViewAction must be set before Add, which hands it each item, the
 * row's wrapped controls and that click action. The other helpers fix the list height at 200
 * pixels or report the full or half display height of the parent form's activity.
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
	public class PILayoutListForPackageUnit : PIControl
	{
		public int m_pi4ResourceId;
		public List<DataItemPackageUnit> dataItems;

		public LinearLayout pLinearLayoutView { get { return pView as LinearLayout; } }

		private PIForm pParent;
		private Context mContext;

		/// <summary>
		/// The third argument is the click action from InitLayout, and every row receives the same
		/// instance.
		/// </summary>
		public Action<DataItemPackageUnit, PILayoutListForPackageUnit, Action<object>> pShowNormalViewAction { get; set; }

		private Action<object> pClickAction;



		public class DataItemPackageUnit
		{
			public DataItemPackageUnit()
			{

			}

			internal int pi4Row { get; set; }

			public bool isHidden { get; set; }

			public PIButton btnChangeButton { get; set; }
		}

		private PILayoutListForPackageUnit(PIForm parent, View btn) : base(parent, btn)
		{

			mContext = parent.GetMForm();
			pParent = parent;


		}

		public void InitLayout(string resource, Action<object> ClickAction)
		{
			pClickAction = ClickAction;
			m_pi4ResourceId = PIResources.GetLayoutResource(resource);
			dataItems = new List<DataItemPackageUnit>();

		}

		public void Clear()
		{
			this.dataItems.Clear();
			this.pLinearLayoutView.RemoveAllViews();
			// Invalidate requests a redraw once the rows are removed.
			this.pLinearLayoutView.Invalidate();
		}

		public void SetHalfHeight()
		{
			ViewGroup.LayoutParams param = this.pLinearLayoutView.LayoutParameters;
			// Set in pixels, not density-independent units.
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

			// Integer half of the height, so 1280 px gives 640.
			return metricsB.HeightPixels / 2;
		}

		public void Add(DataItemPackageUnit newItem)
		{
			dataItems.Add(newItem);

			View v = ((Activity)ELActivity.pLastCreatedForm).LayoutInflater.Inflate(m_pi4ResourceId, pLinearLayoutView, false);

			PILayoutListForPackageUnit layoutControls = FromView<PILayoutListForPackageUnit>(pForm, v);

			// Filling the row's controls is left entirely to this callback.
			pShowNormalViewAction(newItem, layoutControls, pClickAction);


			this.pLinearLayoutView.AddView(v);
		}
	}
}
