/*
 * Draws each PISpinnerMultiWithInputItem row in the double_dropdownlist layout with the item's
 * visible text. The btnNext arrow is shown only when the item's internal code is a key in the
 * static MultiSpinnerWithInput.statusCodesDict. If that dictionary is null, the arrow keeps
 * whatever state the inflated or recycled row already had. Drop-down rows use the base
 * ArrayAdapter binding.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Linq;
using System.Collections.Generic;
using Java.Lang;
using Android.Runtime;

namespace GUILayer
{
    public class DoubleArrayAdapterWithInput : ArrayAdapter<PISpinnerMultiWithInputItem<string>>
    {

        LayoutInflater inflater;
        List<PISpinnerMultiWithInputItem<string>> items;

        /// <summary>
        /// The same list object is kept in items, so GetView reads each row's data by position from
        /// it.
        /// </summary>
        public DoubleArrayAdapterWithInput(Context context, int resource, int textViewResourceId, List<PISpinnerMultiWithInputItem<string>> objects) : base(context, textViewResourceId, objects)
        {
            items = objects;
            inflater = LayoutInflater.From(this.Context);
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View v = convertView;
            // Arrow visibility is decided for every row, whether freshly inflated or recycled.
            if (convertView == null)
            {
                // inflate the layout for each row
                v = inflater.Inflate(PIResources.GetLayoutResource("double_dropdownlist"), null);
            }
            {
                // The row shows the item's text; the base binding is not used by this override.
                TextView text = v.FindViewById<TextView>(PIResources.GetIdResource("text"));
                if (text != null && items != null)
                {
                    text.Text = items.ElementAt(position).psVisibleValue;
                }

                ImageView button = v.FindViewById<ImageView>(PIResources.GetIdResource("btnNext"));

                if (button != null && items != null && MultiSpinnerWithInput.statusCodesDict != null)
                {

                    CPIStatusCodeWithInput selectedItem = null;

                    // An empty code or "-1" skips the lookup. That leaves selectedItem null, so
                    // such rows hide the arrow.
                    string code = items.ElementAt(position).poInternalValue;


                    if (!string.IsNullOrEmpty(code) && code != "-1")
                    {
                        MultiSpinnerWithInput.statusCodesDict.TryGetValue(code, out selectedItem);
                    }

                    // A known code, with or without sub-codes, gets the visibility the layout
                    // gives a freshly inflated row (Visible).
                    if (selectedItem != null)
                    {
                        button.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        button.Visibility = ViewStates.Gone;
                    }
                }
            }
            return v;
        }

        /// <summary>
        /// Drop-down rows use the base binding only, so the arrow rule in GetView does not apply to
        /// them.
        /// </summary>
        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return base.GetDropDownView(position, convertView, parent);
        }

    }

    internal class ViewHolderWithInput : Java.Lang.Object
    {
        public TextView View { get; set; }
        public ImageView Icon { get; set; }

    }
}
