using System;

namespace KernelInterfaces.Architecture
{
    /// <summary>
    /// Runs delegates one after the other on its own worker.
    /// </summary>
    public interface IMessageExecutor
    {
        IAsyncResult ExecuteAsync(Delegate method, AsyncCallback callback, object asyncState, object[] arguments);

        object EndExecute(IAsyncResult asyncResult);

        void CancelExecute(IAsyncResult asyncResult);
    }
}
