/*
 * Wraps a FunctionsManager as a brick. Loading creates it and publishes it as the provided port,
 * and Initializing hands it the kernel, the consumed ports and the paths into its datas model. The
 * dialog box methods only forward to it, so they need Loading to have run first. The other
 * lifecycle overrides do nothing.
 */
using System.Collections.Generic;
using System.Xml;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using DependenciesEngine;
using GUIManager.Architecture;
using GUIManager.Informations;
using ParametersManager.Architecture;

namespace RENLAVO.FM.Architecture
{
	/// <summary>
	/// Brick of the functions manager: provides the port "FunctionsManager" and initialises it with
	/// the parameters manager that holds the functions models. The host's "GetFunctions",
	/// "InvokeFunctionRequest" and "GetServiceId" services are the system device's (RENLAVO.SysDev), over this port.
	/// </summary>
	public class FunctionsManagerBrick : Brick
	{
		private const string _FunctionsManagerPortName = "FunctionsManager";
		private const string _ParametersManagerPortName = "ParametersManager";
		private const string _DependenciesEnginePortName = "DependenciesEngine";
		private const string _GUIManagerPortName = "GUIManagerPort";

		/// <summary>
		/// The functions manager's own datas model, and its user profile and operation phase
		/// </summary>
		private const string _DatasModelId = "RENLAVO.FM.DatasModel";
		/// <summary>
		/// Both paths are built from _DatasModelId as constants, so they follow any change to it,
		/// and they differ only in the PRM# segment.
		/// </summary>
		private const string _UserProfileAttributePath = "MDL#" + _DatasModelId + "|CFG#Datas|PRM#UserProfile|ATB#value";
		private const string _OperationPhaseAttributePath = "MDL#" + _DatasModelId + "|CFG#Datas|PRM#OperationPhase|ATB#value";

		/// <summary>
		/// Assigned in Loading, so it stays null until Loading has run.
		/// </summary>
		[ProvidedPort(_FunctionsManagerPortName)]
		public IFunctionsProvider functionsProvider;

		/// <summary>
		/// Only this consumed port is marked as required for initialization; dependenciesEngine and
		/// guiManager are optional and are passed on in Initializing as they stand.
		/// </summary>
		[ConsumedPort(_ParametersManagerPortName, InitializationRequired.YES)]
		public IParametersManagerPort parametersManager;

		[ConsumedPort(_DependenciesEnginePortName, InitializationRequired.No)]
		public IDependenciesEngine dependenciesEngine;

		[ConsumedPort(_GUIManagerPortName, InitializationRequired.No)]
		public IGUIManagerPort guiManager;

		/// <summary>
		/// Created in Loading with this brick as its owner, then given to functionsManager, so both
		/// refer to the same object.
		/// </summary>
		[ProvidedInformation]
		private PrivateDialogBorderStyleInfo privateDialogBorderStyleInfo;

		/// <summary>
		/// Every forwarding method and Initializing use this field, so they all depend on Loading
		/// having created it.
		/// </summary>
		private FunctionsManager.FunctionsManager functionsManager;

		public MsgBt DisplayMessageDialogBox(MsgConf settings, List<string> textLinesList)
		{
			return functionsManager.DisplayMessageDialogBox(settings, textLinesList);
		}

		public object[] DisplayComplexDialogBox(string panelId, params object[] userData)
		{
			return functionsManager.DisplayComplexDialogBox(panelId, userData);
		}

		public object[] DisplayComplexDialogBoxNoBorder(string panelId, params object[] userData)
		{
			return functionsManager.DisplayComplexDialogBoxNoBorder(panelId, userData);
		}

		protected override void Loading(XmlDocument architectureElementConfiguration)
		{
			// The manager must exist before it is published as functionsProvider and before it
			// receives the border style info.
			functionsManager = new FunctionsManager.FunctionsManager(this);
			functionsProvider = functionsManager;
			privateDialogBorderStyleInfo = new PrivateDialogBorderStyleInfo(this);
			functionsManager.DialogBorderStyleInfo = privateDialogBorderStyleInfo;
		}

		/// <summary>
		/// The parameters manager is initialized first, so the functions models it loaded are
		/// indexed here.
		/// </summary>
		protected override void Initializing()
		{
			FunctionsManager.FunctionsManager.InitializationDatas datas = new FunctionsManager.FunctionsManager.InitializationDatas();
			datas.kernel = kernel;
			datas.brickFullId = FullId;
			datas.parametersManager = parametersManager;
			datas.dependenciesEngine = dependenciesEngine;
			datas.guiManager = guiManager;
			datas.functionsManagerDatasModelId = _DatasModelId;
			datas.userProfilAttributePath = _UserProfileAttributePath;
			datas.operationPhaseAttributePath = _OperationPhaseAttributePath;
			// The services manager is read from the kernel at this point, when the manager is
			// initialized.
			datas.servicesManager = kernel.ServicesManager;
			functionsManager.Initialize(datas);
		}

		/// <summary>
		/// None of these steps does any work: no data is loaded or saved, and changes to ports,
		/// domains and context are ignored.
		/// </summary>
		protected override void LoadingData(XmlElement dataElement) { }
		protected override void Releasing() { }
		protected override void Saving(XmlElement savedDataElement) { }
		protected override void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort) { }
		protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort) { }
		protected override void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations) { }
		protected override void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList) { }
		protected override void RemoteDomainRemoved(string removedRemoteDomainId) { }
		protected override void OnLoadContext(XmlElement elementContext) { }
		public override void BeforeRelease() { }
		public override void Start() { }
		public override void Stop() { }
	}
}
