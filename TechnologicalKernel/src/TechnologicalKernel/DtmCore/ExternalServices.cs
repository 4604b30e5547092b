namespace TechnologicalKernel.DtmCore
{
    /// <summary>
    /// The kernel's external services that the functions manager executes.
    /// </summary>
    public enum ExternalServices
    {
        OpenScreenInEmbbeddedWindow,
        OpenScreenInModalWindow,
        OpenScreenMessageInModalWindow
    }
}
