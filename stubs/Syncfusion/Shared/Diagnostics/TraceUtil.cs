// Stand-in for the Syncfusion shared library: tracing of caught exceptions.
using System;
using System.Diagnostics;

namespace Syncfusion.Diagnostics
{
    public static class TraceUtil
    {
        public static void TraceExceptionCatched(Exception exception) =>
            Trace.WriteLine("Exception caught: " + exception);
    }
}
