using System.Collections.Generic;
using ArchitectureLayer.Architecture;

namespace DeviceView.CommandPanel.Panels.Generic
{
    /// <summary>
    /// What a command panel lends its commands and their components: the kernel and owner used to
    /// resolve data paths, the modal dialogs, the panel's commands and the data they share.
    /// </summary>
    public interface ICommandTool
    {
        IArchitectureElement ArchitectureElementOwner { get; set; }
        IKernel Kernel { get; set; }
        string GetFullAbsoluteDataPathFromCommandPanelOwner(string dataRelativePath);
        string GetFullAbsoluteDataPath(IArchitectureElement archiElement, string dataRelativePath);
        int DisplayModalDialogBox(string panelId, params object[] userData);
        IDictionary<string, ICommand> Commands { get; set; }
        IDictionary<string, object> CommandData { get; set; }
    }

    /// <summary>
    /// Anything that is handed the command tool of its panel.
    /// </summary>
    public interface ICommandToolCustomer
    {
        ICommandTool Tool { get; set; }
    }
}
