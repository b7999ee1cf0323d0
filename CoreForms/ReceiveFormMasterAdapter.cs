/*
 * Three list adapters show BarcodeItem rows in an Android ListView, each over a caller-supplied
 * List<T> that it keeps by reference and prepends to through Add. Each GetView inflates a row
 * layout once, caches its controls in a private view holder stored in the row's Tag, and rebinds
 * them to the item at the requested position. BarcodeAdapter shows only the barcode, while the two
 * master adapters add a photo marker and a status button whose icon reflects the item's state. All
 * three play a slide-in animation on the top row after an Add, driven by the added and
 * firstLoadItem flags.
 */
using System;
using System.Collections.Generic;

using GUILayer;

using Android.Widget;
using Android.Content;
using Android.Views.Animations;
using Android.App;
using Android.Views;
using Android.Graphics;
using Android.Media;

using BaseLib;
using DatabaseLib;
using System.Collections;

namespace CoreForms
{
    public class BarcodeAdapter<T> : BaseAdapter
    {
        protected Activity Context;
        protected List<T> ServiceItems;

        /// <summary>
        /// Toggled on each bind of position 0 while the list has six items or fewer, so the
        /// animation can run only on every second such bind.
        /// </summary>
        private bool firstLoadItem = false;
        /// <summary>
        /// Set by Add and cleared once the slide-in animation has run on the top row.
        /// </summary>
        bool added;


        public BarcodeAdapter(Activity context, IEnumerable services)
        {
            this.Context = context;
            // The as-cast keeps the caller's list itself, so Add also changes the caller's list.
            // Any other IEnumerable leaves ServiceItems null.
            ServiceItems = services as List<T>;
        }

        /// <summary>
        /// Ids are positions, so an item's id changes when Add shifts it down one row.
        /// </summary>
        public override long GetItemId(int position) { return position; }

        public override int Count
        {
            get { return ServiceItems.Count;}
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            BarcodeViewHolder holder = null;

            Android.Views.View view = convertView;
            // A null convertView means a fresh row: it is inflated and its label cached in a new
            // holder. Otherwise the holder is read back from the row's Tag.
            if (view == null)
            {
                view = Context.LayoutInflater.Inflate(PIResources.GetLayoutResource("barcoderow"), null);
                holder = new BarcodeViewHolder();
                holder.Barcode = view.FindViewById<TextView>(PIResourceExternal.GetId("lblBarcode"));
                view.Tag = holder;
            }
            else
            {
                holder = view.Tag as BarcodeViewHolder;
            }

            // Items are cast to BarcodeItem regardless of T, so the list must hold BarcodeItem
            // objects.
            BarcodeItem tempServiceItem = ServiceItems[position] as BarcodeItem;

            holder.Barcode.Text = tempServiceItem.Barcode;


            // Only the top row animates, because Add inserts at index 0. With more than six items,
            // the first bind after Add animates. With six or fewer, each bind toggles
            // firstLoadItem. Starting from false, the first bind after Add only sets it to true,
            // and the second clears it, animates, and resets added.
            if (position == 0)
            {
                if (ServiceItems.Count > 6)
                {
                    if (added)
                    {
                        Android.Views.Animations.Animation hyperspaceJump = null;
                        hyperspaceJump = Android.Views.Animations.AnimationUtils.LoadAnimation(Context, PIResourceExternal.GetAnimationResource("slide_in"));
                        view.StartAnimation(hyperspaceJump);
                        added = false;
                    }
                }

                else
                {
                    if (!firstLoadItem)
                    {   
                        firstLoadItem = true;
                    }
                    else
                    {
                        firstLoadItem = false;
                        if (added)
                        {
                            Android.Views.Animations.Animation hyperspaceJump = null;
                            hyperspaceJump = Android.Views.Animations.AnimationUtils.LoadAnimation(Context, PIResourceExternal.GetAnimationResource("slide_in"));
                            view.StartAnimation(hyperspaceJump);
                            added = false;
                        }
                    }
                }
            }

            return view;
        }

        

        /// <summary>
        /// Inserts at the front so the new item becomes position 0, sets added for the animation,
        /// and refreshes the list.
        /// </summary>
        public void Add(T service, ListView listView)
        {
            ServiceItems.Insert(0, service);
            added = true;
            this.NotifyDataSetChanged();

        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Returns null when the stored item is not a Java.Lang.Object.
            var item = ServiceItems[position] as Java.Lang.Object;
            return item;
        }

        /// <summary>
        /// Stored in the row's Tag, which holds a Java.Lang.Object, hence the base class.
        /// </summary>
        class BarcodeViewHolder : Java.Lang.Object
        {
            public TextView Barcode { get; set; }
        }
    }

    /// <summary>
    /// Row data for the barcode adapters. They read Barcode, Info, pbHasPhoto, pbIsScanned,
    /// pbIsDamaged and BarcodeSelectAction.
    /// </summary>
    public class BarcodeItem
    {
        public int Id { get; set; }
        public string Barcode { get; set; }
        public string Info { get; set; }
        public bool pbIsDamaged { get; set; }
        /// <summary>
        /// BarcodeMasterAdapter's status button calls this with the row's barcode.
        /// </summary>
        public System.Action<string> BarcodeSelectAction { get; set; }
        public int piPuObjectId { get; set; }
        public bool pbHasPhoto { get; set; }
        public bool pbIsScanned { get; set; }
        public bool pbIsManuellScan { get; set; }
        public DateTime ptScanTime { get; set; }
        
    }

