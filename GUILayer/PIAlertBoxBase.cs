/*
 * Provides an instance-based alert dialog base and one subclass, which shows a checklist of orders
 * above its buttons. PIAlertBoxBase keeps the dialog per instance and supplies the icon lookup, an
 * AddButton that tags each button with a numeric id, and a virtual Close. Its click handler calls
 * Close, so a subclass override also runs. PIAlertBoxForForcePickup.Show reads a SortedDictionary
 * of orders from advancedParams and binds it to a ListView through a nested adapter. Checking a
 * row adds its order to the static lstSelectedItems, and unchecking removes it. The constructor
 * publishes the instance in the static m_cInstance, and Close clears it.
 */
using Android.Widget;
using System;
using Android.Views;
using System.Collections.Generic;
using Android.Content;
using System.Linq;
using Android.Database;
using Android.Text;

namespace GUILayer
{
    public abstract class PIAlertBoxBase
    {
        /// <summary>
        /// This is a separate type from PIAlertBox.EDialogIcons with the same values, so passing
        /// one where the other is expected needs a cast.
        /// </summary>
        public enum EDialogIcons
        {
            None,
            Info,
            Warning,
            Question
        }

        /// <summary>
        /// The same distinct bits as PIAlertBox: HasFlag matches only the buttons that were passed.
        /// </summary>
        [Flags]
        public enum EAlertBoxButtons
        {
            Ok = 1,
            Cancel = 2,
            Yes = 4,
            Accept = 16,
            Decline = 32,
            OrderCancel = 64,
            No = 8,
            AcceptOrderCancel = 128,
            ResSentOrder = 256,
            /// <summary>
            /// PIAlertBoxForForcePickup.Show has no branch for Special, so this flag adds no button
            /// there.
            /// </summary>
            Special = 512
        }

        [Flags]
        public enum EAdvancedControls
        {
            None = 0,
            TextInputField = 1,
            DropDownBox = 2,
            OptionBox = 3
        }

        /// <summary>
        /// Belongs to this instance, unlike the static dialog in PIAlertBox. It holds the dialog
        /// built by the latest Show and is the one Close dismisses.
        /// </summary>
        public CustomAlertDialog alertDialog;
        public abstract void Show(PIForm form, string sTitle, string sText, EAlertBoxButtons eButtons, EDialogIcons dialogIcon, Action<AlertBoxBaseEventArgs> ButtonPressed = null, int visibleButton = -1, EAdvancedControls controls = EAdvancedControls.None, List<Object> advancedParams = null);
        public abstract void ShowWithContext(Context form, string sTitle, string sText, EAlertBoxButtons eButtons, EDialogIcons dialogIcon, Action<AlertBoxBaseEventArgs> ButtonPressed = null, int visibleButton = -1, EAdvancedControls controls = EAdvancedControls.None, List<Object> advancedParams = null);

        /// <summary>
        /// Dismisses without catching exceptions and keeps the reference, so repeated calls dismiss
        /// the same dialog again.
        /// </summary>
        public virtual void Close()
        {
            if (alertDialog != null)
            {
                alertDialog.Dismiss();
            }
        }

