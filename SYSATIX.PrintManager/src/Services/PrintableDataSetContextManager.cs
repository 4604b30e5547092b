using System;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics;

using ArchitectureLayer.Architecture;
using Tools.Xml;

namespace SYSATIX.PrintManager.Services
{
    #region PrintableDataSetContextManager

    /// <summary>
    /// Manages the life cycle of printable data set contexts.
    /// </summary>
    public class PrintableDataSetContextManager
    {
        #region attributes

        /// <summary>
        /// Step for the activated contexts container.
        /// </summary>
        private const int _ActivatedContextsDefaultSize = 5;
        /// <summary>
        /// Name of the root element of an "OnGetDataToPrint" return.
        /// </summary>
        public const string _GetDataToPrintReturnXmlDataToPrintElementName = "DataToPrint";
        /// <summary>
        /// Format of an empty "GetDataToPrint" return.
        /// </summary>
        private const string _GetDataToPrintEmptyReturnXmlFormat = "<GetDatasToPrintRet/>";
        /// <summary>
        /// Collection of the printable data set contexts.
        /// </summary>
        private readonly Dictionary<string, PrintableDataSetContext> printableDataSetContexts = new Dictionary<string, PrintableDataSetContext>();
        /// <summary>
        /// Stack of the activated printable data set contexts, top of the stack identify the current printable data set.
        /// </summary>
        private readonly Stack<string> activatedContexts = new Stack<string>(PrintableDataSetContextManager._ActivatedContextsDefaultSize);
        /// <summary>
        /// Unique print manager identifier.
        /// </summary>
        public const string _DefaultContextId = "Default";
        /// <summary>
        /// Kernel owning the architecture element.
        /// </summary>
        private readonly IKernel kernel = null;
        /// <summary>
        /// Owner of the printable data set context manager.
        /// </summary>
        private readonly IArchitectureElement owner = null;
        /// <summary>
        /// Current printable data models hierarchy file.
        /// </summary>
        private string printableDataModelsHierarchyFile = null;

        /// <summary>
        /// Names of the operations.
        /// </summary>
        protected const string _FunctionNamePrintableDataSetContextManager = "PrintableDataSetContextManager";
        /// <summary>
        /// Operation names used only to build assertion messages.
        /// </summary>
        protected const string _FunctionNameRegisterPrintableDataModelFromFile = "RegisterPrintableDataModelFromFile";
        protected const string _FunctionNameRegisterPrintableDataModelFromBuffer = "RegisterPrintableDataModelFromBuffer";
        protected const string _FunctionNameUnregisterPrintableDataModel = "UnregisterPrintableDataModel";
        protected const string _FunctionNameSetPrintableDataModelHierarchy = "SetPrintableDataModelHierarchy";
        protected const string _FunctionNameAddPrintableDataModelPropertiesFromFile = "AddPrintableDataModelPropertiesFromFile";
        protected const string _FunctionNameAddPrintableDataModelPropertiesFromBuffer = "AddPrintableDataModelPropertiesFromBuffer";
        protected const string _FunctionNameAddPrintableDataModelProperties = "AddPrintableDataModelProperties";
        protected const string _FunctionNameAddPrintableDataSetContext = "AddPrintableDataSetContext";
        protected const string _FunctionNameRemovePrintableDataSetContext = "RemovePrintableDataSetContext";
        protected const string _FunctionNameActivatedContext = "ActivatedContext";
        protected const string _FunctionNameActivateContext = "ActivateContext";
        protected const string _FunctionNameRestorePreviousContext = "RestorePreviousContext";
        protected const string _FunctionNameGetDataToPrint = "GetDataToPrint";

        /// <summary>
        /// Names of the parameters.
        /// </summary>
        protected const string _ParameterNameMyOwner = "myOwner";
        /// <summary>
        /// Parameter names used only to build assertion messages.
        /// </summary>
        protected const string _ParameterNameMyKernel = "myKernel";
        protected const string _ParameterNameModelId = "modelId";
        protected const string _ParameterNameContextId = "contextId";
        protected const string _ParameterNameOwner = "owner";
        protected const string _ParameterNameDescriptionFilePath = "descriptionFilePath";
        protected const string _ParameterNamePrintableDataSetContext = "printableDataSetContext";

