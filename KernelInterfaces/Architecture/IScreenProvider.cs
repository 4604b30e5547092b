namespace KernelInterfaces.Architecture
{
    /// <summary>
    /// Business side of the screens shown by the techno layer.
    /// </summary>
    public interface IScreenProvider
    {
        bool CloseHMI(string invokeId);

        bool BeforeCloseHMI();

        void OnHmiRelease(string invokeId);
    }
}
