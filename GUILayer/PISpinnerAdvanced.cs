/*
 * Wraps a CustomSpinner whose accept button closes the popup. It fills the spinner with
 * PISpinnerAdvancedItem entries plus a trailing localized PleaseSelect placeholder holding "-1".
 * pSelectedValue maps between the selected item and its internal value. pbNoneSelected treats the
 * placeholder, which Fill puts in the last adapter position, as no choice. ValueChanged relays
 * ItemSelected. The constructor registers this object as the accept listener, so OnClick runs when
 * that button is pressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using Java.Lang;
using AndroidX.AppCompat.App;
using Android.Content;
using AndroidX.AppCompat.Widget;

namespace GUILayer
{
    public class PISpinnerAdvanced<T> : PIControl, View.IOnClickListener
    {
        private CustomSpinner pSpinner { get { return pView as CustomSpinner; } }
        private ArrayAdapter<PISpinnerAdvancedItem<T>> paSpinnerArrayAdapter;
        private List<PISpinnerAdvancedItem<T>> m_xlContent;
        private event EventHandler<Android.Widget.AdapterView.ItemSelectedEventArgs> m_EventItemSelected;

        /// <summary>
        /// Registering here requires pView to already be a CustomSpinner; otherwise pSpinner is
        /// null and this call throws.
        /// </summary>
        private PISpinnerAdvanced(PIForm parent, View cb) : base(parent, cb)
        {
            pSpinner.setBtnAcceptClickListener(this);
        }
    
        public void SetPrompt(string text)
        {
            pSpinner.Prompt = text;
        }
    
        public event EventHandler ValueChanged
        {
            add
            {
                HandleAddEvent<Android.Widget.AdapterView.ItemSelectedEventArgs>("ItemSelected", delegate (object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
                {
                    value(this, null);
                });
            }
            remove
            {
            }
        }

        /// <summary>
        /// Closes the custom spinner's popup; any exception is only written to the console, so the
        /// click handler never lets it escape.
        /// </summary>
        public void OnClick(View v)
        {
            try
            {
                if(pSpinner != null)
                {
                    pSpinner.Close();

                }
                
            }

            catch(System.Exception e)
            {
                System.Console.WriteLine("Exception PISpinnerAdvanced close:" + e.StackTrace);
            }
        }

        public string GetRes(string res)
        {
            PIResourceStrings Provider = new PIResourceStrings();
            return Provider.GetStringResource(res);
        }

        public void Fill(List<PISpinnerAdvancedItem<T>> xlContent)
        {
            pSpinner.Adapter = null;

            // The placeholder is a string item whatever T is, which is why it is added through the
            // non-generic ArrayAdapter. It lands after all xlContent entries, in the last
            // position.
            PISpinnerAdvancedItem<string> item = new PISpinnerAdvancedItem<string>(GetRes("PleaseSelect"), "-1");

            this.m_xlContent = xlContent;
            paSpinnerArrayAdapter = new ArrayAdapter<PISpinnerAdvancedItem<T>>(Android.App.Application.Context, PIResources.GetLayoutResource("spinnerlayout"), xlContent);
            ((ArrayAdapter)paSpinnerArrayAdapter).Add(item);
            paSpinnerArrayAdapter.SetDropDownViewResource(PIResources.GetLayoutResource("dropdown_list"));
            pSpinner.Adapter = paSpinnerArrayAdapter;
        }

        /// <summary>
        /// Does nothing; the current selection is left as it is.
        /// </summary>
        public void selectNothing()
        {
        }

        public T pSelectedValue
        {
            // The placeholder is a string item, so for string T it yields "-1" (the no-status
            // code); for any other T it yields the default value instead of a failed cast.
            get { return pSpinner.SelectedItem is PISpinnerAdvancedItem<T> item ? item.poInternalValue : default(T); }
            set
            {
                // Searches only m_xlContent by Equals on the internal value, so setting "-1" does
                // not select the placeholder unless the list itself holds a matching entry. No
                // match leaves the selection unchanged.
                PISpinnerAdvancedItem<T> _xSelected_ = m_xlContent.Where(Item => Item.poInternalValue.Equals(value)).FirstOrDefault();
                if (_xSelected_ != null)
                {
                    var _iPosition_ = paSpinnerArrayAdapter.GetPosition(_xSelected_);
                    pSpinner.SetSelection(_iPosition_, true);
                }
            }
        }

        /// <summary>
        /// Nothing counts as selected when the spinner has no item or sits on the last position,
        /// where Fill put the placeholder. With three real entries, Count is 4 and position 3 is
        /// the placeholder.
        /// </summary>
        public bool pbNoneSelected { get { return pSpinner.SelectedItem == null || pSpinner.SelectedItemPosition == paSpinnerArrayAdapter.Count - 1; } }
    }

    /// <summary>
    /// Value and label pair for the advanced spinner; ToString supplies the visible text the
    /// ArrayAdapter displays.
    /// </summary>
    public class PISpinnerAdvancedItem<T> : Java.Lang.Object
    {
        public T poInternalValue { get; set; }

        public string psVisibleValue { get; set; }

        public override string ToString()
        {
            return this.psVisibleValue;
        }

        public PISpinnerAdvancedItem(string sVisibleValue, T oInternalValue)
        {
            this.poInternalValue = oInternalValue;
            this.psVisibleValue = sVisibleValue;
        }
    }
}
