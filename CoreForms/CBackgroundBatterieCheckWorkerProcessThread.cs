/*
 * Runs one background thread that repeatedly calls the subclass's SingleWorkLoop and then waits
 * before the next call. StartThread and EndThread control the thread's lifetime through two
 * manual-reset events. The first tells the worker to stop; the second is created by EndThread and
 * lets the worker report that it has left its loop. The wait between cycles is done on the stop
 * event, so EndThread wakes a sleeping worker at once instead of waiting out the interval.
 */
using System.Threading;
using DatabaseLib;
using System.Collections.Generic;
using ThreadInterface;
using GUILayer;



namespace CoreForms
{

    //############################
    #region CBackgroundWorkerProcessThread
    //############################
    public abstract class CBackgroundBatterieCheckWorkerProcessThread
    {
        public int pi4Sleep { get; set; }
        public List<string> importResult { get; set; }
        public int pi4SleepByActivity { get; set; }

        private bool m_bThreadRunning;
        private Thread m_WorkerThread;
        private ManualResetEvent m_EndThreadEvent;
        private ManualResetEvent m_ThreadEnded;

        public CBackgroundBatterieCheckWorkerProcessThread()
        {
            m_bThreadRunning = false;
            pi4Sleep = 180000;
            pi4SleepByActivity = 180000;
            m_EndThreadEvent = new ManualResetEvent(false);
        }


        public void StartThread()
        {
            if (!m_bThreadRunning)
            {
                m_EndThreadEvent.Reset();
                // The thread is also added to the application's shared thread list.
                m_WorkerThread = new Thread(BackgroundWorker);
                Application.allThreads.Add(m_WorkerThread);
                m_WorkerThread.Start();
                m_bThreadRunning = true;
            }
        }

        public void EndThread()
        {
            if (m_bThreadRunning)
            {
                // The ended event must exist before the stop event is set, because the worker
                // calls Set on it as soon as it leaves its loop. EndThread blocks until that
                // happens, including any SingleWorkLoop call still running, so calling it from the
                // worker thread itself would never return.
                m_ThreadEnded = new ManualResetEvent(false);
                m_bThreadRunning = false;
                m_EndThreadEvent.Set();
                m_ThreadEnded.WaitOne();
                m_ThreadEnded = null;
            }
        }
        protected void BackgroundWorker()
        {
            while (!m_EndThreadEvent.WaitOne(0))
            {
                int li4iSleep = (SingleWorkLoop() ? pi4SleepByActivity : pi4Sleep);
                // Intervals are never shorter than this floor: a value of 60000 becomes 180000,
                // while 300000 is kept as it is.
                if (li4iSleep < 180000)
                    li4iSleep = 180000;
                m_EndThreadEvent.WaitOne(li4iSleep);
            }
            m_ThreadEnded.Set();
        }
        protected abstract bool SingleWorkLoop();

        public bool pbRunning
        {
            get { return m_bThreadRunning; }
        }
    }
    #endregion
    //############################
}
