namespace GUILibraryInterfaces.DataObjects.FlatGridModel
{
    /// <summary>
    /// Delete behaviour of a flat grid, as GridGeneralSetting.DeleteAction describes it.
    /// </summary>
    public enum DeleteActions
    {
        DeleteRow,
        ClearRow
    }
}
