/*
 * Abstract base for a loop that runs SingleWorkLoop over and over on its own thread. It registers
 * the thread in Application.allThreads and the instance in Application.allWorkerThreads. A derived
 * class supplies the work, and after each pass the loop waits on an end event. EndThread sets that
 * event to stop the loop and blocks until the loop has exited.
 */
using System.Threading;

using Fennenix.Mobil.BaseLib;
using System.Linq;
using Android.Content;
using GUILayer;
using Java.IO;
using System.Collections.Generic;
using DatabaseLib;
using ThreadInterface;

namespace CoreForms
{
	/// <summary>
	/// CGeoTrackingToDoWorkerThread is used to check the active ToDos continously.
	/// </summary>
	public abstract class CGeoTrackingToDoWorkerThread : IWorkerThread
	{
		bool m_bThreadRunnind;
		Thread m_WorkerThread;
	   
		ManualResetEvent m_EndThreadEvent;
		ManualResetEvent m_ThreadEnded;

		abstract protected bool SingleWorkLoop();

		public int pi4Sleep { get; set; }
		public int pi4SleepByActivity { get; set; }

		public CGeoTrackingToDoWorkerThread()
		{
			m_bThreadRunnind = false;
			// Both 10000 ms defaults are below the 15000 ms floor in BackgroundWorker, so the wait
			// is 15000 ms unless a subclass sets a larger value.
			pi4Sleep = 10000;
			pi4SleepByActivity = 10000;
			m_EndThreadEvent = new ManualResetEvent(false);
		}

		public void StartThread()
		{
			if (!m_bThreadRunnind)
			{
				m_EndThreadEvent.Reset();

				m_WorkerThread = new Thread(new ThreadStart(BackgroundWorker));
				m_WorkerThread.Name = "CGeoTrackingToDoWorkerThread";
				Application.allThreads.Add(m_WorkerThread);

				var first = Application.allWorkerThreads.Where(w => w.threadName() == "CGeoTrackingToDoWorkerThread").FirstOrDefault();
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
				m_WorkerThread.Name = "CGeoTrackingToDoWorkerThread";

				var first = Application.allWorkerThreads.Where(w => w.threadName() == "CGeoTrackingToDoWorkerThread").FirstOrDefault();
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
				// m_ThreadEnded is created before the end event is set, so the exiting worker
				// always has an event to Set; the caller waits here until it does.
				m_ThreadEnded = new ManualResetEvent(false);
				m_EndThreadEvent.Set();
				m_ThreadEnded.WaitOne();
				m_ThreadEnded = null;
				m_bThreadRunnind = false;
			}
		}

		protected void BackgroundWorker()
		{
			while (!m_EndThreadEvent.WaitOne(0))
			{
				var sleepTime = SingleWorkLoop() ? pi4SleepByActivity : pi4Sleep;
				// Raises any wait below 15000 ms to 15000 ms; a value of 20000 would be used as
				// given.
				if (sleepTime < 15000)
					sleepTime = 15000;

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
