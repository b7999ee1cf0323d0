/*
 * Shows every package unit of a tour stop with its scan state and lets the driver set each state
 * by hand, saving every change. InitForm turns pxlBarcodes into scanned items, adds the stop's
 * remaining package units as unscanned, sorts unscanned first and fills the list. A row's status
 * button opens a slide-up status menu and remembers the row in pSelectedItem. Picking a status
 * updates that item, redraws its row icon and inserts a CScannedBarcode record. The Ok button asks
 * for confirmation first. Cancel, or confirming, passes the items list to CloseAction. pxlBarcodes
 * and pTourStop must be set before InitForm runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GUILayer;
using Android.Widget;
using Android.Graphics;
using Android.Views;
using Android.Views.Animations;
using ThreadInterface;
using System.Threading;
using Fennenix.Mobil.BaseLib;
using DatabaseLib;
using Android.Content;

namespace CoreForms
{
    public class frmBarcodeScanOverviewNew : PIForm
    {
        
        /// <summary>
        /// Called with (false, items) from the cancel button, after Close(true), and with (true,
        /// items) when the end-scan dialog is confirmed. Both calls pass the same list, so the
        /// caller sees any status changes made by hand.
        /// </summary>
        public Action<bool, List<BarcodeItem>> CloseAction { get; set; }
        /// <summary>
        /// Set when a row is selected. The three status handlers write to it without checking, so a
        /// row must be selected before the status menu is used.
        /// </summary>
        public BarcodeItem pSelectedItem { get; set; }

        /// <summary>
        /// Each entry becomes an item marked scanned. The list must not be null when InitForm runs,
        /// because it is enumerated there.
        /// </summary>
        public List<CScannedBarcode> pxlBarcodes { get; set; }
        public CTourStop pTourStop { get; set; }
        
        private frmPackageScanItem packageScan;

        /// <summary>
        /// hiddenMenu holds the end-scan confirmation dialog, and hiddenStatusMenu holds the three
        /// status choices. Both slide in and out with the bottom_up and bottom_down animations.
        /// </summary>
        private PILinearLayout hiddenMenu;
        private PILinearLayout hiddenStatusMenu;
        private PILayoutListForPackageUnit lstScannedBarcodes;
        private BarcodeMasterAdapterOverview<BarcodeItem> adapter;
        
        /// <summary>
        /// The master list built in InitForm. Rows and status changes work on its BarcodeItem
        /// objects, and CloseAction receives it.
        /// </summary>
        List<BarcodeItem> items;
        private ImageButton btnOk;
        private ImageButton btnCancel;

        private PIButton btnbtnInfoDialogOk;
        private PIButton btnInfoDialogCancel;

        /// <summary>
        /// Color strings chosen in InitForm and parsed with Color.ParseColor wherever a background
        /// is set. An unparsable value throws at that point.
        /// </summary>
        private string pItemColor;
        private string pTextColor;
        private string pButtonColor;

        public override void InitForm()
        {
            // These customer settings take their colors from the app color set. If that set is
            // null, the unit's own colors are used.
            if (Application.peCustomerSetting == Application.ECustomerSetting.QUAVEVIO ||
                Application.peCustomerSetting == Application.ECustomerSetting.TEST2 ||
                Application.peCustomerSetting == Application.ECustomerSetting.JALVARO)
            {
                CAppColor ulAppColor = CDriver.GetCurrentDriver().pOU.GetAppColor;
                if (ulAppColor != null)
                {
                    pItemColor = ulAppColor.psPopupBackgroundColor;
                    pTextColor = ulAppColor.psButtonTextColor;
                    pButtonColor = ulAppColor.psButtonColor;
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
                // With other customer settings, pItemColor and pButtonColor both use the unit's
                // psColor.
                pItemColor = CDriver.GetCurrentDriver().pOU.psColor;
                pTextColor = CDriver.GetCurrentDriver().pOU.psTextColor;
                pButtonColor = CDriver.GetCurrentDriver().pOU.psColor;
            }

            GetControl<PILinearLayout>("cameraLayout").SetBackgroundColor(Color.ParseColor(pItemColor));
            hiddenStatusMenu = GetControl<PILinearLayout>("HiddenStatusMenu");
            hiddenMenu = GetControl<PILinearLayout>("HiddenMenu");
            hiddenStatusMenu.SetBackgroundColor(Color.ParseColor(pItemColor));
            hiddenMenu.SetBackgroundColor(Color.ParseColor(pItemColor));
            
            btnOk = GetMForm().FindViewById<ImageButton>(PIResourceExternal.GetId("btnOk"));
            btnOk.Click += BtnOk_Click;
            btnOk.SetBackgroundColor(Color.ParseColor(pButtonColor));
            btnCancel = GetMForm().FindViewById<ImageButton>(PIResourceExternal.GetId("btnCancel"));
            btnCancel.SetBackgroundColor(Color.ParseColor(pButtonColor));
            btnCancel.Click += BtnCancel_Click;

            // Rebuilt on every InitForm, so items from an earlier run are dropped.
            items = new List<BarcodeItem>();

            // The status buttons are wired once here. Each handler acts on whatever pSelectedItem
            // holds when it is tapped.
            PILinearLayout linOk = hiddenStatusMenu.GetControl<PILinearLayout>("linOK");
            linOk.SetBackgroundColor(Color.ParseColor(pButtonColor));
            linOk.Click += OkScannedClick;
            PILinearLayout linDmg = hiddenStatusMenu.GetControl<PILinearLayout>("linDmg");
            linDmg.SetBackgroundColor(Color.ParseColor(pButtonColor));
            linDmg.Click += DamagedScannedClick;
            PILinearLayout linNotScanned = hiddenStatusMenu.GetControl<PILinearLayout>("linNotScanned");
            linNotScanned.SetBackgroundColor(Color.ParseColor(pButtonColor));
            linNotScanned.Click += NotScannedClick;

           
            // pTourStopPackageUnits() builds a fresh flattened list for each barcode. Info comes
            // from the first package unit with the same barcode, or is empty when none matches.
            foreach (CScannedBarcode barcode in pxlBarcodes)
            {
                CPackageUnit ulPackageUnit = pTourStopPackageUnits().Where(p => p.psBarcode == barcode.Barcode).FirstOrDefault();

                BarcodeItem newItem = new BarcodeItem()
                {
                    ptScanTime = DateTime.Now,
                    piPuObjectId = barcode.pi4PUObjectId,
                    pbHasPhoto = barcode.pbHasPhoto,
                    pbIsDamaged = barcode.pbIsDamaged,
                    pbIsScanned = true,
                    pbIsManuellScan = false,
                    Info = ulPackageUnit != null ? ulPackageUnit.pPosition.psContentDesc : "",
                    Barcode = barcode.Barcode,
                };
                items.Add(newItem);
            }

            // Adds the stop's package units whose barcode is not yet in items, marked as
            // unscanned. Example: pxlBarcodes holds A and the units are A and B, giving A
            // (scanned) and B (not scanned). A second unit with an already added barcode is
            // skipped, because items is checked as it grows.
            foreach (CPackageUnit packageUnit in pTourStopPackageUnits())
            {
                if (!items.Any(b => b.Barcode == packageUnit.psBarcode))
                {
                    BarcodeItem newItem = new BarcodeItem()
                    {
                        ptScanTime = DateTime.Now,
                        pbHasPhoto = false,
                        pbIsDamaged = false,
                        pbIsScanned = false,
                        pbIsManuellScan = false,
                        piPuObjectId = packageUnit.pi4ObjectId,
                        Barcode = packageUnit.psBarcode,
                        Info = packageUnit != null ? packageUnit.pPosition.psContentDesc : "",
                    };
                    items.Add(newItem);
                }
            }

            // bool.CompareTo orders false before true, so unscanned items come first. Example: [A
            // scanned, B not] becomes [B, A].
            items.Sort((x, y) => x.pbIsScanned.CompareTo(y.pbIsScanned));

            lstScannedBarcodes = GetControl<PILayoutListForPackageUnit>("lstScannedBarcodes");
            // The row layout name and BarcodeSelectAction are handed to the list.
            // pShowNormalViewAction is what fills in each row's controls.
            lstScannedBarcodes.InitLayout("barcodemasterrowoverview", BarcodeSelectAction);
            lstScannedBarcodes.pShowNormalViewAction = ShowNormalPackageUnitView;
            FillPackageUnits();
        }

        /// <summary>
        /// Wraps each item, in the sorted order, as one row of the list.
        /// </summary>
        private void FillPackageUnits()
        {
            foreach (BarcodeItem item in items)
            {
                DataItemPackageUnitView dataItem = new DataItemPackageUnitView(item);
                lstScannedBarcodes.Add(dataItem);
            }
        }

        /// <summary>
        /// Fills one row from its BarcodeItem. It keeps the row's status button on dataItem so
        /// UpdateScanView(item) can change its icon later. The photo button shows only when
        /// pbHasPhoto is set. The icon is damaged for scanned and damaged, accept for scanned and
        /// undamaged, and notscanned otherwise.
        /// </summary>
        private void ShowNormalPackageUnitView(PILayoutListForPackageUnit.DataItemPackageUnit dataItem, PILayoutListForPackageUnit view, Action<BarcodeItem> pClickAction)
        {
            BarcodeItem item = ((DataItemPackageUnitView)dataItem).pBarcodeItem;

            PILabel lblInfo = view.GetControl<PILabel>("lblInfo");
            PILabel lblBarcode = view.GetControl<PILabel>("lblBarcode");
            PIButton btnChangeButton = view.GetControl<PIButton>("btnChangeStatus");
            PIButton btnShowImage = view.GetControl<PIButton>("btnShowImage");

            lblInfo.pText = item.Info;
            lblBarcode.pText = item.Barcode;
            dataItem.btnChangeButton = btnChangeButton;
            btnChangeButton.Click += (object sender, EventArgs e) =>
            {
                pClickAction.Invoke(item);
            };

            if (item.pbHasPhoto)
            {
                btnShowImage.pbVisible = true;
            }
            else
            {
                btnShowImage.pbVisible = false;
            }
            if (item.pbIsScanned)
            {
                if (item.pbIsDamaged)
                {
                    btnChangeButton.SetDrawableResource("sendungsstatus_mt_dmg");
                }
                else {
                    btnChangeButton.SetDrawableResource("bms_btnaccept");
                }
            }
            else
            {
                btnChangeButton.SetDrawableResource("notscanned");
            }
        }

        /// <summary>
        /// Flattens the package units of each order in pxlSelectedShipmentsWithOutStatus, keeping
        /// their order, into a new list on every call.
        /// </summary>
        public List<CPackageUnit> pTourStopPackageUnits()
        {
            List<CPackageUnit> ulPackageUnits = new List<CPackageUnit>();

            foreach (COrder ulOrder in pTourStop.pxlSelectedShipmentsWithOutStatus)
            {
                foreach (CPackageUnit ulPackageUnit in ulOrder.pxlPackageUnits)
                {
                    ulPackageUnits.Add(ulPackageUnit);
                }
            }
            return ulPackageUnits;
        }

        /// <summary>
        /// Closes the form, then reports false together with the current items.
        /// </summary>
        private void BtnCancel_Click(object sender, EventArgs e)
        {
            Close(true);
            if (CloseAction != null)
                CloseAction(false, items);
        }

        /// <summary>
        /// Does not close the form. It only shows the "Scan beenden?" confirmation, and the
        /// dialog's buttons decide what happens next.
        /// </summary>
        private void BtnOk_Click(object sender, EventArgs e)
        {
            hiddenMenu.pbVisible = true;
            OpenErrroMessagePopUpDialog("Scan beenden?");
        }

        /// <summary>
        /// Opens the status menu and remembers the chosen item, so the status buttons know which
        /// item to change.
        /// </summary>
        private void BarcodeSelectAction(Object item)
        {
            BarcodeItem barcodeItem = (BarcodeItem)item;

            hiddenStatusMenu.pbVisible = true;
            OpenStatusMessagePopUpDialog(barcodeItem);
            pSelectedItem = barcodeItem;
        }

        private void CloseStatusMessagePopUpDialog(bool close)
        {
            Animation btm_down = AnimationUtils.LoadAnimation(GetMForm(), PIResourceExternal.GetAnimationResource("bottom_down"));
            // The listener is given the menu layout and reacts when the slide-down animation
            // finishes.
            btm_down.SetAnimationListener(new CloseLoginAnimationListener(hiddenStatusMenu));
            hiddenStatusMenu.StartAnimation(btm_down);
        }

        private void OpenStatusMessagePopUpDialog(BarcodeItem item)
        {
            Animation btm_up = AnimationUtils.LoadAnimation(GetMForm(), PIResourceExternal.GetAnimationResource("bottom_up"));
            hiddenStatusMenu.StartAnimation(btm_up);
        }

        /// <summary>
        /// Marks the item as scanned, not damaged and set by hand.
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

        /// <summary>
        /// Also clears pbHasPhoto. UpdateScanView(item) redraws only the status icon, so the photo
        /// button's visibility is not refreshed here.
        /// </summary>
        private void NotScannedClick(object sender, EventArgs e)
        {
            pSelectedItem.pbIsScanned = false;
            pSelectedItem.pbIsDamaged = false;
            pSelectedItem.pbHasPhoto = false;
            pSelectedItem.pbIsManuellScan = true;
            SetPackageStatus(pSelectedItem);
        }

        /// <summary>
        /// Closes the menu and redraws the row before writing to the database. Each change inserts
        /// a new record instead of editing an earlier one. ptScanTime is still the time the item
        /// was built in InitForm, not the time of this change.
        /// </summary>
        private void SetPackageStatus(BarcodeItem item)
        {
            CloseStatusMessagePopUpDialog(false);
            UpdateScanView(item);

            // The database lock is held only for this insert and is released when the using block
            // ends.
            using (CSQL.LockDb())
            {
                CScannedBarcode scannedBarcode = new CScannedBarcode
                {
                    pi4PUObjectId = item.piPuObjectId,
                    Barcode = item.Barcode,
                    pbIsDamaged = item.pbIsDamaged,
                    pbIsScanned = item.pbIsScanned,
                    ptScanTime = item.ptScanTime,
                    pbHasPhoto = item.pbHasPhoto,
                    pbManuellScanned = item.pbIsManuellScan,
                    Info = item.Info,
                };
                CSQL.pDBLocked.Insert(scannedBarcode);
            }
        }

        /// <summary>
        /// Redraws the status icon of every row whose barcode equals item.Barcode, so rows that
        /// share a barcode all change. It reads the flags from each row's own BarcodeItem, then
        /// refreshes the list once.
        /// </summary>
        private void UpdateScanView(BarcodeItem item)
        {
            foreach (PILayoutListForPackageUnit.DataItemPackageUnit dataItem in lstScannedBarcodes.dataItems)
            {
                BarcodeItem barcodeItem = ((DataItemPackageUnitView)dataItem).pBarcodeItem;
                if (item.Barcode == barcodeItem.Barcode)
                {
                    if (barcodeItem.pbIsScanned)
                    {
                        if (barcodeItem.pbIsDamaged)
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
            lstScannedBarcodes.RefreshLayout();
        }

        /// <summary>
        /// Clears the list and adds a row for each item again, in the current order of items.
        /// </summary>
        private void UpdateScanView()
        {
            lstScannedBarcodes.Clear();

            foreach (BarcodeItem item in items)
            {
                DataItemPackageUnitView dataItem = new DataItemPackageUnitView(item);
                lstScannedBarcodes.Add(dataItem);
            }
        }

        /// <summary>
        /// Unhooks the dialog handlers so that reopening the dialog does not stack them, then
        /// slides the dialog down. Only when close is true is CloseAction called, with (true,
        /// items). The form itself is not closed here.
        /// </summary>
        private void CloseErrorMessagePopUpDialog(bool close)
        {
            btnInfoDialogCancel.Click -= DialogCancel_Click;
            btnbtnInfoDialogOk.Click -= DialogOK_Click;

            Animation btm_down = AnimationUtils.LoadAnimation(GetMForm(), PIResourceExternal.GetAnimationResource("bottom_down"));
            btm_down.SetAnimationListener(new CloseLoginAnimationListener(hiddenMenu));
            hiddenMenu.StartAnimation(btm_down);

            if (close && CloseAction != null)
                CloseAction(close, items);
        }

        /// <summary>
        /// Sets the message when the InfoDialog label exists. It looks up both buttons and colors
        /// them on each open. Removing each handler before adding it leaves exactly one
        /// subscription.
        /// </summary>
        private void OpenErrroMessagePopUpDialog(string sErrorMessage)
        {
            Animation btm_up = AnimationUtils.LoadAnimation(GetMForm(), PIResourceExternal.GetAnimationResource("bottom_up"));
            PILabel label = ((PIControl)this.hiddenMenu).GetControl<PILabel>("InfoDialog");
            if (label != null)
            {
                label.pText = sErrorMessage;
            }

            btnbtnInfoDialogOk = hiddenMenu.GetControl<PIButton>("btnInfoDialogOk");
            btnbtnInfoDialogOk.SetBackgroundColor(Color.ParseColor(pButtonColor));
            btnbtnInfoDialogOk.Click -= DialogOK_Click;
            btnbtnInfoDialogOk.Click += DialogOK_Click;

            btnInfoDialogCancel = hiddenMenu.GetControl<PIButton>("btnInfoDialogCancel");
            btnInfoDialogCancel.SetBackgroundColor(Color.ParseColor(pButtonColor));
            btnInfoDialogCancel.Click -= DialogCancel_Click;
            btnInfoDialogCancel.Click += DialogCancel_Click;

            hiddenMenu.StartAnimation(btm_up);

        }

        /// <summary>
        /// Dismisses the dialog without notifying the caller.
        /// </summary>
        private void DialogCancel_Click(object sender, System.EventArgs e)
        {
            CloseErrorMessagePopUpDialog(false);
        }

        /// <summary>
        /// Dismisses the dialog and reports true with the items to CloseAction.
        /// </summary>
        private void DialogOK_Click(object sender, System.EventArgs e)
        {
            CloseErrorMessagePopUpDialog(true);
        }

        #region IForm interface methods
        public override int FormTag
        {
            get
            {
                return 1212342123;
            }
        }

        /// <summary>
        /// Returns the application-wide thread list, not a list belonging to this form.
        /// </summary>
        public override List<Thread> AllApplicationThreads()
        {
            return Application.allThreads;
        }

        public override List<IWorkerThread> AllApplicationWorkerThreads()
        {
            return Application.allWorkerThreads;
        }

        /// <summary>
        /// Does nothing in this form.
        /// </summary>
        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
        {
            
        }
        #endregion
    }
}