        /// <summary>
        /// Protected so that subclasses can use it. It maps icons the same way as PIAlertBox: Info
        /// and Warning share a drawable, and None gives -1.
        /// </summary>
        protected static int GetResourceForDialogIcon(EDialogIcons dialogIcon)
        {
            if (dialogIcon == EDialogIcons.Info ||
                dialogIcon == EDialogIcons.Warning)
            {
                return PIResources.GetDrawableResource("ausrufezeichen");
            }
            else if (dialogIcon == EDialogIcons.Question)
            {
                return PIResources.GetDrawableResource("fragezeichen");
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Like PIAlertBox.AddButton, but it also stores buttonId as the view tag and puts sReason
        /// and statusCode into the event arguments of each click.
        /// </summary>
        public virtual void AddButton(LinearLayout btnLayoutView, Action<AlertBoxBaseEventArgs> ButtonPressed, EAlertBoxButtons btnType, int buttonId, string sReason = null, string statusCode = null, Action action = null, Action<string> statusAction = null)
        {
            ImageButton btnDynamic = new ImageButton(btnLayoutView.Context);
            // Show passes ids 0, 1, 2… in the order buttons are added. The same int is later
            // looked up with FindViewWithTag to disable a button.
            btnDynamic.Tag = buttonId;
            // Cancel/No and Ok/Yes/Accept share the blue background and differ only in their
            // image, which FitCenter scales to fit inside the button.
            if (btnType == EAlertBoxButtons.Cancel || btnType == EAlertBoxButtons.No)
            {
                btnDynamic.SetBackgroundResource(PIResources.GetDrawableResource("back_button_blue"));
                btnDynamic.SetImageResource(PIResources.GetDrawableResource("startseite_mt_abbrechen"));
                btnDynamic.SetScaleType(ImageView.ScaleType.FitCenter);
            }
            else if (btnType == EAlertBoxButtons.Ok || btnType == EAlertBoxButtons.Yes || btnType == EAlertBoxButtons.Accept)
            {
                btnDynamic.SetBackgroundResource(PIResources.GetDrawableResource("back_button_blue"));
                btnDynamic.SetImageResource(PIResources.GetDrawableResource("startseite_mt_haken"));
                btnDynamic.SetScaleType(ImageView.ScaleType.FitCenter);
            }
            else if (btnType == EAlertBoxButtons.Decline)
            {
                btnDynamic.SetBackgroundResource(PIResources.GetDrawableResource("back_button_white"));
                btnDynamic.SetImageResource(PIResources.GetDrawableResource("mt_order_decline"));
            }

            // With a callback the dialog stays open. Without one, the virtual Close runs, so a
            // subclass's cleanup (such as clearing m_cInstance) happens too.
            btnDynamic.Click += (object obj, EventArgs args) =>
            {
                if (ButtonPressed != null)
                {
                    ButtonPressed(new AlertBoxBaseEventArgs(btnType, sReason, statusCode));
                }
                else
                {
                    Close();
                }
            };
            LinearLayout.LayoutParams btnLayParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            btnLayParams.Weight = 1;
            btnLayParams.Gravity = GravityFlags.Bottom;
            btnDynamic.LayoutParameters = btnLayParams;
            btnLayoutView.AddView(btnDynamic, btnLayParams);
        }
    }

    /// <summary>
    /// Carries the pressed button plus an optional reason text and status code. Unlike
    /// AlertBoxEventArgs, the status code is a string that defaults to null.
    /// </summary>
    public class AlertBoxBaseEventArgs : EventArgs
    {
        public PIAlertBoxBase.EAlertBoxButtons peButton { get; set; }

        public string psText { get; set; }

        public string iStatusCode { get; set; }

        public Action pAction { get; set; }

        public Action<string> pStatusAction { get; set; }

        internal AlertBoxBaseEventArgs(PIAlertBoxBase.EAlertBoxButtons eButton, string sText = null, string statusCode = null, Action action = null, Action<string> statusAction = null)
        {
            this.pStatusAction = statusAction;
            this.pAction = action;
            this.peButton = eButton;
            this.psText = sText;
            this.iStatusCode = statusCode;
        }
    }
}

namespace GUILayer
{
    /// <summary>
    /// Shows a list of orders with a checkbox per row above the usual buttons, so the user can pick
    /// orders before pressing a button.
    /// </summary>
    public class PIAlertBoxForForcePickup: PIAlertBoxBase
    {
        /// <summary>
        /// Holds the button found for visibleButton in Show, which is then disabled.
        /// </summary>
        private ImageButton btnVisibleButton;
        public string pStatus { get; set; }
        /// <summary>
        /// Set to true just before the dialog is shown.
        /// </summary>
        public bool isShow { get; set; }
        /// <summary>
        /// Static, so only the most recently constructed instance is reachable here. It is set by
        /// the constructor and cleared by Close.
        /// </summary>
        public static PIAlertBoxForForcePickup m_cInstance;

