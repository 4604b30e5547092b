/*
 * Component that runs a caller-supplied callback right after its own base disposal, passing on the
 * disposing flag it received.
 */
using System;
using System.ComponentModel;

namespace ScopeGUI
{
    [ToolboxItem(false)]
    public class Disposer : Component
    {
        private Action<bool> dispose_;

        public Disposer(Action<bool> disposeCallback)
        {
            dispose_ = disposeCallback;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            dispose_(disposing);
        }
    }
}
