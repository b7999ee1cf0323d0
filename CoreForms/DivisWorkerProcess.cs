using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Threading;
using ThreadInterface;
using GUILayer;
using DatabaseLib;
using CoreForms;
using Fennenix.Mobil.BaseLib;

namespace CoreForms
{
    /// <summary>
    /// Sends pending export to-dos to the server and records each result in the to-do's status.
    /// </summary>
    public class DivisWorkerProcess : CBackgroundDivisWorkerProcessThread
    {
        public DivisWorkerProcess()
        {
            pi4Sleep = 10000;
            pi4SleepByActivity = 10000;
            TryCount = 0;
        }
        /// <summary>
        /// Numeric to-do type codes; only EXPORT_XML is used for the lookup here.
        /// </summary>
        public const Int32 IMPORT_XML = 133;
        public const Int32 EXPORT_XML = 791;

        protected override bool SingleWorkLoop()
        {
            bool bexception = false;
            if (Thread.CurrentThread.Name == null)
            {
                Thread.CurrentThread.Name = "DivisBackgroundWorker";
            }

            List<CDivisTodo> activeDivisToDos = null;
            try
            {
                // A failed lookup is ignored and treated as "no to-dos", so the pass ends without
                // sending anything.
                activeDivisToDos = CDivisTodo.GetActiveDivisToDos(EXPORT_XML);
            }
            catch
            {
            }

            if (activeDivisToDos != null)
            {
                {
                    foreach (CDivisTodo todo in activeDivisToDos)
                    {
                        Application.pbDivisWorkerProcessIsActive = true;
                        // Status 2 is stored before sending, so a to-do being sent is not marked
                        // active while the send runs.
                        todo.pi4Status = 2;
                        using (CSQL.LockDb())
                        {
                            CSQL.pDBLocked.Update(todo);
                        }
                        try
                        {
                            // Status 6 is stored on RESULT_OK, and 1 on any other result so the
                            // to-do is picked up again later.
                            if (PIDevice.GetReturnCode(PIDevice.SendDivisDataToLANTEBEX(todo.psAdditionalInfo, todo.pTransportOrder.pi4ServerOId)) == PIDevice.EResultCodes.Ok)
                            {
                                todo.pi4Status = 6;
                                using (CSQL.LockDb())
                                {
                                    CSQL.pDBLocked.Update(todo);
                                }
                            }
                            else
                            {
                                todo.pi4Status = 1;
                                using (CSQL.LockDb())
                                {
                                    CSQL.pDBLocked.Update(todo);
                                }
                            }
                            if (!bexception)
                            {
                                // The retry counter is cleared only while no earlier to-do in this
                                // pass has thrown.
                                divisTryCount = 0;
                            }
                        }
                        catch (Exception e)
                        {
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Exception DivisBackgroundWorker:" + e.StackTrace));
                            todo.psErrorText = e.Message;
                            // An exception also resets the status to 1 and stores the message in
                            // psErrorText.
                            todo.pi4Status = 1;
                            using (CSQL.LockDb())
                            {
                                CSQL.pDBLocked.Update(todo);
                            }
                            // After more than 5 consecutive failures the counter stops growing and
                            // the error is only logged again.
                            if (divisTryCount > 5)
                            {
                                bexception = true;
                                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Exception DivisBackgroundWorker: " + e.StackTrace));
                            }
                            else
                            {
                                divisTryCount++;
                                bexception = true;
                            }
                        }
                        finally
                        {
                            Application.pbDivisWorkerProcessIsActive = false;
                        }
                    }
                    // Always returns false, so pi4Sleep is used whether or not anything was sent.
                    return false;
                }
            }
            return false;
        }
    }
}
