/*
 * Decodes camera preview frames on the login screen and publishes the accepted barcodes.
 * OnPreviewFrame uses the m_bInPreview flag and a 200 ms gap after the last accepted scan to skip
 * frames. It then normalizes the decoded text, drops a repeat of the same text within 5 s and
 * applies the optional regex and length settings. An accepted code beeps, vibrates, is appended to
 * frmLoginScreenNormalExt.m_pxlBarcodes and is passed to each registered scan listener. Separate
 * helpers restart the preview and stop the camera for barcodes whose status code means damaged.
 */
using Android.Hardware;
using System;
using System.Collections.Generic;
using System.Linq;
using Garralia.Brc.Android;
using Android.Content;
using GUILayer;
using Fennenix.Mobil.BaseLib;
using DatabaseLib;
using Android.OS;
using Android.Media;
using RalleVo;

namespace CoreForms
{
    /// <summary>
    /// Receives camera preview frames on the login screen, decodes them with the GARRALIA reader and
    /// publishes each accepted code to the shared barcode list and the registered scan listeners.
    /// </summary>
    public class CameraLoginListener : Java.Lang.Object, Camera.IPreviewCallback {
        public event PreviewFrameHandler PreviewFrame;
        /// <summary>
        /// Uptime in ms of the last accepted barcode; frames arriving within 200 ms of it are
        /// ignored.
        /// </summary>
        long m_lastScan;
        /// <summary>
        /// True while a frame is being decoded; cleared after the loop and in the catch, so frames
        /// arriving meanwhile return at once.
        /// </summary>
        bool m_bInPreview;
        BarcodeReader m_BarcodeReader;
        int i4Width;
        int i4Height;
        int i4BarcodeTypes;
        Context m_Context;
        List<CPackageUnit> m_pxlPackageUnits;
        GUILayer.PIForm pForm;
        CMTGeneralSettings pSettings;
        bool pbOrderCheck = false;
        System.Timers.Timer myTimer = new System.Timers.Timer();
        Camera cam;
        CBarcode dmgBarcode;
        /// <summary>
        /// Uptime and text of the last code that passed the duplicate check, used for the 5 s
        /// repeat filter.
        /// </summary>
        long mLastBarcodeGetTime = 0;
        string m_sLastBarcode = null;
        public CameraLoginListener(GUILayer.PIForm form, BarcodeReader barcodeReader, Context context, int width, int height, int barcodeTypes, CMTGeneralSettings settings, Camera sCam = null) {
            m_BarcodeReader = barcodeReader;
            m_Context = context;
            i4Width = width;
            i4Height = height;
            i4BarcodeTypes = barcodeTypes;
            pForm = form;
            pSettings = settings;
            cam = sCam;
        }
        public string GetRes(string res) {
            GUILayer.PIResourceStrings pres = new GUILayer.PIResourceStrings();
            return pres.GetStringResource(res);
        }
        /// <summary>
        /// Opens the default camera when none is given, reapplies its current parameters, clears
        /// m_bInPreview so the next frame is decoded, and restarts the preview; any exception is
        /// swallowed.
        /// </summary>
        public void StartCameraAgain(Camera camera) {
            try {
                if (camera == null) {
                    camera = Camera.Open();
                }
                Camera.Parameters parameters = camera.GetParameters();
                camera.SetParameters(parameters);
                m_bInPreview = false;
                camera.StartPreview();
            }
            catch (Exception) { }

        }
        /// <summary>
        /// Collects the status codes whose special meanings contain "damaged"; if the barcode's
        /// status code is among them, the camera is stopped and released, frmBarcode.dmgCamStarted
        /// is set and ShowPhotoDialog only logs. dmgBarcode is stored on every call and the result
        /// is false on every path.
        /// </summary>
        public bool CheckForDamageStatus(CBarcode barcode, Camera camera) {
            bool returnValue = false;
            Dictionary<string, CStatusCode> statusCodes =
                    CStatusCode.pdicPositionStatusCodes.Where(s => s.Value.pxlSpecialMeaning.Contains("damaged")).ToDictionary(p => p.Key, p => p.Value);
            if (statusCodes != null && statusCodes.ContainsKey(barcode.psStatusCode)) {
                if (camera != null) {
                    // The callback is removed first so no more frames reach OnPreviewFrame for a
                    // camera that is about to be released.
                    camera.SetPreviewCallback(null);
                    camera.StopPreview();
                    camera.Release();
                    camera = null;
                }
                frmBarcode.dmgCamStarted = true;
                ShowPhotoDialog();
            }
            dmgBarcode = barcode;
            return returnValue;
        }
        void ShowPhotoDialog() {
            Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Enter photo view"));
        }

