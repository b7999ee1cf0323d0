/*
 * Runs an action once after a delay on a new below-normal-priority thread, either on that thread
 * or, when a form is given, through its RunOnUiThread; the started thread is returned.
 */
using System;
using System.Threading;
using GUILayer;

namespace BaseLib
{
	public class PITimer
	{
        static public Thread ExecuteDelayed( int msec, Action function, PIForm form=null)
        {
            Thread actionThread = new Thread( 
                (object z) =>
                 {
                    Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;
                    Thread.Sleep(msec);
                    if (form == null)
                        function();
                    else
                        form.RunOnUiThread(function);
                 }
            );
            actionThread.Start();
            return actionThread;
        }
	}
}
