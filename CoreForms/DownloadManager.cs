using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.Views;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using System;
using System.IO;
using System.Linq;
using System.Net;

namespace CoreForms
{
    /// <summary>
    /// Downloads an APK to external storage with a progress dialog, and optionally starts its
    /// installation after checking the signature.
    /// </summary>
    public class DownloadManager : AsyncTask<string, int, string>
    {

        private ProgressDialog progressDialog;
        private bool downloaded = false;
        private bool failed = false;
        private Context mContext;

        public bool pbBackupDB { get; set; }
        /// <summary>
        /// Package name passed to the database backup; the signature check compares against the
        /// running app's package instead.
        /// </summary>
        string strPackageName = "de.fennenix.MobileTrack";
        string TAG = "MTUpdate";
        /// <summary>
        /// Defaults to true; the two-argument constructor can turn off installing right after the
        /// download.
        /// </summary>
        bool installAfterDownload = true;

        public DownloadManager(Context context)
        {
            mContext = context;
        }

        public DownloadManager(Context context, bool installAfterDownload)
        {
            mContext = context;
            this.installAfterDownload = installAfterDownload;
        }

        private bool isOnline()
        {
            try
            {
                ConnectivityManager cm = (ConnectivityManager)mContext.GetSystemService(Context.ConnectivityService);
                // Throws when there is no active network, so the catch returns false in that case.
                return cm.ActiveNetworkInfo.IsConnectedOrConnecting;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Returns null; the file is written by WebClient in the background after this method has
        /// returned.
        /// </summary>
        protected override string RunInBackground(params string[] @params)
        {


            if (isOnline())
            {
                try
                {
                    Java.Net.URL url = new Java.Net.URL(@params[0]);
                    System.Uri uri = new System.Uri(@params[0]);
                    Java.Net.URLConnection connection = url.OpenConnection();
                    // The connection only supplies lengthOfFile, which is not used further; a
                    // failure here ends the download through the exception handler.
                    connection.Connect();

                    int lengthOfFile = connection.ContentLength;

                    // download the file
                    WebClient webClient = new WebClient();

                    var downloadUrl = @params[0];
                    // The download starts before the handlers are attached, so early progress
                    // events may be lost.
                    webClient.DownloadFileAsync(uri, System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, "appupdate.apk"));

                    webClient.DownloadProgressChanged += (sender, e) =>
                    {
                        this.PublishProgress((int)e.ProgressPercentage);
                    };
                    webClient.DownloadFileCompleted += (sender, e) =>
                    {
                        // A failed or cancelled download leaves downloaded unset, so install does nothing
                        // and the update-running flag is cleared here.
                        progressDialog.Dismiss();
                        downloaded = e.Error == null && !e.Cancelled;
                        if (!downloaded) Application.pbUpdateIsRunning = false;
                        if (installAfterDownload) install();
                    };
                }
                catch (Exception e)
                {
                    failed = true;
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Exception:" + e.StackTrace));
                    Log.Error(TAG, "There was an IOException when downloading the update file");
                }

            }
            else
            {
                failed = true;
            }
            return null;
        }

        protected override void OnProgressUpdate(params int[] values)
        {
            // Called on the UI thread; values[0] is a percentage from 0 to 100.
            progressDialog.Progress = values[0];
        }

        protected override void OnPreExecute()
        {
            // Runs on the UI thread before RunInBackground: the dialog is shown first.
            BaseLib.SQLUpdateHelper.InitUpdater(mContext);
            progressDialog = new ProgressDialog(mContext);
            progressDialog.SetProgressStyle(ProgressDialogStyle.Horizontal);
            progressDialog.SetMessage("Downloading ...");
            progressDialog.SetCancelable(false);
            progressDialog.Show();

            // The backup is only made when pbBackupDB is set before Execute is called.
            if (pbBackupDB == true)
            {
                BaseLib.SQLUpdateHelper.BackupDatabase(strPackageName);
            }

            base.OnPreExecute();
        }

        protected override void OnPostExecute(string result)
        {
            base.OnPostExecute(result);
            if (failed)
            {
                progressDialog.Dismiss();
                Application.pbUpdateIsRunning = false;
            }


        }

        /// <summary>
        /// Does nothing until the download-completed handler has set downloaded.
        /// </summary>
        public void install()
        {
            if (downloaded)
            {
                // Same path as the download target: external storage root plus appupdate.apk.
                string apkPath = Android.OS.Environment.ExternalStorageDirectory.Path + "/appupdate.apk";
                // The APK is rejected unless the package name matches and the signature sets are
                // equal in count and content.
                if (!HasSameSignatureAsInstalledApp(apkPath))
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Downloaded update does not match the installed app package or signature"));
                    Log.Error(TAG, "Downloaded update does not match the installed app package or signature");
                    Application.pbUpdateIsRunning = false;
                    return;
                }

                Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Start installing new Version"));

                using (CSQL.LockDb())
                {
                    CAppInfo info = CSQL.pDBLocked.Table<CAppInfo>().FirstOrDefault();
                    if (info != null)
                    {
                        // The checked update goes to the installer: it is marked installed and no
                        // longer available.
                        info.isUpdateInstalled = true;
                        info.pbUpdateIsAvailable = false;
                        CSQL.pDBLocked.Update(info);
                    }
                }

                Android.Net.Uri apkUri = Android.Net.Uri.FromFile(new Java.IO.File(apkPath));
                Intent intent = new Intent(Intent.ActionView);
                intent.SetDataAndType(apkUri, "application/vnd.android.package-archive");
                mContext.StartActivity(intent);
                // The flag is cleared once the install intent has been sent; the install itself
                // continues outside the app.
                Application.pbUpdateIsRunning = false;
            }
        }

        private bool HasSameSignatureAsInstalledApp(string apkPath)
        {
            try
            {
                PackageManager pm = mContext.PackageManager;
                PackageInfo archiveInfo = pm.GetPackageArchiveInfo(apkPath, PackageInfoFlags.Signatures);
                // An unreadable archive or a different package name counts as a mismatch.
                if (archiveInfo == null || archiveInfo.PackageName != mContext.PackageName || archiveInfo.Signatures == null)
                    return false;

                PackageInfo installedInfo = pm.GetPackageInfo(mContext.PackageName, PackageInfoFlags.Signatures);
                if (installedInfo == null || installedInfo.Signatures == null || installedInfo.Signatures.Count == 0
                    || installedInfo.Signatures.Count != archiveInfo.Signatures.Count)
                    return false;

                // Signatures are compared as strings; the equal count checked above keeps extra
                // signatures in either set from passing.
                var installedSignatures = installedInfo.Signatures.Select(s => s.ToCharsString()).ToList();
                return archiveInfo.Signatures.All(s => installedSignatures.Contains(s.ToCharsString()));
            }
            catch (Exception e)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Exception:" + e.StackTrace));
                // Any error during the check counts as a mismatch, so installation is skipped.
                return false;
            }
        }

    }
}