        /// <summary>
        /// Error messages.
        /// </summary>
        protected const string _ErrorMsgNullParameter = "{0}-{1} : null is not allowed for parameter : \"{2}\".";
        /// <summary>
        /// Message format: type name, operation name, then the parameter or identifier.
        /// </summary>
        protected const string _ErrorMsgNullOrEmptyParameter = "{0}-{1} : null or empty value is not allowed for parameter : \"{2}\".";
        protected const string _ErrorMsgPrintableDataSetIdAlreadyRegistered = "{0}-{1} : a printable data set with this id is already registered : \"{2}\".";
        protected const string _ErrorMsgUnknownPrintableDataSetContext = "{0}-{1} : this printable data set context is unknown: \"{2}\".";
        protected const string _ErrorMsgPrintableDataSetContextAlreadyActive = "{0}-{1} : this printable data set context is already active : \"{2}\".";
        protected const string _ErrorMsgNoMoreActivatedPrintableDataSetContext = "{0}-{1} : there is no more printable data set context to restore.";
        #endregion

        #region Specific operations

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="myOwner">owner of the printable data set context manager.</param>
        /// <param name="myKernel">kernel owning the architecture element.</param>
        public PrintableDataSetContextManager(IArchitectureElement myOwner, IKernel myKernel)
        {
            // Checks are Debug.Assert only, so release builds accept null owner or kernel without
            // complaint.
            Debug.Assert(myOwner != null, String.Format(CultureInfo.InvariantCulture, PrintableDataSetContextManager._ErrorMsgNullParameter, this.GetType().FullName, PrintableDataSetContextManager._FunctionNamePrintableDataSetContextManager, PrintableDataSetContextManager._ParameterNameMyOwner));
            Debug.Assert(myKernel != null, String.Format(CultureInfo.InvariantCulture, PrintableDataSetContextManager._ErrorMsgNullParameter, this.GetType().FullName, PrintableDataSetContextManager._FunctionNamePrintableDataSetContextManager, PrintableDataSetContextManager._ParameterNameMyKernel));
            this.owner = myOwner;
            this.kernel = myKernel;

            // Creation and activation of default printable data set context.
            PrintableDataSetContext context = new PrintableDataSetContext(PrintableDataSetContextManager._DefaultContextId, this.owner, this.kernel);
            // The default context must exist before activation, because ActivateContext ignores
            // unknown ids.
            this.AddPrintableDataSetContext(context);
            // The default context stays at the bottom of the activation stack:
            // RestorePreviousContext never pops the last entry, so ActivatedContext always has a
            // value.
            this.ActivateContext(PrintableDataSetContextManager._DefaultContextId);
        }

        /// <summary>
        /// Add a printable data set context. Assertion in case the context is null.
        /// </summary>
        /// <param name="printableDataSetContext">printable data set context to add.</param>
        private void AddPrintableDataSetContext(PrintableDataSetContext printableDataSetContext)
        {
            Debug.Assert(printableDataSetContext != null, String.Format(CultureInfo.InvariantCulture, PrintableDataSetContextManager._ErrorMsgNullParameter, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameAddPrintableDataSetContext, PrintableDataSetContextManager._ParameterNamePrintableDataSetContext));
            // A duplicate id fails only in debug builds; in release builds Dictionary.Add throws
            // ArgumentException.
            Debug.Assert(!this.printableDataSetContexts.ContainsKey(printableDataSetContext.ContextId), String.Format(CultureInfo.InvariantCulture, PrintableDataSetContextManager._ErrorMsgPrintableDataSetIdAlreadyRegistered, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameAddPrintableDataSetContext, printableDataSetContext.ContextId));
            this.printableDataSetContexts.Add(printableDataSetContext.ContextId, printableDataSetContext);
            // A context added after the hierarchy was set gets the same hierarchy, so all contexts
            // stay consistent.
            if (this.printableDataModelsHierarchyFile != null)
            {
                // Only the hierarchy is copied; properties added earlier through
                // AddPrintableDataModelProperties are not given to later contexts.
                printableDataSetContext.SetPrintableDataModelHierarchy(this.printableDataModelsHierarchyFile);
            }
        }

