namespace GUILibrary.Dialogs
{
    /// <summary>
    /// Mode of PSFileDialog, chosen from the FileDialogId of its settings.
    /// </summary>
    public enum FileDialogStyle
    {
        Open,
        Save
    }
}
