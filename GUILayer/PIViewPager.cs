using Android.Views;
using AndroidX.ViewPager.Widget;

namespace GUILayer
{
    /// <summary>
    /// Wrapper of a ViewPager or ELViewPager.
    /// </summary>
    public class PIViewPager : PIControl
    {
        private ViewPager pViewPager => pView as ViewPager;

        /// <summary>
        /// The page to go back to; kept by the form.
        /// </summary>
        public int pi4LastPageItem { get; set; }

        private PIViewPager(PIForm parent, View view) : base(parent, view)
        {
        }

        public void SetCurrentItem(int i4Item, bool bSmoothScroll) => pViewPager.SetCurrentItem(i4Item, bSmoothScroll);

        public int GetCurrentItem() => pViewPager.CurrentItem;

        public void SetAdapter(MainPagerAdapter adapter) => pViewPager.Adapter = adapter;

        /// <summary>
        /// Only an ELViewPager can lock swiping; a plain ViewPager always pages.
        /// </summary>
        public void SetPagingEnabled(bool bEnabled) => (pView as ELViewPager)?.setPagingEnabled(bEnabled);
    }
}
