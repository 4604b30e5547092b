using ParametersManager.Valorizations.Attributes;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    /// <summary>
    /// Data type of a cell's edit attribute; its id keys the edition widget of the cell.
    /// </summary>
    public sealed class CellDataType
    {
        public CellDataType(IExtendedAttribute attribute)
        {
            if (attribute != null && attribute.DataType != null)
            {
                Id = attribute.DataType.Id;
            }
        }

        public string Id { get; private set; }
    }
}
