using GUILibraryInterfaces.DialogBox;

namespace Operate.HMI.Dialog
{
    /// <summary>
    /// The answers of the safety warning dialog, as the complex dialog boxes give them.
    /// </summary>
    public enum eDialogResult
    {
        Ok = DialogBoxResult.YesOrOK,
        Cancel = DialogBoxResult.CancelOrNo,
    }
}
