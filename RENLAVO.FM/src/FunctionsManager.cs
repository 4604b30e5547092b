/*
 * Keeps an index of the functions defined in parameters-manager models, renders them as the XML
 * functions list for the GUI, and starts the services bound to them. Initialize and the Load
 * methods walk each model's single root function configuration. They record every node in a
 * per-model map and give nodes typed Function or StandardFunction a DTM id, indexed by that id, by
 * configuration id and, once bound, by service id. GetFunctionsList walks the same trees through
 * the GFL generator classes, whose CanManage checks a node's type attribute before writing its
 * element, and then adds separators and dialog box entries. Watched attribute changes, loads,
 * unloads and service bindings request FunctionsListChanged through NotifyFunctionsListChange,
 * which sends it only while an external and an internal gate are both open and otherwise marks it
 * pending. Loading, unloading, list building and dialog box registration share one lock, and
 * Initialize must run before anything else.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Globalization;
using System.Xml;
using System.Diagnostics;
using System.Security;
using ArchitectureLayer ;
using ArchitectureLayer.Architecture ;
using ArchitectureLayer.Services ;
using ParametersManager.Architecture ;
using ParametersManager.Valorizations ;
using ParametersManager.Valorizations.Configurations ;
using ParametersManager.Valorizations.Attributes ;
using ParametersManager.Valorizations.Model ;
using DependenciesEngine ;
using RENLAVO.FM.Architecture ;
using RENLAVO.FM.Architecture.SafetyParams ;
using GUIManager.Architecture ;
using GUIManager.Services ;


using Tools.Xml ;
using GUILibraryInterfaces.DialogBox;


namespace RENLAVO.FM.FunctionsManager
{
	/// <summary>
	/// Implements the IFunctionsProvider interface
	/// --  Provides services for the GUIManager
	/// --  Provides services for the FunctionsNavigator
	/// </summary>
	internal class FunctionsManager
		: FunctionalPort
		, IFunctionsProvider
		, IAsynchronousServiceLauncher
	{
		/// <summary>
		/// Defines the initialization datas of the FunctionsManager
		/// </summary>
		public struct InitializationDatas
		{
			/// <summary>
			/// Initialize copies these fields one by one into the manager. The two attribute paths
			/// are PM paths that Initialize resolves with GetElement, and
			/// functionsManagerDatasModelId names the one model that is never scanned for
			/// functions.
			/// </summary>
			public IKernel kernel ;
			public string brickFullId ;
			public IParametersManagerPort parametersManager ;
			public IDependenciesEngine dependenciesEngine ;
			public IGUIManagerPort guiManager ;
			public string functionsManagerDatasModelId ;
			public string userProfilAttributePath ;
			public string operationPhaseAttributePath ;
			public IServicesManager servicesManager ;
		}

		#region Concerned configuration nodes

		#region XML datas files

		#region Functions list
		/// <summary>
		/// GetFunctionsList writes this attribute through the non-required _FormatXmlAttribute with
		/// an empty value, so the attribute is dropped and the root tag comes out as plain
		/// &lt;ProvidedFunctions&gt;.
		/// </summary>
		private const string _XmlFunctionsListFunctionDefaultId = "defaultFunctionId" ;
		private const string _XmlFunctionTypeUser = "Function" ;
		private const string _XmlFunctionLabelName = "label" ;
		private const string _XmlFunctionNameName = "name" ;
		private const string _XmlFunctionHelpName = "help" ;
		/// <summary>
		/// GFLDTMIdAttribute, GetDialogBoxFunctions and the separator template all write this same
		/// attribute name, and the number written there is the DTM id that RequestFunctionExecution
		/// and GetFunctionService take back.
		/// </summary>
		private const string _XmlFunctionFunctionIdName = "functionId" ;

		/// <summary>
		/// Function status attributes
		/// </summary>
		private const string _XmlFunctionStatusName		= "Status" ;
		/// <summary>
		/// Attribute names of the Status child element. GFLFunctionStatus copies their values from
		/// PRM#Status under the function node, while GetDialogBoxFunctions writes them with fixed
		/// values.
		/// </summary>
		private const string _XmlFunctionStatusCheckedName	= "checked" ;
		private const string _XmlFunctionStatusEnabledName	= "enabled" ;
		private const string _XmlFunctionStatusHiddenName	= "hidden" ;
		private const string _XmlFunctionStatusSeparatorName = "separator" ;
		#endregion Functions list
		#endregion XML files


		#region PM core and descriptions

		#region Structure
		/// <summary>
		/// PM paths are built from Type#Id segments joined by the node separator. For example,
		/// model M, configuration Open, the Status parameter and its enabled attribute give
		/// MDL#M|CFG#Open|PRM#Status|ATB#enabled.
		/// </summary>
		private const string _PMPathNodeSeparator = "|" ;
		private const string _PMPathTypeSeparator = "#" ;
		private const string _PMPathModelElement = "MDL" ;
		private const string _PMPathConfigurationElement = "CFG" ;
		private const string _PMPathParameterElement = "PRM" ;
		private const string _PMPathAttributeElement = "ATB" ;

		/// <summary>
		/// PM Functions model structure
		/// </summary>
		private const int _PMFunctionsModelRootConfigurationsCount = 2 ;
		/// <summary>
		/// A functions model is accepted only with at most two root configurations. Only the first
		/// of these is read, and it must hold exactly one sub configuration, the root of the
		/// function tree. InitializeFunctionsModel and GetModelFunctionsList both apply this same
		/// check.
		/// </summary>
		private const int _PMFunctionsModelRootFunctionsCount = 1 ;
		#endregion Structure

		#region Function type
		private const string _PMFunctionTypeAttributeId = "RENLAVO.FM.Type" ;
		/// <summary>
		/// Relative path of the type attribute on a configuration. CanManage on each function and
		/// group generator compares its value with one type name, and
		/// CreateFunctionsDatasFromConfiguration checks it against functionTypes to decide which
		/// nodes get a DTM id.
		/// </summary>
		private const string _PMFunctionTypeAttributePmPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionTypeAttributeId ;
		#endregion Function type

		#region Function datas
		/// <summary>
		/// Ids of attributes held directly on a function configuration, each addressed as
		/// ATB#&lt;id&gt;. The GFL generators copy their values into the label, name, help, hasGUI,
		/// printable and resizable XML attributes.
		/// </summary>
		private const string _PMFunctionLabelId	= "labelId" ;

		private const string _PMFunctionNameId	= "nameId" ;

		private const string _PMFunctionHelpId	= "helpId" ;

		private const string _PMFunctionHasGUIId	= "hasGUI" ;

		private const string _PMFunctionPrintableId	= "printable" ;

		private const string _PMFunctionResizableId	= "resizable" ;

		/// <summary>
		/// Function icon parameters
		/// </summary>
		private const string _PMFunctionIconId		= "Icon" ;
		/// <summary>
		/// The icon and its path attribute sit in a PRM#Icon parameter below the function, and
		/// GFLFunctionIcon reads the path as PRM#Icon|ATB#path.
		/// </summary>
		private const string _PMFunctionIconPathId	= "path" ;

		/// <summary>
		/// Function status parameters
		/// </summary>
		private const string _PMFunctionStatusId				= "Status" ;
		/// <summary>
		/// These ids equal the XML status names. GFLStandardAttribute relies on this when it
		/// compares its XmlName with _PMFunctionStatusEnabledId to force enabled to false.
		/// </summary>
		private const string _PMFunctionStatusCheckedId			= "checked" ;
		private const string _PMFunctionStatusEnabledId			= "enabled" ;
		private const string _PMFunctionStatusHiddenId			= "hidden" ;
		private const string _PMFunctionStatusSeparatorId		= "separator" ;

        /// <summary>
        /// Function appliction Id
        /// </summary>
        private const string _PMFunctionApplicationId = "ApplicationId";
        /// <summary>
        /// GFLFunctionApplicationId reads this as PRM#ApplicationId|ATB#applicationId. Only
        /// standard functions and standard groups render it.
        /// </summary>
        private const string _PMFunctionApplicationIdId = "applicationId";

		#endregion Function datas

		#endregion PM core and descriptions

		#endregion Concerned nodes

		/// <summary>
		/// Constructor of the Functions Manager
		/// </summary>
		public FunctionsManager(IArchitectureElement myPortOwner)
			: base(myPortOwner)
		{
			// Create new object functions
			converter = new FunctionPathToPmPathConverter();
		}

		/// <summary>
		/// Set from outside. DisplayComplexDialogBox and DisplayComplexDialogBoxNoBorder call
		/// DisplayBorderStyle on it before opening a dialog box, so it must be set before either of
		/// them runs.
		/// </summary>
		public GUIManager.Informations.PrivateDialogBorderStyleInfo DialogBorderStyleInfo
		{
			get;
			set;
		}

		/// <summary>
		/// Initialize Getting Functions List Service
		/// </summary>
		public void Initialize(InitializationDatas myInitialisationDatas)
		{
			// Initialize must run before any other member, because every service reference and the
			// two attributes used elsewhere start out null.
			kernel = myInitialisationDatas.kernel ;
			brickFullId = myInitialisationDatas.brickFullId ;
			parametersManager = myInitialisationDatas.parametersManager ;
			dependenciesEngine = myInitialisationDatas.dependenciesEngine ;
			guiManager = myInitialisationDatas.guiManager ;
			servicesManager = myInitialisationDatas.servicesManager ;
			functionsManagerDatasModelId = myInitialisationDatas.functionsManagerDatasModelId ;
			// The casts require the elements at both paths to be attributes; any other element
			// type throws InvalidCastException. If GetElement finds nothing, the failure only
			// shows later, in SetUserProfile, SetOperationPhase or the window request encoders.
			userProfileAttribute = (IAttribute)parametersManager.GetElement(myInitialisationDatas.userProfilAttributePath) ;
			operationPhaseAttribute = (IAttribute)parametersManager.GetElement(myInitialisationDatas.operationPhaseAttributePath) ;

			// Kept in one field so that SetStateChangedNotifications subscribes the same delegate
			// instance to every watched attribute.
			attributeValueChangedHandler = NotifyAttributeValueChanged;

			IList<IModel> models = parametersManager.GetModels();
			int currentModelIndex;
			int modelsCount = models.Count;
			for (currentModelIndex = 0; currentModelIndex < modelsCount; currentModelIndex++)
			{
				IModel model = models[currentModelIndex] ;
				string modelId = model.Id ;
				// Every model already known to the parameters manager is indexed except the
				// manager's own data model. A model that fails the shape check only raises a
				// warning through servicesManager.
				bool isFunctionsModelBlackList = (modelId.Equals(functionsManagerDatasModelId)) ;
				if (!isFunctionsModelBlackList)
				{
					InitializeFunctionsModel(models[currentModelIndex].Id);
				}
			}
		}

		public string LoadFunctionsModelFile(string modelId, string functionsFilePath, string dependenciesFilePath)
		{
			// The shared lock keeps loading, unloading, list building and dialog box registration
			// from interleaving, so GetFunctionsList never walks a model whose index is half
			// built.
			lock (lockerFunctionsLoading)
			{
				string functionsModelId = modelId;

				IList<string> filesPath = new List<string>();
				// A null or empty path loads nothing, and the call then relies on modelId already
				// being known to the parameters manager when InitializeFunctionsModel looks it up.
				bool functionsFilePathIsValid = (!string.IsNullOrEmpty(functionsFilePath));
				if (functionsFilePathIsValid)
				{
					filesPath.Add(functionsFilePath);
				}

				// Load model file
				parametersManager.LoadModelsFromFiles(filesPath, null);

				// Load dependencies file
				if (dependenciesFilePath != null)
				{
					dependenciesEngine.LoadDependenciesFile(dependenciesFilePath, true);
				}

				// Initialize
				InitializeFunctionsModel(modelId);

				// Sent after indexing so that a listener rebuilding the list sees the new
				// functions. Loading a modelId that is already indexed makes functionsModels.Add
				// throw before this point. The id returned is modelId unchanged.
				NotifyFunctionsListChange();

				return functionsModelId;
			}
		}

		/// <summary>
		/// Same steps as LoadFunctionsModelFile, but with in-memory content. The model buffer is
		/// skipped when null or empty, while the dependencies buffer is always passed on, whatever
		/// its value.
		/// </summary>
		public string LoadFunctionsModelBuffer(string modelId, string functionsModelBuffer, string dependenciesBuffer)
		{
			lock (lockerFunctionsLoading)
			{
				string functionsModelId = modelId;

				if (!string.IsNullOrEmpty(functionsModelBuffer))
				{
					parametersManager.LoadModelFromResource(functionsModelBuffer, null);
				}

				dependenciesEngine.LoadDependencies(dependenciesBuffer, true);

				InitializeFunctionsModel(modelId);

				NotifyFunctionsListChange();
				
				return functionsModelId;
			}
		}

		/// <summary>
		/// This overload names resources of a module instead of carrying content. The model is
		/// loaded only for a non-empty path, the dependencies call always runs, and null is passed
		/// as its last argument.
		/// </summary>
		public string LoadFunctionsModelBuffer(string modelId, string moduleId, string functionsModelFilePath, string dependenciesFilePath)
		{
			lock (lockerFunctionsLoading)
			{
				string functionsModelId = modelId;

				if (!string.IsNullOrEmpty(functionsModelFilePath))
				{
					parametersManager.LoadModelFromResource(moduleId, functionsModelFilePath, null);
				}

				dependenciesEngine.LoadDependencies(moduleId, dependenciesFilePath, true, null);

				InitializeFunctionsModel(modelId);

				NotifyFunctionsListChange();

				return functionsModelId;
			}
		}

		public void UnloadFunctionsModel(string modelId)
		{
			// An unknown model id does nothing and sends no notice. Held as the loads hold it, so
			// a list built on another thread never meets the model half unloaded.
			lock (lockerFunctionsLoading)
			if (functionsModels.ContainsKey(modelId))
			{
				// The model's functions are removed from all three indexes before the model itself
				// is dropped, so no DTM id, function model id or service id keeps pointing at
				// removed data. Group nodes never had entries there, hence the IsFunction test.
				FunctionsModelDatas functionsModelDatas = functionsModels[modelId];
				foreach (FunctionDatas functionDatas in functionsModelDatas.Values)
				{
					if (functionDatas.IsFunction)
					{
						functionsDTMIds.Remove(functionDatas.DTMId);
						functionsIds.Remove(functionDatas.FunctionModelId);
						string serviceId = functionDatas.ServiceId;
						if (!string.IsNullOrEmpty(serviceId))
						{
							functionsServiceIds.Remove(serviceId);
						}
					}
				}
				functionsModels.Remove(modelId);

				// The parameters manager unloads its model only after this manager has dropped
				// every reference to it.
				parametersManager.UnloadModel(modelId);

				// The notice is sent only when something was actually removed.
				NotifyFunctionsListChange();
			}
		}

		/// <summary>
		/// Set user current profile
		/// </summary>
		/// <param name="userProfile">user profile</param>
		public void SetUserProfile(string userProfile)
		{
			// Written as a string into the attribute resolved in Initialize, with this manager
			// passed as the change owner.
			userProfileAttribute.ChangeFromString(this, userProfile) ;
		}

		/// <summary>
		/// Set user current operation phase
		/// </summary>
		/// <param name="operationPhase">operation phase</param>
		private void SetOperationPhase(string operationPhase)
		{
			// Called at the start of GetFunctionsList and just before a service start in
			// RequestFunctionExecution, so the phase attribute holds the caller's value while the
			// list is built or the service starts.
			operationPhaseAttribute.ChangeFromString(this, operationPhase) ;
		}

		//
		// Functions
		// -------------------------
		// 
		/// <summary>
		/// Register a service for a function
		/// </summary>
		/// <param name="modelId">model id</param>
		/// <param name="functionModelId">function model id</param>
		/// <param name="serviceId">service id</param>
		public void RegisterFunctionService(string modelId, string functionModelId, string serviceId)
		{
			// A notice is sent only when SetFunctionService found the function, and this includes
			// the case where an earlier binding was kept.
			bool requestedServiceRegistrationIsSucceed = SetFunctionService(modelId, functionModelId, serviceId);
			if (requestedServiceRegistrationIsSucceed)
			{
				NotifyFunctionsListChange();
			}
		}

		/// <summary>
		/// Unregister a function service
		/// </summary>
		/// <param name="modelId">model id</param>
		/// <param name="functionModelId">function model id</param>
		public void UnregisterFunctionService(string modelId, string functionModelId)
		{
			// Always sends a notice, even when the model or function is unknown and nothing was
			// reset.
			ResetFunctionService(modelId, functionModelId);
			NotifyFunctionsListChange();
		}

		/// <summary>
		/// Service set function service
		/// </summary>
		/// <param name="modelId">model id</param>
		/// <param name="functionModelId">function model id</param>
		/// <param name="serviceId">service id</param>
		/// <returns></returns>
		private bool SetFunctionService(string modelId, string functionModelId, string serviceId)
		{
			// Returns true whenever the function exists, whether or not a binding was made. A
			// group node, or a serviceId already bound to some function, leaves everything
			// unchanged. For example, binding service S to F2 while S serves F1 keeps S on F1 and
			// still returns true.
			bool serviceIsSet = false ;
			Debug.Assert(!string.IsNullOrEmpty(serviceId)) ;
			// Get functionDatas
			FunctionDatas functionDatas = GetFunctionDatas(modelId, functionModelId);


			if (functionDatas != null)
			{
				if (functionDatas.IsFunction && !functionsServiceIds.ContainsKey(serviceId))
				{
					functionDatas.ServiceId = serviceId;
					functionsServiceIds.Add(serviceId, functionDatas);
				}
				serviceIsSet = true;
			}
			return serviceIsSet ;
		}

		/// <summary>
		/// Service reset function service
		/// </summary>
		private void ResetFunctionService(string modelId, string functionModelId)
		{
			// Get function datas
			FunctionDatas functionDatas = GetFunctionDatas(modelId, functionModelId);
			if (functionDatas != null)
			{
				// Groups never hold a binding, so only functions are reset.
				if (functionDatas.IsFunction)
				{
					// ServiceId is null until a service is bound, and Dictionary.Remove throws on
					// a null key, so this expects a function that has been bound at least once.
					functionsServiceIds.Remove(functionDatas.ServiceId);
					functionsServiceIds.Remove(functionDatas.ServiceId) ;
					// Set to empty rather than null: GetFunctionService and
					// RequestFunctionExecution both test IsNullOrEmpty, so the function now reads
					// as unbound.
					functionDatas.ServiceId = string.Empty;
				}
			}
		}

		/// <summary>
		/// Get the function service
		/// </summary>
		/// <param name="functionDtmId">function dtm id</param>
		/// <returns></returns>
		public string GetFunctionService(int functionDtmId)
		{
			// The indexer throws KeyNotFoundException for a DTM id that was never given out or
			// whose model was unloaded.
			FunctionDatas functionDatas = functionsDTMIds[functionDtmId] ;
			string serviceId = functionDatas.ServiceId;
			if (string.IsNullOrEmpty(serviceId))
			{
				serviceId = string.Empty;
			}
			// For example, a function bound to Svc gives <GetServiceIdRet serviceId="Svc"/>, and
			// an unbound one gives serviceId="".
			return string.Format(CultureInfo.InvariantCulture, _GetFunctionServiceReturnFormat, serviceId);
		}

		/// <summary>
		/// Enable notifications
		/// </summary>
		/// <param name="enabled">true to enable notifications; false to disable it</param>
		public void EnableNotifications(bool enabled)
		{
			// Sets only the external gate. Reopening it flushes at most one FunctionsListChanged,
			// and only if one was held back; closing it sends nothing. GetFunctionsList also opens
			// this gate on its first call.
			notificationsAreExternallyAllowed = enabled;
			if (notificationsAreExternallyAllowed)
			{
				NotifyPendingFunctionsListChange();
			}
		}

		/// <summary>
		/// Suspend all functions => all function registrationc ~> all functions are disabled
		/// </summary>
		public void SuspendAllFunctions()
		{
			// Closing notifications around the flag change keeps a flush from running in between.
			// Reopening sends only a notice that was already pending, so listeners see the
			// disabled statuses on their next GetFunctionsList, where GFLStandardAttribute writes
			// enabled as false.
			EnableNotifications(false);
			isInSuspendedFunctionsMode = true;
			EnableNotifications(true);
		}

		/// <summary>
		/// Restore all functions after a suspension
		/// </summary>
		public void RestoreAllFunctions()
		{
			EnableNotifications(false);
			isInSuspendedFunctionsMode = false;
			EnableNotifications(true);
			// Unlike SuspendAllFunctions, this requests a fresh notice so listeners rebuild the
			// list with the stored enabled values; AreAllFunctionsDisable, if set, still forces
			// them to false.
			NotifyFunctionsListChange();
		}

		/// <summary>
		/// Prohibit all functions ~> all functions are disabled
		/// </summary>
		public void ProhibitAllFunctions()
		{
			// No member shown clears this public flag again. While it is set, every rendered
			// enabled status is false whatever the PM value.
			AreAllFunctionsDisable = true;
			NotifyFunctionsListChange();
		}


		public void DisableAllFunctions()
		{
			// Collects the model id of every indexed function across all models and disables them
			// all through DisableFunctions, which sends one notice at the end.
			ArrayList list = new ArrayList() ;
			foreach (KeyValuePair<string, FunctionDatas> functionPair in functionsIds)
			{
				list.Add(functionPair.Key);
			}
			// ToArray with the String type builds a string[], so the as-cast yields that array and
			// not null.
			DisableFunctions(list.ToArray(Type.GetType(Type.GetType("System.String").AssemblyQualifiedName)) as string[]);
		}


		#region _FormatXmlAttribute

		private static string _FormatXmlAttribute(string attributeName, string attributeValue)
		{
			// Optional form: a null or empty value produces no attribute at all.
			return _FormatXmlAttribute(attributeName, attributeValue, false) ;
		}

		private static string _FormatXmlAttribute(string attributeName, string attributeValue, bool isRequired)
		{
			string xmlAttribute ;
			// For example, name with Open gives name="Open" with a leading space. Label with an
			// empty value gives nothing, or label="" when isRequired is true.
			if ((!string.IsNullOrEmpty(attributeValue)) || isRequired)
			{
				xmlAttribute = string.Format(CultureInfo.InvariantCulture, _XmlAttributeFormat, attributeName, attributeValue) ;
			}
			else
			{
				xmlAttribute = string.Empty ;
			}
			return xmlAttribute ;
		}
		#endregion _FormatXmlAttribute

		#region Reading PM functions list

		/// <summary>
		/// _GetFunctionsList
		/// </summary>
		/// <param name="modelId">model id</param>
		/// <returns></returns>
		private string GetModelFunctionsList(string modelId)
		{
			// Create function list
			StringBuilder functionsList = new StringBuilder(_FunctionsListStringMinimumCapacity);
			// Get PM function model 
			IModel model = parametersManager.GetModel(modelId);
			// Builds one model's part of the functions list, using the same shape check as
			// InitializeFunctionsModel. A model that fails the check contributes an empty string
			// and a warning.
			IList<IConfiguration> rootConfigurations = model.GetRootConfigurations() ;
			int rootConfigurationsCount = rootConfigurations.Count ;
			if (rootConfigurationsCount <= _PMFunctionsModelRootConfigurationsCount)
			{
				// Zero root configurations also pass the test above, and indexing [0] then throws.
				IConfiguration rootConfiguration = rootConfigurations[0] ;
				IList<IConfiguration> rootFunctions = rootConfiguration.GetSubConfigurations() ;
				int rootFunctionsCount = rootFunctions.Count;

				if (rootFunctionsCount == _PMFunctionsModelRootFunctionsCount)
				{
					// root datas function

					// Root PM empty group  = root functions "name", "help", (not "label" !)
					FMGFLContext functionsListPathItemGroupContext = new FMGFLContext(this, modelId,kernel) ;
					// The context gives the generators DTM id lookups for this model and the
					// absolute bin path used for icons. A new context and generator tree are built
					// for each model on every call.
					GFLFunctionUserRootGroup functionsListGroupRoot = new GFLFunctionUserRootGroup(this, functionsListPathItemGroupContext);
					IConfiguration rootMenu = rootFunctions[0];
					functionsListGroupRoot.PMElement = rootMenu;
					// The root generator writes no tag of its own and no label, name or help; it
					// renders only the children of the root menu. If the root menu's type
					// attribute is not FunctionsGroup, GetElementXml returns null and Append adds
					// nothing.
					string functionsListGroupXml = functionsListGroupRoot.GetElementXml();
					functionsList.Append(functionsListGroupXml);
				}
				else
				{
					// ERROR
					servicesManager.NotifyError(ErrorLevel.Warning, brickFullId + _ErrorMessageCanNotManageMultiRootFunctionsModel);
				}
			}
			else
			{
				// ERROR
				servicesManager.NotifyError(ErrorLevel.Warning, brickFullId + _ErrorMessageCanNotManageMultiRootConfigurationsModel);
			}

			return functionsList.ToString() ;
		}

		public string GetFunctionsList(string operationPhase)
		{
			// The lock is held for the whole build, so loads and unloads on other threads wait
			// until the list is complete.
			lock (lockerFunctionsLoading)
			{
				// Create function list
				StringBuilder functionsList = new StringBuilder(_FunctionsListStringMinimumCapacity);

				// This is turned off while the list is built, so attribute changes (including the
				// operation phase set just below) do not send FunctionsListChanged in the middle
				// of the build. Those changes only set the pending flag. Turning it back on at the
				// end does not send them. They go out with the next NotifyFunctionsListChange or
				// EnableNotifications(true). A change notified from another thread meanwhile is
				// sent once the build ends.
				Interlocked.Exchange(ref functionsListBuild, 1);
				notificationsAreInternallyAllowed = false;
				// Set before any status is read, so the phase attribute holds the caller's value
				// for the whole build.
				SetOperationPhase(operationPhase);

				// Functions, start
				string defaultFunctionId = string.Empty;
				// Because the default id is empty, the optional attribute is dropped and the
				// result is <ProvidedFunctions>.
				string stringFormat = string.Format(CultureInfo.InvariantCulture, _GFLRootStartArg, _FormatXmlAttribute(_XmlFunctionsListFunctionDefaultId, defaultFunctionId));
				functionsList.Append(stringFormat);

				// Functions, pagebutton root = root of functions;  label, name and help = empty
				string pageButtonLabel = string.Empty;
				string pageButtonName = string.Empty;
				string pageButtonHelp = string.Empty;
				// The required form keeps all three attributes even though they are empty:
				// <Functions label="" name="" help="">.
				stringFormat = string.Format(CultureInfo.InvariantCulture, _GFLRootFunctionsGroupStartArg, _FormatXmlAttribute(_XmlFunctionLabelName, pageButtonLabel, true), _FormatXmlAttribute(_XmlFunctionNameName, pageButtonName, true), _FormatXmlAttribute(_XmlFunctionHelpName, pageButtonHelp, true));
				functionsList.Append(stringFormat);

				// Append sub functions
				IList<IModel> models = parametersManager.GetModels();
				// The copy is iterated so that removing from models does not disturb the
				// enumeration. Only the first model with that id is removed.
				IList<IModel> toRemoveModels = new List<IModel>(models);
				foreach (IModel model in toRemoveModels)
				{
					if (model.Id == "RENLAVO.FM.DatasModel")
					{
						models.Remove(model);
						break;
					}
				}

				int modelsCount = models.Count;

				// Separator ids count down from int.MaxValue so they stay apart from DTM ids,
				// which count up from 0. The separator before the second model gets 2147483647,
				// the one before the third 2147483646.
				int functionSeparatorId = int.MaxValue;

				// Append user functions, with a page button as a group entries
				for (int currentModelIndex = 0; currentModelIndex < modelsCount; currentModelIndex++)
				{
					// Functions separator
					if (currentModelIndex > 0)
					{
						// Fills the {separatorId} placeholder of the fixed separator template with
						// the current id.
						string functionSeparator = _FunctionSeparator.Replace(_SeparatorId, functionSeparatorId.ToString());
						functionsList.Append(functionSeparator);
						functionSeparatorId--;
					}

					IModel model = models[currentModelIndex];
					// A model is skipped when its id equals the manager's own data model id, the
					// same test as in Initialize.
					bool isFunctionsModelBlackList = model.Id.Equals(functionsManagerDatasModelId);
					if (!isFunctionsModelBlackList)
					{
						string pageButtonPlusFunctions = GetModelFunctionsList(model.Id);
						functionsList.Append(pageButtonPlusFunctions);
					}
				}

				//Dialog Box Functions
				functionsList.Append(GetDialogBoxFunctions());

				// Functions, end
				stringFormat = string.Format(CultureInfo.InvariantCulture, _GFLRootFunctionsGroupEndArg);
				// These closing tags match the two opening tags written before the models.
				functionsList.Append(stringFormat); // page button root closing tag

				stringFormat = string.Format(CultureInfo.InvariantCulture, _GFLRootEndArg);
				functionsList.Append(stringFormat);

				// Until the first list is built, external notifications stay closed and every
				// change is only marked pending; this first build opens them.
				if (firstCallOfGetFunctionsList)
				{
					notificationsAreExternallyAllowed = true ;
					firstCallOfGetFunctionsList = false ;
				}

				notificationsAreInternallyAllowed = true;
				// Exchange resets the state to 0 and returns the old one. A 2 means another thread
				// held back a notice during the build, and that notice is sent now that both gates
				// are open.
				if (Interlocked.Exchange(ref functionsListBuild, 0) == 2)
				{
					NotifyPendingFunctionsListChange();
				}

				return functionsList.ToString();
			}
		}

		private string GetDialogBoxFunctions()
		{
			// Writes one Function element for each name in dialogBoxList. The label is the GUI
			// manager's dialog box title, name and help are set to the name, hasGUI is true, and
			// the Status is enabled with hidden set to true.
			StringBuilder functionsSb = new StringBuilder();
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Encoding = Encoding.UTF8;
			settings.Indent = true;
			settings.OmitXmlDeclaration = true;
			// Fragment conformance lets several top-level Function elements be written without a
			// root, and omitting the declaration lets the text be appended inside the list.
			settings.ConformanceLevel = ConformanceLevel.Fragment;
			XmlWriter xmlWriterResult = XmlWriter.Create(functionsSb, settings);

			foreach (string dialogBox in dialogBoxList)
			{
				xmlWriterResult.WriteStartElement("Function");
				xmlWriterResult.WriteAttributeString(_XmlFunctionLabelName, guiManager.GetDialogBoxTitle(dialogBox));
				xmlWriterResult.WriteAttributeString(_XmlFunctionNameName, dialogBox);
				xmlWriterResult.WriteAttributeString(_XmlFunctionHelpName, dialogBox);
				xmlWriterResult.WriteAttributeString(_PMFunctionHasGUIId, "true");
				// The DTM id is taken from functionsIds under the name exactly as stored in
				// dialogBoxList, so the indexer throws if no function is indexed under that name.
				xmlWriterResult.WriteAttributeString(_XmlFunctionFunctionIdName, functionsIds[dialogBox].DTMId.ToString());
				xmlWriterResult.WriteStartElement(_XmlFunctionStatusName);
				xmlWriterResult.WriteAttributeString(_XmlFunctionStatusCheckedName, "false");
				xmlWriterResult.WriteAttributeString(_XmlFunctionStatusEnabledName, "true");
				xmlWriterResult.WriteAttributeString(_XmlFunctionStatusHiddenName, "true");
				xmlWriterResult.WriteAttributeString(_XmlFunctionStatusSeparatorName, "false");
				xmlWriterResult.WriteEndElement();
				xmlWriterResult.WriteEndElement();
			}
			// XmlWriter buffers its output, and the flush puts it into the StringBuilder before
			// the builder is read.
			xmlWriterResult.Flush();

			return functionsSb.ToString() ;
		}

		#endregion Reading PM functions list

		#region Requesting function execution

		/// <summary>
		/// Request a function execution
		/// </summary>
		/// <param name="functionDtmId">function dtm id</param>
		/// <param name="operationPhase">operation phase</param>
		public string RequestFunctionExecution(int functionDtmId, string operationPhase)
		{
			// An unknown DTM id or an unbound function gives started="false" and starts nothing.
			bool isStarted = false;
			// Get functionDatas
			if (functionsDTMIds.ContainsKey(functionDtmId))
			{
				// The internal gate is closed while the phase is set and the service starts, so
				// attribute changes these cause are only marked pending. Reopening the gate below
				// sends nothing; a held notice goes out with the next notify call or
				// EnableNotifications(true).
				notificationsAreInternallyAllowed = false;
				FunctionDatas functionDatas = functionsDTMIds[functionDtmId] ;
				string serviceId = functionDatas.ServiceId;
				if (!string.IsNullOrEmpty(serviceId))
				{
					SetOperationPhase(operationPhase);

					ServiceResult serviceResult;
					isStarted = servicesManager.Start(functionDatas.ServiceId, this, out serviceResult);
					// Only a SUCCESS result sends FunctionFinished from here. This manager is
					// passed as the launcher, and NotifyAsynchronousServiceExecutionFinished sends
					// FunctionFinished if it is called back.
					if (serviceResult == ServiceResult.SUCCESS)
					{
						NotifyFunctionEnd(functionDatas, true);
					}
				}
				notificationsAreInternallyAllowed = true;
			}

			// For example, a started service gives <InvokeFunctionRequestRet started="true"/>;
			// ToLower turns True into true.
			return string.Format(_RequestFunctionExecutionReturnFormat, isStarted.ToString().ToLower());
		}

		/// <summary>
		/// Change a function state
		/// </summary>
		/// <param name="modelId">model id</param>
		/// <param name="functionModelId">function model id</param>
		/// <param name="attributePath">attribute pm path</param>
		/// <param name="newState">attribute new state</param>
		public void ChangeFunctionState(string modelId, string functionModelId, string attributePath, string newState)
		{
			// Get functionDatas
			FunctionDatas functionDatas = GetFunctionDatas(modelId, functionModelId);

			// Change function attribute value
			ChangeFunctionAttributeValue(functionDatas, attributePath, newState) ;
		}

		/// <summary>
		/// Get a function state
		/// </summary>
		/// <param name="modelId">model id</param>
		/// <param name="functionModelId">function model id</param>
		/// <param name="attributePath">attribute pm path</param>
		/// <returns></returns>
		public object GetFunctionState(string modelId, string functionModelId, string attributePath)
		{
			// Get functionDatas
			FunctionDatas functionDatas = GetFunctionDatas(modelId, functionModelId);

			// Get function attribute value
			return GetFunctionAttributeValue(functionDatas, attributePath) ;
		}

		/// <summary>
		/// Attribute value modifier
		/// </summary>
		/// <param name="functionDatas">function datas</param>
		/// <param name="attributePath">"path.function.attribute"</param>
		/// <param name="newState">new value</param>
		private void ChangeFunctionAttributeValue(FunctionDatas functionDatas, string attributePath, string newState)
		{
			// Only paths the converter knows pass this test. For example, Status.enabled becomes
			// PRM#Status|ATB#enabled, and for function Open of model M the full path is
			// MDL#M|CFG#Open|PRM#Status|ATB#enabled. Unknown paths give an empty string and change
			// nothing. functionDatas must be non-null here, yet GetFunctionDatas returns null for
			// an unknown model or function.
			string pmPath = _ConvertFunctionPathToPMPath(attributePath);
			bool pmPathIsValid = (!string.IsNullOrEmpty(pmPath));
			if (pmPathIsValid)
			{
				string attributeFullPMPath = functionDatas.PMFullPath + _PMPathNodeSeparator + pmPath;
				IAttribute attribute = (IAttribute)parametersManager.GetElement(attributeFullPMPath);
				if (attribute != null)
				{
					// Written as a string with this manager as owner. When the attribute raises
					// ValueChanged and is one that SetStateChangedNotifications watches, the
					// handler requests a list-change notice.
					attribute.ChangeFromString(this, newState) ;
				}
			}
		}

		/// <summary>
		/// Attribute value getter
		/// </summary>
		/// <param name="functionDatas">function datas</param>
		/// <param name="attributePath">path.function.attribute</param>
		/// <returns></returns>
		private object GetFunctionAttributeValue(FunctionDatas functionDatas, string attributePath)
		{
			object value = null ;
			// Uses the same path translation as ChangeFunctionAttributeValue. Null comes back for
			// an unknown path or a missing attribute.
			string pmPath = _ConvertFunctionPathToPMPath(attributePath);
			bool pmPathIsValid = (!string.IsNullOrEmpty(pmPath));
			if (pmPathIsValid)
			{
				string attributeFullPMPath = functionDatas.PMFullPath + _PMPathNodeSeparator + pmPath;
				IAttribute attribute = (IAttribute)parametersManager.GetElement(attributeFullPMPath);
				if (attribute != null)
				{
					value = attribute.AsObject() ;
				}
			}
			return value ;
		}
		#endregion Requesting function execution

		#region Notifications

		/// <summary>
		/// Notify _FunctionFinished event
		/// </summary>
		/// <param name="functionDatas">function datas</param>
		/// <param name="result">result</param>
		private void NotifyFunctionEnd(FunctionDatas functionDatas, bool result)
		{
			// For example, DTM id 5 with success gives <FunctionFinishedArgs functionId="5"
			// success="true"/> as the event argument.
			string args = string.Format(CultureInfo.InvariantCulture, _FunctionFinishedArgs, functionDatas.DTMId, result.ToString().ToLower(CultureInfo.InvariantCulture));
			servicesManager.NotifyEvent("FunctionFinished", args);
		}

		/// <summary>
		/// Notify _FunctionsListChanged event (public: called by AIF)
		/// </summary>
		private bool isNotifyFunctionsListChangeWaiting = false;
		public void NotifyFunctionsListChange()
		{
			// The notice is sent at once only when both gates are open, which also clears any
			// pending mark.
			if (notificationsAreExternallyAllowed && notificationsAreInternallyAllowed) 
			{
				string args = string.Format(CultureInfo.InvariantCulture, _FunctionsListChangedArgs);
				servicesManager.NotifyEvent("FunctionsListChanged", args);
				isNotifyFunctionsListChangeWaiting = false;
			}
			else
			{
				// Otherwise the notice is marked pending. The call below lets a list build running
				// on another thread take the notice over and send it when the build ends.
				isNotifyFunctionsListChangeWaiting = true;
				NotifyPendingFunctionsListChange();
			}
		}

		/// <summary>
		/// Notify pending _FunctionsListChanged event (private: called by the EnableNotifications, a held back notice and a list's build as it ends)
		/// </summary>
		private void NotifyPendingFunctionsListChange()
		{
			// This sends only when a change was marked as pending, so opening notifications twice
			// sends one notice. Held back by a list being built on another thread, the notice is
			// left to that build, which sends it as it ends (without waiting for it: the thread
			// building may be waiting for this one), or sent here if the build has just ended.
			if (!(notificationsAreExternallyAllowed && notificationsAreInternallyAllowed) && !Monitor.IsEntered(lockerFunctionsLoading))
			{
				// Moves the build state from 1 to 2 only; with no build running it stays 0, and
				// the notice waits for the next opening. The lock test stops the building thread,
				// which closes the internal gate itself, from marking its own changes.
				Interlocked.CompareExchange(ref functionsListBuild, 2, 1);
			}
			if (notificationsAreExternallyAllowed && notificationsAreInternallyAllowed) 
			{
				// The gates are checked again after the marking above, so a build that ended in
				// between does not leave the notice stranded.
				if (isNotifyFunctionsListChangeWaiting)
				{
					string args = string.Format(CultureInfo.InvariantCulture, _FunctionsListChangedArgs);
					servicesManager.NotifyEvent("FunctionsListChanged", args);
					isNotifyFunctionsListChangeWaiting = false;
				}
			}
		}

		/// <summary>
		/// Notify AsynchronousService Execution Finished
		/// </summary>
		/// <param name="serviceId">service Id</param>
		/// <param name="owner">service owner</param>
		/// <param name="result">result</param>
		public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, params object[] result)
		{
			// Only services bound to a function are reported. Success is always reported as true,
			// whatever results are passed in.
			if (functionsServiceIds.ContainsKey(serviceId))
			{
				FunctionDatas functionDatas = functionsServiceIds[serviceId];
				NotifyFunctionEnd(functionDatas, true);
			}
		}

		private void SetStateChangedNotifications(IConfiguration configuration)
		{
			// Subscribes the shared handler to each watched label, help, icon path and status
			// attribute present under this configuration. Missing ones come back null from
			// GetChild and are skipped.
			int attributesCount = pMfunctionModifiableStates.Length;
			for (int currentAttributeIndex = 0; currentAttributeIndex < attributesCount; currentAttributeIndex++)
			{
				IAttribute attribute = (IAttribute)configuration.GetChild(pMfunctionModifiableStates[currentAttributeIndex]);
				if (attribute != null)
				{
					attribute.ValueChanged += attributeValueChangedHandler;
				}
			}
		}

		/// <summary>
		/// Notify function attribute value changed
		/// </summary>
		/// <param name="owner">owner</param>
		/// <param name="attribute">attribute</param>
		private void NotifyAttributeValueChanged(object owner, IAttribute attribute)
		{
			IElement attributeGroup = attribute.Parent;
			IElement functionConfiguration = attributeGroup.Parent;
			// Any watched change, on any function or group, becomes one list-change request, gated
			// like every other request.
			NotifyFunctionsListChange();
		}
		#endregion Notifications

		#region Functions datas features

		/// <summary>
		/// Get a new function DTM Id
		/// </summary>
		/// <returns></returns>
		private int GetNewFunctionDTMid()
		{
			// Post-increment: the first function gets 0 and the next gets 1. The counter is shared
			// by all models and never goes back, so ids from unloaded models are not reused.
			return currentNewFunctionDTMid++ ;
		}

		/// <summary>
		/// Creates function datas from configuration
		/// </summary>
		/// <param name="functionsModelDatas">functions model datas</param>
		/// <param name="modelId">model id</param>
		/// <param name="configuration">configuration</param>
		private void CreateFunctionsDatasFromConfiguration(FunctionsModelDatas functionsModelDatas, string modelId, IConfiguration configuration)
		{
			IList<IConfiguration> subConfigurations = configuration.GetSubConfigurations();
			int subConfigurationsCount = subConfigurations.Count;

			// Analyze function type
			IAttribute functionTypeAttribute = configuration.GetAttribute(_PMFunctionTypeAttributeId);
			bool isRecognizedFunction = false;
			if (functionTypeAttribute != null)
			{
				// The predicate object is a shared field, so its value is set right before each
				// Exists call. The recursion below sets it again only after this call has
				// returned.
				findStringPredicate.valueToFind = functionTypeAttribute.AsString();
				// Only StandardFunction and Function count as functions. Groups, and nodes with
				// any other type attribute or none, do not.
				isRecognizedFunction = Array.Exists(functionTypes, findStringPredicate.Matches);
			}

			string functionModelId = configuration.Id ;
			// For example, model M and configuration Open give MDL#M|CFG#Open, the base that
			// attribute paths are appended to.
			string functionPMFullPath = _PMPathModelElement + _PMPathTypeSeparator + modelId + _PMPathNodeSeparator +  _PMPathConfigurationElement + _PMPathTypeSeparator + functionModelId ;

			int newDtmId;
			if (isRecognizedFunction)
			{
				newDtmId = GetNewFunctionDTMid();
			}
			else
			{
				// Groups and untyped nodes keep -1 and are not indexed by DTM id.
				newDtmId = _FunctionDTMIdInvalid;
			}

			FunctionDatas functionDatas = new FunctionDatas(functionModelId, modelId, isRecognizedFunction, functionPMFullPath, newDtmId);
			// Every visited node, function or not, goes into the model's map keyed by
			// configuration id; GetFunctionDatas and GetFunctionByName search this map. A repeated
			// id within one model makes Add throw.
			functionsModelDatas.Add(functionDatas.FunctionModelId, functionDatas);

			if (isRecognizedFunction)
			{
				// Functions are also indexed across all models, so the same function model id in
				// two models makes functionsIds.Add throw.
				functionsDTMIds.Add(functionDatas.DTMId, functionDatas);
				functionsIds.Add(functionDatas.FunctionModelId, functionDatas);
				// A node whose id contains the prefix is bound at once to the service named by the
				// id without the prefix; for example, DialogBoxFunction_Setup binds service Setup.
				// This works because the node was added to the model's map just above, and the
				// binding sends a list-change request.
				if (functionDatas.FunctionModelId.Contains(FUNCTION_DIALOG_BOX_IDENTIFIER))
				{
					RegisterFunctionService(modelId, functionDatas.FunctionModelId, functionDatas.FunctionModelId.Replace(FUNCTION_DIALOG_BOX_IDENTIFIER, ""));
				}
			}
			else
			{
				// The walk descends only into non-function nodes, so children of a function are
				// never indexed.
				for (int currentSubconfiguration = 0; currentSubconfiguration < subConfigurationsCount; currentSubconfiguration++)
				{
					IConfiguration subConfiguration = subConfigurations[currentSubconfiguration];
					CreateFunctionsDatasFromConfiguration(functionsModelDatas, modelId, subConfiguration);
				}
			}

			// Every visited node is watched, starting only after its subtree has been processed.
			SetStateChangedNotifications(configuration);
		}

		/// <summary>
		/// Initialize functions
		/// </summary>
		/// <param name="modelId">model id</param>
		private void InitializeFunctionsModel(string modelId)
		{
			// Get functions model
			IModel functionsModel = parametersManager.GetModel(modelId);

			// A model that is missing or fails the shape check is left unindexed and reported as a
			// warning.
			if (functionsModel != null)
			{
				IList<IConfiguration> modelChildren = functionsModel.GetRootConfigurations();
				int modelChildrenCount = modelChildren.Count ;
				if (modelChildrenCount <= _PMFunctionsModelRootConfigurationsCount)
				{
					IConfiguration rootConfiguration = modelChildren[0] ;
					IList<IConfiguration> rootFunctions = rootConfiguration.GetSubConfigurations() ;
					int rootFunctionsCount = rootFunctions.Count;
					if (rootFunctionsCount == _PMFunctionsModelRootFunctionsCount)
					{
						IConfiguration functionConfiguration = rootFunctions[0] ;
						FunctionsModelDatas functionsModelDatas = new FunctionsModelDatas();
						// The model is added to functionsModels before its tree is walked, because
						// RegisterFunctionService, called during the walk for dialog box nodes,
						// finds functions through functionsModels.
						functionsModels.Add(modelId, functionsModelDatas);
						CreateFunctionsDatasFromConfiguration(functionsModelDatas, modelId, functionConfiguration);
					}
					else
					{
						//ERROR
						servicesManager.NotifyError(ErrorLevel.Warning, brickFullId + _ErrorMessageModelNotValid);
					}
				}
				else
				{
					// ERROR
					servicesManager.NotifyError(ErrorLevel.Warning, brickFullId + _ErrorMessageCanNotManageMultiRootConfigurationsModel);
				}
			}
			else
			{
				//ERROR
				servicesManager.NotifyError(ErrorLevel.Warning, brickFullId + _ErrorMessageModelIdNotValid);
			}
		}

		/// <summary>
		/// Get function datas
		/// </summary>
		/// <param name="modelId">model id</param>
		/// <param name="functionModelId">function model id</param>
		/// <returns></returns>
		private FunctionDatas GetFunctionDatas(string modelId, string functionModelId)
		{
			// Returns null when either the model id or the function id is unknown; both keys must
			// match exactly.
			FunctionDatas functionDatas = null ;
			if (functionsModels.ContainsKey(modelId))
			{
				FunctionsModelDatas functionsModelDatas = functionsModels[modelId] ;
				if (functionsModelDatas.ContainsKey(functionModelId))
				{
					functionDatas = functionsModelDatas[functionModelId] ;
				}
			}
			return functionDatas ;
		}

		/// <summary>
		/// Convert a function path to a PM path
		/// </summary>
		/// <param name="attributePath">function attribute path</param>
		/// <returns></returns>
		private string _ConvertFunctionPathToPMPath(string attributePath)
		{
			return converter.GetPmPathFromFmPath(attributePath);
		}
		#endregion Functions datas features

		#region Port management

		/// <summary>
		/// Do release
		/// </summary>
		protected override void DoRelease()
		{
		}

		/// <summary>
		/// Set brick state
		/// </summary>
		/// <param name="isStarted">is started</param>
		public void SetBrickState(bool isStarted)
		{
			
		}
		#endregion Port management

		#region Private

		#region Fields
		// Bricks and services
		private IKernel kernel;
		/// <summary>
		/// Service and brick references, all set once by Initialize.
		/// </summary>
		private string brickFullId;
		private IParametersManagerPort parametersManager;
		private IDependenciesEngine dependenciesEngine;
		private IGUIManagerPort guiManager;
		private IServicesManager servicesManager;

		// User profile and operation phase attributes
		private IAttribute userProfileAttribute;
		/// <summary>
		/// Both are resolved from PM paths in Initialize. The phase attribute is also read when the
		/// window requests are encoded.
		/// </summary>
		private IAttribute operationPhaseAttribute;

		// Notifications
		private bool notificationsAreExternallyAllowed;
		/// <summary>
		/// Both gates must be true for FunctionsListChanged to be sent. EnableNotifications sets
		/// the external gate, and the first GetFunctionsList opens it. The internal gate is closed
		/// during list builds and function execution.
		/// </summary>
		private bool notificationsAreInternallyAllowed;
		private bool firstCallOfGetFunctionsList = true;
		// 1 while a list is built, 2 once another thread has notified a change meanwhile, else 0
		private int functionsListBuild;
		private IAttributeValueChangedHandler attributeValueChangedHandler;

		// Functions manager datas model Id
		private string functionsManagerDatasModelId;

		// Last DTM Id given to a function
		private int currentNewFunctionDTMid;

		// Suspension mode
		private bool isInSuspendedFunctionsMode;

		// Locks
		private object lockerFunctionsLoading = new object();

		/// <summary>
		/// Translates dotted function attribute paths into PM paths; the constructor creates it.
		/// </summary>
		private FunctionPathToPmPathConverter converter;

		// Functions models
		private readonly  FunctionsModels functionsModels = new FunctionsModels();

		// DTM Id to function datas dictionary
		private readonly FunctionsDTMIds functionsDTMIds = new FunctionsDTMIds();

		// Function model Id to function datas dictionary
		private readonly FunctionsIds functionsIds = new FunctionsIds();

		// Service Id to function datas dictionary (inverse reference : by function)
		private readonly FunctionsServiceIds functionsServiceIds = new FunctionsServiceIds();

		// Dialog boxes
		private List<string> dialogBoxList = new List<string>();
		/// <summary>
		/// RegisterDialogBoxFunctions overwrites this with the owner id followed by Functions; for
		/// example, owner Main gives MainFunctions.
		/// </summary>
		private string dialogBoxModelId = "";

		// Function type finder
		private readonly StringArrayFindPredicate findStringPredicate = new StringArrayFindPredicate();

		// #no_suspension_optim
		public bool AreAllFunctionsDisable = false;


		#region Models

		#region FunctionsModels
		// Functions models = 
		// For each functions model Id
		//   Items
		//     [1..n] FunctionDatas
		private class FunctionsModels : Dictionary<String, FunctionsModelDatas> {}
		#endregion FunctionsModels

		#region FunctionsModelDatas
		// Functions model = 
		//    function model Id to function datas
		private class FunctionsModelDatas : Dictionary<string, FunctionDatas>
		{
		}
		#endregion FunctionsModelDatas

		#region FunctionDatas
		/// <summary>
		/// Indexed record of one configuration node. Everything except the service binding and
		/// label id is fixed when the record is created, and DTMId is -1 for nodes that are not
		/// functions.
		/// </summary>
		private class FunctionDatas
		{
			private readonly bool isFunction;
			private readonly int dTMId;
			private readonly string modelId;
			private readonly string functionModelId;
			private readonly string pMFullPath;
			/// <summary>
			/// Null until a service is bound, and empty after a binding is reset.
			/// </summary>
			private string serviceId;
			private string labelId;

			public class SFunctionStatus : Dictionary<string, object> { }


			public bool IsFunction
			{
				get { return isFunction; }
			}

			public int DTMId
			{
				get { return dTMId; }
			}

			public string ModelId
			{
				get { return modelId; }
			}

			public string FunctionModelId
			{
				get { return functionModelId; }
			}

			public string PMFullPath
			{
				get { return pMFullPath; }
			}

			public string ServiceId
			{
				get { return serviceId; }
				set { serviceId = value; }
			}

			public string LabelId
			{
				get { return labelId; }
				set { labelId = value; }
			}

			public FunctionDatas(string myFunctionModelId, string myModelId, bool myIsFunction, string myPMFullPath, int myDtmId)
			{
				functionModelId = myFunctionModelId;
				modelId = myModelId;
				isFunction = myIsFunction;
				pMFullPath = myPMFullPath;
				dTMId = myDtmId;
			}
		}
		#endregion FunctionDatas

		#endregion Models

		#region FunctionsDTMIds
		// Function DTM Id to Function datas mapping
		private class FunctionsDTMIds : Dictionary<int, FunctionDatas>
		{
		}
		#endregion FunctionsDTMIds

		#region FunctionsIds
		// Function model Id to Function datas mapping
		private class FunctionsIds : Dictionary<string, FunctionDatas>
		{
		}
		#endregion FunctionsIds

		#region FunctionsServiceIds
		// Function model  Service Id to Function datas mapping
		private class FunctionsServiceIds : Dictionary<string, FunctionDatas>
		{
		}
		#endregion FunctionsServiceIds

		#endregion Fields

		#region FunctionPathToPmPathConverter

		/// <summary>
		/// Maps a dotted function attribute path to its PM path relative to the function
		/// configuration, building its table on first use.
		/// </summary>
		private class FunctionPathToPmPathConverter
		{
			// Constants

			// Paths
			private const string _FunctionFmPathSeparator = ".";
			private const string _FunctionIconFmPath = "Icon";
			private const string _FunctionIconPathFmPath = "Icon.path";
			private const string _FunctionStatusFmPath = "Status";
			private const string _FunctionStatusCheckedFmPath = "Status.checked";
			private const string _FunctionStatusEnabledFmPath = "Status.enabled";
			private const string _FunctionStatusHiddenFmPath = "Status.hidden";
			private const string _FunctionStatusSeparatorFmPath = "Status.separator";

			private Dictionary<string, string> _Translations;

			// Functions

			/// <summary>
			/// Initialize the converter
			/// </summary>
			private void _InitializeFunctionPathToPmPathConverter()
			{
				// Label and help are keyed by their PM ids, labelId and helpId, while icon and
				// status entries use dotted paths such as Status.checked.
				_Translations = new Dictionary<string, string>();
				_Translations.Add(_PMFunctionHelpId, "ATB#helpId");
				_Translations.Add(_PMFunctionLabelId, "ATB#labelId");
				_Translations.Add(_FunctionIconPathFmPath, "PRM#Icon|ATB#path");
				_Translations.Add(_FunctionStatusCheckedFmPath, "PRM#Status|ATB#checked");
				_Translations.Add(_FunctionStatusEnabledFmPath, "PRM#Status|ATB#enabled");
				_Translations.Add(_FunctionStatusHiddenFmPath, "PRM#Status|ATB#hidden");
				_Translations.Add(_FunctionStatusSeparatorFmPath, "PRM#Status|ATB#separator");
			}

			/// <summary>
			/// Get a PM corresponding information
			/// </summary>
			/// <param name="fmPath">functions manager path</param>
			public string GetPmPathFromFmPath(string fmPath)
			{
				string pmPath = string.Empty;

				if (_Translations == null)
				{
					_InitializeFunctionPathToPmPathConverter();
				}

				// The lookup is exact and case-sensitive. Status or Icon alone, like any other
				// unknown key, returns the empty string that callers treat as invalid.
				if (_Translations.ContainsKey(fmPath))
				{
					pmPath = _Translations[fmPath];
				}
				return pmPath;
			}
		}

		#endregion FunctionPathToPmPathConverter

		#region StringArrayFindPredicate
		/// <summary>
		/// Holds the value being searched for, so Matches can be handed to Array.Exists as a
		/// Predicate&lt;string&gt;.
		/// </summary>
		private class StringArrayFindPredicate
		{
			public string valueToFind;
			/// <summary>
			/// String is found
			/// </summary>
			/// <param name="arrayValue">array value</param>
			public bool Matches(string arrayValue)
			{
				bool isFound = false;
				// String == is ordinal and case-sensitive, so StandardFunction matches but
				// standardfunction does not.
				if (arrayValue == valueToFind)
				{
					isFound = true;
				}
				return isFound;
			}
		}
		#endregion StringArrayFindPredicate



		#region Delegates
		private delegate MsgBt InvokeDisplayMessageDialogBox(MsgConf settings, List<string> textLinesList);
		#endregion Delegates

		#region Data description

		#region GFLData
		// Functions list PM nodes reading abstracts
		// 
		// GFLData subclasses GFLElement and GFLAttribute are regexpable PM node code generators
		// 
		// This regexpability is written to read specific functions list PM model nodes :
		// 
		// The PM node code generated is a string = the corresponding xml section of functions list content
		// 
		// Regexpable PM node :
		// --------------------
		//  Data
		//   [1] PMElement (use is checked by the regexp execution method that use also PMPath and PMValue that follow)
		//   [2] PMPath (use is checked by the regexp execution method)
		//   [3] PMValue (use is checked by the regexp execution method)
		//  Methods
		//   [4] Constructeur : must set the XmlName attribute 
		//   [5] FillElementXml() : abstract method implemented in each GFLElement and GFLAttribute generator
		// 
		// 
		// The regexp is executed by the access method GetElementXml :
		//  regexpItemCode.PMElement = PMElementToExamin;
		//  bool regexpComplies = CanManage()
		//  if regexpComplies then regexpItemCode.FillElementXml
		// 
		// GFLAttribute implementation
		// ---------------------------
		// Concerned XML attributes are generated by a GFLAttribute subtype implementation
		// 
		// Required PMNode type switch :
		// If XmlName is found then PMPath and PMValue switch the PMElement
		//

		/// <summary>
		/// A functions list PM model node content description
		/// </summary>
		private abstract class GFLData
		{
			private IElement pMElement;
			private string xmlName;
			private string validatorPMElementName;
			private string validatorPMSubElementPath;
			private string validatorPMSubElementValue;

			/// <summary>
			/// GetElementXml calls this only after CanManage accepts the node. It appends to
			/// ElementXml and calls SetEmpty(false) when it writes content.
			/// </summary>
			protected abstract string FillElementXml();

			protected string XmlName
			{
				get
				{
					return xmlName;
				}
				set
				{
					xmlName = value;
				}
			}

			// Generator
			public IElement PMElement
			{
				get { return pMElement; }
				set { pMElement = value; }
			}

			// Regexp complement = "ParametersManager.Valorizations.Elements.XmlName = Regexp{Validator.PMFullPath}"
			public string ValidatorPMElementName
			{
				get { return validatorPMElementName; }
				set { validatorPMElementName = value; }
			}

			// Regexp complement = "Validator.PMFullPath$"
			public string ValidatorPMSubElementPath
			{
				get { return validatorPMSubElementPath; }
				set { validatorPMSubElementPath = value; }
			}

			// Regexp complement = "Validator.PMFullPath$ = Regexp{Validator.PMFullPath}"
			public string ValidatorPMSubElementValue
			{
				get { return validatorPMSubElementValue; }
				set { validatorPMSubElementValue = value; }
			}

			protected StringBuilder ElementXml
			{
				get { return elementXml; }
				set { elementXml = value; }
			}

			/// <summary>
			/// Starts true and is reset by every GetElementXml call, because generator instances
			/// are reused for one node after another.
			/// </summary>
			private bool isEmpty = true;
			private StringBuilder elementXml = new StringBuilder(_FunctionsListStringMinimumCapacity) ;

			//Constructeur 
			public GFLData(Context context)
			{
				myContext = context;
			}

			private readonly Context myContext;
			public Context MyContext
			{
				get
				{
					return myContext;
				}
			}

			protected void ClearElementXml()
			{
				elementXml.Length = 0;
			}

			public bool IsEmpty
			{
				get { return isEmpty; }
			}

			protected void SetEmpty(bool empty)
			{
				isEmpty = empty;
			}

			/// <summary>
			/// Check the PM element using the "regexped" information
			/// </summary>
			protected virtual bool CanManage()
			{
				// Accepts a node when its id matches ValidatorPMElementName, if one is set, and
				// when the child at ValidatorPMSubElementPath, if one is set, exists and, if
				// ValidatorPMSubElementValue is set, has that string value. For example,
				// GFLFunctionUser requires the type attribute to read Function, while
				// GFLFunctionStatus only requires a PRM#Status child.
				bool canManage = false;
				if (pMElement != null)
				{
					bool nameAllowed = false;
					bool valueAllowed = false;
					if (validatorPMElementName != null)
					{
						nameAllowed = validatorPMElementName.Equals(pMElement.Id);
					}
					else
					{
						nameAllowed = true;
					}

					// When a path is set but its child is missing, valueAllowed stays false and
					// the node is rejected.
					if (validatorPMSubElementPath != null)
					{
						IElement subElement = pMElement.GetChild(validatorPMSubElementPath);
						if (subElement != null)
						{
							if (validatorPMSubElementValue != null)
							{
								// The cast requires the child to be an attribute whenever a value
								// has to be compared.
								string pmValue = ((IAttribute)subElement).AsString();
								valueAllowed = validatorPMSubElementValue.Equals(pmValue);
							}
							else
							{
								valueAllowed = true;
							}
						}
					}
					else
					{
						valueAllowed = true;
					}
					canManage = (nameAllowed && valueAllowed);
				}
				return canManage;
			}

			/// <summary>
			/// Returns null when the node is rejected, which GFLSubFunctions reads as no match.
			/// Otherwise it returns the text, and IsEmpty tells whether anything was written.
			/// </summary>
			public virtual string GetElementXml()
			{
				string result = null;

				SetEmpty(true);
				bool canManage = CanManage();
				if (canManage)
				{
					// The builder is reused across nodes, so it is cleared before each fill.
					ClearElementXml();
					FillElementXml();
					result = ElementXml.ToString();
				}
				return result;
			}

			public abstract class Context
			{
				/// <summary>
				/// GFLDTMIdAttribute uses this to turn a configuration id into the DTM id given at
				/// load time.
				/// </summary>
				public abstract int GetFunctionDTMId(string functionModelId);
			}
		}
		#endregion GFLData

		#region GFLAttribute
		/// <summary>
		/// A functions list PM model node content description : XML attribute
		/// </summary>
		private abstract class GFLAttribute : GFLData
		{
			protected const string _AttributeValueXmlStart = "=\"" ;
			protected const string _AttributeValueXmlEnd = "\"" ;

			public GFLAttribute(Context context)
				: base(context)
			{
			}
		}

		/// <summary>
		/// A functions list PM model node code : XMl attributes with Path and Value specified
		/// </summary>
		private class GFLStandardAttribute : GFLAttribute
		{
			public readonly string pMPath;
			private FunctionsManager funcManager;


			public GFLStandardAttribute(FunctionsManager functionsManager, Context context, string myXmlName, string myPMPath)
				: base(context)
			{
				funcManager = functionsManager;
				XmlName = myXmlName;
				pMPath = myPMPath;

				ValidatorPMSubElementPath = myPMPath;
			}

			/// <summary>
			/// Writes XmlName with the value of the attribute at pMPath. The constructor also made
			/// that path the validator, so CanManage rejects the node when the attribute is missing
			/// and nothing is written.
			/// </summary>
			protected override string FillElementXml()
			{
				IAttribute attribute = (IAttribute)PMElement.GetChild(pMPath);
				if (attribute != null)
				{
					string attributeValue = attribute.AsString();
					// Boolean values are lower-cased; for example, True becomes true.
					if (typeof(BooleanAttribute).IsInstanceOfType(attribute))
					{
						attributeValue = attributeValue.ToLower();
						// For the enabled status, prohibition or suspension replaces the PM value
						// with false; other booleans are written as stored.
						if (XmlName == _PMFunctionStatusEnabledId && (funcManager.AreAllFunctionsDisable || funcManager.isInSuspendedFunctionsMode))
						{
							// #no_suspension_optim
							attributeValue = "false";
						}
					}
					// For example, XmlName label with value A&B gives label="A&amp;B".
					// SecurityElement.Escape also escapes <, >, quotes and apostrophes.
					ElementXml.Append(XmlName + _AttributeValueXmlStart + SecurityElement.Escape(attributeValue) + _AttributeValueXmlEnd);
					SetEmpty(false);
				}

				return ElementXml.ToString();
			}
		}

		/// <summary>
		/// Functions list PM model node : XML attribute = Functions DTM id
		/// </summary>
		private class GFLDTMIdAttribute : GFLAttribute
		{
			public const string _MyXmlName = _XmlFunctionFunctionIdName;
			public GFLDTMIdAttribute(Context context)
				: base(context)
			{
				XmlName = _XmlFunctionFunctionIdName;
			}

			/// <summary>
			/// No validator is set, so any non-null node is accepted. The lookup throws for a
			/// configuration id that this model never indexed.
			/// </summary>
			protected override string FillElementXml()
			{
				string functionModelId = PMElement.Id;
				int dtmId = MyContext.GetFunctionDTMId(functionModelId);

				// For example, DTM id 3 gives functionId="3".
				ElementXml.Append(XmlName + _AttributeValueXmlStart + dtmId.ToString() + _AttributeValueXmlEnd);

				SetEmpty(false);

				return ElementXml.ToString();
			}
		}
		#endregion GFLAttribute

		#region GFLElement
		/// <summary>
		/// A functions list PM model node content description : Xml element
		/// </summary>
		private class GFLElement : GFLData
		{
			public const string _ElementXmlEndStart = "</" ;
			public const string _ElementXmlEndEnd = ">" ;
			public const string _ElementXmlStartStart = "<" ;
			public const string _ElementXmlStartEnd = "/>" ;


			public GFLElement(Context context)
				: base(context)
			{
			}

			/// <summary>
			/// Add a sub element provider
			/// </summary>
			/// <param name="subElementProvider"></param>
			protected void AddSubElementProvider(SubElementProvider subElementProvider)
			{
				subElementProviders.Add(subElementProvider);
			}

			/// <summary>
			/// Get a sub element provider
			/// </summary>
			/// <param name="index"></param>
			/// <returns></returns>
			protected SubElementProvider GetSubElementProvider(int index)
			{
				return subElementProviders[index];
			}

			/// <summary>
			/// Get the sub element providers count
			/// </summary>
			/// <returns></returns>
			protected int GetSubElementsCount()
			{
				return subElementProviders.Count;
			}

			/// <summary>
			/// Add an atribut description
			/// </summary>
			/// <param name="attributeDescription"></param>
			protected void AddAttributeDescription(GFLAttribute attributeDescription)
			{
				attributeDescriptions.Add(attributeDescription);
			}

			private readonly IList<GFLAttribute> attributeDescriptions = new List<GFLAttribute>();
			private readonly IList<SubElementProvider> subElementProviders = new List<SubElementProvider>();

			/// <summary>
			/// Start element Xml 
			/// </summary>
			protected virtual void StartElementXml()
			{
				// Options
				StringBuilder attributesXml = new StringBuilder(_FunctionsListStringMinimumCapacity);
				// Each attribute generator is pointed at this element's node. Only generators that
				// wrote something are added, and each such one marks the element non-empty.
				int attributeDescriptionsCount = attributeDescriptions.Count;
				for (int currentAttributeDescription = 0; currentAttributeDescription < attributeDescriptionsCount; currentAttributeDescription++)
				{
					GFLAttribute attributeDescription = attributeDescriptions[currentAttributeDescription];
					attributeDescription.PMElement = PMElement;
					string option = attributeDescription.GetElementXml();
					bool thisOptionIsNotEmpty = !attributeDescription.IsEmpty;
					if (thisOptionIsNotEmpty)
					{
						attributesXml.Append(" " + option);
						SetEmpty(false);
					}
				}

				// Start element tag
				string elementStartTag = _ElementXmlStartStart + XmlName + attributesXml + _ElementXmlEndEnd ;
				ElementXml.Append(elementStartTag);

			}

			/// <summary>
			/// End element Xml
			/// </summary>
			protected virtual void EndElementXml()
			{
				// A non-empty element is closed normally. An empty one has its builder replaced by
				// a self-closing tag such as <Icon/>, and because the parent appends only
				// non-empty children, that text is then discarded.
				if (!IsEmpty)
				{
					string elementEndTag = _ElementXmlEndStart + XmlName + _ElementXmlEndEnd ;
					ElementXml.Append(elementEndTag);
				}
				else
				{
					// Default (Clears the self closing element tag : allows child elements to be self closing elements)
					string elementEmptyTag = _ElementXmlStartStart + XmlName + _ElementXmlStartEnd ;
					ElementXml = new StringBuilder(elementEmptyTag);
				}
			}

			protected override string FillElementXml()
			{
				string elementXml = null;

				// Start Xml
				StartElementXml();

				// Get sub elements
				int subElementsCount = subElementProviders.Count;
				for (int currentSubElementIndex = 0; currentSubElementIndex < subElementsCount; currentSubElementIndex++)
				{
					SubElementProvider subElementProvider = subElementProviders[currentSubElementIndex];
					GFLElement subElement = subElementProvider.Get();
					// Children read the same PM node as their parent; Status, for instance, finds
					// PRM#Status under the function itself.
					subElement.PMElement = PMElement;
					string subElementXml = subElement.GetElementXml();

					// Empty children are left out, so a Function whose PRM#Icon has no path
					// attribute gets no Icon element.
					bool subElementIsNotEmpty = !subElement.IsEmpty;
					if (subElementIsNotEmpty)
					{
						ElementXml.Append(subElementXml);
						SetEmpty(false);
					}

					// Release is empty in both providers shown.
					subElementProvider.Release(); // #dynamic_sub_elements
				}

				// End Xml
				EndElementXml();

				elementXml = ElementXml.ToString();
				return elementXml;
			}

			#region SubElementProvider

			/// <summary>
			/// Sub element provider
			/// </summary>
			protected abstract class SubElementProvider
			{
				public abstract GFLElement Get();

				public abstract void Release();
			}//!#SubElementProvider


			/// <summary>
			/// Static sub element provider
			/// </summary>
			/// <typeparam name="subElementType"></typeparam>
			protected class StaticSubElementProvider<subElementType> : SubElementProvider
				where subElementType : GFLElement
			{
				/// <summary>
				/// Built once when the provider is constructed, which for a parent generator means
				/// when the parent itself is built.
				/// </summary>
				private readonly subElementType subElement;

				public delegate T1 ConstructorDelegate<T1>();

				public StaticSubElementProvider(ConstructorDelegate<subElementType> constructor)
				{
					subElement = constructor();
				}

				public override GFLElement Get()
				{
					return subElement;
				}

				public override void Release()
				{ }
			}//!FixedSubElementProvider


			/// <summary>
			/// Dynamic sub element provider
			/// </summary>
			/// <typeparam name="subElementType"></typeparam>
			protected class DynamicSubElementProvider<subElementType> : SubElementProvider
				where subElementType : GFLElement
			{
				public delegate T1 ConstructorDelegate<T1>();
				private ConstructorDelegate<subElementType> constructor;

				private subElementType subElement;

				public DynamicSubElementProvider(ConstructorDelegate<subElementType> myConstructor)
				{
					constructor = myConstructor;
				}

				/// <summary>
				/// Built on the first Get and reused after that. Group generators contain
				/// sub-function generators, which contain group generators again, so building them
				/// eagerly would recurse without end. Built lazily, each nesting level gets its own
				/// instance, and a nested group does not overwrite the builder of the group around
				/// it.
				/// </summary>
				public override GFLElement Get()
				{
					if (subElement == null)
					{
						subElement = constructor();
					}
					return subElement;
				}

				public override void Release()
				{
				}
			}//!#DynamicSubElementProvider
			#endregion SubElementProvider
		}

		/// <summary>
		/// Renders the Icon child from PRM#Icon with a single path attribute, prefixed with the
		/// absolute bin path.
		/// </summary>
		private class GFLFunctionIcon : GFLElement
		{
			// Functions list code
			private const string _MyXmlName = "Icon" ;

			// Functions list PM model node code : 'Icon' datas
			private const string _MyPMPath = _PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionIconId ;

			// Functions list PM model node path : 'Path' attribute
			private const string _PathAttributeXmlName = "path" ;
			private const string _PathAttributePMPath = _PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionIconId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionIconPathId ;

			private readonly GFLAttribute attributeIconDescription;

			public GFLFunctionIcon(FunctionsManager funcManager, Context context)
				: base(context)
			{
				XmlName = _MyXmlName;
				ValidatorPMSubElementPath = _MyPMPath;

				// Lists
				attributeIconDescription = new GFLStandardAttribute(funcManager, context, _PathAttributeXmlName, _PathAttributePMPath);
			}

			/// <summary>
			/// Overrides the base start so that only the icon path attribute is written, and then
			/// patches its value.
			/// </summary>
			protected override void StartElementXml()
			{
				// Options
				StringBuilder attributesXml = new StringBuilder(_FunctionsListStringMinimumCapacity);
				GFLAttribute attributeDescription = attributeIconDescription;
				attributeDescription.PMElement = PMElement;
				string option = attributeDescription.GetElementXml();
				bool thisOptionIsNotEmpty = !attributeDescription.IsEmpty;
				if (thisOptionIsNotEmpty)
				{
					attributesXml.Append(" " + option);
					SetEmpty(false);
				}

				// Start element tag
				string elementStartTag = _ElementXmlStartStart + XmlName + attributesXml + _ElementXmlEndEnd ;
				// For example, path="img/open.png" becomes path="<bin path>img/open.png". The bin
				// path is joined as is, with no separator added.
				elementStartTag = elementStartTag.Replace(_PathAttributeXmlName + "=\"", _PathAttributeXmlName + "=\"" + ((FMGFLContext)MyContext).AbsoluteBinPath);
				ElementXml.Append(elementStartTag);
			}
		}//!#GFLFunctionIcon


		/// <summary>
		/// Renders the Status child with checked, enabled, hidden and separator in that order, each
		/// written only when present under PRM#Status.
		/// </summary>
		private class GFLFunctionStatus : GFLElement
		{
			// Functions list PM model node code : 'Status' datas
			private const string _MyXmlName = _XmlFunctionStatusName ;
			private const string _MyPMPath = _PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionStatusId ;

			private const string _CheckedAttributeXmlName = _XmlFunctionStatusCheckedName ;
			private const string _CheckedAttributePMPath = _PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionStatusId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionStatusCheckedId;

			private const string _EnabledAttributeXmlName = _XmlFunctionStatusEnabledName ;
			private const string _EnabledAttributePMPath = _PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionStatusId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionStatusEnabledId;

			private const string _HiddenAttributeXmlName = _XmlFunctionStatusHiddenName ;
			private const string _HiddenAttributePMPath = _PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionStatusId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionStatusHiddenId;

			private const string _SeparatorAttributeXmlName = _XmlFunctionStatusSeparatorName ;
			private const string _SeparatorAttributePMPath = _PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionStatusId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionStatusSeparatorId;

			public GFLFunctionStatus(FunctionsManager funcManager, Context context)
				: base(context)
			{
				XmlName = _MyXmlName;
				ValidatorPMSubElementPath = _MyPMPath;

				// Options
				AddAttributeDescription(new GFLStandardAttribute(funcManager, context, _CheckedAttributeXmlName, _CheckedAttributePMPath));
				AddAttributeDescription(new GFLStandardAttribute(funcManager, context, _EnabledAttributeXmlName, _EnabledAttributePMPath));
				AddAttributeDescription(new GFLStandardAttribute(funcManager, context, _HiddenAttributeXmlName, _HiddenAttributePMPath));
				AddAttributeDescription(new GFLStandardAttribute(funcManager, context, _SeparatorAttributeXmlName, _SeparatorAttributePMPath));
			}
		}

        /// <summary>
        /// Renders an ApplicationId child with one applicationId attribute, only when
        /// PRM#ApplicationId exists.
        /// </summary>
        private class GFLFunctionApplicationId : GFLElement
        {
            // Functions list code
            private const string _MyXmlName = "ApplicationId" ;

            // Functions list PM model node code : 'ApplicationId' datas
            private const string _MyPMPath = _PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionApplicationId ;
           
            private const string _ApplicationIdAttributePMPath = _PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionApplicationId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionApplicationIdId ;
            private const string _ApplicationIdAttributeXmlName = "applicationId" ;


            public GFLFunctionApplicationId(FunctionsManager functionManager, Context context)
                : base(context)
            {
                XmlName = _MyXmlName;
                ValidatorPMSubElementPath = _MyPMPath;

                AddAttributeDescription(new GFLStandardAttribute(functionManager, context, _ApplicationIdAttributeXmlName, _ApplicationIdAttributePMPath));
            }
        }//!GFLFunctionApplicationId


		/// <summary>
		/// Renders a node whose type attribute is Function as a Function element. It has label,
		/// name, help, hasGUI, printable, resizable and functionId attributes, followed by Icon and
		/// Status children.
		/// </summary>
		private class GFLFunctionUser : GFLElement
		{
			// Functions list PM model node code
			private const string _MyXmlName = _XmlFunctionTypeUser;
			private const string _MyValidatorPath = _PMFunctionTypeAttributePmPath;
			private const string _MyValidatorValue = _XmlFunctionTypeUser;

			private const string _LabelAttributeXmlName = _XmlFunctionLabelName;
			private const string _LabelAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionLabelId;

			private const string _NameAttributeXmlName = _XmlFunctionNameName;
			private const string _NameAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionNameId;

			private const string _HelpAttributeXmlName = _XmlFunctionHelpName;
			private const string _HelpAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionHelpId;

			private const string _HasGUIAttributeXmlName = "hasGUI";
			private const string _HasGUIAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionHasGUIId;

			private const string _PrintableAttributeXmlName = "printable";
			private const string _PrintableAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionPrintableId;

			private const string _ResizableAttributeXmlName = "resizable";
			private const string _ResizableAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionResizableId;

			public GFLFunctionUser(FunctionsManager funcManager, Context context)
				: base(context)
			{
				XmlName = _MyXmlName;
				ValidatorPMSubElementPath = _MyValidatorPath;
				ValidatorPMSubElementValue = _MyValidatorValue;
				// Lists
				AddSubElementProvider(new StaticSubElementProvider<GFLFunctionIcon>(delegate { return new GFLFunctionIcon(funcManager, MyContext); }));
				AddSubElementProvider(new StaticSubElementProvider<GFLFunctionStatus>(delegate { return new GFLFunctionStatus(funcManager, MyContext); }));

				AddAttributeDescription(new GFLStandardAttribute(funcManager, context, _LabelAttributeXmlName, _LabelAttributePMPath));
				AddAttributeDescription(new GFLStandardAttribute(funcManager, context, _NameAttributeXmlName, _NameAttributePMPath));
				AddAttributeDescription(new GFLStandardAttribute(funcManager, context, _HelpAttributeXmlName, _HelpAttributePMPath));
				AddAttributeDescription(new GFLStandardAttribute(funcManager, context, _HasGUIAttributeXmlName, _HasGUIAttributePMPath));
				AddAttributeDescription(new GFLStandardAttribute(funcManager, context, _PrintableAttributeXmlName, _PrintableAttributePMPath));
				AddAttributeDescription(new GFLStandardAttribute(funcManager, context, _ResizableAttributeXmlName, _ResizableAttributePMPath));


				// The DTM id attribute always writes something, so a rendered user function is
				// never empty.
				AddAttributeDescription(new GFLDTMIdAttribute(context));
			}
		}//! GFLFunctionUser


        /// <summary>
        /// Renders a node of type StandardFunction as a StandardFunction element. It has no label
        /// and no hasGUI, and adds an ApplicationId child after Icon and Status.
        /// </summary>
        private class GFLFunctionStandard : GFLElement
        {
            // Functions list PM model node code
            private const string _MyXmlName = "StandardFunction" ;
			private const string _MyValidatorPath = _PMFunctionTypeAttributePmPath;
            private const string _MyValidatorValue = "StandardFunction";

            private const string _NameAttributeListName = _XmlFunctionNameName;
            private const string _NameAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionNameId;

            private const string _HelpAttributeListName = _XmlFunctionHelpName;
            private const string _HelpAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionHelpId;

			private const string _PrintableAttributeListName = "printable";
			private const string _PrintableAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionPrintableId;

			private const string _ResizableAttributeListName = "resizable";
			private const string _ResizableAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionResizableId;

			public GFLFunctionStandard(FunctionsManager functionManager, Context context)
				: base(context)
			{
				XmlName = _MyXmlName;
				ValidatorPMSubElementPath = _MyValidatorPath;
				ValidatorPMSubElementValue = _MyValidatorValue;
				// Lists
				AddSubElementProvider(new StaticSubElementProvider<GFLFunctionIcon>(delegate { return new GFLFunctionIcon(functionManager, MyContext); }));
                AddSubElementProvider(new StaticSubElementProvider<GFLFunctionStatus>(delegate { return new GFLFunctionStatus(functionManager, MyContext); }));
                AddSubElementProvider(new StaticSubElementProvider<GFLFunctionApplicationId>(delegate { return new GFLFunctionApplicationId(functionManager, MyContext); }));

				AddAttributeDescription(new GFLStandardAttribute(functionManager, context, _NameAttributeListName, _NameAttributePMPath));
				AddAttributeDescription(new GFLStandardAttribute(functionManager, context, _HelpAttributeListName, _HelpAttributePMPath));
				AddAttributeDescription(new GFLStandardAttribute(functionManager, context, _PrintableAttributeListName, _PrintableAttributePMPath));
				AddAttributeDescription(new GFLStandardAttribute(functionManager, context, _ResizableAttributeListName, _ResizableAttributePMPath));

				AddAttributeDescription(new GFLDTMIdAttribute(context));
            }
        }//! GFLFunctionStandard

        /// <summary>
        /// Renders a StandardFunctionsGroup node as a StandardsFunction element with name and help.
        /// Its ApplicationId and Status children come first, then its sub configurations as user
        /// functions or user groups.
        /// </summary>
        private class GFLFunctionStandardGroup : GFLElement
        {
            // Functions list code
            private const string _MyXmlName = "StandardsFunction";
			private const string _MyValidatorPath = _PMFunctionTypeAttributePmPath;
			private const string _MyValidatorValue = "StandardFunctionsGroup";

            // Functions list PM model node code : _XmlFunctionNameName
            private const string _NameAttributeListName = _XmlFunctionNameName ;
            private const string _NameAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionNameId ;

            // Functions list PM model node code : _XmlFunctionHelpName
            private const string _HelpAttributeListName = _XmlFunctionHelpName ;
            private const string _HelpAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionHelpId ;


			public GFLFunctionStandardGroup(FunctionsManager functionsManager, Context context)
				: base(context)
			{
				XmlName = _MyXmlName;
				ValidatorPMSubElementPath = _MyValidatorPath;
				ValidatorPMSubElementValue = _MyValidatorValue;
				// Lists
                AddSubElementProvider(new StaticSubElementProvider<GFLFunctionApplicationId>(delegate { return new GFLFunctionApplicationId(functionsManager, MyContext); }));
                AddSubElementProvider(new StaticSubElementProvider<GFLFunctionStatus>(delegate { return new GFLFunctionStatus(functionsManager, MyContext); }));
				AddSubElementProvider(new StaticSubElementProvider<GFLFunctionStandardGroupSubFunctions>(delegate { return new GFLFunctionStandardGroupSubFunctions(functionsManager, context); }));

				AddAttributeDescription(new GFLStandardAttribute(functionsManager, context, _NameAttributeListName, _NameAttributePMPath));
				AddAttributeDescription(new GFLStandardAttribute(functionsManager, context, _HelpAttributeListName, _HelpAttributePMPath));
            }
        }//! GFLFunctionStandardGroup
        

		/// <summary>
		/// Renders a FunctionsGroup node as a Functions element with label, name and help. A Status
		/// child comes first, then its sub configurations as any of the four kinds.
		/// </summary>
		private class GFLFunctionUserGroup : GFLElement
		{
			// Functions list code
			private const string _MyXmlName = "Functions";
			private const string _MyValidatorPath = _PMFunctionTypeAttributePmPath;
			private const string _MyValidatorValue = "FunctionsGroup";

			// Functions list PM model node code : _XmlFunctionLabelName
			private const string _LabelAttributeXmlName = _XmlFunctionLabelName;
			private const string _LabelAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionLabelId;

			// Functions list PM model node code : _XmlFunctionNameName
			private const string _NameAttributeXmlName = _XmlFunctionNameName;
			private const string _NameAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionNameId;

			// Functions list PM model node code : _XmlFunctionHelpName
			private const string _HelpAttributeXmlName = _XmlFunctionHelpName;
			private const string _HelpAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionHelpId;


			public GFLFunctionUserGroup(FunctionsManager functionsManager, Context context)
				: base(context)
			{
				XmlName = _MyXmlName;
				ValidatorPMSubElementPath = _MyValidatorPath;
				ValidatorPMSubElementValue = _MyValidatorValue;
				// Lists
				AddSubElementProvider(new StaticSubElementProvider<GFLFunctionStatus>(delegate { return new GFLFunctionStatus(functionsManager, MyContext); }));
				AddSubElementProvider(new StaticSubElementProvider<GFLFunctionUserGroupSubFunctions>(delegate { return new GFLFunctionUserGroupSubFunctions(functionsManager, MyContext); }));

				AddAttributeDescription(new GFLStandardAttribute(functionsManager, context, _LabelAttributeXmlName, _LabelAttributePMPath));
				AddAttributeDescription(new GFLStandardAttribute(functionsManager, context, _NameAttributeXmlName, _NameAttributePMPath));
				AddAttributeDescription(new GFLStandardAttribute(functionsManager, context, _HelpAttributeXmlName, _HelpAttributePMPath));
        }
		}//! GFLFunctionUserGroup

		/// <summary>
		/// A functions list PM model node content description : ATTENTION, sans tag pour filtar l'interet de l'arborescence
		/// </summary>
		private class GFLFunctionUserRootGroup : GFLElement
		{
			// Functions list code
			private const string _MyXmlName = "Functions";
			private const string _MyValidatorPath = _PMFunctionTypeAttributePmPath;
			private const string _MyValidatorValue = "FunctionsGroup" ;

			// Functions list PM model node code : _XmlFunctionLabelName
			private const string _LabelAttributeXmlName = _XmlFunctionLabelName ;
			private const string _LabelAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionLabelId ;

			// Functions list PM model node code : _XmlFunctionNameName
			private const string _NameAttributeXmlName = _XmlFunctionNameName ;
			private const string _NameAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionNameId ;

			// Functions list PM model node code : _XmlFunctionHelpName
			private const string _HelpAttributeXmlName = _XmlFunctionHelpName ;
			private const string _HelpAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionHelpId ;

			// ATTENTION : SANS ROOT NODE
			public GFLFunctionUserRootGroup(FunctionsManager functionsManager, Context context)
				: base(context)
			{
				// Filtrage de l'arborescence
				XmlName = _MyXmlName ;
				// Accepts only a FunctionsGroup root. Label, name and help are registered but
				// never written, because the overridden StartElementXml below does nothing.
				ValidatorPMSubElementPath = _MyValidatorPath ;
				ValidatorPMSubElementValue = _MyValidatorValue ;

				// Lists
				AddAttributeDescription(new GFLStandardAttribute(functionsManager, context, _LabelAttributeXmlName, _LabelAttributePMPath));
				AddAttributeDescription(new GFLStandardAttribute(functionsManager, context, _NameAttributeXmlName, _NameAttributePMPath));
				AddAttributeDescription(new GFLStandardAttribute(functionsManager, context, _HelpAttributeXmlName, _HelpAttributePMPath));
				AddSubElementProvider(new StaticSubElementProvider<GFLFunctionUserGroupSubFunctions>(delegate { return new GFLFunctionUserGroupSubFunctions(functionsManager, MyContext); }));
			}

			/// <summary>
			/// No start tag is written: the model's functions go straight into the shared
			/// &lt;Functions&gt; page button that GetFunctionsList opened.
			/// </summary>
			protected override void StartElementXml()
			{//Do nothing for this class
			}

			/// <summary>
			/// No closing tag and no self-closing replacement either, so the element is non-empty
			/// exactly when a sub function was written.
			/// </summary>
			protected override void EndElementXml()
			{//Do nothing for this class
			}
		}//! GFLFunctionUserRootGroup

		/// <summary>
		/// A functions list PM model node content description : SUB FUNCTIONS
		/// </summary>
		private class GFLSubFunctions : GFLElement
		{
			/// <summary>
			/// Base for generators that write no tag of their own and only render the child
			/// configurations of the current node.
			/// </summary>
			public GFLSubFunctions(Context context)
				: base(context)
			{
			}

			protected override void StartElementXml()
			{//Do nothing for this class
			}

			protected override void EndElementXml()
			{//Do nothing for this class
			}

			/// <summary>
			/// Walks the children of the current node and renders each with the first provider
			/// whose generator accepts it. Under a user group the order tried is Function,
			/// FunctionsGroup, StandardFunction, StandardFunctionsGroup. A child that no generator
			/// accepts is skipped along with its whole subtree.
			/// </summary>
			protected override string FillElementXml()
			{
				// PMElement must be a configuration here; it is the group node that the enclosing
				// generator was pointed at.
				IConfiguration subFunctionsRoot = (IConfiguration)PMElement;
				IList<IConfiguration> subFunctions = subFunctionsRoot.GetSubConfigurations();
				int subFunctionsCount = subFunctions.Count;

				// Sub Functions
				for (int currentSubFunctionIndex = 0; currentSubFunctionIndex < subFunctionsCount; currentSubFunctionIndex++)
				{
					string subFunctionXml = null;
					IConfiguration subFunctionLoc = subFunctions[currentSubFunctionIndex];
					IConfiguration subFunction = subFunctionLoc;
					GFLElement subFunctionRegexped = null;
					int subElementsCount = GetSubElementsCount();
					for (int currentSubElementIndex = 0; currentSubElementIndex < subElementsCount; currentSubElementIndex++)
					{
						SubElementProvider subElementProvider = GetSubElementProvider(currentSubElementIndex);
						subFunctionRegexped = subElementProvider.Get();
						subFunctionRegexped.PMElement = subFunction;
						// Null means this generator rejected the child, so the next provider is
						// tried.
						subFunctionXml = subFunctionRegexped.GetElementXml();
						if (subFunctionXml != null)
						{
							break;
						}
						// Release runs only for providers that rejected the child; the loop leaves
						// before releasing the one that accepted it.
						subElementProvider.Release(); // #dynamic_sub_elements
					}
					if (subFunctionXml != null)
					{
						// Only content actually written is appended, so an accepted child that
						// came out empty is left out.
						bool isNotEmpty = subFunctionRegexped.IsEmpty;
						if (!isNotEmpty)
						{
							ElementXml.Append(subFunctionXml);
							SetEmpty(false);
						}
					}
				}
				return ElementXml.ToString();
			}
		}//!GFLSubFunctions

		/// <summary>
		/// A functions list PM model node content description : Standard user function group sub functions
		/// </summary>
		private class GFLFunctionStandardGroupSubFunctions : GFLSubFunctions
		{
			/// <summary>
			/// Under a standard group, only user functions and user groups are recognized; standard
			/// functions and standard groups there are skipped.
			/// </summary>
			public GFLFunctionStandardGroupSubFunctions(FunctionsManager funcMng, Context context)
				: base(context)
			{
				// No ".Standard" functions under "Standard" group, only user functions
				AddSubElementProvider(new StaticSubElementProvider<GFLFunctionUser>(delegate { return new GFLFunctionUser(funcMng, MyContext); }));

				AddSubElementProvider(new DynamicSubElementProvider<GFLFunctionUserGroup>(delegate { return new GFLFunctionUserGroup(funcMng, MyContext); }));
			}
		}//! GFLFunctionStandardGroupSubFunctions

		/// <summary>
		/// A functions list PM model node content description : User function group sub functions
		/// </summary>
		private class GFLFunctionUserGroupSubFunctions : GFLSubFunctions
		{
			/// <summary>
			/// Accepts all four node kinds, tried in the order user function, user group, standard
			/// function, standard group.
			/// </summary>
			public GFLFunctionUserGroupSubFunctions(FunctionsManager functionsManager, Context context)
				: base(context)
			{
				// User
				AddSubElementProvider(new StaticSubElementProvider<GFLFunctionUser>(delegate { return new GFLFunctionUser(functionsManager, MyContext); }));
				AddSubElementProvider(new DynamicSubElementProvider<GFLFunctionUserGroup>(delegate { return new GFLFunctionUserGroup(functionsManager, MyContext); }));

				// Standard
				AddSubElementProvider(new StaticSubElementProvider<GFLFunctionStandard>(delegate { return new GFLFunctionStandard(functionsManager, MyContext); }));
				AddSubElementProvider(new DynamicSubElementProvider<GFLFunctionStandardGroup>(delegate { return new GFLFunctionStandardGroup(functionsManager, MyContext); }));
			}
		}//!GFLFunctionUserGroupSubFunctions
		#endregion GFLElement

		#region FMGFLContext
		/// <summary>
		/// Built for one model on every GetModelFunctionsList call, binding DTM id lookups to that
		/// model.
		/// </summary>
		private class FMGFLContext : GFLData.Context
		{
			private readonly FunctionsManager functionsManager;
			private readonly string modelId;
			private readonly string absoluteBinPath;

			public FMGFLContext(FunctionsManager myFunctionsManager, string myModelId, IKernel kernel)
			{
				functionsManager = myFunctionsManager;
				modelId = myModelId;
				// The bin path is fetched once per context, and GFLFunctionIcon prefixes it to
				// icon paths.
				absoluteBinPath = kernel.GetFullAbsoluteBinPath("");
			}
			/// <summary>
			/// Returns the DTM id recorded at load time. CreateFunctionsDatasFromConfiguration
			/// descends into every non-function node, while the generators descend only into
			/// recognized groups, so every function they render was indexed. A missing one throws
			/// and aborts the whole list build.
			/// </summary>
			public override int GetFunctionDTMId(string functionModelId)
			{
				int dtmId = _FunctionDTMIdInvalid;
				FunctionDatas functionDatas = functionsManager.GetFunctionDatas(modelId, functionModelId);
				if (functionDatas != null)
				{
					dtmId = functionDatas.DTMId;
				}
				else
				{
					// #check_missing_references: should be done when the PM model "project" is fully finished
					throw new Exception("RENLAVO.FM.FunctionsManager.GetFunctionDTMId Failed " + functionModelId);
				}
				return dtmId;
			}
			public string AbsoluteBinPath
			{
				get { return absoluteBinPath; }
			}
		}
		#endregion FMGFLContext
		#endregion Data description

		#region Missing constants

		#region Service formats
		/// <summary>
		/// Reply formats for GetFunctionService and RequestFunctionExecution; the value is inserted
		/// exactly as given.
		/// </summary>
		private const string _GetFunctionServiceReturnFormat = "<GetServiceIdRet serviceId=\"{0}\"/>" ;
		private const string _RequestFunctionExecutionReturnFormat = "<InvokeFunctionRequestRet started=\"{0}\"/>" ;
		#endregion Service formats

		#region XML attribute
		/// <summary>
		/// The leading space lets the result follow an element name directly, and when the
		/// attribute is dropped the empty string leaves the tag intact.
		/// </summary>
		private const string _XmlAttributeFormat = " {0}=\"{1}\"" ;
		#endregion XML attribute	
  
		#region Event formats
		/// <summary>
		/// Event arguments: FunctionFinished takes the DTM id and a lower-case success flag, while
		/// FunctionsListChanged takes none.
		/// </summary>
		private const string _FunctionFinishedArgs = "<FunctionFinishedArgs functionId=\"{0}\" success=\"{1}\"/>" ;
		private const string _FunctionsListChangedArgs = "<FunctionsListChangedArgs/>" ;
		#endregion Event formats


		#region Error messages
		/// <summary>
		/// Appended to brickFullId in warnings sent through servicesManager.NotifyError.
		/// </summary>
		private const string _ErrorMessageModelIdNotValid						= " : model id not valid";
		private const string _ErrorMessageModelNotValid							= " : model not valid" ;
		private const string _ErrorMessageCanNotFindFunctionTypeAttribute		= " : can not find the function type attribute in the function configuration" ;
		private const string _ErrorMessageBadFunctionType						= " : bad function type in the function configuration" ;
		private const string _ErrorMessageCanNotManageMultiRootConfigurationsModel = " : can not manage multi root configurations model" ;
		private const string _ErrorMessageCanNotManageMultiRootFunctionsModel   = " : can not manage multi root functions model" ;
		#endregion Error messages

		#region Functions list root tags
		/// <summary>
		/// Xml elements strings
		/// </summary>
		private const string _GFLRootStartArg = "<ProvidedFunctions{0}>" ;
		/// <summary>
		/// In the root tag, {0} receives the optional defaultFunctionId attribute. In the group
		/// tag, {0} to {2} receive label, name and help, each with its own leading space.
		/// </summary>
		private const string _GFLRootEndArg = "</ProvidedFunctions>";
		private const string _GFLRootFunctionsGroupStartArg = "<Functions{0}{1}{2}>";
		private const string _GFLRootFunctionsGroupEndArg = "</Functions>";
		#endregion

		#region Functions separator
		private const string _SeparatorId = "{separatorId}";
		/// <summary>
		/// A disabled entry with empty texts and the separator flag set. Its id comes from the
		/// descending counter in GetFunctionsList.
		/// </summary>
		private const string _FunctionSeparator = "<Function label=\"\" name=\"\" help=\"\" functionId=\"{separatorId}\"><Status checked=\"false\" enabled=\"false\" hidden=\"false\" separator=\"true\"/></Function>";
		#endregion Functions separator

		#region Functions list default functionId
		/// <summary>
		/// Functions list default functionId
		/// </summary>
		private const int _FunctionDTMIdInvalid = -1  ;
		#endregion Functions list default functionId

		#region Functions list
		/// <summary>
		/// Functions list minimum string length
		/// </summary>
		private const int _FunctionsListStringMinimumCapacity = 512 ;
		#endregion Functions list

		#region Function Types
		/// <summary>
		/// Types that make a node a function with a DTM id. The constants are compile-time values,
		/// so declaring them after this initializer works.
		/// </summary>
		private readonly string[] functionTypes = new string[] {_FunctionTypeStandard, _FunctionTypeUser};
		private const string _FunctionTypeStandard = "StandardFunction";
		private const string _FunctionTypeUser = "Function";
		private const string _FunctionTypeStandardGroup = "StandardFunctionsGroup";
		private const string _FunctionTypeUserGroup = "FunctionsGroup";
		#endregion

		#region Functions attributes that need notifications
		/// <summary>
		/// Relative paths of the attributes that SetStateChangedNotifications watches on each
		/// visited node: label, help, the icon path and the four status flags.
		/// </summary>
		private readonly string[] pMfunctionModifiableStates = new string[]{_PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionLabelId,
		_PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionHelpId,
		_PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionLabelId,
		_PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionHelpId,
		_PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionIconId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionIconPathId,
		_PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionStatusId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionStatusCheckedId,
		_PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionStatusId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionStatusEnabledId,
		_PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionStatusId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionStatusHiddenId,
		_PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionStatusId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionStatusSeparatorId
		};
		#endregion
		#endregion Missing constants

		#endregion Private

		#region Functions definitions : ADDED FOR NET

		/// <summary>
		/// Element and attribute names used in the requests sent to the external window services
		/// and in their replies.
		/// </summary>
		private const string IN_EMBBEDDED_WINDOW_ROOT_NODE = "OpenScreenInEmbbeddedWindowArgs";
		private const string IN_MODAL_DIALOGBOX_ROOT_NODE = "OpenScreenInModalWindowArgs";
		private const string IN_FUNCTION_ID = "functionId";
		private const string IN_OPERATION_PHASE_ATT = "operationPhase";

		private const string OUT_MODAL_DIALOG_BOX_ROOT_NODE = "OpenScreenInModalWindowRet";
		private const string OUT_EMBBEDDED_WINDOW_ROOT_NODE = "OpenScreenInEmbbeddedWindowRet";

		private const string SUCCESS_RESULT_ATT = "success";

		/// <summary>
		/// Prefix that marks a configuration id as a dialog box function; the rest of the id is the
		/// dialog box name, which is also the service name.
		/// </summary>
		private const string FUNCTION_DIALOG_BOX_IDENTIFIER = "DialogBoxFunction_";
		private const string SERVICE_DIALOG_BOX_IDENTIFIER = "DialogBoxService";


		private const string TOOLBAR_PANEL_ID = "DeviceView.ToolBarsPanel";

		private const string KERNEL_MODEL_ID = "SystemFunctions";

		private const string DialogBoxFunctionTag = "AutoGenerateDialogBoxFunction";

		/// <summary>
		/// Names are function model ids, looked up across all models. Each one found gets
		/// Status.enabled set to false through the PM, and one list-change request follows the
		/// whole batch, even when nothing was found.
		/// </summary>
		public void DisableFunctions(string[] functionsNames)
		{
			foreach (string functionName in functionsNames)
			{
				FunctionDatas functionData = GetFunctionByName(functionName);
				if (functionData != null)
				{
					ChangeFunctionAttributeValue(functionData, "Status.enabled", "false");
				}
			}
			NotifyFunctionsListChange();
		}

		/// <summary>
		/// Like DisableFunctions but sets enabled to true, and sends no list-change request of its
		/// own.
		/// </summary>
		public void EnableFunctions(string[] functionsNames)
		{
			foreach (string functionName in functionsNames)
			{
				FunctionDatas functionData = GetFunctionByName(functionName);
				if (functionData != null)
				{
					ChangeFunctionAttributeValue(functionData, "Status.enabled", "true");
				}
			}
		}

		/// <summary>
		/// Sets Status.hidden to true for each name found, with no list-change request of its own.
		/// </summary>
		public void HideFunctions(string[] functionsNames)
		{
			foreach (string functionName in functionsNames)
			{
				FunctionDatas functionData = GetFunctionByName(functionName);
				if (functionData != null)
				{
					ChangeFunctionAttributeValue(functionData, "Status.hidden", "true");
				}
			}
		}

		/// <summary>
		/// Sets Status.hidden to false for each name found, with no list-change request of its own.
		/// </summary>
		public void ShowFunctions(string[] functionsNames)
		{
			foreach (string functionName in functionsNames)
			{
				FunctionDatas functionData = GetFunctionByName(functionName);
				if (functionData != null)
				{
					ChangeFunctionAttributeValue(functionData, "Status.hidden", "false");
				}
			}
		}

		/// <summary>
		/// Searches every model and returns the match from the last model, in dictionary
		/// enumeration order, that holds the id; groups are found too, since their records sit in
		/// the model maps. Returns null when no model has the id.
		/// </summary>
		private FunctionDatas GetFunctionByName(string name)
		{
			FunctionDatas result = null;
			foreach (KeyValuePair<string, FunctionsModelDatas> model in functionsModels)
			{
				if (!model.Value.ContainsKey(name)) { continue; }
				
				result = model.Value[name];
			}
			return result;
		}

		/// <summary>
		/// Sends the message box request to the external OpenScreenMessageInModalWindow service and
		/// turns its reply into an MsgBt.
		/// </summary>
		public MsgBt DisplayMessageDialogBox(MsgConf settings, List<string> textLinesList)
		{
			MsgBt toReturn;
			string systemService = EncodeMessageDialogBoxToPS3Format(settings, textLinesList);

			string result = servicesManager.ExecuteExternalService("OpenScreenMessageInModalWindow", systemService);
			toReturn = DecodeMessageDialogBoxToPS3Format(result);
			return toReturn;
		}

		public void RegisterDialogBoxFunctions(string modelId, OwnerUI uiOwner)
		{
			lock (lockerFunctionsLoading)
			{
				// For each dialog box of the owner, asks for function id DialogBoxFunction_<name>
				// in modelId to be bound to service <name>, and each pass uses up one DTM id.
				// functionsModels[modelId] throws if the model is not indexed. A binding is made
				// only when the model already holds that function id, and an existing binding
				// under the same name stays as it is while a list-change request is still sent.
				foreach (string dialogBox in guiManager.GetDialogBoxList(uiOwner))
				{
					FunctionsModelDatas functionsModel = functionsModels[modelId];
					FunctionDatas result = new FunctionDatas(FUNCTION_DIALOG_BOX_IDENTIFIER + dialogBox, modelId, true, DialogBoxFunctionTag, GetNewFunctionDTMid());

					dialogBoxModelId = uiOwner.UIOwnerId + "Functions";

					RegisterFunctionService(modelId, FUNCTION_DIALOG_BOX_IDENTIFIER + dialogBox, dialogBox);
				}
			}
		}

		public void UnregisterDialogBoxFunctions(string modelId, OwnerUI uiOwner)
		{
			// For each dialog box: removes the graphical service, resets the function binding with
			// a list-change request, and drops the name from dialogBoxList. This runs without the
			// loading lock.
			foreach (string dialogBox in guiManager.GetDialogBoxList(uiOwner))
			{
				servicesManager.UnregisterGraphicalService(dialogBox);
				UnregisterFunctionService(modelId, FUNCTION_DIALOG_BOX_IDENTIFIER + dialogBox);
				dialogBoxList.Remove(dialogBox);
			}
		}

		public object[] DisplayComplexDialogBox(string panelId, params object[] userData)
		{
			object[] toReturn = null;

			string functionPanelId = FUNCTION_DIALOG_BOX_IDENTIFIER + panelId;



			// Needs both a dialog box known to the GUI manager and a function indexed under the
			// prefixed id. Otherwise only a debug assertion fires and null is returned.
			if (guiManager.IsDialogBox(panelId) && functionsIds.ContainsKey(functionPanelId))
			{
				// Shows the border; the border style holder must have been set beforehand.
				DialogBorderStyleInfo.DisplayBorderStyle(true);
				// The user data is handed to the GUI manager before the modal request is sent.
				guiManager.SetUserDataToDialogBox(panelId, userData);

				FunctionDatas func = functionsIds[functionPanelId];
				string openScreenInModalWindow = EncodeOpenModalDialogBoxToPS3Format(func.DTMId);
				// The external modal window call receives the function's DTM id and the current
				// phase, and an empty reply throws.
				string result = servicesManager.ExecuteExternalService("OpenScreenInModalWindow", openScreenInModalWindow);

				if (string.IsNullOrEmpty(result))
				{
					throw new Exception("DisplayComplexDialogBox failed : " + panelId);
				}

				// Results are fetched from the GUI manager only when the reply reports success;
				// otherwise null is returned.
				bool buttonResult = DecodeOpenModalDialogBoxToPS3Format(result);

				if (buttonResult)
				{
					toReturn = guiManager.GetDialogBoxResult(panelId);
				}
			}
			else
			{
				Debug.Assert(false, "DialogBox not correctly registred ! : " + panelId);
			}

			return toReturn;
		}

		/// <summary>
		/// Same as DisplayComplexDialogBox, but with the border hidden.
		/// </summary>
		public object[] DisplayComplexDialogBoxNoBorder(string panelId, params object[] userData)
		{
			object[] toReturn = null;

			string functionPanelId = FUNCTION_DIALOG_BOX_IDENTIFIER + panelId;

			if (guiManager.IsDialogBox(panelId) && functionsIds.ContainsKey(functionPanelId))
			{
				DialogBorderStyleInfo.DisplayBorderStyle(false);
				guiManager.SetUserDataToDialogBox(panelId, userData);

				FunctionDatas func = functionsIds[functionPanelId];
				string openScreenInModalWindow = EncodeOpenModalDialogBoxToPS3Format(func.DTMId);
				string result = servicesManager.ExecuteExternalService("OpenScreenInModalWindow", openScreenInModalWindow);

				if (string.IsNullOrEmpty(result))
				{
					throw new Exception("DisplayComplexDialogBox failed : " + panelId);
				}

				bool buttonResult = DecodeOpenModalDialogBoxToPS3Format(result);

				if (buttonResult)
				{
					toReturn = guiManager.GetDialogBoxResult(panelId);
				}
			}
			else
			{
				Debug.Assert(false, "DialogBox not correctly registred ! : " + panelId);
			}

			return toReturn;
		}

		[Obsolete("Use the method object[] DisplaySafetyPopup(object showBorder, SafetyParams safetyParams)")]
		public object[] DisplaySafetyPopup(SafetyParams safetyParams)
		{
			object[] toReturn = null;
			// All four safety popup entry points open the same panel without a border and differ
			// only in the user data array they pass on.
			toReturn = DisplayComplexDialogBoxNoBorder("SafetyPopup.GenericSafetyDialogBox", new object[] { safetyParams });
			return toReturn;
		}

		[Obsolete("Use the method object[] DisplaySafetyPopupParameter(object showBorder, SafetyParams safetyParams, object ePopupButtonType)")]
		public object[] DisplaySafetyPopupParameter(object safetyMessagesSafetyParameter, object ePopupButtonType)
		{
			object[] toReturn = null;
			toReturn = DisplayComplexDialogBoxNoBorder("SafetyPopup.GenericSafetyDialogBox", new object[] { safetyMessagesSafetyParameter, ePopupButtonType });
			return toReturn;
		}

		public object[] DisplaySafetyPopup(object showBorder, SafetyParams safetyParams)
		{
			object[] toReturn = null;
			toReturn = DisplayComplexDialogBoxNoBorder("SafetyPopup.GenericSafetyDialogBox", new object[] { showBorder, safetyParams });
			return toReturn;
		}

		public object[] DisplaySafetyPopupParameter(object showBorder, object safetyMessagesSafetyParameter, object ePopupButtonType)
		{
			object[] toReturn = null;
			toReturn = DisplayComplexDialogBoxNoBorder("SafetyPopup.GenericSafetyDialogBox", new object[] { showBorder, safetyMessagesSafetyParameter, ePopupButtonType });
			return toReturn;
		}

		public object[] DisplayFileDialogBox(FileDialogSettings fileDialogSettings)
		{
			object[] results = null;
			// The file dialog opens with a border, using FileDialogId as the panel and passing the
			// settings as the only user data.
			results =  DisplayComplexDialogBox(fileDialogSettings.FileDialogId, new object[] { fileDialogSettings});          
			return results;
		}

		private string EncodeOpenModalDialogBoxToPS3Format(int functionId)
		{
			XmlDocument doc = new XmlDocument();
			XmlElement rootElement = doc.CreateElement(IN_MODAL_DIALOGBOX_ROOT_NODE);
			rootElement.SetAttribute(IN_FUNCTION_ID, functionId.ToString());
			// An empty phase is sent as notSupported. For example, DTM id 7 with no phase gives
			// OpenScreenInModalWindowArgs with functionId 7 and operationPhase notSupported.
			string operationPhase = operationPhaseAttribute.AsString();
			if (operationPhase == string.Empty)
			{
				operationPhase = "notSupported";
			}

			rootElement.SetAttribute(IN_OPERATION_PHASE_ATT, operationPhase);
			doc.AppendChild(rootElement);

			return doc.InnerXml;
		}

		private bool DecodeOpenModalDialogBoxToPS3Format(string encoddedResult)
		{
			XmlReader reader = Reading.CreateXmlReader(encoddedResult, true, true, true, new string[0]);
			// Moves to the first reply element. bool.Parse throws when the success attribute is
			// missing or is neither true nor false.
			reader.ReadToFollowing(OUT_MODAL_DIALOG_BOX_ROOT_NODE);

			string success = reader.GetAttribute(SUCCESS_RESULT_ATT);
			return bool.Parse(success);
		}

		private string EncodeMessageDialogBoxToPS3Format(MsgConf settings, List<string> textLinesList)
		{
			XmlDocument doc = new XmlDocument();
			XmlElement rootElement = doc.CreateElement("OpenScreenMessageInModalWindowArgs");
			// Enum values are sent by their member names, and the title is set as given.
			rootElement.SetAttribute("iconType", settings.iconType.ToString());
			rootElement.SetAttribute("buttonsList", settings.buttonsList.ToString());
			rootElement.SetAttribute("defaultButton", settings.defaultResultButton.ToString());
			rootElement.SetAttribute("title", settings.title);

			// Null or empty text becomes a single empty line, so the request always has at least
			// one TextLine child.
			if (textLinesList == null || textLinesList.Count == 0)
			{
				textLinesList = new List<string>() { "" };
			}

			foreach (string textLine in textLinesList)
			{
				XmlNode xmlTextLine = doc.CreateElement("TextLine");
				XmlAttribute attr = doc.CreateAttribute("value");
				attr.Value = textLine;
				xmlTextLine.Attributes.Append(attr);
				rootElement.AppendChild(xmlTextLine);
			}
			doc.AppendChild(rootElement);

			return doc.InnerXml;
		}

		private MsgBt DecodeMessageDialogBoxToPS3Format(string encoddedResult)
		{
			MsgBt toReturn;
			XmlReader reader = Reading.CreateXmlReader(encoddedResult, true, true, true, new string[0]);
			reader.ReadToFollowing("OpenScreenMessageInModalWindowRet");

			string button = reader.GetAttribute("result");
			// nobutton, in any letter case, maps to Ok. Otherwise the word button is removed and
			// the rest is parsed as an MsgBt member name, case-sensitively; for example,
			// buttonCancel leaves Cancel. A missing result attribute fails at Replace.
			if ("nobutton".Equals(button, StringComparison.InvariantCultureIgnoreCase))
			{
				toReturn = MsgBt.Ok;
			} 
			else
			{
				button = button.Replace("button", "");
				string status = reader.GetAttribute("status");

				toReturn = (MsgBt)Enum.Parse(typeof(MsgBt), button);
			}

			return toReturn;
		}

		/// <summary>
		/// Looks the function up by model id, then opens it in the embedded window when its service
		/// is graphical, or starts it when the service is asynchronous. An unknown id returns
		/// false, and a known function with neither kind of service throws with %1 replaced by the
		/// id.
		/// </summary>
		public bool ExecuteFunctionId(string functionId, IAsynchronousServiceLauncher asynchronousServiceLauncher)
		{
			bool result = false;
			if (functionsIds.ContainsKey(functionId))
			{
				FunctionDatas func = functionsIds[functionId];
				if (servicesManager.GraphicalServiceRegistered(func.ServiceId))
				{
					string openScreenInEmbbededWindow = EncodeOpenEmbeddedWindowToPS3Format(func.DTMId);
					string returnedValue = servicesManager.ExecuteExternalService("OpenScreenInEmbbeddedWindow", openScreenInEmbbededWindow);

					result = DecodeOpenEmbeddedWindowToPS3Format(returnedValue);
				}
				else if (servicesManager.AsynchronousServiceRegistered(func.ServiceId))
				{
					result = servicesManager.Start(func.ServiceId, asynchronousServiceLauncher);
				}
				else
				{
					throw new Exception("Function Unknown : %1".Replace("%1",functionId));
				}
			}
			return result;
		}

		/// <summary>
		/// Same dispatch, also reporting the start result. serviceResult stays SUCCESS on the
		/// graphical path and for an unknown id.
		/// </summary>
		public bool ExecuteFunctionId(string functionId, IAsynchronousServiceLauncher asynchronousServiceLauncher, out ServiceResult serviceResult)
		{
			bool result = false;
			serviceResult = ServiceResult.SUCCESS;
			if (functionsIds.ContainsKey(functionId))
			{
				FunctionDatas func = functionsIds[functionId];
				if (servicesManager.GraphicalServiceRegistered(func.ServiceId))
				{
					string openScreenInEmbbededWindow = EncodeOpenEmbeddedWindowToPS3Format(func.DTMId);
					string returnedValue = servicesManager.ExecuteExternalService("OpenScreenInEmbbeddedWindow", openScreenInEmbbededWindow);

					result = DecodeOpenEmbeddedWindowToPS3Format(returnedValue);
				}
				else if (servicesManager.AsynchronousServiceRegistered(func.ServiceId))
				{
					result = servicesManager.Start(func.ServiceId, asynchronousServiceLauncher, out serviceResult);
				}
				else
				{
					throw new Exception("Function Unknown : %1".Replace("%1", functionId));
				}
			}
			return result;
		}

		private string EncodeOpenEmbeddedWindowToPS3Format(int functionId)
		{
			XmlDocument doc = new XmlDocument();
			XmlElement rootElement = doc.CreateElement(IN_EMBBEDDED_WINDOW_ROOT_NODE);
			rootElement.SetAttribute(IN_FUNCTION_ID, functionId.ToString());
			// Unlike the modal request, an empty phase is sent unchanged.
			rootElement.SetAttribute(IN_OPERATION_PHASE_ATT, operationPhaseAttribute.AsString());
			doc.AppendChild(rootElement);
			return rootElement.OwnerDocument.InnerXml;
		}

		private bool DecodeOpenEmbeddedWindowToPS3Format(string encoddedResult)
		{
			// bool.Parse throws when the reply lacks a success attribute or its value is neither
			// true nor false.
			XmlReader reader = Reading.CreateXmlReader(encoddedResult, true, true, true, new string[0]);
			reader.ReadToFollowing(OUT_EMBBEDDED_WINDOW_ROOT_NODE);

			string success = reader.GetAttribute(SUCCESS_RESULT_ATT);
			return bool.Parse(success);
		}
		#endregion
	}
}
