using System.Collections.Generic;
using ExtGUILibrary.Panels;

namespace GUIDeviceLibrary.Compare
{
    /// <summary>
    /// Grid of the result of a comparison: the data set of a parameters manager, of which only the
    /// rows that pass the filter data stay visible.
    /// </summary>
    public class CompareResult : GridPanel
    {
        /// <summary>
        /// Keeps only the rows whose columns hold the given values, for example
        /// { "IsDifferentFromValue", "True" }.
        /// </summary>
        public void SetFilterData(Dictionary<string, string> filterData)
        {
            this.SetPropertyValue(_DATA_SOURCE_FILTERSET, filterData);
        }
    }
}
