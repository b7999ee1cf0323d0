using System;
using DatabaseLib;
using GUILayer;

namespace CoreForms
{
    /// <summary>
    /// PushUpdateOrderWorkerProcess fetches the changed tours of the driver once per start,
    /// imports them and confirms them to the server.
    /// </summary>
    public class PushUpdateOrderWorkerProcess : CBackgroundPushOrderWorkerThread
    {
        public event Action<object, NewDataUpdateEventArgs> pOnDataImported;
        public event Action<object, NewDataUpdateEventArgs> pOnNoDataImported;
        public event Action<object, NewDataUpdateEventArgs> pOnDataImportError;

        public class NewDataUpdateEventArgs : EventArgs
        {
        }

        protected override bool SingleWorkLoop()
        {
            if (CDriver.GetCurrentDriver() == null)
                return false;
            string xml = PIDevice.GetTourUpdateOrdersFromService(true);
            bool bImported = false;
            importResult = PushOrderWorkerProcess.ImportOrders(xml, out bImported);
            if (importResult != null && importResult.Count > 0)
                PIDevice.UpdateTodoStatus(importResult);
            // A reply that is an error code or that no importer can read is an import error; an
            // empty reply means there is nothing to update.
            if (bImported)
                pOnDataImported?.Invoke(this, new NewDataUpdateEventArgs());
            else if (importResult == null && !string.IsNullOrEmpty(xml))
                pOnDataImportError?.Invoke(this, new NewDataUpdateEventArgs());
            else
                pOnNoDataImported?.Invoke(this, new NewDataUpdateEventArgs());
            InfoUpdateAction?.Invoke(bImported);
            return bImported;
        }
    }
}
