namespace TechnologicalKernel.Functions
{
    /// <summary>
    /// The levels of the errors that the functions manager traces.
    /// </summary>
    public enum FunctionsManagerErrors
    {
        ExtractFunctionIdFailed = 1,
        FucntionFinishedIdIsNull = 1,
        NotSupportedServiceName = 2,
        UnsupportedEvent = 2
    }
}
