/*
 * Wraps an Android AutoCompleteTextView as a searchable drop-down whose entries pair a visible
 * text with an internal value of type T. Fill hands a list to SpecialNArrayAdapter, which copies
 * the items once and uses its NameFilter to narrow and reorder them as the user types. Lookups
 * such as pSelectedValue and SetSelectedItem search the list given to Fill, so Fill must run
 * before them. PISearchBoxTextWatcher forwards each text change to a callback.
 */
using Android.Content;
using Android.Widget;
using System.Linq;
using System;
using Android.Views;
using Java.Lang;
using System.Collections;
using System.Collections.Generic;
using Android.App;
using Android.Runtime;
using Android.Text;
using Color = Android.Graphics.Color;

namespace GUILayer
{
    /// <summary>
    /// Fill must be called before any member that reads m_xlContent or paSpinnerArrayAdapter; until
    /// then those members hit null references.
    /// </summary>
    public class PISearchDropDown<T> : PIControl
    {
        /// <summary>
        /// Created anew by each Fill call and set as the view's adapter.
        /// </summary>
        SpecialNArrayAdapter<PISearchDropDownItem<T>> paSpinnerArrayAdapter;
        /// <summary>
        /// Same list object the caller passed to Fill, not a copy, so ClearList empties the
        /// caller's list.
        /// </summary>
        List<PISearchDropDownItem<T>> m_xlContent;

        /// <summary>
        /// Null when the wrapped view is not an AutoCompleteTextView.
        /// </summary>
        Android.Widget.AutoCompleteTextView pAutoCompleteText
        {
            get
            {
                return pView as Android.Widget.AutoCompleteTextView;
            }
        }

        PISearchDropDown(PIForm parent,View cb) : base(parent,cb)
        {
        }


        /// <summary>
        /// Each subscription hooks the view's ItemClick event and raises the handler with null
        /// event args. Removing a handler does nothing, so a handler stays attached for the life of
        /// the view.
        /// </summary>
        public event EventHandler ValueChanged
        {
            add
            {
                HandleAddEvent<Android.Widget.AdapterView.ItemClickEventArgs>("ItemClick", (sender, e) => {
                    value(this, null);
                });
            }
            remove { }
        }


        /// <summary>
        /// The adapter uses the "layout_box" row layout from PIResources; calling Fill again
        /// replaces both the list and the adapter.
        /// </summary>
        public void Fill(List<PISearchDropDownItem<T>> xlContent)
        {
            m_xlContent = xlContent;

            paSpinnerArrayAdapter = new SpecialNArrayAdapter<PISearchDropDownItem<T>>(Android.App.Application.Context, PIResources.GetLayoutResource("layout_box"), xlContent);
            pAutoCompleteText.Adapter = paSpinnerArrayAdapter;
        }

        /// <summary>
        /// Empties only the list used by the value lookups; the adapter's filter works on its own
        /// copy made in its constructor, so suggestions are unaffected.
        /// </summary>
        public void ClearList()
        {
            if (m_xlContent != null)
            {
                m_xlContent.Clear();
            }
        }

        public void ClearTextField()
        {
            if (pAutoCompleteText != null && pAutoCompleteText.Text != "")
            {
                pAutoCompleteText.Text = "";
            }
        }

        /// <summary>
        /// Matches by parsing each item's internal value via ToString as an int, so any item whose
        /// value is not numeric throws FormatException. On several matches the first wins; on none
        /// nothing changes. Example: itemId 7 matches an item whose value prints as "7".
        /// </summary>
        public void SetSelectedItem(int itemId)
        {
            PISearchDropDownItem<T> selectedItem = m_xlContent.Where(Item => int.Parse(Item.poInternalValue.ToString()) == itemId).FirstOrDefault();
            if (selectedItem != null)
            {
                var position = paSpinnerArrayAdapter.GetPosition(selectedItem);
                pAutoCompleteText.Text = selectedItem.psVisibleValue;
                // ListSelection marks the matching row within the drop-down list.
                pAutoCompleteText.ListSelection = position;
            }
        }


