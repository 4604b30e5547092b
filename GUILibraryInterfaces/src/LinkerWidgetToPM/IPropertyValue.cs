namespace GUILibraryInterfaces.LinkerWidgetToPM
{
    /// <summary>
    /// Object that takes and gives property values by name.
    /// </summary>
    public interface IPropertyValue
    {
        void SetPropertyValue(string propertyName, object propertyValue);

        object GetPropertyValue(string propertyName);
    }
}
