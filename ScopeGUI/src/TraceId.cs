namespace ScopeGUI
{
    /// <summary>
    /// Values of a channel's ActiveTrace: no trace, or the first of its four traces.
    /// </summary>
    public static class TraceId
    {
        public const int None = 0;

        public const int First = 1;
    }
}
