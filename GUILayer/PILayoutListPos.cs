/*
 * Lists position rows in a LinearLayout. Each row has an editable actual count, a target label and
 * two combo boxes whose changes write straight back into the row's DataItemPos. InitLayout sets
 * the row layout and creates dataItems, so it comes before Add or Clear. Add fills the status and
 * freight-tool combos from the item's dictionaries and preselects the item's current values. It
 * also sets the enabled state from pbReadOnly and keeps pIst in step with the text box through the
 * row index stored in its tag.
 */
using System;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Text;
using Java.Util;
using System.Collections.Generic;
using Android.Graphics;
using System.Linq;
using Java.Net;
using Android.Content;

namespace GUILayer
{
	public class PILayoutListPos : PIControl
	{

		LinearLayout pLinearLayoutView { get { return pView as LinearLayout; } }

		int m_pi4ResourceId;

		private PILayoutListPos(PIForm parent, View btn) : base(parent, btn)
		{

		}


		public void InitLayout(string resource)
		{
			m_pi4ResourceId = PIResources.GetLayoutResource(resource);
			dataItems = new List<DataItemPos>();
		}

		public void Clear()
		{
			this.dataItems.Clear();
			this.pLinearLayoutView.RemoveAllViews();
		}

		public List<DataItemPos> dataItems;

		public void Add(DataItemPos newItem)
		{
			dataItems.Add(newItem);

			View v = ((Activity)ELActivity.pLastCreatedForm).LayoutInflater.Inflate(m_pi4ResourceId, pLinearLayoutView, false);

			// Child controls are reached by name through this wrapper.
			PILayoutList layoutControls = FromView<PILayoutList>(pForm, v);

			PITextBox txtIst = layoutControls.GetControl<PITextBox>("txtIst");
			// The row's index in dataItems, read back by the text-changed handler below.
			txtIst.pTag = (dataItems.Count() - 1);

			PILabel lblHeaderType = layoutControls.GetControl<PILabel>("lblHeaderType");


			PILabel lblIst = layoutControls.GetControl<PILabel>("lblIst");
			PILabel lblSoll = layoutControls.GetControl<PILabel>("lblSoll");
			lblSoll.pTag = (dataItems.Count() - 1);

			PIComboBox<string> cmbStatus = layoutControls.GetControl<PIComboBox<string>>("cmbStatus");
			// Each key becomes the internal value and the list's second entry becomes the shown
			// text, so every status list needs at least two elements.
			cmbStatus.Fill(newItem.pStatusDictionary.Select(Code => new PIComboBoxItem<string>(Code.Value[1], Code.Key)).ToList());



			// The selection is set before ValueChanged is subscribed.
			cmbStatus.pSelectedValue = newItem.pStatus;
			cmbStatus.ValueChanged += (b, c) =>
			{
				newItem.pStatus = cmbStatus.pSelectedValue;
			};

			PIComboBox<string> cmbFreightTools = layoutControls.GetControl<PIComboBox<string>>("cmbFreightTools");
			cmbFreightTools.Fill(newItem.pTypeSelection.Select(Code => new PIComboBoxItem<string>(Code.Value, Code.Key)).ToList());
			cmbFreightTools.pSelectedValue = newItem.pTyp;
			cmbFreightTools.ValueChanged += (b, c) => { newItem.pTyp = cmbFreightTools.pSelectedValue; };

			txtIst.pText = newItem.pIst.ToString();

			lblSoll.pText = newItem.pSoll.ToString();

			txtIst.DisableKeyboard();

			if (newItem.pbReadOnly == true)
			{
				txtIst.pbEnabled = false;
				lblSoll.pbEnabled = false;
				cmbStatus.pbEnabled = false;
				cmbFreightTools.pbEnabled = false;
			}
			else
			{
				txtIst.pbEnabled = true;
				lblSoll.pbEnabled = true;
				cmbFreightTools.pbEnabled = true;
				cmbStatus.pbEnabled = true;
			}


			txtIst.SetOnTextChangedListener(() =>
			{
				int temp = 0;
				// Text that is not an integer counts as 0: "12" stores 12, while "" or "1a" stores
				// 0.
				if (!int.TryParse(txtIst.pText, out temp))
					temp = 0;

				System.Console.WriteLine(temp);

				// Writes through the tag index rather than the captured newItem; both point to
				// this row's item.
				this.dataItems[int.Parse(txtIst.pTag.ToString())].pIst = temp;
			});

			this.pLinearLayoutView.AddView(v);
		}
	}

	public class DataItemPos
	{
		/// <summary>
		/// Maps internal type keys to the text shown in the freight-tool combo.
		/// </summary>
		public Dictionary<string, string> pTypeSelection { get; set; }

		/// <summary>
		/// Maps status keys to lists of text; Add shows element 1 of each list.
		/// </summary>
		public Dictionary<string, List<string>> pStatusDictionary { get; set; }


		public string pTyp { get; set; }

		public string pStatus { get; set; }

		public int pSoll { get; set; }

		public int pIst { get; set; }

		public bool pbReadOnly { get; set; }

		public string pGuid { get; set; }

		public int pi4PosId { get; set; }

		public DataItemPos()
		{

		}

		public DataItemPos(Dictionary<string, string> typeSelection, Dictionary<string, List<string>> statusDictionary, string Typ, int Soll, int Ist, string guid, bool ronly = false, int posid = 0)
		{

			pStatusDictionary = statusDictionary;
			pi4PosId = posid;
			pGuid = guid;
			pbReadOnly = ronly;
			pTypeSelection = typeSelection;
			pTyp = Typ;
			pIst = Ist;
			pSoll = Soll;



		}
	}
}
