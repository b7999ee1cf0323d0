/*
 * Shows a non-cancellable dialog with a title, a message, a list of ListBoxItem rows and a row of
 * buttons chosen from the EAlertBoxButtons flags. Show takes the rows from a List<ListBoxItem> in
 * advancedParams, binds them through ListItemsAdapter and wires list_ItemClick. That handler
 * stores the tapped row's value and label in psKey and psValue, runs the row's callback and closes
 * the dialog. The dialog object lives in the inherited alertDialog field, which Close dismisses
 * through the base class.
 */
using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System;
using System.Collections.Generic;

namespace GUILayer
{
    /// <summary>
    /// Class to render list alertbox.
    /// </summary>
    public class PIAlertBoxWithList : PIAlertBoxBase
    {
        /// <summary>
        /// Points at the most recently constructed instance; each constructor call overwrites it.
        /// </summary>
        public static PIAlertBoxWithList m_cInstance;

        private List<ListBoxItem> optionItems;

        /// <summary>
        /// Set from the tapped row in list_ItemClick: psValue gets the row's ItemLabel and psKey
        /// gets its ItemValue.
        /// </summary>
        public string psValue { get; set; }
        public string psKey { get; set; }

        public Action SetAction;

        /// <summary>
        /// Constructor
        /// </summary>
        public PIAlertBoxWithList()
        {
            m_cInstance = this;
        }

        /// <summary>
        /// Render alertbox
        /// </summary>
        /// <param name="form"></param>
        /// <param name="sTitle"></param>
        /// <param name="sText"></param>
        /// <param name="eButtons"></param>
        /// <param name="dialogIcon"></param>
        /// <param name="ButtonPressed"></param>
        /// <param name="visibleButton"></param>
        /// <param name="controls"></param>
        /// <param name="advancedParams"></param>
        public override void Show(PIForm form, string sTitle, string sText, EAlertBoxButtons eButtons,
           EDialogIcons dialogIcon, Action<AlertBoxBaseEventArgs> ButtonPressed = null, int visibleButton = -1, EAdvancedControls controls = EAdvancedControls.None,
           List<object> advancedParams = null)
        {
            // advancedParams must not be null here, because it is enumerated without a check. The
            // last List<ListBoxItem> in it becomes the rows; with none, the list from an earlier
            // Show on this instance is reused.
            foreach (var optionParams in advancedParams)
            {
                if (optionParams is List<ListBoxItem>)
                {
                    optionItems = (List<ListBoxItem>)optionParams;
                }

            }

            Context context = form.m_form;
            LayoutInflater inflater = (LayoutInflater)context
                                            .GetSystemService(Context.LayoutInflaterService);
            View layout = inflater.Inflate(PIResources.GetLayoutResource("dialog_options"), null);

            layout.SetPadding(0, 0, 0, 0);
            alertDialog = new CustomAlertDialog(context);
            alertDialog.SetCancelable(false);
          
            LinearLayout buttonView = layout.FindViewById<LinearLayout>(PIResources.GetIdResource("btnLayoutView"));
            
            //setting dialog title
            TextView titleView = layout.FindViewById<TextView>(PIResources.GetIdResource("txtTitle"));
            // Title and message are shown upper-cased with invariant culture rules; both strings
            // must be non-null.
            titleView.Text = sTitle.ToUpperInvariant();



            TextView alertLabel = layout.FindViewById<TextView>(PIResources.GetIdResource("txtText"));
            alertLabel.Text = sText.ToUpperInvariant();
            LinearLayout listFieldView = layout.FindViewById<LinearLayout>(PIResources.GetIdResource("listFieldView"));
            var list = listFieldView.FindViewById<ListView>(PIResources.GetIdResource("List"));
            // The adapter receives the same list instance, so list_ItemClick gets back the objects
            // the rows were built from.
            list.Adapter = new ListItemsAdapter(context, this.optionItems);
            list.ItemClick += list_ItemClick;
            // count gives each added button its position index in the order the flags are checked
            // below, not the order of the enum; with Ok and Cancel set, Ok gets 0 and Cancel gets
            // 1.
            int count = 0;
            // Each AddButton call passes getAction(), which reads SetAction at this moment, so
            // assigning SetAction after Show does not reach these buttons.
            if (eButtons.HasFlag(EAlertBoxButtons.Ok))
            {
                //Adding LEFT button
                AddButton(buttonView, ButtonPressed, EAlertBoxButtons.Ok, count++, null, null, this.getAction());
            }
            if (eButtons.HasFlag(EAlertBoxButtons.Yes))
            {
                AddButton(buttonView, ButtonPressed, EAlertBoxButtons.Yes, count++, null, null, this.getAction());
            }
            if (eButtons.HasFlag(EAlertBoxButtons.No))
            {
                //Adding LEFT button
                AddButton(buttonView, ButtonPressed, EAlertBoxButtons.No, count++, null, null, this.getAction());
            }
            if (eButtons.HasFlag(EAlertBoxButtons.Cancel))
            {
                AddButton(buttonView, ButtonPressed, EAlertBoxButtons.Cancel, count++, null, null, this.getAction());
            }
            if (eButtons.HasFlag(EAlertBoxButtons.Accept))
            {
                //Adding left button
                AddButton(buttonView, ButtonPressed, EAlertBoxButtons.Accept, count++, null, null, this.getAction());
            }

            if (eButtons.HasFlag(EAlertBoxButtons.OrderCancel))
            {
                AddButton(buttonView, ButtonPressed, EAlertBoxButtons.OrderCancel, count++, null, null, this.getAction());

            }


            if (eButtons.HasFlag(EAlertBoxButtons.Decline))
            {
                AddButton(buttonView, ButtonPressed, EAlertBoxButtons.Decline, count++, null, null, this.getAction());

            }
            
            if (eButtons.HasFlag(EAlertBoxButtons.AcceptOrderCancel))
            {

                AddButton(buttonView, ButtonPressed, EAlertBoxButtons.AcceptOrderCancel, count++, null, null, this.getAction());

            }

            if (eButtons.HasFlag(EAlertBoxButtons.ResSentOrder))
            {

                AddButton(buttonView, ButtonPressed, EAlertBoxButtons.ResSentOrder, count++, null, null, this.getAction());

            }
            //Showing alert dialog
            alertDialog.SetView(layout);
            alertDialog.Show();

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


            // Key and value are stored before the callback runs, so the callback can already read
            // them through psKey and psValue.
            psKey = boxItem.ItemValue;
            psValue = boxItem.ItemLabel;

            // Items built with the first constructor carry ItemAction. The second constructor
            // leaves it null, so this branch falls to ItemActionWithId with the row's stored id
            // and PIListViewItem.
            if (boxItem.ItemAction != null)
            {
                boxItem.ItemAction();
            }              
            else boxItem.ItemActionWithId(boxItem.pi4PuOid, boxItem.pItem);


            // The dialog closes after every row tap, whichever callback ran.
            Close();
        }

