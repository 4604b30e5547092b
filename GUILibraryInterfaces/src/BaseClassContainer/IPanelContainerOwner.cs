using Linker;
using GUILibraryInterfaces.LinkerWidgetToPM;

namespace GUILibraryInterfaces.BaseClassContainer
{
    /// <summary>
    /// Panel container owner interface permitting to write generic referenced panel
    /// </summary>
    public interface IPanelContainerOwner
    {
        #region Component initialization
        /// <summary>
        /// Request to UI Managaer on close UI
        /// </summary>
        void RequestUnload();
        #endregion
    }
}
