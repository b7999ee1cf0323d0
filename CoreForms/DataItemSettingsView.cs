/*
 * Wraps a SettingItem as PIListView row data, so a settings entry can be carried by a list row.
 */
using Android.Widget;
using DatabaseLib;
using GUILayer;

namespace CoreForms
{
    public class DataItemSettingsView : PIListViewItemData
    {

        public SettingItem pSettingItem { get; set; }

        public DataItemSettingsView() { }

        public DataItemSettingsView(SettingItem settingItem)
        {
            pSettingItem = settingItem;

        }
    }
}
