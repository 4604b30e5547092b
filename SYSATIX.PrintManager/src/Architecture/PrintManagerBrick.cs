using System;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;
using System.Globalization;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;

using Tools.Xml;

using GUIManager.Architecture;

using SYSATIX.PrintManager.Services;
using SYSATIX.PrintManager.Architecture;
using RENLAVO.FM.Architecture;

namespace SYSATIX.PrintManager.Architecture
{
	#region PrintManagerBrick

	/// <summary>
	/// A brick providing the Print Manager functionnalities.
	/// </summary>
	/// <remarks>
	/// Module Id : PrintManager<BR></BR>
	/// </remarks>
	public class PrintManagerBrick : Brick
	{
		#region attributes

		/// <summary>
		/// Name of the provided print manager port.
		/// </summary>
		private const string _PrintManagerPortName = "PrintManager";
		/// <summary>
		/// Identifier of the consumed GUI manager port.
		/// </summary>
		private const string _GuiManagerPortId = "GUIManagerPort";
		/// <summary>
		/// Manager to print manager port.
		/// </summary>
		private Manager printManager = null;
		/// <summary>
		/// Print manager functionnalities provider port.
		/// </summary>
		[ProvidedPort("PrintManager")]
		public IPrintManagerPort printManagerPort = null;
		/// <summary>
		/// GUI manager port.
		/// </summary>
		[ConsumedPort("GUIManagerPort", InitializationRequired.No)]
		public IGUIManagerPort guiManagerPort = null;
		/// <summary>
		/// He has printable data service.
		/// </summary>
		[ProvidedService]
        private HasPrintableDataService hasPrintableDataService = null;
		/// <summary>
		/// Get printable data to print service.
		/// </summary>
		[ProvidedService]
        private GetDataToPrintService getDataToPrintService = null;
        /// <summary>
        /// Select printable service.
        /// </summary>
        [ProvidedService]
        private SelectPrintableData selectPrintableData;
		/// <summary>
		/// The user interfaces files.
		/// </summary>
		private readonly Dictionary<string, string> userInterfacesFiles = new Dictionary<string, string>();

        /// <summary>
        /// The functions manager.
        /// </summary>
        private FunctionsManagerBrick functionManager = null;
		#endregion
		#region manage Context

		/// <summary>
		/// Path of Print Manager context xml validation schema.
		/// </summary>
		private const string _ContextXmlValidationBaseSchemaName = ".\\data\\Schemas\\CommonFmk\\ArchitectureLayer\\modules.context.xsd";
        /// <summary>
        /// Path of Print Manager context xml validation schema.
        /// </summary>
        private const string _ContextXmlValidationSchemaName = ".\\data\\Schemas\\CommonFmk\\CommonDomain\\PrintManager\\CD.PrintManager.context.xsd";

		/// <summary>
		/// Parent node of user interface files and configurations
		/// </summary>      
		private const string _ContextXmlFileUserInterfacesFilesNodeName = "UserInterfacesFiles";
		/// <summary>
		/// Gui module for file views node name.
		/// </summary>
		private const string _ContextXmlFileUserInterferfacesGUIModuleNode = "GUIModuleFiles";
		/// <summary>
		/// File views attribute name.
		/// </summary>
		private const string _ContextXmlFileUserInterferfacesFileViewsAttributeName = "xmlOfViews";

		/// <summary>
		/// The name of the operation that is to do.
		/// </summary>
		protected const string _FunctionNameOnLoadContext = "OnLoadContext";

		/// <summary>
		/// The message used to explain that the fact that the context or the descriptor is not correct.
		/// </summary>
		protected const string _ErrorMsgNotAValidBrickContext = "{0}-{1} : the context for this brick is not valid.";

		#endregion

		#region Architecture protected methods

		/// <summary>
		/// Brick specific loading process.
		/// </summary>
		/// <param name="architectureElementConfiguration">xml element corresponding to the brick</param>
		protected override void Loading(XmlDocument architectureElementConfiguration)
		{
			// Printable data set context manager and manager.
			this.printManager = new Manager(this, this.Kernel);

			// The information is instancieted in the context of creation of the manager.
			this.printManagerPort = this.printManager;

			// Services that can be required.
			this.hasPrintableDataService = new HasPrintableDataService(this.printManager.MyPrintableDataSetContextManager, this);
			// The data service and the has-data service share the same context manager, so a
			// context activated through the port is the one both services read.
			this.getDataToPrintService = new GetDataToPrintService(this.printManager.MyPrintableDataSetContextManager, this);
            // Created here without a functions provider; Initializing supplies it, so the service
            // cannot run before the brick has been initialized.
            this.selectPrintableData = new SelectPrintableData(this);
		}

