/*
 * Makes each link clicked in a WebView load in that same view; returning true marks the URL as
 * handled.
 */
using Android.Webkit;

namespace GUILayer
{
    public class CWebViewClient : WebViewClient
    {
        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            view.LoadUrl(url);
            return true;
        }
    }
}
