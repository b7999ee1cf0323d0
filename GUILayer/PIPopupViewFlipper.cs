/*
 * Builds the pages of a ViewPager popup from an XML document. ParseDocumentAndUpdateUi walks the
 * /flipper/layouts/layout nodes, and CreatePageControl turns each node, by its type attribute,
 * into an inflated view: a button grid, a time slider, a nested pager with indicator dots, or a
 * dialog with OK or confirm/cancel buttons. Each button stores its XML click attribute in its Tag.
 * Its click handler passes that string to InvokeMethodFromString, which uses reflection to call
 * the public parameterless method of that name on this object. This is how btnDelay_Click and
 * btnDelayOk_Click move the outer pager to pages 1 and 2. SetDemoDocument has to run before
 * parsing, or the parse returns an empty list.
 */
using System;
using System.Xml;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content;
using GUILayer;
using AndroidX.ViewPager.Widget;
using Android.Views.Animations;
using Android.Animation;
using Android.Graphics;
using Android.Content.Res;
using Java.Lang.Reflect;
using Java.Lang;


namespace GUILayer
{
    /// <summary>
    /// "ELPopupViewFliper" - Control
    /// </summary>
    public class PIPopupViewFlipper : PIControl
    {
        /// <summary>
        /// The view passed to the constructor. pPopupViewFlipper reads it as the outer ViewPager,
        /// whose Context is used by the indicator dots, the button layouts and every click handler.
        /// </summary>
        private View v;
        private Context mContext;
        private PIForm pParent;
        private bool mCanceled;
        private PIImage m_image;
        private AnimatorSet animSet;
        /// <summary>
        /// Set by SetDemoDocument and read only by ParseDocumentAndUpdateUi. While it is null,
        /// parsing returns an empty list instead of throwing.
        /// </summary>
        private XmlDocument doc;
        /// <summary>
        /// Context of the constructor's view. Page layouts are inflated with it, while grid buttons
        /// and indicator dots use the pager's Context instead.
        /// </summary>
        private Context pContext;

        /// <summary>
        /// Yields null when the wrapped view is not a ViewPager. The handlers and navigation
        /// methods that read its Context or call SetCurrentItem would then throw a
        /// NullReferenceException.
        /// </summary>
        ViewPager pPopupViewFlipper { get { return v as ViewPager; } }
        public PIPopupViewFlipper(PIForm parent, View view) : base(parent, view) {
            v = view;
            pContext = view.Context;
        }

        public void SetDemoDocument(XmlDocument xdoc)
        {
            doc = xdoc;
        }
        /// <summary>
        /// Returns one view per layout node, in document order, so three layout nodes give a
        /// three-element list. Adding the views to a pager is left to the caller. A node whose type
        /// is not recognised adds a null entry rather than being skipped, so list positions still
        /// match node positions.
        /// </summary>
        public List<View> ParseDocumentAndUpdateUi()
        {
            List<View> listView = new List<View>();
            if (doc != null)
            {
                foreach (XmlNode node in doc.SelectNodes("/flipper/layouts/layout"))
                {
                    listView.Add(CreatePageControl(node));
                }

            }
            return listView;
        }
        /// <summary>
        /// Dispatches on the exact, case-sensitive type attribute. An unknown type returns null. A
        /// node with no type attribute throws a NullReferenceException at the Attributes lookup.
        /// CreateELPageViewer calls this method again for its child nodes, so pages can nest.
        /// </summary>
        private View CreatePageControl(XmlNode elementNode)
        {
            View view = null;
            switch (elementNode.Attributes["type"].Value)
            {
                case "ELGridLayout":
                    view = CreateELGridLayout(elementNode);
                    break;
                case "ELTimeProgress":
                    view = CreateELTimeProgress(elementNode);
                    break;
                case "ELPageViewer":
                    view = CreateELPageViewer(elementNode);
                    break;
                case "ELInfoDialog":
                    view = CreateELInfoDialog(elementNode);
                    break;
                case "ELQuantityDeviation":
                    view = CreateELQuantityDeviation(elementNode);
                    break;
                case "ELConfirmOKCancel":
                    view = CreateELConfirmOKCancel(elementNode);
                    break;
            }
            return view;
        }
        /// <summary>
        /// Inflates the confirm layout and stores the clickConfirmOk and clickConfirmCancel values
        /// in the two buttons' Tags. Both buttons share BtnConfirm_Click, which tells them apart
        /// only by the method name in their Tag. A missing attribute throws when its Value is read.
        /// </summary>
        private View CreateELConfirmOKCancel(XmlNode elementNode)
        {
            View view = (LinearLayout)LayoutInflater.From(pContext).Inflate(PIResources.GetLayoutResource("confirm_cancelDialog"),null);
            ImageButton buttonOk = (ImageButton)view.FindViewById(PIResources.GetIdResource("btnConfirmOk"));
            View buttonCancel = (ImageButton)view.FindViewById(PIResources.GetIdResource("btnConfirmCancel"));
            buttonOk.Tag = elementNode.Attributes["clickConfirmOk"].Value;
            buttonOk.Click += BtnConfirm_Click;
            buttonCancel.Tag = elementNode.Attributes["clickConfirmCancel"].Value;
            buttonCancel.Click += BtnConfirm_Click;
            return view;
        }

