namespace TechnologicalKernel.DtmCore
{
    /// <summary>
    /// Whether the DTM's data has been saved by the frame.
    /// </summary>
    public enum StorageState
    {
        Transient,
        Persistent
    }
}
