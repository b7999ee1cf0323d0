namespace CoreForms.NonGUI
{
    /// <summary>
    ///     Class to handle status sending
    /// </summary>
    internal class StatusSendManager
    {
        /// <summary>
        /// Holds no state; the constructor does nothing.
        /// </summary>
        public StatusSendManager()
        {
        }
    }
}
