namespace ScopePanel.CommonControls
{
    /// <summary>
    /// The width of an ExtTextBox: four blocks for a 16-bit value, eight for a 32-bit value.
    /// </summary>
    public enum TextBoxType
    {
        Byte16,
        Byte32
    }
}
