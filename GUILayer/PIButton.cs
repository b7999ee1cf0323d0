/*
 * Wraps an Android Button or ImageButton view as a PIControl and sets its text, images,
 * backgrounds, tint and layout. The base class holds the view. pButton and pImageButton cast it
 * with 'as', so each is null when the view is the other kind. Methods that use the wrong cast then
 * throw NullReferenceException; SetImageResource and SetImageThumbnailResource check for null
 * first. Images come from named resources resolved through PIResources, or from JPEG files in a
 * fixed folder on external storage. Resource bitmaps are measured first and then decoded at a
 * reduced sample size from calculateInSampleSize.
 */
using System;
using Android.Widget;
using Android.Views;
using Android.Graphics;

namespace GUILayer
{
    public class PIButton : PIControl
    {
        /// <summary>
        /// The values start at 1, so the field's default of 0 matches none of them until
        /// pButtonOrientation is set.
        /// </summary>
        public enum ETabButtonOrientation : int
        {
            Normal = 1,
            Left = 2,
            Right = 3,
        }
        private ETabButtonOrientation peButtonOrientation;

        private Button pButton { get { return this.pView as Button; } }
        private ImageButton pImageButton { get { return this.pView as ImageButton; } }
        private PIButton(PIForm parent, View btn): base(parent, btn) 
        {

        }

        /// <summary>
        /// The intern flag is ignored; because the constructor is private, this factory is the only
        /// way to create one.
        /// </summary>
        public static PIButton pPIButton(PIForm parent, View btn, bool intern)
        {
            return new PIButton(parent, btn);
        }

        public void SetImageResource(string imageSource)
        {
            if(pImageButton != null)
            {
                // The resource is decoded scaled toward 300x300 rather than at full size, and the
                // result replaces the background, not the image content.
                Android.Graphics.Drawables.BitmapDrawable drawable = new Android.Graphics.Drawables.BitmapDrawable(decodeSampledBitmapFromResource(PIResources.GetDrawableResource(imageSource), 300, 300));
                this.pImageButton.SetBackgroundDrawable(drawable);
            }
        }

        public void SetLayoutParameters(Android.Widget.GridLayout.LayoutParams para)
        {
            this.pImageButton.LayoutParameters = para;
        }
        public void SetDrawableResource(string imageSource)
        {
            if (String.IsNullOrEmpty(imageSource))
            {
                // Resource id 0 clears the image instead of looking up an empty name.
                pImageButton.SetImageResource(0);
                return;
            }
            this.pImageButton.SetImageResource(PIResources.GetDrawableResource(imageSource));
        }

        public void SetInvertDrawableResourceWithColor(string imageSource,string background)
        {
            if (String.IsNullOrEmpty(imageSource))
            {
                pImageButton.SetImageResource(0);
                pImageButton.SetBackgroundResource(0);
                return;
            }
            // ParseColor takes strings such as #RRGGBB and throws on anything it cannot parse,
            // before the image is set.
            this.pImageButton.SetBackgroundColor(Android.Graphics.Color.ParseColor(background));
            this.pImageButton.SetImageResource(PIResources.GetDrawableResource(imageSource));
        }

        public void SetInvertDrawableResource(string imageSource , string background)
        {
            if (String.IsNullOrEmpty(imageSource))
            {
                pImageButton.SetImageResource(0);
                pImageButton.SetBackgroundResource(0);
                return;
            }
            this.pImageButton.SetBackgroundResource(PIResources.GetDrawableResource(background));
            this.pImageButton.SetImageResource(PIResources.GetDrawableResource(imageSource));
            
        }

        public void SetImageThumbnailResource(string imageSource)
        {
            if (pImageButton != null)
            {
                // The file name is Image_{imageSource}.jpg in a fixed folder under external
                // storage, so imageSource is a photo identifier, not a resource name.
                Java.IO.File photo = new Java.IO.File(new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, "MobileTrackPics"), string.Format("Image_{0}.jpg", imageSource));
                // InSampleSize 4 keeps one pixel per 4x4 block; for example, a 2000x1500 photo
                // decodes to 500x375 before the 40x40 thumbnail is cut.
                var options = new BitmapFactory.Options()
                {
                    InSampleSize = 4,
                    InJustDecodeBounds = false,
                    InPurgeable = true,
                    InInputShareable = true,
                    InPreferredConfig = Android.Graphics.Bitmap.Config.Argb8888
                };

                Android.Graphics.Bitmap bitmap = BitmapFactory.DecodeFile(photo.AbsolutePath, options);
                photo.Dispose();
                // A missing or unreadable file leaves the background unchanged.
                if (bitmap == null)
                {
                    return;
                }
                // Rotated 90 degrees and cut down to 40x40. rotate may already have recycled
                // bitmap.
                Android.Graphics.Drawables.BitmapDrawable drawable = new Android.Graphics.Drawables.BitmapDrawable(Thumbnail.extractThumbnail(PIImage.rotate(bitmap, 90), 40, 40));

                this.pImageButton.SetBackgroundDrawable(drawable);
                bitmap.Recycle();
            }
        }

