/*
 * A Button that keeps the context it was created with and carries a string property,
 * psClick_Method; each constructor passes its arguments to the matching Button constructor.
 */
using Android.Widget;
using Android.Content;
using Java.Lang;
using Android.Text;
using static Android.Views.ViewGroup;
using Android.Views;
using Android.App;
using Android.Views.InputMethods;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;

namespace GUILayer
{
    public class ELButton : Button
    {

        Context mContext;

        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        public string psClick_Method { get; set; }

        public ELButton(Context context) : base(context)
        {
            mContext = context;
        }

        public ELButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            mContext = context;
        }

        public ELButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            mContext = context;
        }

        public ELButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            mContext = context;
        }
    }
}