        /// <summary>
        /// The cast throws if the sender is not an ImageButton, so the null check only catches a
        /// null sender. An empty Tag makes the click do nothing.
        /// </summary>
        private void BtnConfirm_Click(object sender, EventArgs e)
        {
            ImageButton button = (ImageButton)sender;
            if (button != null && !string.IsNullOrEmpty(button.Tag.ToString()))
            {
                InvokeMethodFromString(pPopupViewFlipper.Context, button.Tag.ToString());
            }

        }
        /// <summary>
        /// Inflates the infoDialog layout, looks up btnQuantityDeviOk in it, and binds that
        /// button's click attribute to BtnQuantityDeviOk_Click.
        /// </summary>
        private View CreateELQuantityDeviation(XmlNode elementNode)
        {
            View view = (LinearLayout)LayoutInflater.From(pContext).Inflate(PIResources.GetLayoutResource("infoDialog"), null);
            View buttonQuantityDeviOk = (ImageButton)view.FindViewById(PIResources.GetIdResource("btnQuantityDeviOk"));
            buttonQuantityDeviOk.Tag = elementNode.Attributes["click"].Value;
            buttonQuantityDeviOk.Click += BtnQuantityDeviOk_Click;
            return view;

        }

        private void BtnQuantityDeviCancel_Click(object sender, EventArgs e)
        {
            ImageButton button = (ImageButton)sender;
            if (button != null && !string.IsNullOrEmpty(button.Tag.ToString()))
            {
                InvokeMethodFromString(pPopupViewFlipper.Context, button.Tag.ToString());
            }
        }

        private void BtnQuantityDeviOk_Click(object sender, EventArgs e)
        {
            ImageButton button = (ImageButton)sender;
            if (button != null && !string.IsNullOrEmpty(button.Tag.ToString()))
            {
                InvokeMethodFromString(pPopupViewFlipper.Context, button.Tag.ToString());
            }
        }
        /// <summary>
        /// Uses the same infoDialog layout as the quantity page, but wires its btnInfoDialogOk
        /// button to the node's click attribute.
        /// </summary>
        private View CreateELInfoDialog(XmlNode elementNode)
        {
            View view = (LinearLayout)LayoutInflater.From(pContext).Inflate(PIResources.GetLayoutResource("infoDialog"), null);
            View buttonOk = (ImageButton)view.FindViewById(PIResources.GetIdResource("btnInfoDialogOk"));
            buttonOk.Tag = elementNode.Attributes["click"].Value;
            buttonOk.Click += BtnOkInfoDialog_Click;
            return view;
        }


