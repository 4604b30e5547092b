namespace TechnologicalKernel.DtmCore
{
    /// <summary>
    /// The kernel's events that the core manager handles.
    /// </summary>
    public enum CoreEvents
    {
        KI_ErrorOccured,
        OnProgress,
        SaveRequest,
        OnParameterChanged
    }
}
