namespace TechnologicalKernel.DtmCore
{
    /// <summary>
    /// The DTM's states. The values index the transition tables, so they stay contiguous from 0; Null marks a refused transition.
    /// </summary>
    public enum DtmState
    {
        Null,
        Up,
        NewCreated,
        NewEnabled,
        ExistingCreated,
        Running,
        Configured,
        CommunicationSet,
        GoingOnline,
        Online,
        GoingOffline,
        Destroyed,
        Zombie
    }
}
