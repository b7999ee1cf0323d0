using System;
using System.Collections.Generic;
using System.Threading;

namespace CoreForms
{
    public abstract class CBackgroundPushOrderWorkerThread
    {

        private Boolean m_bThreadRunning;

        private Thread m_WorkerThread;
        private ManualResetEvent m_EndThreadEvent;
        private ManualResetEvent m_ThreadEnded;



        protected abstract Boolean SingleWorkLoop();

        /// <summary>
        /// What the fetching workers raise when they imported (or found no) new data.
        /// </summary>
        public class NewDataEventArgs : EventArgs
        {
            public enum EDataType { Orders, Messages }
            public EDataType peDataType { get; set; }
            public NewDataEventArgs(EDataType eDataType)
            {
                peDataType = eDataType;
            }
        }

        public Int32 pi4Sleep { get; set; }

        public String psManuellSearch { get; set; }

        public Action<Boolean> InfoUpdateAction { get; set; }

        public List<string> importResult { get; set; }

        public int pi4SleepByActivity { get; set; }



        public CBackgroundPushOrderWorkerThread()
        {


            m_bThreadRunning = false;
            // Both sleep intervals default to 1000.
            pi4Sleep = 1000;
            this.pi4SleepByActivity = 1000;
            this.m_EndThreadEvent = new ManualResetEvent(false);
        }

        /// <summary>
        /// Startet den Thread
        /// </summary>
        public void StartThread()
        {
            if (!m_bThreadRunning)
            {
                // Clears a stop signal left over from an earlier EndThread. The end signal is made
                // with the thread, so the worker can set it even when its single pass ends before
                // EndThread is called.
                m_EndThreadEvent.Reset();
                m_ThreadEnded = new ManualResetEvent(false);
                m_WorkerThread = new Thread(BackgroundWorker);
                Application.allThreads.Add( m_WorkerThread);
                // Set before Start so that a second StartThread call made meanwhile sees the
                // thread as running and does not start another.
                m_bThreadRunning = true;
                m_WorkerThread.Start();
            }
        }

        /// <summary>
        /// Beendet den Thread
        /// </summary>
        public void EndThread()
        {
            if (m_bThreadRunning)
            {
                m_bThreadRunning = false;
                m_EndThreadEvent.Set();
                // Blocks the caller until the worker signals that it has finished, so EndThread
                // returns only after the work loop has ended.
                m_ThreadEnded.WaitOne();
                m_ThreadEnded = null;
            }
        }

        /// <summary>
        /// Arbeitsfunktion des Threads.
        /// </summary>
        protected void BackgroundWorker()
        {
            Boolean bEndLoop = false;

            
            // Only one unit of work runs per start. Both branches below end the thread, whatever
            // SingleWorkLoop returns.
            bEndLoop = SingleWorkLoop();


            if (!bEndLoop)
            {

                bEndLoop = true;
            }
            else
            {
                bEndLoop = true;
            }



            if (bEndLoop)
            {

                m_bThreadRunning = false;

                // Copy to a local so that EndThread clearing the field after the null check cannot
                // turn the Set call into a null dereference.
                ManualResetEvent threadEnded = m_ThreadEnded;
                if (threadEnded != null)
                {
                    threadEnded.Set();
                }
            }
        }

        /// <summary>
        /// Thread- Running- Status
        /// </summary>
        public Boolean pbRunning
        {
            get
            {
                return m_bThreadRunning;
            }
        }

    }
}
