/*
 * Portrait activity for CoreForms.frmTutorialContainer: it sets the activity_frmTutorialContainer
 * layout and forwards permission results, keeping no state.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using System.Collections.Generic;
using PermissionLibrary;
using Android.Content.PM;

namespace de.fennenix.MobileTrack
{
	/// <summary>
	/// Description of Activity_frmTutorialContainer
	/// </summary>
	[Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/MyTheme")]
	[GUILayer.LinkedPIForm(PIForm = typeof(CoreForms.frmTutorialContainer))]
	public class ActivityfrmTutorialContainer : GUILayer.ELActivity
	{
		const int RequestLocationId = 0;

		/// <summary>
		/// Forwards the permission type to granted-flag map unchanged to GUILayer.PIForm.
		/// </summary>
		public override void PermissionsGranted(Dictionary<PermissionLibrary.CPermissionItem.EELPermissionType, bool> requestDict)
		{
			GUILayer.PIForm.PermissionGrantend(requestDict);
		}


		protected internal override void OnCreateEL(Bundle bundle){        
			SetContentView(Resource.Layout.activity_frmTutorialContainer);
		}
    }
}