        public void SetWeight(int weights) {
            // Width 0 with a weight lets a LinearLayout parent share its free width by weight; the
            // height is 55 dp converted to pixels.
            Android.Widget.LinearLayout.LayoutParams lp = new Android.Widget.LinearLayout.LayoutParams(0, PIDevice.GetValueForDP(55));
            lp.Weight = weights;
            this.pImageButton.LayoutParameters = lp;
        }

        public bool IsSelected { get; set; }

        public void SetBackgroundAlpha(int alpha)
        {
            // Alpha runs from 0 (transparent) to 255 (opaque).
            this.pButton.Background.SetAlpha(alpha);
        }

        public void SetBackgroundResource(int resource)
        {
            pImageButton.SetBackgroundResource(resource);
        }

        public void SetNormalButtonBackgroundResource(int resource) {
            this.pButton.SetBackgroundResource(resource);
        }

        public string pLocalizeText
        {
            // The value is a resource key that PIResources looks up, not the text to show.
            set { this.pButton.Text = PIResources.GetStringResource( value ); }
        }

        public string pText
        {
            set { this.pButton.Text = value; }
        }

        /// <summary>
        /// Returns the rounded ratio of raw to requested size on the side with the smaller ratio.
        /// Example: an image 1200 wide and 900 high with a 300x300 request gives a width ratio of 4
        /// and a height ratio of 3, so 3. An image within bounds on both sides gives 1. A side far
        /// below its request can round to 0, which BitmapFactory treats like 1.
        /// </summary>
        public int calculateInSampleSize(Android.Graphics.BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Raw height and width of image
            int height = options.OutHeight;
            int width = options.OutWidth;
            int inSampleSize = 1;

            if (height > reqHeight || width > reqWidth)
            {
                int heightRatio = (int)System.Math.Round(((float)height / (float)reqHeight));
                int widthRatio = (int)System.Math.Round(((float)width / (float)reqWidth));

                // Choose the smallest ratio as inSampleSize value, this will guarantee
                // a final image with both dimensions larger than or equal to the
                // requested height and width.

                inSampleSize = heightRatio < widthRatio ? heightRatio : widthRatio;
            }
            return inSampleSize;
        }

        /// <summary>
        /// Two passes are used. The first, with InJustDecodeBounds, returns no bitmap and only
        /// fills OutWidth and OutHeight. The second decodes with the computed sample size. Both
        /// read from ELActivity._pRes, which must already be set.
        /// </summary>
        public  Android.Graphics.Bitmap decodeSampledBitmapFromResource(int resId, int reqWidth, int reqHeight) {

            // First decode with inJustDecodeBounds=true to check dimensions
            Android.Graphics.BitmapFactory.Options options = new Android.Graphics.BitmapFactory.Options();
            options.InJustDecodeBounds = true;
            Android.Graphics.BitmapFactory.DecodeResource(ELActivity._pRes, resId, options);

            // Calculate inSampleSize
            options.InSampleSize = calculateInSampleSize(options, reqWidth, reqHeight);

            // Decode bitmap with inSampleSize set
            options.InJustDecodeBounds = false;
            return Android.Graphics.BitmapFactory.DecodeResource(ELActivity._pRes, resId, options);
        }

        public string pTabButtonTag
        {
            get
            {
                // Throws when the Button has no Tag or the view is not a Button.
                return this.pButton.Tag.ToString();
            }
        }

        public ETabButtonOrientation pButtonOrientation
        {
            get { return this.peButtonOrientation; }
            set { this.peButtonOrientation = value; }
        }

        public void SetColorDrawableResource( string psResourceIcon , string sColor)
        {
            // Multiply mode scales each pixel by the colour. White areas take on the colour
            // exactly and black areas stay black.
            Android.Graphics.Drawables.Drawable localImage = pForm.GetMForm().Resources.GetDrawable(PIResources.GetExtDrawableResource(psResourceIcon));
            localImage.SetColorFilter(new PorterDuffColorFilter(Android.Graphics.Color.ParseColor(sColor) , PorterDuff.Mode.Multiply));
            pImageButton.SetImageDrawable(localImage);
        }
    }
}
