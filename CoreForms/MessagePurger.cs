using System;
using System.Linq;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;

namespace CoreForms
{
    /// <summary>
    /// MessagePurger deletes the messages of the driver that are older than the keep time
    /// (30 days) together with the send to-dos of messages that were sent.
    /// </summary>
    public class MessagePurger : CBackgroundWorkerThread
    {
        public const int KEEP_DAYS = 30;

        public MessagePurger()
        {
            pi4Sleep = 3600000;
            pi4SleepByActivity = 3600000;
        }

        protected override bool SingleWorkLoop()
        {
            if (Application.pbMessagePurgerIsRunning)
                return false;
            Application.pbMessagePurgerIsRunning = true;
            try
            {
                return Purge(DateTime.Now.AddDays(-KEEP_DAYS)) > 0;
            }
            finally
            {
                Application.pbMessagePurgerIsRunning = false;
            }
        }

        /// <summary>
        /// Deletes the messages created before dtLimit; returns the number deleted.
        /// </summary>
        public static int Purge(DateTime dtLimit)
        {
            int i4Deleted = 0;
            using (CSQL.LockDb())
            {
                foreach (CMessage message in CSQL.pDBLocked.Table<CMessage>().Where(m => m.pxtCreationDate < dtLimit).ToList())
                {
                    if (message.pi4ToDoId > 0)
                        CSQL.pDBLocked.Delete<CToDo>(message.pi4ToDoId);
                    i4Deleted += CSQL.pDBLocked.Delete(message);
                }
            }
            return i4Deleted;
        }
    }
}
