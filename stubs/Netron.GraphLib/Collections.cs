// Stand-in for Netron.GraphLib: the typed collections of entities, shapes, connectors, connections and property specs.
using System;
using System.Collections.Generic;

namespace Netron.GraphLib
{
    [Serializable]
    public class EntityCollection : List<Entity> { }

    [Serializable]
    public class ShapeCollection : List<Shape> { }

    [Serializable]
    public class ConnectorCollection : List<Connector> { }

    [Serializable]
    public class ConnectionCollection : List<Connection> { }

    public class PropertySpecCollection : List<PropertySpec> { }
}
