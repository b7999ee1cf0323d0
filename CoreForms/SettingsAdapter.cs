/*
 * Adapter for a settings list: the base class gets the list view and row layout id, and FillRow
 * passes each row that has data to FillListViewItem.
 */
using Android.Views;
using GUILayer;

namespace CoreForms
{
    public class SettingsAdapter : PIDataAdapter
    {
        /// <summary>
        /// Static, so every constructor call overwrites both fields and all callers share the
        /// latest list view and adapter.
        /// </summary>
        public static PIListView _listView;
        public static SettingsAdapter _pSettingsAdapter;

        public SettingsAdapter(PIListView listView, string sLayoutId) : base(listView, sLayoutId)
        {
            _listView = listView;
            _pSettingsAdapter = this;
        }

        public override void FillRow(int i4Position, PIListViewItem row)
        {
            // Rows whose pData is null are left unfilled.
            if (row.pData != null)
            {
                FillListViewItem(row);
            }
        }

        public static void FillListViewItem(PIListViewItem lvi)
        {
        }
    }
}
