using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;

namespace RENLAVO.SysDev.Architecture
{
    /// <summary>
    /// Helpers of the device bricks for reading their context and loading the types that it names.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// One list per attribute name, one entry per child node named nodeName (null where the node lacks it).
        /// </summary>
        public static IDictionary<string, IList<string>> _GetXmlNodeAttributesValues(XmlNode parentNode, string nodeName, params string[] attributeNames)
        {
            return SYSATIX.PrintManager.Architecture.Utilities._GetXmlNodeAttributesValues(parentNode, nodeName, attributeNames);
        }

        /// <summary>
        /// Creates an instance of every concrete public type of the assembly that is a T, with the given
        /// constructor arguments. An assembly already loaded from that path is reused.
        /// </summary>
        public static List<T> _GetClassTypeInstancesFromAssembly<T>(string assemblyPath, object[] constructorArguments)
        {
            Assembly assembly = null;
            foreach (Assembly loadedAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!loadedAssembly.IsDynamic && string.Equals(loadedAssembly.Location, assemblyPath, StringComparison.OrdinalIgnoreCase))
                {
                    assembly = loadedAssembly;
                    break;
                }
            }
            if (assembly == null)
            {
                assembly = Assembly.LoadFrom(assemblyPath);
            }

            List<T> instances = new List<T>();
            foreach (Type type in assembly.GetTypes())
            {
                if (type.IsClass && !type.IsAbstract && typeof(T).IsAssignableFrom(type))
                {
                    instances.Add((T)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public, null, constructorArguments, CultureInfo.InvariantCulture));
                }
            }
            return instances;
        }
    
        /// <summary>
        /// Validation handler of the services that check their XML arguments against a schema: a
        /// document that fails it is refused.
        /// </summary>
        public static void _OnSchemaValidationFailed(object sender, ValidationEventArgs e)
        {
            throw new XmlSchemaValidationException("Error occurred while parsing XML buffer : " + e.Message, e.Exception);
        }
    }
}
