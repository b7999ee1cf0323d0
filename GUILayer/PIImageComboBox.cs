/*
 * Wraps an Android Spinner as a picker whose rows each carry a visible string and a separate
 * internal value. Fill hands a list of PIImageComboBoxItem to a new PILanguageDataAdapter and
 * keeps that list, which the pSelectedValue setter searches later, so Fill must run before that
 * setter. Reading pSelectedValue casts the spinner's current item back to the item type and
 * returns its internal value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Text;
using Java.Util;
using Android.Graphics;

namespace GUILayer
{
	public class PIImageComboBox : PIControl
	{

		Spinner pSpinner { get { return pView as Spinner; } }
		PILanguageDataAdapter paSpinnerArrayAdapter;
		List<PIImageComboBoxItem<string>> m_xlContent;
		private event EventHandler<AdapterView.ItemSelectedEventArgs> m_EventItemSelected;

		public event EventHandler ValueChanged
		{
			add
			{
				// Subscribing hooks the spinner's ItemSelected event and re-raises it with this
				// control as sender and null event args.
				HandleAddEvent<AdapterView.ItemSelectedEventArgs>(nameof(Spinner.ItemSelected), (sender, e) => { value(this, null); });
			}
			remove { }
		}

		private PIImageComboBox(PIForm parent, View cb) : base(parent, cb)
		{
		}

		/// <summary>
		/// Preselects by visible text, not internal value: the index of the first item whose
		/// psVisibleValue equals key is selected, the default "-1" skips this step, and a key that
		/// matches nothing leaves the spinner's own default.
		/// </summary>
		public void Fill(List<PIImageComboBoxItem<string>> xlContent, string key = "-1")
		{
			m_xlContent = xlContent;
			this.paSpinnerArrayAdapter = new PILanguageDataAdapter(Android.App.Application.Context, PIResources.GetLayoutResource("spinnerlayout_language"), xlContent);

			this.pSpinner.Adapter = paSpinnerArrayAdapter;

			if (key != "-1")
				if (xlContent.Where(s => s.psVisibleValue == key).FirstOrDefault() != null)
				{
					int position = xlContent.IndexOf(xlContent.Where(s => s.psVisibleValue == key).First());
					this.pSpinner.SetSelection(position);
				}
		}

		/// <summary>
		/// A call with only a list resolves here rather than to the overload above, because C#
		/// prefers the candidate that needs no default arguments.
		/// </summary>
		public void Fill(List<PIImageComboBoxItem<string>> xlContent)
		{
			m_xlContent = xlContent;
			this.paSpinnerArrayAdapter = new PILanguageDataAdapter(Android.App.Application.Context, PIResources.GetLayoutResource("spinnerlayout_language"), xlContent);

			this.pSpinner.Adapter = paSpinnerArrayAdapter;
		}

		public void selectNothing()
		{
			// Position 0 is the first item, so this shows the first entry rather than clearing the
			// selection.
			this.pSpinner.SetSelection(0);
		}

		public string pSelectedValue
		{
			get
			{
				if (this.pSpinner.SelectedItem == null)
					return null;
				else
					return ((PIImageComboBoxItem<string>)this.pSpinner.SelectedItem).poInternalValue;
			}
			set
			{
				// Each item's internal value must be non-null, since Equals is called on it; a
				// value that matches no item leaves the selection as it is.
				var pa = m_xlContent.Where(Item => Item.poInternalValue.Equals(value)).FirstOrDefault();
				if (pa != null)
				{
					int spinnerPosition = paSpinnerArrayAdapter.GetPosition(pa);
					this.pSpinner.SetSelection(spinnerPosition, true);
				}
			}
		}
		public bool pbNoneSelected
		{
			get
			{
				// True only when the spinner has no selected item, as with an empty list.
				return (this.pSpinner.SelectedItem == null);
			}
		}
		
	}

	/// <summary>
	/// Deriving from Java.Lang.Object lets instances go into the Android adapter and come back as
	/// the spinner's SelectedItem.
	/// </summary>
	public class PIImageComboBoxItem<T> : Java.Lang.Object
	{
		public T poInternalValue { get; set; }
		public string psVisibleValue { get; set; }

		/// <summary>
		/// Anything that renders the item by its string shows the visible text.
		/// </summary>
		public override string ToString()
		{
			return psVisibleValue;
		}
		


		public PIImageComboBoxItem(string sVisibleValue, T oInternalValue)
		{
			poInternalValue = oInternalValue;
			psVisibleValue = sVisibleValue;
		}

	}

}
