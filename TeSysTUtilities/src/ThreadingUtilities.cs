/*
 * Holds one process-wide manual-reset event that marks whether a custom logic transaction is
 * running. The event starts signaled. NotifyCustomLogicTransactionStart resets it so that threads
 * waiting on CustomLogicTransactionEvent block, and NotifyCustomLogicTransactionEnd sets it to
 * release them. GetInstance creates the single instance on its first call.
 */
using System;
using System.Threading;


namespace TeSysTUtilities
{
    public class ThreadingUtilities : IDisposable
    {
        ManualResetEvent evCustomLogicTransactionEvent;
        private static ThreadingUtilities theInstance;

        public static ThreadingUtilities GetInstance()
        {
            if (theInstance == null)
            {
                theInstance = new ThreadingUtilities();
            }
            return theInstance;
        }

        private ThreadingUtilities()
        {
            evCustomLogicTransactionEvent = new ManualResetEvent(true);
        }
       
        public ManualResetEvent CustomLogicTransactionEvent
        {
            get{return evCustomLogicTransactionEvent;}
        }

        public void NotifyCustomLogicTransactionStart()
        {
            // Being a manual-reset event, it stays unsignaled for all waiters until End runs.
            evCustomLogicTransactionEvent.Reset();           
        }

        public void NotifyCustomLogicTransactionEnd()
        {
            evCustomLogicTransactionEvent.Set();            
        }

        #region IDisposable Members

        public void Dispose()
        {
            evCustomLogicTransactionEvent.Dispose();
        }

        #endregion
    }
}
