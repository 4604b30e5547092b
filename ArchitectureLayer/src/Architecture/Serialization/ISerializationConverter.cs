using System;
using System.Xml;

namespace ArchitectureLayer.Architecture.Serialization
{
    /// <summary>
    /// Interface pour appliquer les converter.
    /// </summary>
    public interface ISerializationConverter
    {
        /// <summary>
        /// Convert the DT actuel dans la version suivant.
        /// </summary>
        /// <param name="sourceData">Data à convert.</param>
        /// <param name="targetData">Data en retour après le convert.</param>
        /// <returns>Data converti.</returns>
        bool Convert(XmlElement sourceData, XmlElement targetData);

        /// <summary>
        /// Convert the DT actuel dans la version suivant.
        /// </summary>
        /// <param name="sourceData">Data à convert.</param>
        /// <param name="targetData">Data en retour après le convert.</param>
        /// <param name="kernel">Kernel passé en lecture pour lire des valeurs du système.</param>
        /// <returns>Data converti.</returns>
        bool Convert(XmlElement sourceData, XmlElement targetData, IKernel kernel);
    }
}
