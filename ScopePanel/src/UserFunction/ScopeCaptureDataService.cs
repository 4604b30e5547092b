/*
 * Toggles the capture data tab and records its new visibility as this function's checked state in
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
	/// The service «Toggle Capture Data Tab»
	/// </summary> 

	public class ScopeCaptureDataService : ScopeFunction
	{
		/// <summary>
		/// Names this function in the FunctionManager state calls and matches the literal passed to
		/// the base constructor.
		/// </summary>
		private const string _functionModelId = "ScopeCaptureDataService";
		private const string _ServiceId = "ScopeCaptureDataService";
        

        public ScopeCaptureDataService(IArchitectureElement serviceOwner)
			: base("ScopeCaptureDataService", "ScopeCaptureDataService", serviceOwner)
		{
		}

        protected override bool ExecuteFunction()
        {
            bool isVisible;
            if (ScopeGui != null)
            {
                if (ScopeGui.Controller.View != null)
                {
                    isVisible = ScopeGui.Controller.View.GetWidget<ICaptureView>(WidgetType.CaptureData).IsVisible;
                    ScopeGui.Controller.View.ToggleWidget(WidgetType.CaptureData, !isVisible);
                }
                else
                {
                    // The cast requires the stored state to be a boxed bool.
                    isVisible = (bool)FunctionManager.GetFunctionState("SystemFunctions", _functionModelId, CommonControls.Constants.STATUS_CHECKED);
                }

                // bool.ToString yields "True" or "False". The stored value is the negation of the
                // state read above; for example, a visible tab is hidden and stored as "False".
                FunctionManager.ChangeFunctionState("SystemFunctions", _functionModelId, CommonControls.Constants.STATUS_CHECKED, (!isVisible).ToString());
                return true;
            }
            return false;
        }
	}
}
