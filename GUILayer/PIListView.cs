/*
 * Wraps an Android ListView as a PIControl whose items live in a PIDataAdapter subclass created by
 * SetAdapterType. Add, Remove, Replace, Get and Clear all go through pAdapter, which throws
 * CGUIException until an adapter is set, so SetAdapterType must run first. Item clicks reach
 * ItemClicked subscribers when ItemClickEvent is called.
 */
using Android.Views;
using Android.Widget;

using System.Linq;
using System;
using System.Collections.Generic;
using Android.Content;
using GUILayer.Exceptions;

namespace GUILayer
{
    public class PIListView : PIControl
    {
        public event ItemEventHandler ItemClicked;

        private PIDataAdapter m_Adapter;

        private ListView pListView { get { return this.pView as ListView; } }

        public PIDataAdapter pAdapter
        {
            get 
            {
                if (m_Adapter == null)
                    throw new CGUIException("Adapter not set");

                return m_Adapter;
            }
            set 
            {
                m_Adapter = value;
            }
        }

        private PIListView(PIForm parent, View listView) : base(parent, listView)
        {
           
        }

        public void Add(PIListViewItemData newItem) 
        {
            this.pAdapter.Add(newItem);
        }

        public void AddHeader(int resourceId)
        {
            // Inflates against the list so the header gets list layout parameters without being
            // attached, using the inflater of the most recently created form.
            View view = ((Android.App.Activity)ELActivity.pLastCreatedForm).LayoutInflater.Inflate(resourceId, this.pListView, false);
            pListView.AddHeaderView(view);

        }

        public void SetSelection(int pos)
        {
            this.pListView.SetSelection(pos);
        }

        public void AddRange(List<PIListViewItemData> newItems) 
        {
            // Items go to the adapter one at a time through Add.
            for (int i = 0; i < newItems.Count; i++)
            {
                this.Add(newItems[i]);
            }
        }

        public void Remove(PIListViewItemData item) 
        {
            this.pAdapter.Remove(item);
        }

        public void RemoveAt(int itemIndex) 
        {            
            // Indices at or beyond Count are ignored.
            if (itemIndex < this.pAdapter.Count)
            {
                PIListViewItemData item = this.Get(itemIndex);
                this.Remove(item);
            }            
        }

        public IEnumerable<PIListViewItemData> pDataItems
        {
            get
            {
                // Count is read again on each step, so items added or removed during enumeration
                // change what is yielded.
                for (int i = 0; i < this.pAdapter.Count; i++)
                {
                    yield return this.pAdapter.GetItem(i);
                }
            }
        }

        public View GetChildView(int pos)
        {
            return this.pListView.GetChildAt(pos);
        }
        public void Replace(PIListViewItemData oldItem, PIListViewItemData newItem) 
        {
            int index = this.pAdapter.GetPosition(oldItem);
            if (index >= 0)
            {
                // Inserting at the old index pushes the old item down one place, and Remove then
                // deletes it by identity. The new item ends up exactly where the old one was: with
                // the old item at 2, the new one goes to 2 and the old to 3, and then the old one
                // is removed. GetPosition returns -1 for an unknown item, which skips both steps.
                this.pAdapter.Insert(newItem, index);
                this.Remove(oldItem);
            }            
        }

        public PIListViewItemData Get(int i4ItemIndex) 
        {
            PIListViewItemData item = this.pAdapter.GetItem(i4ItemIndex);
            // Only items fetched through Get carry their row number; items read through pDataItems
            // keep whatever pi4Row they had.
            item.pi4Row = i4ItemIndex;
            return item;
        }

        public void SetAdapterType(Type type) 
        {
            if (type.IsSubclassOf(typeof(PIDataAdapter)))
            {
                try
                {
                    // The adapter type needs a constructor that takes this PIListView. Activator
                    // wraps constructor failures in TargetInvocationException. The catch unwraps
                    // it to the innermost cause and only logs it, so the previous adapter stays
                    // and the caller sees no exception.
                    this.pAdapter = Activator.CreateInstance(type, this) as PIDataAdapter;
                    this.pListView.Adapter = this.pAdapter;
                }
                catch (Exception ex)
                {
                    while (ex.InnerException != null)
                    {
                        ex = ex.InnerException;
                    }
                    PIDevice.LogLine(ex.Message);
                }
            }
            else
            {
                throw new CGUIException("Invalid type passed to SetAdapterType. It must inherit from PIDataAdapter");
            }
        }

        internal void ItemClickEvent(PIListViewItem lvi)
        {
            if (this.ItemClicked != null)
                this.ItemClicked(lvi);
        }

        public void Clear() {
            this.pAdapter.Clear();
            // The views are redrawn and both notifications fire, so the list refreshes from the
            // now-empty adapter.
            this.pListView.InvalidateViews();
            this.pAdapter.NotifyDataSetInvalidated();
            this.pAdapter.NotifyDataSetChanged();
        }
    }
}
