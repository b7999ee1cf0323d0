/*
 * Shows a tour stop's packages as a list with one status icon per barcode, and lets the user
 * correct each status before confirming. InitForm builds the items list from the barcodes in
 * pxlBarcodes, adds each package unit of the stop's shipments whose barcode is not yet listed, and
 * fills the list control. Tapping a row stores it in pSelectedItem and slides up a status menu,
 * whose three buttons rewrite that item's flags and redraw its row icon. The OK button opens a
 * confirmation panel whose OK passes items to CloseAction, while the cancel button closes the form
 * without calling CloseAction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views.Animations;
using Android.Widget;
using DatabaseLib;
using GUILayer;

namespace CoreForms
{
	public class frmBarcodeScanOverview : PIForm
	{
		public override int FormTag => 1212342123;

		private frmPackageScanItem packageScan;
		private PILinearLayout hiddenMenu;
		private PILinearLayout hiddenStatusMenu;
		private PILayoutListForPackageUnit lstScannedBarcodes;
		private BarcodeMasterAdapterOverview<BarcodeItem> adapter;
		/// <summary>
		/// Rows for the list control; this same list is handed to CloseAction when the user
		/// confirms.
		/// </summary>
		private List<BarcodeItem> items;
		private ImageButton btnOk;
		private ImageButton btnCancel;
		private PIButton btnbtnInfoDialogOk;
		private PIButton btnInfoDialogCancel;
		/// <summary>
		/// These three colour strings are passed to Color.ParseColor, so each must be in a format
		/// that method accepts; an unrecognised value throws when it is parsed.
		/// </summary>
		private string pItemColor;
		private string pTextColor;
		private string pButtonColor;

		/// <summary>
		/// Invoked only from the confirmation panel's OK, with true and the items list.
		/// </summary>
		public System.Action<bool, List<BarcodeItem>> CloseAction { get; set; }
		/// <summary>
		/// The row that the status menu buttons change; it is set on each row tap.
		/// </summary>
		public BarcodeItem pSelectedItem { get; set;}
		/// <summary>
		/// Must be set before InitForm runs, because InitForm iterates it directly; each entry
		/// becomes a row marked as scanned.
		/// </summary>
		public List<CBarcode> pxlBarcodes { get; set; }
		public CTourStop pTourStop { get; set; }
		public override void InitForm()
		{

			// These customer settings take their colours from the organisational unit's app colour
			// set. If that set is null, they fall back to the organisational unit's own colours.
			if(Application.peCustomerSetting == Application.ECustomerSetting.QUAVEVIO ||
				Application.peCustomerSetting == Application.ECustomerSetting.JALVARO ||
				Application.peCustomerSetting == Application.ECustomerSetting.TEST2)
			{
				var lpAppColor = CDriver.GetCurrentDriver().pOU.GetAppColor;
				if(lpAppColor != null)
				{
					pItemColor = lpAppColor.psPopupBackgroundColor;
					pTextColor = lpAppColor.psButtonTextColor;
					pButtonColor = lpAppColor.psButtonColor;
				}
				else
				{
					pItemColor = CDriver.GetCurrentDriver().pOU.psColor;
					pTextColor = CDriver.GetCurrentDriver().pOU.psTextColor;
					pButtonColor = CDriver.GetCurrentDriver().pOU.psColor;
				}
			}
			else
			{
				pItemColor = CDriver.GetCurrentDriver().pOU.psColor;
				pTextColor = CDriver.GetCurrentDriver().pOU.psTextColor;
				pButtonColor = CDriver.GetCurrentDriver().pOU.psColor;
			}

			GetControl<PILabel>("lblTitle").pText = GetRes("ScannedsPackages");
			GetControl<PILabel>("lblTitleOk").pText = GetRes("StatusCodePositonShort_1");
			GetControl<PILabel>("lblTitleNotScanned").pText = GetRes("StatusCodePositonShort_6");
			GetControl<PILabel>("lblTitleDamaged").pText = GetRes("StatusCodePositonShort_5");

			GetControl<PILinearLayout>("cameraLayout").SetBackgroundColor(Color.ParseColor(pItemColor));
			hiddenStatusMenu = GetControl<PILinearLayout>("HiddenStatusMenu");
			hiddenMenu  = GetControl<PILinearLayout>("HiddenMenu");
			hiddenStatusMenu.SetBackgroundColor(Color.ParseColor(pItemColor));
			hiddenMenu.SetBackgroundColor(Color.ParseColor(pItemColor));

			btnOk = GetMForm().FindViewById<ImageButton>(PIResourceExternal.GetId("btnOk"));
			btnOk.Click += BtnOk_Click;
			btnOk.SetBackgroundColor(Color.ParseColor(pButtonColor));

			btnCancel = GetMForm().FindViewById<ImageButton>(PIResourceExternal.GetId("btnCancel"));
			btnCancel.SetBackgroundColor(Color.ParseColor(pButtonColor));
			btnCancel.Click += BtnCancel_Click;

			items = new List<BarcodeItem>();

			var okButton = hiddenStatusMenu.GetControl<PILinearLayout>("linOK");
			okButton.SetBackgroundColor(Color.ParseColor(pButtonColor));
			okButton.Click += OkScannedClick;

			var damagedButton = hiddenStatusMenu.GetControl<PILinearLayout>("linDmg");
			damagedButton.SetBackgroundColor(Color.ParseColor(pButtonColor));
			damagedButton.Click += DamagedScannedClick;

			var notScannedButton = hiddenStatusMenu.GetControl<PILinearLayout>("linNotScanned");
			notScannedButton.SetBackgroundColor(Color.ParseColor(pButtonColor));
			notScannedButton.Click += NotScannedClick;

			foreach (var barcode in pxlBarcodes)
			{
				// The stop's package list is rebuilt on every iteration; when no package unit has
				// this barcode, FirstOrDefault gives null and Info becomes empty.
				CPackageUnit lpPackageUnit = pTourStopPackageUnits().Where(p => p.psBarcode == barcode.psBarcode).FirstOrDefault();

				BarcodeItem item = new BarcodeItem();
				// The scan time is the moment the form is initialised, not a value taken from the
				// barcode.
				item.ptScanTime = DateTime.Now;
				item.pbHasPhoto = barcode.pbHasPhoto;
				item.pbIsDamaged = barcode.pbIsDamaged;
				item.pbIsScanned = true;
				item.pbIsManuellScan = false;
				item.Info = lpPackageUnit != null ? lpPackageUnit.pPosition.psContentDesc : "";
				item.Barcode = barcode.psBarcode;

				items.Add(item);
			}

			// Adds unscanned rows; because the check runs against the growing items list, package
			// units that share a barcode produce only one row.
			foreach (var packageUnit in pTourStopPackageUnits())
			{
				if(items.Any(b => b.Barcode == packageUnit.psBarcode) == false)
				{
					BarcodeItem item = new BarcodeItem();
					item.ptScanTime = DateTime.Now;
					item.pbHasPhoto = false;
					item.pbIsDamaged = false;
					item.pbIsScanned = false;
					item.pbIsManuellScan = false;
					item.Barcode = packageUnit.psBarcode;
					item.Info = packageUnit != null ? packageUnit.pPosition.psContentDesc : "";

					items.Add(item);
				}
			}

			// False sorts before true, so unscanned rows come first, e.g. scanned A, scanned B and
			// unscanned C are ordered with C first.
			items.Sort((x,y) => (x.pbIsScanned).CompareTo(y.pbIsScanned));


			lstScannedBarcodes = GetControl<PILayoutListForPackageUnit>("lstScannedBarcodes");
			// Row taps call BarcodeSelectAction, and ShowNormalPackageUnitView binds each row's
			// controls.
			lstScannedBarcodes.InitLayout("barcodemasterrowoverview", BarcodeSelectAction);

			lstScannedBarcodes.pShowNormalViewAction = ShowNormalPackageUnitView;

			FillPackageUnits();

		}

		private void FillPackageUnits()
		{
			foreach (BarcodeItem item in items)
			{
				var dataItem = new DataItemPackageUnitView(item);
				lstScannedBarcodes.Add(dataItem);
			}
		}

		/// <summary>
		/// Binds one row: it sets the text labels, shows the photo button only when pbHasPhoto is
		/// true, and picks the icon: damaged icon for scanned and damaged, accept icon for scanned
		/// only, not-scanned icon otherwise.
		/// </summary>
		private  void ShowNormalPackageUnitView(PILayoutListForPackageUnit.DataItemPackageUnit dataItem, PILayoutListForPackageUnit view, System.Action<BarcodeItem> pClickAction)
		{
			var barcodeItem = ((DataItemPackageUnitView)dataItem).pBarcodeItem;
			PILabel lInfo = view.GetControl<PILabel>("lblInfo");
			PILabel lBarcode = view.GetControl<PILabel>("lblBarcode");
			PIButton lBtnChangeButton = view.GetControl<PIButton>("btnChangeStatus");
			PIButton lBtnShowImageButton = view.GetControl<PIButton>("btnShowImage");

			lInfo.pText = barcodeItem.Info;
			lBarcode.pText = barcodeItem.Barcode;
			// Keeps the row's button so UpdateScanView can change its icon later without rebinding
			// the row.
			dataItem.btnChangeButton = lBtnChangeButton;
			lBtnChangeButton.Click += (sender, e) =>
			{
				pClickAction(barcodeItem);
			};

			if(barcodeItem.pbHasPhoto == true)
			{
				lBtnShowImageButton.pbVisible = true;
			}
			else
			{
				lBtnShowImageButton.pbVisible = false;
			}

			if(barcodeItem.pbIsScanned == true)
			{
				if(barcodeItem.pbIsDamaged == true)
				{
					lBtnChangeButton.SetDrawableResource("sendungsstatus_mt_dmg");
				}
				else
				{
					lBtnChangeButton.SetDrawableResource("bms_btnaccept");
				}
			}
			else
			{
				lBtnChangeButton.SetDrawableResource("notscanned");
			}
		}
		/// <summary>
		/// Flattens the package units of every order in pxlSelectedShipmentsWithOutStatus into a
		/// new list; the result is empty when the stop has no orders.
		/// </summary>
		public List<CPackageUnit> pTourStopPackageUnits()
		{
			List<CPackageUnit> lptourStopPackageUnits = new List<CPackageUnit>();
			foreach (COrder lOrder in pTourStop.pxlSelectedShipmentsWithOutStatus)
			{
				foreach (CPackageUnit lPackageUnit in lOrder.pxlPackageUnits)
				{
					lptourStopPackageUnits.Add(lPackageUnit);
				}
			}

			return lptourStopPackageUnits;
		}

		/// <summary>
		/// Closes the form without invoking CloseAction, so the caller gets no items from this
		/// path.
		/// </summary>
		private void BtnCancel_Click(object sender, EventArgs e)
		{
			Close(true);
		}
		/// <summary>
		/// Shows the confirmation panel; the form is only left through its OK or through the cancel
		/// button.
		/// </summary>
		private  void BtnOk_Click(object sender, EventArgs e)
		{
			hiddenMenu.pbVisible = true;
			OpenErrroMessagePopUpDialog(GetRes("ScannedsPackagesEnd"));
		}

		/// <summary>
		/// Slides up the status menu and remembers the tapped row for the three status handlers.
		/// </summary>
		private void BarcodeSelectAction(object item)
		{
			var selcetedItem = ((BarcodeItem)item);
			hiddenStatusMenu.pbVisible = true;
			OpenStatusMessagePopUpDialog(selcetedItem);
			pSelectedItem = selcetedItem;
		}

		/// <summary>
		/// Plays the slide-down animation on the status menu, with a listener that is given the
		/// menu.
		/// </summary>
		private void CloseStatusMessagePopUpDialog(bool close)
		{
			var animation = Android.Views.Animations.AnimationUtils.LoadAnimation(GetMForm(), PIResourceExternal.GetAnimationResource("bottom_down"));
			animation.SetAnimationListener(new CloseLoginAnimationListener(hiddenStatusMenu));
			hiddenStatusMenu.StartAnimation(animation);
		}
		private void OpenStatusMessagePopUpDialog(BarcodeItem item)
		{
			var animation = Android.Views.Animations.AnimationUtils.LoadAnimation(GetMForm(), PIResourceExternal.GetAnimationResource("bottom_up"));
			hiddenStatusMenu.StartAnimation(animation);
		}

		/// <summary>
		/// Each status handler marks the change as manual. Not scanned also clears pbHasPhoto,
		/// while damaged and ok leave the photo flag unchanged.
		/// </summary>
		private void OkScannedClick(object sender, EventArgs e)
		{
			pSelectedItem.pbIsScanned = true;
			pSelectedItem.pbIsDamaged = false;
			pSelectedItem.pbIsManuellScan = true;
			SetPackageStatus(pSelectedItem);
		}

		private void DamagedScannedClick(object sender, EventArgs e)
		{
			pSelectedItem.pbIsScanned = true;
			pSelectedItem.pbIsDamaged = true;
			pSelectedItem.pbIsManuellScan = true;
			SetPackageStatus(pSelectedItem);
		}

		private void NotScannedClick(object sender, EventArgs e)
		{
			pSelectedItem.pbIsScanned = false;
			pSelectedItem.pbIsDamaged = false;
			pSelectedItem.pbIsManuellScan = true;
			pSelectedItem.pbHasPhoto = false;
			SetPackageStatus(pSelectedItem);
		}

		/// <summary>
		/// Hides the status menu, then redraws the changed row.
		/// </summary>
		private void SetPackageStatus(BarcodeItem item)
		{
			CloseStatusMessagePopUpDialog(false);
			UpdateScanView(item);

		}

		/// <summary>
		/// Finds rows by barcode string and resets their icons from each row's own item flags,
		/// using the same mapping as ShowNormalPackageUnitView. Every row with a matching barcode
		/// is updated.
		/// </summary>
		private void UpdateScanView(BarcodeItem item)
		{
			foreach (var dataItem in lstScannedBarcodes.dataItems)
			{
				var lBarcodeItem = ((DataItemPackageUnitView)dataItem).pBarcodeItem;
				if(item.Barcode == lBarcodeItem.Barcode)
				{
					if(lBarcodeItem.pbIsScanned == true)
					{
						if(lBarcodeItem.pbIsDamaged == true)
						{
							dataItem.btnChangeButton.SetDrawableResource("sendungsstatus_mt_dmg");
						}
						else
						{
							dataItem.btnChangeButton.SetDrawableResource("bms_btnaccept");
						}
					}
					else
					{
						dataItem.btnChangeButton.SetDrawableResource("notscanned");
					}
				}
			}
			// Refreshes the list so the icon changes become visible.
			lstScannedBarcodes.RefreshLayout();
		}

		/// <summary>
		/// Rebuilds every row from items in its current order, removing the existing rows first.
		/// </summary>
		private void UpdateScanView()
		{
			lstScannedBarcodes.Clear();
			foreach (BarcodeItem item in items)
			{
				var dataItem = new DataItemPackageUnitView(item);
				lstScannedBarcodes.Add(dataItem);
			}
		}

		/// <summary>
		/// Detaches the dialog handlers, which relies on OpenErrroMessagePopUpDialog having
		/// assigned both button fields.
		/// </summary>
		private void CloseErrorMessagePopUpDialog(bool close)
		{
			btnInfoDialogCancel.Click -= DialogCancel_Click;
			btnbtnInfoDialogOk.Click -= DialogOK_Click;

			var animation = Android.Views.Animations.AnimationUtils.LoadAnimation(GetMForm(), PIResourceExternal.GetAnimationResource("bottom_down"));
			animation.SetAnimationListener(new CloseLoginAnimationListener(hiddenMenu));
			hiddenMenu.StartAnimation(animation);

			if (close == true)
			{
				// Only the OK path hands the result to the caller; cancel just hides the panel.
				CloseAction?.Invoke(close, items);
			}
		}

		/// <summary>
		/// Fills the panel text if the label exists. It removes each handler before adding it, so
		/// opening the panel again leaves only one subscription per button.
		/// </summary>
		private void OpenErrroMessagePopUpDialog(string sErrorMessage)
		{
			var animation = Android.Views.Animations.AnimationUtils.LoadAnimation(GetMForm(), PIResourceExternal.GetAnimationResource("bottom_up"));

			var lblErrorMessagInfo = hiddenMenu.GetControl<PILabel>("InfoDialog");

			if (lblErrorMessagInfo != null)
			{
				lblErrorMessagInfo.pText = sErrorMessage;
			}

			btnbtnInfoDialogOk = hiddenMenu.GetControl<PIButton>("btnInfoDialogOk");
			btnbtnInfoDialogOk.SetBackgroundColor(Color.ParseColor(pButtonColor));
			btnbtnInfoDialogOk.Click -= DialogOK_Click;
			btnbtnInfoDialogOk.Click += DialogOK_Click;

			btnInfoDialogCancel = hiddenMenu.GetControl<PIButton>("btnInfoDialogCancel");
			btnInfoDialogCancel.SetBackgroundColor(Color.ParseColor(pButtonColor));
			btnInfoDialogCancel.Click -= DialogCancel_Click;
			btnInfoDialogCancel.Click += DialogCancel_Click;

			hiddenMenu.StartAnimation(animation);
		}

		private void DialogCancel_Click(object sender, EventArgs e)
		{
			CloseErrorMessagePopUpDialog(false);
		}

		private void DialogOK_Click(object sender, EventArgs e)
		{
			CloseErrorMessagePopUpDialog(true);
		}

		/// <summary>
		/// Returns the application-wide worker thread list held by Application.
		/// </summary>
		public override List<ThreadInterface.IWorkerThread> AllApplicationWorkerThreads()
		{
			return Application.allWorkerThreads;
		}
		/// <summary>
		/// Returns the application-wide thread list held by Application.
		/// </summary>
		public override List<System.Threading.Thread> AllApplicationThreads()
		{
			return Application.allThreads;
		}

		/// <summary>
		/// Left empty, so calling it on this form has no effect.
		/// </summary>
		public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
		{
		}

		}

	#region Item

	/// <summary>
	/// Wraps a BarcodeItem so that row binding and UpdateScanView can cast a list data item back to
	/// its barcode.
	/// </summary>
	public class DataItemPackageUnitView : PILayoutListForPackageUnit.DataItemPackageUnit
	{
		public BarcodeItem pBarcodeItem { get; set; }

		public DataItemPackageUnitView(BarcodeItem item)
		{
			pBarcodeItem = item;
		}
	}
	#endregion
}
