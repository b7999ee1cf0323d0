/*
 * Opens an attachment path on the device. A path whose URL extension is pdf goes to a PDF viewer
 * activity started from ELActivity.pLastCreatedForm. Any other path is played through a
 * MediaPlayer. GetMimeType only returns the extension that MimeTypeMap derives from the path, not
 * a MIME type.
 */
using System;
using PermissionLibrary;
using Android.Webkit;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Java.IO;
using Android;
using Android.Telephony;
using Java.Util;
using Android.Graphics;
using Android.Provider;
using Android.Graphics.Drawables;
using AndroidX.AppCompat.App;
using Java.Net;
using Android.OS;
using AndroidX.AppCompat.Widget;
using Android.Media;

namespace GUILayer
{
    public class PIAdditional : object
    {
        /// <summary>
        /// Returns the extension MimeTypeMap finds in the parsed path, so "docs/a.pdf" gives "pdf".
        /// No MIME type lookup takes place.
        /// </summary>
        public static string GetMimeType(string adPath)
        {
            Android.Net.Uri myURI = Android.Net.Uri.Parse(adPath);
            var extension = MimeTypeMap.GetFileExtensionFromUrl(myURI.ToString());

            return extension;
        }

        public static void AdditionalFile(string additionalFilePath)
        {
            Android.Net.Uri myURI = Android.Net.Uri.Parse(additionalFilePath);
            var extension = MimeTypeMap.GetFileExtensionFromUrl(myURI.ToString());

            // The string comparison is exact and case-sensitive.
            if (extension.Equals("pdf") == true)
            {
                // The PDF is looked up by its last path segment inside the ELV folder on external
                // storage, not at the path that was passed in.
                Java.IO.File file = new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, "ELV");

                Java.IO.File pdfFile = new Java.IO.File(file, myURI.LastPathSegment);
                Android.Net.Uri yu = Android.Net.Uri.FromFile(pdfFile);

                Intent intent = new Intent(Intent.ActionView);

                intent.SetDataAndType(yu, "application/pdf");

                intent.SetFlags(ActivityFlags.ClearTop);

                try
                {

                    // Started from the last created form, so Android delivers request code 1 to
                    // that form's result callback when the viewer returns.
                    ELActivity.pLastCreatedForm.StartActivityForResult(intent, 1);

                }
                catch (Android.Content.ActivityNotFoundException)
                {
                    // Reached when no installed app handles application/pdf; the user only sees a
                    // short toast.
                    Toast.MakeText(
                        ELActivity.pLastCreatedForm.ApplicationContext,
                        "No Application Available to View PDF",
                        ToastLength.Short).Show();
                }
            }
            else
            {
                MediaPlayer mediaPlayer = null;
                try
                {

                    //start playing video or audio
                    mediaPlayer = new MediaPlayer();
                    // Releasing on completion frees the player once playback ends, since the local
                    // reference goes out of scope when this method returns.
                    mediaPlayer.Completion += (sender, args) => ((MediaPlayer)sender).Release();

                    mediaPlayer.SetDataSource(ELActivity.pLastCreatedForm.ApplicationContext, myURI);
                    // Prepare is synchronous, so an unreadable source throws here and lands in the
                    // catch, which releases the partly set-up player.
                    mediaPlayer.Prepare();
                    mediaPlayer.Start();
                }
                catch (Exception e)
                {
                    // Null-conditional because the constructor itself may have thrown before the
                    // assignment.
                    mediaPlayer?.Release();
                    System.Console.WriteLine(e.Message);
                }
            }

        }


    }
}
