// Stand-in for AndroidX DrawerLayout: drawers that open and close, told to the drawer listeners.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.DrawerLayout.Widget
{
    /// <summary>A layout with drawers (children with a gravity) that open and close, telling the drawer listeners.</summary>
    public partial class DrawerLayout : ViewGroup
    {
        readonly HashSet<View> m_Open = new HashSet<View>();
        readonly List<IDrawerListener> m_Listeners = new List<IDrawerListener>();
        public DrawerLayout(Context context) : base(context) { }
        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public void AddDrawerListener(IDrawerListener l) => m_Listeners.Add(l);
        public void RemoveDrawerListener(IDrawerListener l) => m_Listeners.Remove(l);
        /// <summary>The drawer for a gravity: the first child after the content (Left/Start the first, Right/End the last).</summary>
        View Drawer(int gravity) => ChildCount < 2 ? null : (gravity & 5) == 5 ? GetChildAt(ChildCount - 1) : GetChildAt(1);
        public bool IsDrawerOpen(View drawer) => m_Open.Contains(drawer);
        public bool IsDrawerOpen(int gravity) => Drawer(gravity) is View d && m_Open.Contains(d);
        public void OpenDrawer(View drawer) { if (m_Open.Add(drawer)) foreach (var l in m_Listeners.ToArray()) l.OnDrawerOpened(drawer); }
        public void OpenDrawer(int gravity) { if (Drawer(gravity) is View d) OpenDrawer(d); }
        public void CloseDrawer(View drawer) { if (m_Open.Remove(drawer)) foreach (var l in m_Listeners.ToArray()) l.OnDrawerClosed(drawer); }
        public void CloseDrawer(int gravity) { if (Drawer(gravity) is View d) CloseDrawer(d); }

        public partial interface IDrawerListener : IJavaObject
        {
            void OnDrawerClosed(View drawerView);
            void OnDrawerOpened(View drawerView);
            void OnDrawerSlide(View drawerView, float slideOffset);
            void OnDrawerStateChanged(int newState);
        }
    }
}
