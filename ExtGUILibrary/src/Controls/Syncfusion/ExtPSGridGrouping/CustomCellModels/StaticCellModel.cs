using System;
using Syncfusion.Windows.Forms.Grid;
using System.Windows.Forms;
using System.Runtime.Serialization;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    #region StaticCellModel

    /// <summary>
    /// Create StaticCellModel
    /// </summary>
    [Serializable]
    internal sealed class StaticCellModel : GridStaticCellModel
    {
        /// <summary>
        /// Serialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public StaticCellModel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="grid">a parameter grid</param>
        public StaticCellModel(GridModel grid) : base(grid)
        {
        }

        /// <summary>
        /// Create Renderer
        /// </summary>
        /// <param name="control">a parameter control</param>
        /// <returns></returns>
        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            return new StaticCellRenderer(control, this);
        }
    }

    #endregion

    #region StaticCellRenderer
    /// <summary>
    /// Renderer for the Static Cell
    /// </summary>
    internal sealed class StaticCellRenderer : GridStaticCellRenderer
    {
        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="grid">a parameter grid</param>
        /// <param name="cellModel">a parameter cellModel</param>
        public StaticCellRenderer(GridControlBase grid, GridCellModelBase cellModel)
            : base(grid, cellModel)
        {
        }

        /// <summary>
        /// Override ProcessMouseWheel
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool ProcessMouseWheel(MouseEventArgs e)
        {
            // The wheel is always reported as handled so the grid does not scroll while over a
            // static cell.
            base.ProcessMouseWheel(e);

            return true;
        }
    }

    #endregion
}
