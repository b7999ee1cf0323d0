/*
 * Drives a MultiSpinnerWithInput view with items that pair display text with a value of type T,
 * shown through an ArrayAdapter. The pattern matches PISpinnerMulti: Fill swaps in a new list and
 * adapter, pSelectedValue maps between the selection and its value, and the accept-button listener
 * registered in the constructor closes the spinner. The class takes a Context, not a form, and is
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
    public class PISpinnerMultiWithInput<T> : Java.Lang.Object, View.IOnClickListener
    {
        private Android.Views.View pView;
        private Android.Widget.ArrayAdapter<PISpinnerMultiWithInputItem<T>> paSpinnerArrayAdapter;

        List<PISpinnerMultiWithInputItem<T>> m_xlContent;
        private Context context;

        private MultiSpinnerWithInput pSpinner => pView as MultiSpinnerWithInput;
        private PISpinnerMultiWithInput(Context parent, Android.Views.View cb)
        {
            context = parent;
            pView = cb;
            // From here on, OnClick handles the spinner's accept button.
            pSpinner.setBtnAcceptClickListener(this);
        }

        public void SetPrompt(string text)
        {
            pSpinner.Prompt = text;
        }
        /// <summary>
        /// Closing is wrapped so any error only prints its stack trace instead of escaping the
        /// click.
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
        /// Clears the current adapter, stores the list that the pSelectedValue setter searches, and
        /// installs a new adapter. The layouts "spinnerview" and "double_dropdownlist" are looked
        /// up by name on each call.
        /// </summary>
        public void Fill(List<PISpinnerMultiWithInputItem<T>> xlContent)
        {
            pSpinner.Adapter = null;
            m_xlContent = xlContent;
            paSpinnerArrayAdapter = new Android.Widget.ArrayAdapter<PISpinnerMultiWithInputItem<T>>(context, PIResources.GetLayoutResource("spinnerview"), xlContent);
            paSpinnerArrayAdapter.SetDropDownViewResource(PIResources.GetLayoutResource("double_dropdownlist"));
            pSpinner.Adapter = paSpinnerArrayAdapter;

        }

        /// <summary>
        /// Moves to position 0 instead of clearing the selection. With at least one item,
        /// pbNoneSelected therefore stays false.
        /// </summary>
        public void selectNothing()
        {
            pSpinner.SetSelection(0);
        }


        /// <summary>
        /// With nothing selected the getter yields default(T), such as null for a reference type.
        /// Otherwise it yields the selected item's stored value.
        /// </summary>
        public T pSelectedValue
        {
            get
            {
                if (pSpinner.SelectedItem == null)
                    return default(T);
                else
                {
                    return ((PISpinnerMultiWithInputItem<T>)pSpinner.SelectedItem).poInternalValue;
                }
            }
            set
            {
                // Uses the first item whose value Equals the argument. This needs a prior Fill;
                // with no match, the current selection stays as it is.
                PISpinnerMultiWithInputItem<T> spinMultiItem = m_xlContent.Where(Item => Item.poInternalValue.Equals(value)).FirstOrDefault();

                if (spinMultiItem != null)
                {
                    // Looks up the item's adapter position. Casting to AbsSpinner reaches the
                    // SetSelection overload with animation turned on.
                    int nPos = (paSpinnerArrayAdapter.GetPosition(spinMultiItem));
                    ((Android.Widget.AbsSpinner)pSpinner).SetSelection(nPos, true);
                }

            }
        }

        /// <summary>
        /// True only while the spinner reports no selected item, as with an empty adapter.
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
    /// One entry of this spinner. The adapter displays its ToString, which is the visible text;
    /// pbShowAsRoot is just carried along.
    /// </summary>
    public class PISpinnerMultiWithInputItem<T> : Java.Lang.Object
    {
        public T poInternalValue { get; set; }
        public string psVisibleValue { get; set; }
        public bool pbShowAsRoot { get; set; }

        public override string ToString()
        {
            return (psVisibleValue);
        }

        public PISpinnerMultiWithInputItem(string sVisibleValue, T oInternalValue, bool showAsRoot)
        {
            pbShowAsRoot = showAsRoot;
            poInternalValue = oInternalValue;
            psVisibleValue = sVisibleValue;
        }
    }

}