        private void BtnOkInfoDialog_Click(object sender, EventArgs e)
        {
            ImageButton button = (ImageButton)sender;
            if (button != null && !string.IsNullOrEmpty(button.Tag.ToString()))
            {
                InvokeMethodFromString(pPopupViewFlipper.Context, button.Tag.ToString());
            }
        }
        /// <summary>
        /// Builds a nested pager. Each child layout node becomes a page through the same
        /// CreatePageControl dispatch. The pages are added to the adapter before AddViewPagerImages
        /// runs, because that method creates one dot per adapter page and would create none if it
        /// ran first.
        /// </summary>
        private View CreateELPageViewer(XmlNode elementNode)
        {
            LinearLayout view = (LinearLayout)LayoutInflater.From(pContext).Inflate(PIResources.GetLayoutResource("viewPager"), null);
            var adapter = new MainPagerAdapter();
            var viewPager = (ViewPager)view.FindViewById(PIResources.GetIdResource("view_pager"));
            viewPager.Adapter = adapter;
            // PageScrolled fires repeatedly while the user drags. Its Position is the leftmost
            // page currently shown, so the highlight moves once a page has fully passed.
            viewPager.PageScrolled += SecondPager_PageScrolled;
            LinearLayout viewPageImages = (LinearLayout)view.FindViewById(PIResources.GetIdResource("view_pager_images"));

            List<View> pageLayouts = new List<View>();
            foreach (XmlNode node in elementNode.SelectNodes("layout"))
            {
                pageLayouts.Add(CreatePageControl(node));
            }
            // Each page is added at its list index, so the page order follows the order of the
            // layout nodes. With child nodes A, B, C, page 0 is A and page 2 is C.
            for (int i = 0; i < pageLayouts.Count; i++)
            {
                adapter.addView(pageLayouts[i],i);
            }

            AddViewPagerImages(adapter, viewPageImages);
            return view;
        }
        /// <summary>
        /// Searches the sender pager's descendant views for the indicator row and, if one is found,
        /// highlights the dot at the scrolled position. If none is found, nothing changes.
        /// </summary>
        private void SecondPager_PageScrolled(object sender, ViewPager.PageScrolledEventArgs e) {
            LinearLayout view_pager_images= (LinearLayout)((ViewPager)sender).FindViewById(PIResources.GetIdResource("view_pager_images"));
            if (view_pager_images != null)
            {
                SetViewPagerImages(e.Position, view_pager_images);
            }
        }
        /// <summary>
        /// Adds one 30x30 pixel dot per adapter page, with a 20-pixel right margin on every dot
        /// except the last. Each dot's Tag holds its index, and dot 0 starts highlighted. With
        /// three pages the row is 30+20+30+20+30 = 130 pixels wide.
        /// </summary>
        private void AddViewPagerImages(MainPagerAdapter adapter, LinearLayout view_pager_images) {
            for (int i = 0; (i < adapter.Count); i++)
            {
                ImageView layout = new ImageView(pPopupViewFlipper.Context);
                LinearLayout.LayoutParams parms = new LinearLayout.LayoutParams(30, 30);
                if (i + 1 != adapter.Count)
                {
                    parms.SetMargins(0, 0, 20, 0);
                }
                layout.LayoutParameters = parms;
                layout.SetScaleType(ImageView.ScaleType.FitCenter);
                layout.Tag = i;
                if (i == 0)
                {
                    layout.SetImageResource(PIResources.GetDrawableResource("slider_navigation_highlight"));
                }
                else
                {
                    layout.SetImageResource(PIResources.GetDrawableResource("slider_navigation_normal"));
                }
                view_pager_images.AddView(layout);
            }
        }

        /// <summary>
        /// Highlights the child whose index equals position and resets all the others. With four
        /// dots and position 2, the third dot is lit. A position outside 0 to ChildCount-1 leaves
        /// every dot normal.
        /// </summary>
        private void SetViewPagerImages(int position, LinearLayout view_pager_images)
        {
            int newPos = position;
            for (int i=0; i < view_pager_images.ChildCount;i++) {
                ImageView pos = (ImageView)view_pager_images.GetChildAt(i);
                if (pos != null)
                {
                    if (i == newPos)
                    {
                        pos.SetImageResource(PIResources.GetDrawableResource("slider_navigation_highlight"));
                    }
                    else
                    {
                        pos.SetImageResource(PIResources.GetDrawableResource("slider_navigation_normal"));
                    }
                }
            }

        }
        /// <summary>
        /// The seek bar counts quarter hours from 0 to 96. SeekBarChangeListener writes the
        /// matching hours and minutes into the two labels, and the OK button's Tag takes the node's
        /// click attribute.
        /// </summary>
        private View CreateELTimeProgress(XmlNode elementNode)
        {
            View view = (LinearLayout)LayoutInflater.From(pContext).Inflate(PIResources.GetLayoutResource("progressSilder"), null);

            SeekBar progress = (SeekBar) view.FindViewById(PIResources.GetIdResource("volume_bar"));
            TextView hour = (TextView) view.FindViewById(PIResources.GetIdResource("lblHour"));
            TextView minutes = (TextView) view.FindViewById(PIResources.GetIdResource("lblMinutes"));
            View okbutton = (ImageButton)view.FindViewById(PIResources.GetIdResource("btnOk"));
            okbutton.Tag = elementNode.Attributes["click"].Value;
            okbutton.Click += BtnOk_Click;
            // 96 steps of 15 minutes each. At the maximum, the labels read 24 and 0.
            progress.Max = 96;
            progress.SetOnSeekBarChangeListener(new SeekBarChangeListener(hour, minutes));
            return view;
        }
        private void BtnOk_Click(object sender, EventArgs e)
        {
                    ImageButton button = (ImageButton)sender;

                    if (!string.IsNullOrEmpty(button.Tag.ToString()))
                    {
                        InvokeMethodFromString(pPopupViewFlipper.Context, button.Tag.ToString());
                    }
        }

