using System.Linq;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;

namespace CoreForms
{
    /// <summary>
    /// ExtraLogWorkerProcess writes a state line into the log and the CLogging table every five
    /// minutes: battery, charging, network, free space and the sizes of the send queues.
    /// </summary>
    public class ExtraLogWorkerProcess : CBackgroundWorkerThread
    {
        public ExtraLogWorkerProcess()
        {
            pi4Sleep = 300000;
            pi4SleepByActivity = 300000;
        }

        protected override bool SingleWorkLoop()
        {
            int i4ToDos, i4Images, i4Gps;
            using (CSQL.LockDb())
            {
                i4ToDos = CSQL.pDBLocked.Table<CToDo>().Where(t => t.pi4Status == CToDo.EToDoStatus.New || t.pi4Status == CToDo.EToDoStatus.Pending).Count();
                i4Images = CSQL.pDBLocked.Table<CToDoImage>().Where(t => t.pi4Status == 1 || t.pi4Status == 2).Count();
                i4Gps = CSQL.pDBLocked.Table<CGPSToDo>().Where(t => t.pi4Status == 1).Count();
            }
            string sLine = string.Format("State battery={0}% charging={1} network={2} free={3} todos={4} images={5} gps={6}",
                PIDevice.GetBatterieLevel(), PIDevice.IsDeviceIsLoading(), PIDevice.GetNetworkOnlineType(), PIDevice.GetAvailableFreeSpace(), i4ToDos, i4Images, i4Gps);
            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, sLine));
            CAppDB.LogMessageInDB(CLogging.ELogLevel.Info, sLine);
            return true;
        }
    }
}