		/// <summary>
		/// Brick specific initializing process.
		/// </summary>
		protected override void Initializing()
		{
			// Create the views.
			if (this.userInterfacesFiles.Count > 0)
			{
				// Stays null when there is no kernel, and the views are then loaded from a null
				// description.
				string userInterfaces = null;
				if (this.kernel != null)
				{
					// The dictionary is keyed by the values OnLoadContext collects under the
					// "xmlOfViews" attribute name, so this lookup throws KeyNotFoundException if
					// no such key was added.
					userInterfaces = this.kernel.FilesManager.BuildStringReader(this.userInterfacesFiles[_ContextXmlFileUserInterferfacesFileViewsAttributeName]);
				}

				// The same owner object is passed to both GUI calls so the functional property
				// lands on the views just loaded for this brick.
				OwnerUI ownerUI = new OwnerUI(this, this.id);
				this.guiManagerPort.LoadGraphicalViews(ownerUI, userInterfaces);
				// Gives the "PrintManagerScreen" view the shared context manager, so the dialog
				// shows the contexts the port and services act on.
				this.guiManagerPort.SetFunctionalProperty(ownerUI, "PrintManagerScreen", "PrintableDataSetContextManager", this.printManager.MyPrintableDataSetContextManager);
			}

            // Select printable data case.
            if (this.functionManager == null)
            {
                // Looked up only once; the identifier is the kernel domain id followed by
                // "#FunctionModule#FunctionModule.DD.UserFunctions".
                this.functionManager = this.kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(this.kernel.DomainId + "#FunctionModule#FunctionModule.DD.UserFunctions");
            }
            // Runs even when no views were loaded; if the lookup returned null this line throws
            // NullReferenceException.
            this.selectPrintableData.SeFunctionsManager(this.functionManager.functionsProvider);
		}

        /// <summary>
        /// Brick specific data loading process.
        /// </summary>
        /// <param name="dataElement">data element corresponding to saved data</param>
        protected override void LoadingData(XmlElement dataElement)
        {
            // Empty
        }

		/// <summary>
		/// Brick specific releasing process.
		/// </summary>
		protected override void Releasing()
		{
		    // Print manager brick in not established.
		    this.getDataToPrintService = null;
			// The select service is not cleared here, so it keeps its functions provider after
			// release.
			this.hasPrintableDataService = null;
			this.printManagerPort = null;

			// Printable data set context manager.
			this.printManager = null;
		}

		/// <summary>
		/// Brick specific saving process.
		/// </summary>
		/// <param name="savedDataElement">xml element where to save data</param>
		protected override void Saving(XmlElement savedDataElement)
		{
			// Empty
		}

		/// <summary>
		/// Brick specific port releasing process.
		/// </summary>
		/// <param name="consumedPortId">consumed port identifier</param>
		/// <param name="releasingFunctionalPort">releasing functional port</param>
		protected override void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort)
		{
			// Empty
		}

