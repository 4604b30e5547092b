using GUILibraryInterfaces.LinkerWidgetToPM;
using GUILibraryInterfaces.Common;
namespace HMIManager.Manager
{
    /// <summary>
    /// Host operations the help manager needs from the HMI manager.
    /// </summary>
    public interface IHMIManager
    {
        /// <summary>
        /// This function executes actions on the underlying actions controls
        /// </summary>
        /// <param name="widget"></param>
        /// <param name="eventName"></param>
        /// <param name="action"></param>
        void ExecuteAction(IActionsControl widget, string eventName, ActionProperty action);

        /// <summary>
        /// Returns the full bin path of the the executing assembly
        /// </summary>
        /// <returns></returns>
        object GetFullAbsoluteBinPath();
    }
}
