/*
 * Hosts the scope GUI in the architecture kernel as a brick, and exposes a provided port through
 * which another element hands it the device parameter tree. Loading creates that port and
 * Initializing picks up the GUI manager. On its first run, Start needs both the device tree and
 * the consumed scope parameters manager port; it builds the services, loads the scope model,
 * creates the controller and hands it to the GUI. After that, the reload methods and device
 * parameter changes keep the model, the active scope and the slow and fast scope menu entries in
 * step.
 */
using System;
using System.Collections.Generic;
using ScopeGUI.Controller;
using System.Xml;
using System.Diagnostics;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.FM.Architecture;
using GUIManager.Architecture;
using ParametersManager.Architecture;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Properties;
using ScopeGUI.Services;
using ScopeGUI.tools;
using System.Text;

namespace ScopeGUI
{
  /// <summary>
  /// Devices PM Port.
  /// </summary>
  public class DevicesPMPort : FunctionalPort, IDevicesPMPort
  {
    /// <summary>
    /// Assigned by casting the owner, so only a ScopeGUIBrick can own this port; any other owner
    /// makes the constructor throw InvalidCastException.
    /// </summary>
    private readonly ScopeGUIBrick scopeGUIBrick;

    public DevicesPMPort(IArchitectureElement owner)
      : base(owner)
    {
      scopeGUIBrick = (ScopeGUIBrick)owner;
    }

    public void SetDevicesPM(ITreeElement devicesPM)
    {
      // Only stores the tree on the brick, and Start reads it only on its first run.
      scopeGUIBrick.SetDevicesPM(devicesPM);
    }

    public void UnSetDevicesPM()
    {
      scopeGUIBrick.UnSetDevicesPM();
    }

    protected override void DoRelease()
    {
    }
  }

  /// <summary>
  /// Scope GUI Brick.
  /// </summary>
  public class ScopeGUIBrick : Brick
  {
    /// <summary>
    /// Set through DevicesPMPort rather than a port attribute, and it must be non-null before the
    /// first Start or Start throws.
    /// </summary>
    public ITreeElement devicesTreeParametersManagerPort;

    private ServiceManager serviceManager;
    private GUIManagerPort guiManager;
    /// <summary>
    /// Guards Start so the services and controller are built once, however many times Start is
    /// called.
    /// </summary>
    private bool brickIsAlreadyStarted;
    private ScopeController scopeController;
    private IScopeConfiguration scopeParameterService;
    private IDeviceParameterService deviceParameterService;

    protected const string ErrorMsgNotAValidBrickContext = "{0}-{1} : the context for this brick is not valid.";
    protected const string FunctionNameOnLoadContext = "OnLoadContext";
    private const string _DEVICES_PM_PORT_NAME = "DevicesPMPort";
    private const string _SCOPE_PM_PORT = "ScopePMPort";
    private const string _ScopeController = "ScopeController";
    private const string _FunctionsManagerPortName = "FunctionsManager";
    /// <summary>
    /// Property names passed to the functions manager: one sets whether a scope menu entry is
    /// enabled, the other which entry is checked.
    /// </summary>
    private const string _StatusEnabled = "Status.enabled";
    private const string _StatusChecked = "Status.checked";


    [ProvidedPort(_DEVICES_PM_PORT_NAME)]
    public IDevicesPMPort devicesPMPort;

    /// <summary>
    /// Optional at initialization, but Start throws if it is still null.
    /// </summary>
    [ConsumedPort(_SCOPE_PM_PORT, InitializationRequired.No)]
    public IParametersManagerPort scopeParametersManagerPort;

    /// <summary>
    /// Optional; while it is null, ManageScopeMenu leaves the menu untouched.
    /// </summary>
    [ConsumedPort(_FunctionsManagerPortName, InitializationRequired.No)]
    public IFunctionsProvider functionManager;

    public bool BrickIsAlreadyStarted
    {
      get { return this.brickIsAlreadyStarted; }
    }

    public ServiceManager ServicesManager
    {
      get { return this.serviceManager; }
    }

    public IFunctionsProvider FunctionManager
    {
      get { return functionManager; }
    }

    
    public ScopeController Controller
    {
      get { return this.scopeController; }
    }

    public IScopeConfiguration ScopeConfiguration
    {
      get { return this.scopeParameterService; }
    }


    protected override void Loading(XmlDocument doc)
    {
      devicesPMPort = new DevicesPMPort(this);
    }

    protected override void Initializing()
    {
      // Takes the first GUIManagerBrick found. If there is none, guiManager stays null, and Start
      // fails when it publishes the controller.
      IList<GUIManagerBrick> list = kernel.ElementsProvider.GetElements<GUIManagerBrick>();
      if (list != null)
      {
        if (list.Count > 0)
        {
          GUIManagerBrick guiBrickManager = list[0];
          this.guiManager = guiBrickManager.guiManagerPort;
        }
      }
    }

