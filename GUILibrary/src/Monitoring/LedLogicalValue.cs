namespace GUILibrary.Controls.Monitoring
{
    /// <summary>
    /// Logical value shown by PSLed (Off=0, On=1).
    /// </summary>
    public enum LedLogicalValue
    {
        Off = 0,
        On = 1
    }
}