        /// <summary>
        /// Remove a printable data set context. Assertion in case the context is unknown.
        /// </summary>
        /// <param name="contextId">identifier of the printable data set context to remove.</param>
        private void RemovePrintableDataSetContext(string contextId)
        {
            Debug.Assert(!String.IsNullOrEmpty(contextId), String.Format(CultureInfo.InvariantCulture, PrintableDataSetContextManager._ErrorMsgNullOrEmptyParameter, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameRemovePrintableDataSetContext, PrintableDataSetContextManager._ParameterNameContextId));
            Debug.Assert(this.printableDataSetContexts.ContainsKey(contextId), String.Format(CultureInfo.InvariantCulture, PrintableDataSetContextManager._ErrorMsgUnknownPrintableDataSetContext, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameRemovePrintableDataSetContext, contextId));
            // The activation stack is not updated here, so a removed id left on it would make
            // ActivatedContext throw KeyNotFoundException.
            this.printableDataSetContexts.Remove(contextId);
        }
        #endregion

        #region Manage printable data model

        /// <summary>
        /// Register a printable data model from a file.
        /// </summary>
        /// <remarks>
        /// If the context is unknown, a default context is created instead.
        /// </remarks>
        /// <param name="modelId">printable data model identifier.</param>
        /// <param name="myOwner">printable data model owner.</param>
        /// <param name="descriptionFilePath">file containing the printable data model description.</param>
        /// <param name="contextId">identifier of the printable data set context for this printable data model.</param>
        public void RegisterPrintableDataModelFromFile(string modelId, IDataToPrintProvider myOwner, string descriptionFilePath, string contextId)
        {
            // Argument checks run in debug builds only.
            Debug.Assert(!String.IsNullOrEmpty(modelId), String.Format(CultureInfo.InvariantCulture, PrintableDataSetContextManager._ErrorMsgNullOrEmptyParameter, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameRegisterPrintableDataModelFromFile, PrintableDataSetContextManager._ParameterNameModelId));
            Debug.Assert(myOwner != null, String.Format(CultureInfo.InvariantCulture, PrintableDataSetContextManager._ErrorMsgNullParameter, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameRegisterPrintableDataModelFromFile, PrintableDataSetContextManager._ParameterNameOwner));
            Debug.Assert(!String.IsNullOrEmpty(descriptionFilePath), String.Format(CultureInfo.InvariantCulture, PrintableDataSetContextManager._ErrorMsgNullOrEmptyParameter, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameRegisterPrintableDataModelFromFile, PrintableDataSetContextManager._ParameterNameDescriptionFilePath));
            Debug.Assert(!String.IsNullOrEmpty(contextId), String.Format(CultureInfo.InvariantCulture, PrintableDataSetContextManager._ErrorMsgNullOrEmptyParameter, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameRegisterPrintableDataModelFromFile, PrintableDataSetContextManager._ParameterNameContextId));
            PrintableDataSetContext printableDataSetContext;
            // An unknown context id creates a new context with that same id, not the default one,
            // and the new context is not activated.
            bool recognized = this.printableDataSetContexts.TryGetValue(contextId, out printableDataSetContext);
            if (!recognized)
            {
                printableDataSetContext = new PrintableDataSetContext(contextId, this.owner, this.kernel);
                this.AddPrintableDataSetContext(printableDataSetContext);
            }
            // The model goes only into this context, so it appears in print output only while this
            // context is on top of the stack.
            printableDataSetContext.RegisterPrintableDataModelFromFile(modelId, myOwner, descriptionFilePath);
        }

