/*
 * Grid cell model for the node-button cell type. CreateRenderer gives each grid control that draws
 * such cells a NodeButtonStaticCellRenderer, and the model itself keeps only the base static-cell
 * settings.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using Syncfusion.Windows.Forms.Grid;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    /// <summary>
    /// Clase encargada del model de la celda del boton
    /// </summary>
    [Serializable]
    internal sealed class NodeButtonStaticCellModel : GridStaticCellModel
    {
        private NodeButtonStaticCellModel(
            SerializationInfo info, 
            StreamingContext context)
            : base(info, context) 
        {
            // The 20x20 button bar size is set only on the deserialization path.
            ButtonBarSize = new Size(20, 20);
        }
        public NodeButtonStaticCellModel(GridModel grid)
            : base(grid) { }
        public override GridCellRendererBase CreateRenderer(
            GridControlBase control)
        {
            return new NodeButtonStaticCellRenderer(control, this);
        }
    }
}
