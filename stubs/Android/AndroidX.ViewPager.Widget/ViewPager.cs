// Stand-in for AndroidX ViewPager: every page the PagerAdapter makes (InstantiateItem) is a child; one is shown.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.ViewPager.Widget
{
    /// <summary>Holds every page the adapter makes (as children) and shows the current one.</summary>
    public partial class ViewPager : ViewGroup
    {
        PagerAdapter m_Adapter;
        readonly List<Java.Lang.Object> m_Items = new List<Java.Lang.Object>();
        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<PageScrolledEventArgs> PageScrolled;
        public int CurrentItem { get; private set; }

        public PagerAdapter Adapter
        {
            get => m_Adapter;
            set
            {
                if (m_Adapter != null) { m_Adapter.m_Pagers.Remove(this); for (int i = 0; i < m_Items.Count; i++) m_Adapter.DestroyItem(this, i, m_Items[i]); m_Items.Clear(); }
                m_Adapter = value; CurrentItem = 0;
                if (value != null) { value.m_Pagers.Add(this); DataSetChanged(); }
            }
        }

        /// <summary>Drops the pages the adapter no longer has (PositionNone) and makes the missing ones.</summary>
        internal void DataSetChanged()
        {
            for (int i = m_Items.Count - 1; i >= 0; i--)
                if (m_Adapter.GetItemPosition(m_Items[i]) == PagerAdapter.PositionNone) { m_Adapter.DestroyItem(this, i, m_Items[i]); m_Items.RemoveAt(i); }
            for (int i = m_Items.Count; i < m_Adapter.Count; i++) m_Items.Add(m_Adapter.InstantiateItem(this, i));
            if (CurrentItem >= m_Adapter.Count) CurrentItem = Math.Max(0, m_Adapter.Count - 1);
        }

        /// <summary>The child that shows the current page.</summary>
        public View CurrentPage => CurrentItem < m_Items.Count ? m_Children.FirstOrDefault(c => m_Adapter.IsViewFromObject(c, m_Items[CurrentItem])) : null;

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (m_Adapter == null || m_Adapter.Count == 0) return;
            item = Math.Max(0, Math.Min(item, m_Adapter.Count - 1));
            CurrentItem = item;
            PageScrolled?.Invoke(this, new PageScrolledEventArgs(item, 0, 0));
        }

        public virtual bool CanScrollHorizontally(int direction) => m_Adapter != null && (direction < 0 ? CurrentItem > 0 : CurrentItem < m_Adapter.Count - 1);

        public partial class PageScrolledEventArgs : EventArgs
        {
            public PageScrolledEventArgs(int position, float positionOffset, int positionOffsetPixels) { Position = position; PositionOffset = positionOffset; PositionOffsetPixels = positionOffsetPixels; }
            public int Position { get; } public float PositionOffset { get; } public int PositionOffsetPixels { get; }
        }
    }

    public abstract partial class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1, PositionNone = -2;
        internal readonly List<ViewPager> m_Pagers = new List<ViewPager>();
        protected PagerAdapter() { }
        public abstract int Count { get; }
        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new NotSupportedException("Required method instantiateItem was not overridden");
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => throw new NotSupportedException("Required method destroyItem was not overridden");
        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
        public virtual void NotifyDataSetChanged() { foreach (ViewPager p in m_Pagers.ToArray()) p.DataSetChanged(); }
    }
}
