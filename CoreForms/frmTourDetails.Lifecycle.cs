/*
 * Provides the lifecycle hooks for the tour-details form. Confirming the exit prompt aborts the
 * registered threads, removes the offline status icon, finishes all activities and exits the app.
 * Showing and closing the form attach and detach its ClickMenu on the shared static
 * BurgerAdapter_Base.EditClick.
 */
using System;
using System.Threading;
using System.Collections.Generic;

using GUILayer;
using Fennenix.Mobil.BaseLib;
using ThreadInterface;

namespace CoreForms
{
    public partial class frmTourDetails : PIForm
    {
        /// <summary>
        /// Asks with OK and Cancel buttons. Only OK shuts down; any other button just closes the
        /// alert box.
        /// </summary>
        public void BackAction_Click()
        {
            StandardAlertBox(GetRes("Main_Exit"), GetRes("Main_ExitMsg"),
                PIAlertBox.EAlertBoxButtons.Ok | PIAlertBox.EAlertBoxButtons.Cancel, PIAlertBox.EDialogIcons.Question,
                (args) =>
                {
                    if (args.peButton == PIAlertBox.EAlertBoxButtons.Ok)
                    {
                        Logging.AddMessage(new LogMessage(logLevel: Logging.LogLevel.INFO,
                                                        message: "Close all threads"));

                        Logging.AddMessage(new LogMessage(logLevel: Logging.LogLevel.INFO,
                                                        message: "Exit application"));

                        try
                        {
                            // Every thread in Application.allThreads is aborted in list order. The
                            // worker threads in allWorkerThreads are not touched here.
                            Application.allThreads.ForEach(thread =>
                            {
                                thread.Abort();
                            });

                            Application.pOfflineStatusIcon.RemoveIcon();

                            ELActivity.FinishAllActivities();

                            PIDevice.ExitApp();
                        }
                        catch (Exception Eroor)
                        {
                            Logging.AddMessage(new LogMessage(logLevel: Logging.LogLevel.ERROR,
                                                           message: "Exception Exit app:" + Eroor.StackTrace));

                            Application.allThreads.ForEach(thread =>
                            {
                                thread.Abort();
                            });

                            Application.pOfflineStatusIcon.RemoveIcon();

                            ELActivity.FinishAllActivities();

                            PIDevice.ExitApp();
                        }
                    }
                    else
                    {
                        PIAlertBox.Close();
                    }
                }, -1);
        }

        private void FrmTourDetails_FormClosed(object sender, EventArgs e)
        {
            // Clearing the shared handler stops edit clicks from reaching the closed form.
            BurgerAdapter_Base.EditClick = null;
        }

        private void FrmTourDetails_FormShown(object sender, EventArgs e)
        {
            // Any form that sets EditClick later replaces this handler.
            BurgerAdapter_Base.EditClick = ClickMenu;
        }



        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
        {

        }

        public override int FormTag
        {
            get { return 1009; }
        }
        public override List<Thread> AllApplicationThreads()
        {
            return Application.allThreads;
        }

        public override List<IWorkerThread> AllApplicationWorkerThreads()
        {
            return Application.allWorkerThreads;
        }
    }
}