        /// <summary>
        /// Maps the current text back to an internal value by exact, case-sensitive comparison with
        /// the visible texts; the first item wins on duplicates. Empty text, no match, or a lookup
        /// that throws (such as before Fill) all give default(T).
        /// </summary>
        public T pSelectedValue
        {
            get
            {
                string currentSelection = pAutoCompleteText.Text;
                if (currentSelection == "")
                {
                    return default(T);
                }
                else
                {
                    try
                    {
                        PISearchDropDownItem<T> item = m_xlContent.Where(Item => Item.psVisibleValue.Equals(currentSelection)).FirstOrDefault();
                        if (item != null)
                        {
                            return item.poInternalValue;
                        }
                        else
                        {
                            return default(T);
                        }
                    }
                    catch (System.Exception e)
                    {
                        return default(T);
                    }
                }
            }
        }

        /// <summary>
        /// Only sets select-all-on-focus, so the text is selected the next time the view gains
        /// focus, not immediately.
        /// </summary>
        public void SelectText()
        {
            pAutoCompleteText.SetSelectAllOnFocus(true);
        }

        public string pText
        {
            get
            {
                return pAutoCompleteText.Text;
            }
            set
            {
                pAutoCompleteText.Text = value;
            }
        }

        /// <summary>
        /// Acts on the window of ELActivity.pLastCreatedForm, not necessarily the form that holds
        /// this control.
        /// </summary>
        public void HideKeyboard()
        {
            ELActivity.pLastCreatedForm.Window.SetSoftInputMode(SoftInput.StateHidden);
        }

        public void ShowDropdownWindow()
        {
            pAutoCompleteText.ShowDropDown();
        }

        public void HideDropdownWindow()
        {
            pAutoCompleteText.DismissDropDown();
        }

        /// <summary>
        /// Each call adds another watcher and none is removed, so repeated calls run every
        /// registered action on each change.
        /// </summary>
        public void SetOnTextChangedListener(Action onTextChangedAction)
        {
            pAutoCompleteText.AddTextChangedListener(new PISearchBoxTextWatcher(onTextChangedAction));
        }
    }

    /// <summary>
    /// Keeps its own snapshot of the items for filtering, while the base ArrayAdapter holds the
    /// rows currently shown.
    /// </summary>
    public class SpecialNArrayAdapter<T> : ArrayAdapter where T : Java.Lang.Object
    {

        List<T> m_objects;

        public SpecialNArrayAdapter(Android.Content.Context context, int textviewId, IList objects) : base(context, textviewId, objects)
        {
            var x = (IList)objects;
            // T is the item type, so the snapshot keeps every item whatever its internal value.
            m_objects = new List<T>(x.OfType<T>());
        }

        /// <summary>
        /// Row 0 shows the spinner's title instead of its item text when the parent is an
        /// AutoCompleteSpinner with a non-empty pTextTitle.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View v = base.GetView(position, convertView, parent);

            if (position == 0)
            {
                if (parent is AutoCompleteSpinner)
                {
                    AutoCompleteSpinner spinner = (AutoCompleteSpinner)parent;
                    if (!string.IsNullOrEmpty(spinner.pTextTitle))
                    {
                        var x = ((TextView)v).Text;
                        ((TextView)v).Text = spinner.pTextTitle;
                    }
                }
            }

            return v;
        }

        /// <summary>
        /// Each read builds a new NameFilter over the constructor snapshot, so filtering always
        /// starts from the full item set.
        /// </summary>
        public override Android.Widget.Filter Filter
        {
            get
            {
                return new NameFilter(this.m_objects, this);
            }
        }
        public override int Count
        {
            get
            {
                return base.Count;
            }
        }

        private class NameFilter : Android.Widget.Filter
        {
            private List<T> itemAll;
            private List<T> suggestions;
            private SpecialNArrayAdapter<T> m_adapter;

            public NameFilter(List<T> items, SpecialNArrayAdapter<T> adapter)
            {
                itemAll = items;
                m_adapter = adapter;
            }

            public string convertResultToString(object resultValue)
            {
                return ((PISearchDropDownItem<T>)resultValue).psVisibleValue;
            }

