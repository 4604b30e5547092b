namespace RENLAVO.SysDev.Scope.ScopeInterface.Scope.Attributes
{
    /// <summary>
    /// The scope states, as the enum ids of the scope state attributes (ScopeStateNew, ScopeStateCurrent).
    /// </summary>
    public static class States
    {
        public const string NONE = "NONE";
        public const string STOPPED = "STOPPED";
        public const string WAITING = "WAITING";
        public const string TRIGGERING = "TRIGGERING";
        public const string READY = "READY";
    }
}