        /// <summary>
        /// Sizes the grid from the rowCount and colCount attributes. A value that does not parse
        /// leaves its count at 0. Controls are added row by row in document order, and null results
        /// for unsupported types are dropped. A button with isGridItem true takes its cell from its
        /// own row and col specs, while any other button goes to the grid's next free cell.
        /// </summary>
        private View CreateELGridLayout(XmlNode elementNode)
        {
            GridLayout view = (GridLayout)LayoutInflater.From(pContext).Inflate(PIResources.GetLayoutResource("masterGrid"), null);
            int rowCounts = 0;
            Int32.TryParse(elementNode.Attributes["rowCount"].InnerText, out rowCounts);
            int colCounts = 0;
            Int32.TryParse(elementNode.Attributes["colCount"].InnerText, out colCounts);
            view.RowCount = rowCounts;
            view.ColumnCount = colCounts;

            foreach (XmlNode row in elementNode.SelectNodes("row"))
            {
                foreach (XmlNode control in row.SelectNodes("control"))
                {
                    View customControl = CreateControl(control);
                    if (customControl != null)
                    {
                        view.AddView(customControl);
                    }
                }
            }
            return view;
        }

        /// <summary>
        /// Only the ELButton type produces a control. Any other type returns null, which
        /// CreateELGridLayout then skips.
        /// </summary>
        private Android.Views.View CreateControl(XmlNode item)
        {
            Android.Views.View control = null;
            if (item.Attributes["type"].Value == "ELButton")
            {
                control = CreateELButton(item);
            }
            return control;
        }

