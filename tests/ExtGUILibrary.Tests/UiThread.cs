using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace ExtGUILibrary.Tests
{
    /// <summary>
    /// Runs every test's controls on one thread: libgdiplus under Mono measures text with a font map
    /// per thread, and crashes when controls of several threads share it.
    /// </summary>
    internal static class UiThread
    {
        private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        static UiThread()
        {
            var thread = new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Runs the test on the thread; past the timeout (if any) each of its waits is broken in turn (one for
        /// ever, on a thread gone), so that it fails and ends instead of holding the host.
        /// </summary>
        public static void Run(Action test, int timeoutSeconds = Timeout.Infinite)
        {
            ExceptionDispatchInfo failure = null;
            var gate = new object();
            Thread running = null;
            bool late = false;
            using (var done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    lock (gate) running = Thread.CurrentThread;
                    try { test(); }
                    catch (Exception e) { failure = ExceptionDispatchInfo.Capture(e); }
                    // No interrupt comes after this; one still pending is taken here.
                    for (bool over = false; !over; )
                        try { lock (gate) running = null; Thread.Sleep(0); over = true; } catch (ThreadInterruptedException) { }
                    done.Set();
                });
                while (!done.Wait(timeoutSeconds == Timeout.Infinite ? Timeout.Infinite : timeoutSeconds * 1000))
                {
                    late = true;
                    lock (gate) running?.Interrupt();
                }
            }
            if (late) throw new TimeoutException("The test ran past " + timeoutSeconds + " s", failure?.SourceException);
            failure?.Throw();
        }
    }
}
