/*
 * Wraps a Spinner as a language picker. Fill binds a list of PILanguageComboBoxItem entries
 * through an ArrayAdapter using the spinner and drop-down layouts. Each entry shows psVisibleValue
 * because ArrayAdapter renders items with ToString. pSelectedValue maps between the selected entry
 * and its internal value, and ValueChanged forwards the spinner's ItemSelected to subscribers.
 * Fill must run before the pSelectedValue setter, which searches the stored list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;


namespace GUILayer
{
    public class PILanguageComboBox<T> : PIControl
    {
        private Spinner pSpinner { get { return pView as Spinner; } }
        private ArrayAdapter<PILanguageComboBoxItem<T>> paSpinnerArrayAdapter;
        private List<PILanguageComboBoxItem<T>> m_xlContent;
        private event EventHandler<Android.Widget.AdapterView.ItemSelectedEventArgs> m_EventItemSelected;


        /// <summary>
        /// Private, so outside code cannot construct it with new; the view passed in is read back
        /// through pSpinner.
        /// </summary>
        private PILanguageComboBox(PIForm parent, View cb) : base(parent, cb) { }

        public event EventHandler ValueChanged
        {
            add
            {
                // Each added handler is wrapped so it receives this wrapper as sender and null
                // event args. The remove accessor is empty, so removing a handler has no effect.
                HandleAddEvent<Android.Widget.AdapterView.ItemSelectedEventArgs>("ItemSelected", delegate (object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
                {
                    value(this, null);
                });
            }
            remove
            {
            }
        }

        public void Fill(List<PILanguageComboBoxItem<T>> xlContent)
        {
            this.m_xlContent = xlContent;
            paSpinnerArrayAdapter = new ArrayAdapter<PILanguageComboBoxItem<T>>(Android.App.Application.Context, PIResources.GetLayoutResource("spinnerlayout"), xlContent);
            paSpinnerArrayAdapter.SetDropDownViewResource(PIResources.GetLayoutResource("langdropdown_list"));
            pSpinner.Adapter = paSpinnerArrayAdapter;
        }
        /// <summary>
        /// Selects position 0, which is simply the first language in the list; Fill adds no
        /// separate empty entry.
        /// </summary>
        public void selectNothing()
        {
            this.pSpinner.SetSelection(0);
        }
        public T pSelectedValue
        {
            // Returns default(T) when nothing is selected, for example null for string or 0 for
            // int.
            get { return pSpinner.SelectedItem == null ? default(T) : ((PILanguageComboBoxItem<T>)pSpinner.SelectedItem).poInternalValue; }
            set
            {
                // Matches each internal value by Equals; when no entry matches, the selection is
                // left unchanged. Throws if Fill has not run, since m_xlContent is then null.
                PILanguageComboBoxItem<T> _xSelected_ = m_xlContent.Where(Item => Item.poInternalValue.Equals(value)).FirstOrDefault();
                if (_xSelected_ != null)
                {
                    var _iPosition_ = paSpinnerArrayAdapter.GetPosition(_xSelected_);
                    // The true argument animates the move to the found position.
                    pSpinner.SetSelection(_iPosition_, true);
                }
            }
        }
        public bool pbNoneSelected { get { return pSpinner.SelectedItem == null; } }
    }
    public class PILanguageComboBoxItem<T> : Java.Lang.Object
    {
        public T poInternalValue { get; set; }
        public string psVisibleValue { get; set; }
        public string psLanguageCode { get; set; }

        public override string ToString()
        {
            return this.psVisibleValue;
        }

        public PILanguageComboBoxItem(string sVisibleValue, T oInternalValue, string sLanguageCode)
        {
            poInternalValue = oInternalValue;
            psVisibleValue = sVisibleValue;
            psLanguageCode = sLanguageCode;
        }
    }
}