        /// <summary>
        /// Close alertbox pop.
        /// </summary>
        public override void Close()
        {
            base.Close();
        }
        /// <summary>
        /// Empty override: calling it shows nothing.
        /// </summary>
        public override void ShowWithContext(Context form, string sTitle, string sText, EAlertBoxButtons eButtons, EDialogIcons dialogIcon, Action<AlertBoxBaseEventArgs> ButtonPressed = null, int visibleButton = -1, EAdvancedControls controls = EAdvancedControls.None, List<object> advancedParams = null)
        {
        }
    }

    /// <summary>
    /// Row model for the list dialog. It derives from Java.Lang.Object, so instances can pass
    /// through the Java-side adapter and come back from GetItemAtPosition through the as cast.
    /// </summary>
    public class ListBoxItem : Java.Lang.Object
    {
        public Action ItemAction;
        public PIListViewItem pItem;
        public Action<int, PIListViewItem> ItemActionWithId;
        public int pi4PuOid;
        public string ItemLabel;
        public string ItemValue;
        public bool Visibilty;

        /// <summary>
        /// Builds a row whose tap runs a parameterless callback; visibility defaults to true.
        /// </summary>
        public ListBoxItem(Action itemAction, string itemLabel, string itemValue, bool visibility = true)
        {
            ItemAction = itemAction;
            ItemLabel = itemLabel;
            Visibilty = visibility;
            ItemValue = itemValue;
        }

        /// <summary>
        /// Builds a row whose tap calls itemActionWithId with puOid and item, since ItemAction
        /// stays null.
        /// </summary>
        public ListBoxItem(Action<int, PIListViewItem> itemActionWithId, PIListViewItem item, int puOid, string itemLabel, string itemValue, bool visibility = true)
        {
            pItem = item;
            pi4PuOid = puOid;
            ItemActionWithId = itemActionWithId;
            ItemLabel = itemLabel;
            Visibilty = visibility;
            ItemValue = itemValue;
        }
    }
}
