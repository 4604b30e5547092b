using System;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView
{
    /// <summary>
    /// The area of a tree node whose value or style changed.
    /// </summary>
    internal sealed class AreaChangedEventArgs : EventArgs
    {
        public AreaChangedEventArgs(NodeArea area)
        {
            Area = area;
        }

        public NodeArea Area { get; private set; }
    }
}
