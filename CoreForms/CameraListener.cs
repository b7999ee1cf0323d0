/*
 * Turns camera preview frames into recorded package barcodes on the barcode form, whose static
 * members hold the shared scan state. OnPreviewFrame runs for each frame and drops frames while a
 * frame is still being handled or within 200 ms of the last accepted scan. It then decodes the
 * frame, cleans up the first usable result, skips repeats and checks the value against the
 * settings and the expected package units. An accepted value is stored as a CBarcode on the form,
 * shown, announced to listeners, and may send CheckForDamageStatus into releasing the camera.
 * StartCameraAgain restarts the preview after a dialog has stopped it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Garralia.Brc.Android;

using Android.Graphics;
using Android.Hardware;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Content;
using Android.Runtime;

using DatabaseLib;
using GUILayer;
using Fennenix.Mobil.BaseLib;
using Android.Widget;
using Android.Media;
using Android.OS;

namespace CoreForms
{
    /// <summary>
    /// Event data pairing one raw preview buffer with the camera that produced it; both are fixed
    /// by the constructor and only exposed through getters.
    /// </summary>
    public class PreviewFrameEventArgs : EventArgs
    {
        private readonly Byte[] _data;
        private readonly Android.Hardware.Camera _camera;

        public Byte[] Data { get { return _data; } }

        public Android.Hardware.Camera Camera { get { return _camera; } }

        public PreviewFrameEventArgs(Byte[] data, Android.Hardware.Camera camera)
        {
            _data = data;
            _camera = camera;
        }
    }

    /// <summary>
    /// One accepted scan; OnPreviewFrame fills psBarcode, sets pbFound to true and takes
    /// psStatusCode from the form's package-status combo except during a start scan.
    /// </summary>
    public class CBarcode
    {
        /// <summary>Barcode value for identification. Example: 1234567890123</summary>
        public string psBarcode;
        /// <summary>Has the GetResult working for this barcode?</summary>
        public bool pbFound;
        /// <summary>Barcode status error or ok</summary>
        public string psStatusCode;
        public bool pbIsDamaged { get; set; }
        /// <summary>Time of scanning package</summary>
        public DateTime ptScanTime;
        /// <summary>Has this barcode a photo?</summary>
        public bool pbHasPhoto { get; set; }
    }

    /// <summary>
    /// Registered as the camera's preview callback, so OnPreviewFrame runs once per delivered
    /// frame.
    /// </summary>
    public class CameraListener : Java.Lang.Object, Android.Hardware.Camera.IPreviewCallback
    {
        /// <summary>Is the camera in preview?</summary>
        private bool m_bInPreview = false;
        /// <summary>Reader object for barcode scanning</summary>
        private BarcodeReader m_BarcodeReader;
        /// <summary>Camera width</summary>
        private int i4Width;
        /// <summary>Camera height</summary>
        private int i4Height;
        /// <summary>Barcode reader types</summary>
        private int i4BarcodeTypes = 0;
        /// <summary>Context of App</summary>
        private Context m_Context;
        /// <summary>Form contains this Camera Listener</summary>
        private PIForm pForm;
        /// <summary>Timer for wait time of start sound</summary>
        private System.Timers.Timer myTimer;
        /// <summary>Camera of the barcode reader frame</summary>
        Android.Hardware.Camera cam;

        /// <summary>
        /// Last barcode passed to CheckForDamageStatus, stored whether or not its status counts as
        /// damaged.
        /// </summary>
        private CBarcode dmgBarcode;
        /// <summary>
        /// Uptime in milliseconds when m_sLastBarcode was recorded; the same value seen again
        /// within 5000 ms of this time is skipped.
        /// </summary>
        private long mLastBarcodeGetTime = 0;
        private string m_sLastBarcode = "";

        /// <summary>General settings of the barcode scan</summary>
        private DatabaseLib.CMTGeneralSettings pSettings;

        public event PreviewFrameHandler PreviewFrame;

        /// <summary>
        /// Uptime in milliseconds of the last accepted scan; frames arriving within 200 ms of it
        /// are ignored.
        /// </summary>
        long m_lastScan = 0;

        /// <summary>
        /// Only stores its arguments and opens no camera; width and height must match the preview
        /// buffer, because OnPreviewFrame passes them to the reader with every frame.
        /// </summary>
        public CameraListener(PIForm form, BarcodeReader barcodeReader, Context context, int width, int height, int barcodeTypes, List<CPackageUnit> pxlPackageUnits, DatabaseLib.CMTGeneralSettings settings, bool checkOrders = true, Android.Hardware.Camera sCam=null)
        {
            this.m_BarcodeReader = barcodeReader;
            this.m_Context = context;
            this.i4Width = width;
            this.i4Height = height;
            this.i4BarcodeTypes = barcodeTypes;
            this.m_pxlPackageUnits = pxlPackageUnits;
            this.pForm = form;
            this.pbOrderCheck = checkOrders;
            this.pSettings = settings;
            cam = sCam;
        }

        /// <summary>
        /// Creates a new resource-string lookup on each call and returns the localized text for the
        /// key.
        /// </summary>
        public string GetRes(string res)
        {
            var localStrings = new GUILayer.PIResourceStrings();
            return localStrings.GetStringResource(res);
        }

        /// <summary>
        /// Start the camera preview if it was stopped
        /// </summary>
        /// <param name="camera">Camera to scan barcode</param>
        public void StartCameraAgain(Android.Hardware.Camera camera)
        {
            try
            {
                // With no camera given, the default camera is opened so the preview can still be
                // restarted.
                if (camera == null)
                {
                    camera = Android.Hardware.Camera.Open();
                }

                // The parameters are read and written back unchanged before the preview starts.
                Android.Hardware.Camera.Parameters parameters = camera.GetParameters();
                camera.SetParameters(parameters);

                // Clearing the guard lets the next frame be processed; any exception in this
                // method is swallowed, which leaves the preview stopped without notice.
                m_bInPreview = false;
                camera.StartPreview();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stop the camera and enter the photo view if the barcode has a damaged status
        /// </summary>
        /// <param name="barcode">The barcode which is analyzed</param>
        /// <param name="camera">The camera of the barcode scan</param>
        public bool CheckForDamageStatus(CBarcode barcode, Android.Hardware.Camera camera)
        {
            bool bResult = false;

            // Keeps only the position status codes whose special meaning contains "damaged", under
            // the same keys as the source dictionary.
            Dictionary<string, CStatusCode> pxlStatusCodesDamaged = DatabaseLib.CStatusCode.pdicPositionStatusCodes.Where(s => s.Value.pxlSpecialMeaning.Contains("damaged")).ToDictionary(p => p.Key, p => p.Value);

            // A null psStatusCode makes ContainsKey throw; when called from OnPreviewFrame, that
            // exception ends up in its catch block.
            if (pxlStatusCodesDamaged != null && pxlStatusCodesDamaged.ContainsKey(barcode.psStatusCode))
            {
                if (camera != null)
                {
                    // The callback is removed before stopping and releasing, so no more frames are
                    // delivered for a released camera.
                    camera.SetPreviewCallback(null);
                    camera.StopPreview();
                    camera.Release();
                    camera = null;
                }
                // Tells the barcode form that the camera was stopped because of a damage status.
                frmBarcode.dmgCamStarted = true;
                ShowPhotoDialog();
            }

            dmgBarcode = barcode;

            return bResult;
        }

        private void ShowPhotoDialog()
        {
            // Entering the photo view only writes a log entry here.
            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Enter photo view"));
        }

        private List<CPackageUnit> m_pxlPackageUnits;
        private bool pbOrderCheck = true;
        /// <summary>Preview picture was take by the camera, begin the barcode recognition!</summary>
        /// <param name="data">The picture took by the camera</param>
        /// <param name="camera">The camera</param>
        public void OnPreviewFrame(byte[] data, Android.Hardware.Camera camera)
        {
            try
            {
                // Reentry guard: set before decoding and cleared at the end, in the catch block or
                // by StartCameraAgain.
                if (m_bInPreview)
                {
                    return;
                }

                // Throttle after an accepted scan, e.g. last scan at 10000 ms and a frame at 10150
                // ms gives 150 < 200, so the frame is dropped.
                if (SystemClock.UptimeMillis() - m_lastScan < 200)
                {
                    return;
                }

                m_bInPreview = true;


                // A new reader is created on every processed frame, replacing the one given to the
                // constructor.
                m_BarcodeReader = new BarcodeReader(null, "GARRALIA-LICENSE-KEY-PLACEHOLDER");

                // The default type mask is used only when no settings are present; otherwise the
                // configured barcode types apply.
                int iTypes = 65535 + (BarcodeReader.SdtbarcodeQrcode);
                if (this.pSettings != null)
                {
                    iTypes = this.pSettings.pi4BarcodeTypes;
                }

                m_BarcodeReader.SetReadInputTypes(iTypes);
                m_BarcodeReader.ReadRGBBuffer(data, this.i4Width, this.i4Height, 8);

                // At most one result is handled per frame: every path that reaches the end of the
                // body breaks, and only the continue statements move on to the next result.
                for (int i = 0; i < m_BarcodeReader.ResultsCount; i++)
                {
                    bool boxOpen = false;
                    BarcodeReaderResult result = m_BarcodeReader.GetResultAt(i);
                    string resultValue = result.Value;
                    // A value containing "!" ends the frame's processing without recording
                    // anything.
                    if (resultValue.Contains("!"))
                    {
                        System.Console.WriteLine("Barcode found : " + resultValue);
                        break;
                    }
                    // Prefix cleanup: a value containing "=4" loses its first two characters
                    // ("=4123" becomes "123"), and a leading "[FNC1]" is cut off ("[FNC1]0123"
                    // becomes "0123").
                    if (resultValue.Contains("=4")) { resultValue = resultValue.Substring(2); }
                    else if (resultValue.StartsWith("[FNC1]")) { resultValue = resultValue.Substring(6); }
                    // Removes every asterisk, so "*ABC*" becomes "ABC".
                    if (resultValue.Contains("*"))
                    {
                        String pattern2 = @"(\*)";
                        String input2 = resultValue;
                        String replacement2 = "";
                        System.Text.RegularExpressions.Regex pRgx = new System.Text.RegularExpressions.Regex(pattern2);
                        resultValue = pRgx.Replace(input2, replacement2);
                    }
                    // Repeat filter checked before the time is refreshed: A at 0 ms, A again at
                    // 3000 ms is skipped, and A at 5000 ms or later passes; a skipped repeat does
                    // not extend the window.
                    if ((SystemClock.UptimeMillis() - mLastBarcodeGetTime < 5000) && !String.IsNullOrEmpty(m_sLastBarcode))
                    {
                        if (m_sLastBarcode == resultValue)
                        {
                            continue;
                        }
                    }
                    // Recorded before the regex and length checks, so a value those checks reject
                    // still counts for the repeat filter.
                    mLastBarcodeGetTime = SystemClock.UptimeMillis();
                    m_sLastBarcode = resultValue;

                    if (this.pSettings != null)
                    {

                        if (this.pSettings.pdxlMultiSetting.ContainsKey("BarcodeRegexForType") && this.pSettings.pdxlMultiSetting.ContainsKey("BarcodeRegex"))
                        {
                            // When the result's type name equals the configured type, the value
                            // becomes capture group 1 of the configured pattern; if nothing
                            // matches, the value becomes an empty string.
                            if (result.TypeName == this.pSettings.pdxlMultiSetting.TryGetValue("BarcodeRegexForType"))
                            {
                                String pattern = this.pSettings.pdxlMultiSetting.TryGetValue("BarcodeRegex");
                                String input = resultValue;
                                System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex(pattern);
                                resultValue = rgx.Match(input).Groups[1].Value;
                            }
                        }


                        // Length check, skipped during a start scan and disabled by 0, e.g. 13
                        // required digits and a 12-character value means the result is skipped.
                        if (!frmBarcode.pbIsStartScan && this.pSettings.pi4BarcodeDigits > 0 && resultValue.Length != this.pSettings.pi4BarcodeDigits)
                        {
                            continue;
                        }
                    }

                    // Values already handled in this session go to the else branch, which shows
                    // the already-scanned message.
                    if (!frmBarcode.m_lAlreadyScanned.Contains(resultValue))
                    {
                        if (resultValue.Contains("=01"))
                        { System.Console.WriteLine("Barcode error=" + resultValue); }
                        // The beep plays before the order check, so it also sounds for barcodes
                        // that are not expected.
                        playSound(this.m_Context);

                        CBarcode barcode = new CBarcode();

                        // In order-check mode a value is accepted only if some package unit has
                        // exactly this barcode.
                        if (this.pbOrderCheck)
                        {
                            //=============READ BARCODE OF TRANSPORT UNIT==================================
                            if (!this.m_pxlPackageUnits.Any(p => p.psBarcode == resultValue))
                            {
                                // An unknown package stops the preview and asks the user; Yes
                                // restarts it through StartCameraAgain, while No closes the box
                                // and leaves the preview stopped.
                                camera.StopPreview();

                                if (!boxOpen)
                                {
                                    pForm.StandardAlertBox(GetRes("OrderScanAddPackageLabel"),
                                                           GetRes("OrderScanAddPackageFirst") + " " +
                                                           resultValue + "\n" +
                                                           GetRes("OrderScanAddPackageSecond"),
                                                           PIAlertBox.EAlertBoxButtons.Yes | PIAlertBox.EAlertBoxButtons.No,
                                                           PIAlertBox.EDialogIcons.Question,
                                                           (a) =>
                                                           {
                                                               boxOpen = true;
                                                               if (a.peButton == PIAlertBox.EAlertBoxButtons.Yes)
                                                               {
                                                                   PIAlertBox.Close();
                                                                   StartCameraAgain(camera);
                                                                   boxOpen = false;
                                                               }
                                                               else
                                                               {
                                                                   PIAlertBox.Close();
                                                                   boxOpen = false;
                                                               }
                                                           }, -1);
                                }
                            }
                            else
                            {
                                // The status comes from the combo unless a start scan is running,
                                // and the combo is reset to the OK status afterwards.
                                barcode.psBarcode = resultValue;
                                barcode.pbFound = true;
                                if (!frmBarcode.pbIsStartScan)
                                {
                                    barcode.psStatusCode = frmBarcode.cmbPackageStatus.pSelectedValue;
                                    CheckForDamageStatus(barcode, camera);
                                }
                                frmBarcode.cmbPackageStatus.pSelectedValue = DatabaseLib.CStatusCode.pi4PackageUnitStatusOk;

                                PIDevice.Vibrate();
                                frmBarcode.btnLastBarcode.pText = barcode.psBarcode;
                                frmBarcode.btnLastBarcode.SetBackgroundColor(System.Drawing.Color.Green);
                                frmBarcode.btnLastBarcode.SetBackgroundAlpha(190);
                                frmBarcode.m_pxlBarcodes.Add(barcode);
                                // Progress text from the number of recorded barcodes and the
                                // expected package count.
                                frmBarcode.ordersScanText.pText = frmBarcode.m_pxlBarcodes.Count + " " + GetRes("ScanPackageText1") + " " + frmBarcode.pi4PackageCount + " " + GetRes("ScanPackageText2") + " " + GetRes("ScanPackageText3");
                                m_lastScan = SystemClock.UptimeMillis();


                                // Every registered listener gets the final value, with a null
                                // sender.
                                foreach (RalleVo.IBarcodeScanListener listener in frmBarcode.m_barcodeReadListenerList)
                                {
                                    listener.barcodeRead(null, resultValue);
                                }
                            }
                            // Unknown values are added too, so scanning the same unknown label
                            // again shows the already-scanned message instead of the prompt.
                            frmBarcode.m_lAlreadyScanned.Add(resultValue);

                            // With the special-view setting set to "1", each barcode is also kept
                            // in the application-wide lists; a duplicate there hits continue,
                            // which skips the final break so the loop goes on to the next result.
                            if (CDriver.GetCurrentDriver().pGeneralSettings.pdxlMultiSetting.ContainsKey("MelleraSpecialView") && CDriver.GetCurrentDriver().pGeneralSettings.pdxlMultiSetting.TryGetValue("MelleraSpecialView") == "1")
                            {
                                if (Application.pNormalBarcodeScanned == null || Application.pNormalBarcodeScanned.Count == 0)
                                {
                                    Application.pNormalBarcodeScanned.Add(barcode);
                                    Application.pScannedBarcodes.Add(barcode.psBarcode);
                                }
                                else
                                {
                                    if (Application.pNormalBarcodeScanned.Any(b => b.psBarcode == barcode.psBarcode))
                                    {
                                        continue;
                                    }

                                    Application.pNormalBarcodeScanned.Add(barcode);
                                    Application.pScannedBarcodes.Add(barcode.psBarcode);
                                }
                            }
                        }
                        else
                        {
                            // Without the order check, every new value that passed the filters is
                            // accepted.
                            barcode.psBarcode = resultValue;
                            barcode.pbFound = true;

                            if (!frmBarcode.pbIsStartScan)
                            {
                                barcode.psStatusCode = frmBarcode.cmbPackageStatus.pSelectedValue;
                                // While a barcode is being added, the damage check, and with it
                                // the camera release, is skipped.
                                if (!frmBarcode.pbAddingBarcode)
                                {
                                    CheckForDamageStatus(barcode, camera);
                                }
                                frmBarcode.cmbPackageStatus.pSelectedValue = DatabaseLib.CStatusCode.pi4PackageUnitStatusOk;
                            }

                            PIDevice.Vibrate();
                            frmBarcode.btnLastBarcode.pText = barcode.psBarcode;
                            frmBarcode.btnLastBarcode.SetBackgroundColor(System.Drawing.Color.Green);
                            frmBarcode.btnLastBarcode.SetBackgroundAlpha(190);

                            frmBarcode.m_pxlBarcodes.Add(barcode);

                            // No driver is stored yet when the driver id is scanned for a first login.
                            if (CDriver.GetCurrentDriver() != null && CDriver.GetCurrentDriver().pGeneralSettings.pdxlMultiSetting.ContainsKey("MelleraSpecialView") && CDriver.GetCurrentDriver().pGeneralSettings.pdxlMultiSetting.TryGetValue("MelleraSpecialView") == "1")
                            {
                                if (Application.pNormalBarcodeScanned == null || Application.pNormalBarcodeScanned.Count == 0)
                                {
                                    Application.pNormalBarcodeScanned.Add(barcode);
                                    Application.pScannedBarcodes.Add(barcode.psBarcode);
                                }
                                else
                                {
                                    if (Application.pNormalBarcodeScanned.Any(b => b.psBarcode == barcode.psBarcode))
                                    {
                                        continue;
                                    }

                                    Application.pNormalBarcodeScanned.Add(barcode);
                                    Application.pScannedBarcodes.Add(barcode.psBarcode);
                                }
                            }

                            frmBarcode.ordersScanText.pText = frmBarcode.m_pxlBarcodes.Count + " " + GetRes("ScanPackageText1") + " " + frmBarcode.pi4PackageCount + " " + GetRes("ScanPackageText2") + " " + GetRes("ScanPackageText3");
                            m_lastScan = SystemClock.UptimeMillis();

                            foreach (RalleVo.IBarcodeScanListener listener in frmBarcode.m_barcodeReadListenerList)
                            {
                                listener.barcodeRead(null, resultValue);
                            }

                            // Marked as scanned only after the listeners have been notified.
                            frmBarcode.m_lAlreadyScanned.Add(resultValue);


                            // During a start scan the first accepted barcode stops the preview and
                            // hands the collected list to the form.
                            if (frmBarcode.pbIsStartScan && frmBarcode.m_pxlBarcodes != null && frmBarcode.m_pxlBarcodes.Count > 0)
                            {
                                camera.StopPreview();
                                frmBarcode.FinishBarcodeRead(frmBarcode.m_pxlBarcodes);
                            }
                        }
                    }
                    else
                    {
                        // Already-scanned values block the callback thread for 500 ms before the
                        // red message is shown; m_lastScan is not updated here.
                        System.Threading.Thread.Sleep(500);
                        frmBarcode.btnLastBarcode.pText = GetRes("Barcode_AllReadyScanned");
                        frmBarcode.btnLastBarcode.SetBackgroundColor(System.Drawing.Color.Red);
                        frmBarcode.btnLastBarcode.SetBackgroundAlpha(190);
                    }

                    System.Console.WriteLine("Barcode found : " + resultValue);
                    // Stops after the first handled result, even if the frame contains more.
                    break;
                }

                // Releases the guard so the next frame is decoded.
                m_bInPreview = false;
            }
            catch (Exception ex)
            {
                // Any failure is logged with its stack trace, the last-barcode button is reset to
                // grey and the guard is released, so scanning continues with later frames.
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Exception barcode scan:" + ex.StackTrace));
                frmBarcode.btnLastBarcode.pText = "";
                frmBarcode.btnLastBarcode.SetBackgroundColor(System.Drawing.Color.LightGray);
                frmBarcode.btnLastBarcode.SetBackgroundAlpha(120);
                m_bInPreview = false;
            }
        }

        public void playSound(Context context)
        {
            // A new player is created for every beep and released when it has played.
            MediaPlayer mMediaPlayer = MediaPlayer.Create(context, PIResourceRaw.GetIdForResource("beep7"));
            // Volume is the form's beep level scaled by 0.1, e.g. 7 gives 0.7 on both channels.
            mMediaPlayer.SetVolume(frmBarcode.m_iVolumeBeep * 0.1f, frmBarcode.m_iVolumeBeep * 0.1f);
            // Releasing the player on completion frees it once the beep has finished.
            mMediaPlayer.Completion += (sender, e) => { mMediaPlayer.Release(); };
            mMediaPlayer.Start();
        }
    }

}
