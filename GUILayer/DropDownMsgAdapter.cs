/*
 * Wraps a spinner adapter so it can serve as both an IListAdapter and an ISpinnerAdapter. Item,
 * id, count, stable-id and observer calls go straight to the wrapped adapter, and the collapsed
 * view reuses the drop-down view. Every item is reported as enabled and of a single view type.
 * When the wrapped adapter is null, views and items come back null, the id is -1, the count is 0
 * and stable ids are false.
 */
using System;

namespace GUILayer
{
    using System;
    using Java.Lang;
    using Android.Views;
    using Android.Widget;
    using Android.OS;
    using Android.Graphics;


	public class DropDownMsgAdapter : Java.Lang.Object, IListAdapter, Android.Widget.ISpinnerAdapter
	{

        private Android.Widget.ISpinnerAdapter mAdapter;
        
        private bool selectionmade = false;

        /// <summary>
        /// The adapter given here may be null, and each forwarding member checks for that instead
        /// of the constructor.
        /// </summary>
        public DropDownMsgAdapter(Android.Widget.ISpinnerAdapter adapter)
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

		public Android.Views.View GetDropDownView(int position, View convertView, ViewGroup parent)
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
		/// Always 0, matching the ViewTypeCount of 1, so every view from the wrapped adapter is
		/// recycled as one type.
		/// </summary>
		public int GetItemViewType(int position)
		{
			return 0;
		}

        public void setSelectionState(bool b)
        {
            this.selectionmade = b;
        }


        /// <summary>
        /// Returns the drop-down view, so the collapsed control shows the same row layout as the
        /// open list.
        /// </summary>
        public Android.Views.View GetView(int position, View convertView, ViewGroup parent)
		{
            return GetDropDownView(position, convertView, parent);
        }

		public void RegisterDataSetObserver(Android.Database.DataSetObserver observer)
		{
			if (mAdapter != null)
			{
				mAdapter.RegisterDataSetObserver(observer);
			}
		}

		public void UnregisterDataSetObserver(Android.Database.DataSetObserver observer)
		{
			if (mAdapter != null)
			{
				mAdapter.UnregisterDataSetObserver(observer);
			}
		}

		/**
		 * Forwards count requests to the adapter
		 */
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

		/**
		 * Forwards HasStableIds requests to the adapter
		 */
		public bool HasStableIds
        {
			get 
			{
				
				return mAdapter != null && mAdapter.HasStableIds;
			}
        }

		/**
		 * Reports empty when the count is zero
		 */
		public bool IsEmpty
		{
			get { return (Count == 0); }
		}

		/**
		 * Always returns 1 (i.e., a single view type)
		 */
		public int ViewTypeCount 
		{
			get { return 1; }
		}
	}
}
