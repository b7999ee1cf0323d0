/*
 * Control that shows an arrow image pointing toward a target location, with the distance to the
 * target as text. Location updates come through UpdateLocation or through the logging callback
 * that StartGeoLoggingCompass sets up, and both reach UpdateGui, which stores the position, builds
 * the geomagnetic model and writes the distance label. Orientation readings arrive at
 * OnSensorChanged, which turns heading, declination and the bearing to the target into an animated
 * rotation of the image. Until the first location arrives, geoField stays null and readings are
 * ignored. A click calls a method on the parent form named by psClick_Method.
 */
using System;
using System.Reflection;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Hardware;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

namespace GUILayer
{
    public class PINavigationImageView : PIControl, ISensorEventListener
    {
        /// <summary>
        /// Name of a public, parameterless method on the parent form's runtime type that is called
        /// on click.
        /// </summary>
        public string psClick_Method { get; set; }
        public TextView lblTitle;
        public ImageView pImageView;
        /// <summary>
        /// Root view of the control; the layout setters and the string overload of
        /// SetBackgroundResource act on it, not on pImageView.
        /// </summary>
        View v;
        Context mContext;
        PIForm  pParent;
        /// <summary>
        /// Last rotation applied to the image, used as the start angle of the next animation so the
        /// arrow turns smoothly from where it stopped.
        /// </summary>
        float currentDegree;
        SensorManager mSensorManager;
        Location pLocation = new Location("A");
        Location pTarget = new Location("B");
        /// <summary>
        /// Null until UpdateGui has run once; OnSensorChanged does nothing while it is null.
        /// </summary>
        GeomagneticField geoField;

        /// <summary>
        /// Registers for orientation events at game rate on construction; unregisters when the view
        /// leaves its window and registers again when it returns.
        /// </summary>
        public PINavigationImageView(PIForm parent, View view) : base (parent, view)
        {
            pParent = parent;
            mContext = parent.GetMForm();
            v = view;
            lblTitle = view.FindViewById<TextView>(PIResources.GetIdResource("lblTitle"));
            pImageView = view.FindViewById<ImageView>(PIResources.GetIdResource("btnImageViewNavigation"));

            mSensorManager = (SensorManager)parent.GetMForm().GetSystemService(Context.SensorService);
            mSensorManager.RegisterListener(this, mSensorManager.GetDefaultSensor(SensorType.Orientation),
                SensorDelay.Game);
            view.ViewAttachedToWindow += (s, a) => mSensorManager.RegisterListener(this,
                mSensorManager.GetDefaultSensor(SensorType.Orientation), SensorDelay.Game);
            view.ViewDetachedFromWindow += (s, a) => mSensorManager.UnregisterListener(this);

            Click += Button_Click;
        }

        /// <summary>
        /// Sets the target before UpdateGui runs, so the distance shown is measured to the new
        /// target.
        /// </summary>
        public void UpdateLocation(PIForm form, Location target, Location currentLocation)
        {
            pTarget = target;
            UpdateGui(currentLocation);
        }

        public void StartGeoLoggingCompass(PIForm form, Location target)
        {
            pTarget = target;
            ELGeoLocationLib.ELGeoLocation mELGeoLocation = new ELGeoLocationLib.ELGeoLocation(10000, form.GetMForm());
            // UpdateGui is passed as the callback, so each logged position refreshes the label and
            // the data the compass uses.
            mELGeoLocation.StartGeoLocationLogging(UpdateGui, null);
        }

        void UpdateGui(Location location)
        {
            pLocation = location;
            // Declination depends on position and time, so the field is rebuilt for each new
            // location using the current time.
            geoField = new GeomagneticField((float)location.Latitude, (float)location.Longitude,
                (float)location.Altitude, Java.Lang.JavaSystem.CurrentTimeMillis());

            // DistanceTo returns metres; e.g. 850.4 shows "850 METER", while 2345 becomes 2.345
            // and shows "2.3 KM".
            var distance = location.DistanceTo(pTarget);
            if (distance < 1000)
            {
                float dist = distance;
                lblTitle.Text = string.Format("{0:0} METER", dist);
            }
            else
            {
                float dist = distance / 1000;
                lblTitle.Text = string.Format("{0:0.0} KM", dist);
            }
        }

        void Button_Click(object sender, System.EventArgs e)
        {
            // Looked up by name on each click; GetMethod throws if psClick_Method is null, and a
            // method that is missing or not public is skipped.
            MethodInfo method = pParent.GetType().GetMethod(psClick_Method);
            if (method != null)
                method.Invoke(((PINavigationImageView)sender).pParent, null);
        }