    protected override void LoadingData(XmlElement dataElement)
    {
      // Before Start has created the controller this does nothing, because ReloadCompleteScopeHmi
      // checks scopeController first.
      ReloadCompleteScopeHmi();
    }

    protected override void Releasing()
    {
      this.scopeController = null;
      this.scopeParameterService = null;
      if (this.deviceParameterService != null)
      {
        // Unsubscribes before dropping the reference, so the released service no longer calls back
        // into this brick.
        this.deviceParameterService.OnChanged -= deviceParameterService_OnChanged;
      }
      this.deviceParameterService = null;
      this.devicesTreeParametersManagerPort = null;
      this.serviceManager = null;
    }

    protected override void Saving(XmlElement savedDataElement)
    {
    }

    protected override void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort)
    {
    }

    public override void BeforeRelease()
    {
    }

    public override void Start()
    {
      // Times Start only for the debug output written at its end.
      Stopwatch stopWatch = new Stopwatch();
      stopWatch.Start();
      System.Diagnostics.Debug.WriteLine("Scope::ScopeGUIBrick::Start()");

      if (!this.BrickIsAlreadyStarted)
      {
        if (devicesTreeParametersManagerPort == null)
        {
          throw new System.NullReferenceException(Resources.Exception_DevicePMNull);
        }
        if (scopeParametersManagerPort == null)
        {
          throw new System.NullReferenceException(Resources.Exception_ScopePMNull);
        }

        // Each service is registered before the next one is built, and the later constructors
        // receive this same serviceManager.
        serviceManager = new ServiceManager();

        ScopeParameterManagerService scopeParameterManagerService = new ScopeParameterManagerService(kernel);
        this.serviceManager.RegisterService<ScopeParameterManagerService>(scopeParameterManagerService);

        DeviceScopeAttributeMapping deviceScopeAttributeMapping = new DeviceScopeAttributeMapping(this);
        this.serviceManager.RegisterService<DeviceScopeAttributeMapping>(deviceScopeAttributeMapping);

        deviceParameterService = new DeviceParameterService(devicesTreeParametersManagerPort, serviceManager);
        deviceParameterService.OnChanged += new Changed(deviceParameterService_OnChanged);
        this.serviceManager.RegisterService<IDeviceParameterService>(deviceParameterService);

        IScopeServices scopeServices = new ScopeServices(this);
        this.serviceManager.RegisterService<IScopeServices>(scopeServices);

        scopeParameterService = new ScopeConfiguration(scopeParametersManagerPort,
                                                       kernel.GetFullAbsoluteDataPath(null, ""),
                                                       this.serviceManager,
                                                       kernel);
        this.serviceManager.RegisterService<IScopeConfiguration>(scopeParameterService);

        //Load model scope configuration
        scopeParameterService.LoadModel();

        // Built after LoadModel, so the controller starts from the loaded configuration.
        scopeController = new ScopeController(this, serviceManager);

        // Initialize Used Device List based on the first loaded device
        if (deviceParameterService.DeviceModels.Count > 0)
        {
          // DtmId takes the first device's name, and UsedDevices lists that device and all of its
          // nested devices.
          scopeParameterService.DtmId = deviceParameterService.DeviceModels[0].DeviceName;
          StringBuilder sb = new StringBuilder();
          // For a device A whose children are B (itself holding C) and D, the builder ends as
          // "A,B,C,D,", and the trailing comma is cut to leave "A,B,C,D".
          LoadUsedDeviceName(deviceParameterService.DeviceModels[0], sb);
          if (sb.Length > 0)
          {
            sb.Remove(sb.Length - 1, 1); // remove last comma
            scopeParameterService.UsedDevices = sb.ToString();
          }
        }

        // Publishes the controller as a functional property of the scope panel, which needs the
        // guiManager found in Initializing.
        this.guiManager.SetFunctionalProperty("DeviceView.TabsPanel.ScopePanel", _ScopeController, scopeController);
        this.brickIsAlreadyStarted = true;
      }
      // Runs on every Start call, not only the first, so the menu is refreshed each time.
      ManageScopeMenu();
      Debug.WriteLine("Scope::ScopeGUIBrick::End()" + stopWatch.ElapsedMilliseconds);
    }

