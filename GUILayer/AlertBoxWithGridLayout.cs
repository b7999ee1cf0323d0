/*
 * Shows a non-cancellable dialog whose grid holds one image per GridItem, taken from a
 * List<GridItem> passed in advancedParams. Show inflates the grid layout and keeps the list in
 * optionItems. For each item it adds an ImageView, using the item's label both as the drawable
 * resource name and as the view tag. A tap on an image goes to Img_Click, which finds the item by
 * that tag and calls its ItemAction with the label. Close dismisses the dialog that Show last
 * created.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;

using AndroidX.RecyclerView.Widget;
using Java.Lang;

namespace GUILayer
{
    
    public class PIAlertBoxWithGridLayout
    {
        /// <summary>
        /// Holds whichever instance was constructed last, set in the constructor; each new instance
        /// replaces it.
        /// </summary>
        public static PIAlertBoxWithGridLayout m_cInstance;

        private List<GridItem> optionItems;

        public Action SetAction;

        private CustomAlertDialog alertDialog;

        /// <summary>
        /// Constructor
        /// </summary>
        public PIAlertBoxWithGridLayout()
        {
            m_cInstance = this;
        }

        public void Show(PIForm form, Action<AlertBoxBaseEventArgs> ButtonPressed,
            List<object> advancedParams)
        {
            foreach(var optionParams in advancedParams)
            {
                // If several lists are passed, the last one wins; if none is passed, optionItems
                // keeps the list from an earlier Show on this instance, or stays null.
                if (optionParams is List<GridItem>)
                {
                    optionItems = (List<GridItem>)optionParams;
                }

            }

            Context context = form.m_form;
                LayoutInflater inflater = (LayoutInflater)context
                                                .GetSystemService(Context.LayoutInflaterService);
                View layout = inflater.Inflate(PIResources.GetLayoutResource("dialog_grid"), null);
                layout.SetPadding(15, 15, 15, 15);
                // Sets a height of 400 pixels and a width of -2, Android's WRAP_CONTENT, for the
                // whole dialog content.
                GridLayout.LayoutParams layoutParams = new GridLayout.LayoutParams();
            layoutParams.Height = 400;
            layoutParams.Width = -2;
            
            layout.LayoutParameters = layoutParams;
            alertDialog = new CustomAlertDialog(context);
                alertDialog.SetCancelable(false);
                LinearLayout buttonView = layout.FindViewById<LinearLayout>(PIResources.GetIdResource("btnLayoutView"));
                // The root view of the inflated layout must itself be a GridLayout, or this cast
                // throws InvalidCastException.
                GridLayout gridView = (GridLayout)layout;

            foreach (var item in optionItems)
            {
                var imgView = new ImageView(context);
                imgView.SetImageResource(PIResources.GetDrawableResource(item.ItemLabel));
                GridLayout.LayoutParams p = new GridLayout.LayoutParams();
                p.Height = -2;
                p.Width = -2;

                imgView.SetPadding(30, 15, 30, 15);

                // The label doubles as the lookup key used by Img_Click, so two items with the
                // same label both map to the first matching item.
                imgView.Tag = item.ItemLabel;
                gridView.AddView(imgView);
                imgView.LayoutParameters = p;
                imgView.Click += Img_Click;
                // Selected items are drawn at half opacity and still respond to taps.
                if (item.IsSelected)
                    imgView.Alpha = 0.5f;
            }

            alertDialog.SetView(layout);
            alertDialog.Show();

        }

        /*****************************************************************
         * Function: Img_Click()
         * Description: This function handles the on click action of option grid
         * OUT: NONE
         ****************************************************************/
        private void Img_Click(object sender, EventArgs e)
        {
            ImageView img = (ImageView)sender;
            if (img != null)
            {
                var imgTag = img.Tag.ToString();

                // Matches the tapped view's tag string against each item's label and takes the
                // first hit; with no match the tap has no effect.
                GridItem p_oItem = optionItems.Where(o => o.ItemLabel.Equals(imgTag)).FirstOrDefault();

                if (p_oItem != null)
                {
                    p_oItem.ItemAction(p_oItem.ItemLabel);
                }
            }
        }
        /// <summary>
        /// Method returns user selected value
        /// </summary>
        /// <returns></returns>
        public Action getAction()
        {
            return this.SetAction;
        }

        private void list_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ListBoxItem boxItem = ((ListView)sender).GetItemAtPosition(e.Position) as ListBoxItem;
            boxItem.ItemAction(); 
            Close();
        }

        public void Close()
        {
            if (alertDialog != null)
            {
                alertDialog.Dismiss();
            }
        }
    }
    /// <summary>
    /// Represents grid item which has an ItemAction of type Action
    /// </summary>
    public class GridItem : Java.Lang.Object
    {
        public Action<string> ItemAction;
        public string ItemLabel;
       public bool IsSelected;

        public GridItem(Action<string> itemAction, string itemLabel,bool selected)
        {
            ItemAction = itemAction;
            ItemLabel = itemLabel;
            IsSelected = selected;
        }
    }
}