            /// <summary>
            /// Android runs this off the UI thread and PublishResults on the UI thread; both share
            /// the suggestions field. Matching is case-insensitive on ToString, which for
            /// PISearchDropDownItem is the visible text.
            /// </summary>
            protected override Android.Widget.Filter.FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
            {
                if (constraint != null)
                {
                    List<T> itemsWithCorrectFormat = new List<T>();
                    if (suggestions == null)
                    {
                        suggestions = new List<T>();
                    }
                    else
                    {
                        suggestions.Clear();
                    }

                    foreach (T itemObject in itemAll)
                    {
                        if (itemObject.ToString().ToLower().Contains(constraint.ToString().ToLower()))
                        {
                            itemsWithCorrectFormat.Add(itemObject);
                        }
                    }
                    // Sorts items that start with the typed text first, then alphabetically.
                    // Example: typing "an" over Banana, Anton and Dan gives Anton, Banana, Dan.
                    suggestions = itemsWithCorrectFormat.Where(x => x.ToString().ToLower().Contains(constraint.ToString().ToLower())).OrderBy(x => x.ToString().ToLower().StartsWith(constraint.ToString().ToLower()) ? 0 : 1).ThenBy(x => x.ToString().ToLower()).ToList();

                    FilterResults filterResults = new FilterResults();
                    Java.Lang.Object [] objects = new Java.Lang.Object [suggestions.Count];

                    for (int i = 0; i < suggestions.Count; i++)
                    {
                        // The returned values are Java strings of the visible texts;
                        // PublishResults reads the typed items from suggestions instead.
                        objects[i] = new Java.Lang.String(suggestions[i].ToString());
                    }

                    filterResults.Values = (Java.Lang.Object)(objects);
                    filterResults.Count = suggestions.Count;
                    return filterResults;
                }
                else
                {
                    // A null constraint returns every item and leaves suggestions empty, which
                    // PublishResults treats as "show all".
                    if (suggestions == null)
                    {
                        suggestions = new List<T>();
                    }
                    else
                    {
                        suggestions.Clear();
                    }
                    var objectfilter = new FilterResults();
                    {
                        Java.Lang.Object[] objects = new Java.Lang.Object[itemAll.Count];

                        for (int i = 0; i < itemAll.Count; i++)
                        {
                            objects[i] = new Java.Lang.String(itemAll[i].ToString());
                        }

                        objectfilter.Values = (Java.Lang.Object)(objects);
                        objectfilter.Count = itemAll.Count;
                        return objectfilter;
                    }
                }
                }

            protected override void PublishResults(ICharSequence constraint, Android.Widget.Filter.FilterResults results)
            {
                // With zero results the adapter keeps its previous rows, so a search with no
                // matches leaves the last list shown.
                if ((results != null) && (results.Count > 0))
                {
                    m_adapter.Clear();
                    // Empty suggestions here come from the null-constraint branch, so the whole
                    // snapshot is restored.
                    if (suggestions.Count == 0)
                    {
                        foreach (T item in itemAll)
                        {
                            m_adapter.Add(item);
                        }
                    }
                    else
                    {
                        try
                        {
                            foreach (T item in suggestions)
                            {
                                m_adapter.Add(item);
                            }
                        }
                        catch (System.Exception e)
                        {

                        }
                    }
                    m_adapter.NotifyDataSetChanged();
                }
            }
        }
    }

    /// <summary>
    /// ToString returns the visible text, which is what the filter matches against and the row
    /// shows.
    /// </summary>
    public class PISearchDropDownItem<T> : Java.Lang.Object
    {
        public T poInternalValue { get; set; }
        public string psVisibleValue { get; set; }

        public override string ToString()
        {
            return psVisibleValue;
        }

        public PISearchDropDownItem(string sVisibleValue, T oInternalValue)
        {
            poInternalValue = oInternalValue;
            psVisibleValue = sVisibleValue;
        }
    }

    /// <summary>
    /// Only OnTextChanged does anything; it calls the action once per change without passing the
    /// text.
    /// </summary>
    class PISearchBoxTextWatcher : Java.Lang.Object, Android.Text.ITextWatcher
    {
        private Action m_onTextChangedAction;

        public PISearchBoxTextWatcher(Action onTextChangendAction)
        {
            m_onTextChangedAction = onTextChangendAction;
        }

        public void BeforeTextChanged(ICharSequence s, int start, int count, int after)
        {

        }

        public void OnTextChanged(ICharSequence s, int start, int before, int count)
        {
            m_onTextChangedAction();
        }

        public void AfterTextChanged(IEditable s)
        {

        }
    }
}
