using Android.Content;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Runtime;
using System.Threading;
using DatabaseLib;
using ThreadInterface;
using Fennenix.Mobil.BaseLib;
using GUILayer;

namespace CoreForms
{
    /// <summary>
    /// Base class for the order purge thread: runs SingleWorkLoop in a loop until EndThread signals
    /// m_EndThreadEvent.
    /// </summary>
    public abstract class CDeleteTOrderWorkerProcessThread : IWorkerThread
    {
        private bool m_bThreadRunning;
        private Thread m_WorkerThread;
        private ManualResetEvent m_EndThreadEvent;
        private ManualResetEvent m_ThreadEnded;

        public int pi4Sleep { get; set; }
        
        public List<String> importResult { get; set; }
        public int pi4SleepByActivity { get; set; }

        /// <summary>
        /// Used to schedule thread activities
        /// </summary>
        public CDeleteTOrderWorkerProcessThread()
        {
            this.m_bThreadRunning = false;
            // Default of 3 * 60 * 1000 = 180000 ms; values below this are raised to 3 minutes in
            // BackgroundWorker anyway.
            this.pi4Sleep = 3 * 60 * 1000; // 3 minutes
            this.pi4SleepByActivity = 3 * 60 * 1000; // 3 minutes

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
                this.m_WorkerThread.Name = "CDeleteTOrderWorkerProcessThread";
                // Replaces any earlier registration with the same thread name so allWorkerThreads
                // holds one entry per worker type.
                var _worker = Application.allWorkerThreads.Where(w => w.threadName() == "CDeleteTOrderWorkerProcessThread").FirstOrDefault();
                if (_worker != null)
                    Application.allWorkerThreads.Remove(_worker);

                Application.allWorkerThreads.Add(this);
                Application.allThreads.Add(this.m_WorkerThread);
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
                this.m_WorkerThread.Name = "CDeleteTOrderWorkerProcessThread";
                var _worker = Application.allWorkerThreads.Where(w => w.threadName() == "CDeleteTOrderWorkerProcessThread").FirstOrDefault();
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
                // Created before the end event is set so BackgroundWorker has an event to signal
                // when it leaves the loop.
                this.m_ThreadEnded = new ManualResetEvent(false);

                this.m_bThreadRunning = false;
                this.m_EndThreadEvent.Set();
                // Blocks the caller until the worker finishes its current SingleWorkLoop, which
                // may take as long as one purge pass.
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
                int sleep = SingleWorkLoop() ? pi4SleepByActivity : pi4Sleep;
                // Example: a pi4SleepByActivity of 60000 ms still waits 180000 ms, so a pass never
                // runs more often than every 3 minutes.
                if (sleep < 3 * 60 * 1000)
                {
                    // die kleinste Sleepzeit ist 3 Minuten
                    sleep = 3 * 60 * 1000;
                }
                // Waiting on the end event instead of sleeping lets EndThread wake the thread
                // right away.
                this.m_EndThreadEvent.WaitOne(sleep);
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
