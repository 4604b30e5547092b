// Stand-in for Netron.GraphLib: GraphAbstract, the diagram's content (its shapes and connections) that is saved and opened.
using System;
using Netron.GraphLib.Interfaces;

namespace Netron.GraphLib
{
    [Serializable]
    public class GraphAbstract
    {
        public ShapeCollection Shapes { get; } = new ShapeCollection();

        public ConnectionCollection Connections { get; } = new ConnectionCollection();

        [field: NonSerialized]
        public IGraphSite Site { get; set; }
    }
}