        /// <summary>
        /// Register a printable data model from a Xml buffer.
        /// </summary>
        /// <remarks>
        /// If the context is unknown, a default context is created instead.
        /// </remarks>
        /// <param name="modelId">printable data model identifier.</param>
        /// <param name="myOwner">printable data model owner.</param>
        /// <param name="descriptionFileBuffer">Xml buffer containing the printable data model description.</param>
        /// <param name="contextId">identifier of the printable data set context for this printable data model.</param>
        public void RegisterPrintableDataModelFromBuffer(string modelId, IDataToPrintProvider myOwner, string descriptionFileBuffer, string contextId)
        {
            Debug.Assert(!String.IsNullOrEmpty(modelId), String.Format(CultureInfo.InvariantCulture, PrintableDataSetContextManager._ErrorMsgNullOrEmptyParameter, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameRegisterPrintableDataModelFromBuffer, PrintableDataSetContextManager._ParameterNameModelId));
            Debug.Assert(myOwner != null, String.Format(CultureInfo.InvariantCulture, PrintableDataSetContextManager._ErrorMsgNullParameter, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameRegisterPrintableDataModelFromBuffer, PrintableDataSetContextManager._ParameterNameOwner));
            Debug.Assert(!String.IsNullOrEmpty(descriptionFileBuffer), String.Format(CultureInfo.InvariantCulture, PrintableDataSetContextManager._ErrorMsgNullOrEmptyParameter, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameRegisterPrintableDataModelFromBuffer, PrintableDataSetContextManager._ParameterNameDescriptionFilePath));
            // The assertion message names the file-registration operation even though this is the
            // buffer overload.
            Debug.Assert(!String.IsNullOrEmpty(contextId), String.Format(CultureInfo.InvariantCulture, PrintableDataSetContextManager._ErrorMsgNullOrEmptyParameter, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameRegisterPrintableDataModelFromFile, PrintableDataSetContextManager._ParameterNameContextId));
            PrintableDataSetContext printableDataSetContext;
            // Same rule as the file overload: an unknown id creates and registers a new context
            // with that id.
            bool recognized = this.printableDataSetContexts.TryGetValue(contextId, out printableDataSetContext);
            if (!recognized)
            {
                printableDataSetContext = new PrintableDataSetContext(contextId, this.owner, this.kernel);
                this.AddPrintableDataSetContext(printableDataSetContext);
            }
            printableDataSetContext.RegisterPrintableDataModelFromBuffer(modelId, myOwner, descriptionFileBuffer);
        }

        /// <summary>
        /// Register a printable data model from a Xml buffer stored in a module.
        /// </summary>
        /// <remarks>
        /// If the context is unknown, a default context is created instead.
        /// </remarks>
        /// <param name="moduleId">identifier of the module holding the description file.</param>
        /// <param name="modelId">printable data model identifier.</param>
        /// <param name="myOwner">printable data model owner.</param>
        /// <param name="descriptionFileBufferFilePath">path of the file containing the printable data model description.</param>
        /// <param name="contextId">identifier of the printable data set context for this printable data model.</param>
        public void RegisterPrintableDataModelFromBuffer(string moduleId, string modelId, IDataToPrintProvider myOwner, string descriptionFileBufferFilePath, string contextId)
        {
            Debug.Assert(!String.IsNullOrEmpty(modelId), String.Format(CultureInfo.InvariantCulture, PrintableDataSetContextManager._ErrorMsgNullOrEmptyParameter, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameRegisterPrintableDataModelFromBuffer, PrintableDataSetContextManager._ParameterNameModelId));
            Debug.Assert(myOwner != null, String.Format(CultureInfo.InvariantCulture, PrintableDataSetContextManager._ErrorMsgNullParameter, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameRegisterPrintableDataModelFromBuffer, PrintableDataSetContextManager._ParameterNameOwner));
            Debug.Assert(!String.IsNullOrEmpty(descriptionFileBufferFilePath), String.Format(CultureInfo.InvariantCulture, PrintableDataSetContextManager._ErrorMsgNullOrEmptyParameter, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameRegisterPrintableDataModelFromBuffer, PrintableDataSetContextManager._ParameterNameDescriptionFilePath));
            // Context ids follow the same create-if-unknown rule as the other registration
            // overloads.
            Debug.Assert(!String.IsNullOrEmpty(contextId), String.Format(CultureInfo.InvariantCulture, PrintableDataSetContextManager._ErrorMsgNullOrEmptyParameter, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameRegisterPrintableDataModelFromFile, PrintableDataSetContextManager._ParameterNameContextId));
            PrintableDataSetContext printableDataSetContext;
            bool recognized = this.printableDataSetContexts.TryGetValue(contextId, out printableDataSetContext);
            if (!recognized)
            {
                printableDataSetContext = new PrintableDataSetContext(contextId, this.owner, this.kernel);
                this.AddPrintableDataSetContext(printableDataSetContext);
            }
            // The module id is passed on unchecked; it is not asserted here.
            printableDataSetContext.RegisterPrintableDataModelFromBuffer(moduleId, modelId, myOwner, descriptionFileBufferFilePath);
        }

