/*
 * Shows one scanned package barcode with its tour stop, sender and receiver, and lets the user
 * mark it intact or damaged, attach damage photos, delete it or save it. The caller must set
 * pBarcode, and optionally pOrder and the two callbacks, before InitForm runs, because InitForm
 * reads pBarcode directly. The damage choice lives in isDamaged and is toggled by the two package
 * buttons. It is written back to the barcode, together with hasPhoto, only when OK is pressed, and
 * the barcode is then handed to pSaveAction. Photos from the camera form are stored as image to-do
 * records tied to the package unit id that InitForm looks up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using PermissionLibrary;

namespace CoreForms
{
    public class frmPackageScanItem : PIForm
    {
        /// <summary>
        /// The camera form is kept here so that CameraClosingAction can close it after the photos
        /// are handed back.
        /// </summary>
        private frmCamera camera;
        public bool isDamaged { get; set; }
        public bool hasPhoto { get; set; }
        private PIButton btnPackageOk, btnPackageDmg;
        public CBarcode pBarcode { get; set; }
        public Action<CBarcode> pDeleteAction { get; set; }
        public Action<CBarcode> pSaveAction { get; set; }

        public COrder pOrder { get; set; }
        /// <summary>
        /// Object id of the first package unit in pOrder whose barcode matches pBarcode. It stays 0
        /// when there is no order or no match, and photo records then carry "0".
        /// </summary>
        int pi4PuOId = 0;
        public override void InitForm()
        {
            PILabel lblTourStop = GetControl<PILabel>("lblTourStop");
            PILabel lblSender = GetControl<PILabel>("lblSender");
            PILabel lblReceiver = GetControl<PILabel>("lblReceiver");
            PILabel lblBarcodeTitle = GetControl<PILabel>("lblBarcodeTitle");
            PILabel lblBarcode = GetControl<PILabel>("lblBarcode");
            lblBarcode.pText = pBarcode.psBarcode;
            lblBarcodeTitle.pText = GetRes("OrderScanDetail_Barcode");
            btnPackageOk = GetControl<PIButton>("btnPackageOk");
            btnPackageOk.Click += BtnPackageOk_Click;
            PIButton btnOk = GetControl<PIButton>("btnOk");
            btnOk.Click += BtnOk_Click;
            btnPackageDmg = GetControl<PIButton>("btnPackageDmg");
            btnPackageDmg.Click += BtnPackageDmg_Click;
            PIButton btnDelete = GetControl<PIButton>("btnDelete");
            btnDelete.Click += BtnDelete_Click;
            PIButton btnCancel = GetControl<PIButton>("btnCancel");
            btnCancel.Click += BtnCancel_Click;
            PIButton btnCamera = GetControl<PIButton>("btnCamera");
            btnCamera.Click += BtnCamera_Click;

            // The count covers every row in the tour stop table, not only this order's stops. For
            // example, with 12 stops stored and a matching stop of sequence 3, the label is
            // formatted with 3 and 12.
            int tourstopcount = 0;
            if (pOrder != null)
            {
                using (CSQL.LockDb())
                {
                    List<CTourStop> tourStops = new List<CTourStop>();
                    using (CSQL.LockDb())
                    {
                        tourstopcount = CSQL.pDBLocked.Table<CTourStop>().ToList().Count;
                    }
                    // Matches the tour stop whose object id equals the order's pi4TourStopOId.
                    // When none matches, the tour stop, sender and receiver labels keep their
                    // layout text.
                    CTourStop tourstop = (from t in CSQL.pDBLocked.Table<CTourStop>() where t.pi4OId==pOrder.pi4TourStopOId select t).FirstOrDefault();
                    if (tourstop != null)
                    {
                        lblTourStop.pText = String.Format(GetRes("TourStopLabel"), tourstop.pi4Sequence,tourstopcount);
                        lblSender.pText = string.Format("{0}", tourstop.GetShortAddressString());
                        lblReceiver.pText = pOrder.GetShortAddressString();
                    }
                }

                // Compares barcode strings exactly. If several units share the barcode, only the
                // first is used.
                CPackageUnit pu = pOrder.pxlPackageUnits.Where<CPackageUnit>(p => p.psBarcode == pBarcode.psBarcode).FirstOrDefault();

                if (pu != null)
                {
                    pi4PuOId = pu.pi4ObjectId;
                }
            }
            // The starting colours and isDamaged mirror the barcode's stored flag, so reopening a
            // barcode shows the earlier choice.
            if (pBarcode.pbIsDamaged)
            {
                btnPackageDmg.SetBackgroundColor(Color.ParseColor("#ff064A7D"));
                btnPackageOk.SetBackgroundColor(Color.ParseColor("#707070"));
                isDamaged = true;
            }
            else
            {
                btnPackageDmg.SetBackgroundColor(Color.ParseColor("#707070"));
                btnPackageOk.SetBackgroundColor(Color.ParseColor("#ff064A7D"));
                isDamaged = false;
            }

        }

        /// <summary>
        /// Only the form's own state changes here; the barcode itself is updated in BtnOk_Click.
        /// </summary>
        private void BtnPackageOk_Click(object sender, EventArgs e)
        {
            btnPackageDmg.SetBackgroundColor(Color.ParseColor("#707070"));
            btnPackageOk.SetBackgroundColor(Color.ParseColor("#ff064A7D"));
            isDamaged = false;
        }

        private void BtnPackageDmg_Click(object sender, EventArgs e)
        {
            btnPackageDmg.SetBackgroundColor(Color.ParseColor("#ff064A7D"));
            btnPackageOk.SetBackgroundColor(Color.ParseColor("#707070"));
            isDamaged = true;
        }

        private void BtnDelete_Click(object sender, EventArgs e)
        {
            // The form does not close itself here; that is left to the delete callback.
            pDeleteAction(pBarcode);
        }
        private void BtnOk_Click(object sender, EventArgs e)
        {
            // Both flags are copied before the callback so it receives the updated barcode. The
            // form stays open unless the callback closes it.
            pBarcode.pbHasPhoto = this.hasPhoto;
            pBarcode.pbIsDamaged = this.isDamaged;
            pSaveAction(pBarcode);
        }

        public override int FormTag => 1212342123;

        private void BtnCamera_Click(object sender, EventArgs e)
        {
            CPermissionItem pi = null;
            // When the permission is granted, the camera opens in damage-photo mode. Otherwise the
            // permission dialog is shown only if the check returned a permission item.
            if (ELPermission.CheckPermissionAndShowDialog((Android.App.Activity)GetMForm(), CPermissionItem.EELPermissionType.CAMERA, out pi))
            {
                camera = (frmCamera)CreateForm(typeof(frmCamera));
                // The flag and the closing action are set before Show, so that closing the camera
                // calls back into CameraClosingAction.
                camera.pbIsDmagePackagePhoto = true;
                camera.pDmgPackClosingAction = CameraClosingAction;
                camera.Show(false);
            }
            else
            {
                if (pi != null)
                {
                    ELPermission.ShowPermissionDialog((Android.App.Activity)GetMForm(), pi);
                }
            }
        }

        /// <summary>
        /// Builds one damage to-do image for each photo with a non-empty guid, using status 1, the
        /// guid as the path and the shared description. All records are inserted in one locked
        /// database call.
        /// </summary>
        private void CameraClosingAction(List<PhotoInfo> gallery, string sDescription)
        {
            List<CToDoImage> xlToDoImages = new List<CToDoImage>();
            if (gallery != null)
            {
                foreach (PhotoInfo pi in gallery)
                {
                    if (string.IsNullOrEmpty(pi.psGuid))
                        continue;
                    CToDoImage todoImage = new CToDoImage();
                    todoImage.psOrderOIds = pi4PuOId.ToString();  // es sollen nur package unit Id's übergeben werden, keine Orders!
                    todoImage.pi4Status = 1;

                    todoImage.peImageType = CToDoImage.EImageType.Damage;

                    todoImage.psImagePath = pi.psGuid;
                    todoImage.psDescription = sDescription;
                    xlToDoImages.Add(todoImage);
                }
                using (CSQL.LockDb())
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO,
                        "DB Insert all Image Todos for pu"));
                    CSQL.pDBLocked.InsertAll(xlToDoImages);
                }
            }
 
            // The camera is closed and hasPhoto is set even when the gallery was null or every
            // guid was empty, so no record may have been inserted.
            camera.Close(true);
            hasPhoto = true;
        }
        private void BtnCancel_Click(object sender, EventArgs e)
        {
            Close(true);
        }

        public override List<System.Threading.Thread> AllApplicationThreads()
        {
            return Application.allThreads;
        }

        public override List<ThreadInterface.IWorkerThread> AllApplicationWorkerThreads()
        {
            return Application.allWorkerThreads;
        }

        /// <summary>
        /// No message box is shown for this form.
        /// </summary>
        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
        {
            return;
        }
    }
}
