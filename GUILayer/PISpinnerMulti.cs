/*
 * Drives a MultiSpinner view whose items pair display text with a value of type T, shown through
 * an ArrayAdapter. Fill replaces the item list and adapter, and pSelectedValue converts between
 * the selected item and its value. The class registers itself as the spinner's accept-button
 * listener, so pressing accept closes the spinner. It takes a Context rather than a form and is
 * not a PIControl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Android.Content;
using Android.Graphics;
using Android.App;
using Android.Views;
using Android.OS;

namespace GUILayer
{
    public class PISpinnerMulti<T> : Java.Lang.Object, View.IOnClickListener
    {
        private Android.Views.View pView;
        private Android.Widget.ArrayAdapter<PISpinnerMultiItem<T>> paSpinnerArrayAdapter;

        List<PISpinnerMultiItem<T>> m_xlContent;
        private Context context;

        private MultiSpinner pSpinner => pView as MultiSpinner;
        /// <summary>
        /// Registering here means OnClick below runs for the accept button from the moment the
        /// wrapper exists.
        /// </summary>
        private PISpinnerMulti(Context parent, Android.Views.View cb)
        {
            context = parent;
            pView = cb;
            pSpinner.setBtnAcceptClickListener(this);
        }

        public void SetPrompt(string text)
        {
            pSpinner.Prompt = text;
        }
        /// <summary>
        /// Errors while closing are caught and only their stack trace is printed, so the click
        /// never throws.
        /// </summary>
        public void OnClick(Android.Views.View v)
        {
            try
            {
                if (pSpinner != null)
                    pSpinner.Close();
            }
            catch (Exception ev)
            {
                System.Console.WriteLine("Exception PISpinnerAdvanced close:" + ev.StackTrace);
            }
        }

        /// <summary>
        /// Detaches the old adapter, keeps the list for the pSelectedValue setter, then builds a
        /// new adapter from layouts resolved by name: "spinnerview" for the closed view and
        /// "double_dropdownlist" for the drop-down rows.
        /// </summary>
        public void Fill(List<PISpinnerMultiItem<T>> xlContent)
        {
            pSpinner.Adapter = null;
            m_xlContent = xlContent;
            paSpinnerArrayAdapter = new Android.Widget.ArrayAdapter<PISpinnerMultiItem<T>>(context, PIResources.GetLayoutResource("spinnerview"), xlContent);
            paSpinnerArrayAdapter.SetDropDownViewResource(PIResources.GetLayoutResource("double_dropdownlist"));
            pSpinner.Adapter = paSpinnerArrayAdapter;

        }

        /// <summary>
        /// Selects position 0 rather than clearing the selection, so pbNoneSelected stays false
        /// whenever the list is nonempty.
        /// </summary>
        public void selectNothing()
        {
            pSpinner.SetSelection(0);
        }


        /// <summary>
        /// Returns default(T) when nothing is selected, for example 0 for int. Otherwise it returns
        /// the selected item's stored value.
        /// </summary>
        public T pSelectedValue
        {
            get
            {
                if (pSpinner.SelectedItem == null)
                    return default(T);
                else
                {
                    return ((PISpinnerMultiItem<T>)pSpinner.SelectedItem).poInternalValue;
                }
            }
            set
            {
                // Takes the first item whose value Equals the given one. Fill must have run first,
                // since the search uses m_xlContent. With no match, the selection is left
                // unchanged.
                PISpinnerMultiItem<T> spinMultiItem = m_xlContent.Where(Item => Item.poInternalValue.Equals(value)).FirstOrDefault();

                if (spinMultiItem != null)
                {
                    // The position comes from the adapter. The AbsSpinner cast selects the
                    // two-argument SetSelection, which animates to that item.
                    int nPos = (paSpinnerArrayAdapter.GetPosition(spinMultiItem));
                    ((Android.Widget.AbsSpinner)pSpinner).SetSelection(nPos, true);
                }

            }
        }

        /// <summary>
        /// True only while the spinner has no selected item, for example when the adapter is empty.
        /// </summary>
        public bool pbNoneSelected
        {
            get
            {
                return pSpinner.SelectedItem == null;
            }
        }
    }




    /// <summary>
    /// One spinner entry. ToString returns the visible text, which the ArrayAdapter shows;
    /// pbShowAsRoot is only stored here.
    /// </summary>
    public class PISpinnerMultiItem<T> : Java.Lang.Object
    {

        public T poInternalValue { get; set; }
        public string psVisibleValue { get; set; }

        public bool pbShowAsRoot { get; set; }


        public override string ToString()
        {
            return (psVisibleValue);
        }


        public PISpinnerMultiItem(string sVisibleValue, T oInternalValue, bool showAsRoot)
        {
            pbShowAsRoot = showAsRoot;
            poInternalValue = oInternalValue;
            psVisibleValue = sVisibleValue;
        }
    }
}
