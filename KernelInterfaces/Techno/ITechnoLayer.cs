namespace KernelInterfaces.Techno
{
    /// <summary>
    /// The techno layer's services and events, as the kernel calls them.
    /// </summary>
    public interface ITechnoLayer
    {
        string ExecuteExternalService(string serviceId, string serviceArguments);

        void OnEvent(string eventId, string eventArguments);
    }
}
