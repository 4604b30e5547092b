/*
 * Toggles whether the command panel is shown by flipping a function state held by a functions
 * provider. Initialize stores the panel and provider, looks up the function module's parameter
 * manager, and subscribes to changes of the function's hidden attribute. Each run calls
 * UpdateCommandPanelState, which uses the provider stored by Initialize, so Initialize must come
 * first.
 */
using RENLAVO.FM.Architecture;
using ParametersManager.Valorizations.Attributes;
using ArchitectureLayer.Services;

namespace RENLAVO.SysDev.System
{
    [ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]
    internal class CommandPanelDisplayService :AsynchronousService
    {
        public const string _ServiceId = "CommandPanelDisplay";

        GUILibraryInterfaces.BaseClassContainer.IPanelContainer commandPanel;

        RENLAVO.FM.Architecture.IFunctionsProvider functionManager;

        /// <summary>
        /// Appended to kernel.DomainId to form the element id of the function module's parameter
        /// manager.
        /// </summary>
        const string functionsDataProvider = "#FunctionModule#FunctionModule.CD.ParameterModel";


        public CommandPanelDisplayService(IServiceOwner myServiceOwner)
            : base(_ServiceId, myServiceOwner)
        {

        }

        public override bool BeforeRun(params object[] arguments)
        {
            // Returns true unconditionally, so nothing here blocks a run.
            return true;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // Returns an empty result whether or not the run was interrupted.
            return new object[0];
        }

        protected override void OnRun(params object[] arguments)
        {
            UpdateCommandPanelState();
        }

        public void Initialize(GUILibraryInterfaces.BaseClassContainer.IPanelContainer theCommandPanel, IFunctionsProvider theFunctionsManager)
        {
            commandPanel = theCommandPanel;
            functionManager = theFunctionsManager;

            ParametersManager.Architecture.ParametersManagerBrick funcPM = kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(
                kernel.DomainId + functionsDataProvider);

            ParametersManager.Architecture.IParametersManagerPort templatePort = funcPM.parameterManagerPort;

            IAttribute functionHiddenAttribute = templatePort.GetAttribute("MDL#SystemFunctions|CFG#CommandPanelDisplay|PRM#Status|ATB#hidden");

            functionHiddenAttribute.ValueChanged += new IAttributeValueChangedHandler(functionHiddenAttribute_ValueChanged);

        }

        void functionHiddenAttribute_ValueChanged(object sender, IAttribute attribute)
        {
        }

        public void UpdateCommandPanelState()
        { 
            // Both state values are cast to bool, so the provider must return boxed bools here; a
            // hidden function leaves the checked state unchanged.
            if(((bool)functionManager.GetFunctionState("SystemFunctions", _ServiceId, "Status.hidden")) == false)
            {
                bool commandPanelDisplayed = (bool)functionManager.GetFunctionState("SystemFunctions", _ServiceId, "Status.checked");
                // Writes the inverse back as a string, e.g. checked true becomes "False".
                functionManager.ChangeFunctionState("SystemFunctions", _ServiceId, "Status.checked", (!commandPanelDisplayed).ToString());
            }
        }

    }
}
