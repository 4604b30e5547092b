namespace SYSATIX.PrintManager.Services
{
    /// <summary>
    /// This class represents a filter assigned to a printable data.
    /// It stores an attribute/value pair.
    /// </summary>
    public class FilterDataSet
    {
        /// <summary>
        /// Gets the attribute of the filter.
        /// </summary>
        public string FilterAttribute { get; private set; }

        /// <summary>
        /// Gets the value of the filter.
        /// </summary>
        public string FilterValue { get; private set; }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        /// <param name="filterAttribute">The filter attribute.</param>
        /// <param name="filterValue">The filter value.</param>
        public FilterDataSet(string filterAttribute, string filterValue)
        {
            // No check is made here; a null attribute would only fail later, when
            // GetFiltersForPrint uses it as a dictionary key.
            FilterAttribute = filterAttribute;
            FilterValue = filterValue;
        }
    }
}
