/*
 * Wraps an AndroidX RecyclerView in a PIControl and shows a selectable photo gallery in it.
 * PIRecyclerView forwards layout manager, adapter, background, animation and layout-parameter
 * calls to the wrapped view, and SetLayoutManager arranges the items in a grid with the given
 * column count. PIRecyclerViewAdapter binds each PhotoInfo to a cell holding a thumbnail and a
 * selection marker. A tap on the thumbnail toggles the selection both in the cell and in the list
 * passed to the adapter, so the caller reads the user's choice back from its own PhotoInfo
 * objects.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.GridLayout.Widget;
using AndroidX.RecyclerView.Widget;
using System.Collections.Generic;
using Android.Graphics;

namespace GUILayer
{
    public class PIRecyclerView : PIControl
    {
        /// <summary>
        /// Casts the base control's pView. The result is null when that view is not a RecyclerView,
        /// and every forwarding method below would then throw.
        /// </summary>
        AndroidX.RecyclerView.Widget.RecyclerView pRecyclerView
        {
            get { return pView as AndroidX.RecyclerView.Widget.RecyclerView; }
        }
        private Context pContext;

        /// <summary>
        /// Private, so instances are created through pPILinearLayout. The context comes from the
        /// parent form and is used later by the grid layout manager.
        /// </summary>
        PIRecyclerView(PIForm parent, View btn) : base(parent, btn) {
            pContext = parent.GetMForm();
        }

        /// <summary>
        /// Erzeuge ein Container für die RecyclerView
        /// </summary>
        public static PIRecyclerView pPILinearLayout(PIForm parent, AndroidX.RecyclerView.Widget.RecyclerView recyclerView, bool v)
        {
            return new PIRecyclerView(parent, recyclerView);
        }

        /// <summary>
        /// Replaces any existing touch listener on the view with a new PIGestureListener.
        /// </summary>
        public void SetGestureListener() {
            pRecyclerView.SetOnTouchListener(new PIGestureListener());
        }
        /// <summary>
        /// Mit dem übergebene Wert, lässt sich die Darstellung
        /// der NebenEinanderLiegenden ZeilenObjekte "RecyclerView" 
        /// einstellen.
        /// </summary>
        public void SetLayoutManager(int cols) {
            // cols sets the grid's span count. With 3, the photos are laid out three per row,
            // filling left to right. A value below 1 makes GridLayoutManager throw.
            AndroidX.RecyclerView.Widget.RecyclerView.LayoutManager newGrid = new GridLayoutManager(pContext, cols);
            pRecyclerView.SetLayoutManager(newGrid);
        }

        /// <summary>
        /// Die Recycler-View gibt uns einen Adapter über, 
        /// von dem wir dann aus der Applikation heraus die Datenelemente
        /// füllen müssen.
        /// </summary>
        public void SetAdapter(AndroidX.RecyclerView.Widget.RecyclerView.Adapter adapter)
        {
            pRecyclerView.SetAdapter(adapter);
        }

        public void SetHasFixedSize(bool value)
        {
            // True tells the RecyclerView that adapter changes do not alter its own size, so it
            // can skip laying itself out again when items change.
            pRecyclerView.HasFixedSize = value;
        }

        // Hintergrund des RecyclerView in HTML Farben
        public void SetHTMLBackgroundColor(string html)
        {
            // ParseColor accepts #RRGGBB, #AARRGGBB and a set of colour names. Any other text
            // throws an IllegalArgumentException.
            this.pRecyclerView.SetBackgroundColor(Android.Graphics.Color.ParseColor(html));
        }

        public void StartAnimation(Android.Views.Animations.Animation animation)
        {
            pRecyclerView.StartAnimation(animation);
        }

        public void SetLayoutParamerter(Android.Widget.LinearLayout.LayoutParams lParams)
        {
            pRecyclerView.LayoutParameters = lParams;
        }

        public void SetLayoutParamerter(AndroidX.GridLayout.Widget.GridLayout.LayoutParams lParams)
        {
            pRecyclerView.LayoutParameters = lParams;
        }

        public void Clear()
        {
            pRecyclerView.RemoveAllViews();
        }

        public void AddView(View childView)
        {
            pRecyclerView.AddView(childView);
        }

        public void SetParseBackgroundColor(Android.Graphics.Color color)
        {
            this.pRecyclerView.SetBackgroundColor(color);
        }
    }





    /// <summary>
    /// Android-RecyclerView arbeitet nach dem Adapter Pattern und benötigt 
    /// für jedes darzustellende Element ein ViewHolder Objekt.
    /// </summary>
    public class PIRecyclerViewAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
    {

        /// <summary>
        /// Holds two PIImage wrappers, both created on the cell view and then pointed at its
        /// imgSelected and img ImageViews. It also keeps the position and selection from the last
        /// bind, which the click handler reads.
        /// </summary>
        class RecyViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
        {
            public PIImage img;
            public PIImage imgSelected;
            public int pi4Position { get; set; }
            public bool isSelected { get; set; }
            public RecyViewHolder(View view, PIForm form) : base(view)
            {
                imgSelected = PIImage.pPIImage(form, view);
                ImageView imgV = (ImageView)view.FindViewById(PIResources.GetIdResource("imgSelected"));
                imgSelected.pView = imgV;
                img = PIImage.pPIImage(form, view);
                ImageView imgVie = (ImageView)view.FindViewById(PIResources.GetIdResource("img"));
                img.pView = imgVie;
            }
        }

        private List<PhotoInfo> galleryList;
        private Context context;
        private PIForm pForm;

        public PIRecyclerViewAdapter(Context context, PIForm form, List<PhotoInfo> galleryList)
        {
            pForm = form;
            this.galleryList = galleryList;
            this.context = context;
        }

        /// <summary>
        /// Every bind shows the stored selection of the item. The Click handler is added once,
        /// when the holder is created.
        /// </summary>
        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            // Holders are reused for different items, so position and selection have to be
            // rewritten on every bind. The tap handler uses them to know which list entry a tap
            // belongs to.
            RecyViewHolder reholder = (RecyViewHolder)holder;
            reholder.img.SetScaleType(ImageView.ScaleType.CenterCrop);
            reholder.img.SetImageThumbnailResource(galleryList[position].psGuid);
            reholder.pi4Position = position;
            reholder.isSelected = galleryList[position].isSelected;
            reholder.imgSelected.pbVisible = reholder.isSelected;
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // attachToRoot is false because the RecyclerView attaches the cell itself. Inflating
            // with parent still applies the layout's size parameters.
            RecyViewHolder reholder = new RecyViewHolder(LayoutInflater.From(parent.Context).Inflate
              (PIResources.GetLayoutResource("cell_gallery_layout"), parent, false), pForm);
            // Toggles the selection. With item 4 selected, a tap hides its marker and sets
            // galleryList[4].isSelected to false, and a second tap restores both.
            reholder.img.Click += (sender, e) =>
            {
                if (reholder.isSelected)
                {
                    reholder.isSelected = false;
                    reholder.imgSelected.pbVisible = false;
                    galleryList[reholder.pi4Position].isSelected = false;
                }
                else
                {
                    reholder.isSelected = true;
                    reholder.imgSelected.pbVisible = true;
                    galleryList[reholder.pi4Position].isSelected = true;
                }
            };
            return reholder;
        }

        public override int ItemCount
        {
            get { return galleryList.Count; }
        }
    }
    /// <summary>
    /// A new photo starts selected, so every gallery item shows its marker until it is tapped.
    /// </summary>
    public class PhotoInfo
    {
        public PhotoInfo(string sGuid)
        {
            psGuid = sGuid;
            isSelected = true;
        }

        public string psGuid { get; set; }
        public bool isSelected { get; set; }
        public string psDescription { get; set; }
    }
}
