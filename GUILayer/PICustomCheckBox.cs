/*
 * Exposes a CheckBox's checked state and label. pLocalizedText treats its value as a resource key
 * and shows the string PIResources resolves for it, while pText shows the value as given.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Net;

namespace GUILayer
{
    public class PICustomCheckBox : PIControl
    {
        private CheckBox pCheckBox { get { return pView as CheckBox; } }
        private PICustomCheckBox(PIForm parent, View cb) : base(parent, cb) { }
        public bool pChecked
        {
            get { return pCheckBox.Checked; }
            set { pCheckBox.Checked = value; }
        }
        
        public string pLocalizedText { set { pCheckBox.Text = PIResources.GetStringResource(value); } }
        public string pText { set { pCheckBox.Text = value; } }
    }
}
