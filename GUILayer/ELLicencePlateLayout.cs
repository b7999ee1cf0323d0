/*
 * A LinearLayout whose constructors only pass their arguments to the base view; its content is
 * chosen afterwards by calling Initalize with one of three layout types, which hands off to the
 * matching builder method.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Java.Util;
using Android.Runtime;
using Android.App;

namespace GUILayer
{
    public partial class ELLicencePlateLayout : LinearLayout
    {
        public ELLicencePlateLayout(Context context) : base(context)
        {

        }
        public ELLicencePlateLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
        public ELLicencePlateLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }
        public ELLicencePlateLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }
        /// <summary>
        /// Selects what Initalize builds; the values start at 1, so
        /// default(ELicencePlateLayoutType), which is 0, matches no case.
        /// </summary>
        public enum ELicencePlateLayoutType
        {
            COUNTRY = 1,
            PLATE = 2,
            MANUELL = 3
        }        
        public void Initalize(ELicencePlateLayoutType type)
        {
            switch (type)
            {
                case ELicencePlateLayoutType.COUNTRY:
                    AddCountryLayout();
                    break;
                case ELicencePlateLayoutType.PLATE:
                    AppPlateLayout();
                    break;
                case ELicencePlateLayoutType.MANUELL:
                    AddManuellLayout();
                    break;
                // Any value outside the three members, such as 0 or a cast integer, leaves the
                // layout unchanged.
                default:
                    break;
            }
        }
    }
}