        /// <summary>
        /// Unregister a printable data model.
        /// </summary>
        /// <param name="modelId">printable data model identifier.</param>
        public void UnregisterPrintableDataModel(string modelId)
        {
            Debug.Assert(!String.IsNullOrEmpty(modelId), String.Format(CultureInfo.InvariantCulture, PrintableDataSetContextManager._ErrorMsgNullOrEmptyParameter, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameUnregisterPrintableDataModel, PrintableDataSetContextManager._ParameterNameModelId));
            // Removes the model from every context that holds it; a model held by none is silently
            // ignored.
            foreach (PrintableDataSetContext context in this.printableDataSetContexts.Values)
            {
                if (context.HasPrintableDataModel(modelId))
                {
                    // The inner call changes the model set of a context, not the context
                    // dictionary, so this enumeration stays valid.
                    this.UnregisterPrintableDataModel(modelId, context.ContextId);
                }
            }
        }

        /// <summary>
        /// Unregister a printable data model. Assertion in case the identifier or the context are unknown.
        /// </summary>
        /// <param name="modelId">printable data model identifier.</param>
        /// <param name="contextId">identifier of the printable data set context where to find this printable data model.</param>
        public void UnregisterPrintableDataModel(string modelId, string contextId)
        {
            Debug.Assert(!String.IsNullOrEmpty(modelId), String.Format(CultureInfo.InvariantCulture, PrintableDataSetContextManager._ErrorMsgNullOrEmptyParameter, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameUnregisterPrintableDataModel, PrintableDataSetContextManager._ParameterNameModelId));
            Debug.Assert(!String.IsNullOrEmpty(contextId), String.Format(CultureInfo.InvariantCulture, PrintableDataSetContextManager._ErrorMsgNullOrEmptyParameter, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameUnregisterPrintableDataModel, PrintableDataSetContextManager._ParameterNameContextId));
            // The message argument is the parameter name, not the actual id.
            Debug.Assert(this.printableDataSetContexts.ContainsKey(contextId), String.Format(CultureInfo.InvariantCulture, PrintableDataSetContextManager._ErrorMsgUnknownPrintableDataSetContext, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameUnregisterPrintableDataModel, PrintableDataSetContextManager._ParameterNameContextId));

            // Indexing throws KeyNotFoundException for an unknown id in release builds.
            PrintableDataSetContext printableDataSetContext = this.printableDataSetContexts[contextId];
            printableDataSetContext.UnregisterPrintableDataModel(modelId);
        }

        /// <summary>
        /// Define the printable data model hierarchy.
        /// </summary>
        /// <param name="descriptionFilePath">file containing the printable data model hierarchy description.</param>
        public void SetPrintableDataModelHierarchy(string descriptionFilePath)
        {
            Debug.Assert(!String.IsNullOrEmpty(descriptionFilePath), String.Format(CultureInfo.InvariantCulture, PrintableDataSetContextManager._ErrorMsgNullOrEmptyParameter, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameSetPrintableDataModelHierarchy, PrintableDataSetContextManager._ParameterNameDescriptionFilePath));
            // Stored so contexts created later receive the same hierarchy in
            // AddPrintableDataSetContext.
            this.printableDataModelsHierarchyFile = descriptionFilePath;
            foreach (PrintableDataSetContext context in this.printableDataSetContexts.Values)
            {
                context.SetPrintableDataModelHierarchy(descriptionFilePath);
            }
        }

        /// <summary>
        /// Add printable data model properties.
        /// </summary>
        /// <param name="descriptionFilePath">file containing the printable data model list with the properties to add.</param>
        public void AddPrintableDataModelPropertiesFromFile(string descriptionFilePath)
        {
            Debug.Assert(!String.IsNullOrEmpty(descriptionFilePath), String.Format(CultureInfo.InvariantCulture, PrintableDataSetContextManager._ErrorMsgNullOrEmptyParameter, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameAddPrintableDataModelPropertiesFromFile, PrintableDataSetContextManager._ParameterNameDescriptionFilePath));
            // Applied only to contexts that exist now; contexts created later do not get these
            // properties.
            foreach (PrintableDataSetContext context in this.printableDataSetContexts.Values)
            {
                context.AddPrintableDataModelPropertiesFromFile(descriptionFilePath);
            }
        }

