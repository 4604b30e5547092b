using ParametersManager.Valorizations.Attributes;

namespace ModelViewerControl.Dialog
{
    /// <summary>
    /// Raised by the attributes list with the attribute of the clicked cell, or null.
    /// </summary>
    public delegate void AttributeSelected(IAttribute attribute);
}
