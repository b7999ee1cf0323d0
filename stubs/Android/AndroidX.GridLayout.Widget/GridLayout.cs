// Stand-in for AndroidX GridLayout: a grid whose cells are the children with their row and column specs.
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.GridLayout.Widget
{
    public partial class GridLayout : ViewGroup
    {
        /// <summary>
        /// Hands spec creation to Android.Widget.GridLayout and derives its LayoutParams from that
        /// class, so this grid shares the platform stub's Spec type.
        /// </summary>
        public GridLayout(Context context) : base(context) { }
        public GridLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int RowCount { get; set; }
        public int ColumnCount { get; set; }
        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams { Width = width, Height = height };
        public static Android.Widget.GridLayout.Spec InvokeSpec(int start) => Android.Widget.GridLayout.InvokeSpec(start);
        public static Android.Widget.GridLayout.Spec InvokeSpec(int start, float weight) => Android.Widget.GridLayout.InvokeSpec(start, weight);
        public static Android.Widget.GridLayout.Spec InvokeSpec(int start, int size) => Android.Widget.GridLayout.InvokeSpec(start, size);
        public static Android.Widget.GridLayout.Spec InvokeSpec(int start, int size, float weight) => Android.Widget.GridLayout.InvokeSpec(start, size, weight);
        public new partial class LayoutParams : Android.Widget.GridLayout.LayoutParams { }
    }
}
