namespace GUILibrary.Dialogs
{
    /// <summary>
    /// Window messages that the file and folder dialogs test in ProcessCmdKey.
    /// </summary>
    internal static class NativeMethods
    {
        public const int WM_KEYDOWN = 0x0100;
        public const int WM_SYSKEYDOWN = 0x0104;
    }
}
