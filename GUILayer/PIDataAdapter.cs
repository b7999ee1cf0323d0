using Android.Content;
using Android.Views;
using Android.Widget;

namespace GUILayer
{
    /// <summary>
    /// Row-click event of PIListView.
    /// </summary>
    public delegate void ItemEventHandler(PIListViewItem item);

    /// <summary>
    /// The data object behind a PIListView row. pi4Row is the position it was last read from.
    /// </summary>
    public class PIListViewItemData : Java.Lang.Object
    {
        public int pi4Row { get; set; }
    }

    /// <summary>
    /// Adapter base of PIListView (created by SetAdapterType). Each row view is inflated from the
    /// layout named in the constructor and handed to FillRow with its data; pbNew is true only for
    /// a row view that was just inflated, false for a recycled one.
    /// </summary>
    public abstract class PIDataAdapter : ArrayAdapter<PIListViewItemData>
    {
        public PIListView pParentListView { get; private set; }

        public int pi4AdapterLayoutResourceId { get; private set; }

        public Context pAdapterContext => Context;

        protected PIDataAdapter(PIListView listView, string sLayoutId)
            : base(listView.pForm.GetMForm(), PIResources.GetLayoutResource(sLayoutId))
        {
            pParentListView = listView;
            pi4AdapterLayoutResourceId = PIResources.GetLayoutResource(sLayoutId);
        }

        public abstract void FillRow(int i4Position, PIListViewItem row);

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            PIListViewItem row;
            if (convertView == null)
            {
                row = PIListViewItem.FromAdapter(this, parent);
                row.pbNew = true;
            }
            else
            {
                row = PIControl.FromView<PIListViewItem>(pParentListView.pForm, convertView);
                row.pbNew = false;
            }
            row.pData = GetItem(position);
            FillRow(position, row);
            return row.pView;
        }
    }
}
