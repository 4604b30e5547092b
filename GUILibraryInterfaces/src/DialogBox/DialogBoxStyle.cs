namespace GUILibraryInterfaces.DialogBox
{
    /// <summary>
    /// Buttons that a CommandBar shows.
    /// </summary>
    public enum DialogBoxStyle
    {
        Ok,
        OkHelp,
        OkCancel,
        OkCancelHelp,
        YesNo,
        YesNoHelp
    }
}
