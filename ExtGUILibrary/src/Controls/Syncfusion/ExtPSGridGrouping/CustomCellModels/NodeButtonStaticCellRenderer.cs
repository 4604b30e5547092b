/*
 * Lays out the node-button cell. The renderer owns one NodeButtonStaticCellButton, and OnLayout
 * places it at the left or right edge according to the cell's NodeButtonStaticInfo and the
 * right-to-left setting, then returns the space left for the cell's text.
 */
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    /// <summary>
    /// Clase encargada del mantener visualmente la celda del boton
    /// </summary>
    internal sealed class NodeButtonStaticCellRenderer : GridStaticCellRenderer
    {
        public NodeButtonStaticCellRenderer(
            GridControlBase grid,
            GridStaticCellModel cellModel)
            : base(grid, cellModel) 
        {
            AddButton(new NodeButtonStaticCellButton(this));
        }

        protected override Rectangle OnLayout(
            int rowIndex,
            int colIndex,
            GridStyleInfo style,
            Rectangle innerBounds,
            Rectangle[] buttonsBounds)
        {
            NodeButtonStaticInfo info = NodeButtonStaticInfo._Default();
            if (style.Tag is NodeButtonStaticInfo)
            {
                info = style.Tag as NodeButtonStaticInfo;
            }
            bool bIsLeft = false;
            // Indent is counted in multiples of the inner height; an indent of 2 in a
            // 16-pixel-high cell moves the button 32 pixels inward.
            int iIndent = info.Indent * innerBounds.Height;
            if ((Grid.RightToLeft == RightToLeft.Inherit && Grid.IsRightToLeft())
                || (style.RightToLeft == RightToLeft.Yes))
            {
                bIsLeft = true;
            }
            // Right-to-left mirrors the side, so a left button moves right and a right button
            // moves left.
            if (info.IsLeft ^ bIsLeft)
            {
                Rectangle rect1 = Rectangle.FromLTRB(innerBounds.Left, innerBounds.Top, innerBounds.Left + info.Width, innerBounds.Bottom);
                rect1.Offset(iIndent, 0);
                buttonsBounds[0] = GridUtil.CenterInRect(rect1, new Size(info.Width, NodeButtonStaticInfo._BUTTON_DEFAULT_SIZE));
                // Both branches reserve button width plus indent, for example 20 + 32 = 52 pixels,
                // but only the left case shifts the remaining area right.
                innerBounds.Width -= info.Width + iIndent;
                innerBounds.Offset(info.Width + iIndent, 0);
            }
            else
            {
                Rectangle rect2 = Rectangle.FromLTRB(innerBounds.Right - info.Width, innerBounds.Top, innerBounds.Right, innerBounds.Bottom);
                rect2.Offset(-iIndent, 0);
                buttonsBounds[0] = GridUtil.CenterInRect(rect2, new Size(info.Width, NodeButtonStaticInfo._BUTTON_DEFAULT_SIZE));
                innerBounds.Width -= info.Width + iIndent;
            }
            return innerBounds;
        }
    }
}
