/*
 * Wraps a FrameLayout whose background can be set to red or green. Both properties are write-only
 * and ignore the assigned string, so any value, even null, applies the colour the property names.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace GUILayer
{
    public class PIFrameLayout : PIControl
    {
        private FrameLayout pFrameLayout { get { return pView as FrameLayout; } }
        private PIFrameLayout(PIForm parent, View btn) : base(parent, btn) { }
        
        public string pRedBackgroundColor
        {
            set { pFrameLayout.SetBackgroundColor(Color.Red); }
        }

        public string pGreenBackgroundColor
        {
            set { pFrameLayout.SetBackgroundColor(Color.Green); }
        }
    }
}