    public class BarcodeMasterAdapterOverview<T> : BaseAdapter
    {
        protected Activity Context;
        public List<T> ServiceItems;

        private bool firstLoadItem = false;
        bool added;
        /// <summary>
        /// Receives the BarcodeItem of the row whose status button was tapped.
        /// </summary>
        public System.Action<BarcodeItem> pClickAction;

        public BarcodeMasterAdapterOverview(Activity context, IEnumerable services, System.Action<BarcodeItem> ClickAction)
        {
            this.Context = context;
            ServiceItems = services as List<T>;
            pClickAction = ClickAction;
        }

        public override long GetItemId(int position) { return position; }

        public override int Count
        {
            get { return ServiceItems.Count; }
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            BarcodeItem tempServiceItem = null;

            BarcodeViewHolder holder = null;

            Android.Views.View view = convertView;
            if (view == null)
            {
                view = Context.LayoutInflater.Inflate(PIResources.GetLayoutResource("barcodemasterrowoverview"), null);
                holder = new BarcodeViewHolder();
                holder.RowView = view;
                holder.Info = view.FindViewById<TextView>(PIResourceExternal.GetId("lblInfo"));
                holder.Barcode = view.FindViewById<TextView>(PIResourceExternal.GetId("lblBarcode"));
                holder.Status = view.FindViewById<ImageButton>(PIResourceExternal.GetId("btnChangeStatus"));
                holder.Camera = view.FindViewById<ImageButton>(PIResourceExternal.GetId("btnShowImage"));
                // The click handler is attached once per inflated row and reads rowHolder.Item
                // only when clicked. Because every bind updates Item, a recycled row reports the
                // item it currently shows.
                BarcodeViewHolder rowHolder = holder;
                holder.Status.Click += delegate
                {
                    pClickAction(rowHolder.Item);
                };
                view.Tag = holder;
            }
            else
            {
                holder = view.Tag as BarcodeViewHolder;
            }


            tempServiceItem = ServiceItems[position] as BarcodeItem;
            // Item must be refreshed on every bind so the status click passes the right item.
            holder.Item = tempServiceItem;
            holder.BarcodeSelectAction = tempServiceItem.BarcodeSelectAction;
            holder.Info.Text = tempServiceItem.Info;
            holder.Barcode.Text = tempServiceItem.Barcode;
            holder.psBarcode = tempServiceItem.Barcode;

            // Invisible hides the camera button but keeps its space in the row layout.
            if (tempServiceItem.pbHasPhoto)
            {
                holder.Camera.Visibility = ViewStates.Visible;
            }
            else
            {
                holder.Camera.Visibility = ViewStates.Invisible;
            }
            
            // An unscanned item shows the not-scanned image whatever its damage flag. A scanned
            // item shows the damage image if damaged and the accept image otherwise.
            if (tempServiceItem.pbIsScanned)
            {
                if (tempServiceItem.pbIsDamaged)
                {
                    holder.Status.SetImageResource(PIResources.GetExtDrawableResource("sendungsstatus_mt_dmg"));
                }
                else
                {
                    holder.Status.SetImageResource(PIResources.GetExtDrawableResource("bms_btnaccept"));
                }
            }
            else
            {
                holder.Status.SetImageResource(PIResources.GetExtDrawableResource("notscanned"));
            }

            // Same top-row slide-in rule as BarcodeAdapter, with the same six-item threshold and
            // flag toggling.
            if (position == 0)
            {
                if (ServiceItems.Count > 6)
                {
                    if (added)
                    {
                        Android.Views.Animations.Animation hyperspaceJump = null;
                        hyperspaceJump = Android.Views.Animations.AnimationUtils.LoadAnimation(Context, PIResourceExternal.GetAnimationResource("slide_in"));
                        view.StartAnimation(hyperspaceJump);
                        added = false;
                    }
                }

                else
                {
                    if (!firstLoadItem)
                    {
                        firstLoadItem = true;
                    }
                    else
                    {
                        firstLoadItem = false;
                        if (added)
                        {
                            Android.Views.Animations.Animation hyperspaceJump = null;
                            hyperspaceJump = Android.Views.Animations.AnimationUtils.LoadAnimation(Context, PIResourceExternal.GetAnimationResource("slide_in"));
                            view.StartAnimation(hyperspaceJump);
                            added = false;
                        }
                    }
                }
            }

            return view;
        }

        /// <summary>
        /// Same as BarcodeAdapter.Add: prepend at index 0, set added, and refresh.
        /// </summary>
        public void Add(T service, ListView listView)
        {
            ServiceItems.Insert(0, service);
            added = true;
            this.NotifyDataSetChanged();
        }

        public override Java.Lang.Object GetItem(int position)
        {
            var item = ServiceItems[position] as Java.Lang.Object;
            return item;
        }

