/*
 * Shows thumbnails of picture files in a horizontal Gallery added to this control's LinearLayout,
 * and shows a larger version of a tapped picture in the form's image1 control. initLayout must run
 * before FillGallery, which inflates the Gallery from the stored layout id. File names are
 * resolved under the MobileTrackPics folder of external storage. Thumbnails and preview are both
 * decoded at a quarter of their size and turned 90 degrees. Only one preview bitmap is held at a
 * time, and it is released before the next one is decoded.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Environment = Android.OS.Environment;
using Bitmap = Android.Graphics.Bitmap;

namespace GUILayer
{
    public class PIGallery : PIControl
    {
        PIImage imageView;
        int itemBackground;
        Bitmap preview_bitmap;
        private Context pContext;

        #region Properties
        public List<string> pxlImagesPaths { get; set; }

        LinearLayout pLinearLayout { get { return this.pView as LinearLayout; } }
        Gallery pGallery { get; set; }
        #endregion

        private PIGallery(PIForm parent, Android.Views.View btn)
             : base(parent, btn)
        {
            pContext = parent.GetMForm();
        }

        int m_pi4ResourceId;
        public void initLayout(string resource)
        {
            m_pi4ResourceId = PIResources.GetLayoutResource(resource);
        }

        public void FillGallery(List<string> m_xlImagesPaths)
        {
            imageView = this.GetControl<PIImage>("image1");

            // Inflated with attachToRoot false, so the LinearLayout's layout parameters apply but
            // the view joins the layout only through AddView below.
            var layout = (ELActivity.pLastCreatedForm as Android.App.Activity).LayoutInflater.Inflate(m_pi4ResourceId, pLinearLayout, false);
            PIControl.FromView<PIGallery>(pForm, layout);

            pGallery = layout as Gallery;
            pxlImagesPaths = m_xlImagesPaths;
            // The adapter holds the same list object as pxlImagesPaths, so the click handler and
            // the thumbnails index the same file names.
            pGallery.Adapter = new ImageAdapter(pContext, m_xlImagesPaths);
            pGallery.ItemClick += gallery_ItemClick;
            pLinearLayout.AddView(layout);

            
        }

        private void gallery_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var path = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
            path += "/MobileTrackPics/";

            FreeImageMemory();

            BitmapFactory.Options opt = new BitmapFactory.Options();
            opt.InPreferredConfig = Bitmap.Config.Argb8888;
            // A sample size of 4 cuts each side to a quarter: a 4000 by 3000 photo decodes to 1000
            // by 750, about 3 MB at four bytes per ARGB_8888 pixel, and the 90 degree turn makes
            // it 750 by 1000.
            opt.InSampleSize = 4;

            Matrix mtx = new Matrix();
            mtx.PostRotate(90);

            
            preview_bitmap = BitmapFactory.DecodeFile(path + pxlImagesPaths[e.Position], opt);
            // A file that cannot be decoded leaves the image control empty, since the previous
            // preview was already cleared.
            if (preview_bitmap == null)
                return;
            preview_bitmap = Bitmap.CreateBitmap(preview_bitmap, 0, 0, preview_bitmap.Width, preview_bitmap.Height, mtx, true);
            
            imageView.SetImageBitmap(preview_bitmap);

            
        }

        int count = 1;

        void FreeImageMemory()
        {
            imageView.SetImageBitmap(null); // remove (set to null) image from Image view
            if (preview_bitmap != null) //if bitmap is not null - release it to free native memory
            {
                preview_bitmap.Recycle();
                preview_bitmap.Dispose();
                preview_bitmap = null;
            }
        }
    }

    public class ImageAdapter : BaseAdapter
    {
        int itemBackground;
        Context context;

        public List<string> pImagePaths { get; set; }

        public ImageAdapter(Context c, List<string> paths)
        {
            pImagePaths = paths;
            context = c;
            // Reads the gallery item background from the MyGallery styleable and frees the typed
            // array afterwards; a missing attribute gives 0, meaning no background.
            var stylableTypedArray = context.ObtainStyledAttributes(new int[] { PIResources.GetStyleableResource("MyGallery") });
            itemBackground = stylableTypedArray.GetResourceId(PIResources.GetStyleableResource("MyGallery_android_galleryItemBackground"), 0);
            stylableTypedArray.Recycle();
        }

        public override int Count
        {
            get { return this.pImagePaths.Count; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Item and id are just the position; the adapter carries nothing beyond the path list.
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if(convertView == null)
            {
                var path = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
                path += "/MobileTrackPics/";

                BitmapFactory.Options opt = new BitmapFactory.Options();
                opt.InPreferredConfig = Bitmap.Config.Argb8888;
                opt.InSampleSize = 4;



                var preview_bitmap = BitmapFactory.DecodeFile(path + pImagePaths[position], opt);

                Matrix mtx = new Matrix();
                mtx.PostRotate(90);
                if (preview_bitmap != null)
                    preview_bitmap = Bitmap.CreateBitmap(preview_bitmap, 0, 0, preview_bitmap.Width, preview_bitmap.Height, mtx, true);
                
                var image = new ImageView(context);
                image.SetImageBitmap(preview_bitmap);
                // Each thumbnail is fixed at 350 by 350 pixels; a file that fails to decode still
                // gets a tile, with no image.
                image.LayoutParameters = new Gallery.LayoutParams(350,350);
                image.SetBackgroundResource(itemBackground);

                return image;
            }

            // A recycled view holds the image of the position it was first built for, so a view
            // is built for this position instead.
            return GetView(position, null, parent);
        }
    }
}
