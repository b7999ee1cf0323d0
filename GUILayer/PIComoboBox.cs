/*
 * Presents a list of label-and-value pairs in an Android Spinner, the adapter showing each item's
 * label while pSelectedValue reads and sets the typed value behind it. The list and adapter from
 * Fill are kept because the selection setter searches them, so Fill has to come before any
 * assignment to pSelectedValue. Subscribers to ValueChanged are called, through HandleAddEvent,
 * whenever the spinner reports an item selected.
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
    public class PIComboBox<T> : PIControl
    {
        ArrayAdapter<PIComboBoxItem<T>> paSpinnerArrayAdapter;
        Spinner pSpinner { get { return this.pView as Spinner; } }
        List<PIComboBoxItem<T>> m_xlContent;

        private PIComboBox(PIForm parent, View cb) : base(parent, cb)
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
        /// A call with just a list resolves to the overload without the key. Here the key is
        /// compared with the visible labels; the first match is selected, and "-1" or no match
        /// keeps the spinner's default.
        /// </summary>
        public void Fill(List<PIComboBoxItem<T>> xlContent, string key= "-1")
        {
            m_xlContent = xlContent;
            paSpinnerArrayAdapter = new ArrayAdapter<PIComboBoxItem<T>>(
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

        public void Fill(List<PIComboBoxItem<T>> xlContent)
        {
            m_xlContent = xlContent;
            paSpinnerArrayAdapter = new ArrayAdapter<PIComboBoxItem<T>>(
                Application.Context,
                PIResources.GetLayoutResource("spinnerlayout"),
                xlContent);

            paSpinnerArrayAdapter.SetDropDownViewResource(PIResources.GetLayoutResource("dropdown_list"));
            this.pSpinner.Adapter = paSpinnerArrayAdapter;
        }


        public void selectNothing()
        {
            // Position 0 is the first item, so this selects it instead of leaving nothing
            // selected.
            pSpinner.SetSelection(0);
        }
        

        public T pSelectedValue 
        {
            get 
            {
                // Before Fill there is no adapter and SelectedItem is null, so the default of T is
                // returned.
                if (pSpinner.SelectedItem == null)
                {
                    return default(T);
                }

                return ((PIComboBoxItem<T>)pSpinner.SelectedItem).poInternalValue;
            }

            set
            {
                // Matching uses Equals on the stored values and takes the first hit; an unknown
                // value is ignored.
                PIComboBoxItem<T> row = m_xlContent.Where(Item => Item.poInternalValue.Equals(value)).FirstOrDefault();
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
    /// A Java.Lang.Object subclass so the Java ArrayAdapter can hold it; its ToString supplies the
    /// label the spinner draws.
    /// </summary>
    public class PIComboBoxItem<T> : Java.Lang.Object
    {
        public T poInternalValue{get; set;}
        public string psVisibleValue{get; set;}

        public override string ToString()
        {
            return psVisibleValue;
        }

        public PIComboBoxItem(string sVisibleValue, T oInternalValue)
        {
            poInternalValue = oInternalValue;
            psVisibleValue = sVisibleValue;
        }
    
    }
}
