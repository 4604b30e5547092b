using System;
using Syncfusion.Windows.Forms.Grid;
using System.Windows.Forms;
using System.Runtime.Serialization;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    #region ComboBoxCellModel

    /// <summary>
    /// Create ComboBoxCellModel
    /// </summary>
    [Serializable]
    internal sealed class ComboBoxCellModel : GridComboBoxCellModel
    {
        /// <summary>
        /// Serialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public ComboBoxCellModel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="grid">parameter grid</param>
        public ComboBoxCellModel(GridModel grid) : base(grid)
        {
        }

        /// <summary>
        /// create renderer
        /// </summary>
        /// <param name="control">parameter control</param>
        /// <returns></returns>
        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            return new ComboBoxCellRenderer(control, this);
        }
    }

    #endregion

    #region ComboBoxCellRenderer

    /// <summary>
    /// Renderer for the ComboBox Cell
    /// </summary>
    internal sealed class ComboBoxCellRenderer : GridComboBoxCellRenderer
    {
        private ICellConversion m_cell;

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="grid">parameter grid</param>
        /// <param name="cellModel">parameter cell model</param>
        public ComboBoxCellRenderer(GridControlBase grid, GridCellModelBase cellModel)
            : base(grid, cellModel)
        {
        }

        /// <summary>
        /// Handle the OnInitialize
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        protected override void OnInitialize(int rowIndex, int colIndex)
        {
            // Cells whose tag does not implement ICellConversion keep their own choice list and
            // have no m_cell.
            m_cell = null;
            if (this.Grid.Model[rowIndex, colIndex].Tag is ICellConversion)
            {
                m_cell = (ICellConversion)this.Grid.Model[rowIndex, colIndex].Tag;
                base.CurrentStyle.ChoiceList = m_cell.GetPossibleValuesOfEditionAttribute();
                // Exclusive style restricts input to the values in the choice list.
                base.CurrentStyle.DropDownStyle = GridDropDownStyle.Exclusive;
            }

            // Style is set before the base initializes, so the base sees the conversion's choices.
            base.OnInitialize(rowIndex, colIndex);
        }

        /// <summary>
        /// Override ProcessMouseWheel
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool ProcessMouseWheel(MouseEventArgs e)
        {
            // The wheel is always reported as handled so the grid does not scroll while over this
            // cell.
            base.ProcessMouseWheel(e);

            return true;
        }

        /// <summary>
        /// Override OnBeginEdit
        /// </summary>
        protected override void OnBeginEdit()
        {
            base.OnBeginEdit();

            // Update the text
            if (m_cell != null)
            {
                this.ControlText = m_cell.GetEditModeValueOfEditionAttribute() + " ";
                this.ControlText = this.ControlText.Substring(0, this.ControlText.Length - 1);
            }
        }
    }

    #endregion
}
