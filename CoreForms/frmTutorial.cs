/*
 * Shows a tutorial video that loops on the form's video view, with an accept button that stops
 * playback and closes the form. When the form is shown, the URL template is combined with the app
 * language. A MediaPlayer is then created and prepared asynchronously, and playback starts in
 * OnPrepared. The video surface may or may not exist at that moment, so the display is attached
 * either right away or later in SurfaceCreated. The form receives SurfaceCreated because it
 * registers itself as the surface holder callback. The form can also present a language selection
 * grid built from the defined languages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using GUILayer;
using Android.Content.PM;
using DatabaseLib;
using System.Linq;
using ThreadInterface;
using Android;
using Android.Content.Res;
using Android.Media;
using Android.Graphics;
using static Android.Media.MediaPlayer;
using Fennenix.Mobil.BaseLib;
using Android.Util;
using static GUILayer.PIAlertBoxBase;
using System.Threading;

namespace CoreForms
{
    public class frmTutorial : PIForm, IOnPreparedListener, ISurfaceHolderCallback
    {
        private ImageButton btnAccept;
        private ImageButton btnDecline;
        private PILabel lblLanguageText;
        private PIImage imgLanguage;
        private PILinearLayout hiddenMenu;

        VideoView videoPlayer;
        MediaPlayer mediaPlayer;

        /// <summary>
        /// Format template whose {0} is replaced by the app language, so "video_{0}.mp4" with
        /// language "en" becomes "video_en.mp4". It must be set before the form is shown, since a
        /// null template makes string.Format throw.
        /// </summary>
        public string psUrl { get; set; }

        public override void InitForm()
        {
            hiddenMenu = GetControl<PILinearLayout>("HiddenMenu");
            imgLanguage = GetControl<PIImage>("imgLanguage");

            lblLanguageText = GetControl<PILabel>("lblLanguageText");
            lblLanguageText.pText = GetRes("SelectLanguage");

            // The accept button and the video view are looked up directly on the activity rather
            // than through GetControl.
            btnAccept = ((Activity)GetMForm()).FindViewById<ImageButton>(PIResourceExternal.GetId("btnAccept"));
            btnAccept.Click += BtnAccept_Click;

            videoPlayer = ((Activity)GetMForm()).FindViewById<VideoView>(PIResourceExternal.GetId("videoView"));

            FormShown += FrmTutorial_FormShown;


            // Registering the form as the callback is what delivers SurfaceCreated and
            // SurfaceChanged. Without it, a player created before the surface exists would never
            // get a display.
            ISurfaceHolder holder = videoPlayer.Holder;
            holder.SetType(SurfaceType.PushBuffers);
            holder.AddCallback(this); // must be
        }

        private void BtnAccept_Click(object sender, EventArgs e)
        {
            // The player is released before closing so its native playback resources are freed.
            ReleasePlayer();
            Close(true);
        }

        private void FrmTutorial_FormShown(object sender, EventArgs e)
        {
            string link = string.Format(psUrl, Application.pAppLanguage);
            var path = Android.Net.Uri.Parse(link);

            // Releases any player left from an earlier showing, so only one player exists at a
            // time.
            ReleasePlayer();
            mediaPlayer = new MediaPlayer();
            mediaPlayer.SetDataSource(GetMForm(), path);
            // If the surface is not ready yet, SurfaceCreated attaches it later.
            if (videoPlayer.Holder.Surface != null && videoPlayer.Holder.Surface.IsValid)
            {
                mediaPlayer.SetDisplay(videoPlayer.Holder);
            }

            // Prepare runs asynchronously; playback starts in OnPrepared once the stream is ready.
            mediaPlayer.Looping = true;
            mediaPlayer.SetOnPreparedListener(this);
            mediaPlayer.PrepareAsync();
        }

        private void ReleasePlayer()
        {
            if (mediaPlayer != null)
            {
                mediaPlayer.Release();
                mediaPlayer = null;
            }
        }

        private void ImgLanguage_Click(object sender, EventArgs e)
        {
        }
        private void LayLanguage_Click(object sender, EventArgs e)
        {
            ShowLanguageDialog(CDefLanguage.pdicDefLanguages);
        }

        private KeyValuePair<int, CDefLanguage> ShowLanguageDialog(Dictionary<int, CDefLanguage> pdicDefLanguages)
        {
            List<GridItem> xLanguages = new List<GridItem>();

            foreach (var item in pdicDefLanguages)
            {
                // The entry whose image resource id equals the current app language is marked as
                // selected.
                if(Application.pAppLanguage == item.Value.psImageResId)
                {
                    xLanguages.Add(new GridItem(ClickAction, item.Value.psImageResId, true));
                }
                else
                {
                    xLanguages.Add(new GridItem(ClickAction, item.Value.psImageResId, false));
                }
            }

            // Only Cancel is handled here; it closes the alert box.
            AlertBoxWithGridLayout(xLanguages, args =>
            {

                if (args.peButton == EAlertBoxButtons.Cancel)
                {
                    PIAlertBox.Close();
                }
            });


            // Returns the dictionary's first entry rather than the chosen language, and a default
            // pair when the dictionary is empty.
            return pdicDefLanguages.FirstOrDefault();
        }

        private void ClickAction(string lang)
        {
        }

        public override int FormTag
        {
            get
            {
                return 1234444;
            }
        }

        public override List<Thread> AllApplicationThreads()
        {
            return Application.allThreads;
        }

        public override List<IWorkerThread> AllApplicationWorkerThreads()
        {
            return Application.allWorkerThreads;
        }

        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId) { }

        public void OnPrepared(MediaPlayer mp)
        {
            mp.Start();
        }
        public void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] Android.Graphics.Format format,
            int width, int height)
        {
            int videoWidth = width;
            int videoHeight = height;


            // The fixed size is set only while the video is playing; otherwise the surface keeps
            // its size.
            if (mediaPlayer != null && mediaPlayer.IsPlaying)
            {
                holder.SetFixedSize(videoWidth, videoHeight);
            }
        }

        /// <summary>
        /// SurfaceCreated can arrive before FormShown has created mediaPlayer; in that case
        /// FormShown attaches the display itself.
        /// </summary>
        public void SurfaceCreated(ISurfaceHolder holder)
        {
            System.Console.WriteLine("SurfaceCreated");
            mediaPlayer?.SetDisplay(holder);
        }

        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
        }
    }

    public class VideoLoop: Java.Lang.Object, IOnPreparedListener
    {
        /// <summary>
        /// Turns looping on once preparation finishes, without starting playback.
        /// </summary>
        public void OnPrepared(MediaPlayer mp)
        {
            mp.Looping = true;
        }
    }
}
