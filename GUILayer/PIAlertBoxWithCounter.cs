using System;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.Animations;
using Android.Webkit;
using Android.Widget;
using Java.Util.Concurrent;

namespace GUILayer
{
	/// <summary>
	/// Dialog mit einem Counter, dessen Timer herunterzählt
	/// </summary>
	public class PIAlertBoxWithCounter : PIAlertBoxBase
	{
		/// <summary>
		/// TextView für den Timer
		/// </summary>
		public TextView txtCounter = null;

		/// <summary>
		/// Variable _cInstance entspricht der aktuellen instance dieser Message
		/// Instance kann auch abgerufen werden um Textfelder und andere Informationen abzurufen
		/// </summary>
		public static PIAlertBoxWithCounter m_cInstance;

		/// <summary>
		/// Zeit in Minuten, die der Counter herunterzählt
		/// </summary>
		public int time;

		/// <summary>
		/// Klassenkonstruktor
		/// Variable _cInstance entspricht der aktuellen instance dieser Message
		/// </summary>
		public PIAlertBoxWithCounter()
		{
			// The constructor overwrites the static instance, so it always points to the most
			// recently created counter dialog and earlier instances are no longer reachable
			// through it.
			m_cInstance = this;
		}

		/// <summary>
		/// Dialog schließen
		/// </summary>
		public override void Close()
		{
			base.Close();
		}


		public override void ShowWithContext(Context form, string sTitle, string sText, PIAlertBoxBase.EAlertBoxButtons eButtons, PIAlertBoxBase.EDialogIcons dialogIcon, Action<AlertBoxBaseEventArgs> ButtonPressed = null, int visibleButton = -1, PIAlertBoxBase.EAdvancedControls controls = PIAlertBoxBase.EAdvancedControls.None, System.Collections.Generic.List<object> advancedParams = null)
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
		public override void Show(PIForm form, string sTitle, string sText, PIAlertBoxBase.EAlertBoxButtons eButtons, PIAlertBoxBase.EDialogIcons dialogIcon, Action<AlertBoxBaseEventArgs> ButtonPressed = null, int visibleButton = -1, PIAlertBoxBase.EAdvancedControls controls = PIAlertBoxBase.EAdvancedControls.None, System.Collections.Generic.List<object> advancedParams = null)
		{
			Context context = form.m_form;

			//Auslesen des InflaterService für die Verwendung unseres eigenen Custom-Dialogs
			var inflator = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
			View view = inflator.Inflate(PIResources.GetLayoutResource("customdialog_withcounter"), null);

			// A null advancedParams is treated as an empty list; the
			// last int in it wins as the countdown length in minutes, and with no int the time
			// stays at its previous value, 0 on a new instance.
			foreach (object param in advancedParams ?? new System.Collections.Generic.List<object>())
			{
				if (param is int)
				{
					time = (int)param;
				}
			}

			// Padding is cleared on the inflated root so the custom layout fills the dialog edge
			// to edge.
			view.SetPadding(0, 0, 0, 0);

			alertDialog = new CustomAlertDialog(context);
			// Not cancelable, so back or an outside tap cannot dismiss it; it closes through a
			// button or when the countdown finishes.
			alertDialog.SetCancelable(false);

			//Icon
			ImageView iconImage = view.FindViewById<ImageView>(PIResources.GetIdResource("iconImage"));
			if (dialogIcon == PIAlertBoxBase.EDialogIcons.None)
			{
				// Invisible rather than Gone keeps the icon's space, so the title does not shift
				// when no icon is shown.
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
			//Counter wird im Format 00:00:00 angezeigt
			txtCounter = view.FindViewById<TextView>(PIResources.GetIdResource("txtCounter"));
			// This overwrites the upper-cased text set two lines above, so the body text appears
			// in its original case.
			txtSubtitle.Text = sText;

			// Dazugehöriger Counter
			//Parameter: Update-Methode, Zeit in Minuten bis der Timer heruntergezählt hat
			new MyCountdownTimer(UpdateCounter, (time * 60000), 1000).Start();

			// iIndex counts only the buttons actually added, so the first chosen button gets index
			// 0 regardless of which flags are set; the flag checks run in a fixed order, which
			// fixes the button order.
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

		/// <summary>
		/// Update des Timer-Textfeldes einer PIAlertBoxWithCounter
		/// </summary>
		/// <param name="text">Inhalt, welcher im Textfeld angezeigt werden soll</param>
		public void UpdateCounter(string text)
		{
			// "ok" is the marker sent from OnFinish; a tick never produces it because ticks are
			// always formatted as digits and colons.
			if (text == "ok")
			{
				txtCounter.Text = "fertig";

				Close();
			}
			else
			{
				txtCounter.Text = text;
			}
		}

		/// <summary>
		/// Two-digit hours, minutes and seconds, e.g. 5400000 ms remaining shows as 01:30:00.
		/// </summary>
		private static string FORMAT = "{0:D2}:{1:D2}:{2:D2}";

		/// <summary>
		/// Subklasse des CountdownTimers, für die Verwendung innerhalb dieses Dialoges
		/// </summary>
		private class MyCountdownTimer : CountDownTimer
		{
			/// <summary>
			/// Methode um das Timer-Textfeld zu aktualisieren
			/// </summary>
			private Action<string> pUpdateCounter;

			/// <summary>
			/// Klassenkonstruktor
			/// </summary>
			/// <param name="UpdateCounter">Methode um den Counter zu updaten</param>
			/// <param name="millisInFuture"></param>
			/// <param name="interval"></param>
			public MyCountdownTimer(Action<string> UpdateCounter, long millisInFuture, long interval) : base(millisInFuture, interval)
			{
				pUpdateCounter = UpdateCounter;
			}

			/// <summary>
			/// Override des notwendig zu erreichenden Werts des Timers
			/// </summary>
			public override void OnFinish()
			{
				// Sends the completion marker, which sets the counter text and closes the dialog.
				pUpdateCounter("ok");
			}

			/// <summary>
			/// Jeden Tick soll der alte Counter-Wert mit dem neuen überschrieben werden
			/// </summary>
			/// <param name="millisUntilFinished">Verbleibende Millisekunden bis zum Ablauf des Timers</param>
			public override void OnTick(long millisUntilFinished)
			{
				// Minutes and seconds are the remainders after removing whole hours and whole
				// minutes: 3725000 ms gives 1 hour, 62 - 60 = 2 minutes, 3725 - 3720 = 5 seconds,
				// shown as 01:02:05.
				String text =
					String.Format(PIAlertBoxWithCounter.FORMAT,
						TimeUnit.Milliseconds.ToHours(millisUntilFinished),
						TimeUnit.Milliseconds.ToMinutes(millisUntilFinished) -
						TimeUnit.Hours.ToMinutes(TimeUnit.Milliseconds.ToHours(millisUntilFinished)),
						TimeUnit.Milliseconds.ToSeconds(millisUntilFinished) -
						TimeUnit.Minutes.ToSeconds(TimeUnit.Milliseconds.ToMinutes(millisUntilFinished))) ?? "";

				pUpdateCounter(text);
			}
		}
	}
}
