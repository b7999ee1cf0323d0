// Stand-in for Android.Views.Window, IWindowManager, Display and the options menu (IMenu, IMenuItem, MenuInflater
// filling it from Resources/menu XML).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Views
{
    [Flags] public enum SoftInput { StateUnspecified = 0, StateUnchanged = 1, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48 }
    public enum WindowFeatures { NoTitle = 1, ActionBar = 8 }

    public partial class Window : Java.Lang.Object
    {
        readonly FrameLayout m_Decor;
        public Window(Context context) { Context = context; m_Decor = new FrameLayout(context) { Id = Android.Resource.Id.Content, LayoutParameters = new ViewGroup.LayoutParams(-1, -1), m_WindowRoot = true }; }
        public Context Context { get; }
        /// <summary>The window's root; its one child is the content view.</summary>
        public View DecorView => m_Decor;
        public SoftInput SoftInputMode { get; private set; }
        public IWindowManager WindowManager => new WindowManagerImpl(Context);
        /// <summary>
        /// Only stored; nothing resizes or pans here, unlike Android, which applies the mode to the
        /// window.
        /// </summary>
        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
        /// <summary>
        /// The view is moved out of any parent it already has, unlike Android, which throws when
        /// the view still has a parent. The view's own layout params are kept, whereas Android's
        /// setContentView(view) always fills the window.
        /// </summary>
        public void SetContentView(View view) { m_Decor.RemoveAllViews(); if (view.Parent is ViewGroup p) p.RemoveView(view); m_Decor.AddView(view, view.LayoutParameters ?? new ViewGroup.LayoutParams(-1, -1)); }
        public void SetContentView(int layoutResID) => SetContentView(LayoutInflater.From(Context).Inflate(layoutResID, null));
        public void AddContentView(View view, ViewGroup.LayoutParams lp) => m_Decor.AddView(view, lp);
        public View FindViewById(int id) => m_Decor.FindViewById(id);
        // The window goes with its destroyed activity, and its views are detached.
        internal void Detach() { if (!m_Decor.m_WindowRoot) return; m_Decor.m_WindowRoot = false; m_Decor.DispatchAttached(false); }
    }

    internal class WindowManagerImpl : Java.Lang.Object, IWindowManager
    {
        readonly Context m_Context;
        public WindowManagerImpl(Context c) { m_Context = c; }
        public Display DefaultDisplay => new Display(m_Context);
    }

    public partial interface IWindowManager : IJavaObject { Display DefaultDisplay { get; } }

    /// <summary>The screen, as large as the context's display metrics say.</summary>
    public partial class Display : Java.Lang.Object
    {
        readonly Context m_Context;
        internal Display(Context context) { m_Context = context; }
        DisplayMetrics Metrics => m_Context.Resources.DisplayMetrics;
        public int Width => Metrics.WidthPixels;
        public int Height => Metrics.HeightPixels;
        public void GetMetrics(DisplayMetrics outMetrics)
        {
            DisplayMetrics m = Metrics;
            // Only these four fields are copied; ScaledDensity, Xdpi and Ydpi keep their old
            // values, whereas Android fills them all.
            outMetrics.WidthPixels = m.WidthPixels; outMetrics.HeightPixels = m.HeightPixels; outMetrics.Density = m.Density; outMetrics.DensityDpi = m.DensityDpi;
        }
    }

    public partial interface IMenuItem : IJavaObject { int ItemId { get; } }
    public partial interface IMenu : IJavaObject { int Size(); IMenuItem GetItem(int index); }

    /// <summary>An options menu in memory (the device host lists and picks its items).</summary>
    public partial class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<Item> m_Items = new List<Item>();
        public int Size() => m_Items.Count;
        public IMenuItem GetItem(int index) => m_Items[index];

        internal class Item : Java.Lang.Object, IMenuItem
        {
            public int ItemId { get; set; }
            public string Title;
            public bool Visible;
            public override string ToString() => Title;
        }
    }

    /// <summary>Fills a menu from Resources/menu/&lt;name&gt;.xml (item id, title, visible; groups flattened).</summary>
    public partial class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context) { }
        public void Inflate(int menuRes, IMenu menu)
        {
            foreach (XElement e in XDocument.Load(AppResources.File(menuRes)).Root.Descendants().Where(d => d.Name.LocalName == "item"))
            {
                var a = new XmlAttributeSet(e);
                ((Android.Views.Menu)menu).m_Items.Add(new Android.Views.Menu.Item { ItemId = AppResources.Ref(a["id"]), Title = AppResources.Text(a["title"]), Visible = a["visible"] != "false" });
            }
        }
    }
}
