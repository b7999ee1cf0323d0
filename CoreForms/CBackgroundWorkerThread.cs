/*
 * Runs a subclass's SingleWorkLoop again and again on one background thread until it is told to
 * stop. StartThread makes a new thread on every start and registers it in Application's thread
 * lists. EndThread signals the end event and waits for the loop to exit. The loop waits on that
 * same event between runs, so a stop request cuts any sleep short.
 */
using System.Linq;
using System.Threading;
using ThreadInterface;

namespace CoreForms
{
    /// <summary>
    /// CBackgroundWorkerThread is the base of the periodic workers: SingleWorkLoop runs until
    /// EndThread, waiting pi4SleepByActivity after a loop that did work and pi4Sleep otherwise.
    /// </summary>
    public abstract class CBackgroundWorkerThread : IWorkerThread
    {
        bool m_bThreadRunning;
        Thread m_WorkerThread;
        ManualResetEvent m_EndThreadEvent = new ManualResetEvent(false);
        /// <summary>
        /// m_ThreadEnded exists only while EndThread runs; the loop sets it on exit so that the
        /// waiting caller can return.
        /// </summary>
        ManualResetEvent m_ThreadEnded;

        abstract protected bool SingleWorkLoop();

        public int pi4Sleep { get; set; } = 10000;
        public int pi4SleepByActivity { get; set; } = 10000;

        /// <summary>
        /// The name of the thread; the watchdog in ELActivity compares it.
        /// </summary>
        protected virtual string psThreadName => GetType().Name;

        public void StartThread()
        {
            if (!m_bThreadRunning)
            {
                m_EndThreadEvent.Reset();
                m_WorkerThread = new Thread(BackgroundWorker) { Name = psThreadName, IsBackground = true };
                Application.allThreads?.Add(m_WorkerThread);
                if (Application.allWorkerThreads != null)
                {
                    // Any earlier entry with the same thread name is replaced, so the list keeps
                    // one worker per name.
                    var first = Application.allWorkerThreads.Where(w => w.threadName() == psThreadName).FirstOrDefault();
                    if (first != null)
                        Application.allWorkerThreads.Remove(first);
                    Application.allWorkerThreads.Add(this);
                }
                m_bThreadRunning = true;
                m_WorkerThread.Start();
            }
        }

        public void ResumeThread()
        {
            StartThread();
        }

        public void EndThread()
        {
            if (m_bThreadRunning)
            {
                m_ThreadEnded = new ManualResetEvent(false);
                m_EndThreadEvent.Set();
                // A worker that ends itself does not wait, because it could not reach the point
                // where m_ThreadEnded is set while it is blocked here.
                if (Thread.CurrentThread != m_WorkerThread)
                    m_ThreadEnded.WaitOne();
                m_ThreadEnded = null;
                m_bThreadRunning = false;
            }
        }

        protected void BackgroundWorker()
        {
            while (!m_EndThreadEvent.WaitOne(0))
            {
                bool bActivity = false;
                try
                {
                    bActivity = SingleWorkLoop();
                }
                catch (System.Exception e)
                {
                    // A failed loop is written out and tried again after the sleep.
                    System.Console.WriteLine(psThreadName + ": " + e);
                }
                m_EndThreadEvent.WaitOne(bActivity ? pi4SleepByActivity : pi4Sleep);
            }
            m_ThreadEnded?.Set();
        }

        public bool isRunning() => m_bThreadRunning;

        public bool pbRunning => m_bThreadRunning;

        /// <summary>
        /// Before the first start, the name comes from psThreadName.
        /// </summary>
        public string threadName() => m_WorkerThread != null ? m_WorkerThread.Name : psThreadName;

        public Thread thread() => m_WorkerThread;
    }
}
