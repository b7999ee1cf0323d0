// Stand-in for Android.Widget adapter views: AdapterView, ListView, ExpandableListView, Spinner, Gallery.
// Their children are the views the adapter's own GetView/GetGroupView/GetChildView return, rebuilt when the data changes.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum SpinnerMode { Dialog = 0, Dropdown = 1 }

    public abstract partial class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;
        int m_Selected = -1, m_Reported = -1;
        bool m_Dirty;
        DataSetObserver m_Observer;
        internal IAdapter m_Adapter;

        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public IOnItemClickListener OnItemClickListener { get; set; }
        public IAdapter Adapter { get => m_Adapter; set => SetRawAdapter(value); }

        public int Count => m_Adapter?.Count ?? 0;
        public int SelectedItemPosition => m_Selected;
        public Java.Lang.Object SelectedItem => m_Selected >= 0 && m_Selected < Count ? m_Adapter.GetItem(m_Selected) : null;
        public virtual View SelectedView => null;
        public Java.Lang.Object GetItemAtPosition(int position) => position >= 0 && position < Count ? m_Adapter.GetItem(position) : null;
        public long GetItemIdAtPosition(int position) => position >= 0 && position < Count ? m_Adapter.GetItemId(position) : long.MinValue;

        internal void SetRawAdapter(IAdapter adapter)
        {
            if (m_Adapter != null && m_Observer != null) m_Adapter.UnregisterDataSetObserver(m_Observer);
            m_Adapter = adapter;
            if (adapter != null) adapter.RegisterDataSetObserver(m_Observer = m_Observer ?? new Observer(this));
            m_Selected = Count > 0 && SelectsOnLayout ? 0 : -1;
            DataChanged();
        }

        /// <summary>Spinners (and galleries) always have an item selected; lists only after SetSelection.</summary>
        internal virtual bool SelectsOnLayout => false;

        public virtual void SetSelection(int position)
        {
            m_Selected = position >= 0 && position < Count ? position : (Count > 0 && SelectsOnLayout ? m_Selected : -1);
            DataChanged();
        }

        /// <summary>As Android's layout pass: rebuilds the children later on the UI thread and reports a changed selection.</summary>
        internal void DataChanged()
        {
            if (m_Dirty) return;
            m_Dirty = true;
            Android.Runtime.StandIn.Post(Layout);
        }

        internal void Layout()
        {
            m_Dirty = false;
            if (SelectsOnLayout && m_Selected >= Count) m_Selected = Count - 1;
            if (SelectsOnLayout && m_Selected < 0 && Count > 0) m_Selected = 0;
            Populate();
            if (m_Reported == m_Selected) return;
            m_Reported = m_Selected;
            if (m_Selected >= 0) ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, SelectedView, m_Selected, m_Adapter.GetItemId(m_Selected)));
        }

        /// <summary>Puts the adapter's views in as children.</summary>
        internal virtual void Populate()
        {
            RemoveAllViews();
            // Every item gets a view at once, and convertView is always null, unlike Android's
            // lists, which build only the visible rows and recycle them.
            for (int i = 0; i < Count; i++) AddView(m_Adapter.GetView(i, null, this));
        }

        /// <summary>A tap on the item at position: the click listener and ItemClick.</summary>
        public virtual bool PerformItemClick(View view, int position, long id)
        {
            bool done = OnItemClickListener != null || ItemClick != null;
            OnItemClickListener?.OnItemClick(this, view, position, id);
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            return done;
        }

        class Observer : DataSetObserver
        {
            readonly AdapterView m_View;
            public Observer(AdapterView v) { m_View = v; }
            public override void OnChanged() => m_View.DataChanged();
            public override void OnInvalidated() => m_View.DataChanged();
        }

        public partial interface IOnItemClickListener : IJavaObject { void OnItemClick(AdapterView parent, View view, int position, long id); }

        public partial class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
        public partial class ItemSelectedEventArgs : ItemClickEventArgs { public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { } }
    }

    public abstract partial class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public new virtual T Adapter { get => (T)m_Adapter; set => SetRawAdapter(value); }
    }

    public abstract partial class AbsListView : AdapterView<IListAdapter>
    {
        protected AbsListView(Context context) : base(context) { }
        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Empty in this stub; Android scrolls the list to the position.
        /// </summary>
        public void SmoothScrollToPosition(int position) { }
        /// <summary>
        /// Empty in this stub; Android scrolls the list to the position.
        /// </summary>
        public void SmoothScrollToPositionFromTop(int position, int offset) { }
        public void InvalidateViews() => DataChanged();
    }

    public partial class ListView : AbsListView
    {
        readonly List<View> m_Headers = new List<View>();
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Headers are only extra children here: Count, positions and GetItemAtPosition leave them
        /// out. Android's ListView wraps the adapter, so its headers take the first positions.
        /// </summary>
        public int HeaderViewsCount => m_Headers.Count;
        public void AddHeaderView(View v) { m_Headers.Add(v); DataChanged(); }
        internal override void Populate()
        {
            base.Populate();
            for (int i = 0; i < m_Headers.Count; i++) AddView(m_Headers[i], i);
        }
    }

    /// <summary>Groups with their children when expanded; a tap on a group view expands or collapses it.</summary>
    public partial class ExpandableListView : ListView
    {
        IExpandableListAdapter m_Exp;
        readonly HashSet<int> m_Expanded = new HashSet<int>();
        IOnChildClickListener m_ChildListener;
        public ExpandableListView(Context context) : base(context) { }
        public ExpandableListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public event EventHandler<ChildClickEventArgs> ChildClick;
        /// <summary>
        /// Adapter and Count stay those of the plain list (null and 0), unlike Android, where
        /// setAdapter wraps the expandable adapter as the list's adapter. An earlier adapter's
        /// observer is not unregistered.
        /// </summary>
        public void SetAdapter(IExpandableListAdapter adapter) { m_Exp = adapter; adapter.RegisterDataSetObserver(new GroupObserver(this)); DataChanged(); }
        public void SetOnChildClickListener(IOnChildClickListener l) => m_ChildListener = l;

        internal override void Populate()
        {
            RemoveAllViews();
            if (m_Exp == null) return;
            for (int g = 0; g < m_Exp.GroupCount; g++)
            {
                int group = g;
                View gv = m_Exp.GetGroupView(g, m_Expanded.Contains(g), null, this);
                gv.Click += (s, e) => ClickGroup(gv, group);
                AddView(gv);
                if (!m_Expanded.Contains(g)) continue;
                int n = m_Exp.GetChildrenCount(g);
                for (int c = 0; c < n; c++)
                {
                    int child = c;
                    View cv = m_Exp.GetChildView(g, c, c == n - 1, null, this);
                    if (m_Exp.IsChildSelectable(g, c)) cv.Click += (s, e) => ClickChild(cv, group, child);
                    AddView(cv);
                }
            }
        }

        void ClickGroup(View v, int group)
        {
            if (!m_Expanded.Remove(group)) m_Expanded.Add(group);
            DataChanged();
        }

        void ClickChild(View v, int group, int child)
        {
            long id = m_Exp.GetChildId(group, child);
            m_ChildListener?.OnChildClick(this, v, group, child, id);
            ChildClick?.Invoke(this, new ChildClickEventArgs(true, this, v, group, child, id));
        }

        class GroupObserver : DataSetObserver
        {
            readonly ExpandableListView m_View;
            public GroupObserver(ExpandableListView v) { m_View = v; }
            public override void OnChanged() => m_View.DataChanged();
        }

        public partial interface IOnChildClickListener : IJavaObject { bool OnChildClick(ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id); }
        public partial class ChildClickEventArgs : EventArgs
        {
            public ChildClickEventArgs(bool handled, ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id) { Handled = handled; Parent = parent; ClickedView = clickedView; GroupPosition = groupPosition; ChildPosition = childPosition; Id = id; }
            public bool Handled { get; set; }
            public ExpandableListView Parent { get; }
            public View ClickedView { get; }
            public int GroupPosition { get; }
            public int ChildPosition { get; }
            public long Id { get; }
        }
    }

    public abstract partial class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        protected AbsSpinner(Context context) : base(context) { }
        protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AbsSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        internal override bool SelectsOnLayout => true;
        public override View SelectedView => GetChildAt(0);
        public void SetSelection(int position, bool animate) => SetSelection(position);
        /// <summary>Shows the selected item only, as the closed spinner does.</summary>
        internal override void Populate()
        {
            RemoveAllViews();
            if (SelectedItemPosition >= 0 && SelectedItemPosition < Count) AddView(m_Adapter.GetView(SelectedItemPosition, null, this));
        }
    }

    /// <summary>A spinner; PerformClick opens its list (the device host shows it and picks an item with SetSelection).</summary>
    public partial class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, SpinnerMode mode) : base(context) { Mode = mode; }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr, SpinnerMode mode) : base(context, attrs) { Mode = mode; }
        protected Spinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public SpinnerMode Mode { get; } = SpinnerMode.Dropdown;
        public string Prompt { get; set; }
        public bool IsDropDownShowing { get; internal set; }
        public override bool PerformClick() { IsDropDownShowing = Count > 0; return true; }
        /// <summary>Picks item position from the open list, as a tap on it does.</summary>
        public void PickItem(int position) { IsDropDownShowing = false; SetSelection(position); }
    }

    public partial class Gallery : AbsSpinner
    {
        public Gallery(Context context) : base(context) { }
        public Gallery(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public new partial class LayoutParams : ViewGroup.LayoutParams { public LayoutParams(int width, int height) : base(width, height) { } }
    }
}