        /// <summary>
        /// Add printable data model properties.
        /// </summary>
        /// <param name="descriptionBuffer">Xml buffer containing the printable data model list with the properties to add.</param>
        public void AddPrintableDataModelPropertiesFromBuffer(string descriptionBuffer)
        {
            Debug.Assert(!String.IsNullOrEmpty(descriptionBuffer), String.Format(CultureInfo.InvariantCulture, PrintableDataSetContextManager._ErrorMsgNullOrEmptyParameter, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameAddPrintableDataModelPropertiesFromBuffer, PrintableDataSetContextManager._ParameterNameDescriptionFilePath));
            foreach (PrintableDataSetContext context in this.printableDataSetContexts.Values)
            {
                context.AddPrintableDataModelPropertiesFromBuffer(descriptionBuffer);
            }
        }
        #endregion

        #region Manage access cache

        /// <summary>
        /// Returns the current printable data set context.
        /// </summary>
        public PrintableDataSetContext ActivatedContext
        {
            // Returns null, after a Debug.Fail, only if the stack is empty, which the constructor
            // and RestorePreviousContext prevent.
            get
            {
                PrintableDataSetContext result = null;
                int elementsCount = this.activatedContexts.Count;
                if (elementsCount > 0)
                {
                    // The id on top is looked up again; a context removed while still on the stack
                    // throws KeyNotFoundException.
                    result = this.printableDataSetContexts[this.activatedContexts.Peek()];
                }
                else
                {
                    Debug.Fail(String.Format(PrintableDataSetContextManager._ErrorMsgNoMoreActivatedPrintableDataSetContext, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameActivatedContext));
                }
                return result;
            }
        }

        /// <summary>
        /// Activate a context. Assertion in case it is unknown.
        /// </summary>
        /// <param name="contextId">context identifier.</param>
        public void ActivateContext(string contextId)
        {
            // Pushing an id that is already on top is allowed, so repeated activations each need
            // their own restore.
            Debug.Assert(!String.IsNullOrEmpty(contextId), String.Format(PrintableDataSetContextManager._ErrorMsgNullOrEmptyParameter, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameActivateContext, contextId));
            bool recognized = this.printableDataSetContexts.ContainsKey(contextId);
            if (recognized)
            {
                // Activations nest: each push must be matched by one RestorePreviousContext to
                // return to the earlier context.
                this.activatedContexts.Push(contextId);
            }
            else
            {
                // An unknown id leaves the stack unchanged in release builds, so the previous
                // context stays current.
                Debug.Fail(String.Format(PrintableDataSetContextManager._ErrorMsgUnknownPrintableDataSetContext, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameActivateContext, contextId));
            }
        }

        /// <summary>
        /// Restore the previous printable data set context.
        /// </summary>
        public void RestorePreviousContext()
        {
            int elementsCount = this.activatedContexts.Count;
            // Greater than 1 keeps the default context that the constructor pushed; popping it
            // would leave no active context.
            if (elementsCount > 1)
            {
                this.activatedContexts.Pop();
            }
            else
            {
                Debug.Fail(String.Format(PrintableDataSetContextManager._ErrorMsgNoMoreActivatedPrintableDataSetContext, this.GetType().FullName, PrintableDataSetContextManager._FunctionNameRestorePreviousContext));
            }
        }
        #endregion

        #region Get printable data to print

        /// <summary>
        /// Returns the printable data to print (Xml formatted string).
        /// </summary>
        /// <returns>a Xml formatted string containing the list of data to print.</returns>
        public string GetDataToPrint()
        {
            // Used only when no context is active.
            string result = PrintableDataSetContextManager._GetDataToPrintEmptyReturnXmlFormat;
            PrintableDataSetContext printableDataSetContext = this.ActivatedContext;
            if (printableDataSetContext != null)
            {
                // Same context as the one read through ActivatedContext just above.
                result = this.printableDataSetContexts[this.activatedContexts.Peek()].GetDataToPrint();
            }
            return result;
        }
        #endregion
    }
    #endregion
}
