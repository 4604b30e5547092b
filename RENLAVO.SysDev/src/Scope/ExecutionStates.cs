namespace RENLAVO.SysDev.Scope
{
    /// <summary>
    /// The states of a scope command in the scope services model, as the scope's screen writes and reads them.
    /// </summary>
    public static class ExecutionStates
    {
        public const string ExecuteServiceAsked = "ExecuteServiceAsked";
        public const string ExecutionFailed = "ExecutionFailed";
        public const string ExecutionSucceeded = "ExecutionSucceeded";
        public const string None = "None";
    }
}
