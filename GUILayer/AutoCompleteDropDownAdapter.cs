/*
 * Supplies the rows for the searchable pop-up and narrows them as the user types. The adapter
 * keeps its own copy of the items it is given. Each read of its Filter property builds a fresh
 * name filter over that copy and remembers it as the current one. Filtering finds the matching
 * entries on a worker thread and keeps them in the filter's suggestions list and in the spinner's
 * static pSuggestions. Publishing then clears the adapter and refills it with those entries, or
 * with every entry when the typed text is empty.
 */
using System;
using Android.Widget;
using System.Collections.Generic;
using Android.Content;
using Java.Lang;
using System.Linq;
using System.Collections;
using Android.Database;
using Android.Views;

namespace GUILayer
{
    public class AutoCompleteDropDownAdapter<T> : ArrayAdapter, IListAdapter, IAdapter, Android.Runtime.IJavaObject, IDisposable, Java.Interop.IJavaPeerable, Android.Widget.ISpinnerAdapter, IFilterable
    {
        /// <summary>
        /// Holds this same instance, set in the constructor. Calls made through this
        /// ArrayAdapter-typed field reach the inherited implementations rather than the 'new'
        /// members below, so those members do not call themselves.
        /// </summary>
        private ArrayAdapter mAdapter;
        /// <summary>
        /// Copy of the given items, keeping only PIAutoCompleteItem&lt;string&gt; entries. Every
        /// filter searches this list, and because it is a separate list, clearing the adapter's
        /// rows does not empty it.
        /// </summary>
        private List<PIAutoCompleteItem<string>> m_objects;
        /// <summary>
        /// Most recent filter handed out by the Filter property; it stays null until that property
        /// is first read.
        /// </summary>
        private Filter m_pFilter;
        private bool selectionmade;

        public AutoCompleteDropDownAdapter(Android.Content.Context context, int textviewId, System.Collections.IList objects) : base(context, textviewId, objects)
        {
            IList data = objects;
            m_objects = new List<PIAutoCompleteItem<string>>(data.OfType<PIAutoCompleteItem<string>>());
            mAdapter = this;
        }
        public bool AreAllItemsEnabled()
        {
            return true;
        }

        public bool IsEnabled(int position)
        {
            return true;
        }

        public new View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            // Gets the row view from the inherited ArrayAdapter implementation; the cast below
            // assumes that view is a TextView.
            View edropdownview = mAdapter == null ? null : mAdapter.GetDropDownView(position, convertView, parent);
            TextView edropdownview1 = (TextView)edropdownview;

            // Row 0 stays in the list but is shrunk to 1 pixel high, so it keeps position 0
            // without being seen.
            if (position == 0) // "please select" entry
            {
                Android.Views.ViewGroup.LayoutParams lp = edropdownview1.LayoutParameters;

                lp.Height = 1;
                edropdownview1.LayoutParameters = lp;
                return edropdownview;
            }

            Android.Views.ViewGroup.LayoutParams lp1 = edropdownview1.LayoutParameters;

            // Every other row gets a fixed height of 120 pixels. Setting it also undoes the
            // 1-pixel height when a recycled row-0 view comes in as convertView.
            lp1.Height = 120;
            edropdownview1.LayoutParameters = lp1;

            return edropdownview;
        }

        public new Java.Lang.Object GetItem(int position)
        {
            if (mAdapter != null)
            {
                return mAdapter.GetItem(position);
            }

            return null;
        }

        public new long GetItemId(int position)
        {
            if (mAdapter != null)
            {
                return mAdapter.GetItemId(position);
            }

            return -1;
        }

        public new int GetItemViewType(int position)
        {
            return 0;
        }

        public void setSelectionState(bool b)
        {
            this.selectionmade = b;
        }

