/*
 * Sets up a main-menu form with a left drawer holding three burger entries, and routes clicks on
 * those entries back to the form through a static callback on BurgerAdapter_Base. InitForm must
 * run first: it stores the instance that ExitApp uses, hooks the shown and closed events, and
 * binds the drawer before filling it. Closing the form clears the callback, so the adapter stops
 * calling into it.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using GUILayer;
using System.Threading;
using ThreadInterface;
using Android.Graphics;
using Android.Widget;

namespace CoreForms
{
    public class frmMainMenuDummy : PIForm
    {
        private ArrayAdapter mRightAdapter;
        private PILayoutBurgerList changeBurgerList;
        private List<string> mRightDataSet;
        private PIListView left_drawer;

        public static frmMainMenuDummy pInstance { get; set; }

        /// <summary>
        /// initialises the form
        /// </summary>
        public override void InitForm()
        {

            // ExitApp reads this static property, so calling ExitApp before InitForm throws a null
            // reference.
            pInstance = this;

            FormShown += MainFormShown;

            FormClosed += FrmMainMenuBurger_FormClosed;

            left_drawer = GetControl<PIListView>("left_drawer");
            left_drawer.SetAdapterType(typeof(BurgerAdapter));
            BurgerAdapter_Base.EditClick = ClickMenu;
            FillBurger();
        }

        private void MainFormShown(object sender, EventArgs e)
        {
            System.Console.WriteLine("BMS MainForm show");
        }

        public void BackAction_Click()
        {
        }

        private void FrmMainMenuBurger_FormClosed(object sender, EventArgs e)
        {
            BurgerAdapter_Base.EditClick = null;
        }

        /// <summary>
        /// A click on any entry only closes the drawer, and only when it is open; the entry number
        /// is ignored.
        /// </summary>
        public void ClickMenu(int iValue)
        {
            PIDrawerLayout drawer_layout = GetControl<PIDrawerLayout>("drawer_layout");
            if (drawer_layout.IsBurgerOpen(left_drawer))
            {
                drawer_layout.CloseBurger(left_drawer);
            }
        }

        public static void ExitApp()
        {
            pInstance.BackAction_Click();
        }

        /// <summary>
        /// adds the entries of the burger menu
        /// </summary>
        private void FillBurger()
        {
            left_drawer.Add(new BurgerListViewItem(1, "burgermenue_bms_start", GetRes("AppMainMenu"), true));
            left_drawer.Add(new BurgerListViewItem(2, "burgermenue_bms_wareneingang", GetRes("TitleLabelWE"), false));
            left_drawer.Add(new BurgerListViewItem(3, "burgermenue_bms_warenausgang", GetRes("TitleLabelWA"), false));
        }

        public void BurgerMenuItemSelected(IMenuItem item)
        {
            PIListView anInfoListview = base.GetControl<PIListView>("left_drawer");
            PIDrawerLayout aDrawerlayout = GetControl<PIDrawerLayout>("drawer_layout");
            // Only this item id is passed on to the shared option handling; any other item does
            // nothing here.
            if (item.ItemId == 16908332)
            {
                PIForm.OptionSelected(item);
            }
        }

        public override int FormTag => 153;


        public string GetRes(string res)
        {
            // A new resource-string reader is created on each lookup.
            PIResourceStrings resStr = new PIResourceStrings();
            return resStr.GetStringResource(res);
        }

        /// <summary>
        /// Returns a list of all application running threads.
        /// </summary>
        public override List<Thread> AllApplicationThreads()
        {
            // Hands back the shared application list itself, so changes made by a caller show up
            // in Application.allThreads.
            return Application.allThreads;
        }
        public override List<IWorkerThread> AllApplicationWorkerThreads()
        {
            return Application.allWorkerThreads;
        }

        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
        {
            
        }
    }
}
