namespace EDSParser.Output
{
    /// <summary>
    /// The direction of a process-channel signal.
    /// </summary>
    public enum SignalType
    {
        Input,
        Output
    }
}
