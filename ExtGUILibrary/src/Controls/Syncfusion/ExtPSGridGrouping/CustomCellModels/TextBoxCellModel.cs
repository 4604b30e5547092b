using System;
using Syncfusion.Windows.Forms.Grid;
using System.Windows.Forms;
using System.Runtime.Serialization;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    #region TextBoxCell

    /// <summary>
    /// Create TextBoxCell
    /// </summary>
    [Serializable]
    internal sealed class TextBoxCellModel : GridTextBoxCellModel
    {
        /// <summary>
        /// Serialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public TextBoxCellModel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="grid">a parameter grid</param>
        public TextBoxCellModel(GridModel grid)
            : base(grid)
        {
        }

        /// <summary>
        /// Create Renderer
        /// </summary>
        /// <param name="control">a parameter control</param>
        /// <returns></returns>
        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            // TextBoxCellRenderer is created per grid control with this model as its cell model.
            return new TextBoxCellRenderer(control, this);
        }
    }

    #endregion
}
