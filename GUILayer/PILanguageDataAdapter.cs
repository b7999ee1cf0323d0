/*
 * Renders language entries as flag images. Both the closed spinner view and each drop-down row
 * inflate spinnerlayout_language and set its imgLanguage image. The image comes from the entry's
 * poInternalValue, used as a drawable resource name. Neither view method sets any text on the row.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using System.Linq;

namespace GUILayer
{
    public class PILanguageDataAdapter : ArrayAdapter<PIImageComboBoxItem<string>>
    {
        /// <summary>
        /// The same list handed to the base adapter, kept so entries can be read by position.
        /// </summary>
        List<PIImageComboBoxItem<string>> m_objects;
        LayoutInflater inflater;

        public PILanguageDataAdapter(Context context, int textviewId, List<PIImageComboBoxItem<string>> objects)
            : base(context, textviewId, objects)
        {
            m_objects = objects;
            inflater = LayoutInflater.From(this.Context);
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View row = convertView;
            // A new row is inflated only when none is recycled; either way it gets this entry's
            // flag.
            if (convertView == null)
            {
                // Inflated without a parent, so layout parameters on the layout's root element are
                // not applied.
                row = inflater.Inflate(PIResources.GetLayoutResource("spinnerlayout_language"), null);
            }
            // The image view is looked up by id on every call, recycled row or not.
            ImageView flag = (ImageView)row.FindViewById(PIResources.GetIdResource("imgLanguage"));
            string picture = m_objects.ElementAt(position).poInternalValue;
            SetImageResource(picture, flag);
            return row;
        }

        /// <summary>
        /// Unlike GetView, a fresh row is inflated for every drop-down position and convertView is
        /// ignored.
        /// </summary>
        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            View row = inflater.Inflate(PIResources.GetLayoutResource("spinnerlayout_language"), null);
            ImageView flag = (ImageView)row.FindViewById(PIResources.GetIdResource("imgLanguage"));
            string picture = m_objects.ElementAt(position).poInternalValue;
            SetImageResource(picture, flag);
            return row;
        }

        /// <summary>
        /// A null name clears the image instead of resolving a resource; any other name is resolved
        /// through PIResources.GetDrawableResource.
        /// </summary>
        public void SetImageResource(string sResource, ImageView pImage)
        {
            if (sResource == null)
            {
                pImage.SetImageBitmap(null);
                return;
            }

            int iResourceId = PIResources.GetDrawableResource(sResource);
            pImage.SetImageResource(iResourceId);
        }
    }
}
