/*
 * Declares an internal GalleryAdapter class that holds no state and does nothing beyond
 * construction.
 */
using Android.Runtime;
using Android.Widget;
using Android.Content;
using GUILayer;
using Android.Graphics;
using Android.Util;
using AndroidX.ViewPager.Widget;

namespace CoreForms
{
    internal class GalleryAdapter
    {
        public GalleryAdapter()
        {
        }
    }
}
