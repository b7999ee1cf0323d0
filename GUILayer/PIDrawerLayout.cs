/*
 * Drives an Android DrawerLayout, opening, closing or querying the sliding drawer identified by a
 * list control's view, whether that control is a PIListView or a PILayoutBurgerList.
 */
using Android.Views;
using Android.Runtime;
using AndroidX.DrawerLayout.Widget;

namespace GUILayer
{
    // wrapper class for the burger menu drawer

    public class PIDrawerLayout : PIControl
    {
        protected PIDrawerLayout(PIForm parent, View v) : base(parent, v)
        {
           
        }
        /// <summary>
        /// Null when the wrapped view is not a DrawerLayout. The list view passed to the methods
        /// below must be one of this layout's drawer children, or DrawerLayout rejects it.
        /// </summary>
        DrawerLayout pDrawerLayout { get { return this.pView as DrawerLayout; } }

        public bool IsBurgerOpen(PIListView list)
        {
            return pDrawerLayout.IsDrawerOpen(list.pView);
        }

        public void CloseBurger(PIListView list)
        {
            pDrawerLayout.CloseDrawer(list.pView);
        }

        public void OpenBurger(PIListView list)
        {
            pDrawerLayout.OpenDrawer(list.pView);
        }

        public bool IsBurgerOpen(PILayoutBurgerList list)
        {
            return pDrawerLayout.IsDrawerOpen(list.pView);
        }

        public void CloseBurger(PILayoutBurgerList list)
        {
            pDrawerLayout.CloseDrawer(list.pView);
        }

        public void OpenBurger(PILayoutBurgerList list)
        {
            pDrawerLayout.OpenDrawer(list.pView);
        }
    }
}
