// Stand-in for the in-house Zallanex.Windows.Forms docking library (not in the tree, no package serves it):
// the Content that a DockManager took in or let go.
using System;

namespace Zallanex.Windows.Forms.Docker
{
    public class ContentEventArgs : EventArgs
    {
        public ContentEventArgs(Content content)
        {
            Content = content;
        }

        public Content Content { get; private set; }
    }
}
