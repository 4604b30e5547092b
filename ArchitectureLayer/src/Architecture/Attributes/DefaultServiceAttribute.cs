using System;

namespace ArchitectureLayer.Architecture.Attributes
{
    /// <summary>
    /// Cet attribut défini un service par défaut.
    /// </summary>
    public class DefaultServiceAttribute : System.Attribute
    {
        /// <summary>
        /// Booléen qui indique si le service peut être surcouché.
        /// </summary>
        private readonly bool canBeOverriden;

        /// <summary>
        /// Constructeur de l'attribut DefaultServiceAttribute.
        /// </summary>
        public DefaultServiceAttribute(bool canBeOverriden)
        {
            // The value is fixed when the attribute is constructed.
            this.canBeOverriden = canBeOverriden;
        }

        /// <summary>
        /// Méthode qui indique si le service peut être surcouché.
        /// </summary>
        ///<returns>L'indicateur de surcharge possible du service.</returns>
        public bool CanBeOverriden()
        {
            // This is a method, not a property, so callers read it as CanBeOverriden().
            return this.canBeOverriden;
        }
    }
}
