// Stand-in for Netron.GraphLib: NetronGraphShapeAttribute, which puts a shape class into a shape library.
using System;

namespace Netron.GraphLib.Attributes
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class NetronGraphShapeAttribute : Attribute
    {
        /// <param name="isInternal">Marks a shape that is not meant to be offered in a toolbox.</param>
        public NetronGraphShapeAttribute(string name, string key, string category, string reflectionName, string description, bool isInternal = false)
        {
            Name = name;
            Key = key;
            Category = category;
            ReflectionName = reflectionName;
            Description = description;
            IsInternal = isInternal;
        }

        public string Name { get; }

        public string Key { get; }

        public string Category { get; }

        public string ReflectionName { get; }

        public string Description { get; }

        public bool IsInternal { get; }
    }
}
