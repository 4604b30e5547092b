using System;
using System.Collections.Generic;

namespace GUILibraryInterfaces.DataObjects.FlatGridModel
{
    /// <summary>
    /// Plain filter description. TargetColumns and Value are not created here, so they stay null
    /// until a caller assigns them.
    /// </summary>
    [Serializable]
    public class RowFilter
    {
        /// <summary>
        /// Columns on which filter is applied on
        /// </summary>
        public string FilterColumn { get; set; }

        /// <summary>
        /// TargetColumns on which filter will be applied (writen by developper)
        /// </summary>
        public IList<string> TargetColumns { get; set; }

        /// <summary>
        /// Values corresponding to the 'FilterColumn' to be considered as TRUE when doing comparaison
        /// </summary>
        public IDictionary<string, string> Value { get; set; }

        /// <summary>
        /// Name of the filter
        /// </summary>
        public string Key { get; set; }
    }
}
