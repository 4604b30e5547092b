/*
 * Service entry that calls the scope view's SaveCopyTraceImage. ExecuteFunction returns false only
 * when no scope GUI exists.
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
	/// The service «Copy Trace Image»
	/// </summary> 

	public class ScopeCopyTraceImageService : ScopeFunction
	{
		private const string _functionModelId = "ScopeCopyTraceImageService";
		private const string _ServiceId = "ScopeCopyTraceImageService";
        

        public ScopeCopyTraceImageService(IArchitectureElement serviceOwner)
			: base("ScopeCopyTraceImageService", "ScopeCopyTraceImageService", serviceOwner)
		{
		}

        protected override bool ExecuteFunction()
        {
            if (ScopeGui != null)
            {
                if (ScopeGui.Controller.View != null)
                {
                    ScopeGui.Controller.View.SaveCopyTraceImage();
                }
                // Success is reported whenever the GUI exists, whether or not a view was present
                // to act.
                return true;
            }
            return false;
        }
	}
}
