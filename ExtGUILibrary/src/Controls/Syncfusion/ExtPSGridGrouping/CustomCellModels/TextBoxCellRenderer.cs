using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    /// <summary>
    /// Class in charge of attune the cell GUI (The GUI elements)
    /// </summary>
    internal sealed class TextBoxCellRenderer : GridTextBoxCellRenderer
    {
        /// <summary>
        /// ICellConversion object
        /// This object represents the cell object stored in the model[rowIndex, colIndex].Tag 
        /// </summary>
        ICellConversion m_cell;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="cellModel"></param>
        public TextBoxCellRenderer(GridControlBase grid, GridCellModelBase cellModel)
            : base(grid, cellModel) { }
        /// <summary>
        /// Raises the GridControlCreated event after the control is initialized by this renderer.
        /// </summary>
        /// <remarks>
        /// Subclasses can override this method to attune the GridControl.
        /// </remarks>
        protected override void OnInitialize(
            int rowIndex, 
            int colIndex)
        {
            base.OnInitialize(rowIndex, colIndex);

            // The cell is cached only when the Tag holds an ICellConversion; otherwise the field
            // is set to null.
            m_cell = Grid.Model[rowIndex, colIndex].Tag as ICellConversion;
        }


        public override bool ProcessMouseWheel(MouseEventArgs e)
        {
            // Returning true marks the wheel event as handled, whatever the base class decided.
            base.ProcessMouseWheel(e);
            return true;
        }
        protected override void OnBeginEdit()
        {
            base.OnBeginEdit();
            // The value is set only when OnInitialize stored a cell.
            // Appending a space and cutting it off again leaves the value unchanged, so "12"
            // becomes "12 " and then "12" again.
            if (m_cell != null)
            {
                ControlText = m_cell.GetEditModeValueOfEditionAttribute() + " ";
                ControlText = ControlText.Substring(0, ControlText.Length - 1);
            }
        }
    }
}
