// Stand-in for the view side of Android.App.Activity and Dialog: their window, content view, views by id, menus.
using Android.Views;

namespace Android.App
{
    // The view side of Activity.
    public partial class Activity
    {
        Window m_Window;
        Android.Views.Menu m_OptionsMenu;
        public virtual Window Window => m_Window ?? (m_Window = new Window(this));
        public virtual void SetContentView(int layoutResID) => Window.SetContentView(layoutResID);
        public virtual void SetContentView(View view) => Window.SetContentView(view);
        public View FindViewById(int id) => Window.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public virtual LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public virtual MenuInflater MenuInflater => new MenuInflater(this);
        public bool RequestWindowFeature(WindowFeatures featureId) => true;
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        /// <summary>The options menu, created through OnCreateOptionsMenu on first use (the device host lists it).</summary>
        public IMenu OptionsMenu { get { if (m_OptionsMenu == null) { m_OptionsMenu = new Android.Views.Menu(); OnCreateOptionsMenu(m_OptionsMenu); } return m_OptionsMenu; } }
    }
}

namespace Android.App
{
    // The view side of Dialog (its window holds the content view).
    public partial class Dialog
    {
        Window m_Window;
        public Window Window => m_Window ?? (m_Window = new Window(Context));
        public void SetContentView(int layoutResID) => Window.SetContentView(layoutResID);
        public void SetContentView(View view) => Window.SetContentView(view);
        public void AddContentView(View view, ViewGroup.LayoutParams lp) => Window.AddContentView(view, lp);
        public View FindViewById(int id) => Window.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
    }
}
