/*
 * Portrait activity for CoreForms.frmDataProtection: it fills its view from the
 * activity_frmDataProtetion_DT layout and passes permission results on to GUILayer.PIForm, keeping
 * no state of its own.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using System.Collections.Generic;

namespace de.fennenix.MobileTrack
{
	/// <summary>
	/// Description of Activity_frmDataProtection_DT.
	/// </summary>
	[Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/MyTheme")]
	[GUILayer.LinkedPIForm(PIForm = typeof(CoreForms.frmDataProtection))]
	public class ActivityDataProtection : GUILayer.ELActivity
	{
		const int RequestLocationId = 0;

		/// <summary>
		/// Hands the map of permission type to granted flag on unchanged; nothing here inspects it.
		/// </summary>
		public override void PermissionsGranted(Dictionary<PermissionLibrary.CPermissionItem.EELPermissionType, bool> requestDict)
		{
			GUILayer.PIForm.PermissionGrantend(requestDict);
		}


		protected internal override void OnCreateEL(Bundle bundle){        
			SetContentView(Resource.Layout.activity_frmDataProtetion_DT);
		}

	}
}
