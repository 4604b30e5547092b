using System;
using System.Globalization;
using System.Diagnostics;

using ArchitectureLayer.Architecture;

using SYSATIX.PrintManager.Services;

namespace SYSATIX.PrintManager.Architecture
{
    #region Manager

    /// <summary>
    /// Print manager.
    /// </summary>
    public class Manager : FunctionalPort, IPrintManagerPort
    {
        #region attributes

        /// <summary>
        /// Printable data set context manager.
        /// </summary>
        private readonly PrintableDataSetContextManager printableDataSetContextManager = null;

        /// <summary>
        /// The name of the operation that is to do.
        /// </summary>
        protected const string _FunctionNameManager = "Manager";

        /// <summary>
        /// The identification name of the kernel argument within the arguments of the operation.
        /// </summary>
        protected const string _ParameterNameMyKernel = "myKernel";
        /// <summary>
        /// The identification name of the PrintManager argument within the arguments of the operation.
        /// </summary>
        protected const string _ParameterNameMyOwner = "myOwner";

        /// <summary>
        /// The message used to explain that the fact that a parameter is null make it impossible to perform the operation.
        /// </summary>
        protected const string _ErrorMsgNullParameter = "{0}-{1} : null is not allowed for parameter : \"{2}\".";

        #endregion

        #region constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="myOwner">owner of this printable port.</param>
        /// <param name="myKernel">kernel owning this printable port.</param>
        public Manager(IArchitectureElement myOwner, IKernel myKernel) : base(myOwner)
        {
            // Debug-only checks; base(myOwner) has already run before they execute.
            Debug.Assert(myKernel != null, String.Format(CultureInfo.InvariantCulture, Manager._ErrorMsgNullParameter, this.GetType().FullName, Manager._FunctionNameManager, Manager._ParameterNameMyKernel));
            Debug.Assert(myOwner != null, String.Format(CultureInfo.InvariantCulture, Manager._ErrorMsgNullParameter, this.GetType().FullName, Manager._FunctionNameManager, Manager._ParameterNameMyOwner));
            // Each Manager owns its own context manager, which starts with the "Default" context
            // active; the brick hands this same instance to its services and views.
            this.printableDataSetContextManager = new PrintableDataSetContextManager(myOwner,myKernel);
        }

        #endregion

        #region properties

        /// <summary>
        /// Printable data set context manager.
        /// </summary>
        internal PrintableDataSetContextManager MyPrintableDataSetContextManager
        {
            get
            {
                return this.printableDataSetContextManager;
            }
        }
        #endregion

        #region manage port

        /// <summary>
        /// Functional port release specific process.
        /// </summary>
        protected override void DoRelease()
        {
            // No internal links established.
        }
        #endregion

        #region printable data specific operations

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
        public void RegisterPrintableDataModelFromFile(string theModelId, IDataToPrintProvider theProvider, string theDescriptionFile, string contextId)
        {
            // All port operations forward to the shared context manager, so the services see what
            // is registered through the port.
            this.MyPrintableDataSetContextManager.RegisterPrintableDataModelFromFile(theModelId, theProvider, theDescriptionFile, contextId);
        }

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
        public void RegisterPrintableDataModelFromBuffer(string theModelId, IDataToPrintProvider theProvider, string theDescriptionBuffer, string contextId)
        {
            this.MyPrintableDataSetContextManager.RegisterPrintableDataModelFromBuffer(theModelId, theProvider, theDescriptionBuffer, contextId);
        }

        /// <summary>
        /// Register a printable data model from a Xml buffer stored in a module.
        /// </summary>
        /// <remarks>
        /// If the context is unknown, a default context is created instead.
        /// </remarks>
        /// <param name="moduleId">identifier of the module holding the description file.</param>
        /// <param name="theModelId">printable data model identifier.</param>
        /// <param name="theProvider">provider of printable data.</param>
        /// <param name="theDescriptionBufferFilePath">path of the file containing the printable data model description.</param>
        /// <param name="contextId">identifier of the printable data set context for this printable data model.</param>
        public void RegisterPrintableDataModelFromBuffer(string moduleId, string theModelId, IDataToPrintProvider theProvider, string theDescriptionBufferFilePath, string contextId)
        {
            this.MyPrintableDataSetContextManager.RegisterPrintableDataModelFromBuffer(moduleId, theModelId, theProvider, theDescriptionBufferFilePath, contextId);
        }

        /// <summary>
        /// Unregister a printable data model.
        /// </summary>
        /// <param name="theModelId">printable data model identifier.</param>
        public void UnregisterPrintableDataModel(string theModelId)
        {
            this.MyPrintableDataSetContextManager.UnregisterPrintableDataModel(theModelId);
        }

        /// <summary>
        /// Unregister a printable data model. Asertion in case the identifier or the context are unknown.
        /// </summary>
        /// <param name="theModelId">printable data model identifier.</param>
        /// <param name="contextId">identifier of the printable data set context where to find this printable data model.</param>
        public void UnregisterPrintableDataModel(string theModelId, string contextId)
        {
            this.MyPrintableDataSetContextManager.UnregisterPrintableDataModel(theModelId, contextId);
        }


        /// <summary>
        /// Define the printable data model hierarchy.
        /// </summary>
        /// <param name="thePrintableDataHierarchyDescriptionFile">file containing the printable data model hierarchy description.</param>
        public void SetPrintableDataHierarchy(string thePrintableDataHierarchyDescriptionFile)
        {
            this.MyPrintableDataSetContextManager.SetPrintableDataModelHierarchy(thePrintableDataHierarchyDescriptionFile);
        }

        /// <summary>
        /// Add printable propertie to existing printable datas.
        /// </summary>
        /// <param name="thePrintableDataPropertiesDescriptionFile">file containing the properties</param>
        public void AddPrintableDataPropertiesFromFile(string thePrintableDataPropertiesDescriptionFile)
        {
            this.MyPrintableDataSetContextManager.AddPrintableDataModelPropertiesFromFile(thePrintableDataPropertiesDescriptionFile);
        }

        /// <summary>
        /// Add printable propertie to existing printable datas.
        /// </summary>
        /// <param name="thePrintableDataPropertiesDescriptionBuffer">buffer containing the properties</param>
        public void AddPrintableDataPropertiesFromBuffer(string thePrintableDataPropertiesDescriptionBuffer)
        {
            this.MyPrintableDataSetContextManager.AddPrintableDataModelPropertiesFromBuffer(thePrintableDataPropertiesDescriptionBuffer);
        }


        /// <summary>
        /// Activate a context. Assertion in case it is unknown.
        /// </summary>
        /// <param name="contextId">context identifier.</param>
        public void ActivateContext(string contextId)
        {
            // Each activation pushes onto a stack and must be paired with RestorePreviousContext.
            this.MyPrintableDataSetContextManager.ActivateContext(contextId);
        }

        /// <summary>
        /// Restore the previous printable data set context. Assertion in case there is no more printable data set.
        /// </summary>
        public void RestorePreviousContext()
        {
            // Never pops the bottom "Default" entry; extra restores only fail a debug assertion.
            this.MyPrintableDataSetContextManager.RestorePreviousContext();
        }
        #endregion
    }
    #endregion
}
