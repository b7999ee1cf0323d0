/*
 * Wraps an Android ImageView as a PIControl and fills it from drawables, named resources, byte
 * arrays, URLs or JPEG files in a fixed external-storage folder. File loaders decode at a reduced
 * sample size: either a fixed 4, or one from calculateInSampleSize for a 600-wide by 800-high
 * target. Many of them pass the result through rotate, which returns a rotated copy and recycles
 * its input. Several loaders dispose their local bitmap after handing it to the view and then
 * force a garbage collection. pImage and pImageView both cast the base view and are null when it
 * is not an ImageView.
 */
using Android.Widget;
using Android.Graphics;
using Android.Content;
using Android.Graphics.Drawables;

namespace GUILayer
{
    public class PIImage : PIControl 
    {
        protected ImageView pImage
        {
            get { return this.pView as ImageView; }
        }

        /// <summary>
        /// Protected so subclasses can extend it; other callers use the pPIImage factory.
        /// </summary>
        protected PIImage(PIForm parent, Android.Views.View v) : base(parent, v) 
        {
            
           
        }

        public static PIImage pPIImage (PIForm parent, Android.Views.View btn)
        {
            return new PIImage(parent, btn);
        }

        public ImageView pImageView
        {
            get { return this.pView as ImageView; }
        }

        public void SetDrawableResource(Android.Graphics.Drawables.Drawable drawable)
        {
            this.pImage.SetImageDrawable(drawable);
        }

        public void SetColorDrawableResource(string psResourceIcon, string sColor)
        {
            Android.Graphics.Drawables.Drawable localImage = pForm.GetMForm().Resources.GetDrawable(PIResources.GetExtDrawableResource(psResourceIcon));
            localImage.SetColorFilter(new PorterDuffColorFilter(Android.Graphics.Color.ParseColor(sColor), PorterDuff.Mode.Multiply));
            pImage.SetImageDrawable(localImage);
        }

        public void SetImageResource(string sResource)
        {
            // Only null clears the image; an empty string still goes to the resource lookup.
            if(sResource == null)
            {
                this.pImage.SetImageBitmap(null);
                return;
            }

            int id = PIResources.GetDrawableResource(sResource);
            this.pImage.SetImageResource(id);
        }

        public void SetImageThumbnailResource(string imageSource)
        {
            if (pImage != null)
            {
                // The photo is Image_{imageSource}.jpg in the same fixed folder the button
                // thumbnails use.
                Java.IO.File photo = new Java.IO.File(new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, "MobileTrackPics"), string.Format("Image_{0}.jpg", imageSource));
                var options = new BitmapFactory.Options()
                {
                    InSampleSize = 4,
                    InJustDecodeBounds = false,
                    InPurgeable = true,
                    InInputShareable = true,
                    InPreferredConfig = Bitmap.Config.Argb8888
                };
                
                Bitmap bitmap = BitmapFactory.DecodeFile(photo.AbsolutePath, options);
                photo.Dispose();
                // A missing file decodes to null, and rotate returns null unchanged, so the view
                // gets a drawable with no bitmap.
                BitmapDrawable drawable = new BitmapDrawable(rotate(bitmap, 90));
                pImage.SetImageDrawable(drawable);

                // A null bitmap from a failed decode is skipped here.
                if (bitmap != null)
                    bitmap.Recycle();
            }
        }

        public void SetScaleType(ImageView.ScaleType type)
        {
            pImage.SetScaleType(type);
        }

        // For Map forbidding white_gray layer
        public void LayerType(Android.Views.LayerType hardware)
        {
            // A null Paint means the layer is drawn without extra paint settings.
            pImage.SetLayerType(hardware, null);
        }

        public void SetImageFromByteArray(byte[] byteArray)
        {
            if(byteArray == null)
            {
                this.pImage.SetImageBitmap(null);
                return;
            }
            // DecodeByteArray returns null for bytes it cannot decode, which also clears the view.
            Android.Graphics.Bitmap bitmap = BitmapFactory.DecodeByteArray(byteArray, 0, byteArray.Length);
            this.pImage.SetImageBitmap(bitmap);
        }
        public void SetImageBitmap(Bitmap bitmap)
        {
            pImage.SetImageBitmap(bitmap);
        }
        public void SetRotetedBitmap(Bitmap bitmap)
        {
            // rotate recycles the caller's bitmap when it makes a rotated copy, so the caller must
            // not use the argument afterwards.
            pImage.SetImageBitmap(rotate(bitmap, 90));
        }

        public void SetRotetedBitmap(Bitmap bitmap, int angle)
        {
            pImage.SetImageBitmap(rotate(bitmap, angle));
        }

        public void SetImageFromUrl(string url)
        {
            // Downloads and decodes synchronously on the calling thread, so the call blocks until
            // the stream is read, and URL or I/O errors propagate as exceptions.
            Bitmap image = BitmapFactory.DecodeStream(new Java.Net.URL(url).OpenStream());
            var options = new BitmapFactory.Options()
            {
                InSampleSize = 4,
                InJustDecodeBounds = false,
                InPurgeable = true,
                InInputShareable = true,
                InPreferredConfig = Bitmap.Config.Argb8888
            };
            pImage.SetImageBitmap(image);

            //Free up image memory
            if (image != null)
                image.Dispose();
            image = null;
            // Forces an immediate managed collection instead of waiting for the runtime to
            // schedule one.
            System.GC.Collect();
        }

