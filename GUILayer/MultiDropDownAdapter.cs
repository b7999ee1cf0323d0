/*
 * Spinner adapter that hands counts, items, ids and observer registration to a wrapped adapter but
 * builds each row itself from the "double_dropdownlist" layout. The constructor copies the wrapped
 * adapter's entries once, and GetDropDownView looks up each row's visible text in that copy by
 * internal value, so an entry whose internal value is not in the copy shows empty text. GetView
 * reuses GetDropDownView and, only when the parent list has the id "list1", shows or hides each
 * row's "parentLayout" by the entry's pbShowAsRoot flag.
 */
using Android.Widget;
using Android.Views;
using System.Collections.Generic;
using Java.Lang;
using Android.Database;
using Android.Graphics;
using Android.Content.Res;
using System.Linq;

namespace GUILayer
{
    /// <summary>
    /// Wraps another spinner adapter. Counts, items, ids and observers go to the wrapped adapter,
    /// while the rows are built here, with their text looked up in a copy of its entries.
    /// </summary>
    public class MultiDropDownAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        /// <summary>
        /// Stays null when the constructor gets a null adapter; GetDropDownView then leaves the
        /// row's text and height as they were.
        /// </summary>
        private List<PISpinnerMultiItem<string>> listDataMaster;
        private ISpinnerAdapter mAdapter;
        private LayoutInflater inflater;
        private List<int> checkedViews;
        bool selectionmade;
        public MultiDropDownAdapter(ISpinnerAdapter adapter)
        {
            checkedViews = new List<int>();
            mAdapter = adapter;
            // The inflater's context is whatever ELActivity.pLastCreatedForm holds at construction
            // time.
            inflater = LayoutInflater.From(ELActivity.pLastCreatedForm);
            if (mAdapter != null)
            {
                var total = mAdapter.Count;
                listDataMaster = new List<PISpinnerMultiItem<string>>();
                for (int i = 0; i < total; i++)
                {
                    // Contains uses the entry's equality, so equal entries are copied once and the
                    // copy can be shorter than Count. Each item must be a
                    // PISpinnerMultiItem<string>, or the cast throws.
                    if (!this.listDataMaster.Contains((PISpinnerMultiItem<string>)mAdapter.GetItem(i)))
                    {
                        listDataMaster.Add((PISpinnerMultiItem<string>)mAdapter.GetItem(i));
                    }
                }
            }
        }

        public bool AreAllItemsEnabled()
        {
            return true;
        }

        public bool IsEnabled(int position)
        {
            return true;
        }
        public View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            var count = mAdapter.Count;
            ViewHolder holder;
            // A new row is inflated once and its text and icon views are cached in a ViewHolder on
            // Tag, so recycled rows skip FindViewById.
            if (convertView == null)
            {
                convertView = inflater.Inflate(PIResources.GetLayoutResource("double_dropdownlist"), null);
                holder = new ViewHolder();
                holder.View = convertView.FindViewById<TextView>(PIResources.GetIdResource("text"));
                holder.Icon = convertView.FindViewById<ImageView>(PIResources.GetIdResource("btnNext"));
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }
            // If the layout lacks either view, a recycled row keeps the text and height of its
            // previous position.
            if (holder.Icon != null && holder.View != null && this.listDataMaster != null)
            {
                // The row's entry is the wrapped adapter's at this position, as Count is its count.
                var viewValue = ((PISpinnerMultiItem<string>)mAdapter.GetItem(position)).poInternalValue;
                holder.Icon.Visibility = ViewStates.Gone;
                var LP = holder.View.LayoutParameters;
                // Entries with an empty or "-1" internal value are squeezed to a height of 1 so
                // they barely show. For example, "-1" gets height 1 and "7" gets 180.
                if (string.IsNullOrEmpty(viewValue) || viewValue == "-1")
                {
                    LP.Height = 1;
                }
                else
                {
                    LP.Height = 180;
                }
                holder.View.LayoutParameters = LP;
                // When several copied entries share an internal value, the first one's visible
                // text is used.
                PISpinnerMultiItem<string> viewitem = (from la in listDataMaster where la.poInternalValue == viewValue select la).FirstOrDefault();
                holder.View.Text = (viewitem == null ? "" : viewitem.psVisibleValue);
            }

            return convertView;
        }

        public Java.Lang.Object GetItem(int position)
        {
            if (mAdapter != null)
            {
                return mAdapter.GetItem(position);
            }
            return null;
        }

        public long GetItemId(int position)
        {
            if (mAdapter != null)
            {
                return mAdapter.GetItemId(position);
            }
            // With no wrapped adapter there are no real rows, so -1 is returned.
            return -1;
        }

        public int GetItemViewType(int position)
        {
            // Matches ViewTypeCount of 1, so any recycled row can be reused for any position.
            return 0;
        }

        public void setSelectionState(bool b)
        {
            selectionmade = b;
        }

        public View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = this.GetDropDownView(position, convertView, parent);
            // The parent must be a ListView, or the cast throws.
            if (((ListView)parent).Id == PIResources.GetIdResource("list1"))
            {
                LinearLayout parentLayout = (LinearLayout)view.FindViewById(PIResources.GetIdResource("parentLayout"));
                // Entries not flagged pbShowAsRoot hide parentLayout. Either way, the position is
                // added to checkedViews on every call.
                if (!((PISpinnerMultiItem<string>)mAdapter.GetItem(position)).pbShowAsRoot)
                {
                    parentLayout.Visibility = ViewStates.Gone;
                    checkedViews.Add(position);
                }
                else
                {
                    checkedViews.Add(position);
                    parentLayout.Visibility = ViewStates.Visible;
                }
            }
            return view;

        }

        public void RegisterDataSetObserver(DataSetObserver observer)
        {
            if (mAdapter != null)
            {
                mAdapter.RegisterDataSetObserver(observer);
            }
        }

        public void UnregisterDataSetObserver(DataSetObserver observer)
        {
            if (mAdapter != null)
            {
                mAdapter.UnregisterDataSetObserver(observer);
            }
        }

        public int Count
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

        public bool HasStableIds
        {
            get
            {
                // False when there is no wrapped adapter.
                return mAdapter != null && mAdapter.HasStableIds;
            }
        }

        public bool IsEmpty
        {
            get
            {
                // Goes through Count, so it is also true when there is no wrapped adapter.
                return Count == 0;
            }
        }

        public int ViewTypeCount
        {
            get { return 1; }
        }
    }
}
