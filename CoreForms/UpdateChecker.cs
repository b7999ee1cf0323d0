using Android.Content;

namespace CoreForms
{
    /// <summary>
    /// Fetches the app update and installs it: DownloadManager downloads the file with a progress
    /// dialog, checks its signature against the installed app and starts the install.
    /// </summary>
    public class UpdateChecker
    {
        public void DownloadAndInstall(string sUrl, Context context)
        {
            new DownloadManager(context, true).Execute(sUrl);
        }
    }
}
