namespace CoreForms
{
    /// <summary>
    /// CBackgroundMessageWorkerThread is the base class of the thread that sends the queued to-dos.
    /// </summary>
    public abstract class CBackgroundMessageWorkerThread : CBackgroundWorkerThread
    {
        protected override string psThreadName => "CBackgroundMessageWorkerThread";
    }
}
