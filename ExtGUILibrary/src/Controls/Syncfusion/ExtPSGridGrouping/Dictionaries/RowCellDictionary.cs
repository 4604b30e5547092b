/*
 * Wraps the per-row map from column name to CellElement that LeafDataTable stores in each row's
 * dictionary column and reads when resolving a grid cell.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid.Grouping;


namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.Dictionaries
{
    internal sealed class RowCellDictionary
    {
        private Dictionary<string, CellElement> m_Dictionary = null;

        #region Constructors/Destructors
        public RowCellDictionary()
        {
            m_Dictionary = new Dictionary<string, CellElement>();
        }
        #endregion

        #region Properties
        public Dictionary<string, CellElement> Dictionary
        {
            get { return m_Dictionary; }
        }
        #endregion
    }
}