    public void ReloadScopeHmi()
    {
      // No-op until Start has made the controller. The model reloads first, so SetActiveScope and
      // the menu see the reloaded ActiveScopeType, and the controller reloads its view last.
      if (scopeController != null)
      {
        System.Diagnostics.Debug.WriteLine("Scope::ScopeBrick::ReloadScopeHmi()");

        scopeParameterService.ReLoadModel();
        deviceParameterService.SetActiveScope(scopeParameterService.ActiveScopeType);
        ManageScopeMenu();

        scopeController.ReloadScopeHmi();
      }
    }

    /// <summary>
    /// Same sequence as ReloadScopeHmi, but it calls ReLoadModel(true) and does not ask the
    /// controller to reload its view.
    /// </summary>
    public void ReloadCompleteScopeHmi()
    {
      if (scopeController != null)
      {
        System.Diagnostics.Debug.WriteLine("Scope::ScopeBrick::ReloadScopeHmi()");

        scopeParameterService.ReLoadModel(true);
        deviceParameterService.SetActiveScope(scopeParameterService.ActiveScopeType);
        ManageScopeMenu();
      }
    }

    private void deviceParameterService_OnChanged(object sender)
    {
      // Device parameter changes can alter the scope capabilities, so the menu states are
      // recomputed.
      ManageScopeMenu();
    }

    private void ManageScopeMenu()
    {
      // Acts only when the first device model holds at least one child model and the functions
      // manager is connected. Each entry's enabled state follows the supported flag of its
      // capabilities. The checked state marks the active scope type, and any type other than slow
      // or fast leaves the checked states as they were.
      if (deviceParameterService.DeviceModels.Count > 0)
      {
        if (deviceParameterService.DeviceModels[0].DeviceModels.Count > 0)
        {
          if (functionManager != null)
          {
            functionManager.ChangeFunctionState(ScopeFunctionServiceConstants.SystemFunctions,
                                                ScopeFunctionServiceConstants.ScopeFastService,
                                                _StatusEnabled,
                                                deviceParameterService.FastScopeCapabilities.ScopeTypeSupported.ToString());
            functionManager.ChangeFunctionState(ScopeFunctionServiceConstants.SystemFunctions,
                                                ScopeFunctionServiceConstants.ScopeSlowService,
                                                _StatusEnabled,
                                                deviceParameterService.SlowScopeCapabilities.ScopeTypeSupported.ToString());
            ScopeType activeScopeType = deviceParameterService.ActiveScopeCapabilities.ScopeType;
            if (activeScopeType == ScopeType.SlowScope)
            {
              functionManager.ChangeFunctionState(ScopeFunctionServiceConstants.SystemFunctions,
                                                  ScopeFunctionServiceConstants.ScopeSlowService,
                                                  _StatusChecked,
                                                  "true");
              functionManager.ChangeFunctionState(ScopeFunctionServiceConstants.SystemFunctions,
                                                  ScopeFunctionServiceConstants.ScopeFastService,
                                                  _StatusChecked,
                                                  "false");
            }
            else if (activeScopeType == ScopeType.FastScope)
            {
              functionManager.ChangeFunctionState(ScopeFunctionServiceConstants.SystemFunctions,
                                                  ScopeFunctionServiceConstants.ScopeSlowService,
                                                  _StatusChecked,
                                                  "false");
              functionManager.ChangeFunctionState(ScopeFunctionServiceConstants.SystemFunctions,
                                                  ScopeFunctionServiceConstants.ScopeFastService,
                                                  _StatusChecked,
                                                  "true");
            }
          }
        }
      }
    }

    /// <summary>
    /// Walks depth-first and writes each device name, followed by a comma, before the names of its
    /// children.
    /// </summary>
    private void LoadUsedDeviceName(IDeviceModel iDeviceModel, StringBuilder sb)
    {
        sb.Append(iDeviceModel.DeviceName);
        sb.Append(",");
        foreach (IDeviceModel iDeviceModeProcessed in iDeviceModel.DeviceModels)
        {
            LoadUsedDeviceName(iDeviceModeProcessed, sb);
        }
    }

    /// <summary>
    /// Does nothing; the references built by Start are cleared only in Releasing.
    /// </summary>
    public override void Stop()
    {
    }

    protected override void OnLoadContext(XmlElement elementContext)
    {
    }

    protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort)
    {
    }

    internal void SetDevicesPM(ITreeElement devicesPM)
    {
      this.devicesTreeParametersManagerPort = devicesPM;
    }

    /// <summary>
    /// Clears only this field. The DeviceParameterService built by Start got the tree at
    /// construction and is not rebuilt here.
    /// </summary>
    internal void UnSetDevicesPM()
    {
      this.devicesTreeParametersManagerPort = null;
    }

    protected override void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations)
    {
    }

    protected override void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
    {
    }

    protected override void RemoteDomainRemoved(string removedRemoteDomainId)
    {
    }
  }
}
