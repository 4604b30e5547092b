/*
 * Toggles the settings tab and records its new visibility as this function's checked state in
 * FunctionManager, under "SystemFunctions". With a view, the widget's current visibility is read
 * and flipped. Without one, only the stored checked state is flipped. Returns false only when no
 * scope GUI exists.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.FM;
using ScopeGUI;
using ScopeGUI.Controller;
using ScopeGUI.IView;
using ScopeGUI.Services;
using ScopeGUI.Architecture.ScopeModel;
using ScopePanel.Properties;

namespace ScopePanel.UserFunction
{
    /// <summary>  
	/// The service «Toggle Settings Tab»
	/// </summary> 

	public class ScopeParameterSettingsService : ScopeFunction
	{
		private const string _functionModelId = "ScopeParameterSettingsService";
		private const string _ServiceId = "ScopeParameterSettingsService";
        

        public ScopeParameterSettingsService(IArchitectureElement serviceOwner)
			: base("ScopeParameterSettingsService", "ScopeParameterSettingsService", serviceOwner)
		{
		}

        protected override bool ExecuteFunction()
        {
            bool isVisible;
            if (ScopeGui != null)
            {
                if (ScopeGui.Controller.View != null)
                {
                    isVisible = ScopeGui.Controller.View.GetWidget<ISettingsView>(WidgetType.Settings).IsVisible;
                    ScopeGui.Controller.View.ToggleWidget(WidgetType.Settings, !isVisible);
                }
                else
                {
                    // The cast requires the stored state to be a boxed bool.
                    isVisible = (bool)FunctionManager.GetFunctionState("SystemFunctions", _functionModelId, CommonControls.Constants.STATUS_CHECKED);
                }

                // bool.ToString yields "True" or "False". The stored value is the negation of the
                // state read above, so a hidden tab is shown and stored as "True".
                FunctionManager.ChangeFunctionState("SystemFunctions", _functionModelId, CommonControls.Constants.STATUS_CHECKED, (!isVisible).ToString());
                return true;
            }
            return false;
        }
	}
}
