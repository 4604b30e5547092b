namespace TeSysTCustomLogic.LogicFunctions
{
    /// <summary>
    /// Carries the logic error that a row of the error list stands for.
    /// </summary>
    public class LogicErrorEventArgs : System.EventArgs
    {
        public LogicErrorEventArgs(LogicError logicError)
        {
            LogicError = logicError;
        }

        public LogicError LogicError { get; }
    }

    public delegate void DataGridDisableCellHandler(object sender, DataGridDisableCellEventArgs e);

    /// <summary>
    /// Severity of a logic error; only Warning and Error exist.
    /// </summary>
    public enum LogicErrorType
    {
        Warning,
        Error
    }
}
