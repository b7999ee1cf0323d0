using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Webkit;
using Android.Widget;

namespace GUILayer
{
	public class PIAlertBoxWithControls : PIAlertBoxBase
	{
		/// <summary>
		/// Variable _cInstance entspricht der aktuellen instance dieser Message
		/// Instance kann auch abgerufen werden um Textfelder und andere Informationen abzurufen
		/// </summary>
		public static PIAlertBoxWithControls m_cInstance;
		/// <summary>
		/// Klassenkonstruktor
		/// Variable _cInstance entspricht der aktuellen instance dieser Message
		/// </summary>
		public PIAlertBoxWithControls()
		{
			// The constructor overwrites the static instance, so it always refers to the most
			// recently created dialog of this type.
			m_cInstance = this;
		}

		/// <summary>
		/// Dialog schließen
		/// </summary>
		public override void Close()
		{
			base.Close();
		}


		public override void ShowWithContext(Context form, string sTitle, string sText, PIAlertBoxBase.EAlertBoxButtons eButtons, EDialogIcons dialogIcon, Action<AlertBoxBaseEventArgs> ButtonPressed = null, int visibleButton = -1, PIAlertBoxBase.EAdvancedControls controls = PIAlertBoxBase.EAdvancedControls.None, List<object> advancedParams = null)
		{
		}

		/// <summary>
		/// Methode um einen Dialog anzuzeigen
		/// </summary>
		/// <param name="form">PIForm, auf welchen der Dialog angezeigt werden soll</param>
		/// <param name="sTitle">Titel des Dialogs</param>
		/// <param name="sText">Text des Dialogs</param>
		/// <param name="eButtons">Buttons, die laut PIAlertBox im Dialog angezeigt werden sollen</param>
		/// <param name="dialogIcon">Icon, welches im Dialog angezeigt werden soll</param>
		/// <param name="ButtonPressed">Action, welche beim Drücken eines Buttons durchgeführt werden soll</param>
		/// <param name="advancedParams">Parameter, welche Übergeben werden können um den Dialog zu verändern</param>
		public override void Show(PIForm form, string sTitle, string sText, PIAlertBoxBase.EAlertBoxButtons eButtons, EDialogIcons dialogIcon, Action<AlertBoxBaseEventArgs> ButtonPressed = null, int visibleButton = -1, PIAlertBoxBase.EAdvancedControls controls = PIAlertBoxBase.EAdvancedControls.None, List<object> advancedParams = null)
		{
			Context context = form.m_form;

			//Auslesen des InflaterService für die Verwendung unseres eigenen Custom-Dialogs
			var inflator = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
			View view = inflator.Inflate(PIResources.GetLayoutResource("customdialog"), null);
			// Padding is cleared on the inflated root so the custom layout fills the dialog edge
			// to edge.
			view.SetPadding(0, 0, 0, 0);

			alertDialog = new CustomAlertDialog(context);
			// Not cancelable, so the dialog can only be dismissed through one of its buttons or by
			// calling Close.
			alertDialog.SetCancelable(false);
			//Icon
			ImageView iconImage = view.FindViewById<ImageView>(PIResources.GetIdResource("iconImage"));
			if (dialogIcon == PIAlertBoxBase.EDialogIcons.None)
			{
				// Invisible rather than Gone keeps the icon's space so the layout does not shift.
				iconImage.Visibility = ViewStates.Invisible;
			}
			else
			{
				iconImage.Visibility = ViewStates.Visible;
				iconImage.SetBackgroundResource(GetResourceForDialogIcon(dialogIcon));
			}

			LinearLayout normalView = view.FindViewById<LinearLayout>(PIResources.GetIdResource("btnLayoutView"));

			//Titel des Dialogs
			TextView label = view.FindViewById<TextView>(PIResources.GetIdResource("txtTitle"));
			label.Text = sTitle.ToUpperInvariant();
			//Text des Dialogs
			TextView txtSubtitle = view.FindViewById<TextView>(PIResources.GetIdResource("txtText"));
			txtSubtitle.Text = sText.ToUpperInvariant();

			// iIndex counts only the buttons actually added, so buttons are numbered 0, 1, 2 in
			// the fixed order of the flag checks below, independent of the flag values.
			int iIndex = 0;
			//Abhängig von der Enum-Auswahl an diesen Dialog, werden unterschiedliche Buttons angezeigt und beschriftet
			if (eButtons.HasFlag(PIAlertBoxBase.EAlertBoxButtons.Ok))
			{
				this.AddButton(normalView, ButtonPressed, PIAlertBoxBase.EAlertBoxButtons.Ok, iIndex);
				++iIndex;
			}
			if (eButtons.HasFlag(PIAlertBoxBase.EAlertBoxButtons.Yes))
			{
				this.AddButton(normalView, ButtonPressed, PIAlertBoxBase.EAlertBoxButtons.Yes, iIndex);
				++iIndex;
			}
			if (eButtons.HasFlag(PIAlertBoxBase.EAlertBoxButtons.No))
			{
				this.AddButton(normalView, ButtonPressed, PIAlertBoxBase.EAlertBoxButtons.No, iIndex);
				++iIndex;
			}
			if (eButtons.HasFlag(PIAlertBoxBase.EAlertBoxButtons.Cancel))
			{
				this.AddButton(normalView, ButtonPressed, PIAlertBoxBase.EAlertBoxButtons.Cancel, iIndex);
				++iIndex;
			}
			if (eButtons.HasFlag(PIAlertBoxBase.EAlertBoxButtons.Accept))
			{
				this.AddButton(normalView, ButtonPressed, PIAlertBoxBase.EAlertBoxButtons.Accept, iIndex);
				++iIndex;
			}
			if (eButtons.HasFlag(PIAlertBoxBase.EAlertBoxButtons.OrderCancel))
			{
				this.AddButton(normalView, ButtonPressed, PIAlertBoxBase.EAlertBoxButtons.OrderCancel, iIndex);
				++iIndex;
			}
			if (eButtons.HasFlag(PIAlertBoxBase.EAlertBoxButtons.Decline))
			{
				this.AddButton(normalView, ButtonPressed, PIAlertBoxBase.EAlertBoxButtons.Decline, iIndex);
				++iIndex;
			}
			if (eButtons.HasFlag(PIAlertBoxBase.EAlertBoxButtons.AcceptOrderCancel))
			{
				this.AddButton(normalView, ButtonPressed, PIAlertBoxBase.EAlertBoxButtons.AcceptOrderCancel, iIndex);
				++iIndex;
			}
			if (eButtons.HasFlag(PIAlertBoxBase.EAlertBoxButtons.ResSentOrder))
			{
				this.AddButton(normalView, ButtonPressed, PIAlertBoxBase.EAlertBoxButtons.ResSentOrder, iIndex);
				++iIndex;
			}
			alertDialog.SetView(view);
			alertDialog.Show();
		}
	}
}
