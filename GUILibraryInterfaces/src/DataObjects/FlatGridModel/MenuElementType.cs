namespace GUILibraryInterfaces.DataObjects.FlatGridModel
{
    /// <summary>
    /// Kind of a flat grid's context menu entry.
    /// </summary>
    public enum MenuElementType
    {
        SubMenu,
        MenuSeparator
    }
}
