namespace GUILibraryInterfaces.DataObjects.FlatGridModel
{
    /// <summary>
    /// Entry of a flat grid's context menu settings.
    /// </summary>
    public interface IMenuItem
    {
        MenuElementType Type { get; }
    }
}
