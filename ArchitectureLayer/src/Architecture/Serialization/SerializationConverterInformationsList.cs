using System;
using System.Xml;
using System.Collections.Generic;

using ArchitectureLayer.Architecture.Shared;

namespace ArchitectureLayer.Architecture.Serialization
{
    /// <summary>
    /// Cette classe permet de contenir une liste de SerializationConverterInformation
    /// </summary>
    public class SerializationConverterInformationsList : List<SerializationConverterInformation>
    {
        #region PublicMethods
        /// <summary>
        /// Attribut assemblyPath.
        /// </summary>
        private const string _CONVERTER_ASSEMBLYPATH_ATTRIBUTE_NAME = "assemblyPath";

        /// <summary>
        /// XPath d'accès aux informations sur tous les converters.
        /// </summary>
        private const string _CONVERTER_ELEMENTS_XPATH = "//Converters/Converter";

        /// <summary>
        /// Attribute fromVersion.
        /// </summary>
        private const string _CONVERTER_FROMVERSION_ATTRIBUTE_NAME = "fromVersion";

        /// <summary>
        /// Attribute toVersion.
        /// </summary>
        private const string _CONVERTER_TOVERSION_ATTRIBUTE_NAME = "toVersion";

        /// <summary>
        /// Attribute type.
        /// </summary>
        private const string _CONVERTER_TYPE_ATTRIBUTE_NAME = "type";

        /// <summary>
        /// Methode load qui remplit le SerializationConverterInformations à partir l'element topology.
        /// </summary>
        /// <param name="topology">L'element topology d'information sur le converter.</param>
        /// <param name="lastDataCompatibilityVersion">Version du data compatibility invariante.</param>
        /// <param name="binaryPath">Le path du binaire.</param>
        public void Load(XmlElement topology,
            Version lastDataCompatibilityVersion, string binaryPath)
        {
            // The path starts with "//", so Converter elements are found anywhere under Converters
            // in the owner document, not only below the topology element.
            XmlNodeList allConverterNodes = topology.SelectNodes(_CONVERTER_ELEMENTS_XPATH);
            foreach (XmlElement currentconverter in allConverterNodes)
            {
                string type = XmlUtils.GetSafeAttribute(currentconverter, _CONVERTER_TYPE_ATTRIBUTE_NAME);
                string assemblyPath = XmlUtils.GetSafeAttribute(currentconverter, _CONVERTER_ASSEMBLYPATH_ATTRIBUTE_NAME);
                string fromVersion = XmlUtils.GetSafeAttribute(currentconverter, _CONVERTER_FROMVERSION_ATTRIBUTE_NAME);
                // toVersion is read with GetAttribute, so a missing attribute gives an empty
                // string, which the next line replaces.
                string toVersion = currentconverter.GetAttribute(_CONVERTER_TOVERSION_ATTRIBUTE_NAME);
                toVersion = string.IsNullOrEmpty(toVersion) ? lastDataCompatibilityVersion.ToString() : toVersion;
                // assemblyPath is combined with binaryPath; if it is rooted, Path.Combine returns
                // it unchanged. A badly formed version throws here and stops the whole load.
                SerializationConverterInformation tmpConverter = new SerializationConverterInformation(
                    type, System.IO.Path.Combine(binaryPath, assemblyPath), fromVersion, toVersion);
                this.Add(tmpConverter);
            }

            SerializationConverterInformationComparer converterComparer = new SerializationConverterInformationComparer();
            // GetConverters walks the list in order, so it must be sorted by FromVersion after
            // loading.
            this.Sort(converterComparer);

        }

        /// <summary>
        /// Method qui return une list de converter capable de faire convert a partir le savedVersion.
        /// </summary>
        /// <param name="savedVersion">La version de data a convert.</param>
        /// <returns>La liste de converter a appliquer pour convert le data a partir la version savedVersion.</returns>
        public List<SerializationConverterInformation> GetConverters(Version savedVersion)
        {
            // Returns an empty list when no converter's range covers savedVersion.
            List<SerializationConverterInformation> converterList = new List<SerializationConverterInformation>();
            for (int i = 0; i < this.Count; i++)
            {
                SerializationConverterInformation tmpConverter = this[i];
                // Once a starting converter is found, every later converter in sorted order is
                // added, forming the chain up to the newest version.
                if (converterList.Count > 0)
                {
                    converterList.Add(tmpConverter);
                }
                else if (tmpConverter.FromVersion.CompareTo(savedVersion) <= 0)
                {
                    if (tmpConverter.ToVersion.CompareTo(savedVersion) >= 0 || tmpConverter.ToVersion.ToString().Equals(SerializationConverterInformation._DEFAULT_VERSION))
                    {
                        converterList.Add(tmpConverter);
                    }
                }
            }

            return converterList;
        }

        /// <summary>
        /// Metode pour clean le table des converter charge.
        /// </summary>
        public void Clean()
        {
        
        }
        #endregion
    }
}
