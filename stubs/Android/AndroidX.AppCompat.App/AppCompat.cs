// Stand-in for AndroidX.AppCompat.App: the compat activity (an Activity with a support action bar and the
// intent-sender start) and the drawer toggle of the action bar.
using System;
using Android.App;
using Android.Content;
using Android.Runtime;

namespace AndroidX.AppCompat.App
{
    public partial class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        ActionBar m_actionBar;
        public AppCompatActivity() { }
        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public ActionBar SupportActionBar => m_actionBar ?? (m_actionBar = new ActionBar());
        // The intent behind the sender starts as for StartActivityForResult.
        public void StartIntentSenderForResult(IntentSender intent, int requestCode, Intent fillInIntent, ActivityFlags flagsMask, ActivityFlags flagsValues, int extraFlags)
        {
            if (intent?.m_intent == null) throw new IntentSender.SendIntentException();
            StartActivityForResult(intent.m_intent, requestCode);
        }
    }

    public partial class ActionBar : Java.Lang.Object { }

    // Ties the home button of the action bar to a drawer: the home item opens or closes the drawer.
    public partial class ActionBarDrawerToggle : Java.Lang.Object, AndroidX.DrawerLayout.Widget.DrawerLayout.IDrawerListener
    {
        AndroidX.DrawerLayout.Widget.DrawerLayout m_drawer;
        protected ActionBarDrawerToggle() { }
        public ActionBarDrawerToggle(Activity activity, AndroidX.DrawerLayout.Widget.DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes) { m_drawer = drawerLayout; }
        // The indicator shows whether the drawer is open; there is no indicator to draw here.
        public void SyncState() { }
        public void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) => SyncState();
        public bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            if (item == null || item.ItemId != Android.Resource.Id.Home || m_drawer == null) return false;
            const int start = 8388611;
            if (m_drawer.IsDrawerOpen(start)) m_drawer.CloseDrawer(start); else m_drawer.OpenDrawer(start);
            return true;
        }
        public virtual void OnDrawerClosed(Android.Views.View drawerView) { }
        public virtual void OnDrawerOpened(Android.Views.View drawerView) { }
        public virtual void OnDrawerSlide(Android.Views.View drawerView, float slideOffset) { }
        public virtual void OnDrawerStateChanged(int newState) { }
    }
}
