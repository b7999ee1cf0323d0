/*
 * Supplies an ArrayAdapter whose filter matches items by case-insensitive substring of their
 * visible text, listing prefix matches first and the rest alphabetically. The adapter copies the
 * PIAutoCompleteItem<int> entries of its initial list. Each filter pass rebuilds the adapter's own
 * contents from that copy, so items removed by one pass come back in the next. PIAutoCompleteItem
 * is the value-and-text pair shown in the list, and PIAutoCompleteTextWatcher forwards each text
 * change to one action.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;

using Java.Lang;

using Android.Database;

namespace GUILayer
{
    public class AuoCompleteArrayAdapter<T> : ArrayAdapter
    {
        List<PIAutoCompleteItem<int>> m_objects;

        public AuoCompleteArrayAdapter(Context context, int textviewId, IList objects)
            : base(context,textviewId,objects)
        {
            IList i = objects;
            // OfType keeps only PIAutoCompleteItem<int> entries and drops any others. The new list
            // is not changed by later Clear or Add calls on the adapter, so it stays the full set
            // to filter from.
            m_objects = new List<PIAutoCompleteItem<int>>(i.OfType<PIAutoCompleteItem<int>>());
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = base.GetView(position, convertView, parent);

            // Position -1 blanks the text and shows a hint instead.
            if (position == -1)
            {
                ((TextView)view).Text = "";
                ((TextView)view).Hint = "BUCHUNGSKONTO EINGEBEN ...";
            }
            return view;
        }

        public override Filter Filter
        {
            // A new filter is created on each access, so its suggestions list is not shared
            // between accesses.
            get { return new AutoCompleteNameFilter(m_objects, this);  }
        }

        public override int Count
        {
            get
            {
                int nCount = base.Count;
                return nCount;
            }
        }

        private class AutoCompleteNameFilter : Filter
        {
            private List<PIAutoCompleteItem<int>> itemAll;
            private List<PIAutoCompleteItem<int>> suggestions;
            private AuoCompleteArrayAdapter<T> m_adapter;

            public AutoCompleteNameFilter(List<PIAutoCompleteItem<int>> items, AuoCompleteArrayAdapter<T> adapter)
            {
                itemAll = items;
                m_adapter = adapter;
            }

            public string convertResultToString(object resultValue)
            {
                return ((PIAutoCompleteItem<T>)resultValue).psVisibleValue;
            }

            /// <summary>
            /// Android runs this off the UI thread. PublishResults later reads the suggestions list
            /// that this method fills.
            /// </summary>
            protected override FilterResults PerformFiltering(ICharSequence constraint)
            {
                if (constraint != null)
                {
                    if (suggestions == null)
                    {
                        suggestions = new List<PIAutoCompleteItem<int>>();
                    }
                    suggestions.Clear();

                    List<PIAutoCompleteItem<int>> newOne = new List<PIAutoCompleteItem<int>>();

                    foreach (PIAutoCompleteItem<int> x in itemAll)
                    {
                        if (x.psVisibleValue.ToLower().Contains(constraint.ToString().ToLower()))
                        {
                            newOne.Add(x);
                        }
                    }

                    // For constraint "ab" and items Tab, Abe and Cab, the result is Abe first as a
                    // prefix match, then Cab and Tab in alphabetical order.
                    suggestions = newOne.Where(x => x.psVisibleValue.ToLower().Contains(constraint.ToString().ToLower()))
                        .OrderBy(x => x.psVisibleValue.ToLower().StartsWith(constraint.ToString().ToLower()) ? 0 : 1)
                        .ThenBy(x => x.psVisibleValue.ToLower()).ToList();

                    FilterResults result = new FilterResults();
                    // Values carries the visible strings, but PublishResults uses only Count and
                    // rebuilds the adapter from suggestions.
                    Java.Lang.Object[] array = new Java.Lang.Object[suggestions.Count];
                    for (int i = 0; i < suggestions.Count; i++)
                    {
                        array[i] = new Java.Lang.String(suggestions[i].psVisibleValue);
                    }
                    result.Values = array;
                    result.Count = suggestions.Count;
                    return result;
                }
                else
                {
                    // A null constraint clears suggestions and reports every item, which
                    // PublishResults turns into the full list.
                    if (suggestions == null)
                    {
                        suggestions = new List<PIAutoCompleteItem<int>>();
                    }
                    suggestions.Clear();
                    FilterResults result = new FilterResults();
                    Java.Lang.Object[] array = new Java.Lang.Object[itemAll.Count];
                    for (int i = 0; i < itemAll.Count; i++)
                    {
                        array[i] = new Java.Lang.String(itemAll[i].psVisibleValue);
                    }
                    result.Values = array;
                    result.Count = itemAll.Count;
                    return result;
                }
            }

            protected override void PublishResults(Java.Lang.ICharSequence constraint,
                Android.Widget.Filter.FilterResults results)
            {
                // With zero results the adapter keeps its previous contents, so a constraint that
                // matches nothing leaves the last list shown.
                if (results != null && results.Count > 0)
                {
                    m_adapter.Clear();
                    if (suggestions.Count == 0) 
                    {
                        foreach (PIAutoCompleteItem<int> p in itemAll)
                        {
                            m_adapter.Add(p);
                        }
                    } 
                    else
                    {
                        // Exceptions while adding suggestions are dropped, and any items added
                        // before the exception stay in the adapter.
                        try
                        {
                            foreach (PIAutoCompleteItem<int> p in suggestions)
                            {
                                m_adapter.Add(p);
                            }
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                    m_adapter.NotifyDataSetChanged();
                }
            }
        }
    }

    public class PIAutoCompleteItem<T> : Java.Lang.Object
    {
        public T poInternalValue { get; set; }
        public string psVisibleValue { get; set; }
        /// <summary>
        /// ArrayAdapter shows an item through its string form, so each row displays psVisibleValue.
        /// </summary>
        public override string ToString()
        {
            return psVisibleValue;
        }
        public PIAutoCompleteItem(string sVisibleValue, T oInternalValue)
        {
            poInternalValue = oInternalValue;
            psVisibleValue = sVisibleValue;
        }
    }

    class PIAutoCompleteTextWatcher : Java.Lang.Object, Android.Text.ITextWatcher
    {
        private Action m_onTextChangedAction;

        public PIAutoCompleteTextWatcher(Action onTextChangendAction)
        {
            m_onTextChangedAction = onTextChangendAction;
        }

        #region ITextWatcher Members

        public void BeforeTextChanged(ICharSequence s, int start, int count, int after)
        {
        }

        public void OnTextChanged(ICharSequence s, int start, int before, int count)
        {
            // Runs the action on every text change and passes no arguments; a null action throws
            // here.
            m_onTextChangedAction();
        }

        public void AfterTextChanged(IEditable s)
        {
        }
        #endregion
    }

}
