/*
 * Main menu form: InitForm stores the form as the static instance, hooks its shown and closed
 * events, and sets the left drawer list to use BurgerAdapter with one added entry. Adapter edit
 * clicks go through a static callback to ClickMenu, which closes the drawer if it is open. Closing
 * the form clears that callback. Thread lists come straight from Application.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using Android.Views;
using ThreadInterface;
using GUILayer;

namespace CoreForms
{
	public class frmMainMenu : PIForm
	{
		static bool m_bFirstRun = true;
		/// <summary>
		/// Stays null until InitForm runs; ExitApp depends on it.
		/// </summary>
		public static frmMainMenu pInstance { get; set; }

		private PIButton btnReBooking;
		private PIButton btnInventur;
		private ArrayAdapter mRightAdapter;
		private PILayoutBurgerList changeBurgerList;
		private List<string> mRightDataSet;
		private PIListView left_drawer;

		public override int FormTag
		{
			get
			{ return 153; }
		}

		public override void InitForm()
		{
			pInstance = this;

			this.FormShown += MainFormShown;
			this.FormClosed += FrmMainMenuBurger_FormClosed;

			left_drawer = GetControl<PIListView>("left_drawer");

			left_drawer.SetAdapterType(typeof(BurgerAdapter));

			// The callback is static and shared, so FormClosed resets it to null.
			BurgerAdapter_Base.EditClick = new Action<int>(this.ClickMenu);
			FillBurger();
		}

		private void FrmMainMenuBurger_FormClosed(object sender, EventArgs e)
		{
			BurgerAdapter_Base.EditClick = null;
		}


		public void ClickMenu(int iValue)
		{
			PIDrawerLayout piDrawerLayout = this.GetControl<PIDrawerLayout>("drawer_layout");
			if (piDrawerLayout.IsBurgerOpen(this.left_drawer))
			{ piDrawerLayout.CloseBurger(this.left_drawer); }
		}
		public static void ExitApp()
		{
			// Calling this before InitForm throws a NullReferenceException.
			pInstance.BackAction_Click();
		}
		private void FillBurger()
		{
			// The entry's text comes from GetRes("AppMainMenu").
			this.left_drawer.Add(new BurgerListViewItem(1, "burgermenue_bms_start", GetRes("AppMainMenu"), true, "", ""));
		}
		public void BurgerMenuItemSelected(IMenuItem item)
		{
			PIListView left_drawer = (PIListView)this.GetControl<PIListView>("left_drawer");
			PIDrawerLayout drawer_layout = this.GetControl<PIDrawerLayout>("drawer_layout");
			// Only the Home item is passed on; any other item is ignored.
			if (item.ItemId == Android.Resource.Id.Home)
			{
				PIForm.OptionSelected(item);
			}
		}
		private void MainFormShown(object sender, EventArgs e)
		{
			Console.WriteLine("BMS MainForm show");
		}

		public void BackAction_Click()
		{
		}

		public void btnExit_Click(object sender, EventArgs e)
		{
			this.BackAction_Click();
		}
		void SubformClosed(object sender, EventArgs e)
		{
		}

		public string GetRes(string res)
		{
			PIResourceStrings priText = new PIResourceStrings();
			return priText.GetStringResource(res);
		}


		public override List<System.Threading.Thread> AllApplicationThreads()
		{
			// This returns the shared list itself, not a copy.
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
