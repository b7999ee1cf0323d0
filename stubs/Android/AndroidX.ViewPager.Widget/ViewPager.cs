// Stand-in for AndroidX ViewPager: the current page and its neighbours (Android's default offscreen page limit, 1) are
// made by the PagerAdapter (InstantiateItem) as children; the others are given back to it (DestroyItem). One is shown.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.ViewPager.Widget
{
    /// <summary>Holds the current page and its neighbours (as children, made by the adapter) and shows the current one.</summary>
    public partial class ViewPager : ViewGroup
    {
        const int OffscreenPageLimit = 1;
        PagerAdapter m_Adapter;
        readonly List<Java.Lang.Object> m_Items = new List<Java.Lang.Object>(); // by position; null: not made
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
                if (m_Adapter != null) { m_Adapter.m_Pagers.Remove(this); for (int i = 0; i < m_Items.Count; i++) if (m_Items[i] != null) m_Adapter.DestroyItem(this, i, m_Items[i]); m_Items.Clear(); }
                m_Adapter = value; CurrentItem = 0;
                if (value != null) { value.m_Pagers.Add(this); DataSetChanged(); }
            }
        }

        /// <summary>Drops the pages the adapter no longer has (PositionNone), then makes and drops pages around the current one.</summary>
        internal void DataSetChanged()
        {
            for (int i = m_Items.Count - 1; i >= 0; i--)
                if (m_Items[i] != null && m_Adapter.GetItemPosition(m_Items[i]) == PagerAdapter.PositionNone) { m_Adapter.DestroyItem(this, i, m_Items[i]); m_Items.RemoveAt(i); }
            while (m_Items.Count < m_Adapter.Count) m_Items.Add(null);
            if (CurrentItem >= m_Adapter.Count) CurrentItem = Math.Max(0, m_Adapter.Count - 1);
            Populate();
        }

        /// <summary>Gives back the pages beyond the offscreen page limit and makes the missing ones within it.</summary>
        void Populate()
        {
            for (int i = 0; i < m_Items.Count; i++)
                if (m_Items[i] != null && Math.Abs(i - CurrentItem) > OffscreenPageLimit) { m_Adapter.DestroyItem(this, i, m_Items[i]); m_Items[i] = null; }
            for (int i = Math.Max(0, CurrentItem - OffscreenPageLimit); i <= CurrentItem + OffscreenPageLimit && i < m_Items.Count; i++)
                if (m_Items[i] == null) m_Items[i] = m_Adapter.InstantiateItem(this, i);
        }

        /// <summary>The child that shows the current page.</summary>
        public View CurrentPage => CurrentItem < m_Items.Count && m_Items[CurrentItem] != null ? m_Children.FirstOrDefault(c => m_Adapter.IsViewFromObject(c, m_Items[CurrentItem])) : null;

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (m_Adapter == null || m_Adapter.Count == 0) return;
            item = Math.Max(0, Math.Min(item, m_Adapter.Count - 1));
            CurrentItem = item;
            Populate();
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
