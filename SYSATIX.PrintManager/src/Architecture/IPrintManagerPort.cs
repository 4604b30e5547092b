using ArchitectureLayer.Architecture;
using SYSATIX.PrintManager.Services;

namespace SYSATIX.PrintManager.Architecture
{
	#region Interface
	/// <summary>
	/// Provided service to access the manager functional port and deal with the printable.
	/// </summary>
	public interface IPrintManagerPort : IFunctionalPort
	{
		#region printable

		/// <summary>
        /// Register a printable data model from a file.
        /// </summary>
        /// <remarks>
        /// If the context is unknown, a default context is created instead.
        /// </remarks>
        /// <param name="theModelId">printable data model identifier.</param>
        /// <param name="theProvider">provider of printable data.</param>
        /// <param name="theDescriptionFile">file containing the printable data model description.</param>
        /// <param name="contextId">identifier of the printable data set context for this printable data model.</param>
        void RegisterPrintableDataModelFromFile(string theModelId, IDataToPrintProvider theProvider, string theDescriptionFile, string contextId);

        /// <summary>
        /// Register a printable data model from a Xml buffer.
        /// </summary>
        /// <remarks>
        /// If the context is unknown, a default context is created instead.
        /// </remarks>
        /// <param name="theModelId">printable data model identifier.</param>
        /// <param name="theProvider">provider of printable data.</param>
        /// <param name="theDescriptionBuffer">Xml buffer containing the printable data model description.</param>
        /// <param name="contextId">identifier of the printable data set context for this printable data model.</param>
        void RegisterPrintableDataModelFromBuffer(string theModelId, IDataToPrintProvider theProvider, string theDescriptionBuffer, string contextId);

        /// <summary>
        /// Register a printable data model from a Xml buffer. This buffer can be receive from a module
        /// that is not here.
        /// </summary>
        /// <remarks>
        /// If the context is unknown, a default context is created instead.
        /// </remarks>
        /// <param name="moduleId">The identifier of the module where the file is located.</param>
        /// <param name="theModelId">printable data model identifier.</param>
        /// <param name="theProvider">provider of printable data.</param>
        /// <param name="theDescriptionBufferFilePath">The adress of the file stored within the module file system.</param>
        /// <param name="contextId">identifier of the printable data set context for this printable data model.</param>
        void RegisterPrintableDataModelFromBuffer(string moduleId, string theModelId, IDataToPrintProvider theProvider, string theDescriptionBufferFilePath, string contextId);

        /// <summary>
        /// Unregister a printable data model.
        /// </summary>
        /// <param name="theModelId">printable data model identifier.</param>
        void UnregisterPrintableDataModel(string theModelId);

        /// <summary>
        /// Unregister a printable data model. Asertion in case the identifier or the context are unknown.
        /// </summary>
        /// <param name="theModelId">printable data model identifier.</param>
        /// <param name="contextId">identifier of the printable data set context where to find this printable data model.</param>
        void UnregisterPrintableDataModel(string theModelId, string contextId);

        /// <summary>
        /// Define the printable data model hierarchy.
        /// </summary>
        /// <param name="thePrintableDataHierarchyDescriptionFile">file containing the printable data model hierarchy description.</param>
        void SetPrintableDataHierarchy(string thePrintableDataHierarchyDescriptionFile);

        /// <summary>
        /// Add printable propertie to existing printable datas.
        /// </summary>
        /// <param name="thePrintableDataPropertiesDescriptionFile">file containing printable datas properies</param>
        void AddPrintableDataPropertiesFromFile(string thePrintableDataPropertiesDescriptionFile);

        /// <summary>
        /// Add printable propertie to existing printable datas.
        /// </summary>
        /// <param name="thePrintableDataPropertiesDescriptionBuffer">buffer containing printable datas properies</param>
        void AddPrintableDataPropertiesFromBuffer(string thePrintableDataPropertiesDescriptionBuffer);

		/// <summary>
		/// Activate a context. Assertion in case it is unknown.
		/// </summary>
		/// <param name="contextId">context identifier.</param>
		void ActivateContext(string contextId);

		/// <summary>
		/// Restore the previous printable data set context. Assertion in case there is no more printable data set.
		/// </summary>
		void RestorePreviousContext();
		#endregion
	}
	#endregion
}
