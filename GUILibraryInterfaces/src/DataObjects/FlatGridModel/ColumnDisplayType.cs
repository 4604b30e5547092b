namespace GUILibraryInterfaces.DataObjects.FlatGridModel
{
    /// <summary>
    /// Kind of DataGridView column that a ColumnSetting becomes.
    /// </summary>
    public enum ColumnDisplayType
    {
        Text,
        Image,
        Checkbox,
        Button
    }
}
