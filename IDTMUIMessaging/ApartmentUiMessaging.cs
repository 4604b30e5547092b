using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using KernelInterfaces.Techno;

namespace IDTMUIMessaging
{
    /// <summary>
    /// Stand-in for the COM boundary between a DTM and its ActiveX, whose thread is a single-threaded apartment: while
    /// that thread waits for the answer of a call made through it, the DTM's calls of the callbacks registered on it
    /// (events, asynchronous answers) are run there, their caller waiting for the end, as the apartment takes in the
    /// calls delivered to it while it waits (and the messages posted to its windows, as its modal loop dispatches them);
    /// at other times they run on the DTM's thread as they come. The calls themselves go straight through to the DTM.
    /// </summary>
    public class ApartmentUiMessaging : IDtmUiMessaging, INoComUIMessaging
    {
        [ThreadStatic]
        private static Apartment current;

        private readonly IDtmUiMessaging dtm;

        public ApartmentUiMessaging(IDtmUiMessaging dtm)
        {
            this.dtm = dtm;
        }

        private static Apartment Current
        {
            get { return current ?? (current = new Apartment()); }
        }

        public IAsyncResult BeginSendMessages(UiComRequestMessage[] comRequests, ProgressCallback progress, bool callbackSendCompleteIsNeeded, object asyncState)
        {
            return dtm.BeginSendMessages(comRequests, progress, callbackSendCompleteIsNeeded, asyncState);
        }

        public void CancelSendMessages(IAsyncResult asyncResult)
        {
            dtm.CancelSendMessages(asyncResult);
        }

        public void EndSendMessages(IAsyncResult asyncResult, out IUIComMessage[] pComResponses)
        {
            Current.Wait(asyncResult.AsyncWaitHandle);
            dtm.EndSendMessages(asyncResult, out pComResponses);
        }

        public void RegisterUICallbackMessaging(IDtmUICallbackMessaging callbackMessaging)
        {
            dtm.RegisterUICallbackMessaging(new Callback(callbackMessaging.Id, callbackMessaging));
        }

        /// <summary>
        /// The DTM knows its callbacks by their id, which the registered ones share.
        /// </summary>
        public void UnRegisterUICallbackMessaging(IDtmUICallbackMessaging callbackMessaging)
        {
            dtm.UnRegisterUICallbackMessaging(callbackMessaging);
        }

        public void RegisterNoComUICallbackMessaging(INoComUICallBackMessaging noComUICallBackMessaging)
        {
            ((INoComUIMessaging)dtm).RegisterNoComUICallbackMessaging(new Callback(noComUICallBackMessaging.Id, noComUICallBackMessaging));
        }

        public void UnregisterNoComUICallbackMessaging(INoComUICallBackMessaging noComUICallBackMessaging)
        {
            ((INoComUIMessaging)dtm).UnregisterNoComUICallbackMessaging(noComUICallBackMessaging);
        }

        public IAsyncResult BeginSendNoComMessages(UiRequestMessage[] requests)
        {
            return ((INoComUIMessaging)dtm).BeginSendNoComMessages(requests);
        }

        public UiResponseMessage[] EndSendNoComMessages(IAsyncResult asyncResult)
        {
            Current.Wait(asyncResult.AsyncWaitHandle);
            return ((INoComUIMessaging)dtm).EndSendNoComMessages(asyncResult);
        }

        /// <summary>
        /// A thread's apartment: the calls delivered to it while it waits, run on it.
        /// </summary>
        private class Apartment
        {
            private static readonly Assembly Forms = typeof(Application).Assembly;
            private readonly Thread thread = Thread.CurrentThread;
            private readonly Queue<Action> calls = new Queue<Action>();
            private readonly AutoResetEvent delivered = new AutoResetEvent(false);
            private int waits;

            public void Wait(WaitHandle answered)
            {
                lock (calls) waits++;
                try
                {
                    // As the apartment's modal loop, the wait also dispatches what is posted to the thread's windows (a
                    // screen's Control.Invoke from the DTM's thread), one message at a time with its handles checked
                    // between them: Application.DoEvents returns only once the queue is empty, which may never come (a
                    // control that repaints itself without pause).
                    object[] peek = { Platform("StartLoop", thread), Activator.CreateInstance(Forms.GetType("System.Windows.Forms.MSG")), IntPtr.Zero, 0, 0, 1u };
                    for (int timeout = 0; WaitHandle.WaitAny(new[] { answered, delivered }, timeout) != 0; timeout = DispatchOne(peek) ? 0 : 20)
                        RunDelivered();
                }
                finally
                {
                    lock (calls) waits--;
                    RunDelivered();
                }
            }

            /// <summary>
            /// Runs the call on the apartment's thread if it waits (and the caller is another thread), else here.
            /// </summary>
            public void Call(Action call)
            {
                ExceptionDispatchInfo error = null;
                using (ManualResetEvent done = new ManualResetEvent(false))
                {
                    Action delivery = null;
                    lock (calls)
                    {
                        if (waits > 0 && Thread.CurrentThread != thread)
                        {
                            delivery = () => { try { call(); } catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); } done.Set(); };
                            calls.Enqueue(delivery);
                            delivered.Set();
                        }
                    }
                    if (delivery == null) call(); else done.WaitOne();
                }
                if (error != null) error.Throw();
            }

            /// <summary>
            /// Dispatches the thread's next message, if any, as Application.DoEvents dispatches each (Mono's XplatUI).
            /// </summary>
            private static bool DispatchOne(object[] peek)
            {
                if (!(bool)Platform("PeekMessage", peek)) return false;
                object[] msg = { peek[1] };
                Func<string, object> field = name => msg[0].GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(msg[0]);
                Message message = Message.Create((IntPtr)field("hwnd"), Convert.ToInt32(field("message")), (IntPtr)field("wParam"), (IntPtr)field("lParam"));
                if (!Application.FilterMessage(ref message))
                {
                    Platform("TranslateMessage", msg);
                    Platform("DispatchMessage", msg);
                }
                return true;
            }

            private static object Platform(string method, params object[] args)
            {
                return Forms.GetType("System.Windows.Forms.XplatUI").GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args);
            }

            private void RunDelivered()
            {
                for (Action call; (call = Take()) != null; ) call();
            }

            private Action Take()
            {
                lock (calls) return calls.Count > 0 ? calls.Dequeue() : null;
            }
        }

        /// <summary>
        /// A callback as the DTM calls it, through the apartment of the thread that registered it.
        /// </summary>
        private class Callback : IDtmUICallbackMessaging, INoComUICallBackMessaging
        {
            private readonly string id;
            private readonly object callback;
            private readonly Apartment apartment = Current;

            public Callback(string id, object callback)
            {
                this.id = id;
                this.callback = callback;
            }

            public string Id
            {
                get { return id; }
            }

            public void DtmEventOccured(IUIComMessage[] eventComMessages)
            {
                apartment.Call(() => ((IDtmUICallbackMessaging)callback).DtmEventOccured(eventComMessages));
            }

            public void DtmAsynchronousResponseOccured(IUIComMessage eventComMessages)
            {
                apartment.Call(() => ((IDtmUICallbackMessaging)callback).DtmAsynchronousResponseOccured(eventComMessages));
            }

            public void DtmNoComEventOccured(UiEventMessage[] eventMessages)
            {
                apartment.Call(() => ((INoComUICallBackMessaging)callback).DtmNoComEventOccured(eventMessages));
            }
        }
    }
}
