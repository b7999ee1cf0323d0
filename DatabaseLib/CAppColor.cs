/*
 * Stores one row of colour settings as strings next to two integer fields, under an
 * auto-incremented key; it has no behaviour and is only read and written through SQLite-net
 * mapping.
 */
using System;
using SQLite;

namespace DatabaseLib
{
    [Serializable]
    public class CAppColor
    {
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }

        public int pi4OuId { get; set; }

        public int pi4AppColor { get; set; }
        public string psButtonColor { get; set; }
        public string psButtonTextColor { get; set; }
        public string psBurgerSelectionMenuColor { get; set; }
        public string psBurgerSelectionMenuTextColor { get; set; }
        public string psBurgerMenuColor { get; set; }
        public string psBurgerMenuTextColor { get; set; }
        public string psSplashScreenColor { get; set; }
        public string psLoadingSpinnerColor { get; set; }
        public string psPopupBackgroundColor { get; set; }

        public CAppColor()
        {
        }
    }
}
