/*
 * Portrait activity for CoreForms.frmSelectTransportOrder that only sets the
 * activity_frmSelectTransportOrder layout and forwards permission results, reading nothing from
 * the saved-state bundle.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using System.Collections.Generic;
using PermissionLibrary;
using Android.Content.PM;
using Android.Views;
using Android.Media;
using ELGeoLocationService;

namespace de.fennenix.MobileTrack
{
	/// <summary>
	/// Description of Activity_frmSelectTransportOrder
	/// </summary>
	[Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/MyTheme")]
	[GUILayer.LinkedPIForm(PIForm = typeof(CoreForms.frmSelectTransportOrder))]
	public class ActivityfrmSelectTransportOrder : GUILayer.ELActivity
	{
		const int RequestLocationId = 0;

		/// <summary>
		/// Passes the permission type to granted-flag map to GUILayer.PIForm.PermissionGrantend
		/// without looking at it; this activity holds no permission state.
		/// </summary>
		public override void PermissionsGranted(Dictionary<PermissionLibrary.CPermissionItem.EELPermissionType, bool> requestDict)
		{
			GUILayer.PIForm.PermissionGrantend(requestDict);
		}


		protected internal override void OnCreateEL(Bundle bundle){        
			SetContentView(Resource.Layout.activity_frmSelectTransportOrder);
		}
    }
}
