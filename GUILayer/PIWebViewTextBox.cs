/*
 * Wraps a TextView for plain or simple HTML text. pHtmlText renders markup through Html.FromHtml,
 * and pColor converts between System.Drawing.Color and Android's text colour.
 */
using System.Drawing;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Color = Android.Graphics.Color;

namespace GUILayer
{
    public class PIWebViewTextBox : PIControl
    {
        private TextView pLabel { get { return pView as TextView; } }

        protected PIWebViewTextBox(PIForm parent, View v) : base(parent, v) { }

        public string pText
        {
            get { return pLabel.Text; }
            set { pLabel.Text = value; }
        }

        /// <summary>
        /// Only makes the view focusable, including in touch mode; it does not request focus.
        /// </summary>
        public void SetFocus()
        {
            pLabel.Focusable = true;
            pLabel.FocusableInTouchMode = true;
        }
        
        /// <summary>
        /// TextSize reads back in pixels, while setting it uses scaled pixels, so a get after a set
        /// can differ by the display's scale factor.
        /// </summary>
        public float pSetFontSize
        {
            get { return pLabel.TextSize; }
            set { pLabel.TextSize = value; }
        }

        public string pHtmlText
        {
            // Reading returns the plain rendered text, not the markup that was set.
            get { return pLabel.Text; }
            set { pLabel.TextFormatted = Html.FromHtml(value) as Java.Lang.ICharSequence; }
        }

        public string pLocalizeText { set { pLabel.Text = PIResources.GetStringResource(value); } }

        public System.Drawing.Color pColor
        {
            get { return System.Drawing.Color.FromArgb(pLabel.CurrentTextColor); }
            // ToArgb packs alpha, red, green and blue into one int in the same order Android's
            // Color expects.
            set { pLabel.SetTextColor(new Color(value.ToArgb())); }
        }

    }
}
