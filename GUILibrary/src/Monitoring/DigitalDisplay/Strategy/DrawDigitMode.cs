namespace GUILibrary.Controls.Monitoring.DigitalDisplay.Strategy
{
    /// <summary>
    /// How a segment is drawn: its outline only, or filled.
    /// </summary>
    public enum DrawDigitMode
    {
        DrawOnlyBorder,
        FillOnlyBackground
    }
}
