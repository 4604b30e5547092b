// Stand-in for Netron.GraphLib: the canvas's event delegates, their arguments and its drawing options.
using System;
using System.ComponentModel;

namespace Netron.GraphLib
{
    public delegate void ShapeInfo(object sender, Shape shape);

    public delegate void PropertiesInfo(object sender, object[] props);

    /// <summary>
    /// Raised with the hidden-control shape as sender when it is put on the canvas.
    /// </summary>
    public delegate void HiddedcontrolAdded(object sender);

    public delegate void HiddedcontrolRemoved(object sender);

    /// <summary>
    /// Raised once the connection is in place; returning false takes it out again.
    /// </summary>
    public delegate bool ConnectionInfo(object sender, ConnectionEventArgs e);

    /// <summary>
    /// Raised before the connection is added, with its ends set; cancelling drops it.
    /// </summary>
    public delegate void ConnectionAdding(Connection sender, CancelEventArgs e);

    public class ConnectionEventArgs : EventArgs
    {
        public ConnectionEventArgs(Connection connection)
        {
            Connection = connection;
        }

        public Connection Connection { get; }
    }

    public enum CanvasBackgroundType
    {
        Solid,
        Gradient
    }

    public enum ConnectionEnd
    {
        NoEnds,
        Arrow
    }
}
