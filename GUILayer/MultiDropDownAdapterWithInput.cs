/*
 * Wraps another spinner adapter and draws each of its items with a row holding a text view and an
 * icon. The icon is shown only when the item's internal value maps, in
 * MultiSpinnerWithInput.statusCodesDict, to an entry that reports status codes of its own. The
 * constructor copies the wrapped adapter's items into listDataMaster, which is later used to look
 * up visible text. Count, item, id, stable-id and observer calls are passed through to the wrapped
 * adapter. GetView reuses the drop-down row and, for the list whose id is "list1", shows or hides
 * a parent layout according to each item's pbShowAsRoot flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Views;
using Android.Widget;

namespace GUILayer
{
    public class MultiDropDownAdapterWithInput : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {

        /// <summary>
        /// Filled once in the constructor, so later changes to the wrapped adapter do not reach it,
        /// while Count and GetItem still read the wrapped adapter directly.
        /// </summary>
        private List<PISpinnerMultiWithInputItem<string>> listDataMaster = null;
        private ISpinnerAdapter mAdapter;
        private LayoutInflater inflater = null;
        private List<int> checkedViews = new List<int>();
        private bool selectionmade = false;

        public MultiDropDownAdapterWithInput(ISpinnerAdapter adapter)
        {
            this.mAdapter = adapter;
            // The inflater comes from whatever form ELActivity.pLastCreatedForm held at
            // construction time, cast to a Context.
            inflater = LayoutInflater.From((Context)ELActivity.pLastCreatedForm);
            
            int count = this.mAdapter.Count;
            listDataMaster = new List<PISpinnerMultiWithInputItem<string>>();
            for (int i = 0; i < count; i++)
            {
                // The duplicate check uses List.Contains, so it relies on the item type's
                // equality; items judged equal are kept once, and listDataMaster can end up
                // shorter than Count.
                if (!listDataMaster.Contains((PISpinnerMultiWithInputItem<string>)this.mAdapter.GetItem(i)))
                {
                    listDataMaster.Add((PISpinnerMultiWithInputItem<string>)this.mAdapter.GetItem(i));
                }
            }

        }

        public int Count
        {
            get
            {
                if (this.mAdapter != null)
                {
                    return this.mAdapter.Count;
                }
                else return 0;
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

            int num = this.mAdapter.Count;
            ViewHolderWithInput holder;
            // A new row is inflated and its text and icon views are cached in a holder stored in
            // Tag; a recycled row reads that holder back, so every row passed in must carry a
            // ViewHolderWithInput.
            if (convertView == null)
            {
                convertView = this.inflater.Inflate(PIResources.GetLayoutResource("double_dropdownlist"), null);
                holder = new ViewHolderWithInput();
                holder.View = (TextView)convertView.FindViewById<TextView>(PIResources.GetIdResource("text"));
                holder.Icon = (ImageView)convertView.FindViewById<ImageView>(PIResources.GetIdResource("btnNext"));
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolderWithInput)convertView.Tag;
            }

            if (holder.Icon != null && holder.View != null && listDataMaster != null && MultiSpinnerWithInput.statusCodesDict != null)
            {
                /*We are not making visisble all items but if we store the default values we will do because that values are visible if one of the levels is selected is
                 as a default item*/
                CPIStatusCodeWithInput lctStatusCode = null;
                // An empty value or "-1" skips the dictionary lookup, which leaves lctStatusCode
                // null and hides the icon.
                string internalValue = ((PISpinnerMultiWithInputItem<string>)this.mAdapter.GetItem(position)).poInternalValue;
                if (!string.IsNullOrEmpty(internalValue) && internalValue != "-1")
                {
                    MultiSpinnerWithInput.statusCodesDict.TryGetValue(internalValue, out lctStatusCode);
                }

                // For example, if "5" maps to an entry whose hasStatusCodes() returns true, the
                // icon is shown; an unmapped value, or an entry without status codes, hides it.
                if (lctStatusCode != null)
                {
                    if (lctStatusCode.hasStatusCodes())
                    {
                        holder.Icon.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        holder.Icon.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    holder.Icon.Visibility = ViewStates.Gone;
                }

                // Only entries marked not visible get their text set, taken from the first
                // listDataMaster item with the same internal value, or an empty string if none
                // matches; in every other case the text is left as it is here.
                if (!string.IsNullOrEmpty(internalValue) && internalValue != "-1" && lctStatusCode != null && !lctStatusCode.isVisible)
                {
                    PISpinnerMultiWithInputItem<string> sItem = listDataMaster.Where(l => l.poInternalValue == internalValue).FirstOrDefault();
                    holder.View.Text = sItem == null ? "" : sItem.psVisibleValue;

                }
            }

            return convertView;
        }

        public Java.Lang.Object GetItem(int position)
        {
            if (this.mAdapter != null)
            {
                return this.mAdapter.GetItem(position);
            }
            else return null;
        }

        public long GetItemId(int position)
        {
            if (this.mAdapter != null)
            {
                return this.mAdapter.GetItemId(position);
            }
            else return -1;
        }

        public int GetItemViewType(int position)
        {
            return 0;
        }

        public void setSelectionState(bool b)
        {
            selectionmade = b;
        }

        public bool HasStableIds
        {
            get
            {
                if (this.mAdapter != null)
                {
                    return this.mAdapter.HasStableIds;
                }
                return false;
            }
        }

        /// <summary>
        /// Builds the row through GetDropDownView, then applies root-level visibility for one
        /// specific list.
        /// </summary>
        public View GetView(int position, View convertView, ViewGroup parent)
        {
            View newView = GetDropDownView(position, convertView, parent);

            // Casts parent to ListView, so this method expects to be called with a ListView as its
            // parent.
            if (((ListView)parent).Id == PIResources.GetIdResource("list1"))
            {
                LinearLayout parentlayout = (LinearLayout)newView.FindViewById(PIResources.GetIdResource("parentLayout"));
                // Items not flagged pbShowAsRoot have their parentLayout hidden, so only root
                // items show in list1.
                if (!((PISpinnerMultiWithInputItem<string>)this.mAdapter.GetItem(position)).pbShowAsRoot)
                {
                    parentlayout.Visibility = ViewStates.Gone;
                    checkedViews.Add(position);
                }
                else
                {
                    checkedViews.Add(position);
                    parentlayout.Visibility = ViewStates.Visible;                
                }
            }
            return newView;
        }

        public bool IsEmpty
        {
            get
            {
                // Count returns 0 when there is no wrapped adapter, so IsEmpty is true in that
                // case.
                return Count == 0;
            }
        }

        public int ViewTypeCount
        {
            get
            {
                // There is a single view type, which matches GetItemViewType returning 0 for every
                // position.
                return 1;
            }
        }

        public void RegisterDataSetObserver(DataSetObserver observer)
        {
            if (this.mAdapter != null)
            {
                // Observers are registered on the wrapped adapter, so its change notifications
                // reach views that use this wrapper.
                this.mAdapter.RegisterDataSetObserver(observer);
            }
        }

        public void UnregisterDataSetObserver(DataSetObserver observer)
        {
            if (this.mAdapter != null)
            {
                this.mAdapter.UnregisterDataSetObserver(observer);
            }
        }

    }

}
