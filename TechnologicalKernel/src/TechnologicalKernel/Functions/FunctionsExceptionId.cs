namespace TechnologicalKernel.Functions
{
    /// <summary>
    /// The error levels of the functions convertor.
    /// </summary>
    public enum FunctionsExceptionId
    {
        BadArgument = 2
    }
}
