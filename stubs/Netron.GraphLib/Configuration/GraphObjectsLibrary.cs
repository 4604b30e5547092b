// Stand-in for Netron.GraphLib: GraphObjectsLibrary, an assembly of shape classes, and the summaries of the shapes it holds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Netron.GraphLib.Attributes;

namespace Netron.GraphLib.Configuration
{
    public class GraphObjectsLibrary
    {
        /// <summary>
        /// Loads the assembly (a relative path is taken from the program's folder) and lists every
        /// concrete Shape class in it that carries its own NetronGraphShapeAttribute.
        /// </summary>
        public GraphObjectsLibrary(string path)
        {
            Path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
            Assembly = Assembly.LoadFrom(Path);
            foreach (Type type in Assembly.GetExportedTypes())
            {
                NetronGraphShapeAttribute attribute = (NetronGraphShapeAttribute)Attribute.GetCustomAttribute(type, typeof(NetronGraphShapeAttribute), false);
                if (attribute != null && !type.IsAbstract && type.IsSubclassOf(typeof(Shape)))
                    ShapeSummaries.Add(new ShapeSummary(type, attribute));
            }
        }

        public string Path { get; }

        public Assembly Assembly { get; }

        public ShapeSummaryCollection ShapeSummaries { get; } = new ShapeSummaryCollection();
    }

    public class GraphObjectsLibraryCollection : List<GraphObjectsLibrary> { }

    /// <summary>
    /// What a toolbox needs to offer a shape; it is also what a toolbox drags onto the canvas.
    /// </summary>
    public class ShapeSummary
    {
        internal ShapeSummary(Type type, NetronGraphShapeAttribute attribute)
        {
            ShapeType = type;
            Key = attribute.Key;
            Name = attribute.Name;
            ShapeCategory = attribute.Category;
            Description = attribute.Description;
        }

        public Type ShapeType { get; }

        public string Key { get; }

        public string Name { get; }

        public string ShapeCategory { get; }

        public string Description { get; }
    }

    public class ShapeSummaryCollection : List<ShapeSummary> { }
}
