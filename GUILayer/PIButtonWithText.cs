/*
 * Wraps an inflated button view that holds a title label and an image, both found by resource id
 * through PIResources when the control is built. A click looks up a public parameterless method on
 * the parent form by the name in psClick_Method and invokes it by reflection, so the form holds
 * the handler. The string properties push text, size and colour into the label. The image helpers
 * either set resources directly or load a downsampled bitmap by decoding the resource twice, first
 * for its size and then at a reduced scale.
 */
using System;
using Android.Widget;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using TSPuStatus;
using AndroidX.GridLayout.Widget;
using ThreadInterface;
using Android.Content.Res;
using Java.Interop;

namespace GUILayer
{
    public class PIButtonWithText : PIControl
    {
        View v;
        public TextView lblTitle;
        public ImageView pImageView;
        Context mContext;
        public PIForm pParent;

        public string psClick_Method { get; set; }
        public string psName { get; set; }

        public static PIButtonWithText pPIButton(PIForm parent, Android.Views.View btn, bool intern)
        {
            return new PIButtonWithText(parent, btn);
        }

        public PIButtonWithText(PIForm parent, Android.Views.View view) 
            : base(parent, view)
        {
            pParent = parent;
            mContext = parent.GetMForm();
            v = view;

            // Either lookup yields null when the inflated layout lacks that id; only
            // SetImageResource checks for a null image view.
            lblTitle = view.FindViewById<TextView>(PIResources.GetIdResource("lblTitle"));
            pImageView = view.FindViewById<ImageView>(PIResources.GetIdResource("btnImageView"));

            this.Click += Button_Click;
        }

        void Button_Click(object sender, EventArgs e)
        {
            // psClick_Method must be set before the first click, since GetMethod throws on a null
            // name; a name with no matching public method gives null and the click does nothing.
            // Invoke passes no arguments, so the target must take none.
            System.Reflection.MethodInfo mi = pParent.GetType().GetMethod(psClick_Method);
            if (mi != null)
                mi.Invoke(((PIButtonWithText)sender).pParent, null);
        }
        #region Properties
        public string pName
        {
            get { return (string)v.Tag; }
            set { v.Tag = value; }
        }

        public string pTextSize
        {
            // The string is parsed as a float, so "18" gives 18, and a non-numeric string throws
            // FormatException.
            set { lblTitle.TextSize = float.Parse(value); }
        }

        public string pTextColor
        {
            // Accepts what Color.ParseColor accepts, such as "#FF0000" or "#80FF0000" with alpha;
            // anything else throws.
            set { lblTitle.SetTextColor(Color.ParseColor(value)); }
        }

        public string pText
        {
            set { lblTitle.Text = value; }
        }
        #endregion Properties

        public void SetImageResource(string imageSource)
        {
            if (pImageView != null)
            {
                // The bitmap is decoded at roughly 300 by 300 or larger and set as the image
                // view's background, not its image content.
                BitmapDrawable bitmapDrawable = new BitmapDrawable(decodeSampledBitmapFromResource(PIResources.GetDrawableResource(imageSource), 300, 300));
              
                pImageView.SetBackgroundDrawable(bitmapDrawable);
            }
        }
        
        public void SetLayoutParamerter(LinearLayout.LayoutParams lParams)
        {
            v.LayoutParameters = lParams;
        }

        public void SetLayoutParamerter(AndroidX.GridLayout.Widget.GridLayout.LayoutParams lParams)
        {
            v.LayoutParameters = lParams;
        }

        public void SetDrawableResource(string imageSource)
        {
            // Unlike SetImageResource, this sets the image content at the resource's full size,
            // without sampling.
            pImageView.SetImageResource(PIResources.GetDrawableResource(imageSource));
        }

        public void SetBackgroundResource(string imageSource)
        {
            v.SetBackgroundResource(PIResources.GetDrawableResource(imageSource));
        }

        public void SetBackgroundAlpha(int alpha)
        {
            // Alpha runs from 0 (transparent) to 255 (opaque); the image view must already have a
            // background, or Background is null.
            pImageView.Background.SetAlpha(alpha);
        }

        public void SetBackgroundResource(int resource)
        {
            pImageView.SetBackgroundResource(resource);
        }

        public void SetNormalButtonBackgroundResource(int resource)
        {
            pImageView.SetBackgroundResource(resource);
        }

        #region --- Helper Methodes ----------------------------------------

        public int calculateInSampleSize(
                BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Raw height and width of image
            int height = options.OutHeight;
            int width = options.OutWidth;
            int inSampleSize = 1;

            if (height > reqHeight || width > reqWidth)
            {
                int heightRatio = (int)Math.Round((float)height / (float)reqHeight);
                int widthRatio = (int)Math.Round((float)width / (float)reqWidth);

                // The smaller ratio is chosen so the decoded image stays at least about as large
                // as requested on both sides: a 1200 by 900 image with a 300 by 300 request gives
                // ratios 4 and 3, so 3 is used. Images within the request keep 1.
                inSampleSize = heightRatio < widthRatio ? heightRatio : widthRatio;
            }

            return inSampleSize;
        }

        public Bitmap decodeSampledBitmapFromResource(int resId, int reqWidth, int reqHeight)
        {

            // First decode with inJustDecodeBounds=true to check dimensions
            BitmapFactory.Options options = new BitmapFactory.Options();
            options.InJustDecodeBounds = true;
            // With InJustDecodeBounds set, this call fills only OutWidth and OutHeight and
            // allocates no pixels; calculateInSampleSize then reads them.
            BitmapFactory.DecodeResource(ELActivity._pRes, resId, options);

            // Calculate inSampleSize
            options.InSampleSize = calculateInSampleSize(options, reqWidth, reqHeight);

            // Decode bitmap with inSampleSize set
            options.InJustDecodeBounds = false;
            return BitmapFactory.DecodeResource(ELActivity._pRes, resId, options);
        }

        #endregion --- Helper Methodes ---------------------------------------

       

    }
}
