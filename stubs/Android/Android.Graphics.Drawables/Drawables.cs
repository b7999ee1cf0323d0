// Stand-in for Android.Graphics.Drawables: what a view shows as background or image (a colour, a bitmap, a drawable
// resource), with alpha and colour filter kept.
using Android.Content.Res;

namespace Android.Graphics.Drawables
{
    public abstract partial class Drawable : Java.Lang.Object
    {
        public int Alpha { get; private set; } = 255;
        public ColorFilter ColorFilter { get; private set; }
        public virtual void SetAlpha(int alpha) => Alpha = alpha;
        public void SetColorFilter(ColorFilter colorFilter) => ColorFilter = colorFilter;
    }

    public partial class ColorDrawable : Drawable
    {
        public ColorDrawable() { }
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; set; }
        public override string ToString() => Color.ToString();
    }

    public partial class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
        public BitmapDrawable(Resources res, Bitmap bitmap) : this(bitmap) { }
        public Bitmap Bitmap { get; }
        public override string ToString() => Bitmap == null ? "bitmap" : "bitmap " + Bitmap.Width + "x" + Bitmap.Height;
    }

    /// <summary>A drawable resource (Resources/drawable*/name) by its id.</summary>
    public partial class ResourceDrawable : Drawable
    {
        public ResourceDrawable(int resId) { ResourceId = resId; }
        public int ResourceId { get; }
        public override string ToString() => Android.Views.AppResources.Name(ResourceId) ?? "#" + ResourceId;
    }
}
