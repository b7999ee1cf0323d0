using System.Threading;

namespace ThreadInterface
{
    /// <summary>
    /// Common contract of the background worker threads; ELActivity restarts the workers by their
    /// threadName() when the app comes back to the foreground.
    /// </summary>
    public interface IWorkerThread
    {
        void StartThread();
        void ResumeThread();
        bool isRunning();
        string threadName();
        Thread thread();
    }
}
