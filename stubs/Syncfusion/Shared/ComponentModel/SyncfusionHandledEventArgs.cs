// Stand-in for the Syncfusion shared library: event arguments that a handler marks as handled.
using System;

namespace Syncfusion.ComponentModel
{
    public class SyncfusionHandledEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }
}
