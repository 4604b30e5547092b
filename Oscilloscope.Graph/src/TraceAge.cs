namespace Oscilloscope.Graph
{
    /// <summary>
    /// How old a trace of a channel is: Age1 is the newest run, Age4 the oldest of the four kept.
    /// The run names give the same ages as the trace widget counts them.
    /// </summary>
    public enum TraceAge
    {
        Age1 = 0,
        Age2 = 1,
        Age3 = 2,
        Age4 = 3,
        present = Age1,
        thirdRun = Age2,
        fourthRun = Age3,
        fifthRun = Age4
    }
}
