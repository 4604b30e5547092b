using System;

namespace ArchitectureLayer.Architecture.Attributes
{
    /// <summary>
    /// Cet attribut défini que l'information est délivrée par le composant.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field,
         Inherited = false, AllowMultiple = false)]
    public class ProvidedInformation : System.Attribute
    {
    }
}
