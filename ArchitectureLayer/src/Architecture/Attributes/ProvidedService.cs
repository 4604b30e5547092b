using System;

namespace ArchitectureLayer.Architecture.Attributes
{
    /// <summary>
    /// Cet attribut défini que le service est délivré par le composant.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field,
         Inherited = false, AllowMultiple = false)]
    public class ProvidedService : System.Attribute
    {
    }
}
