// Stand-in for the Syncfusion shared library: the hook that lets the program handle exceptions
// caught inside controls; with no handler the exception is not handled.
using System;

namespace Syncfusion.Windows.Forms
{
    public class ExceptionRaisedEventArgs : EventArgs
    {
        public ExceptionRaisedEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }

        public bool Handled { get; set; }
    }

    public static class ExceptionManager
    {
        public static event EventHandler<ExceptionRaisedEventArgs> ExceptionCatched;

        /// <summary>Tells the handlers of the exception; true when one of them handled it.</summary>
        public static bool RaiseExceptionCatched(object sender, Exception exception)
        {
            var e = new ExceptionRaisedEventArgs(exception);
            ExceptionCatched?.Invoke(sender, e);
            return e.Handled;
        }
    }
}
