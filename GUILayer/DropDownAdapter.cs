/*
 * Wraps a spinner adapter so it can also serve as a list adapter. Item, id, view and observer
 * calls are forwarded to the wrapped adapter when one is present; otherwise they return null or
 * -1, or do nothing. Every row is drawn with the wrapped adapter's drop-down view, and the
 * reported count is one less than the wrapped adapter's count.
 */
using System;

namespace GUILayer
{
    using Android.Content;
    using Android.Database;
    using Android.Views;
    using Android.Widget;
    using Java.Lang;

    public class DropDownAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        private ISpinnerAdapter mAdapter;
        private bool selectionmade = false;
        public DropDownAdapter(ISpinnerAdapter adapter)
        {
            mAdapter = adapter;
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
            if(mAdapter != null) {
                return mAdapter.GetDropDownView(position, convertView, parent);
            }
            return null;

        }

        public Java.Lang.Object GetItem(int position)
        {

            if(mAdapter != null)
            {
                return mAdapter.GetItem(position);
            }
            return null;
        }


        public long GetItemId(int position)
        {

            if(mAdapter != null)
            {
                return mAdapter.GetItemId(position);
            }
            // With no wrapped adapter there is no real id, so -1 is returned.
            return -1;
           
        }
        /// <summary>
        /// Always 0, which stays within the single view type reported by ViewTypeCount, so all
        /// recycled views share one pool.
        /// </summary>
        public int GetItemViewType(int position)
        {
            return 0;
        }
        public void setSelectionState(bool b)
        {
            selectionmade = b;
        }
        /// <summary>
        /// List rows reuse the drop-down rendering, so a list shows the same layout as the
        /// spinner's open menu.
        /// </summary>
        public View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetDropDownView(position, convertView, parent);
            
        }

        public void RegisterDataSetObserver(DataSetObserver observer)
        {
            if(mAdapter != null)
            {
                mAdapter.RegisterDataSetObserver(observer);
            }
        }

        public void UnregisterDataSetObserver(DataSetObserver observer)
        {
            if(mAdapter != null)
            {
                mAdapter.UnregisterDataSetObserver(observer);
            }
        }

        public int Count
        {
            get
            {
                int count = mAdapter == null ? 0 : mAdapter.Count;
                // A wrapped count of 5 is reported as 4, so its last item is hidden. A count of 0
                // stays 0, and a negative count is returned unchanged.
                return count <= 0? count : count - 1;
            }
        }


        public bool HasStableIds
        {
            get { return mAdapter != null && mAdapter.HasStableIds; }
        }

        public bool IsEmpty
        {get
            {
                // Follows the reduced Count, so a wrapped adapter holding exactly one item is
                // reported as empty.
                return Count == 0;
            }
        }

        public int ViewTypeCount
        {
            get { return 1; }
        }
    }
}
