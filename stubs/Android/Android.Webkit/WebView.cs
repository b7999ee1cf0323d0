// Stand-in for Android.Webkit: a WebView keeps the URL and HTML it shows (file:///android_asset/ read from Assets/),
// tells its client when a page is loaded, and scrolls as far as the text's height.
using System;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    public partial class WebView : ViewGroup
    {
        WebViewClient m_Client;
        int m_ScrollX, m_ScrollY;
        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public WebView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        public string Html { get; private set; }
        /// <summary>Height of the page: its text lines at 20 px (about 60 characters a line).</summary>
        public int ContentHeight => Html == null ? 0 : Android.Text.Html.FromHtml(Html).ToString().Split('\n').Sum(l => 1 + l.Length / 60) * 20;
        public void SetWebViewClient(WebViewClient client) => m_Client = client;

        public void LoadUrl(string url)
        {
            // javascript: URLs are dropped without running anything, whereas Android evaluates
            // them in the page.
            if (url.StartsWith("javascript:")) return;
            const string asset = "file:///android_asset/";
            string path = url.StartsWith(asset) ? Path.Combine(Android.Runtime.StandIn.AppDir, "Assets", url.Substring(asset.Length)) : url.StartsWith("file://") ? url.Substring(7) : null;
            // Only local files are read, so an http URL or a missing file leaves Html null, yet
            // OnPageFinished is still posted. Android would fetch the page.
            Loaded(url, path != null && File.Exists(path) ? File.ReadAllText(path) : null);
        }
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) => Loaded(string.IsNullOrEmpty(baseUrl) ? "about:blank" : baseUrl, data);
        void Loaded(string url, string html)
        {
            Url = url; Html = html; m_ScrollX = m_ScrollY = 0;
            StandIn.Post(() => m_Client?.OnPageFinished(this, url));
        }

        /// <summary>A tap on a link: the client may take it, else the page loads.</summary>
        public void FollowLink(string url) { if (m_Client == null || !m_Client.ShouldOverrideUrlLoading(this, url)) LoadUrl(url); }

        public void ScrollTo(int x, int y)
        {
            int ox = m_ScrollX, oy = m_ScrollY;
            m_ScrollX = x; m_ScrollY = Math.Max(0, Math.Min(y, Math.Max(0, ContentHeight - Height)));
            OnScrollChanged(m_ScrollX, m_ScrollY, ox, oy);
        }
        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt) { }
    }

    public partial class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public string DefaultTextEncodingName { get; set; }
    }

    public partial class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnPageFinished(WebView view, string url) { }
    }

    public partial class MimeTypeMap : Java.Lang.Object
    {
        public static string GetFileExtensionFromUrl(string url)
        {
            string p = (url ?? "").Split('?', '#')[0];
            string name = p.Substring(p.LastIndexOf('/') + 1);
            int dot = name.LastIndexOf('.');
            return dot < 0 ? "" : name.Substring(dot + 1);
        }
    }
}
