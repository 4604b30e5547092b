namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>
    /// Index of a trigger in the active trigger's TriggerList: the start trigger first, then the stop trigger.
    /// </summary>
    public enum TriggersList
    {
        ActiveStart = 0,
        ActiveStop = 1
    }
}
