namespace GUILibraryInterfaces.Common
{
    /// <summary>
    /// Dialog box panel: its result array and the user data put after the result.
    /// </summary>
    public interface IPSDialogBox
    {
        object[] Result { get; }

        void SetUserData(params object[] userData);
    }
}
