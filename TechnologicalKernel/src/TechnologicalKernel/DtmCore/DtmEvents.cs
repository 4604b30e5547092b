namespace TechnologicalKernel.DtmCore
{
    /// <summary>
    /// The kernel's events that the functions manager handles.
    /// </summary>
    public enum DtmEvents
    {
        FunctionFinished,
        FunctionsListChanged
    }
}
