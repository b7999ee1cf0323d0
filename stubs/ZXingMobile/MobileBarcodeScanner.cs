// Stand-in for ZXing.Net.Mobile's Android camera scanner (ZXing.Mobile), in the form the app calls it: continuous
// scanning in a scanner activity that shows the app's overlay view. The camera is the device host: it shows a
// code through MobileBarcodeScanner.Scan(text), which reaches the result action of the running scan. ZXing's own
// types (Result, BarcodeFormat) come from ZXing.Net.
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

namespace ZXing.Mobile
{
    public partial class MobileBarcodeScanningOptions
    {
        public bool? AutoRotate { get; set; }
        public int DelayBetweenContinuousScans { get; set; } = 1000;
    }

    public abstract partial class MobileBarcodeScannerBase
    {
        public bool UseCustomOverlay { get; set; }
        public abstract void ScanContinuously(MobileBarcodeScanningOptions options, Action<Result> scanHandler, Action finishHandler, Action formShownHandler);
        public abstract void Cancel();
        public abstract void FinishForm();
        public abstract Activity GetActivityForm();
    }

    public partial class MobileBarcodeScanner : MobileBarcodeScannerBase
    {
        static Application s_application;
        static MobileBarcodeScanner s_running;

        public View CustomOverlay { get; set; }
        internal MobileBarcodeScanningOptions m_options;
        internal Action<Result> m_scanHandler;
        internal Action m_finishHandler, m_formShownHandler;
        internal ZxingActivity m_activity;
        DateTime m_nextScan = DateTime.MinValue;

        public static void Initialize(Application app) { s_application = app; }

        public override void ScanContinuously(MobileBarcodeScanningOptions options, Action<Result> scanHandler, Action finishHandler, Action formShownHandler)
        {
            m_options = options ?? new MobileBarcodeScanningOptions();
            m_scanHandler = scanHandler; m_finishHandler = finishHandler; m_formShownHandler = formShownHandler;
            lock (typeof(MobileBarcodeScanner)) s_running = this;
            Context ctx = (Context)s_application ?? throw new InvalidOperationException("MobileBarcodeScanner.Initialize was not called");
            var intent = new Intent(ctx, typeof(ZxingActivity));
            intent.AddFlags(ActivityFlags.NewTask);
            ctx.StartActivity(intent);
        }

        // Stops the camera; the scanner activity closes if it is still open.
        public override void Cancel()
        {
            lock (typeof(MobileBarcodeScanner)) if (s_running == this) s_running = null;
            FinishForm();
        }

        public override void FinishForm() { if (m_activity != null && !m_activity.IsFinishing) m_activity.Finish(); }

        public override Activity GetActivityForm() => m_activity;

        // The camera sees a code (device host). Continuous scanning reports at most one code per
        // DelayBetweenContinuousScans; a code seen sooner is reported when the pause is over. False: no scan is running.
        public static bool Scan(string text, BarcodeFormat format = BarcodeFormat.QR_CODE)
        {
            MobileBarcodeScanner s;
            TimeSpan wait;
            lock (typeof(MobileBarcodeScanner))
            {
                s = s_running;
                if (s == null || s.m_activity == null || s.m_activity.IsFinishing) return false;
                DateTime now = DateTime.UtcNow, at = s.m_nextScan > now ? s.m_nextScan : now;
                s.m_nextScan = at.AddMilliseconds(s.m_options.DelayBetweenContinuousScans);
                wait = at - now;
            }
            var result = new Result(text, System.Text.Encoding.UTF8.GetBytes(text), new ResultPoint[0], format);
            Task.Delay(wait).ContinueWith(_ => { if (s_running == s) s.m_scanHandler?.Invoke(result); });
            return true;
        }

        internal static MobileBarcodeScanner Running { get { lock (typeof(MobileBarcodeScanner)) return s_running; } }
    }

    // The scanner's own screen: the camera preview under the app's overlay.
    [Activity(Label = "Scanner")]
    public partial class ZxingActivity : Activity
    {
        MobileBarcodeScanner m_scanner;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            m_scanner = MobileBarcodeScanner.Running;
            if (m_scanner == null) { Finish(); return; }
            m_scanner.m_activity = this;
            if (m_scanner.UseCustomOverlay && m_scanner.CustomOverlay != null) SetContentView(m_scanner.CustomOverlay);
            m_scanner.m_formShownHandler?.Invoke();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (m_scanner == null) return;
            m_scanner.Cancel();
            m_scanner.m_activity = null;
            m_scanner.m_finishHandler?.Invoke();
        }
    }
}
