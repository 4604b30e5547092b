/*
 * Saves the scope configuration, through the view when present and otherwise via the controller's
 * SaveConfig with null. No exception is caught here, so controller failures reach the caller.
 * False is returned only when there is no scope GUI.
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
	/// The service «Save Scope Configuration»
	/// </summary> 

	public class ScopeSaveConfigurationService : ScopeFunction
	{
		private const string _functionModelId = "ScopeSaveConfigurationService";
		private const string _ServiceId = "ScopeSaveConfigurationService";
        

        /// <summary>
        /// Registers with the same identifier for both the function model and the service.
        /// </summary>
        public ScopeSaveConfigurationService(IArchitectureElement serviceOwner)
			: base("ScopeSaveConfigurationService", "ScopeSaveConfigurationService", serviceOwner)
		{
		}

        protected override bool ExecuteFunction()
        {
            if (ScopeGui != null)
            {
                if (ScopeGui.Controller.View != null)
                {
                    ScopeGui.Controller.View.SaveScopeConfiguration();
                }
                else
                {
                    ScopeGui.Controller.SaveConfig(null);
                }
                return true;
            }
            return false;
        }
	}
}
