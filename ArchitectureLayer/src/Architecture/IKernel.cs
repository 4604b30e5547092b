using System.Collections.Generic;
using ArchitectureLayer.Architecture.ElementsProvider;
using ArchitectureLayer.Architecture.States;
using ArchitectureLayer.HMI;
using ArchitectureLayer.Informations;
using ArchitectureLayer.Services;
using CommonTools.IO;
using KernelInterfaces.Architecture;

namespace ArchitectureLayer.Architecture
{
    /// <summary>
    /// Kernel services for one domain, given to each element at Load.
    /// </summary>
    public interface IKernel
    {
        #region Properties

        IModulesManager ModulesManager
        {
            get;
        }

        IInformationsManager InformationsManager
        {
            get; 
        }

        IServicesManager ServicesManager
        {
            get;
        }

        IStatesManager StatesManager
        {
            get;
        }

        IFilesManager FilesManager
        {
            get;
        }

        IMessageExecutor MessageExecutor
        {
            get;
        }

        string DomainId
        {
            get;
        }

        ElementsProvider.ElementsProvider ElementsProvider
        {
            get;
        }

        /// <summary>
        /// Get the full absolute data path.
        /// </summary>
        /// <param name="archiElement">Root element who has the given dataRelativePath.</param>
        /// <param name="dataRelativePath">Data path from the container of the elements.</param>
        /// <returns>Full absolute data path.</returns>
        string GetFullAbsoluteDataPath(IArchitectureElement archiElement, string dataRelativePath);

        /// <summary>
        /// Get the full absolute bitmap path.
        /// </summary>
        /// <param name="bitmapRelativePath">Bitmap path from the container of the elements.</param>
        /// <returns>Full absolute bitmap path.</returns>
        string GetFullAbsoluteBitmapsPath(string bitmapRelativePath);

        /// <summary>
        /// Get the full absolute bin path. 
        /// </summary>
        /// <param name="binRelativePath">Bin path from the container of the elements.</param>
        /// <returns>Full absolute bin path.</returns>
        string GetFullAbsoluteBinPath(string binRelativePath);

        /// <summary>
        /// Read a value on the PS3DB.
        /// </summary>
        /// <param name="relativePath">Path to read in the config folder.</param>
        /// <returns>Value to read.</returns>
        string ReadPS3DBValue(string relativePath);

        /// <summary>
        /// Read a value on the PS3DB.
        /// </summary>
        /// <param name="path">Path to read. Ex: Context:Local:LocalHost:Logger:DataLogPath</param>
        /// <returns>Value to read.</returns>
        string ReadPS3DBValueFromRoot(string path);

        /// <summary>
        /// Write a value on the PS3DB.
        /// </summary>
        /// <param name="relativePath">Path to write in the config folder.</param>
        /// <param name="propertyValue">Value to write in the DB.</param>
        /// <returns>If the value was correctly written.</returns>
        bool WritePS3DBValue(string relativePath, string propertyValue);

        /// <summary>
        /// Get all the SubProperties.
        /// </summary>
        /// <param name="propertyName">Property Name.</param>
        /// <returns>The list of SubProperties.</returns>
        Dictionary<string, string> GetPS3DBSubProperties(string propertyName);

        /// <summary>
        /// Get all the SubProperties Keys.
        /// </summary>
        /// <param name="propertyName">Property Name.</param>
        /// <returns>The list of SubProperties Keys.</returns>
        List<string> GetPS3DBSubPropertiesKeys(string propertyName);

        /// <summary>
        /// Used to tell the kernel that the set of loaded elements has changed.
        /// </summary>
        void NotifyArchitectureUpdated();

        /// <summary>
        /// Identifiant du System tag publié dans le broker syst.
        /// </summary>
        string SystemTag
        {
            get;
        }

        /// <summary>
        /// Niveau d'accès par rapport à l'utilisateur.
        /// </summary>
        UserLevel UserLevel
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable, so null means not yet determined, which is not the same as false.
        /// </summary>
        bool? ModuleIdUpdateRequired
        {
            get;
        }

        #endregion
    }
}
