namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    /// <summary>
    /// Gets the <see cref="GridStyleInfo.CellType"/> string representation of build-in <see cref="GridCellModelBase"/> classes.
    /// </summary>
    internal class GridCustomCellTypeName
    {
        /// <summary>
        /// Specifies the <see cref="GridStyleInfo.CellType"/> string representation
        /// for <see cref="FilterColumnHeaderCellRenderer"/>.
        /// </summary>
        public const string _FilterColumnHeader = "FilterColumnHeader";

        /// <summary>
        /// Specifies the <see cref="GridStyleInfo.CellType"/> string representation
        /// for <see cref="NodeButtonStaticCellModel"/>.
        /// </summary>
        public const string _NodeButtonStatic = "NodeButtonStatic";

        /// <summary>
        /// Specifies the <see cref="GridStyleInfo.CellType"/> string representation
        /// for <see cref="Int32NumericUpDownCellModel"/>.
        /// </summary>
        public const string _Int32NumericUpDown = "Int32NumericUpDown";

        /// <summary>
        /// Specifies the <see cref="GridStyleInfo.CellType"/> string representation
        /// for <see cref="UInt32NumericUpDownCellModel"/>.
        /// </summary>
        public const string _UInt32NumericUpDown = "UInt32NumericUpDown";

        /// <summary>
        /// Private constructor: the class only holds constants.
        /// </summary>
        private GridCustomCellTypeName() { }
    }
}
