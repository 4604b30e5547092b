namespace TechnologicalKernel.DtmCore
{
    /// <summary>
    /// The state of the DTM's data set. The values index the data-set table, contiguous from 0; Null leaves the state unchanged.
    /// </summary>
    public enum DataSetState
    {
        Null,
        Default,
        ValidModified,
        InvalidModified,
        AllDataLoaded,
        Zombie
    }
}
