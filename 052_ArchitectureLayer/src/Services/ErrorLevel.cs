namespace ArchitectureLayer.Services
{
    /// <summary>
    /// Ordered from least to most serious.
    /// </summary>
    public enum ErrorLevel
    {
        None,
        Warning,
        SaveAndUnload,
        FatalError
    }
}
