namespace TechnologicalKernel.Information
{
    /// <summary>
    /// The levels of the errors that the information manager traces.
    /// </summary>
    public static class ErrorMessagesEnum
    {
        public const int EXCEPTION_ARGUMENT = 1;
    }
}
