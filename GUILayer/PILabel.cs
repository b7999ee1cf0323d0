/*
 * Wraps an Android TextView as a PIControl for plain, HTML or resource-looked-up text, text
 * colour, focusability and a text-change callback.
 */
using System;
using Android.Text;
using Android.Graphics;
using Android.Widget;
using Java.Lang;

namespace GUILayer
{
    public class PILabel : PIControl
    {
        private TextView pLabel { get { return this.pView as TextView; } }
        protected PILabel(PIForm parent, Android.Views.View v)
            : base(parent, v)
        {

        }

        public string pText 
        {
            set { pLabel.Text = value; }
            get { return pLabel.Text; }
        }

        public void SetFocus()
        {
            // A plain TextView is usually not focusable in touch mode; RequestFocus relies on this
            // having been called.
            this.pLabel.Focusable = true;
            this.pLabel.FocusableInTouchMode = true;
        }

        public void RequestFocus()
        {
            this.pLabel.RequestFocus();
        }

        public string pHtmlText
        {
            set { pLabel.TextFormatted = Android.Text.Html.FromHtml(value); }
            // Returns the displayed text, so the HTML markup that was set does not come back, only
            // the rendered characters.
            get { return pLabel.Text; }
        }

        public string pLocalizeText
        {
            set { pLabel.Text = PIResources.GetStringResource(value); }
        }

        public void SetHTMLBackgroundColor(string html)
        {
            // Sets the text colour from a colour string such as #RRGGBB; ParseColor throws on
            // strings it cannot parse.
            pLabel.SetTextColor(Color.ParseColor(html));
        }

        public System.Drawing.Color pColor
        {
            // Both directions pass through a packed 32-bit ARGB int, so alpha is kept.
            get { return System.Drawing.Color.FromArgb(pLabel.CurrentTextColor); }
            set { pLabel.SetTextColor(new Android.Graphics.Color(value.ToArgb())); }
        }

        public void SetOnTextChangedListener(System.Action onTextChangedAction)
        {
            // Each call adds another watcher, and earlier ones stay attached.
            pLabel.AddTextChangedListener(new MyTextWatcher(onTextChangedAction));
        }

        public static PILabel pPILabel(PIForm parent, TextView txtView, bool v)
        {
            return new PILabel(parent, txtView);
        }
    }
}