        public void SetBitmapImage(string packGuid)
        {
            Java.IO.File photo = new Java.IO.File(new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, "MobileTrackPics"), string.Format("Image_{0}.jpg", packGuid));
            Android.Net.Uri imgUri = Android.Net.Uri.FromFile(photo);
            var options = new BitmapFactory.Options()
            {
                InSampleSize = 4,
                InJustDecodeBounds = false,
                InPurgeable = true,
                InInputShareable = true,
                InPreferredConfig = Bitmap.Config.Argb8888
            };

            Bitmap bitmap = BitmapFactory.DecodeFile(photo.AbsolutePath, options);
            photo.Dispose();
            pImage.SetImageBitmap(bitmap);

            if (bitmap != null)
            {
                bitmap.Dispose();
                bitmap = null;
            }
            System.GC.Collect();
        }

        public void SetBitmapPicture(string packGuid, int angle)
        {
            Java.IO.File photo = new Java.IO.File(new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, "MobileTrackPics"), string.Format("Image_{0}.jpg", packGuid));
            Android.Net.Uri imgUri = Android.Net.Uri.FromFile(photo);

            var options = new BitmapFactory.Options()
            {
                InJustDecodeBounds = true
            };

            // With InJustDecodeBounds this pass returns null and only fills OutWidth and OutHeight
            // for the sample-size calculation.
            Bitmap bitmap = BitmapFactory.DecodeFile(photo.AbsolutePath, options);
            // Example: a photo 3264 wide and 2448 high has halves 1632 and 1224. Since 1224 > 800
            // and 1632 > 600, the size doubles to 2. Then 612 is not above 800, so it stops at 2
            // and the photo decodes to 1632x1224.
            options.InSampleSize = calculateInSampleSize(options, 600, 800);
            options.InJustDecodeBounds = false;

            bitmap = BitmapFactory.DecodeFile(photo.AbsolutePath, options);
            photo.Dispose();
            
            try {
                // Any exception from rotate or from setting the bitmap is only logged with its
                // stack trace, and the view keeps its previous image.
                pImage.SetImageBitmap(rotate(bitmap, angle));
            } catch (System.Exception zEx) {
                System.Console.WriteLine("Exception rotate image:" + zEx.StackTrace);
            }
            
            if (bitmap != null )
            {
                bitmap.Dispose();
                bitmap = null;
            }
            System.GC.Collect();
        }

        /// <summary>
        /// Same steps as the overload above, with the angle fixed at 90 degrees.
        /// </summary>
        public void SetBitmapPicture(string packGuid)
        {
            Java.IO.File photo = new Java.IO.File(new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, "MobileTrackPics"), string.Format("Image_{0}.jpg", packGuid));
            Android.Net.Uri imgUri = Android.Net.Uri.FromFile(photo);

            var options = new BitmapFactory.Options()
            {
                InJustDecodeBounds = true
            };

            Bitmap bitmap = BitmapFactory.DecodeFile(photo.AbsolutePath, options);
            options.InSampleSize = calculateInSampleSize(options, 600, 800);
            options.InJustDecodeBounds = false;

            bitmap = BitmapFactory.DecodeFile(photo.AbsolutePath, options);
            photo.Dispose();

            try
            {
                pImage.SetImageBitmap(rotate(bitmap, 90));
            }
            catch (System.Exception zEx)
            {
                System.Console.WriteLine("Exception rotate image:" + zEx.StackTrace);
            }

            if (bitmap != null)
            {
                bitmap.Dispose();
                bitmap = null;
            }
            System.GC.Collect();
        }

        /// <summary>
        /// Rotates about the bitmap centre with filtering and returns a new bitmap sized to the
        /// rotated bounds; for example, a 400x300 input rotated 90 degrees gives 300x400. A zero
        /// angle or a null input returns the argument unchanged.
        /// </summary>
        public static Bitmap rotate(Bitmap b, int degrees) {
            if (degrees != 0 && b != null) {
                Android.Graphics.Matrix m = new Android.Graphics.Matrix();
                m.SetRotate(degrees, (float)(b.Width) / 2F, (float)(b.Height) / 2F);
                try{
                    Bitmap b2 = Bitmap.CreateBitmap(b, 0, 0, b.Width, b.Height, m, true);
                    // CreateBitmap can return the same object when the transform changes nothing;
                    // recycling it then would destroy the result being returned.
                    if (b != b2) {
                        b.Recycle();
                        b = b2;
                    }
                } catch (Java.Lang.OutOfMemoryError k) {
                    throw k;
                }
            }
            return b;
        }

        public static int calculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Raw height and width of image
            int height = options.OutHeight;
            int width = options.OutWidth;
            int inSampleSize = 1;

            if (height > reqHeight || width > reqWidth)
            {

                // Halving first means even an oversized image may stay at 1. Example: a 1000x1000
                // image with a 600x800 request has halves of 500, which are not above the request,
                // so the loop never doubles.
                int halfHeight = height / 2;
                int halfWidth = width / 2;


                // Calculate the largest inSampleSize value that is a power of 2 and keeps both
                // height and width larger than the requested height and width.
                while ((halfHeight / inSampleSize) > reqHeight
                        && (halfWidth / inSampleSize) > reqWidth)
                {
                    inSampleSize *= 2;
                }
            }
            return inSampleSize;
        }
    }

}
