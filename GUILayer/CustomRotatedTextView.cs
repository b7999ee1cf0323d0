/*
 * A text view that turns its canvas 45 degrees clockwise around the top-left corner before the
 * normal text drawing, so its text renders diagonally.
 */
using Android.Content;
using Android.Views;
using Android.Widget;

namespace GUILayer
{
    public class CustomRotatedTextView : TextView
    {
        public CustomRotatedTextView(Context context)
            : base(context)
        {
           
        }

        protected override void OnDraw(Android.Graphics.Canvas canvas)
        {
            canvas.Rotate(45);
            base.OnDraw(canvas);
        }
    }
}