        /// <summary>
        /// Main rows are built and sized the same way as drop-down rows.
        /// </summary>
        public new View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetDropDownView(position, convertView, parent);
        }

        public new void RegisterDataSetObserver(DataSetObserver observer)
        {
            if (mAdapter != null)
            {
                mAdapter.RegisterDataSetObserver(observer);
            }
        }

        public new void UnregisterDataSetObserver(DataSetObserver observer)
        {
            if (mAdapter != null)
            {
                mAdapter.UnregisterDataSetObserver(observer);
            }
        }

        public new int Count
        {
            get
            {
                if (mAdapter != null)
                {
                    return mAdapter.Count;
                }

                return 0;
            }
        }

        public new bool HasStableIds
        {
            get
            {
                return mAdapter != null && mAdapter.HasStableIds;
            }
        }

        public new bool IsEmpty
        {
            get
            {
                return this.Count < 1;
            }
        }

        public new int ViewTypeCount
        {
            get
            {
                return 1;
            }
        }

        public Filter CurrenFilter()
        {
            return m_pFilter;
        }

        public new Filter Filter
        {
            get
            {
                // A new filter is built on every read, so m_pFilter, which CurrenFilter returns,
                // always holds the last one handed out. The cast requires this adapter to be an
                // AutoCompleteDropDownAdapter<string>.
                var ret = new AutoCompleteNameFilter(m_objects, (AutoCompleteDropDownAdapter<string>)mAdapter);

                m_pFilter = ret;

                return ret;
            }
        }
    }

    /// <summary>
    /// Filters by visible text. PerformFiltering, run by Android's Filter on a worker thread, fills
    /// suggestions. PublishResults, run on the UI thread, copies that list into the adapter. The
    /// spinner's item click reads the same list later, so suggestions is state shared by all three
    /// steps.
    /// </summary>
    class AutoCompleteNameFilter : Filter
    {
        List<PIAutoCompleteItem<string>> itemAll;
        public List<PIAutoCompleteItem<string>> suggestions;
        AutoCompleteDropDownAdapter<string> m_adapter;

        public AutoCompleteNameFilter(List<PIAutoCompleteItem<string>> items, AutoCompleteDropDownAdapter<string> adapter)
        {
            this.itemAll = items;

            m_adapter = adapter;
        }

        public string convertResultToString(object resultValue)
        {
            return ((PIAutoCompleteItem<int>)resultValue).psVisibleValue;
        }

        protected override Filter.FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
        {
            // Cleared first, so the static list stays null on the empty-text path or after an
            // exception.
            AutoCompleteSpinner.pSuggestions = null;

            try
            {
                if (constraint != null && !string.IsNullOrEmpty(constraint.ToString()))
                {
                    if (suggestions == null)
                        suggestions = new List<PIAutoCompleteItem<string>>();

                    suggestions.Clear();

                    var queryAll = new List<PIAutoCompleteItem<string>>();

                    foreach (var mItem in itemAll)
                    {
                        // Entries whose internal value is "-1" are kept whatever was typed. They
                        // are added before any match, so they hold the top rows.
                        if (mItem.poInternalValue == "-1")
                        {
                            suggestions.Add(mItem);
                        }
                        else
                        {
                            // Case-insensitive substring match on the visible text.
                            if (mItem.psVisibleValue.ToLower().Contains(constraint.ToString().ToLower()))
                            {
                                queryAll.Add(mItem);
                            }
                        }
                    }

                    // Entries whose visible text starts with the typed text come first, then the
                    // rest, each group in case-insensitive alphabetical order. For "an" over
                    // Banana, Ant and Anna, the order is Anna, Ant, Banana.
                    var queryAll2 = from x in queryAll orderby x.psVisibleValue.ToLower().StartsWith(constraint.ToString().ToLower()) ? 0 : 1,
                          x.psVisibleValue.ToLower() select x;

                    foreach (var mItem in queryAll2.ToList())
                    {
                        suggestions.Add(mItem);
                    }

                    var returnObj = new Filter.FilterResults();

                    var values = new Java.Lang.Object[suggestions.Count];

                    // PublishResults reads only Count from these results and takes the items
                    // themselves from suggestions.
                    for (int i = 0; i < suggestions.Count; i++)
                        values[i] = new Java.Lang.String(suggestions[i].psVisibleValue);

                    returnObj.Values = values;
                    returnObj.Count = suggestions.Count;

                    AutoCompleteSpinner.pSuggestions = suggestions;

                    return returnObj;
                }
                else
                {
                    // On null or empty text, suggestions is left empty, which PublishResults takes
                    // as the signal to show every item. The count returned is the full item count.
                    if (suggestions == null)
                        suggestions = new List<PIAutoCompleteItem<string>>();

                    suggestions.Clear();

                    var returnObj = new Filter.FilterResults();

                    var values = new Java.Lang.Object[itemAll.Count];

                    for (int i = 0; i < itemAll.Count; i++)
                        values[i] = new Java.Lang.String(itemAll[i].psVisibleValue);

                    returnObj.Values = values;
                    returnObj.Count = itemAll.Count;
                    return returnObj;
                }
            }
            catch (System.Exception)
            {
                // A failure gives results with a count of 0, so PublishResults leaves the adapter
                // unchanged.
                return new Filter.FilterResults();
            }
        }

        protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
        {
            // When nothing matched, Count is 0 and the rows shown before are kept rather than
            // emptied.
            if (results != null && results.Count > 0)
            {
                m_adapter.Clear();

                // An empty suggestions list here comes from the empty-text path, so the full list
                // is restored.
                if (suggestions.Count == 0)
                {
                    foreach (PIAutoCompleteItem<string> c in itemAll)
                        m_adapter.Add(c);
                }
                else
                {
                    try
                    {
                        foreach (PIAutoCompleteItem<string> c in suggestions)
                            m_adapter.Add(c);
                    }
                    catch (System.Exception) { }
                }

                m_adapter.NotifyDataSetChanged();
            }
        }
    }
}
