// Stand-in for Resources.GetDrawable: a drawable resource by id.
namespace Android.Content.Res
{
    // A drawable resource by id.
    public partial class Resources
    {
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => new Android.Graphics.Drawables.ResourceDrawable(id);
    }
}