		/// <summary>
		/// Brick specific port initialized process.
		/// </summary>
		/// <param name="consumedPortId">consumed port identifier</param>
		/// <param name="initializedFunctionalPort">initialized functional port</param>
		protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort)
		{
			// Empty
		}

		/// <summary>
		/// Remote domain informations changed in continuum registry.
		/// </summary>
		/// <param name="domainId">remote domain id.</param>
		/// <param name="addedInformations">added remote informations.</param>
		/// <param name="removedInformations">removed remote informations.</param>
		protected override void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations)
		{
			// Empty
		}

		/// <summary>
		/// Remote domain added to continuum registry.
		/// </summary>
		/// <param name="addedRemoteDomainId">added remote domain id</param>
		/// <param name="addedRemoteDomainInformationsList">added remote domain informations</param>
		protected override void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
		{
			// Empty
		}

		/// <summary>
		/// Remote domain removed from continuum registry.
		/// </summary>
		/// <param name="removedRemoteDomainId">removed remote domain id</param>
		protected override void RemoteDomainRemoved(string removedRemoteDomainId)
		{
			// Empty
		}

		/// <summary>
		/// Called before the brick is released.
		/// </summary>
		public override void BeforeRelease()
		{
			// Empty
		}

		/// <summary>
		/// Start brick functionnality.
		/// </summary>
		public override void Start()
		{
			// Empty
		}

		/// <summary>
		/// Stop brick functionnality.
		/// </summary>
		public override void Stop()
		{
		    // Empty
		}
		#endregion

		#region manage context
		/// <summary>
		/// Loads and validates the brick context.
		/// </summary>
		/// <param name="elementContext">xml element corresponding to the brick context.</param>
		protected override void OnLoadContext(XmlElement elementContext)
		{
			 // Both the base modules schema and the print manager schema are given, so the context
			 // must satisfy each of them.
			 string[] theSchemaNames = {this.Kernel.GetFullAbsoluteDataPath(null,PrintManagerBrick._ContextXmlValidationBaseSchemaName), this.Kernel.GetFullAbsoluteDataPath(null,PrintManagerBrick._ContextXmlValidationSchemaName)};
			 ValidationEventHandlerState state = new ValidationEventHandlerState();
			 // The message names this type and "OnLoadContext" so a validation failure points to
			 // this brick's context.
			 state.UserMessage = String.Format(CultureInfo.InvariantCulture,PrintManagerBrick._ErrorMsgNotAValidBrickContext,this.GetType().FullName,PrintManagerBrick._FunctionNameOnLoadContext);
			 ValidationEventHandlerState validationHandlerState = state;
			 // Validation happens only while the reader is consumed; creating the reader checks
			 // nothing on its own.
			 XmlReader theReader = Reading.CreateXmlReader(elementContext.OuterXml, true, true, validationHandlerState.ValidationEventHandler,theSchemaNames);

			 // Reads to the end so that every node passes through the validating reader and the
			 // handler sees each error.
			 bool status = theReader.Read();
			 while (status)
			 {
				 status = theReader.Read();
			 }

			// Returns null when the context has no "UserInterfacesFiles" child, and the next line
			// then throws.
			XmlNode userInterfacesFilesNode = elementContext.SelectSingleNode(PrintManagerBrick._ContextXmlFileUserInterfacesFilesNodeName);

			// With an empty node no view files are recorded and Initializing skips creating the
			// views.
			if (userInterfacesFilesNode.HasChildNodes)
			{
				// viewsFiles
                IDictionary<string, IList<string>> viewsFilesDescription = Utilities._GetXmlNodeAttributesValues(userInterfacesFilesNode,PrintManagerBrick._ContextXmlFileUserInterferfacesGUIModuleNode,new string[] {PrintManagerBrick._ContextXmlFileUserInterferfacesFileViewsAttributeName});
                // The returned dictionary is keyed by attribute name, so for the single name
                // requested there is one pair, and only the first "GUIModuleFiles" value is kept.
                foreach (KeyValuePair<string, IList<string>> pair in viewsFilesDescription)
                {
                    // Index 0 is the first matching node; a missing attribute yields null here.
                    string viewsFilesPath = this.kernel.GetFullAbsoluteDataPath(this, pair.Value[0]);
                    // Add throws ArgumentException if the same key is already present, so a second
                    // load of the context on the same brick fails.
                    this.userInterfacesFiles.Add(pair.Key, viewsFilesPath);
                }
			}
		}
		#endregion
	}

    #endregion

    #region Utilities
    
    /// <summary>
    /// XML helpers used while reading the brick context.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Returns one list per attribute name, each with one entry per node named nodeName in
        /// document order; a node without that attribute adds null, so every list has the same
        /// length. For two nodes and names {"a"}, where only the second node has a="x", the result
        /// is {"a": [null, "x"]}.
        /// </summary>
        public static IDictionary<string, IList<string>> _GetXmlNodeAttributesValues(XmlNode parentNode, string nodeName, string[] attributeNames)
        {
            // Duplicate attribute names make Add throw ArgumentException.
            Dictionary<string, IList<string>> oReturn = new Dictionary<string, IList<string>>();
            // Initialisation.
            int count = attributeNames.Length;
            for (int index = 0; index < count; index++)
            {
                // Every requested name gets a list, even when no node matches, so callers can
                // index by name without a key check.
                oReturn.Add(attributeNames[index], new List<string>());
            }
            // The name is an XPath evaluated relative to parentNode, so only matching children are
            // found, not deeper descendants.
            XmlNodeList aNodeList = parentNode.SelectNodes(nodeName);
            int numberOfNodes = aNodeList.Count;
            XmlNode oElement;
            XmlAttributeCollection oAttributes;
            XmlAttribute oAttribute;
            for (int nodeIndex = 0; nodeIndex < numberOfNodes; nodeIndex++)
            {
                oElement = aNodeList[nodeIndex];
                oAttributes = oElement.Attributes;
                count = attributeNames.Length;
                for (int attributeIndex = 0; attributeIndex < count; attributeIndex++)
                {
                    string attributeName = attributeNames[attributeIndex];
                    oAttribute = oAttributes[attributeName];
                    if (oAttribute != null)
                    {
                        oReturn[attributeName].Add(oAttribute.Value);
                    }
                    else
                    {
                        // Null is added instead of skipping so the positions stay aligned across
                        // the lists.
                        oReturn[attributeName].Add(null);
                    }
                }
            }
            return oReturn;
        }

    }
    #endregion
}
