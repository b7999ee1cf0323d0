/*
 * Every ten minutes on a background thread, stops logging, renames the current log file with a
 * "_trans" suffix, reads that file and sends its content to the server as ASCII bytes.
 * LogfileWorkerProcess supplies this work in SingleWorkLoop. The abstract base owns the thread and
 * registers it in Application.allThreads and Application.allWorkerThreads. It stops the thread
 * through an end event that EndThread sets and then waits on. This base loop ignores the result of
 * SingleWorkLoop and always waits pi4Sleep, with no lower bound.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.Provider;
using Android.Widget;

using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using ThreadInterface;
using Java.IO;

namespace CoreForms
{
    /// <summary>
    /// LogfileWorkerProcess is used to check the active Logging and rename the actual file and transfer to the server. 
    /// </summary>
    public class LogfileWorkerProcess: CBackgroundLogFileWorkerThread
    {
        public LogfileWorkerProcess()
        {
            // 600000 ms is ten minutes between passes.
            pi4Sleep = 600000;
            pi4SleepByActivity = 600000;
        }

        /// <summary>
        /// Returns true only when the send succeeded, but BackgroundWorker discards the value.
        /// </summary>
        protected override bool SingleWorkLoop()
        {
            var resultSend = false;

            StopLoggingAndRenameFile();

            if (SendLogFileToLANTEBEX())
            {
                 resultSend = true;
            }

            if (resultSend)
                return true;

            return false;
        }

        private void StopLoggingAndRenameFile()
        {
            // Logging is stopped first, then the file at pLogFile() is renamed to the same path
            // plus "_trans". The send step reads only that renamed path.
            Logging.StopLogging();
            Java.IO.File actualLoggingFile = new Java.IO.File(Fennenix.Mobil.BaseLib.Logging.pLogFile());
            Java.IO.File newLogfile = new Java.IO.File(Fennenix.Mobil.BaseLib.Logging.pLogFile() + "_trans");
            actualLoggingFile.RenameTo(newLogfile);
        }

        private bool SendLogFileToLANTEBEX()
        {
            bool resCode = false;
            try
            {
                // Any exception, such as a missing "_trans" file, is swallowed and reported as
                // false. An empty file is not sent and also gives false.
                string logFile = "";
                // read the content of the file
                using (var streamReader = new StreamReader(Fennenix.Mobil.BaseLib.Logging.pLogFile() + "_trans"))
                {
                    logFile = streamReader.ReadToEnd();
                }

                if (!String.IsNullOrEmpty(logFile))
                    resCode = PIDevice.SendLogFileToLANTEBEX(StringToByteArray(logFile));
            }
            catch (Exception)
            {
                 
            }

            return resCode;
        }

        private byte[] StringToByteArray(string str)
        {
            // ASCIIEncoding replaces each character outside the range 0 to 127 with '?', so
            // exactly one byte is sent per character.
            return new System.Text.ASCIIEncoding().GetBytes(str);
        }

        /// <summary>
        /// Creates a new PIResourceStrings for each lookup and returns the resource string for the
        /// given key.
        /// </summary>
        public static string GetRes(string res)
        {
            PIResourceStrings ps = new PIResourceStrings();
            return ps.GetStringResource(res);
        }
    }

    /// <summary>
	/// CBackgroundLogFileWorkerThread is a base class for the logfile transfer thread.
	/// </summary>
	public abstract class CBackgroundLogFileWorkerThread : IWorkerThread
	{
        bool m_bThreadRunnind;
        Thread m_WorkerThread;
        ManualResetEvent m_EndThreadEvent;
        ManualResetEvent m_ThreadEnded;

		public int pi4Sleep { get; set; }
        public List<String> importResult { get; set; }
		public int pi4SleepByActivity { get; set; }

		abstract protected bool SingleWorkLoop();

		public CBackgroundLogFileWorkerThread()
		{
            m_bThreadRunnind = false;
			pi4Sleep = 600000;
			pi4SleepByActivity = 600000;
            m_EndThreadEvent = new ManualResetEvent(false);
		}

		public void StartThread()
		{
			if (!m_bThreadRunnind)
			{
				m_EndThreadEvent.Reset();

				m_WorkerThread = new Thread(new ThreadStart(BackgroundWorker));
				m_WorkerThread.Name = "CBackgroundLogFileWorkerThread";
				Application.allThreads.Add(m_WorkerThread);

				var first = Application.allWorkerThreads.Where(w => w.threadName() == "CBackgroundLogFileWorkerThread").FirstOrDefault();
				if (first != null)
					Application.allWorkerThreads.Remove(first);
				Application.allWorkerThreads.Add(this);

				m_WorkerThread.Start();

				m_bThreadRunnind = true;
			}
		}
		
		public void ResumeThread()
		{
			if (!m_bThreadRunnind)
			{
				EndThread();
				m_EndThreadEvent.Reset();

				m_WorkerThread = new Thread(new ThreadStart(BackgroundWorker));
				m_WorkerThread.Name = "CBackgroundLogFileWorkerThread";

				var first = Application.allWorkerThreads.Where(w => w.threadName() == "CBackgroundLogFileWorkerThread").FirstOrDefault();
				if (first != null)
					Application.allWorkerThreads.Remove(first);
				Application.allWorkerThreads.Add(this);

				m_WorkerThread.Start();

				m_bThreadRunnind = true;
			}
		}

		public void EndThread()
		{
			if (m_bThreadRunnind)
			{
				m_ThreadEnded = new ManualResetEvent(false);
				// Here the running flag is cleared before the end event is set, so isRunning
				// already reports false while EndThread waits for the worker to exit.
				m_bThreadRunnind = false;
				m_EndThreadEvent.Set();
				m_ThreadEnded.WaitOne();
				m_ThreadEnded = null;
			}
		}

		protected void BackgroundWorker()
		{
			while (!m_EndThreadEvent.WaitOne(0))
			{
				// The return value is discarded and no minimum wait is applied, so the wait is
				// always pi4Sleep, 600000 ms by default.
				SingleWorkLoop();

				int sleepTime = pi4Sleep;
				m_EndThreadEvent.WaitOne(sleepTime);

			}
			m_ThreadEnded.Set();
		}


		public bool isRunning()
		{
			return m_bThreadRunnind;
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
