using System;
using System.Collections;

using Java.Lang;

using Android.Views;

using AndroidX.ViewPager.Widget;

using Object = Java.Lang.Object;

namespace GUILayer
{
    /// <summary>
    /// Pager adapter over a list of views kept in memory; a page's object is its view.
    /// </summary>
    public class MainPagerAdapter : PagerAdapter
    {
        ArrayList views = new ArrayList();

        public MainPagerAdapter() : base()
        {
        }

        public override int Count
        {
            get
            {
                return views.Count;
            }
        }

        public override int GetItemPosition(Object @object)
        {
            // PositionNone makes the pager drop pages whose view is no longer listed.
            int index = views.IndexOf((View)@object);

            if (index == -1)
                return PositionNone;
            else
                return index;
        }

        public override Object InstantiateItem(ViewGroup container, int position)
        {
            View v = (View)views[position];
            container.AddView(v);

            return v;
        }

        public override void DestroyItem(ViewGroup container, int position, Object @object)
        {
            container.RemoveView((View)views[position]);
        }

        public int addView(View v)
        {
            return addView(v, views.Count);
        }

        public int addView(View v, int position)
        {
            // Always appends; the position argument is only echoed back.
            views.Add(v);
            NotifyDataSetChanged();
            return position;
        }


        public int removeView(ViewPager pager, View v)
        {
            // An unknown view gives index -1, and RemoveAt then throws.
            return removeView(pager, views.IndexOf(v));

        }

        public int removeView(ViewPager pager, int position)
        {
            // ViewPager doesn't have a delete method; the closest is to set the adapter    
            // again.  When doing so, it deletes all its views.  Then we can delete the view    
            // from from the adapter and finally set the adapter to the pager again.  Note    
            // that we set the adapter to null before removing the view from "views" - that's    
            // because while ViewPager deletes all its views, it will call destroyItem which    
            // will in turn cause a null pointer ref.    
            pager.Adapter = null;
            views.RemoveAt(position);
            // Setting the adapter again makes the pager rebuild its pages from the shortened list.
            pager.Adapter = this;

            return position;
        }

        public View getView(int position)
        {
            return (View)views[position];
        }

        public override bool IsViewFromObject(View view, Object @object)
        {
            // Works because InstantiateItem returns the view itself as the page object.
            return view == @object;
        }
    }
}
