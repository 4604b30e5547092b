namespace GUIManager.Manager
{
    /// <summary>
    /// A service id and its arguments, parsed from a "service#arg#arg" string.
    /// </summary>
    public struct ServiceInfo
    {
        public string serviceId;
        public string[] arguments;
    }
}
