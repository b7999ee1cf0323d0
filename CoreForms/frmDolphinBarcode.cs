using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Widget;
using Com.Honeywell.Aidc;
using Java.Lang;
using Java.Util;

namespace CoreForms
{
    /// <summary>
    /// Scanner screen that uses the Honeywell AIDC reader and shows the last barcode read on a
    /// button.
    /// </summary>
    public class frmDolphinBarcode : PIForm
    {
        #region Core
        public override int FormTag { get { return 139; } }

        public override List<System.Threading.Thread> AllApplicationThreads()
        {
            return Application.allThreads;
        }
        public override List<ThreadInterface.IWorkerThread> AllApplicationWorkerThreads()
        {
            return Application.allWorkerThreads;
        }

        #region init form
        /// <summary>
        /// Static so that the scanner callbacks, which have no form reference, can reach the
        /// current form. Each InitForm replaces it.
        /// </summary>
        public static frmDolphinBarcode pInstance { set; get; }

        private PIButton buttonClick;
        private PIButton buttonStart;
        private PIButton buttonStop;
        private PIButton btnClose;
        private PIButton btnManuelInput;
        private PIToogleButton btnTogTorch;
        private PILabel lblScanTitle;
        public static PIButton btnLastBarcode;
        public static List<CBarcode> m_pxlBarcodes;
        public static List<string> m_lAlreadyScanned;

        public override void InitForm()
        {
            // The scan lists are static and are reset each time the form is set up.
            pInstance = this;
            m_pxlBarcodes = new List<CBarcode>();
            m_lAlreadyScanned = new List<string>();
            btnLastBarcode = GetControl<PIButton>("btnLastBarcode");

            buttonStop = GetControl<PIButton>("buttonStop");
            buttonStop.Click += (sender, e) =>
            {
                Close(true);
            };

            btnClose = GetControl<PIButton>("btnClose"); ;
            btnClose.Click += (sender, e) =>
            {
                Close(true);
            };
            // However the form closes (its buttons, or the caller once a code was read), the
            // scanner is released.
            FormClosed += (sender, e) => ReleaseScanner(ref barcodeReader, ref manager);


            // Creating the manager is asynchronous; the reader is only built in
            // CreateCallback.OnCreated.
            AidcManager.Create(GetMForm(), new CreateCallback());

            // On a first open barcodeReader is usually still null here, so the trigger mode is
            // only set if a reader is left over from an earlier open.
            if (barcodeReader != null)
            {

                // disable the trigger using the trigger control API
                try
                {
                    barcodeReader.SetProperty("TRIG_CONTROL_MODE", "clientControl");
                }
                catch (UnsupportedPropertyException)
                {
                    // this exception is thrown if the property
                    // is not supported on this scan engine
                }
            }
        }
        #endregion
        #region Bar-Code-Reader
        /// <summary>
        /// BarcodeReadingFinish is only called while this is true, so it must be assigned before
        /// the flag is set.
        /// </summary>
        public static bool pbIsStartScan = false;
        public static Action<List<CBarcode>> BarcodeReadingFinish;
        public static AidcManager manager;
        private static BarcodeReader barcodeReader;
        private class CreateCallback : Java.Lang.Object, AidcManager.ICreatedCallback
        {

            public void OnCreated(AidcManager p0)
            {
                ReleaseScanner(ref barcodeReader, ref manager);
                manager = p0;

                // create the barcode reader for Imager scanner 
                frmDolphinBarcode.barcodeReader = manager.CreateBarcodeReader();

                // start barcode scan
                StartClaiming();
            }
        }
        /// <summary>
        /// Passes each decoded barcode string on; failure events are ignored.
        /// </summary>
        private class BarcodeListener : Java.Lang.Object, Com.Honeywell.Aidc.BarcodeReader.IBarcodeListener
        {
            public Action<string> pBarcodeReadAction { set; get; }

            public BarcodeListener(Action<string> BarcodeReadAction)
            {
                pBarcodeReadAction = BarcodeReadAction;
            }

            public void OnBarcodeEvent(BarcodeReadEvent p0)
            {
                pBarcodeReadAction(p0.BarcodeData);
            }

            public void OnFailureEvent(BarcodeFailureEvent p0)
            {
            }
        }
        /// <summary>
        /// The listener is registered before the reader is claimed. Each call adds a listener
        /// to the current reader.
        /// </summary>
        private static void StartClaiming()
        {
            // register bar code event listener
            barcodeReader.AddBarcodeListener(new BarcodeListener(UpdateButton));

            // claim scanner
            barcodeReader.Claim();
        }
        /// <summary>
        /// Gives the scanner up: the reader is released and closed, the manager closed, and both
        /// are cleared. The Honeywell scan forms call it when they close.
        /// </summary>
        internal static void ReleaseScanner(ref BarcodeReader reader, ref AidcManager aidcManager)
        {
            if (reader != null)
            {
                reader.Release();
                reader.Close();
                reader = null;
            }
            if (aidcManager != null)
            {
                aidcManager.Close();
                aidcManager = null;
            }
        }
        public static void UpdateButton(string sBarcode)
        {
            UpdateGUI(new CBarcode() { psBarcode = sBarcode, pbFound = true });
        }
        public static string GetRes(string res)
        {
            PIResourceStrings pResStrings = new PIResourceStrings();
            return pResStrings.GetStringResource(res);
        }
        /// <summary>
        /// Ändert die beiden Buttons auf dem Screen, um das gescannte Barcode anzuzeigen
        /// </summary>
        /// <param name="barcode">Das gescannte Barcode</param>
        private static void UpdateGUI(CBarcode barcode)
        {
            frmDolphinBarcode frm = pInstance;
            frm.RunOnUiThread(new Action(() =>
            {
                PIButton btnLastBarcode = frm.GetControl<PIButton>("btnLastBarcode");
                barcode.psBarcode = barcode.psBarcode.Replace("*", "");
                btnLastBarcode.pText = barcode.psBarcode;
                btnLastBarcode.SetBackgroundColor(System.Drawing.Color.Green);
                btnLastBarcode.SetBackgroundAlpha(190);


                // Duplicates are kept; the same code scanned twice is added twice.
                m_lAlreadyScanned.Add(barcode.psBarcode);

                if (pbIsStartScan)
                {
                    BarcodeReadingFinish(new List<CBarcode>() { barcode });
                }
            }));
        }
        #endregion Bar-Code-Reader
        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
        {
        }
        #endregion

        public static Action<List<CBarcode>> FinishBarcodeRead;
    }
}
