using System;

namespace ArchitectureLayer.Architecture.Attributes
{
    /// <summary>
    /// Attribut d'une référence sur un fournisseur de services.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field,
       Inherited = false, AllowMultiple = false)]
    public class ConsumedPort : FunctionalPortAttribute
    {
        /// <summary>
        /// Boolean indicating if we have to launch an exception if the initization of the contract binding has failed.
        /// </summary>
        private bool initializationRequired;

        /// <summary>
        /// Construit un attribut ConsumedPort.
        /// </summary>
        /// <param name="publishedPortId">Identifiant du port publié</param>
        /// <param name="initializationIsRequired">Même si la référence pointe sur une
        /// interface, et non une classe, cela veut dire qu'en cas d'échec à l'initialisation,
        /// une exception sera envoyée pendant la phase de bind de l'initialisation.
        /// Dans le cas contraire (false), il faudra réaliser explicitement un test pour savoir
        /// si la référence a été initialisée correctement.</param>
        public ConsumedPort(string publishedPortId, InitializationRequired initializationIsRequired)
            : base(publishedPortId)
        {
            // Only YES gives true; NO gives false.
            initializationRequired = initializationIsRequired.Equals(InitializationRequired.YES);
        }

        // The device bricks name their ports alone and use them all while they initialize.
        public ConsumedPort(string publishedPortId)
            : this(publishedPortId, InitializationRequired.YES)
        {
        }

        /// <summary>
        /// When false, the owner has to test whether the reference was bound, because no exception
        /// will be raised.
        /// </summary>
        public bool InitializationIsRequired
        {
            get
            {
                return initializationRequired;
            }
        }
    }
}
