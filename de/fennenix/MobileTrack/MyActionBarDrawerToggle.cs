using AndroidX.AppCompat.App;

namespace de.fennenix.MobileTrack
{
    /// <summary>
    /// The drawer toggle of the burger screens. The activities hold it in mDrawerToggle and pass
    /// configuration changes, menu clicks and state syncs on to it.
    /// </summary>
    public class MyActionBarDrawerToggle : ActionBarDrawerToggle
    {
    }
}
