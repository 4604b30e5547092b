using System;
using System.Collections.Generic;
using System.Threading;
using KernelInterfaces.Architecture;

namespace ArchitectureLayer.Messages
{
    /// <summary>
    /// Runs queued delegate calls one after the other on its own thread, between Start and Stop.
    /// </summary>
    public class MessageExecutor : IMessageExecutor
    {
        private readonly Queue<CustomAsyncResult> messages = new Queue<CustomAsyncResult>();
        private Thread worker;
        private bool stopRequired;

        public void Start(string threadName)
        {
            stopRequired = false;
            worker = new Thread(Run);
            worker.Name = threadName;
            worker.IsBackground = true;
            worker.Start();
        }

        /// <summary>
        /// Ends the thread once the call in progress is done; calls still queued are completed
        /// without being run.
        /// </summary>
        public void Stop()
        {
            lock (messages)
            {
                stopRequired = true;
                Monitor.Pulse(messages);
            }
            worker.Join();
            foreach (CustomAsyncResult message in messages)
            {
                message.Cancelled = true;
                message.Run();
            }
            messages.Clear();
        }

        public IAsyncResult ExecuteAsync(Delegate method, AsyncCallback callback, object asyncState, object[] arguments)
        {
            CustomAsyncResult message = new CustomAsyncResult(method, callback, asyncState, arguments);
            lock (messages)
            {
                messages.Enqueue(message);
                Monitor.Pulse(messages);
            }
            return message;
        }

        /// <summary>
        /// Waits for the call to complete and returns what the delegate returned; an exception that
        /// the delegate threw is thrown here.
        /// </summary>
        public object EndExecute(IAsyncResult asyncResult)
        {
            CustomAsyncResult message = (CustomAsyncResult)asyncResult;
            message.AsyncWaitHandle.WaitOne();
            if (message.Exception != null)
            {
                throw message.Exception;
            }
            return message.Result;
        }

        /// <summary>
        /// A call that has not started yet will not run; its result stays null.
        /// </summary>
        public void CancelExecute(IAsyncResult asyncResult)
        {
            ((CustomAsyncResult)asyncResult).Cancelled = true;
        }

        private void Run()
        {
            while (true)
            {
                CustomAsyncResult message;
                lock (messages)
                {
                    while (messages.Count == 0 && !stopRequired)
                    {
                        Monitor.Wait(messages);
                    }
                    if (stopRequired)
                    {
                        return;
                    }
                    message = messages.Dequeue();
                }
                message.Run();
            }
        }
    }
}
