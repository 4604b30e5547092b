namespace KernelInterfaces.Techno
{
    /// <summary>
    /// Marks a presenter whose properties are bound to widgets.
    /// </summary>
    public interface IWidgetPresenter
    {
    }
}
