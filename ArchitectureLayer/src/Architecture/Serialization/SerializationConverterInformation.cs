using System;
using ArchitectureLayer.Architecture.Constants;
using ArchitectureLayer.Architecture.Shared;

namespace ArchitectureLayer.Architecture.Serialization
{
    /// <summary>
    /// Contient les information d'un converter (sa classe et son assembly).
    /// </summary>
    public class SerializationConverterInformation
    {
        /// <summary>
        /// Constante contenant le message d'erreur quand une version n'est pas un version valide.
        /// </summary>
        private const string _VERSION_NOT_LOADABLE = "Converter.version (%1 or %2) is not loadable (%3)";

        /// <summary>
        /// Constante contenant la version par defaut du converter.
        /// </summary>
        public const string _DEFAULT_VERSION = "1.0.0.0";

        /// <summary>
        /// Type du converter.
        /// </summary>
        private string converterType = string.Empty;

        /// <summary>
        /// Assembly Path du converter.
        /// </summary>
        private string converterAssemblyPath = string.Empty;

        /// <summary>
        /// Version from du converter.
        /// </summary>
        private Version fromVersion = new Version(_DEFAULT_VERSION);

        /// <summary>
        /// Version to du converter.
        /// </summary>
        private Version toVersion = new Version(_DEFAULT_VERSION);

        /// <summary>
        /// Instance du converter.
        /// </summary>
        private ISerializationConverter converter = null;

        /// <summary>
        /// Set once reflection fails to give an ISerializationConverter; from then on LoadConverter
        /// returns null without trying to load again.
        /// </summary>
        private bool converterNotLoadable = false;
        #region PublicMethods

        /// <summary>
        /// Constructeur publique.
        /// </summary>
        ///<param name="readConverterType">Type du converter.</param>
        /// <param name="readConverterAssemblyPath">Path du converter.</param>
        /// <param name="readFromVersion">Version originale du converter.</param>
        /// <param name="readToVersion">Version intermédiaire du converter.</param>
        ///<exception cref="Exception">Si la version originale ou intermédiaire n'est pas un version correctement formee.</exception>
        public SerializationConverterInformation(string readConverterType, string readConverterAssemblyPath, string readFromVersion, 
            string readToVersion)
        {
            // Type name and assembly path are only stored here; nothing is resolved until
            // LoadConverter is called.
            converterType = readConverterType;
            converterAssemblyPath = readConverterAssemblyPath;
            try
            {
                // System.Version needs two to four numeric parts, so "1.2" parses but "1" or "abc"
                // throws and is rewrapped below.
                fromVersion = new Version(readFromVersion);
                toVersion = new Version(readToVersion);
            }
            catch (Exception e)
            {
                // The message carries both raw strings and the parser's reason, so a bad
                // fromVersion cannot be told apart from a bad toVersion except by reading the
                // values.
                throw new Exception(_VERSION_NOT_LOADABLE.Replace(ConstantMessages._MESSAGE_ARG1, readFromVersion).Replace(ConstantMessages._MESSAGE_ARG2, readToVersion).Replace(ConstantMessages._MESSAGE_ARG3, e.Message));
            }
        }

        /// <summary>
        /// Methode pour charger le converter.
        /// </summary>
        /// <returns>L'instance du converter charge.</returns>
        public ISerializationConverter LoadConverter()
        {
            // The instance is built on the first call and cached; later calls reuse the same
            // converter.
            if(!converterNotLoadable)
            {
                if (converter == null)
                {
                    // The "as" cast makes a type that loads but does not implement
                    // ISerializationConverter count as not loadable, the same as a failed load.
                    converter = CsUtils.InstanciateByReflection(converterAssemblyPath, converterType) as ISerializationConverter;
                    if(converter == null)
                    {
                        converterNotLoadable = true;
                    }
                }
            }
            else
            {
                // Once marked not loadable, the cached field is cleared and null is returned on
                // every call.
                converter = null;
            }
            return converter;
        }

        /// <summary>
        /// Methode pour obtenir la version originale du converter.
        /// </summary>
        public Version FromVersion
        {
            get
            {
                return fromVersion;
            }
        }

        /// <summary>
        /// Methode pour obtenir la version intermédiaire du converter.
        /// </summary>
        public Version ToVersion
        {
            get
            {
                return toVersion;
            }
        }

        #endregion
    }
}
