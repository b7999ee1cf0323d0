/*
 * Builds a vertical list of rows from DataItemBurger entries inside a LinearLayout and reveals
 * them in pages, with a Next button row at the end. InitLayout must run first, because it sets the
 * row layout and view type and creates dataItems; InitButtonLayout must run before a list longer
 * than ten is passed to AddAllItems. AddAllItems stores the full list and shows the first ten.
 * Each press of Next calls AddNextItems, which treats dataItemAllCount as the number of items
 * still hidden and uses it to pick the next slice. Add inflates one row and, for the Burger type,
 * colours it and routes clicks to EditClick.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Text;
using Java.Util;
using Android.Graphics;
using static Android.Views.ViewGroup;
using Java.Net;
using Android.Content;

namespace GUILayer
{
    public class PILayoutBurgerList : PIControl
    {

        LinearLayout pLinearLayoutView { get { return pView as LinearLayout; } }

        View btnView;

        int m_piButtonResourceId;
        int m_pi4ResourceId;

        /// <summary>
        /// Only Burger rows get styling and click handlers in Add; rows of the other types are
        /// inflated and appended unchanged.
        /// </summary>
        public enum ELayoutType
        {
            Burger = 1,
            Bookings = 2,
            StockTakeContainer = 3,
            StockTakeBooking = 4,
        }
        ELayoutType m_peLayoutType;

        private PILayoutBurgerList(PIForm parent, View btn) : base(parent, btn)
        {

        }

        public void InitButtonLayout(string resource)
        {
            m_piButtonResourceId = PIResources.GetLayoutResource(resource);
        }

        public void InitLayout(string resource, ELayoutType type, bool isReadOnly)
        {
            m_pi4ResourceId = PIResources.GetLayoutResource(resource);
            pbIsReadOnly = isReadOnly;
            m_peLayoutType = type;
            dataItems = new List<DataItemBurger>();
        }

        public void Clear()
        {
            this.dataItems.Clear();
            this.pLinearLayoutView.RemoveAllViews();
        }


        /// <summary>
        /// Items shown so far; each row's view Tag is its index in this list.
        /// </summary>
        public List<DataItemBurger> dataItems;
        /// <summary>
        /// Receives the clicked item's pi4Tag and must be assigned before the user taps a Burger
        /// row.
        /// </summary>
        public Action<int> EditClick;
        /// <summary>
        /// Number of items in pAllDataItems not yet shown; the next page starts at
        /// pAllDataItems.Count minus this value.
        /// </summary>
        public int dataItemAllCount;

        public bool pbIsReadOnly;

        public List<DataItemBurger> pAllDataItems;
        public void AddNextButton()
        {
            // The button row is inflated with attachToRoot false and appended here, and btnView is
            // kept so AddNextItems can remove it on click.
            btnView = ((Activity)ELActivity.pLastCreatedForm).LayoutInflater.Inflate(m_piButtonResourceId, pLinearLayoutView, false);

            PILayoutBurgerList btnControls = FromView<PILayoutBurgerList>(pForm, btnView);

            btnControls.GetControl<PIButton>("btnNext").Click += AddNextItems;
            this.pLinearLayoutView.AddView(btnView);
        }

        private void AddNextItems(object sender, EventArgs e)
        {
            this.pLinearLayoutView.RemoveView(btnView);
            this.pLinearLayoutView.Invalidate();

            int counter = 1;
            try
            {
                // With 25 items, AddAllItems shows indexes 0 to 9 and leaves 15. This call then
                // takes 10 items from index 10; because the counter starts at 1 it adds 9 of them
                // (10 to 18), the tenth brings the button back, and 9 is subtracted, leaving 6.
                // The next press takes the 6 items from index 19, adds all of them and adds no
                // button.
                var listToAdd = pAllDataItems.GetRange(pAllDataItems.Count - this.dataItemAllCount, Math.Min(10, this.dataItemAllCount));
                foreach (DataItemBurger newItem in listToAdd)
                {
                    if (counter < 10)
                    {
                        this.Add(newItem);
                        counter += 1;
                    }

                    else
                    {
                        AddNextButton();
                        this.dataItemAllCount = this.dataItemAllCount - (counter - 1);
                        break;
                    }
                }
            }

            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Only the first ten items are added; on the eleventh the Next button is appended and
        /// dataItemAllCount drops by ten, so 25 items leave 15. With ten or fewer items no button
        /// appears and dataItemAllCount keeps the full count.
        /// </summary>
        public void AddAllItems(List<DataItemBurger> dItems)
        {
            pAllDataItems = dItems;
            this.dataItemAllCount = dItems.Count;

            int counter = 0;
            foreach (DataItemBurger newItem in dItems)
            {
                if (counter < 10)
                {
                    this.Add(newItem);
                    counter += 1;
                }

                else
                {
                    AddNextButton();
                    this.dataItemAllCount = this.dataItemAllCount - counter;
                    break;
                }
            }
        }

        public void Add(DataItemBurger newItem)
        {
            dataItems.Add(newItem);

            // Inflating with attachToRoot false makes the parent's layout params apply, and the
            // row is then added explicitly at the end.
            View v = ((Activity)ELActivity.pLastCreatedForm).LayoutInflater.Inflate(m_pi4ResourceId, pLinearLayoutView, false);
            // Count after adding minus one, which is this row's index in dataItems.
            v.Tag = (dataItems.Count() - 1);

            // Wrapping the row view lets its child controls be looked up by name.
            PILayoutBurgerList layoutControls = FromView<PILayoutBurgerList>(pForm, v);
            PIImage imageIcon = layoutControls.GetControl<PIImage>("imgIcon");

            PILabel labelTitle = layoutControls.GetControl<PILabel>("lblLabel");

            PILinearLayout layoutMenu = layoutControls.GetControl<PILinearLayout>("layoutMenu");

            if (m_peLayoutType == ELayoutType.Burger)
            {
                // The first item keeps the plain icon resource and a white label; every other item
                // uses the icon name with the suffix appended and a label in the menu colour.
                if (newItem.pbFirst == true)
                {
                    layoutMenu.SetHTMLBackgroundColor("#ff064A7D");
                    labelTitle.SetHTMLBackgroundColor("#ffffffff");
                    imageIcon.SetImageResource(newItem.psResourceString);// my Image
                }
                else
                {
                    layoutMenu.SetHTMLBackgroundColor("#ff064A7D");
                    imageIcon.SetImageResource(newItem.psResourceString + "_blau");// my Image
                    labelTitle.SetHTMLBackgroundColor("#ff064A7D");
                }
                // Both icon and label report the item's own pi4Tag captured in the lambda, not the
                // row index.
                imageIcon.Click += (object sender, EventArgs e) => { EditClick(
                    newItem.pi4Tag); };// add Event

                labelTitle.pText = newItem.psLabel;
                labelTitle.Click += (object sender, EventArgs e) =>
                {
                    EditClick(newItem.pi4Tag);
                };// add Event
            }


            this.pLinearLayoutView.AddView(v);
        }
    }

    public class DataItemBurger
    {
        public int pi4Tag { get; set; }
        public string psResourceString { get; set; }

        public string psLabel { get; set; }

        public bool pbFirst { get; set; }

        public DataItemBurger(int Tag, string resourceString, string label, bool first = false)
        {
            pbFirst = first;
            psLabel = label;
            psResourceString = resourceString;
            pi4Tag = Tag;
        }



    }
}
