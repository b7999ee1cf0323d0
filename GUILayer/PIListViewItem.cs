using Android.App;
using Android.Views;
using Android.Widget;
using System;

namespace GUILayer
{
    /// <summary>
    /// Eintrag in einer ListView.
    /// </summary>
    public class PIListViewItem : PIControl
    {
        public bool pbNew;

        private PIListViewItem(PIForm parent, View view) : base(parent, view)
        {
        }

        /// <summary>
        /// Erzeugt ein neues Item aus dem Layout des Adapters und meldet dessen Klick an die ListView weiter.
        /// </summary>
        /// <param name="adapter"></param>
        /// <param name="group"></param>
        /// <returns></returns>        
        internal static PIListViewItem FromAdapter(PIDataAdapter adapter, ViewGroup group)
        {
            // Inflated with attachToRoot false, so the adapter adds the view to the list itself.
            View view = ((Android.App.Activity)adapter.pAdapterContext).LayoutInflater.Inflate(adapter.pi4AdapterLayoutResourceId, group, false);
            PIListViewItem lvi = PIControl.FromView<PIListViewItem>(adapter.pParentListView.pForm, view);
            lvi.pParentListView = adapter.pParentListView;
            // Each new item forwards its click to the list view that owns the adapter.
            lvi.Click += new System.EventHandler((object b, System.EventArgs c) => { lvi.pParentListView.ItemClickEvent(lvi); });
            return lvi;
        }

        /// <summary>
        /// Der Datencontainer des Items.
        /// </summary>
        public PIListViewItemData pData { get; set; }

        /// <summary>
        /// Referenz zum Parent.
        /// </summary>
        public PIListView pParentListView { get; private set; }

    }
}
