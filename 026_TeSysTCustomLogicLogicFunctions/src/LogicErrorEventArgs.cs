namespace TeSysTCustomLogic.LogicFunctions
{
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
