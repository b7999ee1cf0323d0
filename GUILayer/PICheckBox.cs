/*
 * Wraps an Android CheckBox as a PIControl and exposes its checked state. PIControl.FromView
 * builds it through the private (PIForm, View) constructor.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;

namespace GUILayer
{
    public class PICheckBox : PIControl
    {
        /// <summary>
        /// The stored view cast to CheckBox. FromView only hands a CheckBox, or a subclass of one,
        /// to this wrapper.
        /// </summary>
        CheckBox pCheckBox => pView as CheckBox;


        //--------------------------------------------------------- F U N C T I O N ---------------------------------------------------------
        /// <summary>
        ///     [FUNC] CheckBox Generator
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="cb"></param>
        private PICheckBox(PIForm parent, View cb)
            : base(parent, cb)
        {
        }


        /// <summary>
        /// Reads and writes the native widget's Checked directly, so the value always matches what
        /// the widget shows.
        /// </summary>
        public bool pChecked
        {
            get
            {
                {
                    return pCheckBox.Checked;
                }
            }
            set
            {
                {
                    pCheckBox.Checked = value;
                }
            }
        }
    }
}
