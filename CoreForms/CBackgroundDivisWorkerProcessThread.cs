using Android.Content;
using Android.Views.InputMethods;
using System.Collections.Generic;
using System;
using System.Runtime;
using System.Threading;
using DatabaseLib;
using ThreadInterface;
using System.Linq;
using GUILayer;
using Fennenix.Mobil.BaseLib;

namespace CoreForms
{
    /// <summary>
    /// Base class for the export thread: runs SingleWorkLoop until EndThread, waiting at least 15
    /// seconds between passes.
    /// </summary>
    public abstract class CBackgroundDivisWorkerProcessThread : IWorkerThread
    {
        private bool m_bThreadRunning;
        private Thread m_WorkerThread;
        private ManualResetEvent m_EndThreadEvent;
        private ManualResetEvent m_ThreadEnded;

        public int pi4Sleep { get; set; }
        public List<String> importResult { get; set; }
        /// <summary>
        /// These counters are only set or read by subclasses; divisTryCount holds consecutive send
        /// failures.
        /// </summary>
        public int TryCount { get; set; }
        public int pi4SleepByActivity { get; set; }
        public int divisTryCount { get; set; }

        /// <summary>
        /// Used to schedule thread activities
        /// </summary>
        public CBackgroundDivisWorkerProcessThread()
        {
            this.m_bThreadRunning = false;
            // The default of 1 second is below the 15 second minimum, so the actual wait is 15
            // seconds.
            this.pi4Sleep = 1000;
            this.pi4SleepByActivity = 1000;

            this.m_EndThreadEvent = new ManualResetEvent(false);
        }

        /// <summary>
        /// Activates the Thread
        /// </summary>
        public void StartThread()
        {
            if (this.m_bThreadRunning == false)
            {
                this.m_EndThreadEvent.Reset();

                this.m_WorkerThread = new Thread(BackgroundWorker);
                this.m_WorkerThread.Name = "CBackgroundDivisWorkerProcessThread";
                // Removes any earlier registration with this name, so the list holds one entry for
                // this worker type.
                var _worker = Application.allWorkerThreads.Where(w => w.threadName() == "CBackgroundDivisWorkerProcessThread").FirstOrDefault();
                if (_worker != null)
                    Application.allWorkerThreads.Remove(_worker);

                Application.allWorkerThreads.Add(this);
                this.m_WorkerThread.Start();
                this.m_bThreadRunning = true;
            }
        }

        public void ResumeThread()
        {
            if (!m_bThreadRunning)
            {
                // Does nothing here, because EndThread only acts while m_bThreadRunning is true
                // and this branch runs only when it is false.
                EndThread();
                this.m_EndThreadEvent.Reset();
                this.m_WorkerThread = new Thread(BackgroundWorker);
                this.m_WorkerThread.Name = "CBackgroundDivisWorkerProcessThread";
                var _worker = Application.allWorkerThreads.Where(w => w.threadName() == "CBackgroundDivisWorkerProcessThread").FirstOrDefault();
                if (_worker != null)
                    Application.allWorkerThreads.Remove(_worker);

                Application.allWorkerThreads.Add(this);
                this.m_WorkerThread.Start();
                this.m_bThreadRunning = true;
            }
        }

        public void EndThread()
        {
            if (this.m_bThreadRunning)
            {
                // Must exist before the end event is set, because BackgroundWorker signals it on
                // exit.
                this.m_ThreadEnded = new ManualResetEvent(false);

                // The flag is cleared before the wait, so pbRunning already reads false while the
                // worker finishes its last pass.
                this.m_bThreadRunning = false;
                this.m_EndThreadEvent.Set();
                this.m_ThreadEnded.WaitOne();
                this.m_ThreadEnded = null;
            }
        }

        /// <summary>
        /// The Thread function which runs the work loop until the thread is ended
        /// </summary>
        protected void BackgroundWorker()
        {
            while (this.m_EndThreadEvent.WaitOne(0) == false)
            {
                int iWaitTime = SingleWorkLoop() ? pi4SleepByActivity : pi4Sleep;
                // Example: a subclass value of 10000 ms becomes 15000 ms.
                if (iWaitTime < 15000)
                {
                    // die kleinste Sleepzeit ist 15 Sekunden
                    iWaitTime = 15000;
                }
                this.m_EndThreadEvent.WaitOne(iWaitTime);
            }
            this.m_ThreadEnded.Set();
        }

        protected abstract bool SingleWorkLoop();


        /// <summary>
        /// Gets the internal flag update-thread running
        /// </summary>
        public bool pbRunning
        {
            get
            {
                return this.m_bThreadRunning;
            }
        }

        void IWorkerThread.StartThread()
        {
            StartThread();
        }

        bool IWorkerThread.isRunning()
        {
            return this.m_bThreadRunning;
        }

        public string threadName()
        {
            // Throws if called before StartThread, since m_WorkerThread is only created there.
            return this.m_WorkerThread.Name;
        }

        public Thread thread()
        {
            return this.m_WorkerThread;
        }

        void IWorkerThread.ResumeThread()
        {
            ResumeThread();
        }
    }
}
