// Stand-in for Netron.GraphLib: Connector, a point of a shape where connections attach.
using System;
using System.Drawing;

namespace Netron.GraphLib
{
    [Serializable]
    public class Connector : Entity
    {
        public Connector(Shape owner, string text, bool allowMultipleConnections)
        {
            BelongsTo = owner;
            Text = text;
            AllowMultipleConnections = allowMultipleConnections;
        }

        public Shape BelongsTo { get; set; }

        /// <summary>
        /// Position relative to the top-left corner of the owning shape.
        /// </summary>
        public PointF Position { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// A connector that takes several connections is the source side of a link (an output); one
        /// that takes a single connection is its target side (an input).
        /// </summary>
        public bool AllowMultipleConnections { get; set; }

        public ConnectionCollection Connections { get; } = new ConnectionCollection();

        internal PointF Point
        {
            get { return BelongsTo.ConnectionPoint(this); }
        }
    }
}
