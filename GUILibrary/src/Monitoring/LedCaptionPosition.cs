namespace GUILibrary.Controls.Monitoring
{
    /// <summary>
    /// Side of the led where PSLed draws its caption.
    /// </summary>
    public enum LedCaptionPosition
    {
        OnLeft,
        OnRight
    }
}
