/*
 * Wraps another spinner adapter so its items can be shown as a plain list, passing item lookups,
 * counts and observer registration through to the wrapped adapter. Every row, collapsed or not, is
 * drawn with the wrapped adapter's drop-down view. With no wrapped adapter it acts as an empty
 * list: count 0, null items and views, and id -1.
 */
using Android.Content;
using Android.Database;
using Android.Views;
using Android.Widget;
using Java.Interop;
using System;

namespace GUILayer
{
    public class DropDownAlertBoxAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        private ISpinnerAdapter mAdapter;

        private bool selectionmade;

        public DropDownAlertBoxAdapter(ISpinnerAdapter adapter)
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
            if (mAdapter != null)
            {
                return mAdapter.GetDropDownView(position, convertView, parent);
            }
            else
            {
                return null;
            }
        }

        public Java.Lang.Object GetItem(int position)
        {
            if (mAdapter != null)
            {
                return mAdapter.GetItem(position);
            }
            else
            {
                return null;
            }
        }

        public long GetItemId(int position)
        {
            if (mAdapter != null)
            {
                return mAdapter.GetItemId(position);
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Always 0 to agree with ViewTypeCount of 1, since Android requires view types to be below
        /// that count; any recycled row can then be reused for any position.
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
        /// Uses the drop-down view so list rows look like the open spinner menu rather than its
        /// collapsed selection view.
        /// </summary>
        public View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetDropDownView(position, convertView, parent);
        }

        /// <summary>
        /// Observers attach straight to the wrapped adapter, so its change notifications reach the
        /// list without this class relaying them.
        /// </summary>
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
                else
                {
                    return 0;
                }
            }
        }

        public bool HasStableIds
        {
            get
            {
                // Stable ids are claimed only when a wrapped adapter exists and claims them
                // itself.
                return (mAdapter != null && mAdapter.HasStableIds);
            }
        }

        public bool IsEmpty
        {
            get
            {
                // Goes through Count, so a missing adapter also reports empty.
                return (Count == 0);
            }
        }

        public int ViewTypeCount
        {
            get
            {
                return 1;
            }
        }
    }
}
