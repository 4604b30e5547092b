namespace KernelInterfaces.Architecture
{
    /// <summary>
    /// Gives the screen provider behind an HMI.
    /// </summary>
    public interface IHMIEntryPoint
    {
        IScreenProvider GetScreenProvider();
    }
}
