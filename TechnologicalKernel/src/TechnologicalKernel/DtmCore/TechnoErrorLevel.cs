namespace TechnologicalKernel.DtmCore
{
    /// <summary>
    /// The levels of the errors that the techno layer traces.
    /// </summary>
    public static class TechnoErrorLevel
    {
        public const int _ERROR = 1;
        public const int _CRITICAL = 2;
    }
}
