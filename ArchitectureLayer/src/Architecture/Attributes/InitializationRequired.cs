namespace ArchitectureLayer.Architecture.Attributes
{
    /// <summary>
    /// Used by ConsumedPort in place of a bool so the choice reads clearly at the attribute site.
    /// </summary>
    public enum InitializationRequired
    {
        YES,
        NO,
        // Spellings of the same two members used by callers.
        Yes = YES,
        True = YES,
        No = NO,
        NO_INITIALIZATION = NO
    }
}
