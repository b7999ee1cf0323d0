/*
 * Fills rows of a PIListView menu list from BurgerListViewItem data. FillRow checks the row's data
 * type, and FillListViewItem sets the colors, label text and icon. For new rows only, it also
 * attaches click handlers that pass the item's tag to the shared static EditClick callback. Helper
 * methods look up string resources by key.
 */
using GUILayer;

namespace CoreForms
{
    public abstract class BurgerAdapter_Base : PIDataAdapter
    {
        /// <summary>
        /// Shared by every adapter instance. The row click handlers invoke it with the row's
        /// pi4Tag, so it must be assigned before any row with a tag above 1 is clicked.
        /// </summary>
        public static System.Action<int> EditClick;

        public BurgerAdapter_Base(PIListView listView, string sLayoutId) : base(listView, sLayoutId)
        {
        }

        public void FillListViewItem(PIListViewItem lvi, bool status)
        {

        }
    }

    public class BurgerAdapter : BurgerAdapter_Base
    {
        public BurgerAdapter(PIListView listView) : base(listView, "burger_item_list")
        {
        }

        /// <summary>
        /// Rows whose pData is not a BurgerListViewItem, including null pData, are left unchanged.
        /// </summary>
        public override void FillRow(int position, PIListViewItem item)
        {
            if (item.pData as BurgerListViewItem != null)
            {
                FillListViewItem(item);
            }
        }

        public void FillListViewItem(PIListViewItem lvi)
        {
            this.FillListViewItem(lvi, false);
            BurgerListViewItem burgerItem = (BurgerListViewItem)lvi.pData;
            PIImage tempImage = lvi.GetControl<PIImage>("imgIcon");
            PILabel tempLabel = lvi.GetControl<PILabel>("lblLabel");
            PILinearLayout tempLayout = lvi.GetControl<PILinearLayout>("layoutMenu");

            // The first item swaps the two colors: its layout takes the item color, its label
            // takes the text color, and its icon gets a fixed tint. Other rows use the reverse,
            // and their icon is tinted with the item color. Empty colors fall back to the built-in
            // defaults.
            if (burgerItem.pbFirst)
            {
                tempLayout.SetHTMLBackgroundColor(string.IsNullOrEmpty(burgerItem.psItemColor) ? "#ff064A7D" : burgerItem.psItemColor);
                tempLabel.SetHTMLBackgroundColor(string.IsNullOrEmpty(burgerItem.psTextColor) ? "#ffffffff" : burgerItem.psTextColor);
                tempImage.SetColorDrawableResource(burgerItem.psResourceString, "#ffffffff");
            }
            else
            {
                tempLayout.SetHTMLBackgroundColor(string.IsNullOrEmpty(burgerItem.psTextColor) ? "#ffffffff" : burgerItem.psTextColor);
                tempLabel.SetHTMLBackgroundColor(string.IsNullOrEmpty(burgerItem.psItemColor) ? "#ff064A7D" : burgerItem.psItemColor);
                tempImage.SetColorDrawableResource(burgerItem.psResourceString, string.IsNullOrEmpty(burgerItem.psItemColor) ? "#ff064A7D" : burgerItem.psItemColor);
            }

            tempLabel.pText = burgerItem.psLabel;
            // Handlers are attached only when the row is new, so a reused row does not collect
            // duplicate handlers. They read lvi.pData at click time, so they act on the data the
            // row currently shows.
            if (lvi.pbNew)
            {
                tempImage.Click += delegate
                {
                    BurgerListViewItem current = (BurgerListViewItem)lvi.pData;
                    // Tags of 1 or less do nothing: tag 3 calls EditClick(3), while tag 1 is
                    // ignored.
                    if (current.pi4Tag > 1)
                    {
                        BurgerAdapter_Base.EditClick(current.pi4Tag);
                    }
                };

                tempLabel.Click += delegate
                {
                    BurgerListViewItem current = (BurgerListViewItem)lvi.pData;
                    if (current.pi4Tag > 1)
                    {
                        BurgerAdapter_Base.EditClick(current.pi4Tag);
                    }
                };
            }
        }

        #region Utilities

        public string GetRes(string res)
        {
            PIResourceStrings tRes = new PIResourceStrings();
            return tRes.GetStringResource(res);
        }

        /// <summary>
        /// Builds the key from section plus id, with -1 mapped to 0. For example, section "menu"
        /// with id 4 gives "menu4", and id -1 gives "menu0".
        /// </summary>
        public string GetResourceFromDict(int id, string section)
        {
            string label = "";
            if (id == -1)
            {
                label = GetRes(section + "0");
            }
            else
            {
                label = GetRes(section + id.ToString());
            }
            return label;
        }

        #endregion

    }

    class BurgerListViewItem : PIListViewItemData
    {
        public int pi4Tag { get; set; }
        public string psResourceString { get; set; }
        public string psLabel { get; set; }
        public bool pbFirst { get; set; }
        public string psTextColor { get; set; }
        public string psItemColor { get; set; }

        /// <summary>
        /// Colors default to empty strings, which FillListViewItem replaces with its default
        /// colors.
        /// </summary>
        public BurgerListViewItem(int Tag, string resourceString, string label, bool first = false, string sItemColor = "", string sTextColor = "")
        {
            psItemColor = sItemColor;
            psTextColor = sTextColor;
            pbFirst = first;
            psLabel = label;
            psResourceString = resourceString;
            pi4Tag = Tag;
        }
    }
}
