/*
 * Wraps an Android ViewSwitcher view as a control of a PIForm.
 */
using Android.Views;

namespace GUILayer
{
    /// <summary>
    /// Wrapper of a ViewSwitcher.
    /// </summary>
    public class PIViewSwitcher : PIControl
    {
        private PIViewSwitcher(PIForm parent, View view) : base(parent, view)
        {
        }

        /// <summary>
        /// Casts pView, so any other view type throws InvalidCastException.
        /// </summary>
        public void ShowNext() => ((Android.Widget.ViewSwitcher)pView).ShowNext();
    }
}
