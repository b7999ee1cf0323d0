/*
 * Shows one editable row per DataItemPos, with an actual-count text box, a target label, a status
 * spinner and a freight type combo box. InitLayout must run first to set the layout and create
 * dataItems. Add wires each control to its item, so selections and typed counts are written
 * straight back into that item. Choosing a status whose list has "true" as its third entry calls
 * TakeDamageImage with the status key.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Linq;

using static GUILayer.PIComboBox<string>;
using static GUILayer.PISpinnerAdvanced<string>;
using static GUILayer.PILayoutListPosElement;

namespace GUILayer
{
    public class PILayoutListPosElement : PIControl
    {
		private int m_pi4ResourceId;

		public List<DataItemPos> dataItems;
		/// <summary>
		/// Static and reassigned on every Add, so across all instances it refers to the spinner of
		/// the most recently added row.
		/// </summary>
		public static PISpinnerAdvanced<string> cmbStatus;


		public string pDefaultStatus
		{
			get;
			set;
		}

		/// <summary>
		/// Called with a status key when the chosen status's list marks it for a damage image; it
		/// must be set before such a selection is made.
		/// </summary>
		public Action<string> TakeDamageImage
		{
			get;
			set;
		}



		LinearLayout pLinearLayoutView
		{
			get
			{
				return pView as LinearLayout;
			}
		}

		private PILayoutListPosElement(PIForm parent, View btn) : base(parent, btn)
		{

		}

		public void InitLayout(String resource)
		{
			m_pi4ResourceId = PIResources.GetLayoutResource(resource);
			dataItems = new List<DataItemPos>();
		}

		public void Clear()
		{
			dataItems.Clear();
			pLinearLayoutView.RemoveAllViews();
		}

		public void Add(DataItemPos newItem)
		{
			dataItems.Add(newItem);

			var item = ((Android.App.Activity)ELActivity.pLastCreatedForm).LayoutInflater.Inflate(this.m_pi4ResourceId, this.pLinearLayoutView, false);

			var pControlForm = PILayoutListPosElement.FromView<PILayoutList>(this.pForm, item);


			PITextBox txtIst = pControlForm.GetControl<PITextBox>("txtIst");
			// Index of newItem in dataItems, valid because the item was added first; the third row
			// gets 2. The text handler uses this tag to find its item.
			txtIst.pTag = dataItems.Count() - 1;
			pControlForm.GetControl<PILabel>("lblHeaderType");
			pControlForm.GetControl<PILabel>("lblIst");
			var lblSoll = pControlForm.GetControl<PILabel>("lblSoll");
			lblSoll.pTag = dataItems.Count() - 1;


			cmbStatus = pControlForm.GetControl<PISpinnerAdvanced<string>>("cmbStatus");
			// Local copy captured by the handler, so each row reads its own spinner even after
			// cmbStatus is reassigned by later rows.
			var cmbItemStatus = cmbStatus;
			// Skips the key "-1"; each entry shows the second element of its list and uses the
			// dictionary key as its value.
			cmbStatus.Fill(newItem.pStatusDictionary.Where(c => c.Key != "-1").Select(SC => new PISpinnerAdvancedItem<string>(SC.Value[1], SC.Key)).ToList());
            // Falls back to pDefaultStatus when the item has no status yet.
            cmbStatus.pSelectedValue = newItem.pStatus == null ? pDefaultStatus : newItem.pStatus;


			cmbStatus.ValueChanged += (object b, EventArgs c) =>
			{
                newItem.pStatus = cmbItemStatus.pSelectedValue;

                var key = cmbItemStatus.pSelectedValue;

				List<string> value = null;
				newItem.pStatusDictionary.TryGetValue(key, out value);

				// A key whose list is [x, "Damaged", "true"] triggers TakeDamageImage; a key
				// missing from the dictionary leaves value null, so nothing is called.
				if (value != null && value[2].Equals("true"))
				{
					TakeDamageImage(key);
				}

			};

			// Frachtgut

			PIComboBox<string> cmbFreightTools = pControlForm.GetControl<PIComboBox<string>>("cmbFreightTools");
			// Entries show the dictionary value and carry the key, and the item's pTyp selects the
			// initial one.
			cmbFreightTools.Fill(newItem.pTypeSelection.Select(Code => new PIComboBoxItem<string>(Code.Value, Code.Key)).ToList());
			cmbFreightTools.pSelectedValue = newItem.pTyp;

			cmbFreightTools.ValueChanged += (object b, EventArgs c) =>
			{
				newItem.pTyp = cmbFreightTools.pSelectedValue;

				var key = cmbFreightTools.pSelectedValue;
			};
			txtIst.pText = newItem.pIst.ToString();
			lblSoll.pText = newItem.pSoll.ToString();
			txtIst.DisableKeyboard();

			// Read-only items disable all four controls; otherwise all four are enabled.
			if (newItem.pbReadOnly)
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
			   // Text that fails to parse is stored as 0, e.g. an empty box sets pIst to 0.
			   int ist = 0;
			   Int32.TryParse(txtIst.pText, out ist);
			   Console.WriteLine(ist);
			   dataItems.ElementAt(Int32.Parse(txtIst.pTag.ToString())).pIst = ist;
		   });
			this.pLinearLayoutView.AddView(item);
		}
	}
}