        /// <summary>
        /// Event Handler with data decoded on preview frame.
        /// </summary>
        public void OnPreviewFrame(byte[] data, Camera camera) {
            try {
                if (m_bInPreview)
                    return;

                if (SystemClock.UptimeMillis() - m_lastScan < 200)
                    return;

                m_bInPreview = true;
                // A new reader is built for every frame, so the reader and type mask given to the
                // constructor are replaced here.
                m_BarcodeReader = new BarcodeReader(null, "YOUR-GARRALIA-LICENSE-KEY");
                int barcodeTypes = 65535 + BarcodeReader.SdtbarcodeQrcode;
                m_BarcodeReader.SetReadInputTypes(barcodeTypes);
                m_BarcodeReader.ReadRGBBuffer(data, i4Width, i4Height, 8);

                // The unconditional break ends the loop after the first result that is not skipped
                // by a continue; a result containing "!" also ends it.
                for (int i = 0; i < m_BarcodeReader.ResultsCount; i++) {
                    BarcodeReaderResult result = m_BarcodeReader.GetResultAt(i);
                    String barcode = result.Value.ToString();

                    if (!barcode.Contains("!")) {
                        // Any "=4" in the text drops the first two characters, e.g. "=4123"
                        // becomes "123"; "[FNC1]0123" becomes "0123".
                        if (barcode.Contains("=4"))
                            barcode = barcode.Substring(2);
                        else if (barcode.StartsWith("[FNC1]"))
                            barcode = barcode.Substring(6);

                        // Removes every asterisk, e.g. "*AB12*" becomes "AB12".
                        if (barcode.Contains("*"))
                            barcode = new System.Text.RegularExpressions.Regex("(\\*)").Replace(barcode, "");

                        // The same text within 5000 ms moves on to the next result instead of
                        // ending the loop.
                        if (SystemClock.UptimeMillis() - mLastBarcodeGetTime < 5000 && !string.IsNullOrEmpty(m_sLastBarcode) && m_sLastBarcode == barcode)
                            continue;

                        // Stored before the regex and length checks, so a code rejected below
                        // still starts a new 5 s window.
                        mLastBarcodeGetTime = SystemClock.UptimeMillis();
                        m_sLastBarcode = barcode;

                        if (pSettings != null) {
                            if (pSettings.pdxlMultiSetting.ContainsKey("BarcodeRegexForType") && pSettings.pdxlMultiSetting.ContainsKey("BarcodeRegex") && result.TypeName == pSettings.pdxlMultiSetting.TryGetValue("BarcodeRegexForType")) {
                                string pattern = pSettings.pdxlMultiSetting.TryGetValue("BarcodeRegex");
                                // Keeps capture group 1, e.g. pattern "^0*(\d+)$" turns "00123"
                                // into "123"; with no match the group value is an empty string.
                                barcode = new System.Text.RegularExpressions.Regex(pattern).Match(barcode).Groups[1].Value;
                            }
                            // Only outside a start scan and when a digit count is set, e.g. 8
                            // rejects "1234567".
                            if (!frmBarcode.pbIsStartScan && pSettings.pi4BarcodeDigits > 0 && barcode.Length != pSettings.pi4BarcodeDigits)
                                continue;
                        }

                        if (barcode.Contains("=01"))
                            Console.Out.WriteLine("Barcode error=" + barcode);

                        playSound(m_Context);
                        CBarcode cBarcode = new CBarcode();
                        cBarcode.psBarcode = barcode;
                        cBarcode.pbFound = true;
                        GUILayer.PIDevice.Vibrate();
                        frmLoginScreenNormalExt.m_pxlBarcodes.Add(cBarcode);

                        // Setting this starts the 200 ms gap checked at the top of the method.
                        m_lastScan = SystemClock.UptimeMillis();
                        foreach (IBarcodeScanListener listener in frmLoginScreenNormalExt.m_barcodeReadListenerList)
                            listener.barcodeRead(null, barcode);
                    }
                    Console.Out.WriteLine("Barcode found : " + barcode);
                    break;
                }
                m_bInPreview = false;
            }
            catch (System.Exception ex) {
                // The flag is cleared here as well so a failed frame does not block all later
                // frames.
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Exception barcode scan:" + ex.StackTrace));
                m_bInPreview = false;
            }
        }

        public void playSound(Context context) {
            var player = MediaPlayer.Create(context, GUILayer.PIResourceRaw.GetIdForResource("beep7"));
            // The left volume comes from the login screen setting and the right from frmBarcode's,
            // each scaled by 0.1, e.g. 7 gives 0.7; the player releases itself when playback
            // completes.
            player.SetVolume(((float)frmLoginScreenNormalExt.m_iVolumeBeep * 0.1f), ((float)frmBarcode.m_iVolumeBeep * 0.1f));
            player.Completion += (sender, e) => { player.Release(); };
            player.Start();
        }
    }

    /// <summary>
    /// Read-only pair of a preview frame's bytes and the camera that produced it.
    /// </summary>
    public class PreviewLoginFrameEventArgs : EventArgs
    {
        readonly byte[] _data;
        readonly Camera _camera;

        public byte[] Data {
            get { return _data; }
        }

        public Camera Camera {
            get { return _camera; }
        }

        public PreviewLoginFrameEventArgs(byte[] data, Camera camera) : base()
        {
            _data = data;
            _camera = camera;
        }
    }
    
}
