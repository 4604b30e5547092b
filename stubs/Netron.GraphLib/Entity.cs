// Stand-in for Netron.GraphLib: Entity, the base of the shapes, connectors and connections on the canvas.
using System;
using Netron.GraphLib.Interfaces;

namespace Netron.GraphLib
{
    [Serializable]
    public abstract class Entity
    {
        private bool isVisible = true;

        [field: NonSerialized]
        public event EventHandler IsVisibleChanged;

        public Guid UID { get; internal set; } = Guid.NewGuid();

        public bool IsSelected { get; set; }

        [field: NonSerialized]
        public IGraphSite Site { get; set; }

        /// <summary>
        /// Raises IsVisibleChanged only when the value really changes.
        /// </summary>
        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                if (isVisible == value)
                    return;
                isVisible = value;
                if (IsVisibleChanged != null)
                    IsVisibleChanged(this, EventArgs.Empty);
            }
        }

        public void Invalidate()
        {
            if (Site != null)
                Site.Invalidate();
        }
    }
}
