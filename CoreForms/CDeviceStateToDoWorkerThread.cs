using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ThreadInterface;

namespace CoreForms
{
    /// <summary>
    /// Base class for the device state thread: same start, resume and end logic as the other worker
    /// bases, with a 15 second minimum wait.
    /// </summary>
    public abstract class CDeviceStateToDoWorkerThread : IWorkerThread
    {
        private bool m_bThreadRunning;
        private Thread m_WorkerThread;
        private ManualResetEvent m_EndThreadEvent;
        private ManualResetEvent m_ThreadEnded;

        public int pi4Sleep { get; set; }
        public int pi4SleepByActivity { get; set; }

        /// <summary>
        /// Used to schedule thread activities
        /// </summary>
        public CDeviceStateToDoWorkerThread()
        {
            this.m_bThreadRunning = false;
            // The default of 10 seconds is below the 15 second minimum, so the actual wait is 15
            // seconds.
            this.pi4Sleep = 10 * 1000;
            this.pi4SleepByActivity = 10 * 1000;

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
                this.m_WorkerThread.Name = "CDeviceStateToDoWorkerThread";
                Application.allThreads.Add(this.m_WorkerThread);
                var _worker = Application.allWorkerThreads.Where(w => w.threadName() == "CDeviceStateToDoWorkerThread").FirstOrDefault();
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
                this.m_WorkerThread.Name = "CDeviceStateToDoWorkerThread";
                var _worker = Application.allWorkerThreads.Where(w => w.threadName() == "CDeviceStateToDoWorkerThread").FirstOrDefault();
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
                // Must exist before the end event is set, because BackgroundWorker signals it
                // after leaving the loop.
                this.m_ThreadEnded = new ManualResetEvent(false);
                this.m_EndThreadEvent.Set();
                this.m_ThreadEnded.WaitOne();
                this.m_ThreadEnded = null;
                // Unlike the other worker bases, the running flag is cleared only after the worker
                // has finished, so pbRunning stays true while it shuts down.
                this.m_bThreadRunning = false;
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
                // Example: a subclass value of 1000 ms becomes 15000 ms between measurements.
                if (sleep < 15 * 1000)
                {
                    // die kleinste Sleepzeit ist 15 Sekunden
                    sleep = 15 * 1000;
                }
                // Waiting on the end event lets EndThread interrupt the wait instead of running
                // out the whole interval.
                this.m_EndThreadEvent.WaitOne(sleep);
            }
            this.m_ThreadEnded.Set();
        }

        protected abstract bool SingleWorkLoop();

        /// <summary>
        /// Checks if thread is running
        /// </summary>
        public bool isRunning()
        {
            return this.m_bThreadRunning;
        }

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
