/*
 * Defines a tutorial form that does no setup in InitForm. It only supplies the members the PIForm
 * base requires: the application's shared thread lists and a fixed form tag, which it shares with
 * the other tutorial forms.
 */
using System.Collections.Generic;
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
using ThreadInterface;
using Android;
using Android.Content.Res;
using Android.Media;
using Android.Graphics;
using static Android.Media.MediaPlayer;
using Fennenix.Mobil.BaseLib;
using System.Threading;

namespace CoreForms
{
    public class frmTutorialContainer : PIForm
    {
        public override void InitForm()
        {
        }

        public override int FormTag
        {
            get
            {
                return 1234444;
            }
        }

        /// <summary>
        /// Returns the application-wide list itself, not a copy, so changes made through it are
        /// seen everywhere.
        /// </summary>
        public override List<Thread> AllApplicationThreads()
        {
            return Application.allThreads;
        }

        public override List<IWorkerThread> AllApplicationWorkerThreads()
        {
            return Application.allWorkerThreads;
        }

        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId) { }

        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
        }
    }
}
