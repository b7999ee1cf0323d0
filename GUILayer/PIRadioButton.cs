/*
 * Two thin wrappers: PIRadioButton exposes a radio button's checked state and view id, and
 * PIRadioButtonGroup reports which child is checked. Callers compare pRadioCheckedId with a
 * button's pId.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace GUILayer
{
    public class PIRadioButton : PIControl
    {
        private RadioButton pRadioButton { get { return pView as RadioButton; } }
        private PIRadioButton(PIForm parent, View cb) : base(parent, cb) { }
        public bool pChecked
        {
            get { return pRadioButton.Checked; }
            set { pRadioButton.Checked = value; }
        }
        public int pId { get { return pRadioButton.Id; } }
    }

    public class PIRadioButtonGroup : PIControl
    {
        private RadioGroup pRadioGroup { get { return pView as RadioGroup; } }

        private PIRadioButtonGroup(PIForm parent, View cb) : base(parent, cb) { }

        /// <summary>
        /// Returns -1 when no button in the group is checked, as RadioGroup does.
        /// </summary>
        public int pRadioCheckedId{ get { return pRadioGroup.CheckedRadioButtonId; } }
    }

}//namespace GUILayer
