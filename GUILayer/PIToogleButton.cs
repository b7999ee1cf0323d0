/*
 * Wraps a ToggleButton and exposes its text, checked state and tag. pLocalizeText shows the string
 * PIResources resolves for a key.
 */
using Android.Graphics;
using Android.Runtime;
using Android.Widget;
using Android.Content;
using Android.Media;
using Android.Views;

namespace GUILayer
{
    public class PIToogleButton : PIControl
    {
        private ToggleButton pButton { get { return pView as ToggleButton; } }
        private PIToogleButton(PIForm parent, View btn) : base(parent, btn) { }
        public string pText
        {
            get { return pButton.Text; }
            set { pButton.Text = value; }
        }
        public string pLocalizeText { set { pButton.Text = PIResources.GetStringResource(value); } }
        /// <summary>
        /// Calls ToString on Tag directly, so a button without a tag throws a
        /// NullReferenceException.
        /// </summary>
        public string pTabButtonTag { get { return pButton.Tag.ToString(); } }
        public bool pChecked
        {
            get { return pButton.Checked; }
            set { pButton.Checked = value; }
        }
    }
}
