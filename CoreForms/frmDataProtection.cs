/*
 * Shows a privacy statement in a web view and records whether the user accepts or rejects it. When
 * the form is shown, the statement comes from a base64 HTML entry in the current driver's XML for
 * the app language, or else from a bundled asset page. The accept button stays hidden until the
 * view is scrolled near its end, a five-second timer fires, or a page finishes on a screen at
 * least 2400 pixels high. Accepting stores the consent on the device record, reports it and closes
 * the form. Rejecting goes through a confirmation panel and, on confirm, stores and reports the
 * refusal, turns auto login off and exits the app; a language picker switches the app language and
 * reloads the statement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Widget;
using DatabaseLib;
using Android.Views;
using Android.Views.InputMethods;
using GUILayer;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

using Java.Util;

using Fennenix.Mobil.BaseLib;
using System.Xml;

using Android.Webkit;

namespace CoreForms
{
    /// <summary>
    /// WebView that notifies one listener when its scroll position comes within a set distance of
    /// its content height; the form uses it to reveal its accept button.
    /// </summary>
    public class SpecialWebView : WebView // WebView
    {
        /// <summary>
        /// Set by setOnBottomReachedListener; while it is null, OnScrollChanged makes no check.
        /// </summary>
        public OnBottomReachedListener mOnBottomReachedListener;
        /// <summary>
        /// Tolerance in pixels subtracted from the content height before the comparison; the form
        /// passes 50.
        /// </summary>
        private int mMinDistance;

        public SpecialWebView(Context context) : base(context) { }
        /// <summary>
        /// The constructors taking an attribute set are the ones layout inflation uses when the
        /// view is declared in XML.
        /// </summary>
        public SpecialWebView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public SpecialWebView(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        /** Listener to be called when the bottom of this WebView is reached. */
        public interface OnBottomReachedListener
        {
            /// <summary>
            /// Receives the scrolled web view itself.
            /// </summary>
            void onBottomReached(Android.Views.View v);
        }

        /** Set the listener that will be notified when the bottom of this WebView is reached. */
        public void setOnBottomReachedListener(OnBottomReachedListener bottomReachedListener, int allowedDifference)
        {
            mOnBottomReachedListener = bottomReachedListener;
            mMinDistance = allowedDifference;
        }

        protected override void OnScrollChanged(int l, int t, int oldl, int oldt)
        {

            // The condition reduces to t >= ContentHeight - mMinDistance. With ContentHeight 1000
            // and a distance of 50, any vertical offset from 950 up notifies the listener, and it
            // does so on every scroll change past that point, not just once.
            if (mOnBottomReachedListener != null && (t + ContentHeight - ContentHeight >= (ContentHeight - mMinDistance)))
            {
                mOnBottomReachedListener.onBottomReached(this);
            }
            // Default scroll handling runs after the check, whether or not the listener fired.
            base.OnScrollChanged(l, t, oldl, oldt);
        }
    }
    /// <summary>
    /// The form is also the bottom-reached listener of its own web view.
    /// </summary>
    public class frmDataProtection : PIForm , SpecialWebView.OnBottomReachedListener
    {
        private SpecialWebView webView;
        private ImageButton btnAccept;
        private ImageButton btnDecline;
        private PILabel lblLanguageText;
        /// <summary>
        /// Keeps navigation inside the web view and hands each finished page to a callback supplied
        /// by the form.
        /// </summary>
        internal class WebViewClientClass : WebViewClient
        {
            /// <summary>
            /// The form passes StartAction here; it runs when a page finishes.
            /// </summary>
            public Action<int> pStartAction { set; get; }
            public WebViewClientClass(Action<int> StartAction)
            {
                pStartAction = StartAction;
            }
            
            /// <summary>
            /// Returning true after loading the URL itself keeps the link in this view. The second
            /// load is a javascript: URL that sets the body's text colour to red, which only works
            /// because InitForm enables JavaScript.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(WebView view, string url)  
            {
                view.LoadUrl(url);
                view.LoadUrl("javascript:document.body.style.setProperty(\"color\", \"red\");");
                return true;
            }

            public override void OnPageFinished(WebView view, string url)
            {
                // Height is the view's on-screen height, not the height of the page content.
                int contView = view.Height;
                pStartAction(contView);
            }
        }

        /// <summary>
        /// Looks up the controls, wires their handlers and configures the web view; loading the
        /// statement and starting the timer are left to FormShown.
        /// </summary>
        public override void InitForm()
        {
            hiddenMenu = GetControl<PILinearLayout>("HiddenMenu");
            imgLanguage = GetControl<PIImage>("imgLanguage");
            lblLanguageText = GetControl<PILabel>("lblLanguageText");
            lblLanguageText.pText = GetRes("SelectLanguage");
            imgLanguage.Click += ImgLanguage_Click;
            btnAccept = GetMForm().FindViewById<ImageButton>(PIResourceExternal.GetId("btnAccept"));
            btnAccept.Click += BtnAccept_Click;
            btnDecline = GetMForm().FindViewById<ImageButton>(PIResourceExternal.GetId("btnDecline"));
            btnDecline.Click += BtnDecline_Click;
            // Starts hidden, so consent can't be given before the end is reached, the timer fires
            // or StartAction shows the button.
            btnAccept.Visibility = ViewStates.Invisible;
            FormShown += FrmDataProtection_FormShown;
            webView = GetMForm().FindViewById<SpecialWebView>(PIResourceExternal.GetId("webView"));
            // 50 pixels of tolerance, applied in SpecialWebView.OnScrollChanged.
            webView.setOnBottomReachedListener(this, 50);
            webView.SetWebViewClient(new WebViewClientClass(this.StartAction));
            var webSettings = webView.Settings;
            webSettings.DefaultTextEncodingName = "utf-8";
            // Needed for the javascript: URL that WebViewClientClass loads.
            webSettings.JavaScriptEnabled = true;
        }

        /// <summary>
        /// Screens at least 2400 pixels high show the accept button as soon as a page finishes.
        /// Smaller screens hide it again until a scroll or the restarted timer reveals it.
        /// </summary>
        private void StartAction(int contView)
        {
            // HeightPixels is the display height in physical pixels: 2340 takes the first branch,
            // 2400 the second.
            if (GetMForm().Resources.DisplayMetrics.HeightPixels < 2400)
            {
                RunOnUiThread(() => {
                    btnAccept.Visibility = ViewStates.Invisible;
                    // myTimer is only created in FormShown, so the null-conditional skips this
                    // until then; once OnTimeEvent has stopped the timer, this starts it again so
                    // the button reappears after the interval.
                    myTimer?.Start();
                });
            }
            else
            {
                RunOnUiThread(() => {
                    btnAccept.Visibility = ViewStates.Visible;
                });
            }
        }
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the visibility change is
        /// posted to the UI thread; stopping here makes each Start yield one reveal.
        /// </summary>
        private void OnTimeEvent(Object sender, System.Timers.ElapsedEventArgs e)
        {
            RunOnUiThread(() => {
                btnAccept.Visibility = ViewStates.Visible;
            });

            myTimer.Stop();
        }
        private void ImgLanguage_Click(object sender, EventArgs e)
        {
            ShowLanguageDialog(CDefLanguage.pdicDefLanguages);
        }
        private void LayLanguage_Click(object sender, EventArgs e)
        {
            ShowLanguageDialog(CDefLanguage.pdicDefLanguages);
        }
        /// <summary>
        /// Zeigt den Sprach-Dialog an
        /// </summary>
        /// <param name="pdicDefLanguages"></param>
        private void ShowLanguageDialog(Dictionary<int, CDefLanguage> pdicDefLanguages)
        {
            // One grid item per known language, identified by its image resource id; the flag is
            // true for the entry whose image id equals the current app language.
            var items = new List<GridItem>();
            foreach (KeyValuePair<int, CDefLanguage> lang in pdicDefLanguages)
            {
                if (Application.pAppLanguage == lang.Value.psImageResId)
                    items.Add(new GridItem(ClickAction, lang.Value.psImageResId, true));
                else
                    items.Add(new GridItem(ClickAction, lang.Value.psImageResId, false));
            }

            // Only Cancel is handled here; choosing a language goes through ClickAction, which
            // closes the grid box itself.
            AlertBoxWithGridLayout(items, (args) =>
            {
                if (args.peButton == PIAlertBoxBase.EAlertBoxButtons.Cancel)
                {
                    PIAlertBox.Close();
                }
            });
        }
        /// <summary>
        /// Wird aufgerufen, wenn eine Sprache ausgewählt wurde
        /// </summary>
        /// <param name="lang"></param>
        private void ClickAction(string lang)
        {
            PIAlertBoxWithGridLayout.m_cInstance.Close();
            // The grid reports an image resource id, so the entry is found by psImageResId and its
            // psLanguage becomes the app language.
            var pair = (from l in CDefLanguage.pdicDefLanguages where l.Value.psImageResId == lang select l ).FirstOrDefault();
            Application.pAppLanguage = pair.Value.psLanguage;
            imgLanguage.SetImageResource(lang);
            // Applied before the GetRes below, so the label is read in the newly chosen language.
            GetMForm().SetAppLanguage(pair.Value.psLanguage);
            lblLanguageText.pText = GetRes("SelectLanguage");
            CDriver driver = CDriver.GetCurrentDriver();
            XmlDocument doc = new XmlDocument();
            // A null resolver stops XmlDocument from fetching external DTDs or entities while
            // parsing.
            doc.XmlResolver = null;
            // Statement text in the driver's XML takes precedence; without it, a bundled asset
            // page is loaded.
            if (driver.psDriverTranspoDispoTray != null)
            {

                doc.LoadXml(driver.psDriverTranspoDispoTray);
                string  HTMLFile = GetHTMLFile(doc);
                // Points references to Download.png at the copy in the app's assets, since the
                // HTML is loaded with an empty base URL.
                HTMLFile = HTMLFile.Replace("Download.png", "file:///android_asset/Download.png");
                webView.LoadDataWithBaseURL("", HTMLFile, "text/html;charset=utf-8", "UTF-8", "");
            }
            else
            {
                webView.Settings.DefaultTextEncodingName = "utf-8";
                // The asset name is built from the app language, so each language needs its own
                // DataProtection_ page.
                webView.LoadUrl("file:///android_asset/DataProtection_" + Application.pAppLanguage  + ".html");
            }
        }
        private void BtnDecline_Click(object sender, EventArgs e)
        {
            // The panel is made visible before OpenErrroMessagePopUpDialog slides it up with the
            // exit message.
            hiddenMenu.pbVisible = true;
            OpenErrroMessagePopUpDialog(GetRes("DataProtection_ExitMsg"));
        }
        /// <summary>
        /// Schließt den Fehlermeldungs-Dialog.
        /// </summary>
        private void CloseErrorMessagePopUpDialog(bool exit)
        {
            // The panel slides down in both cases; exit only decides whether the refusal is stored
            // and the app ends.
            Android.Views.Animations.Animation animation = Android.Views.Animations.AnimationUtils.LoadAnimation(GetMForm(), PIResourceExternal.GetAnimationResource("bottom_down"));
            animation.SetAnimationListener(new CloseLoginAnimationListener(hiddenMenu));
            hiddenMenu.StartAnimation(animation);
            if (exit)
            {
                try
                {
                    using (CSQL.LockDb())
                    {
                        CDriver driver = CDriver.GetCurrentDriver();
                        // The driver loses dynamic assignment and is saved before the refusal is
                        // reported.
                        driver.pbIsAllowDynAssign = false;
                        CSQL.pDBLocked.Update(driver);
                        // false marks the refusal, sent with the current time and app language.
                        PIDevice.SendDataProtectionToLANTEBEX(DateTime.Now, false, Application.pAppLanguage);
                        CConfigPreference prefs = CConfigPreference.GetConfigPreference();
                        // Without a cached preference record, the first row of the
                        // CConfigPreference table is used.
                        if (prefs == null)
                        {
                            using (CSQL.LockDb())
                            {
                                prefs = CSQL.pDBLocked.Table<CConfigPreference>().FirstOrDefault();
                            }
                        }
                        // Auto login is only switched off if it was on, and a log entry records
                        // why.
                        if (prefs.pbAutoLogin)
                        {
                            driver.pbAutoLogin = false;
                            prefs.pbAutoLogin = false;
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Auto login set to false, because privacy statement was rejected!"));
                        }
                        using (CSQL.LockDb())
                        {
                            CSQL.pDBLocked.Update(prefs);
                        }
                    }
                    // All activities are finished before the process exits.
                    ELActivity.FinishAllActivities();
                    PIDevice.ExitApp();
                }
                catch (Exception)
                {
                    // An exception while recording the refusal still ends the app.
                    PIDevice.ExitApp();
                }
            }
        }
        /// <summary>
        /// Öffnet die Popupmeldung
        /// </summary>
        /// <param name="sErrorMessage">Fehlermeldung, welche im Popup anzuzeigen ist</param>
        private void OpenErrroMessagePopUpDialog(String sErrorMessage)
        {
            // The message label is optional; its text is set only when the panel contains it.
            Android.Views.Animations.Animation animation = Android.Views.Animations.AnimationUtils.LoadAnimation(GetMForm(), PIResourceExternal.GetAnimationResource("bottom_up"));
            PILabel lblErrorMessage = hiddenMenu.GetControl<PILabel>("InfoDialog");
            if (lblErrorMessage != null)
                lblErrorMessage.pText = sErrorMessage;
            PIButton btnCancel = hiddenMenu.GetControl<PIButton>("btnInfoDialogCancel");
            // Any earlier handler is removed before adding it again, so each button has one handler.
            hiddenMenu.GetControl<PIButton>("btnInfoDialogOk").Click -= BtnInfoDialogOk_Click;
            hiddenMenu.GetControl<PIButton>("btnInfoDialogOk").Click += BtnInfoDialogOk_Click;
            btnCancel.Click -= BtnInfoDialogCancel_Click;
            btnCancel.Click += BtnInfoDialogCancel_Click;
            this.hiddenMenu.StartAnimation(animation);
        }
        private void BtnInfoDialogOk_Click(object sender, EventArgs e)
        {
            // Confirming the rejection closes the panel and exits.
            CloseErrorMessagePopUpDialog(true);
        }
        private void BtnInfoDialogCancel_Click(object sender, EventArgs e)
        {
            // Cancel only closes the panel; the form and its statement stay open.
            CloseErrorMessagePopUpDialog(false);
        }
        private void BtnAccept_Click(object sender, EventArgs e)
        {
            // Consent is saved on the device record under the database lock before it is reported
            // and the form closes.
            using (CSQL.LockDb())
            {
                CDevice device = CDevice.GetDevice();
                device.pbDataProtection = true;
                CSQL.pDBLocked.Update(device);
            }
            // true marks acceptance; the decline path sends false.
            PIDevice.SendDataProtectionToLANTEBEX(DateTime.Now, true, Application.pAppLanguage);
            this.Close(true);
        }
        private void FrmDataProtection_FormShown(object sender, EventArgs e)
        {
            // FirstOrDefault over KeyValuePairs yields a default pair whose Value is null when no
            // entry's psLanguage matches the app language.
            var lang = (from l in CDefLanguage.pdicDefLanguages where l.Value.psLanguage == Application.pAppLanguage select l).FirstOrDefault();
            // Without a match, the de_de image is shown and the app language is left unchanged.
            if(lang.Value == null)
                imgLanguage.SetImageResource("de_de");
            else 
                imgLanguage.SetImageResource(lang.Value.psImageResId);
            if (lang.Value != null)
                GetMForm().SetAppLanguage(lang.Value.psLanguage);
            CDriver driver = CDriver.GetCurrentDriver();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // Same source choice as in ClickAction, except the fallback asset here is always the
            // _de page.
            if (driver.psDriverTranspoDispoTray != null)
            {
                doc.LoadXml(driver.psDriverTranspoDispoTray);
                string HTMLFile = GetHTMLFile(doc);
                HTMLFile = HTMLFile.Replace("Download.png", "file:///android_asset/Download.png");
                webView.LoadDataWithBaseURL("", HTMLFile, "text/html;charset=utf-8", "UTF-8", "");
            }
            else
            {
                webView.Settings.DefaultTextEncodingName = "utf-8";
                webView.LoadUrl("file:///android_asset/DataProtection_de.html");
            }

            LinearLayout lay = GetMForm().FindViewById<LinearLayout>(PIResourceExternal.GetId("webViewMainLayout"));
            // Post defers the read until after layout, when Height holds its measured value.
            lay.Post(() => {
                parentHeight = lay.Height;
            });
            // Created after the page load has started; after 5000 ms (5 s) it shows the accept
            // button even if the user never scrolls.
            myTimer = new System.Timers.Timer();
            myTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimeEvent);
            myTimer.Interval = 5000;
            myTimer.Start();
        }
        private int parentHeight;
        private System.Timers.Timer myTimer;
        private PILinearLayout hiddenMenu;
        private PIImage imgLanguage;
        /// <summary>
        /// Selects the Language element under DataProtections whose langISO attribute equals the
        /// app language and decodes its base64 text as UTF-8 HTML. Without such an element it
        /// returns an empty string; text that is not valid base64 makes Convert throw a
        /// FormatException.
        /// </summary>
        private string GetHTMLFile(XmlDocument doc)
        {
            string HTMLFile = "";

            XmlNode myNode = doc.SelectSingleNode(String.Format("/DataProtections/Language[@langISO='{0}']", Application.pAppLanguage));
            if (myNode != null)
            {
                byte[] data = Convert.FromBase64String(myNode.InnerText);
                HTMLFile = System.Text.Encoding.UTF8.GetString(data);
            }

            return HTMLFile;
        }
        public override int FormTag { get { return 1234444; } }

        public override List<System.Threading.Thread> AllApplicationThreads()
        {
            // Hands back the application-wide thread lists; the form owns no threads of its own.
            return Application.allThreads;
        }
        public override List<ThreadInterface.IWorkerThread> AllApplicationWorkerThreads()
        {
            return Application.allWorkerThreads;
        }

        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
        {

        }

        /// <summary>
        /// Called from SpecialWebView.OnScrollChanged, which runs on the UI thread, so the button
        /// is changed directly; it can be called many times during one scroll.
        /// </summary>
        public void onBottomReached(View v)
        {
            btnAccept.Visibility = ViewStates.Visible;
        }
    }
}
