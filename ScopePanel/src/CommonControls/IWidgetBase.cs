namespace ScopePanel.CommonControls
{
    /// <summary>
    /// A collapsible widget of the scope panel, shown or hidden by the panel's toggles.
    /// </summary>
    public interface IWidgetBase
    {
        bool IsVisible { get; set; }
    }
}