        /// <summary>
        /// The intern flag does not change the result.
        /// </summary>
        public static PINavigationImageView pPINavigationImageView(PIForm parent, View btn, bool intern)
        {
            return new PINavigationImageView(parent, btn);
        }

        public string pTextSize
        {
            set
            {
                // Parsed with the current culture; text that is not a number throws.
                lblTitle.TextSize = float.Parse(value);
            }
        }

        public string pTextColor
        {
            set
            {
                lblTitle.SetTextColor(Android.Graphics.Color.ParseColor(value));
            }
        }

        public string pText
        {
            set
            {
                lblTitle.Text = value;
            }
        }

        public void SetImageResource(string imageSource)
        {
            if (pImageView != null)
            {
                // Decodes the drawable scaled down toward 300×300 so that large images use less
                // memory before being set as the background.
                BitmapDrawable w = new BitmapDrawable(decodeSampledBitmapFromResource(PIResources.GetDrawableResource(imageSource), 300, 300));
                pImageView.SetBackgroundDrawable(w);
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

        /// <summary>
        /// Sets the image content of pImageView, whereas the Background setters below change what
        /// is drawn behind it.
        /// </summary>
        public void SetDrawableResource(String imageSource)
        {
            pImageView.SetImageResource(PIResources.GetDrawableResource(imageSource));
        }

        public void SetBackgroundResource(String imageSource)
        {
            v.SetBackgroundResource(PIResources.GetDrawableResource(imageSource));
        }

        public void SetBackgroundAlpha(int alpha)
        {
            pImageView.Background.SetAlpha(alpha);
        }

        /// <summary>
        /// Unlike the string overload above, this one acts on pImageView, not on the root view.
        /// </summary>
        public void SetBackgroundResource(int resource)
        {
            pImageView.SetBackgroundResource(resource);
        }

        public void SetNormalButtonBackgroundResource(int resource)
        {
            pImageView.SetBackgroundResource(resource);
        }

        /// <summary>
        /// Picks the smaller of the rounded height and width ratios, so both sides stay close to
        /// the requested size; e.g. 1200×900 against 300×300 gives ratios 4 and 3, so 3 is used,
        /// decoding to 400×300.
        /// </summary>
        public int calculateInSampleSize(
            BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Raw height and width of image
            int height = options.OutHeight;
            int width = options.OutWidth;
            int inSampleSize = 1;

            if (height > reqHeight || width > reqWidth)
            {
                int heightRatio = (int)System.Math.Round((float)height / (float)reqHeight);
                int widthRatio = (int)System.Math.Round((float)width / (float)reqWidth);

                inSampleSize = heightRatio < widthRatio ? heightRatio : widthRatio;
            }
            return inSampleSize;
        }

        public Bitmap decodeSampledBitmapFromResource(int resId,
            int reqWidth, int reqHeight)
        {

            // First decode with inJustDecodeBounds=true to check dimensions
            BitmapFactory.Options options = new BitmapFactory.Options();
            options.InJustDecodeBounds = true;
            // This pass only fills OutHeight and OutWidth; no pixels are loaded, so the size can
            // be checked first.
            BitmapFactory.DecodeResource(ELActivity._pRes, resId, options);

            // Calculate inSampleSize
            options.InSampleSize = calculateInSampleSize(options, reqWidth, reqHeight);

            // Decode bitmap with inSampleSize set
            options.InJustDecodeBounds = false;
            return BitmapFactory.DecodeResource(ELActivity._pRes, resId, options);
        }

        public void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy)
        {

        }

        /// <summary>
        /// Values[0] is the azimuth; adding declination turns the magnetic heading into a true one.
        /// E.g. azimuth 90 with declination 2 gives 92, and a bearing of 45 gives (45 − 92) × −1 =
        /// 47, so the image turns to −47. FillAfter keeps the final angle after the 210 ms
        /// animation.
        /// </summary>
        public void OnSensorChanged(SensorEvent e)
        {
            // get the angle around the z-axis rotated
            if (geoField != null)
            {
                float degree = Java.Lang.Math.Round(e.Values[0]);
                degree += geoField.Declination;
                degree = (pLocation.BearingTo(pTarget) - degree) * -1;
                degree = normalizeDegree(degree);
                RotateAnimation ra = new RotateAnimation(currentDegree, -degree, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f);
                ra.Duration = 210;
                ra.FillAfter = true;
                pImageView.StartAnimation(ra);
                currentDegree = -degree;
            }
        }

        /// <summary>
        /// Values from 0 to 180 pass through unchanged, and any other value has 360 added, so −90
        /// becomes 270.
        /// </summary>
        private float normalizeDegree(float value)
        {
            if (value >= 0.0f && value <= 180.0f)
            {
                return value;
            }
            else
            {
                return 180 + (180 + value);
            }
        }
    }
}
