/*
 * Wraps an AutoCompleteSpinner view as a PIControl whose items pair a visible string with an
 * internal value of type T. Fill installs the item list and adapter. After that, the selection can
 * be read or set by internal value, by integer id or by visible text. The box also listens to the
 * spinner's two buttons. A click on either closes the spinner, and pOnTextInputAction runs unless
 * the clicked button's tag is 0.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using System.Linq;

using Java.Interop;
using Java.Lang;

namespace GUILayer
{
    public class PIAutoCompleteBox<T> : PIControl, View.IOnClickListener
    {
        private SpecialNArrayAdapter<PIAutoCompleteItem<T>> paSpinnerArrayAdapter;

        private event EventHandler<AdapterView.ItemSelectedEventArgs> m_EventItemSelected;
        private List<PIAutoCompleteItem<T>> m_xlContent;

        public Action pOnChangedAction { get; set; }
        public Action pOnTextInputAction { get; set; }

        /// <summary>
        /// Every access casts pView, so this is null if the wrapped view is not an
        /// AutoCompleteSpinner.
        /// </summary>
        private AutoCompleteSpinner pAutoCompleteText{
            get
            {
                return (pView as AutoCompleteSpinner);
            }
        }

        /// <summary>
        /// Registers this box as the click listener for the spinner's accept and cancel buttons, so
        /// clicks on both arrive at OnClick.
        /// </summary>
        private PIAutoCompleteBox(PIForm parent,Android.Views.View cb)
            : base(parent,cb)
        {
            pAutoCompleteText.setBtnAcceptClickListener(this);
            pAutoCompleteText.setBtnCancelClickListener(this);
        }

        public event EventHandler ValueChanged
        {
            // Each subscriber is attached to the view's ItemSelected event and called with this
            // box as sender and null event arguments.
            add { HandleAddEvent<AdapterView.ItemSelectedEventArgs>("ItemSelected", (sender, e) => { value(this, null); }); }
            remove { }
        }

        public string GetTextInput()
        {
            return pAutoCompleteText.txtTitle.Text.ToString();
        }

        public string GetBoxLabel()
        {
            TextView selection = pAutoCompleteText.SelectedView as TextView;
            if (selection != null)
            {
                return selection.Text;
            }
            return "";
        }

        public void SetTextInput(string text)
        {
            pAutoCompleteText.pTextTitle = text;
        }

        public void Fill(List<PIAutoCompleteItem<T>> xlContent)
        {
            // The list is kept for lookups by pSelectedValue and SetSelectedItem, which therefore
            // need Fill to have run first.
            m_xlContent = xlContent;
            paSpinnerArrayAdapter =
                new SpecialNArrayAdapter<PIAutoCompleteItem<T>>(Application.Context, PIResources.GetLayoutResource("spinnerlayout2"), xlContent);
            paSpinnerArrayAdapter.SetDropDownViewResource(PIResources.GetLayoutResource("dropdown_list"));
            pAutoCompleteText.Adapter = paSpinnerArrayAdapter;
        }

        public void ClearList()
        {
            // Clears the list object that was passed to Fill; the adapter is not told of the
            // change here.
            if (m_xlContent != null)
            {
                m_xlContent.Clear();
            }
        }

        public void SetOnTextChangedListener(Action onTextChangedAction)
        {
            pOnChangedAction = onTextChangedAction;
            // The action is stored and also handed to the spinner as pCheckAction.
            pAutoCompleteText.pCheckAction = pOnChangedAction;
        }

        public void SetPrompt(string text)
        {
            pAutoCompleteText.Prompt = text;
        }

        public void SetOnTextInputAction(Action onTextInputAction)
        {
            pOnTextInputAction = onTextInputAction;
        }

        #region "IOnClick"
        public void OnClick(View v)
        {
            // The tag is compared as text. A button tagged 0 only closes the spinner; any other
            // tag closes it and runs pOnTextInputAction. A null tag throws before the try.
            if (((ImageButton)v).Tag.ToString() == "0")
            {
                if (pAutoCompleteText != null)
                {
                    pAutoCompleteText.Close();
                }
            }
            else
            {
                try
                {
                    if (pAutoCompleteText != null)
                    {
                        pAutoCompleteText.Close();
                        pOnTextInputAction();
                    }
                }
                catch (System.Exception e)
                {
                    System.Console.WriteLine("Exception PISpinnerAdvanced close:" + e.StackTrace);
                }
            }
        }
        #endregion
        
        public string GetRes(string res)
        {
            PIResourceStrings rs = new PIResourceStrings();
            return rs.GetStringResource(res);
        }

        public void SetSelectedItem(int itemId)
        {
            // Each internal value is turned into text and parsed as int until one equals itemId;
            // an internal value of "12" matches itemId 12. A non-numeric value met before the
            // match throws FormatException, and no match leaves the selection unchanged.
            PIAutoCompleteItem<T> item = (m_xlContent.Where(Item => int.Parse(Item.poInternalValue.ToString()) == itemId)).FirstOrDefault();
            if (item != null)
            {
                int position = paSpinnerArrayAdapter.GetPosition(item);
                pAutoCompleteText.SetSelection(position);
            }
        }

        public void selectNothing()
        {
            
        }

        public void HideSpecialKeyboard(ELActivity activity)
        {
            // ToggleSoftInput flips the keyboard state, so it also shows the keyboard when it was
            // hidden.
            InputMethodManager inputManager = activity.GetSystemService(Context.InputMethodService) as InputMethodManager;
            inputManager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.None);
        }

        public string pSelectedValueText
        {
            get {
                if (pAutoCompleteText.SelectedItem == null)
                {
                    return null;
                }
                else
                {
                    // Items are PIAutoCompleteItem<T>; the visible text is read from the selected
                    // item.
                    return ((PIAutoCompleteItem<T>)pAutoCompleteText.SelectedItem).psVisibleValue;
                }
            }
            set {
                // An empty string clears the selection with position -1. Any other text only
                // rewrites the label of the selected view and does not change which item is
                // selected.
                if (value == "")
                {
                    pAutoCompleteText.SetSelection(-1);
                }
                else
                {
                    TextView selection = pAutoCompleteText.SelectedView as TextView;
                    if (selection != null)
                    {
                        selection.Text = value;
                    }
                }
            }
        }


        public T pSelectedValue
        {
            get
            {
                if (pAutoCompleteText.SelectedItem == null)
                {
                    return default(T);
                }else{
                    return ((PIAutoCompleteItem<T>)pAutoCompleteText.SelectedItem).poInternalValue;
                }
                
            }
            set
            {
                // The value is matched against the internal values. Duplicate values select the
                // first match, and no match leaves the selection unchanged.
                PIAutoCompleteItem<T> item = m_xlContent.Where(Item => Item.poInternalValue.Equals(value)).FirstOrDefault();
                if (item != null)
                {
                    int position = paSpinnerArrayAdapter.GetPosition(item);
                    // The true argument asks the spinner to animate the change.
                    pAutoCompleteText.SetSelection(position, true);
                }
            }
        }

        public bool pbNoneSelected
        {
            get { return pAutoCompleteText.SelectedItem == null; }
        }
    }

}
