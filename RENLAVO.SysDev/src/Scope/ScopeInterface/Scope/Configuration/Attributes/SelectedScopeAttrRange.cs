namespace RENLAVO.SysDev.Scope.ScopeInterface.Scope.Configuration.Attributes
{
    /// <summary>
    /// The values of the scope configuration's selected scope, the ids of the scope model's two configurations.
    /// </summary>
    public static class SelectedScopeAttrRange
    {
        public const string SlowScope = "SlowScope";
        public const string FastScope = "FastScope";
    }
}
