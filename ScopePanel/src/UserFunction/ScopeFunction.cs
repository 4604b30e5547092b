namespace ScopePanel.UserFunction
{
    using System.Diagnostics;
    using System.Windows.Forms;
    using RENLAVO.FM.Architecture;
    using RENLAVO.SysDev.Architecture;
    using RENLAVO.SysDev.Device;
    using ArchitectureLayer.Architecture;
    using global::ScopeGUI.Services;
    using global::ScopeGUI;
    using global::ScopeGUI.Controller;

    /// <summary>
    /// Represnets the model for Scope function service.
    /// </summary>
    public abstract class ScopeFunction : FunctionService
    {
        /// <summary>
        /// Instance of the function manager.
        /// </summary>
        private IFunctionsProvider functionManager;

        /// <summary>
        /// Instantce of the scope model.
        /// </summary>
        private ScopeGUIBrick scopeGui;

        /// <summary>
        /// Instance of the DSD.
        /// </summary>
        private IDeviceBrick systemDevice;

        /// <summary>
        /// Initializes an instance of ScopeFunction with an ID, name and owner service of this service.
        /// </summary>
        /// <param name="_functionModelId">The function model's name used to execute it</param>
        /// <param name="_ServiceId">This service identifier</param>
        /// <param name="serviceOwner">This service owner.</param>
        protected ScopeFunction(string _functionModelId, string _ServiceId, IArchitectureElement serviceOwner)
            : base(_functionModelId, _ServiceId, serviceOwner)
        {
            systemDevice = (IDeviceBrick)serviceOwner;
            // Takes the first scope GUI element found; the constructor throws if none is
            // registered.
            scopeGui = systemDevice.Kernel.ElementsProvider.GetElements<ScopeGUIBrick>()[0];
            functionManager = scopeGui.functionManager;
        }

        /// <summary>
        /// Gets the function manager provider object.
        /// </summary>
        public IFunctionsProvider FunctionManager
        {
            get
            {
                return functionManager;
            }

        }

        /// <summary>
        /// Gets the scope GUI.
        /// </summary>
        public ScopeGUIBrick ScopeGui
        {
            get
            {
                return scopeGui;
            }
        }

        /// <summary>
        /// Gets the system device.
        /// </summary>
        public IDeviceBrick SystemDevice
        {
            get
            {
                return systemDevice;
            }

        }

        /// <summary>
        /// Executes code that happens before ExecuteFunction.
        /// Activate the scope tab in the device view
        /// </summary>
        /// <param name="arguments">Determines the arguments that will be passed as input to the function. Not used in this service.</param>
        /// <returns>true if the service is defined to execute the function.</returns>
        public override bool BeforeRun(params object[] arguments)
        {
            Debug.Assert(systemDevice != null);
            // The scope GUI is fetched again before each run because AfterRun clears it.
            scopeGui = systemDevice.Kernel.ElementsProvider.GetElements<ScopeGUIBrick>()[0];
            Debug.Assert(scopeGui != null);
            functionManager = scopeGui.functionManager;
            Debug.Assert(functionManager != null);
            base.BeforeRun(arguments);
            // Brings the scope tab to the front before the function body runs.
            kernel.ServicesManager.ExecuteInternalService("DeviceView.TabsPanel.ActivateTab", "System", "ScopeTabPage");
            return true;
        }

        /// <summary>
        /// Calls the function's execution method. This method must wrote in the service library.
        /// </summary>
        /// <returns>true if the function was successfully executed.</returns>
        protected override bool ExecuteFunction()
        {
            // The base run does nothing and reports failure; subclasses supply the behaviour.
            return false;
        }

        /// <summary>
        /// Executes code that happens after ExecuteFunction.
        /// Set all the variable to null
        /// </summary>
        /// <param name="interupted">Indicates whether the execution was interrupted.</param>
        /// <param name="arguments">The arguments passed to the function.</param>
        /// <returns>The result of the base implementation.</returns>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // Clears the cached references after each run; they are fetched again by the next
            // BeforeRun.
            scopeGui = null;
            functionManager = null;
            return base.AfterRun(interupted, arguments);
        }


    }

    /// <summary>
    /// Represents the service to set the scope to the slow mode.
    /// </summary>
    public class ScopeSlowService : ScopeFunction
    {
        /// <summary>
        /// Function model's name.
        /// </summary>
        private const string _functionModelId = "ScopeSlowService";

        /// <summary>
        /// This service's identifier.
        /// </summary>
        private const string _ServiceId = "ScopeSlowService";

        /// <summary>
        /// Initializes an instance of ScopeSlowService.
        /// </summary>
        /// <param name="serviceOwner">This service's owner.</param>
        public ScopeSlowService(IArchitectureElement serviceOwner)
            : base(_functionModelId, _ServiceId, serviceOwner)
        {
        }
        /// <summary>
        /// Calls the function's execution method.
        /// </summary>
        /// <returns>Always true.</returns>
        protected override bool ExecuteFunction()
        {

            if (ScopeGui != null)
            {
                // Switches only when not already slow, so repeated menu use does not restart the
                // scope.
                if (ScopeGui.Controller.SelectedScopeType != ScopeGUI.ScopeType.SlowScope)
                {
                    System.Diagnostics.Debug.WriteLine("Scope:: this.ScopeGui.Controller.SelectedScopeType - " + ScopeGui.Controller.SelectedScopeType.ToString());
                    ScopeGui.Controller.SelectSlowScope();
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Repsents lthe service to set the scope in fast mode.
    /// </summary>
    public class ScopeFastService : ScopeFunction
    {
        /// <summary>
        /// Function model's name.
        /// </summary>
        private const string _functionModelId = "ScopeFastService";

        /// <summary>
        /// This service's identifier.
        /// </summary>
        private const string _ServiceId = "ScopeFastService";

        /// <summary>
        /// Initializes an instance of ScopeFastService.
        /// </summary>
        /// <param name="serviceOwner">This service's owner.</param>
        public ScopeFastService(IArchitectureElement serviceOwner)
            : base(_functionModelId, _ServiceId, serviceOwner)
        {
        }

        /// <summary>
        /// Calls the function's execution method.
        /// </summary>
        /// <returns>Always true.</returns>
        protected override bool ExecuteFunction()
        {
            if (ScopeGui != null)
            {
                // Switches only when not already fast, so repeated menu use does not restart the
                // scope.
                if (ScopeGui.Controller.SelectedScopeType != ScopeGUI.ScopeType.FastScope)
                {
                    ScopeGui.Controller.SelectFastScope();
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Represents the service to import a previously exported scope data.
    /// </summary>
    public class ScopeImportService : ScopeFunction
    {
        /// <summary>
        /// Function model's name.
        /// </summary>
        private const string _functionModelId = "ScopeImportService";

        /// <summary>
        /// This service's identifier.
        /// </summary>
        private const string _ServiceId = "ScopeImportService";

        /// <summary>
        /// Initializes an instance of ScopeImportService.
        /// </summary>
        /// <param name="serviceOwner">This service's owner.</param>
        public ScopeImportService(IArchitectureElement serviceOwner)
            : base(_functionModelId, _ServiceId, serviceOwner)
        {
        }

        /// <summary>
        /// Calls the function's execution method.
        /// </summary>
        /// <returns>true if the scope GUI is available.</returns>
        protected override bool ExecuteFunction()
        {
            if (ScopeGui != null)
            {
                if (ScopeGui.Controller.View != null)
                {
                    ScopeGui.Controller.View.ImportScopeTrace();
                }
                // Reports success whenever the scope GUI exists, even when no view is open and
                // nothing is imported.
                return true;
            }
            else
                return false;
        }
    }

    /// <summary>
    /// Represents the service to export a scope data to a file.
    /// </summary>
    public class ScopeExportService : ScopeFunction
    {
        /// <summary>
        /// Function model's name.
        /// </summary>
        private const string _functionModelId = "ScopeExportService";

        /// <summary>
        /// This service's identifier.
        /// </summary>
        private const string _ServiceId = "ScopeExportService";

        /// <summary>
        /// Initializes an instance of ScopeExportService.
        /// </summary>
        /// <param name="serviceOwner">This service's owner.</param>
        public ScopeExportService(IArchitectureElement serviceOwner)
            : base(_functionModelId, _ServiceId, serviceOwner)
        {
        }

        /// <summary>
        /// Calls the function's execution method.
        /// </summary>
        /// <returns>Always false.</returns>
        protected override bool ExecuteFunction()
        {
            if (ScopeGui != null)
            {
                if (ScopeGui.Controller.View != null)
                {
                    ScopeGui.Controller.View.ExportScopeTrace();
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Represents the service to visualize the Channels or the Trace widget
    /// </summary>
    public class ScopeChannelService : ScopeFunction
    {
        /// <summary>
        /// Function model's name.
        /// </summary>
        private const string _functionModelId = "ScopeChannelService";

        /// <summary>
        /// This service's identifier.
        /// </summary>
        private const string _ServiceId = "ScopeChannelService";

        /// <summary>
        /// Instance of the function manager.
        /// </summary>
        private readonly IFunctionsProvider functionManager;

        /// <summary>
        /// Initializes an instance of ScopeChannelService.
        /// </summary>
        /// <param name="serviceOwner">This service's owner.</param>
        public ScopeChannelService(IArchitectureElement serviceOwner)
            : base(_functionModelId, _ServiceId, serviceOwner)
        {
        }

        /// <summary>
        /// Calls the function's execution method.
        /// </summary>
        /// <returns>true if the scope GUI is available.</returns>
        protected override bool ExecuteFunction()
        {
            if (ScopeGui != null)
            {
                bool currentState;
                if (ScopeGui.Controller.View != null)
                {
                    // With a view open, the panel's real visibility is the source of truth and is
                    // toggled.
                    currentState = ScopeGui.Controller.View.GetWidget<ScopeGUI.IView.IChannelView>(WidgetType.Channel).IsVisible;
                    ScopeGui.Controller.View.ToggleWidget(WidgetType.Channel, !currentState);
                }
                else
                {
                    // Without a view, the stored checked state is the only record of visibility.
                    currentState = (bool)FunctionManager.GetFunctionState("SystemFunctions", "ScopeChannelService", "Status.checked");

                }
                // The menu check mark is flipped in both branches so it matches the new
                // visibility.
                FunctionManager.ChangeFunctionState("SystemFunctions", "ScopeChannelService", "Status.checked", (!currentState).ToString());
                return true;
            }
            else
                return false;
        }
    }

    /// <summary>
    /// Represents the service to visualize the Trigger widget.
    /// </summary>
    public class ScopeTriggerService : ScopeFunction
    {
        /// <summary>
        /// Function model's name.
        /// </summary>
        private const string _functionModelId = "ScopeTriggerService";

        /// <summary>
        /// This service's identifier.
        /// </summary>
        private const string _ServiceId = "ScopeTriggerService";

        /// <summary>
        /// Initializes an instance of ScopeTriggerService.
        /// </summary>
        /// <param name="serviceOwner">This service's owner.</param>
        public ScopeTriggerService(IArchitectureElement serviceOwner)
            : base(_functionModelId, _ServiceId, serviceOwner)
        {
        }

        /// <summary>
        /// Calls the function's execution method.
        /// </summary>
        /// <returns>true if the scope GUI is available.</returns>
        protected override bool ExecuteFunction()
        {
            if (ScopeGui != null)
            {
                bool currentState;
                if (ScopeGui.Controller.View != null)
                {
                    // With a view open, the trigger panel's real visibility is read and toggled.
                    currentState = ScopeGui.Controller.View.GetWidget<ScopeGUI.IView.ITriggerView>(WidgetType.Trigger).IsVisible;
                    ScopeGui.Controller.View.ToggleWidget(WidgetType.Trigger, !currentState);
                }
                else
                {
                    currentState = (bool)FunctionManager.GetFunctionState("SystemFunctions", "ScopeTriggerService", "Status.checked");
                }
                // The trigger menu check mark is flipped in both branches to follow the new state.
                FunctionManager.ChangeFunctionState("SystemFunctions", "ScopeTriggerService", "Status.checked", (!currentState).ToString());
                return true;
            }
            else
                return false;
        }
    }
}