        /// <summary>
        /// Its fields are rebound on every GetView, and Item feeds the status click handler.
        /// </summary>
        class BarcodeViewHolder : Java.Lang.Object
        {
            public BarcodeItem Item { get; set; }
            public string psBarcode { get; set; }
            public Android.Views.View RowView { get; set; }
            public TextView Barcode { get; set; }
            public TextView Info { get; set; }
            public ImageButton Camera { get; set; }
            public ImageButton Status { get; set; }
            public System.Action<string> BarcodeSelectAction{get;set;}
        }
    }

    /// <summary>
    /// Row with barcode, photo marker and damage icon; unlike the overview it has no not-scanned
    /// state.
    /// </summary>
    public class BarcodeMasterAdapter<T> : BaseAdapter
    {
        protected Activity Context;
        public List<T> ServiceItems;

        private bool firstLoadItem = false;
        bool added;

        public BarcodeMasterAdapter(Activity context, IEnumerable services)
        {
            this.Context = context;
            ServiceItems = services as List<T>;
        }

        public override long GetItemId(int position) { return position; }

        public override int Count
        {
            get { return ServiceItems.Count; }
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            BarcodeItem tempServiceItem = null;

            BarcodeViewHolder holder = null;

            Android.Views.View view = convertView;
            if (view == null)
            {
                view = Context.LayoutInflater.Inflate(PIResources.GetLayoutResource("barcodemasterrow"), null);
                holder = new BarcodeViewHolder();
                holder.RowView = view;
                holder.Barcode = view.FindViewById<TextView>(PIResourceExternal.GetId("lblBarcode"));
                holder.Status = view.FindViewById<ImageButton>(PIResourceExternal.GetId("btnChangeStatus"));
                holder.Camera = view.FindViewById<ImageButton>(PIResourceExternal.GetId("btnShowImage"));                
                // As in the overview, the status button opens the row's unit (the scanners' BarcodeSelectAction).
                BarcodeViewHolder rowHolder = holder;
                // The ?. call makes a tap do nothing when the item has no BarcodeSelectAction.
                // psBarcode is read at click time, so the handler passes the barcode last bound to
                // this row.
                holder.Status.Click += delegate { rowHolder.BarcodeSelectAction?.Invoke(rowHolder.psBarcode); };
                view.Tag = holder;
            }
            else
            {
                holder = view.Tag as BarcodeViewHolder;
            }

            
            tempServiceItem = ServiceItems[position] as BarcodeItem;
            holder.BarcodeSelectAction = tempServiceItem.BarcodeSelectAction;
            holder.Barcode.Text = tempServiceItem.Barcode;
            // Must be updated on every bind because the status click handler passes it.
            holder.psBarcode = tempServiceItem.Barcode;

            if (tempServiceItem.pbHasPhoto)
            {
                holder.Camera.Visibility = ViewStates.Visible;
            }
            else
            {
                holder.Camera.Visibility = ViewStates.Invisible;
            }

            // Only pbIsDamaged chooses the icon here; pbIsScanned is not read.
            if (tempServiceItem.pbIsDamaged)
            {
                holder.Status.SetImageResource(PIResources.GetExtDrawableResource("sendungsstatus_mt_dmg"));
            }
            else
            {
                holder.Status.SetImageResource(PIResources.GetExtDrawableResource("bms_btnaccept"));
            }

            // Same top-row slide-in rule as the other two adapters.
            if (position == 0)
            {
                if (ServiceItems.Count > 6)
                {
                    if (added)
                    {
                        Android.Views.Animations.Animation hyperspaceJump = null;
                        hyperspaceJump = Android.Views.Animations.AnimationUtils.LoadAnimation(Context, PIResourceExternal.GetAnimationResource("slide_in"));
                        view.StartAnimation(hyperspaceJump);
                        added = false;
                    }
                }

                else
                {
                    if (!firstLoadItem)
                    {
                        firstLoadItem = true;
                    }
                    else
                    {
                        firstLoadItem = false;
                        if (added)
                        {
                            Android.Views.Animations.Animation hyperspaceJump = null;
                            hyperspaceJump = Android.Views.Animations.AnimationUtils.LoadAnimation(Context, PIResourceExternal.GetAnimationResource("slide_in"));
                            view.StartAnimation(hyperspaceJump);
                            added = false;
                        }
                    }
                }
            }

            return view;
        }

        public void Add(T service, ListView listView)
        {
            ServiceItems.Insert(0, service);
            added = true;
            this.NotifyDataSetChanged();

        }

        public override Java.Lang.Object GetItem(int position)
        {
            var item = ServiceItems[position] as Java.Lang.Object;
            return item;
        }

        /// <summary>
        /// Holds the last-bound barcode and action that the status click handler uses.
        /// </summary>
        class BarcodeViewHolder : Java.Lang.Object
        {
            public string psBarcode { get; set; }
            public Android.Views.View RowView { get; set; }
            public TextView Barcode { get; set; }
            public ImageButton Camera { get; set; }
            public ImageButton Status { get; set; }
            public System.Action<string> BarcodeSelectAction { get; set; }
        }
    }
}
