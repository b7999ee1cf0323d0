/*
 * Binds a list of items to an Android Spinner through an ArrayAdapter, showing each item's visible
 * text while callers read and write the typed internal value behind it. Fill must run first, since
 * the selection setter searches the stored list and the adapter that Fill creates. ValueChanged
 * forwards the spinner's item-selected event to the caller with null event arguments.
 */
using Android.Widget;
using System.Collections.Generic;
using Android.Views;
using Android.Content;
using System;
using Android.App;
using System.Linq;
using Java.Lang;

namespace GUILayer
{
    public class PIComboBoxElement<T> : PIControl
    {
        ArrayAdapter<PIComboBoxItemElement<T>> paSpinnerArrayAdapter;
        Spinner pSpinner { get { return this.pView as Spinner; } }
        List<PIComboBoxItemElement<T>> m_xlContent;

        private PIComboBoxElement(PIForm parent, View cb) : base(parent, cb)
        {
        }

        private EventHandler<AdapterView.ItemSelectedEventArgs> m_EventItemSelected;

        public event EventHandler ValueChanged
        {
            add
            {
                HandleAddEvent<AdapterView.ItemSelectedEventArgs>("ItemSelected",
                   (sender, e) =>
                   {
                       value(this, null);
                   });
            }

            remove
            {
            }
        }

        /// <summary>
        /// A call with only a list binds to the one-argument overload below, so this one runs only
        /// when a key is passed. The key is matched against visible text, not the internal value:
        /// for items A, B, C and key "B", position 1 is selected; "-1" or an unmatched key keeps
        /// the spinner's default selection.
        /// </summary>
        public void Fill(List<PIComboBoxItemElement<T>> xlContent, string key = "-1")
        {
            m_xlContent = xlContent;
            paSpinnerArrayAdapter = new ArrayAdapter<PIComboBoxItemElement<T>>(
                Application.Context,
                PIResources.GetLayoutResource("spinnerlayout"),
                xlContent);

            paSpinnerArrayAdapter.SetDropDownViewResource(PIResources.GetLayoutResource("dropdown_list")); ;
            this.pSpinner.Adapter = paSpinnerArrayAdapter;

            if (key != "-1" && xlContent.Where(s => s.psVisibleValue == key).FirstOrDefault() != null)
            {
                int position = xlContent.IndexOf(xlContent.Where(s => s.psVisibleValue == key).First());

                this.pSpinner.SetSelection(position);
            }
        }

        public void Fill(List<PIComboBoxItemElement<T>> xlContent)
        {
            m_xlContent = xlContent;
            paSpinnerArrayAdapter = new ArrayAdapter<PIComboBoxItemElement<T>>(
                Application.Context,
                PIResources.GetLayoutResource("spinnerlayout"),
                xlContent);

            paSpinnerArrayAdapter.SetDropDownViewResource(PIResources.GetLayoutResource("dropdown_list"));
            this.pSpinner.Adapter = paSpinnerArrayAdapter;
        }
        
        public void selectNothing()
        {
            // Moves the selection to the first entry rather than clearing it, so pbNoneSelected
            // stays false when the list has items.
            pSpinner.SetSelection(0);
        }

        public T pSelectedValue
        {
            get
            {
                if (pSpinner.SelectedItem == null)
                {
                    // With T as int this returns 0, which looks like a real value; pbNoneSelected
                    // tells the two apart.
                    return default(T);
                }

                return ((PIComboBoxItemElement<T>)pSpinner.SelectedItem).poInternalValue;
            }

            set
            {
                // The first item whose internal value equals the new value is selected, with
                // animation; a value matching no item leaves the selection unchanged.
                PIComboBoxItemElement<T> row = m_xlContent.Where(Item => Item.poInternalValue.Equals(value)).FirstOrDefault();
                if (row != null)
                {
                    var inx = paSpinnerArrayAdapter.GetPosition(row);
                    this.pSpinner.SetSelection(inx, true);
                }
            }
        }

        public bool pbNoneSelected
        {
            get
            {
                return pSpinner.SelectedItem == null;
            }
        }
    }

    /// <summary>
    /// Derives from Java.Lang.Object so that instances can sit in the Java-side ArrayAdapter, which
    /// displays them through ToString, that is psVisibleValue.
    /// </summary>
    public class PIComboBoxItemElement<T> : Java.Lang.Object
    {
        public T poInternalValue { get; set; }
        public string psVisibleValue { get; set; }
        public string psShortVisableValue { get; set; }

        public override string ToString()
        {
            return psVisibleValue;
        }

        public PIComboBoxItemElement(string sVisibleValue, string sShortVisibleValue, T oInternalValue)
        {
            poInternalValue = oInternalValue;
            psVisibleValue = sVisibleValue;
            psShortVisableValue = sShortVisibleValue;
        }

    }
}
