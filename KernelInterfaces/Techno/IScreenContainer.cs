namespace KernelInterfaces.Techno
{
    /// <summary>
    /// Hosts a screen and is told when the screen may go.
    /// </summary>
    public interface IScreenContainer
    {
        void OnReadyToRelease();

        bool RequestToReleaseScreen();
    }
}
