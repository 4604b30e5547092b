using System;
using System.Xml.Serialization;
using AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode;
using Resizable = System.Windows.Forms.DataGridViewTriState;

namespace GUILibraryInterfaces.DataObjects.FlatGridModel
{
    /// <summary>
    /// Plain settings holder with no logic. A new instance has a null Label, ColIndex, FillWeight
    /// and Width of 0, and every bool false. That means a column left at its defaults is hidden,
    /// not read-only, not movable and not sortable until those properties are set. The enum-typed
    /// properties start at their zero value. The public parameterless constructor keeps the class
    /// creatable by serializers that require one.
    /// </summary>
    [Serializable]
    public class ColumnSetting
    {
        /* Grid Column Settings */

        /// <summary>
        /// Label to be displayed in the first row
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Index of the Column in the Grid
        /// </summary>
        public int ColIndex { get; set; }

        /// <summary>
        /// Drives columns to be readonly in the Grid (Table Cell Editor or sub DataSource via neXtgridPanel)
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Column will be displayed in the Grid or not
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Column can be moved by Grid End user
        /// </summary>
        public bool Moveable { get; set; }

        /// <summary>
        /// Resizeable Capability of a Column in a Grid
        /// </summary>
        public Resizable Resizeable { get; set; }

        /// <summary>
        /// Defines Column Type to be displayed in the Grid
        /// </summary>
        public ColumnDisplayType ColumnDisplayType { get; set; }

        /// <summary>
        /// Column Sortable or not
        /// </summary>
        public bool IsSortable { get; set; }

        /// <summary>
        /// On copy/paste of a row, 
        /// if it is set to 'TRUE' column content is updated with the Value of that column in the DataSource
        /// Else column content is not updated with the Value of that column in the DataSource
        /// Mutable is valid for all columns (Better Text, standrad Text, Combobox, Checkbox, Image)
        /// </summary>
        public bool Mutable { get; set; }

        /// <summary>
        /// Mode link to the TextBoxColumn.AutoSizeMode
        /// </summary>
        public AutoSizeMode AutoSizeMode { get; set; }

        /// <summary>
        /// Determines how all the columns share of the Grid.
        /// This is made to automatically calculate default column widths and it modifies column widths if a column is made visible/invisible
        /// </summary>
        public int FillWeight { get; set; }

        /// <summary>
        /// Show the column in the Grid is auto adapted
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public ColumnSetting()
        {
        }
    }
}
