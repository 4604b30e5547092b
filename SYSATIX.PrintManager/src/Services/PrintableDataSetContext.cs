/*
 * Keeps a registry of printable data sets keyed by id, plus an index of the sets that have no
 * parent, and turns the enabled root sets into one XML print payload. Model, hierarchy and
 * restriction documents arrive as XML from a file or a string, are schema-validated, and are
 * parsed by the nested node readers, which create, reuse and link sets through this context. A
 * hierarchy load clears all parent links before rebuilding them, and it may create sets that a
 * later model load fills in. Restrictions are applied to the sets already registered and kept for
 * models registered later.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Globalization;
using System.Diagnostics;
using System.IO;

using SYSATIX.PrintManager.Architecture;

using ArchitectureLayer.Architecture;

using Tools.Xml;

namespace SYSATIX.PrintManager.Services
{
    /// <summary>
    /// One registry per context id; the nested loader classes below reach its private members to
    /// create, index and link the sets they read.
    /// </summary>
    public class PrintableDataSetContext
    {
        /// <summary>
        /// Initial capacity, in characters, of the builder that collects the print payload; the
        /// builder grows past it when the sets produce more text.
        /// </summary>
        private const int _DatasToPrintStringDefaultLength = 4096;
        /// <summary>
        /// Relative schema paths, each turned into an absolute path by
        /// kernel.GetFullAbsoluteDataPath before a validating reader is built: the first checks
        /// model documents, the next hierarchy documents, the third restriction (properties)
        /// documents.
        /// </summary>
        private const string _ModelDefinitionXmlValidationSchemaName = ".\\data\\Schemas\\CommonFmk\\CommonDomain\\PrintManager\\CD.PrintManager.ModelSchema.xsd";
        private const string _ModelsHierarchyXmlValidationSchemaName = ".\\data\\Schemas\\CommonFmk\\CommonDomain\\PrintManager\\CD.PrintManager.ModelsHierarchySchema.xsd";
        private const string _ModelsPropertiesXmlValidationSchemaName = ".\\data\\Schemas\\CommonFmk\\CommonDomain\\PrintManager\\CD.PrintManager.ModelsRestrictionSchema.xsd";

        /// <summary>
        /// Name of the element written around the copied stylesheet at the end of the payload.
        /// </summary>
        public const string _GetDataToPrintReturnXmlDataToPrintElementName = "DataToPrint";
        /// <summary>
        /// Outer wrapper for the payload; {0} receives the concatenated set output followed by the
        /// wrapped stylesheet.
        /// </summary>
        private const string _GetDataToPrintReturnXmlFormat = "<GetDatasToPrintRet>{0}</GetDatasToPrintRet>";
        /// <summary>
        /// Schema the finished payload is read against at the end of GetDataToPrint.
        /// </summary>
        private const string _GetDataToPrintReturnXmlValidationSchemaName = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\Internal\\App\\GetDataToPrintRet.xsd";

        /// <summary>
        /// Stylesheet whose xsl:stylesheet element is copied, with its whole subtree, into the
        /// payload.
        /// </summary>
        private const string _GetDataToPrintDtmStyleForCompleteDocument = ".\\data\\Xsl\\DTMStyleForCompleteDocument.xsl";

        /// <summary>
        /// Method and parameter names that only feed the diagnostic texts below; in each text {0}
        /// is the runtime type name, {1} the method and {2} a parameter name or a set id.
        /// </summary>
        protected const string _FunctionNamePrintableDataSetContext = "PrintableDataSetContext";
        protected const string _FunctionNameRegisterPrintableDataModelFromFile = "RegisterPrintableDataModelFromFile";
        protected const string _FunctionNameRegisterPrintableDataModelFromBuffer = "RegisterPrintableDataModelFromBuffer";
        protected const string _FunctionNameRegisterPrintableDataModel = "RegisterPrintableDataModel";
        protected const string _FunctionNameUnregisterPrintableDataModel = "UnregisterPrintableDataModel";
        protected const string _FunctionNameHasPrintableDataModel = "HasPrintableDataModel";
        protected const string _FunctionNameSetPrintableDataModelHierarchy = "SetPrintableDataModelHierarchy";
        protected const string _FunctionNameAddPrintableDataModelPropertiesFromFile = "AddPrintableDataModelPropertiesFromFile";
        protected const string _FunctionNameAddPrintableDataModelPropertiesFromBuffer = "AddPrintableDataModelPropertiesFromBuffer";
        protected const string _FunctionNameAddPrintableDataModelProperties = "AddPrintableDataModelProperties";
        protected const string _FunctionNameSetPrintableDataSetParent = "SetPrintableDataSetParent";
        protected const string _FunctionNameInitializePrintableDataSet = "InitializePrintableDataSet";
        protected const string _FunctionNameAddPrintableDataSet = "AddPrintableDataSet";
        protected const string _FunctionNameRemovePrintableDataSet = "RemovePrintableDataSet";

        protected const string _ParameterNameMyOwner = "myOwner";
        protected const string _ParameterNameMyKernel = "myKernel";
        protected const string _ParameterNameModelId = "modelId";
        protected const string _ParameterNameOwner = "owner";
        protected const string _ParameterNameDescriptionFilePath = "descriptionFilePath";
        protected const string _ParameterNameChild = "child";
        protected const string _ParameterNamePrintableDataSet = "printableDataSet";

        /// <summary>
        /// Format strings for Debug.Assert and Debug.Fail messages. Those calls are compiled only
        /// in builds that define DEBUG, so in release builds the checks they carry do not run and
        /// the code after them receives the input unchecked.
        /// </summary>
        protected const string _ErrorMsgNullParameter = "{0}-{1} : null is not allowed for parameter : \"{2}\".";
        protected const string _ErrorMsgNullOrEmptyParameter = "{0}-{1} : null or empty value is not allowed for parameter : \"{2}\".";
        protected const string _ErrorMsgCanNotRegisterPrintableDataModelXmlDescription = "{0}-{1} : can't register the printable data model xml description : \"{2}\".";
        protected const string _ErrorMsgPrintableDataSetIdAlreadyRegistered = "{0}-{1} : a printable data set with this id is already registered : \"{2}\".";
        protected const string _ErrorMsgCanNotUnregisterUnregisteredPrintableDataSet = "{0}-{1} : can't unregister this not registered printable data set : \"{2}\".";
        protected const string _ErrorMsgUnknownPrintableDataSet = "{0}-{1} : this printable data set is unknown: \"{2}\".";
        protected const string _ErrorMsgPrintableDataSetNotRegistered = "{0}-{1} : this printable data set is not registered : \"{2}\".";
        protected const string _ErrorMsgErrorWhileLoadingModelFile = "{0}-{1} : an error appears while loading this model file : \"{2}\".";
        protected const string _ErrorMsgErrorWhileLoadingHierarchy = "{0}-{1} : an error appears while loading hierarchy.";
        protected const string _ErrorMsgErrorWhileLoadingHierarchyFile = "{0}-{1} : an error appears while loading this hierarchy file : \"{2}\".";
        protected const string _ErrorMsgErrorWhileLoadingPropertiesFile = "{0}-{1} : an error appears while loading this properties file : \"{2}\".";
        protected const string _ErrorMsgErrorWhileLoadingProperties = "{0}-{1} : an error appears while loading properties.";

        #region Properties

        /// <summary>
        /// Returns a new list on each call, so adding to or removing from it leaves the root index
        /// untouched; the order follows the dictionary's enumeration.
        /// </summary>
        public IList<PrintableDataSet> RootPrintableDataSetList
        {
            get
            {
                return new List<PrintableDataSet>(rootPrintableDataSets.Values);
            }
        }

        public string ContextId
        {
            get
            {
                return contextId;
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// Supplies absolute data paths and the FilesManager that builds validating readers; every
        /// document load and GetDataToPrint go through it.
        /// </summary>
        private readonly IKernel kernel = null;
        /// <summary>
        /// Cast to PrintManagerBrick by the moduleId overload of
        /// RegisterPrintableDataModelFromBuffer, which uses its isolated-storage helpers.
        /// </summary>
        private readonly IArchitectureElement owner = null;
        private readonly string contextId = null;

        /// <summary>
        /// Index invariant kept by AddPrintableDataSet, RemovePrintableDataSet,
        /// SetPrintableDataSetParent and ResetPrintableDataSetParent: printableDataSets holds every
        /// indexed set by Id, and rootPrintableDataSets holds the ones whose Parent is null.
        /// GetDataToPrint starts from the roots.
        /// </summary>
        private readonly Dictionary<string, PrintableDataSet> rootPrintableDataSets = new Dictionary<string, PrintableDataSet>();
        private readonly Dictionary<string, PrintableDataSet> printableDataSets = new Dictionary<string, PrintableDataSet>();

        /// <summary>
        /// Merged result of all restriction documents loaded so far; RegisterPrintableDataModel
        /// applies it to each newly read set, so a restriction loaded before its model still takes
        /// effect.
        /// </summary>
        private readonly PrintableDataSetsProperties printableDataSetsProperties = new PrintableDataSetsProperties();

        #endregion

        #region Constructors

        /// <summary>
        /// Stores the collaborators; the arguments are checked only by debug assertions.
        /// </summary>
        public PrintableDataSetContext( string myContextId, IArchitectureElement myOwner, IKernel myKernel )
        {
            Debug.Assert(!String.IsNullOrEmpty(myContextId), String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullOrEmptyParameter, GetType().FullName, _FunctionNamePrintableDataSetContext, _ParameterNameMyOwner));
            Debug.Assert(myOwner != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNamePrintableDataSetContext, _ParameterNameMyOwner));
            Debug.Assert(myKernel != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNamePrintableDataSetContext, _ParameterNameMyKernel));

            contextId = myContextId;
            owner = myOwner;

            kernel = myKernel;
        }

        #endregion

        #region Values initialization methods

        /// <summary>
        /// New sets start enabled, and a restriction document can switch them off later. The nested
        /// loaders call this for the sets they create.
        /// </summary>
        private void InitializePrintableDataSet( PrintableDataSet printableDataSet )
        {
            Debug.Assert(printableDataSet != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameInitializePrintableDataSet, _ParameterNamePrintableDataSet));

            printableDataSet.IsEnabled = true;
        }

        #endregion

        #region PrintableDataSet management methods

        /// <summary>
        /// Indexes a set by Id and, when it has no parent, also as a root. A duplicate Id makes
        /// Dictionary.Add throw ArgumentException, also in release builds, where the assertion is
        /// absent.
        /// </summary>
        private void AddPrintableDataSet( PrintableDataSet printableDataSet )
        {
            Debug.Assert(printableDataSet != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameAddPrintableDataSet, _ParameterNamePrintableDataSet));
            Debug.Assert(!printableDataSets.ContainsKey(printableDataSet.Id), String.Format(CultureInfo.InvariantCulture, _ErrorMsgPrintableDataSetIdAlreadyRegistered, GetType().FullName, _FunctionNameAddPrintableDataSet, printableDataSet.Id));

            printableDataSets.Add(printableDataSet.Id, printableDataSet);

            if (printableDataSet.Parent == null)
            {
                rootPrintableDataSets.Add(printableDataSet.Id, printableDataSet);
            }
        }

        /// <summary>
        /// Drops a set from both indexes. Dictionary.Remove returns false for an absent key, so an
        /// unknown set leaves both indexes unchanged instead of throwing. Parent and child links
        /// are not touched here; UnregisterPrintableDataModel detaches them first.
        /// </summary>
        private void RemovePrintableDataSet( PrintableDataSet printableDataSet )
        {
            Debug.Assert(printableDataSet != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameRemovePrintableDataSet, _ParameterNamePrintableDataSet));
            Debug.Assert(printableDataSets.ContainsKey(printableDataSet.Id), String.Format(CultureInfo.InvariantCulture, _ErrorMsgUnknownPrintableDataSet, GetType().FullName, _FunctionNameRemovePrintableDataSet, printableDataSet.Id));

            if (rootPrintableDataSets.ContainsKey(printableDataSet.Id))
            {
                rootPrintableDataSets.Remove(printableDataSet.Id);
            }

            printableDataSets.Remove(printableDataSet.Id);
        }

        #endregion

        #region Model registration methods

        /// <summary>
        /// Opens the model file with a schema-validating reader and hands it to
        /// RegisterPrintableDataModel; the finally block closes the reader whether registration
        /// succeeds or throws.
        /// </summary>
        public void RegisterPrintableDataModelFromFile( string modelId, IDataToPrintProvider myOwner, String descriptionFilePath )
        {
            XmlReader xmlReader = null;

            try
            {
                Debug.Assert(!String.IsNullOrEmpty(modelId), String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullOrEmptyParameter, GetType().FullName, _FunctionNameRegisterPrintableDataModelFromFile, _ParameterNameModelId));
                Debug.Assert(myOwner != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameRegisterPrintableDataModelFromFile, _ParameterNameOwner));
                Debug.Assert(!String.IsNullOrEmpty(descriptionFilePath), String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullOrEmptyParameter, GetType().FullName, _FunctionNameRegisterPrintableDataModelFromFile, _ParameterNameDescriptionFilePath));

                // A set with this id may already exist, for instance one created by a hierarchy
                // document before its model arrived. It is reused, and the assertion requires only
                // that its IsRegistered flag is false.
                PrintableDataSet existingPrintableDataSet = GetPrintableDataSet(modelId);
                if (existingPrintableDataSet != null)
                {
                    Debug.Assert(!existingPrintableDataSet.IsRegistered, String.Format(CultureInfo.InvariantCulture, _ErrorMsgPrintableDataSetIdAlreadyRegistered, GetType().FullName, _FunctionNameRegisterPrintableDataModelFromFile, modelId));
                }

                // Collects validation results while the model is read; RegisterPrintableDataModel
                // checks IsValid after parsing to decide whether a new set is added. UserMessage
                // is set to a text naming the file.
                ValidationEventHandlerState validationState = new ValidationEventHandlerState();
                validationState.UserMessage = String.Format(CultureInfo.InvariantCulture, _ErrorMsgErrorWhileLoadingModelFile, GetType().FullName, _FunctionNameRegisterPrintableDataModelFromFile, descriptionFilePath);

                string[] schemaPathArray = new string[] {
                    kernel.GetFullAbsoluteDataPath(null, _ModelDefinitionXmlValidationSchemaName)
                };

                // Comments and insignificant whitespace are skipped so the node loaders meet only
                // elements and text; FilesManager then adds the schema and the validation handler
                // to these settings.
                XmlReaderSettings xmlReaderSettings = new XmlReaderSettings()
                {
                    IgnoreComments = true,
                    IgnoreWhitespace = true
                };

                xmlReaderSettings = kernel.FilesManager.BuildXmlReaderSettings(xmlReaderSettings, validationState.ValidationEventHandler, schemaPathArray);
                xmlReader = kernel.FilesManager.BuildXmlReader(descriptionFilePath, xmlReaderSettings);

                // The reader has not been advanced yet; RegisterPrintableDataModel searches
                // forward for the model element itself.
                RegisterPrintableDataModel(modelId, myOwner, xmlReader, validationState);
            }
            finally
            {
                if (xmlReader != null)
                {
                    xmlReader.Close();
                }
            }
        }

        /// <summary>
        /// Follows the same path as the file variant, except that the model text is parsed directly
        /// through Reading.CreateXmlReader with the same schema and handler.
        /// </summary>
        public void RegisterPrintableDataModelFromBuffer( string modelId, IDataToPrintProvider myOwner, string descriptionFileBuffer )
        {
            Debug.Assert(!String.IsNullOrEmpty(modelId), String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullOrEmptyParameter, GetType().FullName, _FunctionNameRegisterPrintableDataModelFromBuffer, _ParameterNameModelId));
            Debug.Assert(myOwner != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameRegisterPrintableDataModelFromBuffer, _ParameterNameOwner));
            Debug.Assert(!String.IsNullOrEmpty(descriptionFileBuffer), String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullOrEmptyParameter, GetType().FullName, _FunctionNameRegisterPrintableDataModelFromBuffer, _ParameterNameDescriptionFilePath));

            PrintableDataSet existingPrintableDataSet = GetPrintableDataSet(modelId);
            if (existingPrintableDataSet != null)
            {
                Debug.Assert(!existingPrintableDataSet.IsRegistered, String.Format(CultureInfo.InvariantCulture, _ErrorMsgPrintableDataSetIdAlreadyRegistered, GetType().FullName, _FunctionNameRegisterPrintableDataModelFromBuffer, modelId));
            }

            ValidationEventHandlerState validationState = new ValidationEventHandlerState();
            validationState.UserMessage = String.Format(CultureInfo.InvariantCulture, _ErrorMsgErrorWhileLoadingModelFile, GetType().FullName, _FunctionNameRegisterPrintableDataModelFromBuffer, descriptionFileBuffer);

            string[] schemaPathArray = new string[] {
                kernel.GetFullAbsoluteDataPath(null, _ModelDefinitionXmlValidationSchemaName)
            };

            XmlReader xmlReader = Reading.CreateXmlReader(descriptionFileBuffer, true, true, validationState.ValidationEventHandler, schemaPathArray);

            RegisterPrintableDataModel(modelId, myOwner, xmlReader, validationState);
        }

        /// <summary>
        /// Register a file in the isolated storage with a module Id tag
        /// </summary>
        /// <param name="moduleId">The id of the module</param>
        /// <param name="modelId">The id of the model</param>
        /// <param name="myOwner">The owner of the model</param>
        /// <param name="descriptionFileBufferFilePath">The name of the file description</param>
        public void RegisterPrintableDataModelFromBuffer( string moduleId, string modelId, IDataToPrintProvider myOwner, string descriptionFileBufferFilePath )
        {
            Debug.Assert(!String.IsNullOrEmpty(modelId), String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullOrEmptyParameter, GetType().FullName, _FunctionNameRegisterPrintableDataModelFromBuffer, _ParameterNameModelId));
            Debug.Assert(myOwner != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameRegisterPrintableDataModelFromBuffer, _ParameterNameOwner));
            Debug.Assert(!String.IsNullOrEmpty(descriptionFileBufferFilePath), String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullOrEmptyParameter, GetType().FullName, _FunctionNameRegisterPrintableDataModelFromBuffer, _ParameterNameDescriptionFilePath));

            // Same duplicate check as the other overloads: an existing set with this id must not
            // be flagged IsRegistered.
            PrintableDataSet existingPrintableDataSet = GetPrintableDataSet(modelId);
            if (existingPrintableDataSet != null)
            {
                Debug.Assert(!existingPrintableDataSet.IsRegistered, String.Format(CultureInfo.InvariantCulture, _ErrorMsgPrintableDataSetIdAlreadyRegistered, GetType().FullName, _FunctionNameRegisterPrintableDataModelFromBuffer, modelId));
            }

            // Get the schema path
            string schemaPath = kernel.GetFullAbsoluteDataPath(null, _ModelDefinitionXmlValidationSchemaName);

            // Build the error message
            const string validationErrorMessage = "Model file {0} is not valid against the schema {1}";
            // The message names the file and the schema path and is passed on to
            // CheckAndUpdateModuleId; it is formatted with the current culture, unlike the other
            // messages in this class.
            string errorMessage = string.Format(validationErrorMessage, descriptionFileBufferFilePath, schemaPath);

            string tempFileName = null;
            // When the owner is not a PrintManagerBrick, brick is null and the method returns
            // without reading or registering anything, and without raising an error.
            PrintManagerBrick brick = owner as PrintManagerBrick;

            XmlReader xmlReader = null;

            if (brick != null)
            {
                // CheckAndUpdateModuleId returns the reader for the model and, through
                // tempFileName, a temporary isolated-storage file to delete afterwards. The model
                // is registered through the overload without a validation state, so no IsValid
                // check is made and the set is added whenever its root element is found.
                try
                {
                    // Get the xmlReader
                    xmlReader = brick.CheckAndUpdateModuleId(moduleId, descriptionFileBufferFilePath, schemaPath, errorMessage, out tempFileName);

                    // Register the model
                    RegisterPrintableDataModel(modelId, myOwner, xmlReader);
                }
                finally
                {
                    // Close the reader
                    if (xmlReader != null)
                    {
                        // The reader is closed before the temporary file is deleted, so nothing
                        // still reads from that file when it is removed; both steps run even when
                        // registration throws.
                        xmlReader.Close();
                    }

                    // Delete the temporary file
                    if (tempFileName != null)
                    {
                        brick.DeleteIsolatedStorageFile(tempFileName);
                    }
                }
            }
        }

        /// <summary>
        /// Passing null for the state means the read set is treated as valid.
        /// </summary>
        protected void RegisterPrintableDataModel( string modelId, IDataToPrintProvider theOwner, XmlReader xmlReader )
        {
            RegisterPrintableDataModel(modelId, theOwner, xmlReader, null);
        }

        protected void RegisterPrintableDataModel( string modelId, IDataToPrintProvider theOwner, XmlReader xmlReader, ValidationEventHandlerState xmlValidationState )
        {
            // Advances to the first PrintableDatasModel element ahead of the reader. If there is
            // none, nothing is registered, and only a debug build reports it.
            bool isReadingSuccessful = xmlReader.ReadToFollowing(ModelXmlLoader._NodeName);
            if( isReadingSuccessful )
            {
                // Read config file
                ModelXmlLoader printableDatasModelReader = new ModelXmlLoader(modelId, this, theOwner);
                // The loader reuses an existing set with modelId or creates a new enabled one,
                // attaches the root group read from the document, and returns the set.
                PrintableDataSet printableDataSet = (PrintableDataSet)printableDatasModelReader.Read(xmlReader);

                // Stored restrictions are applied before the set is indexed, so a model loaded
                // after its restriction document comes up already restricted.
                printableDataSetsProperties.ApplyTo(printableDataSet);

                bool isNewModelAvailable = true;

                // Validation runs while the loader reads, so IsValid is checked only here, after
                // Read has consumed the element.
                if (xmlValidationState != null)
                {
                    isNewModelAvailable = xmlValidationState.IsValid;
                }

                // A set already indexed, such as one created by a hierarchy document, has been
                // updated in place by the loader and is not added again. A new set that failed
                // validation is not indexed, while an existing set keeps what the loader assigned.
                if( isNewModelAvailable )
                {
                    // Register read element
                    if( !printableDataSets.ContainsKey(printableDataSet.Id) )
                    {
                        AddPrintableDataSet(printableDataSet);
                    }
                }
            }
            else
            {
                 Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotRegisterPrintableDataModelXmlDescription, GetType().FullName, _FunctionNameRegisterPrintableDataModel, modelId));
            }
        }

        /// <summary>
        /// Detaches and removes a set. A set placed by the hierarchy is the exception: it stays
        /// indexed and keeps its place in the tree, and only loses its model content.
        /// </summary>
        public void UnregisterPrintableDataModel( string modelId )
        {
            Debug.Assert(!String.IsNullOrEmpty(modelId), String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullOrEmptyParameter, GetType().FullName, _FunctionNameUnregisterPrintableDataModel, _ParameterNameModelId));

            PrintableDataSet printableDataSet = GetPrintableDataSet(modelId);
            if (printableDataSet != null)
            {
                // Example: hierarchy-created set M, with a model registered later, is
                // unregistered. M keeps its parent, its children and its default root group,
                // RegisteredRootPrintableDataGroup becomes null, and HasPrintableDataModel for M
                // still returns true.
                if (printableDataSet.InHierarchy)
                {
                    printableDataSet.RegisteredRootPrintableDataGroup = null;
                }
                else
                {
                    // Outside the hierarchy, the set is detached from its parent and its listed
                    // children are detached from it, which turns those children into roots; then
                    // the set leaves both indexes.
                    ResetPrintableDataSetParent(printableDataSet);

                    IList<PrintableDataSet> childs = printableDataSet.Childs;
                    int childCount = childs.Count;
                    for (int childIndex = 0; childIndex < childCount; childIndex++)
                    {
                        ResetPrintableDataSetParent(childs[childIndex]);
                    }

                    RemovePrintableDataSet(printableDataSet);
                }
            }
            else
            {
                // An unknown id is reported only in debug builds; in release builds the call does
                // nothing.
                Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotUnregisterUnregisteredPrintableDataSet, GetType().FullName, _FunctionNameUnregisterPrintableDataModel, modelId));
            }
        }

        /// <summary>
        /// True for any indexed set, including one that exists only because a hierarchy document
        /// named it and whose model was never registered.
        /// </summary>
        public bool HasPrintableDataModel( string modelId )
        {
            Debug.Assert(!String.IsNullOrEmpty(modelId), String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullOrEmptyParameter, GetType().FullName, _FunctionNameHasPrintableDataModel, _ParameterNameModelId));

            bool hasIt = false;

            PrintableDataSet printableDataSet = GetPrintableDataSet(modelId);
            if( printableDataSet != null )
            {
                hasIt = true;
            }

            return hasIt;
        }

        #endregion

        #region Model hierarchy configuration methods

        /// <summary>
        /// Opens the hierarchy file with a reader validated against the hierarchy schema, using the
        /// FilesManager overload that takes one schema path, and rebuilds the hierarchy from it;
        /// the reader is closed in finally.
        /// </summary>
        public void SetPrintableDataModelHierarchy( string descriptionFilePath )
        {
            XmlReader xmlReader = null;

            try
            {
                Debug.Assert(!String.IsNullOrEmpty(descriptionFilePath), String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullOrEmptyParameter, GetType().FullName, _FunctionNameSetPrintableDataModelHierarchy, _ParameterNameDescriptionFilePath));

                ValidationEventHandlerState validationState = new ValidationEventHandlerState();
                validationState.UserMessage = String.Format(CultureInfo.InvariantCulture, _ErrorMsgErrorWhileLoadingHierarchyFile, GetType().FullName, _FunctionNameSetPrintableDataModelHierarchy, descriptionFilePath);

                string[] schemaPathArray = new string[] {
                    kernel.GetFullAbsoluteDataPath(null, _ModelsHierarchyXmlValidationSchemaName)
                };

                XmlReaderSettings xmlReaderSettings = null;
                if (kernel != null)
                {
                    xmlReaderSettings = kernel.FilesManager.BuildXmlReaderSettings(schemaPathArray[0], validationState.ValidationEventHandler);
                    xmlReader = kernel.FilesManager.BuildXmlReader(descriptionFilePath, xmlReaderSettings);
                }

                SetPrintableDataModelHierarchy(xmlReader, validationState);
            }
            finally
            {
                if (xmlReader != null)
                {
                    xmlReader.Close();
                }
            }
        }
        
        /// <summary>
        /// Same as the overload below, without a validation state.
        /// </summary>
        protected void SetPrintableDataModelHierarchy( XmlReader xmlReader )
        {
            SetPrintableDataModelHierarchy(xmlReader, null);
        }

        /// <summary>
        /// Replaces the hierarchy rather than merging into it. Every parent link is cleared first,
        /// so a document without a PrintableDatasModelsHierarchy element leaves all sets as roots.
        /// HierarchyXmlLoader then recreates the links through SetPrintableDataSetParent.
        /// </summary>
        protected void SetPrintableDataModelHierarchy( XmlReader xmlReader, ValidationEventHandlerState xmlValidationState )
        {
            ResetPrintableDataModelHierarchy();

            if (xmlReader.ReadToFollowing(HierarchyXmlLoader._NodeName))
            {
                HierarchyXmlLoader printableDatasModelsHierarchyLoader = new HierarchyXmlLoader(this);
                printableDatasModelsHierarchyLoader.Read(xmlReader);
            }
            else
            {
                Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgErrorWhileLoadingHierarchy, GetType().FullName, _FunctionNameSetPrintableDataModelHierarchy));
            }
        }

        /// <summary>
        /// Detaches each set that has a parent, which moves it into rootPrintableDataSets, and
        /// clears InHierarchy on every set. The loop enumerates printableDataSets while changing
        /// only rootPrintableDataSets, so the enumeration stays valid. A
        /// DefaultRootPrintableDataGroup set by an earlier hierarchy is left as it was.
        /// </summary>
        protected void ResetPrintableDataModelHierarchy()
        {
            foreach (PrintableDataSet printableDataSet in printableDataSets.Values)
            {
                ResetPrintableDataSetParent(printableDataSet);
                printableDataSet.InHierarchy = false;
            }
        }

        #endregion

        #region Model properties configuration methods

        /// <summary>
        /// Same pattern as RegisterPrintableDataModelFromFile, but with the restriction schema; the
        /// parsed restrictions go to AddPrintableDataModelProperties.
        /// </summary>
        public void AddPrintableDataModelPropertiesFromFile( string descriptionFilePath )
        {
            XmlReader xmlReader = null;

            try
            {
                Debug.Assert(!String.IsNullOrEmpty(descriptionFilePath), String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullOrEmptyParameter, GetType().FullName, _FunctionNameAddPrintableDataModelPropertiesFromFile, _ParameterNameDescriptionFilePath));

                ValidationEventHandlerState validationState = new ValidationEventHandlerState();
                validationState.UserMessage = String.Format(CultureInfo.InvariantCulture, _ErrorMsgErrorWhileLoadingPropertiesFile, GetType().FullName, _FunctionNameAddPrintableDataModelPropertiesFromFile, descriptionFilePath);

                string[] schemaPathArray = new string[] {
                    kernel.GetFullAbsoluteDataPath(null, _ModelsPropertiesXmlValidationSchemaName)
                };

                XmlReaderSettings xmlReaderSettings = new XmlReaderSettings()
                {
                    IgnoreComments = true,
                    IgnoreWhitespace = true
                };

                xmlReaderSettings = kernel.FilesManager.BuildXmlReaderSettings(xmlReaderSettings, validationState.ValidationEventHandler, schemaPathArray);
                xmlReader = kernel.FilesManager.BuildXmlReader(descriptionFilePath, xmlReaderSettings);

                AddPrintableDataModelProperties(xmlReader, validationState);
            }
            finally
            {
                if (xmlReader != null)
                {
                    xmlReader.Close();
                }
            }
        }

        /// <summary>
        /// Buffer variant of the method above; the restriction text itself is parsed.
        /// </summary>
        public void AddPrintableDataModelPropertiesFromBuffer( string descriptionBuffer )
        {
            Debug.Assert(!String.IsNullOrEmpty(descriptionBuffer), String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullOrEmptyParameter, GetType().FullName, _FunctionNameAddPrintableDataModelPropertiesFromBuffer, _ParameterNameDescriptionFilePath));

            ValidationEventHandlerState validationState = new ValidationEventHandlerState();
            validationState.UserMessage = String.Format(CultureInfo.InvariantCulture, _ErrorMsgErrorWhileLoadingPropertiesFile, GetType().FullName, _FunctionNameAddPrintableDataModelPropertiesFromBuffer, descriptionBuffer);

            string[] schemaPathArray = new string[] {
                kernel.GetFullAbsoluteDataPath(null, _ModelsPropertiesXmlValidationSchemaName)
            };

            XmlReader xmlReader = Reading.CreateXmlReader(descriptionBuffer, true, true, validationState.ValidationEventHandler, schemaPathArray);

            AddPrintableDataModelProperties(xmlReader, validationState);
        }

        /// <summary>
        /// Reads the first PrintableDatasModelsRestriction element into a fresh collection, applies
        /// it to the sets already indexed, then merges it into the stored collection that
        /// RegisterPrintableDataModel applies to later models.
        /// </summary>
        protected void AddPrintableDataModelProperties( XmlReader xmlReader, ValidationEventHandlerState xmlValidationState )
        {
            bool isReadingSuccessful = xmlReader.ReadToFollowing(PropertiesXmlLoader._NodeName);
            // Applying touches only ids present in printableDataSets; entries for ids not yet
            // indexed wait in the stored collection until their model is registered.
            if( isReadingSuccessful )
            {
                // Read properties file
                PropertiesXmlLoader printableDatasModelsPropertiesLoader = new PropertiesXmlLoader();
                // Example of applying and then merging: a first document lists DisabledModel M,
                // and a second lists DisabledModelElements M with element E. After the second
                // load, the stored entry for M has IsEnabled true and E disabled, so M is enabled
                // again with only E switched off.
                PrintableDataSetsProperties loadedPrintableDataSetsProperties = (PrintableDataSetsProperties)printableDatasModelsPropertiesLoader.Read(xmlReader);

                // Apply loaded properties
                loadedPrintableDataSetsProperties.ApplyTo(printableDataSets);

                // Update set of known properties
                printableDataSetsProperties.UpdateFrom(loadedPrintableDataSetsProperties);
            }
            else
            {
                Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgErrorWhileLoadingProperties, GetType().FullName, _FunctionNameAddPrintableDataModelProperties));
            }
        }

        #endregion

        #region Model hierarchy configuration methods

        /// <summary>
        /// Moves child under parent, or into the root index when parent is null. Both sets must
        /// already be indexed. Setting the same parent again, compared by reference, changes
        /// nothing.
        /// </summary>
        protected void SetPrintableDataSetParent( PrintableDataSet child, PrintableDataSet parent )
        {
            Debug.Assert(child != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameSetPrintableDataSetParent, _ParameterNameChild));
            Debug.Assert(printableDataSets.ContainsKey(child.Id), String.Format(CultureInfo.InvariantCulture, _ErrorMsgPrintableDataSetNotRegistered, GetType().FullName, _FunctionNameSetPrintableDataSetParent, child.Id));

            if (parent != null)
            {
                Debug.Assert(printableDataSets.ContainsKey(parent.Id), String.Format(CultureInfo.InvariantCulture, _ErrorMsgPrintableDataSetNotRegistered, GetType().FullName, _FunctionNameSetPrintableDataSetParent, parent.Id));
            }

            PrintableDataSet currentParent = child.Parent;
            if (!Object.ReferenceEquals(currentParent, parent))
            {
                // Example: A sits under B and is moved to C. ResetPrintableDataSetParent removes A
                // from B and adds it to the roots, then C.AddChild(A) links it and A leaves the
                // roots. For a child with no parent, the reset does nothing and Remove drops it
                // from the roots.
                ResetPrintableDataSetParent(child);

                if (parent != null)
                {
                    parent.AddChild(child);
                    rootPrintableDataSets.Remove(child.Id);
                }
            }
        }

        /// <summary>
        /// Detaches child from its parent and makes it a root; a child without a parent is left as
        /// it is. This relies on the index invariant that a set with a parent is absent from
        /// rootPrintableDataSets; otherwise Dictionary.Add throws ArgumentException.
        /// </summary>
        protected void ResetPrintableDataSetParent( PrintableDataSet child )
        {
            Debug.Assert(child != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameSetPrintableDataSetParent, _ParameterNameChild));
            Debug.Assert(printableDataSets.ContainsKey(child.Id), String.Format(CultureInfo.InvariantCulture, _ErrorMsgPrintableDataSetNotRegistered, GetType().FullName, _FunctionNameSetPrintableDataSetParent, child.Id));

            PrintableDataSet currentParent = child.Parent;
            if (currentParent != null)
            {
                currentParent.RemoveChild(child);
                rootPrintableDataSets.Add(child.Id, child);
            }
        }
        #endregion

        #region Accessors

        /// <summary>
        /// Returns null for an unknown id; a null id makes TryGetValue throw ArgumentNullException.
        /// The nested loaders use this to reuse sets across model and hierarchy documents.
        /// </summary>
        protected PrintableDataSet GetPrintableDataSet( string id )
        {
            PrintableDataSet printableDataSet = null;

            printableDataSets.TryGetValue(id, out printableDataSet);

            return printableDataSet;
        }

        #endregion

        #region Data to print generation

        /// <summary>
        /// Builds the print payload. Example: two enabled roots returning &lt;A/&gt; and
        /// &lt;B/&gt;, with a stylesheet found, give
        /// &lt;GetDatasToPrintRet&gt;&lt;A/&gt;&lt;B/&gt;&lt;DataToPrint&gt;stylesheet&lt;/DataToPrint&gt;&lt;/GetDatasToPrintRet&gt;.
        /// </summary>
        public string GetDataToPrint()
        {
            string dataToPrint;
            XmlReader xmlReader = null;

            try
            {
                StringBuilder dataToPrintBuilder = new StringBuilder(_DatasToPrintStringDefaultLength);

                // Only roots are visited here; disabled roots and null or empty results add
                // nothing to the builder.
                foreach (PrintableDataSet printableDataSet in rootPrintableDataSets.Values)
                {
                    if (printableDataSet.IsEnabled)
                    {
                        string printableDataSetDataToPrint = printableDataSet.GetDataToPrint();
                        if (!String.IsNullOrEmpty(printableDataSetDataToPrint))
                        {
                            dataToPrintBuilder.Append(printableDataSetDataToPrint);
                        }
                    }
                }

                // Append the document style
                StringBuilder styleBuilder = new StringBuilder();
                // The stylesheet is copied through an XmlTextWriter into a separate builder. If
                // the file has no xsl:stylesheet element, nothing is appended and the payload ends
                // with the set output.
                using (StringWriter stringWriter = new StringWriter(styleBuilder))
                {
                    using (XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter))
                    {
                        using (XmlReader styleReader = Reading.CreateXmlReaderFromFile(kernel.FilesManager, kernel.GetFullAbsoluteDataPath(null, _GetDataToPrintDtmStyleForCompleteDocument), true, false, new string[0]))
                        {
                            // ReadToFollowing compares qualified names, so the element must carry
                            // the xsl prefix in the file to be found.
                            if (styleReader.ReadToFollowing("xsl:stylesheet"))
                            {
                                xmlWriter.WriteStartElement(_GetDataToPrintReturnXmlDataToPrintElementName);
                                // WriteNode copies the current xsl:stylesheet element and its
                                // whole subtree; false means default attributes from a schema or
                                // DTD are not added.
                                xmlWriter.WriteNode(styleReader, false);
                                xmlWriter.WriteEndElement();
                                dataToPrintBuilder.Append(styleBuilder.ToString());
                            }
                        }
                    }
                }

                // The builder is passed as an argument, not as the format, so braces inside the
                // set output are copied literally.
                dataToPrint = String.Format(CultureInfo.InvariantCulture, _GetDataToPrintReturnXmlFormat, dataToPrintBuilder);

                // Validate the result against its schema
                string[] schemaPathArray = new string[] {
                    kernel.GetFullAbsoluteDataPath(null, _GetDataToPrintReturnXmlValidationSchemaName)
                };

                // Reads the finished string against the payload schema. The loop discards every
                // node and serves only to drive the reader, and with it the validation, to the end
                // of the document. The string is returned unchanged.
                xmlReader = Reading.CreateXmlReader(kernel.FilesManager, dataToPrint, false, false, true, schemaPathArray);

                bool isReading = xmlReader.Read();
                while (isReading)
                {
                    isReading = xmlReader.Read();
                }
            }
            finally
            {
                if (xmlReader != null)
                {
                    xmlReader.Close();
                }
            }

            return dataToPrint;
        }

        /// <summary>
        /// Restrictions keyed by model id. UpdateFrom merges another collection into this one: new
        /// ids are added by reference, and known ids are merged entry by entry. The two ApplyTo
        /// overloads push entries onto the matching sets and skip ids with no set.
        /// </summary>
        private class PrintableDataSetsProperties : Dictionary<string, PrintableDataSetProperties>
        {
            public void UpdateFrom( PrintableDataSetsProperties newSetsProperties )
            {
                foreach (KeyValuePair<string, PrintableDataSetProperties> printableDataSetPropertiesItem in newSetsProperties)
                {
                    if( !ContainsKey(printableDataSetPropertiesItem.Key) )
                    {
                        Add(printableDataSetPropertiesItem.Key, printableDataSetPropertiesItem.Value);
                    }
                    else
                    {
                        this[printableDataSetPropertiesItem.Key].UpdateFrom(printableDataSetPropertiesItem.Value);
                    }
                }
            }

            public void ApplyTo( IDictionary<string, PrintableDataSet> printableDataSets )
            {
                PrintableDataSet printableDataSet;
                foreach (KeyValuePair<string, PrintableDataSetProperties> printableDataSetPropertiesItem in this)
                {
                    if (printableDataSets.TryGetValue(printableDataSetPropertiesItem.Key, out printableDataSet))
                    {
                        printableDataSetPropertiesItem.Value.ApplyTo(printableDataSet);
                    }
                }
            }

            public void ApplyTo( PrintableDataSet printableDataSet )
            {
                PrintableDataSetProperties printableDataSetProperties;

                if (TryGetValue(printableDataSet.Id, out printableDataSetProperties))
                {
                    printableDataSetProperties.ApplyTo(printableDataSet);
                }
            }
        }

        /// <summary>
        /// Restrictions for one model: its enabled flag plus per-element entries keyed by element
        /// id. A DisabledModel entry has IsEnabled false and no elements; a DisabledModelElements
        /// entry has IsEnabled true and a list of disabled elements.
        /// </summary>
        private class PrintableDataSetProperties : Dictionary<string, PrintableDataElementProperties>
        {
            private readonly string printableDataSetId = null;
            private bool isEnabled = false;

            public PrintableDataSetProperties( string myPrintableDataSetId )
            {
                printableDataSetId = myPrintableDataSetId;
            }

            public string PrintableDataSetId
            {
                get
                {
                    return printableDataSetId;
                }
            }

            public bool IsEnabled
            {
                get
                {
                    return isEnabled;
                }
                set
                {
                    isEnabled = value;
                }
            }

            /// <summary>
            /// The incoming flag overwrites this one, so the document merged last decides whether
            /// the model is enabled; element entries are added or merged.
            /// </summary>
            public void UpdateFrom( PrintableDataSetProperties newSetProperties )
            {
                IsEnabled = newSetProperties.IsEnabled;

                foreach (KeyValuePair<string, PrintableDataElementProperties> printableDataElementPropertiesItem in newSetProperties)
                {
                    if( !ContainsKey(printableDataElementPropertiesItem.Key) )
                    {
                        Add(printableDataElementPropertiesItem.Key, printableDataElementPropertiesItem.Value);
                    }
                    else
                    {
                        this[printableDataElementPropertiesItem.Key].UpdateFrom(printableDataElementPropertiesItem.Value);
                    }
                }
            }

            /// <summary>
            /// Writes the model flag, then walks the registered root group. A set whose model has
            /// not been read yet has no registered group and receives only the flag.
            /// </summary>
            public void ApplyTo( PrintableDataSet printableDataSet )
            {
                if( printableDataSet.IsEnabled != isEnabled )
                {
                    printableDataSet.IsEnabled = isEnabled;
                }

                PrintableDataElement printableDataElement = printableDataSet.RegisteredRootPrintableDataGroup;
                if(printableDataElement != null)
                {
                    ApplyTo(printableDataElement);
                }
            }

            /// <summary>
            /// Depth-first walk: an element whose id has an entry gets that entry's flag, every
            /// other element keeps its current state, and the walk continues into the children
            /// either way.
            /// </summary>
            private void ApplyTo( PrintableDataElement printableDataElement )
            {
                PrintableDataElementProperties printableDataElementProperties;

                if (TryGetValue(printableDataElement.Id, out printableDataElementProperties))
                {
                    printableDataElementProperties.ApplyTo(printableDataElement);
                }

                IList<PrintableDataElement> childs = printableDataElement.Childs;
                int count = childs.Count;
                for (int i = 0; i < count; i++)
                {
                    ApplyTo(childs[i]);
                }
            }
        }

        /// <summary>
        /// Enabled flag for one element id. UpdateFrom accepts only an entry with the same id, a
        /// rule checked in debug builds.
        /// </summary>
        private class PrintableDataElementProperties
        {
            protected const string _FunctionNameUpdateFrom = "UpdateFrom";

            protected const string _ErrorMsgBadPrintableDataElementIdForUpdate = "{0}-{1} : can not update this printable data element properties (id = \"{2}\") from another printable data element (id = \"{3}\").";

            private readonly string printableDataElementId = null;
            private bool isEnabled = false;

            public PrintableDataElementProperties( string myPrintableDataId )
            {
                printableDataElementId = myPrintableDataId;
            }

            public string PrintableDataElementId
            {
                get
                {
                    return printableDataElementId;
                }
            }

            public bool IsEnabled
            {
                get
                {
                    return isEnabled;
                }
                set
                {
                    isEnabled = value;
                }
            }

            public void UpdateFrom( PrintableDataElementProperties newPrintableDataElementProperties )
            {
                Debug.Assert(newPrintableDataElementProperties.PrintableDataElementId.Equals(PrintableDataElementId), String.Format(CultureInfo.InvariantCulture, _ErrorMsgBadPrintableDataElementIdForUpdate, GetType().FullName, _FunctionNameUpdateFrom, PrintableDataElementId, newPrintableDataElementProperties.PrintableDataElementId));

                isEnabled = newPrintableDataElementProperties.isEnabled;
            }

            /// <summary>
            /// The setter is invoked only when the value differs.
            /// </summary>
            public void ApplyTo( PrintableDataElement printableDataElement )
            {
                if( printableDataElement.IsEnabled != isEnabled )
                {
                    printableDataElement.IsEnabled = isEnabled;
                }
            }
        }

        #endregion

        #region PrintableDataSet xml loaders
        /// <summary>
        /// State shared by the model loaders during one read: the set being filled, the
        /// DataToPrintManager handed to each PrintableData, the owning context and the document
        /// version. One instance belongs to each ModelXmlLoader and is passed to the group, data
        /// and filter loaders it creates.
        /// </summary>
        private class ModelXmlLoaderContext
        {
            public Version ModelVersion
            {
                get
                {
                    return version;
                }
                set
                {
                    version = value;
                }
            }

            public DataToPrintManager MyDataToPrintManager
            {
                get
                {
                    return dataToPrintManager;
                }
                set
                {
                    dataToPrintManager = value;
                }
            }

            public PrintableDataSetContext MyPrintableDataSetContext
            {
                get
                {
                    return printableDataSetContext;
                }
                set
                {
                    printableDataSetContext = value;
                }
            }

            public PrintableDataSet MyPrintableDataSet
            {
                get
                {
                    return printableDataSet;
                }
                set
                {
                    printableDataSet = value;
                }
            }

            private PrintableDataSetContext printableDataSetContext = null;

            private PrintableDataSet printableDataSet = null;
            
            private Version version = null;

            private DataToPrintManager dataToPrintManager = null;
        }

        /// <summary>
        /// Reads one PrintableDatasModel element into a PrintableDataSet. Its single child reader
        /// handles the PrintableDatasGroup element, which becomes the set's registered root group.
        /// </summary>
        private class ModelXmlLoader : CustomNodeReader
        {
            public const string _NodeName = "PrintableDatasModel";
            private const string _NodeVersionAttributeName = "version";
            private const string _ValidVersionNumber = "1.0.0.0";

            private readonly string modelId;

            private const string _FunctionNameModelXmlLoader = "ModelXmlLoader";
            private const string _ParameterNameMyPrintableDataSetContext = "myPrintableDataSetContext";
            private const string _ParameterNameMyDataToPrintProvider = "myDataToPrintProvider";

            private const string _ErrorMsgVersionValidityError = "{0}-{1} : This printable datas model version is not managed : \"{2}\".";
            private const string _ErrorMsgRootGroupAlreadySet = "{0}-{1} : This printable datas set has already a root printable data group.";
            
            private readonly ModelXmlLoaderContext context = new ModelXmlLoaderContext();

            private PrintableDataSet printableDataSet = null;

            private PrintableDataGroup rootPrintableDataGroup = null;

            /// <summary>
            /// A new DataToPrintManager wraps the provider for this load; StartRead assigns it to
            /// the set, and PrintableDataXmlLoader passes it to each PrintableData it creates.
            /// </summary>
            public ModelXmlLoader( string myId, PrintableDataSetContext myPrintableDataSetContext, IDataToPrintProvider myDataToPrintProvider )
                : base(_NodeName)
            {
                Debug.Assert(myDataToPrintProvider != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameModelXmlLoader, _ParameterNameMyDataToPrintProvider));
                Debug.Assert(myDataToPrintProvider != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameModelXmlLoader, _ParameterNameMyPrintableDataSetContext));
                Debug.Assert(myDataToPrintProvider != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameModelXmlLoader, _ParameterNameMyDataToPrintProvider));

                modelId = myId;

                context.MyPrintableDataSetContext = myPrintableDataSetContext;
                context.MyDataToPrintManager = new DataToPrintManager(myDataToPrintProvider);

                HasChilds = true;

                // Create group loader
                PrintableDataGroupXmlLoader printableDataGroupXmlLoader = new PrintableDataGroupXmlLoader(context);
                StaticReaderProvider printableDataGroupXmlReaderProvider = new StaticReaderProvider(printableDataGroupXmlLoader);
                printableDataGroupXmlReaderProvider.NodeName = PrintableDataGroupXmlLoader._NodeName;
                printableDataGroupXmlReaderProvider.MustCheckNodeName = true;
                RegisterChildReader(printableDataGroupXmlReaderProvider);
            }

            /// <summary>
            /// Finds the set by modelId or creates an enabled one. A created set is not indexed
            /// here; RegisterPrintableDataModel does that. Storing the set in the context lets the
            /// group and data loaders give new elements this set as their owner.
            /// </summary>
            protected override void StartRead()
            {
                // Reset the current printable data set
                printableDataSet = context.MyPrintableDataSetContext.GetPrintableDataSet(modelId);
                if (printableDataSet == null)
                {
                    printableDataSet = new PrintableDataSet(modelId);
                    context.MyPrintableDataSetContext.InitializePrintableDataSet(printableDataSet);
                }

                printableDataSet.MyDataToPrintManager = context.MyDataToPrintManager;

                // Load the current printable data set
                context.MyPrintableDataSet = printableDataSet;
            }

            protected override void ReadRoot()
            {
                context.ModelVersion = new Version(GetAttributeValue(_NodeVersionAttributeName));
                Debug.Assert(context.ModelVersion.Equals(new Version(_ValidVersionNumber)), String.Format(CultureInfo.InvariantCulture, _ErrorMsgVersionValidityError, GetType().FullName, "ReadRoot", context.ModelVersion));
            }

            /// <summary>
            /// Attaches the group collected by ChildEndRead, or null when the model had no group,
            /// replacing any group that an earlier model load attached.
            /// </summary>
            protected override object EndRead()
            {
                printableDataSet.RegisteredRootPrintableDataGroup = rootPrintableDataGroup;

                return printableDataSet;
            }

            /// <summary>
            /// A model holds one root group; a second one trips the debug assertion and, in release
            /// builds, replaces the first.
            /// </summary>
            protected override void ChildEndRead( IReaderProvider readerProvider, object childEndReadData )
            {
                Debug.Assert(rootPrintableDataGroup == null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgRootGroupAlreadySet, GetType().FullName, "ChildEndRead"));
                Debug.Assert(childEndReadData != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, "ChildEndRead", "childEndReadData"));

                rootPrintableDataGroup = (PrintableDataGroup)childEndReadData;
            }
        }

        /// <summary>
        /// Reads a PrintableDatasGroup element into a PrintableDataGroup owned by the context's
        /// current set, with nested groups and PrintableData elements as its children.
        /// </summary>
        private class PrintableDataGroupXmlLoader : CustomNodeContextualReader<ModelXmlLoaderContext>
        {
            public const string _NodeName = "PrintableDatasGroup";
            private const string _NodeTitleIdAttributeName = "titleId";
            private const string _NodeIdAttributeName = "id";

            /// <summary>
            /// Builds a new loader for each nested group, because a loader keeps the group it is
            /// filling in a field, and the outer group is still open while an inner one is read.
            /// </summary>
            private readonly PrintableDataGroupXmlLoaderProvider printableDataGroupXmlLoaderProvider;

            /// <summary>
            /// One PrintableDataXmlLoader instance, wrapped in a StaticReaderProvider, serves the
            /// PrintableData elements of this group in turn.
            /// </summary>
            private readonly StaticReaderProvider printableDataXmlReaderProvider;

            private PrintableDataGroup printableDataGroup = null;

            public PrintableDataGroupXmlLoader( ModelXmlLoaderContext myContext )
                : base(_NodeName, myContext)
            {
                HasChilds = true;

                // Create printable data group child loader provider
                printableDataGroupXmlLoaderProvider = new PrintableDataGroupXmlLoaderProvider(myContext);
                printableDataGroupXmlLoaderProvider.NodeName = _NodeName;
                printableDataGroupXmlLoaderProvider.MustCheckNodeName = true;
                RegisterChildReader(printableDataGroupXmlLoaderProvider);

                // Create printable data child loader
                printableDataXmlReaderProvider = new StaticReaderProvider(new PrintableDataXmlLoader(myContext));
                printableDataXmlReaderProvider.NodeName = PrintableDataXmlLoader._NodeName;
                printableDataXmlReaderProvider.MustCheckNodeName = true;
                RegisterChildReader(printableDataXmlReaderProvider);
            }

            protected override void ReadRoot()
            {
                string titleId = GetAttributeValue(_NodeTitleIdAttributeName);
                string id = GetAttributeValue(_NodeIdAttributeName);

                // Each group starts enabled; a restriction document may disable it by id later.
                printableDataGroup = new PrintableDataGroup(id, titleId, Context.MyPrintableDataSet);
                printableDataGroup.IsEnabled = true;
            }

            protected override object EndRead()
            {
                return printableDataGroup;
            }

            /// <summary>
            /// Finished nested groups and finished PrintableData elements both arrive here and are
            /// added as children of this group.
            /// </summary>
            protected override void ChildEndRead( IReaderProvider loaderProvider, object childEndReadData )
            {
                printableDataGroup.AddChild((PrintableDataElement)childEndReadData);
            }

            /// <summary>
            /// Hands out a fresh PrintableDataGroupXmlLoader for each nested group element.
            /// GetReader and ReleaseReader must alternate; the loaderGot flag catches a second
            /// GetReader before a release in debug builds.
            /// </summary>
            private class PrintableDataGroupXmlLoaderProvider : ContextualReaderProviderBase<ModelXmlLoaderContext>
            {
                private PrintableDataGroupXmlLoader loader = null;
                protected bool loaderGot = false;

                public PrintableDataGroupXmlLoaderProvider( ModelXmlLoaderContext loadingContext )
                    : base(loadingContext)
                {
                }

                public override CustomNodeReader GetReader()
                {
                    Debug.Assert(!loaderGot, String.Format(CultureInfo.InvariantCulture, "{0}-{1} : GetReader has already been called. Call ReleaseReader before call GetReader again.", GetType().FullName, "GetReader"));

                    loaderGot = true;
                    // The loader is created from the shared context, so nested groups fill the
                    // same set as their parent.
                    loader = new PrintableDataGroupXmlLoader(ReaderContext);

                    return loader;
                }

                public override void ReleaseReader()
                {
                    Debug.Assert(loaderGot, String.Format(CultureInfo.InvariantCulture, "{0}-{1} : GetReader has not been called. Call GetReader before call ReleaseReader.", GetType().FullName, "ReleaseReader"));

                    loaderGot = false;
                    loader = null;
                }
            }
        }

        /// <summary>
        /// Reads a PrintableData element into a PrintableData bound to the current set and the
        /// shared DataToPrintManager, and collects its PrintFilterData children as filter data
        /// sets.
        /// </summary>
        private class PrintableDataXmlLoader : CustomNodeContextualReader<ModelXmlLoaderContext>
        {
            public const string _NodeName = "PrintableData";
            private const string _NodeTitleIdAttributeName = "titleId";
            private const string _NodeIdAttributeName = "id";
            private const string _NodeProviderIdAttributeName = "providerId";
            private const string _NodeDataSourceIdAttributeName = "dataSourceId";
            private const string _NodeRepresentationIdAttributeName = "representationId";
            private const string _NodeDefaultSelectedAttributeName = "defaultSelected";

            private PrintableData printableData = null;

            public PrintableDataXmlLoader( ModelXmlLoaderContext myContext )
                : base(_NodeName, myContext)
            {
                StaticReaderProvider printableDataFilterDataReaderProvider = new StaticReaderProvider(new PrintableDataFilterDataXmlLoader(myContext));
                printableDataFilterDataReaderProvider.NodeName = PrintableDataFilterDataXmlLoader._NodeName;
                printableDataFilterDataReaderProvider.MustCheckNodeName = true;
                RegisterChildReader(printableDataFilterDataReaderProvider);
            }

            protected override void ReadRoot()
            {
                string titleId = GetAttributeValue(_NodeTitleIdAttributeName);
                string id = GetAttributeValue(_NodeIdAttributeName);
                string providerId = GetAttributeValue(_NodeProviderIdAttributeName);
                string dataSourceId = GetAttributeValue(_NodeDataSourceIdAttributeName);
                string representationId = GetAttributeValue(_NodeRepresentationIdAttributeName);
                string defaultSelectedAsString = GetAttributeValue(_NodeDefaultSelectedAttributeName);

                // Each PrintableData starts enabled and shares the current set and its
                // DataToPrintManager.
                printableData = new PrintableData(id, providerId, titleId, dataSourceId, representationId, Context.MyPrintableDataSet, Context.MyDataToPrintManager);
                printableData.IsEnabled = true;

                // defaultSelected is optional; when it is absent, IsSelected keeps whatever the
                // PrintableData constructor set. Boolean.Parse accepts true or false in any letter
                // case, with surrounding whitespace, and throws FormatException on other text such
                // as 1.
                if( defaultSelectedAsString != null )
                {
                    printableData.IsSelected = Boolean.Parse(defaultSelectedAsString);
                }
            }

            /// <summary>
            /// Each finished PrintFilterData child adds one filter data set.
            /// </summary>
            protected override void ChildEndRead( IReaderProvider readerProvider, Object childEndReadData )
            {
                printableData.AddFilterDataset((FilterDataSet)childEndReadData);
            }

            protected override Object EndRead()
            {
                return printableData;
            }
        }

        /// <summary>
        /// Reads a PrintFilterData element's filterAttribute and filterValue into a FilterDataSet.
        /// </summary>
        private class PrintableDataFilterDataXmlLoader : CustomNodeContextualReader<ModelXmlLoaderContext>
        {
            public const string _NodeName = "PrintFilterData";
            private const string _NodeFilterAttribute = "filterAttribute";
            private const string _NodeFilterValue = "filterValue";

            private FilterDataSet filterData = null;

            public PrintableDataFilterDataXmlLoader( ModelXmlLoaderContext myContext )
                : base(_NodeName, myContext)
            {
            }

            protected override void ReadRoot()
            {
                string filter = GetAttributeValue(_NodeFilterAttribute);
                string filterValue = GetAttributeValue(_NodeFilterValue);

                filterData = new FilterDataSet(filter, filterValue);
            }

            protected override Object EndRead()
            {
                return filterData;
            }
        }

        #endregion

        #region PrintableDataSetHierarchy xml loaders
        /// <summary>
        /// State for one hierarchy read: the context whose sets are linked, and the document
        /// version.
        /// </summary>
        private class HierarchyXmlLoaderContext
        {
            private readonly PrintableDataSetContext printableDataSetContext = null;

            private Version version = null;

            public HierarchyXmlLoaderContext( PrintableDataSetContext myPrintableDataSetContext )
            {
                printableDataSetContext = myPrintableDataSetContext;
            }

            public Version ModelVersion
            {
                get
                {
                    return version;
                }
                set
                {
                    version = value;
                }
            }

            public PrintableDataSetContext MyPrintableDataSetContext
            {
                get
                {
                    return printableDataSetContext;
                }
            }
        }

        /// <summary>
        /// Reads the PrintableDatasModelsHierarchy element. Parent links are made in
        /// HierarchyModelXmlLoader.ChildEndRead, so top-level Model elements get no parent from
        /// this read and stay roots after the reset.
        /// </summary>
        private class HierarchyXmlLoader : CustomNodeReader
        {
            public const string _NodeName = "PrintableDatasModelsHierarchy";
            private const string _NodeVersionAttributeName = "version";
            private const string _ValidVersionNumber = "1.0.0.0";

            private readonly HierarchyXmlLoaderContext context;

            private const string _FunctionNameHierarchyXmlLoader = "HierarchyXmlLoader";
            private const string _ParameterNameMyPrintableDataSetContext = "myPrintableDataSetContext";

            private const string _ErrorMsgVersionValidityError = "{0}-{1} : This printable datas model hierarchy version is not managed : \"{2}\".";

            private readonly HierarchyModelXmlLoader modelXmlLoader = null;

            public HierarchyXmlLoader( PrintableDataSetContext myPrintableDataSetContext )
                : base(_NodeName)
            {
                Debug.Assert(myPrintableDataSetContext != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameHierarchyXmlLoader, _ParameterNameMyPrintableDataSetContext));

                HasChilds = true;

                context = new HierarchyXmlLoaderContext(myPrintableDataSetContext);

                // A single HierarchyModelXmlLoader serves the top-level Model elements in turn;
                // nested ones get fresh loaders from its own provider.
                modelXmlLoader = new HierarchyModelXmlLoader(context);
                StaticReaderProvider printableDataModelHierarchyReaderProvider = new StaticReaderProvider(modelXmlLoader);
                printableDataModelHierarchyReaderProvider.NodeName = HierarchyModelXmlLoader._NodeName;
                printableDataModelHierarchyReaderProvider.MustCheckNodeName = true;
                RegisterChildReader(printableDataModelHierarchyReaderProvider);
            }

            protected override void ReadRoot()
            {
                context.ModelVersion = new Version(GetAttributeValue(_NodeVersionAttributeName));
                Debug.Assert(context.ModelVersion.Equals(new Version(_ValidVersionNumber)), String.Format(CultureInfo.InvariantCulture, _ErrorMsgVersionValidityError, GetType().FullName, "ReadRoot", context.ModelVersion));
            }
        }

        /// <summary>
        /// Reads one Model element. It finds or creates the set with that id, gives it a default
        /// root group named after it, marks it InHierarchy, and makes the sets of nested Model
        /// elements its children.
        /// </summary>
        private class HierarchyModelXmlLoader : CustomNodeContextualReader<HierarchyXmlLoaderContext>
        {
            public const string _NodeName = "Model";
            private const string _NodeIdAttributeName = "id";
            private const string _NodeTitleIdAttributeName = "titleId";

            private readonly ModelXmlLoaderProvider modelXmlLoaderProvider;

            private PrintableDataSet model = null;

            public HierarchyModelXmlLoader( HierarchyXmlLoaderContext myContext )
                : base(_NodeName, myContext)
            {
                HasChilds = true;

                // Create model child loader provider
                modelXmlLoaderProvider = new ModelXmlLoaderProvider(myContext);
                modelXmlLoaderProvider.NodeName = _NodeName;
                modelXmlLoaderProvider.MustCheckNodeName = true;
                RegisterChildReader(modelXmlLoaderProvider);
            }

            protected override void ReadRoot()
            {
                string id = GetAttributeValue(_NodeIdAttributeName);
                string titleId = GetAttributeValue(_NodeTitleIdAttributeName);
                // titleId is optional and becomes an empty string when absent.
                if (titleId == null)
                {
                    titleId = String.Empty;
                }

                // Unlike in ModelXmlLoader, a set created here is indexed at once, as a root, so
                // the hierarchy can name models whose documents are registered later; a later
                // model registration then reuses it.
                model = Context.MyPrintableDataSetContext.GetPrintableDataSet(id);
                if (model == null)
                {
                    model = new PrintableDataSet(id);
                    Context.MyPrintableDataSetContext.InitializePrintableDataSet(model);
                    Context.MyPrintableDataSetContext.AddPrintableDataSet(model);
                }

                // The default root group shares the model's id and title. Example: a Model A
                // containing a Model B indexes A and B, gives each a default group, leaves A a
                // root and, through ChildEndRead, makes B a child of A.
                PrintableDataGroup defaultRootPrintableDataGroup = new PrintableDataGroup(id, titleId, model);
                defaultRootPrintableDataGroup.IsEnabled = true;

                model.DefaultRootPrintableDataGroup = defaultRootPrintableDataGroup;
                model.InHierarchy = true;
            }

            protected override object EndRead()
            {
                return model;
            }

            /// <summary>
            /// childEndReadData is the nested loader's EndRead result, the child set; linking it
            /// removes that set from the root index.
            /// </summary>
            protected override void ChildEndRead( IReaderProvider readerProvider, object childEndReadData )
            {
                Context.MyPrintableDataSetContext.SetPrintableDataSetParent((PrintableDataSet)childEndReadData, model);
            }

            /// <summary>
            /// Same alternating GetReader and ReleaseReader contract as
            /// PrintableDataGroupXmlLoaderProvider, creating a fresh HierarchyModelXmlLoader for
            /// each nested Model.
            /// </summary>
            private class ModelXmlLoaderProvider : ContextualReaderProviderBase<HierarchyXmlLoaderContext>
            {
                private HierarchyModelXmlLoader loader = null;
                protected bool loaderGot = false;

                public ModelXmlLoaderProvider( HierarchyXmlLoaderContext loadingContext )
                    : base(loadingContext)
                {
                }

                public override CustomNodeReader GetReader()
                {
                    Debug.Assert(!loaderGot, String.Format(CultureInfo.InvariantCulture, "{0}-{1} : GetReader has already been called. Call ReleaseReader before call GetReader again.", GetType().FullName, "GetReader"));

                    loaderGot = true;
                    loader = new HierarchyModelXmlLoader(ReaderContext);

                    return loader;
                }

                public override void ReleaseReader()
                {
                    Debug.Assert(loaderGot, String.Format(CultureInfo.InvariantCulture, "{0}-{1} : GetReader has not been called. Call GetReader before call ReleaseReader.", GetType().FullName, "ReleaseReader"));

                    loaderGot = false;
                    loader = null;
                }
            }
        }
        #endregion

        #region Properties xml loaders
        /// <summary>
        /// Holds only the version of the restriction document being read.
        /// </summary>
        private class PropertiesXmlLoaderContext
        {
            public Version ModelVersion
            {
                get
                {
                    return version;
                }
                set
                {
                    version = value;
                }
            }

            private Version version = null;
        }

        /// <summary>
        /// Reads a PrintableDatasModelsRestriction element into a new PrintableDataSetsProperties,
        /// built from its DisabledModel and DisabledModelElements children.
        /// </summary>
        private class PropertiesXmlLoader : CustomNodeReader
        {
            public const string _NodeName = "PrintableDatasModelsRestriction";
            private const string _NodeVersionAttributeName = "version";
            private const string _ValidVersionNumber = "1.0.0.0";

            private PrintableDataSetsProperties printableDataSetsProperties;

            private const string _ErrorMsgVersionValidityError = "{0}-{1} : This printable datas model properties version is not managed : \"{2}\".";

            /// <summary>
            /// The context carries only the version; the child loaders keep their results in their
            /// own fields.
            /// </summary>
            private readonly PropertiesXmlLoaderContext context = new PropertiesXmlLoaderContext();

            public PropertiesXmlLoader()
                : base(_NodeName)
            {
                HasChilds = true;

                PropertiesModelXmlLoader printableDataModelXmlLoader = new PropertiesModelXmlLoader(context);
                StaticReaderProvider printableDataModelReaderProvider = new StaticReaderProvider(printableDataModelXmlLoader);
                printableDataModelReaderProvider.NodeName = PropertiesModelXmlLoader._NodeName;
                printableDataModelReaderProvider.MustCheckNodeName = true;
                RegisterChildReader(printableDataModelReaderProvider);

                PropertiesModelElementsXmlLoader printableDataElementsXmlLoader = new PropertiesModelElementsXmlLoader(context);
                StaticReaderProvider printableDataElementsReaderProvider = new StaticReaderProvider(printableDataElementsXmlLoader);
                printableDataElementsReaderProvider.NodeName = PropertiesModelElementsXmlLoader._NodeName;
                printableDataElementsReaderProvider.MustCheckNodeName = true;
                RegisterChildReader(printableDataElementsReaderProvider);
            }

            /// <summary>
            /// A fresh collection per read keeps the results of separate documents apart until
            /// AddPrintableDataModelProperties merges them.
            /// </summary>
            protected override void StartRead()
            {
                printableDataSetsProperties = new PrintableDataSetsProperties();
            }

            protected override void ReadRoot()
            {
                // Same version rule as the model and hierarchy loaders.
                context.ModelVersion = new Version(GetAttributeValue(_NodeVersionAttributeName));
                Debug.Assert(context.ModelVersion.Equals(new Version(_ValidVersionNumber)), String.Format(CultureInfo.InvariantCulture, _ErrorMsgVersionValidityError, GetType().FullName, "ReadRoot", context.ModelVersion));
            }

            protected override object EndRead()
            {
                return printableDataSetsProperties;
            }

            /// <summary>
            /// Entries are keyed by model id with Dictionary.Add, so one document naming the same
            /// model twice, for example in both a DisabledModel and a DisabledModelElements
            /// element, throws ArgumentException.
            /// </summary>
            protected override void ChildEndRead( IReaderProvider readerProvider, object childEndReadData )
            {
                Debug.Assert(childEndReadData != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, "ChildEndRead", "childEndReadData"));

                PrintableDataSetProperties printableDataSetProperties = (PrintableDataSetProperties)childEndReadData;

                this.printableDataSetsProperties.Add(printableDataSetProperties.PrintableDataSetId, printableDataSetProperties);
            }
        }

        /// <summary>
        /// A DisabledModel element disables a whole model: the entry has IsEnabled false and no
        /// element entries.
        /// </summary>
        private class PropertiesModelXmlLoader : CustomNodeContextualReader<PropertiesXmlLoaderContext>
        {
            public const string _NodeName = "DisabledModel";
            private const string _NodeModelIdAttributeName = "modelId";

            private PrintableDataSetProperties printableDataSetProperties = null;

            public PropertiesModelXmlLoader( PropertiesXmlLoaderContext myContext )
                : base(_NodeName, myContext)
            {
            }

            protected override void ReadRoot()
            {
                string printableDataSetId = GetAttributeValue(_NodeModelIdAttributeName);
                printableDataSetProperties = new PrintableDataSetProperties(printableDataSetId);
                printableDataSetProperties.IsEnabled = false;
            }

            protected override object EndRead()
            {
                return printableDataSetProperties;
            }
        }

        /// <summary>
        /// A DisabledModelElements element keeps the model enabled and disables the elements listed
        /// in its DisabledElement children.
        /// </summary>
        private class PropertiesModelElementsXmlLoader : CustomNodeContextualReader<PropertiesXmlLoaderContext>
        {
            public const string _NodeName = "DisabledModelElements";
            private const string _NodeModelIdAttributeName = "modelId";

            private PrintableDataSetProperties printableDataSetProperties = null;

            public PropertiesModelElementsXmlLoader( PropertiesXmlLoaderContext myContext )
                : base(_NodeName, myContext)
            {
                HasChilds = true;

                PropertiesModelElementXmlLoader printableDataElementXmlLoader = new PropertiesModelElementXmlLoader(myContext);
                StaticReaderProvider printableDataElementReaderProvider = new StaticReaderProvider(printableDataElementXmlLoader);
                printableDataElementReaderProvider.NodeName = PropertiesModelElementXmlLoader._NodeName;
                printableDataElementReaderProvider.MustCheckNodeName = true;
                RegisterChildReader(printableDataElementReaderProvider);
            }

            protected override void ReadRoot()
            {
                string printableDataSetId = GetAttributeValue(_NodeModelIdAttributeName);
                printableDataSetProperties = new PrintableDataSetProperties(printableDataSetId);
                printableDataSetProperties.IsEnabled = true;
            }

            /// <summary>
            /// Each element id becomes a disabled entry; a repeated elementId within one block
            /// makes Add throw ArgumentException.
            /// </summary>
            protected override void ChildEndRead( IReaderProvider readerProvider, object childEndReadData )
            {
                Debug.Assert(childEndReadData != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, "ChildEndRead", "childEndReadData"));
                
                string printableDataElementId = (string)childEndReadData;
                PrintableDataElementProperties printableDataElementProperties = new PrintableDataElementProperties(printableDataElementId);
                printableDataElementProperties.IsEnabled = false;

                printableDataSetProperties.Add(printableDataElementId, printableDataElementProperties);
            }

            protected override object EndRead()
            {
                return printableDataSetProperties;
            }
        }

        /// <summary>
        /// Returns only the elementId attribute; the parent loader builds the disabled entry from
        /// it.
        /// </summary>
        private class PropertiesModelElementXmlLoader : CustomNodeContextualReader<PropertiesXmlLoaderContext>
        {
            public const string _NodeName = "DisabledElement";
            private const string _NodeElementIdAttributeName = "elementId";

            private string printableDataElementId = null;

            public PropertiesModelElementXmlLoader( PropertiesXmlLoaderContext myContext )
                : base(_NodeName, myContext)
            {
            }

            protected override void ReadRoot()
            {
                printableDataElementId = GetAttributeValue(_NodeElementIdAttributeName);
            }

            protected override object EndRead()
            {
                return printableDataElementId;
            }
        }
        #endregion
    }
}