		public PIAlertBoxForForcePickup()
		{
            m_cInstance = this;
		}

        public override void Close()
        {
            base.Close();
            m_cInstance = null;
        }

        public override void ShowWithContext(Context form, string sTitle, string sText, EAlertBoxButtons eButtons, EDialogIcons dialogIcon, Action<AlertBoxBaseEventArgs> ButtonPressed = null, int visibleButton = -1, EAdvancedControls controls = EAdvancedControls.None, List<Object> advancedParams = null)
        {

        }

        static ListView listOrders;
        SortedDictionary<int, OrderObject> m_orderList;
        /// <summary>
        /// Static and shared across instances. Show replaces it with an empty dictionary, and the
        /// adapter's checkbox clicks add or remove entries keyed like the order list.
        /// </summary>
        public static SortedDictionary<int, OrderObject> lstSelectedItems;
        /// <summary>
        /// advancedParams must not be null, because the foreach throws on null.
        /// </summary>
        public override void Show(PIForm form, string sTitle, string sText, EAlertBoxButtons eButtons, EDialogIcons dialogIcon, Action<AlertBoxBaseEventArgs> ButtonPressed = null, int visibleButton = -1, EAdvancedControls controls = EAdvancedControls.None, List<object> advancedParams = null)
        {
            // Takes every SortedDictionary<int, OrderObject> in the list, so the last one wins. If
            // none is found, m_orderList keeps its earlier value, and a null list makes the
            // adapter constructor throw on items.Count.
            foreach (var param in advancedParams)
            {
                if (param is SortedDictionary<int, OrderObject>)
                {
                    this.m_orderList = (SortedDictionary<int, OrderObject>) param;
                }
            }
            
            // Each Show starts with no orders selected, discarding any selection from an earlier
            // dialog.
            lstSelectedItems = new SortedDictionary<int, OrderObject>();
            Context context = form.m_form;
            View layout = ((LayoutInflater)context.GetSystemService("layout_inflater")).Inflate(PIResources.GetLayoutResource("dialog_forcepickup"),
                null);
            layout.SetPadding(0, 0, 0, 0);
            alertDialog = new CustomAlertDialog(context);
            alertDialog.SetCancelable(false);
            ImageView ivIconImage = layout.FindViewById<ImageView>(PIResources.GetIdResource("iconImage"));
            if (dialogIcon == EDialogIcons.None)
            {
                ivIconImage.Visibility = ViewStates.Invisible;
            }
            else
            {
                ivIconImage.Visibility = ViewStates.Visible;
                ivIconImage.SetBackgroundResource(GetResourceForDialogIcon(dialogIcon));
            }
            LinearLayout btnLayoutView = layout.FindViewById<LinearLayout>(PIResources.GetIdResource("btnLayoutView"));

            TextView tvDlgTitle = layout.FindViewById<TextView>(PIResources.GetIdResource("txtTitle"));
            tvDlgTitle.Text = sTitle.ToUpperInvariant();
            TextView tvDlgText = layout.FindViewById<TextView>(PIResources.GetIdResource("txtText"));
            tvDlgText.Text = sText.ToUpperInvariant();

            // The ListView sits inside the layOrderList container, so it is looked up through that
            // container.
            listOrders = layout.FindViewById<LinearLayout>(PIResources.GetIdResource("layOrderList")).FindViewById<ListView>(PIResources.GetIdResource("listOrders"));
            listOrders.Adapter = new ForcePickupListViewAlertBoxAdapter(context, m_orderList);

            // j becomes the tag of each added button. For example, Yes|No|ResSentOrder gives
            // Yes=0, No=1 and ResSentOrder=2, and visibleButton=1 would disable No.
            int j = 0;
            // Accept, OrderCancel and Decline are added only when eButtons is exactly that one
            // value, so Accept|Cancel (18) shows only the Cancel button.
            bool bSingleComposite = eButtons == EAlertBoxButtons.Accept || eButtons == EAlertBoxButtons.Decline || eButtons == EAlertBoxButtons.OrderCancel;
            if (!bSingleComposite && eButtons.HasFlag(EAlertBoxButtons.Ok))
            {
                AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.Ok, j);
                j++;
            }
            if (!bSingleComposite && eButtons.HasFlag(EAlertBoxButtons.Yes))
            {
                AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.Yes, j);
                j++;
            }
            if (eButtons.HasFlag(EAlertBoxButtons.No))
            {
                AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.No, j);
                j++;
            }
            if (!bSingleComposite && eButtons.HasFlag(EAlertBoxButtons.Cancel))
            {
                AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.Cancel, j);
                j++;
            }
            if (eButtons == EAlertBoxButtons.Accept)
            {
                AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.Accept, j);
                j++;
            }
            if (eButtons == EAlertBoxButtons.OrderCancel)
            {
                AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.OrderCancel, j);
                j++;
            }
            if (eButtons == EAlertBoxButtons.Decline)
            {
                AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.Decline, j);
                j++;
            }
            if (eButtons.HasFlag(EAlertBoxButtons.AcceptOrderCancel))
            {
                AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.AcceptOrderCancel, j);
                j++;
            }
            if (eButtons.HasFlag(EAlertBoxButtons.ResSentOrder))
            {
                AddButton(btnLayoutView, ButtonPressed, EAlertBoxButtons.ResSentOrder, j);
                j++;
            }
            
            // -1, the default, leaves every button enabled. A value with no matching tag makes
            // FindViewWithTag return null.
            if (visibleButton > -1)
            {
                btnVisibleButton = (ImageButton) layout.FindViewWithTag((Java.Lang.Object) visibleButton);
            }

            // A disabled view does not deliver clicks, so this button shows but cannot be pressed.
            if (btnVisibleButton != null)
            {
                btnVisibleButton.Enabled = false;
                btnVisibleButton.SetAlpha(50);
            }

            alertDialog.SetView(layout);
            isShow = true;
            alertDialog.Show();
        }

        /// <summary>
        /// Exposes the SortedDictionary to the ListView by position: the position is an index into
        /// the key-sorted order, found with ElementAt, so each lookup walks the dictionary from the
        /// start.
        /// </summary>
        private class ForcePickupListViewAlertBoxAdapter : BaseAdapter<OrderObject>
        {
            Android.Widget.IListAdapter mAdapter;
            Context context;
            SortedDictionary<int, OrderObject> items;
            private bool[] checkBoxState;
            private bool selectionmade;

            public ForcePickupListViewAlertBoxAdapter(Context context, SortedDictionary<int, OrderObject> items):base()
            {
                this.context = context; this.items = items;
                // Sized to the list when the adapter is created. The checked state shown in rows
                // comes from lstSelectedItems instead.
                checkBoxState = new bool[items.Count];
            }
            public void setSelectionState(bool b)
            {
                this.selectionmade = b;

            }
            /// <summary>
            /// Reuses convertView when given and caches its text and checkbox in a ViewHolderList
            /// stored in the view's tag. The click handler is therefore attached only once per
            /// inflated row.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                ViewHolderList holder = null;
                View view = convertView;
                if (view == null)
                {
                    view = ((LayoutInflater)context.GetSystemService("layout_inflater")).Inflate(PIResources.GetLayoutResource("pickuporderview"), null);
                    holder = new ViewHolderList();
                    LinearLayout layCheck = view.FindViewById<LinearLayout>(PIResources.GetIdResource("layCheck"));
                    holder.Text = view.FindViewById<TextView>(PIResources.GetIdResource("Text1"));
                    holder.CheckBox = layCheck.FindViewById<CheckBox>(PIResources.GetIdResource("chkSelected"));
                    // The handler reads the row position from the checkbox tag, not from a
                    // captured variable, because a recycled row is rebound to other positions and
                    // the tag is updated on every bind.
                    holder.CheckBox.Click += delegate(object sender, EventArgs e)
                    {
                        var currentCheck = (CheckBox)sender;
                        int pos = (int) currentCheck.Tag;
                        // Toggles the selection. With keys {5, 9}, clicking the checkbox at
                        // position 1 adds key 9, and clicking it again removes it.
                        if (PIAlertBoxForForcePickup.lstSelectedItems.ContainsKey(items.Keys.ElementAt(pos)))
                        {
                            PIAlertBoxForForcePickup.lstSelectedItems.Remove(items.ElementAt(pos).Key);
                            
                        }
                        else
                        {
                            PIAlertBoxForForcePickup.lstSelectedItems.Add(items.Keys.ElementAt(pos), items.ElementAt(pos).Value);
                        }
                    };
                    view.Tag = holder;
                }
                else
                {
                    holder = (ViewHolderList)view.Tag;
                }
                // psAddress is rendered as HTML, so markup in the address affects how the row
                // looks.
                holder.Text.TextFormatted = Html.FromHtml(items.ElementAt(position).Value.psAddress);
                // The checkbox state is set from lstSelectedItems on every bind, so a recycled row
                // never shows the previous row's state.
                holder.CheckBox.Checked = PIAlertBoxForForcePickup.lstSelectedItems.ContainsKey(items.ElementAt(position).Key);
                holder.CheckBox.Tag = position;
                return view;
            }

            /// <summary>
            /// These three members forward to mAdapter when it is set and otherwise do nothing or
            /// report false.
            /// </summary>
            public void RegisterDataSetObserver(DataSetObserver observer)
            {
                if (mAdapter != null)
                    mAdapter.RegisterDataSetObserver(observer);
            }

            public void UnregisterDataSetObserver(DataSetObserver observer)
            {
                if (mAdapter != null)
                    mAdapter.UnregisterDataSetObserver(observer);
            }

            public bool HasStableIds
            {
                get
                {
                    return mAdapter != null && mAdapter.HasStableIds;
                }
            }

            public bool IsEmpty
            {
                get
                {
                    return Count == 0;
                }
            }

            /// <summary>
            /// Stays in line with GetItemViewType, which returns 0 for every row.
            /// </summary>
            public int ViewTypeCount
            {
                get
                {
                    return 1;
                }
            }

            /// <summary>
            /// Looks the item up by dictionary key, not by index, so a value that is not a key
            /// throws KeyNotFoundException.
            /// </summary>
            public override OrderObject this[int position]
            {
                get { return items[position]; }
            }

            /// <summary>
            /// Returns null unless mAdapter is set. GetItemId likewise returns -1 in that case.
            /// </summary>
            public override Java.Lang.Object GetItem(int position)
            {
                if (mAdapter != null)
                {
                    return mAdapter.GetItem(position);
                }
                return null;
            }

            public override int Count
            {
                get { return items.Count; }
            }

            public override int GetItemViewType(int position)
            {
                return 0;
            }

            public override long GetItemId(int position)
            {
                if (mAdapter != null)
                {
                    return mAdapter.GetItemId(position);
                }
                return -1;
            }
        }

        /// <summary>
        /// One row of the list: psAddress is the text shown in the row, and the dictionary key
        /// identifies the row's order in the selection.
        /// </summary>
        public class OrderObject
        {
            public int pi4OrderOId { get; set; }
            public String psReference { get; set; }
            public String psAddress { get; set; }
            public bool pbSelected { get; set; }
        }
        
    }
}
