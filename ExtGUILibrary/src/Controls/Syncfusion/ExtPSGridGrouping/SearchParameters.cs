namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    /// <summary>
    /// The value and column of the last search, so that a repeated search goes on from the last match.
    /// </summary>
    internal sealed class SearchParameters
    {
        public SearchParameters()
        {
        }

        public SearchParameters(string dataValue, string columnName)
        {
            DataValue = dataValue;
            ColumnName = columnName;
        }

        public string DataValue { get; private set; }

        public string ColumnName { get; private set; }

        public bool SameParameters(string dataValue, string columnName)
        {
            return DataValue == dataValue && ColumnName == columnName;
        }
    }
}
