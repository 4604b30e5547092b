namespace GUILibraryInterfaces.DialogBox
{
    /// <summary>
    /// Button clicked in a CommandBar, stored in Result[0]; 0 stays PSDialogBoxGeneric.NO_DIALOG_RESULT.
    /// </summary>
    public enum DialogBoxResult
    {
        YesOrOK = 1,
        CancelOrNo,
        Help
    }
}
