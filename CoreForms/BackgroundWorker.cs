/*
 * Uploads queued images to the server from a background thread and records each outcome in the
 * local database. The abstract base class owns the thread. StartThread or ResumeThread registers
 * the instance in Application.allWorkerThreads and starts BackgroundWorker. BackgroundWorker calls
 * the derived SingleWorkLoop over and over, and after each call waits on an end event for at least
 * 15 seconds. ImageWorkerProcess supplies that loop: it checks the network against a stored
 * preference, fetches the active image to-dos, marks each one in progress, uploads it through
 * PIDevice and writes back a success, retry or give-up status. EndThread sets the end event and
 * blocks until the worker loop has exited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.Widget;

using DatabaseLib;
using ELGeoLocationLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using ThreadInterface;
using Java.Lang.Reflect;

namespace CoreForms
{
    /// <summary>
    /// ImageWorkerProcess uploads the pending images to the server.
    /// </summary>
    public class ImageWorkerProcess : CBackgroundImageWorkerThread
    {
        public const int IMAGE = 555;

        /// <summary>
        /// Runs after the base constructor, so these 10000 ms values replace its 1000 ms defaults;
        /// BackgroundWorker still raises both to its 15000 ms floor.
        /// </summary>
        public ImageWorkerProcess()
        {
            pi4Sleep = 10000;
            pi4SleepByActivity = 10000;
        }

        /// <summary>
        /// Handles every active image to-do once per call and always returns false, so the base
        /// loop waits pi4Sleep, raised to 15000 ms, between passes no matter how many uploads
        /// succeeded.
        /// </summary>
        protected override bool SingleWorkLoop()
        {
            // A preference of ALLWAYS (the default) allows upload on any connection; any other
            // value requires the current network type to match it exactly.
            PIDevice.EConnectingType imageUploadType =
                (PIDevice.EConnectingType)(int)PIDevice.GetPreference("PREF_Mt_IMAGE_UPLOAD", "int", "0");

            PIDevice.EConnectingType connectionMode = PIDevice.GetNetworkOnlineType();

            if (imageUploadType != PIDevice.EConnectingType.ALLWAYS)
            {
                if (connectionMode != imageUploadType)
                    return false;
            }

            // If reading the to-do list fails, the exception is swallowed and images stays null,
            // so this pass uploads nothing and the loop simply waits for the next round.
            List<CToDoImage> images = null;
            try
            {
                images = CToDoImage.GetActiveImageToDos();
            }
            catch
            {
            }

            if (images != null)
            {
                foreach (CToDoImage image in images)
                {
                    // Status 2 is stored before the upload starts; if that database write throws,
                    // the image is logged and skipped for this pass with its try count unchanged.
                    image.pi4Status = 2;

                    try
                    {
                        using (CSQL.LockDb())
                        {
                            CSQL.pDBLocked.Update(image);
                        }
                    }
                    catch (System.Exception e)
                    {
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR,
                            "Exception Image status update:" + e.StackTrace));
                        continue;
                    }

                    try
                    {

                        // The external storage root is passed to every upload call along with the
                        // image path.
                        string rootstorage =
                            Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;

                        var driver = CDriver.GetCurrentDriver().pGeneralSettings;

                        bool resCode = false;

                        // Shipment, Signature and Damage images go through AddOrderImageToLANTEBEX
                        // with the order ids and description; PutInPlace, RecipientPicture and
                        // DriverImage go through AddImageToLANTEBEX without them. An image type
                        // not listed here leaves resCode false and is handled as a failed upload.
                        if (image.peImageType == CToDoImage.EImageType.ShipmentImage)
                        {
                            if (PIDevice.GetReturnCode(
                                    PIDevice.AddOrderImageToLANTEBEX(image.psImagePath, image.psOrderOIds,
                                        image.pi4ObjectId,
                                        PIDevice.EImageType.ShipmentImage,
                                        image.psDescription, rootstorage)) == PIDevice.EResultCodes.Ok)
                            {
                                resCode = true;
                            }
                        }
                        else if (image.peImageType == CToDoImage.EImageType.PutInPlaceImage)
                        {
                            if (PIDevice.GetReturnCode(
                                    PIDevice.AddImageToLANTEBEX(image.psImagePath,
                                        image.pi4ObjectId,
                                        PIDevice.EImageType.PutInPlaceImage, rootstorage)) ==
                                PIDevice.EResultCodes.Ok)
                            {
                                resCode = true;
                            }
                        }
                        else if (image.peImageType == CToDoImage.EImageType.Signature)
                        {
                            if (PIDevice.GetReturnCode(
                                    PIDevice.AddOrderImageToLANTEBEX(image.psImagePath, image.psOrderOIds,
                                        image.pi4ObjectId,
                                        PIDevice.EImageType.Signature,
                                        image.psDescription, rootstorage)) == PIDevice.EResultCodes.Ok)
                            {
                                resCode = true;
                            }
                        }         
                        else if (image.peImageType == CToDoImage.EImageType.RecipientPicture)
                        {
                            if (PIDevice.GetReturnCode(
                                    PIDevice.AddImageToLANTEBEX(image.psImagePath,
                                        image.pi4ObjectId,
                                        PIDevice.EImageType.RecipientPicture, rootstorage)) ==
                                PIDevice.EResultCodes.Ok)
                            {
                                resCode = true;
                            }
                        }
                        else if (image.peImageType == CToDoImage.EImageType.Damage)
                        {
                            if (PIDevice.GetReturnCode(
                                    PIDevice.AddOrderImageToLANTEBEX(image.psImagePath, image.psOrderOIds,
                                        image.pi4ObjectId,
                                        PIDevice.EImageType.Damage,
                                        image.psDescription, rootstorage)) ==
                                PIDevice.EResultCodes.Ok)
                            {
                                resCode = true;
                            }
                        }
                        else if (image.peImageType == CToDoImage.EImageType.DriverImage)
                        {
                            if (PIDevice.GetReturnCode(
                                    PIDevice.AddImageToLANTEBEX(image.psImagePath,
                                        image.pi4ObjectId,
                                        PIDevice.EImageType.DriverImage, rootstorage)) ==
                                PIDevice.EResultCodes.Ok)
                            {
                                resCode = true;
                            }
                        }

                        // Only a GetReturnCode result of Ok sets status 6; any other result falls
                        // to the retry branch below.
                        if (resCode == true)
                        {
                            image.pi4Status = 6;

                            using (CSQL.LockDb())
                            {
                                CSQL.pDBLocked.Update(image);
                            }
                        }
                        else
                        {
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.WARNING,
                                "Error Send Images try " + image.pi4TryCount));
                            // Each failed attempt increments the try count, and the tenth failure
                            // sets status 99 instead of 1: a count of 9 becomes 10 and the image
                            // gets 99, while a count of 3 becomes 4 and the image gets 1.
                            image.pi4TryCount++;
                            if (image.pi4TryCount == 10)
                            {
                                image.pi4Status = 99;
                            }
                            else
                            {
                                image.pi4Status = 1;
                            }

                            using (CSQL.LockDb())
                            {
                                CSQL.pDBLocked.Update(image);
                            }
                        }
                    }
                    catch (System.Exception e)
                    {
                        // An exception anywhere in the upload or the success write uses the same
                        // counting as a failed result, but only on the tenth try does it also
                        // store the exception message in psErrorText.
                        image.pi4TryCount++;
                        if (image.pi4TryCount == 10)
                        {
                            image.pi4Status = 99;
                            image.psErrorText = e.Message;
                        }
                        else
                        {
                            image.pi4Status = 1;
                        }

                        using (CSQL.LockDb())
                        {
                            CSQL.pDBLocked.Update(image);
                        }

                        Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR,
                            "Exception Image upload:" + e.StackTrace));
                    }
                }
            }

            return false;
        }
		
	}
    /// <summary>
    /// CBackgroundImageWorkerThread is a base class for the image transfer thread.
    /// </summary>
    public abstract class CBackgroundImageWorkerThread : IWorkerThread
    {
	    /// <summary>
	    /// True from a successful StartThread or ResumeThread until EndThread has seen the worker
	    /// exit; both start methods check it so a second worker is not started.
	    /// </summary>
	    bool m_bThreadRunnind;
        Thread m_WorkerThread;
        /// <summary>
        /// m_EndThreadEvent is created once and reused: it is Reset before each start and Set by
        /// EndThread, which both stops the loop and cuts its current wait short.
        /// </summary>
        ManualResetEvent m_EndThreadEvent;
        /// <summary>
        /// m_ThreadEnded exists only during EndThread, which creates it before setting the end
        /// event, so BackgroundWorker always has an event to Set when it leaves the loop.
        /// </summary>
        ManualResetEvent m_ThreadEnded;

        /// <summary>
        /// Wait in milliseconds after a pass where SingleWorkLoop returned false;
        /// pi4SleepByActivity is used after a pass where it returned true.
        /// </summary>
        public int pi4Sleep { get; set; }
        public int pi4SleepByActivity { get; set; }

        abstract protected bool SingleWorkLoop();

        public CBackgroundImageWorkerThread()
        {
            m_bThreadRunnind = false;
            this.pi4Sleep = 1000;
            this.pi4SleepByActivity = 1000;
            m_EndThreadEvent = new ManualResetEvent(false);
        }

        /// <summary>
        /// Does nothing while running. Otherwise it creates a fresh thread, replaces the first
        /// registry entry with the same thread name by this instance, starts the thread and only
        /// then sets the running flag.
        /// </summary>
        public void StartThread()
        {
            if (!m_bThreadRunnind)
            {
                m_EndThreadEvent.Reset();

                m_WorkerThread = new Thread(new ThreadStart(BackgroundWorker));
                m_WorkerThread.Name = "CBackgroundImageWorkerThread";

				var first = Application.allWorkerThreads.Where(w => w.threadName() == "CBackgroundImageWorkerThread").FirstOrDefault();
				if (first != null)
					Application.allWorkerThreads.Remove(first);
				Application.allWorkerThreads.Add(this);

				m_WorkerThread.Start();

                m_bThreadRunnind = true;
            }
        }

        /// <summary>
        /// Follows the same sequence as StartThread, preceded by a call to EndThread, and likewise
        /// does nothing while the running flag is set.
        /// </summary>
        public void ResumeThread()
        {
            if (!m_bThreadRunnind)
            {
                EndThread();
                m_EndThreadEvent.Reset();

                m_WorkerThread = new Thread(new ThreadStart(BackgroundWorker));
                m_WorkerThread.Name = "CBackgroundImageWorkerThread";

                var first = Application.allWorkerThreads.Where(w => w.threadName() == "CBackgroundImageWorkerThread").FirstOrDefault();
                if (first != null)
                    Application.allWorkerThreads.Remove(first);
                Application.allWorkerThreads.Add(this);

				m_WorkerThread.Start();

                m_bThreadRunnind = true;
            }
        }

        /// <summary>
        /// Blocks the caller until the worker finishes its current SingleWorkLoop call, because the
        /// end event only cuts short the wait, not the work itself. The running flag is cleared
        /// only after the worker has exited.
        /// </summary>
        public void EndThread()
        {
            if (m_bThreadRunnind)
            {
                m_ThreadEnded = new ManualResetEvent(false);
                m_EndThreadEvent.Set();
                m_ThreadEnded.WaitOne();
                m_ThreadEnded = null;
                m_bThreadRunnind = false;
            }
        }


        protected void BackgroundWorker()
        {
            // WaitOne(0) tests the end event without blocking, so the loop keeps going until
            // EndThread sets it.
            while (!m_EndThreadEvent.WaitOne(0))
            {
                int sleepTime = SingleWorkLoop() ? pi4SleepByActivity : pi4Sleep;
                // Both intervals have a floor of 15000 ms, so the 10000 ms set by
                // ImageWorkerProcess becomes a 15000 ms wait.
                if (sleepTime < 15000)
                    sleepTime = 15000;

                // Waiting on the end event instead of sleeping lets EndThread wake the worker at
                // once.
                m_EndThreadEvent.WaitOne(sleepTime);
                
            }
            // Releases the caller blocked in EndThread now that the loop has exited.
            m_ThreadEnded.Set();
		}

        public bool pbRunning => m_bThreadRunnind;

        void IWorkerThread.StartThread()
        {
            this.StartThread();
        }

        bool IWorkerThread.isRunning()
        {
            return m_bThreadRunnind;
        }

        /// <summary>
        /// Reads the name of the current thread object, so StartThread or ResumeThread must have
        /// run first; before that m_WorkerThread is null.
        /// </summary>
        public string threadName()
        {
            return m_WorkerThread.Name;
        }

        public Thread thread()
        {
            return m_WorkerThread;
        }

        void IWorkerThread.ResumeThread()
        {
            ResumeThread();
        }
    }

}