        /// <summary>
        /// Creates an instance of the first type named className in the Mono.Android assembly,
        /// passing the pager's Context as the only constructor argument. First throws when no such
        /// type exists.
        /// </summary>
        private object MagicallyCreateInstance(string className)
        {
            return Activator.CreateInstance(GetAssemblyNameContainingType("Mono.Android").GetTypes().First(t => t.Name == className), new object[] { pPopupViewFlipper.Context });
        }
        /// <summary>
        /// The argument is compared with the simple names of the loaded assemblies. The first match
        /// is returned, or null when none matches.
        /// </summary>
        public static Assembly GetAssemblyNameContainingType(string typeName)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.GetName().Name.Equals(typeName))
                {
                    return a;
                }
            }
            return null;
        }
        /// <summary>
        /// Looks up a drawable by name in the app's own package at runtime. An unknown name yields
        /// 0.
        /// </summary>
        public int GetImageFromResource(string imageName)
        {
            return pPopupViewFlipper.Resources.GetIdentifier(imageName, "drawable", pPopupViewFlipper.Context.PackageName);
        }

        /// <summary>
        /// Inflates the button-with-text layout and fills it from the control node: the caption,
        /// the icon and background drawable names, the text colour and a float text size. The whole
        /// inflated view is the click target, with the click attribute stored in its Tag. Every
        /// attribute read here must exist, or its Value access throws.
        /// </summary>
        private View CreateELButton(XmlNode item)
        {
            View view = LayoutInflater.From(pPopupViewFlipper.Context).Inflate(PIResources.GetLayoutResource("buttonwithtext"), null);
            if (view != null)
            {
                view.Clickable = true;
                ImageView textview = (ImageView)view.FindViewById(PIResources.GetIdResource("btnImageView"));
                TextView textView = (TextView)view.FindViewById(PIResources.GetIdResource("lblTitle"));
                view.Tag = item.Attributes["click"].Value;
                view.Click += ButtonWithText_Click;
                textView.Text = item.Attributes["caption"].Value;
                // Android resource names are lowercase, so an icon attribute of "Delay" is looked
                // up as "delay".
                textview.SetImageResource(GetImageFromResource(item.Attributes["icon"].Value.ToLower()));
                view.SetBackgroundResource(GetImageFromResource(item.Attributes["background"].Value.ToLower()));
                textView.SetTextColor(Android.Graphics.Color.ParseColor(item.Attributes["textColor"].Value));
                // float.Parse throws a FormatException when textSize is not a number, whereas the
                // TryParse calls below fall back to 0.
                textView.TextSize = float.Parse(item.Attributes["textSize"].Value);
            }


            // Width and height come from the width and height attributes, in pixels. A value that
            // does not parse becomes 0.
            GridLayout.LayoutParams param = new GridLayout.LayoutParams();
            int width = 0;
            int height = 0;
            Int32.TryParse(item.Attributes["width"].Value, out width);
            Int32.TryParse(item.Attributes["height"].Value, out height);
            param.Height = height;
            param.Width = width;


            // The button is pinned to a grid cell only when isGridItem is exactly "true".
            // Otherwise only its width and height are set.
            if (item.Attributes["isGridItem"].Value == "true")
            {
                int col = 0;
                int row = 0;
                int colSpan = 0;
                float colWeight = 0.0f;
                float rowWeight = 0.0f;
                int paddingLeft = 0;
                int paddingRight = 0;

                Int32.TryParse(item.Attributes["col"].Value, out col);
                Int32.TryParse(item.Attributes["row"].Value, out row);
                Int32.TryParse(item.Attributes["colSpan"].Value, out colSpan);
                float.TryParse(item.Attributes["colWeight"].Value, out colWeight);
                float.TryParse(item.Attributes["rowWeight"].Value, out rowWeight);
                // paddingLeft and paddingRight are optional and default to 0. They become the
                // cell's left and right margins.
                if (item?.Attributes["paddingLeft"] != null)
                {
                    Int32.TryParse(item.Attributes["paddingLeft"].Value, out paddingLeft);
                }
                if (item?.Attributes["paddingRight"] != null)
                {
                    Int32.TryParse(item.Attributes["paddingRight"].Value, out paddingRight);
                }
                // A colSpan of 0, or one that does not parse, uses the spec without a span, which
                // means span 1. For example, col=2 with colSpan=3 and colWeight=1 covers columns 2
                // to 4 and takes a weighted share of the extra width.
                if (colSpan == 0)
                {
                    param.ColumnSpec = GridLayout.InvokeSpec(col, colWeight);
                }
                else
                {
                    param.ColumnSpec = GridLayout.InvokeSpec(col, colSpan, colWeight);
                }
                param.LeftMargin = paddingLeft;
                param.RightMargin = paddingRight;
                // The row spec takes only the start row and the weight, so a button always
                // occupies a single row.
                param.RowSpec = GridLayout.InvokeSpec(row, rowWeight);
            } 

            view.LayoutParameters = param;
            return view;
        }
        /// <summary>
        /// Runs when InvokeMethodFromString receives the name btnDelay_Click from a button Tag. It
        /// scrolls the outer pager, with animation, to its second page (index 1).
        /// </summary>
        public void btnDelay_Click()
        {
        pPopupViewFlipper.SetCurrentItem(1,true);
        }

        /// <summary>
        /// Reached the same way by name. It scrolls the outer pager, with animation, to its third
        /// page (index 2).
        /// </summary>
        public void btnDelayOk_Click()
        {
        pPopupViewFlipper.SetCurrentItem(2,true);
        }
        /// <summary>
        /// Grid buttons store the Tag on the whole inflated view, so the sender is cast to View
        /// rather than ImageButton.
        /// </summary>
        private void ButtonWithText_Click(object sender, EventArgs e)
        {
            var button = (View)sender;
            if (!string.IsNullOrEmpty(button.Tag.ToString()))
            {
                InvokeMethodFromString(pPopupViewFlipper.Context, button.Tag.ToString());
            }


        }

        /// <summary>
        /// Looks up a public method of this object's runtime type by its exact, case-sensitive name
        /// and invokes it with no arguments. An unknown name does nothing. A name that has several
        /// public overloads makes GetMethod throw AmbiguousMatchException, and a matching method
        /// that needs parameters makes Invoke throw.
        /// </summary>
        public void InvokeMethodFromString(Context mContext, string methodName)
        {

            System.Reflection.MethodInfo methodInfo = GetType().GetMethod(methodName);
            if (methodInfo != null)
                methodInfo.Invoke(this, null);

        }


    }

    /// <summary>
    /// Returning true consumes every touch event, so a view given this listener no longer handles
    /// swipes or taps itself.
    /// </summary>
    public class PagerOnTouchListener : Java.Lang.Object, View.IOnTouchListener
    {

        //Einfach und effizient, kümmert sich aber um nix aus dem Event
        public bool OnTouch(View v, MotionEvent e)
        {
            //OnTouch liefert false, wenn die Aktion  durch unten return weiterverarbeitet werden soll
            return true;
        }
    }

}
