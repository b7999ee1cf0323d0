/*
 * Wraps a SurfaceView and exposes only its ISurfaceHolder, the handle Android uses for surface
 * lifecycle callbacks and for access to the drawing surface.
 */
using System.Drawing;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Net;
using Android.Util;
using Android.Runtime;
using Android.Graphics;
using Android.OS;
using static Android.Graphics.BitmapFactory;
using static Android.Graphics.Bitmap;
using Android.Media;

namespace GUILayer
{
    public class PISurfaceView : PIControl
    {
        private SurfaceView pSurfaceView { get { return pView as SurfaceView; } }
        private PISurfaceView(PIForm parent, View btn) : base(parent, btn) { }
        
        public ISurfaceHolder pHolder { get { return pSurfaceView.Holder; } }
    }
}
