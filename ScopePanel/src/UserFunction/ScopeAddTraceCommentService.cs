/*
 * Service entry that asks the scope view to add a trace comment. ExecuteFunction returns false
 * only when no scope GUI is available. With a GUI but no view it does nothing, yet still reports
 * success.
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
	/// The service «Add Trace Comment»
	/// </summary> 

	public class ScopeAddTraceCommentService : ScopeFunction
	{
		private const string _functionModelId = "ScopeAddTraceCommentService";
		private const string _ServiceId = "ScopeAddTraceCommentService";
        

        /// <summary>
        /// Passes the same identifier as both the function model id and the service id to the base
        /// class.
        /// </summary>
        public ScopeAddTraceCommentService(IArchitectureElement serviceOwner)
			: base("ScopeAddTraceCommentService", "ScopeAddTraceCommentService", serviceOwner)
		{
		}

        protected override bool ExecuteFunction()
        {
            if (ScopeGui != null)
            {
                if (ScopeGui.Controller.View != null)
                {
                    ScopeGui.Controller.View.AddTraceComment();
                }
                return true;
            }
            return false;
        }
	}
}
