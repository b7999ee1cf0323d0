using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace GUILayer
{
    /// <summary>
    /// Rows of the list alert box: one line per ListBoxItem showing its label; items whose
    /// Visibilty is false take no space. GetItem hands back the ListBoxItem itself.
    /// </summary>
    public class ListItemsAdapter : BaseAdapter
    {
        private readonly Context m_Context;
        private readonly List<ListBoxItem> m_xlItems;

        public ListItemsAdapter(Context context, List<ListBoxItem> items)
        {
            m_Context = context;
            m_xlItems = items ?? new List<ListBoxItem>();
        }

        public override int Count => m_xlItems.Count;

        public override Java.Lang.Object GetItem(int position) => m_xlItems[position];

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            TextView row = convertView as TextView ?? new TextView(m_Context);
            row.Text = m_xlItems[position].ItemLabel;
            row.Visibility = m_xlItems[position].Visibilty ? ViewStates.Visible : ViewStates.Gone;
            return row;
        }
    }
}
