// Stand-in for AndroidX RecyclerView: one item view per position, made by OnCreateViewHolder and OnBindViewHolder.
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public partial class RecyclerView : ViewGroup
    {
        Adapter m_Adapter;
        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool HasFixedSize { get; set; }
        public LayoutManager GetLayoutManager() => m_Layout;
        LayoutManager m_Layout;
        public void SetLayoutManager(LayoutManager layout) => m_Layout = layout;
        public Adapter GetAdapter() => m_Adapter;
        public void SetAdapter(Adapter adapter) { m_Adapter?.m_Views.Remove(this); m_Adapter = adapter; adapter?.m_Views.Add(this); Populate(); }

        /// <summary>One holder per item, created and bound by the adapter, its ItemView as a child.</summary>
        internal void Populate()
        {
            RemoveAllViews();
            if (m_Adapter == null) return;
            // Every position gets its own holder, created and bound at once, and none is ever
            // recycled, unlike AndroidX, which binds only the rows that fit on screen and reuses
            // their holders.
            for (int i = 0; i < m_Adapter.ItemCount; i++)
            {
                ViewHolder vh = m_Adapter.OnCreateViewHolder(this, m_Adapter.GetItemViewType(i));
                vh.AdapterPosition = i;
                m_Adapter.OnBindViewHolder(vh, i);
                AddView(vh.ItemView);
            }
        }

        public abstract partial class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> m_Views = new List<RecyclerView>();
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;
            public void NotifyDataSetChanged() { foreach (var v in m_Views.ToArray()) v.Populate(); }
        }

        public abstract partial class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView; }
            public View ItemView { get; }
            public int AdapterPosition { get; internal set; } = -1;
        }

        public abstract partial class LayoutManager : Java.Lang.Object { }
    }

    public partial class GridLayoutManager : RecyclerView.LayoutManager { public GridLayoutManager(Context context, int spanCount) { SpanCount = spanCount; } public int SpanCount { get; } }
}
