using System;
using System.Linq;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Webkit;
using Android.Widget;

namespace GUILayer
{
	/// <summary>
	/// Dialog mit einer Dropdown-Auswahl
	/// </summary>
	public class PIAlertBoxWithDropDown : PIAlertBoxBase
	{
		/// <summary>
		/// Sichtbarer Button, welcher aktiviert oder deaktiviert wird anhand der Anzeigebedingungen der Dropdown-Liste
		/// </summary>
		ImageButton btnVisibleButton = null;

		/// <summary>
		/// Variable _cInstance entspricht der aktuellen instance dieser Message
		/// Instance kann auch abgerufen werden um Textfelder und andere Informationen abzurufen
		/// </summary>
		public static PIAlertBoxWithDropDown m_cInstance;

		/// <summary>
		/// Dropdown-Auswahl der Status
		/// </summary>
		private static CustomSpinner modeList;

		/// <summary>
		/// Liste der auswählbaren Status
		/// </summary>
		private List<string> m_statusList;

		/// <summary>
		/// Klassenkonstruktor
		/// Variable _cInstance entspricht der aktuellen instance dieser Message
		/// </summary>
		public PIAlertBoxWithDropDown()
		{
			// The constructor overwrites the static instance, so it always refers to the most
			// recently created dropdown dialog.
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
		/// Status, welcher im DropDown ausgewählt wurde
		/// </summary>
		public string pStatus { get; set; }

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
		public override void Show(PIForm form, string sTitle, string sText, PIAlertBoxBase.EAlertBoxButtons eButtons, EDialogIcons dialogIcon, Action<AlertBoxBaseEventArgs> ButtonPressed = null, int visibleButton = -1, PIAlertBoxBase.EAdvancedControls controls = PIAlertBoxBase.EAdvancedControls.None, System.Collections.Generic.List<object> advancedParams = null) 
		{

			bool showTextField = false;
			List<string> lStatus = null;
			Dictionary<string, string> htStatus = null;

			// advancedParams is iterated without a null check, so this dialog needs a list. A bool
			// switches the reason field, a List<string> gives the status keys, a Dictionary maps
			// keys to display texts; for each type the last one wins.
			foreach (object x in advancedParams)
			{
				if (x is bool)
				{
					showTextField = (bool)x;
				}

				if (x is List<string>)
				{
					lStatus = (List<string>)x;

				}

				if (x is Dictionary<string, string>)
				{
					htStatus = (Dictionary<string, string>)x;
				}


			}
				Context context = form.m_form;

			//Auslesen des InflaterService für die Verwendung unseres eigenen Custom-Dialogs
            var inflator = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
			View view = inflator.Inflate(PIResources.GetLayoutResource("dialog_dropdown"), null);
			view.SetPadding(0, 0, 0, 0);

			alertDialog = new CustomAlertDialog(context);
			// Not cancelable, so the dialog closes only through its buttons.
			alertDialog.SetCancelable(false);

			//Icon
			ImageView iconImage = view.FindViewById<ImageView>(PIResources.GetIdResource("iconImage"));
			if (dialogIcon == PIAlertBoxBase.EDialogIcons.None)
			{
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

			LinearLayout txtFieldView = view.FindViewById<LinearLayout>(PIResources.GetIdResource("btnTextFieldView"));

            EditText txtReason = null;
			txtReason = txtFieldView.FindViewById<EditText>(PIResources.GetIdResource("txtReason"));

			//Anzeigen des TextFeldes?
			if (showTextField == true)
			{
                if (txtReason != null)
                {
                    // Only while the reason field is shown does typing toggle the tracked button.
                    // The field's text alone decides here, and an empty field disables it again.
                    txtReason.TextChanged += (sender2, ec) => 
                    {
                        //Aktivieren/Deaktivieren des sichtbaren Buttons abhängig von der Anzeigebedingung des Dialoges
                        if (visibleButton > -1 && btnVisibleButton!=null)
                        {
                            if (txtReason.Text != "")
                            {
                                //Wenn die Bedingung für die Anzeige erfüllt wird: Button wird aktiviert
                                btnVisibleButton.Enabled = true;
                                btnVisibleButton.SetAlpha(200);
                            }
                            else
                            {
                                //ansonsten bleibt der Button deaktiviert
                                btnVisibleButton.Enabled = false;
                                btnVisibleButton.SetAlpha(0);
                            }
                        }
                    };
                }
			}
			else
			{
				// The field is hidden with Gone so it takes no space when no reason is asked for.
				txtReason.Visibility = ViewStates.Gone;
			}


			//DROPDOWN - Anzeige
			bool statusDropDown = false;

			//Abhängig encodierter Liste der Status, Anzeigen der Auswahl im Dialog
			if (lStatus != null && htStatus != null)
			{
				LinearLayout dropdownView = view.FindViewById<LinearLayout>(PIResources.GetIdResource("dropdownFieldView"));

                modeList = dropdownView.FindViewById<CustomSpinner>(PIResources.GetIdResource("cmbStatus"));
                modeList.setBtnAcceptClickListener(new ViewClickListener(modeList));

                // Removes only the first "-1" key from the caller's list, which is also the list
                // later indexed by getSelectedVal.
                lStatus.Remove("-1");

				m_statusList = lStatus;

				List<string> tempList = new List<string>();

				//Entschlüsselung der Status über htStatus
				foreach (string iItem in lStatus)
				{
					try
					{
						// Keys missing from the map yield a default pair with a null value, which
						// is added as an empty string so tempList stays aligned with lStatus.
						var Match = htStatus.Where(s => s.Key == iItem && iItem != "-1").FirstOrDefault();
						if (Match.Value != null)
						{
							tempList.Add(Match.Value);
						}
						else
						{
							tempList.Add("");
						}
					}
					catch(Exception)
					{

					}
				}

				//Entfernen von Redundanzen und null-Werten
				List<string> statusComboList = tempList.Distinct().Where(s => !String.IsNullOrWhiteSpace(s)).ToList();

				// An empty entry is appended at the end; choosing it counts as no status selected
				// and disables the tracked button.
				statusComboList.Add("");


				var adapter = new ArrayAdapter<String>(Android.App.Application.Context, PIResources.GetLayoutResource("spinnerlayout"),statusComboList);
				modeList.ItemSelected += (sender, e) =>
                {
                    //Setzen der Auswahl im Dropdown
                    if (modeList.SelectedItem != null)
                    {
                        if (modeList.SelectedItem.ToString() != "")
                        {
                            // A non-empty selection records the matching key in pStatus through
                            // getSelectedVal.
                            statusDropDown = true;

                            pStatus = getSelectedVal();

                        }
                        else
                        {
                            statusDropDown = false;
                        }
                        if (btnVisibleButton == null)
                        {
                            return;
                        }
                        if (lStatus != null)
                        {
                            if (statusDropDown == true)
                            {
                                if (txtReason != null)
                                {
                                    if (showTextField == true)
                                    {
                                        // With the reason field shown, the button needs both a
                                        // reason and a selection past position 0.
                                        if (txtReason.Text != "" && modeList.SelectedItemPosition > 0)
                                        {
                                            btnVisibleButton.Enabled = true;

                                            btnVisibleButton.SetAlpha(200);
                                        }
                                        else
                                        {
                                            btnVisibleButton.Enabled = false;
                                            btnVisibleButton.SetAlpha(50);
                                        }
                                    }
                                    else
                                    {
                                        btnVisibleButton.SetAlpha(200);
                                        btnVisibleButton.Enabled = true;
                                    }
                                }
                                else
                                {
                                    btnVisibleButton.SetAlpha(100);
                                    btnVisibleButton.Enabled = true;
                                }
                            }
                            else
                            {
                                btnVisibleButton.Enabled = false;

                                btnVisibleButton.SetAlpha(50);
                            }
                        }
                        else
                        {
                            if (txtReason.Text != "")
                            {
                                //Wenn die Bedingung für die Anzeige erfüllt wird: Button wird aktiviert
                                btnVisibleButton.Enabled = true;
                                btnVisibleButton.SetAlpha(200);
                            }
                            else
                            {
                                //ansonsten bleibt der Button deaktiviert
                                btnVisibleButton.Enabled = false;
                                btnVisibleButton.SetAlpha(50);
                            }
                        }
                    }
                };
				adapter.SetDropDownViewResource(PIResources.GetLayoutResource("dropdown_list"));
				
                modeList.Adapter = adapter;
			}
			// The reason is read when a button is pressed, so the callback gets the text the user
			// typed, not the field's text when the buttons were added.
			System.Func<string> fWriteReason = (() => 
			{
				if (txtReason != null)
				{
					return txtReason.Text;
				}
				return null;
			});
			if (ButtonPressed != null)
			{
				Action<AlertBoxBaseEventArgs> fButtonPressed = ButtonPressed;
				ButtonPressed = (args) => { args.psText = fWriteReason(); fButtonPressed(args); };
			}

			int iIndex = 0;
			//Abhängig von der Enum-Auswahl an diesen Dialog, werden unterschiedliche Buttons angezeigt und beschriftet
			if (eButtons.HasFlag(PIAlertBoxBase.EAlertBoxButtons.Ok))
			{
				this.AddButton(normalView, ButtonPressed, PIAlertBoxBase.EAlertBoxButtons.Ok, iIndex, fWriteReason());
				++iIndex;
			}
			if (eButtons.HasFlag(PIAlertBoxBase.EAlertBoxButtons.Yes))
			{
				this.AddButton(normalView, ButtonPressed, PIAlertBoxBase.EAlertBoxButtons.Yes, iIndex, fWriteReason());
				++iIndex;
			}
			if (eButtons.HasFlag(PIAlertBoxBase.EAlertBoxButtons.No))
			{
				this.AddButton(normalView, ButtonPressed, PIAlertBoxBase.EAlertBoxButtons.No, iIndex, fWriteReason());
				++iIndex;
			}
			if (eButtons.HasFlag(PIAlertBoxBase.EAlertBoxButtons.Cancel))
			{
				this.AddButton(normalView, ButtonPressed, PIAlertBoxBase.EAlertBoxButtons.Cancel, iIndex, fWriteReason());
				++iIndex;
			}
			if (eButtons.HasFlag(PIAlertBoxBase.EAlertBoxButtons.Accept))
			{
				this.AddButton(normalView, ButtonPressed, PIAlertBoxBase.EAlertBoxButtons.Accept, iIndex, fWriteReason());
				++iIndex;
			}
			if (eButtons.HasFlag(PIAlertBoxBase.EAlertBoxButtons.OrderCancel))
			{
				this.AddButton(normalView, ButtonPressed, PIAlertBoxBase.EAlertBoxButtons.OrderCancel, iIndex, fWriteReason());
				++iIndex;
			}
			if (eButtons.HasFlag(PIAlertBoxBase.EAlertBoxButtons.Decline))
			{
				this.AddButton(normalView, ButtonPressed, PIAlertBoxBase.EAlertBoxButtons.Decline, iIndex, fWriteReason());
				++iIndex;
			}
			if (eButtons.HasFlag(PIAlertBoxBase.EAlertBoxButtons.AcceptOrderCancel))
			{
				this.AddButton(normalView, ButtonPressed, PIAlertBoxBase.EAlertBoxButtons.AcceptOrderCancel, iIndex, fWriteReason());
				++iIndex;
			}
			if (eButtons.HasFlag(PIAlertBoxBase.EAlertBoxButtons.ResSentOrder))
			{
				this.AddButton(normalView, ButtonPressed, PIAlertBoxBase.EAlertBoxButtons.ResSentOrder, iIndex, fWriteReason());
				++iIndex;
			}

			//Suchen des sichtbaren Buttons und deaktivieren
			if (visibleButton > -1)
			{
				// Buttons are located by tag, which is the index given to AddButton, so
				// visibleButton refers to the n-th added button, not a flag value.
				btnVisibleButton = (ImageButton)view.FindViewWithTag(visibleButton);
			}

			if (btnVisibleButton != null)
			{
				// The tracked button starts disabled; only the text or selection handlers above
				// enable it.
				btnVisibleButton.Enabled = false;
				btnVisibleButton.SetAlpha(50);
			}

			alertDialog.SetView(view);
			alertDialog.Show();
		}

		/// <summary>
		/// Auslesen der im Dropdown ausgewählten Variante
		/// </summary>
		/// <returns></returns>
		public string getSelectedVal()
		{
			if (modeList != null && m_statusList!=null)
			{
                // The spinner position is used directly as an index into the key list, which
                // matches only while no entries were removed by the filtering above.
                return m_statusList[modeList.SelectedItemPosition];
			}
			else
			{
				return null;
			}
		}
	}

	/// <summary>
	/// Passed to the spinner as its accept listener; a click closes the spinner.
	/// </summary>
	public class ViewClickListener : Java.Lang.Object, View.IOnClickListener
	{
		private CustomSpinner spinner;
		public ViewClickListener(CustomSpinner modelist)
        {
			spinner = modelist;
		}

		public void OnClick(View v)
		{
			spinner.Close();
		}
	}
}
