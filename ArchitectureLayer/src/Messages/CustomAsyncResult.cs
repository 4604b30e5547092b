using System;
using System.Threading;

namespace ArchitectureLayer.Messages
{
    /// <summary>
    /// One delegate call queued on a MessageExecutor, with its result once it has run.
    /// </summary>
    public class CustomAsyncResult : IAsyncResult
    {
        private readonly Delegate method;
        private readonly object[] arguments;
        private readonly AsyncCallback callback;
        private readonly object asyncState;
        private readonly ManualResetEvent completedEvent = new ManualResetEvent(false);
        private volatile bool isCompleted;
        private object result;
        private Exception exception;

        internal CustomAsyncResult(Delegate method, AsyncCallback callback, object asyncState, object[] arguments)
        {
            this.method = method;
            this.callback = callback;
            this.asyncState = asyncState;
            this.arguments = arguments;
        }

        /// <summary>
        /// Value returned by the delegate; null until it has run, or when it was cancelled.
        /// </summary>
        public object Result
        {
            get { return result; }
        }

        internal Exception Exception
        {
            get { return exception; }
        }

        internal bool Cancelled { get; set; }

        public object AsyncState
        {
            get { return asyncState; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get { return completedEvent; }
        }

        public bool CompletedSynchronously
        {
            get { return false; }
        }

        public bool IsCompleted
        {
            get { return isCompleted; }
        }

        /// <summary>
        /// Runs the delegate unless the call was cancelled, keeps what it returned or threw, then
        /// signals completion and calls the callback.
        /// </summary>
        internal void Run()
        {
            if (!Cancelled)
            {
                try
                {
                    result = method.DynamicInvoke(arguments);
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    exception = e.InnerException;
                }
            }
            isCompleted = true;
            completedEvent.Set();
            if (callback != null)
            {
                callback(this);
            }
        }
    }
}
