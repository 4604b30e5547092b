// Stand-in for the Syncfusion grid library: the event arguments and handlers that the grid raises for
// cells (click, button click, drawing, style preparation, current cell, clipboard).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridCellCancelEventArgs : CancelEventArgs
    {
        public GridCellCancelEventArgs(int rowIndex, int colIndex)
        {
            RowIndex = rowIndex;
            ColIndex = colIndex;
        }

        public int RowIndex { get; }

        public int ColIndex { get; }
    }

    public class GridCellClickEventArgs : GridCellCancelEventArgs
    {
        public GridCellClickEventArgs(int rowIndex, int colIndex, MouseEventArgs mouseEventArgs) : base(rowIndex, colIndex)
        {
            MouseEventArgs = mouseEventArgs;
        }

        public MouseEventArgs MouseEventArgs { get; }
    }

    public class GridCellButtonClickedEventArgs : GridCellCancelEventArgs
    {
        public GridCellButtonClickedEventArgs(int rowIndex, int colIndex, int buttonIndex, GridCellButton button) : base(rowIndex, colIndex)
        {
            ButtonIndex = buttonIndex;
            Button = button;
        }

        public int ButtonIndex { get; }

        public GridCellButton Button { get; }
    }

    public class GridPrepareViewStyleInfoEventArgs : GridCellCancelEventArgs
    {
        public GridPrepareViewStyleInfoEventArgs(int rowIndex, int colIndex, GridStyleInfo style) : base(rowIndex, colIndex)
        {
            Style = style;
        }

        public GridStyleInfo Style { get; }
    }

    public class GridDrawCellEventArgs : GridCellCancelEventArgs
    {
        public GridDrawCellEventArgs(Graphics graphics, GridCellRendererBase renderer, Rectangle bounds, int rowIndex, int colIndex, GridStyleInfo style)
            : base(rowIndex, colIndex)
        {
            Graphics = graphics;
            Renderer = renderer;
            Bounds = bounds;
            Style = style;
        }

        public Graphics Graphics { get; }

        public GridCellRendererBase Renderer { get; }

        public Rectangle Bounds { get; }

        public GridStyleInfo Style { get; }
    }

    public class GridDrawCellDisplayTextEventArgs : CancelEventArgs
    {
        public GridDrawCellDisplayTextEventArgs(Graphics graphics, string displayText, Rectangle textRectangle, GridStyleInfo style)
        {
            Graphics = graphics;
            DisplayText = displayText;
            TextRectangle = textRectangle;
            Style = style;
        }

        public Graphics Graphics { get; }

        public string DisplayText { get; set; }

        public Rectangle TextRectangle { get; }

        public GridStyleInfo Style { get; }
    }

    public class GridCurrentCellActivatingEventArgs : GridCellCancelEventArgs
    {
        public GridCurrentCellActivatingEventArgs(int rowIndex, int colIndex) : base(rowIndex, colIndex)
        {
        }
    }

    public class GridCutPasteEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public delegate void GridCellClickEventHandler(object sender, GridCellClickEventArgs e);
    public delegate void GridCellButtonClickedEventHandler(object sender, GridCellButtonClickedEventArgs e);
    public delegate void GridPrepareViewStyleInfoEventHandler(object sender, GridPrepareViewStyleInfoEventArgs e);
    public delegate void GridDrawCellEventHandler(object sender, GridDrawCellEventArgs e);
    public delegate void GridDrawCellDisplayTextEventHandler(object sender, GridDrawCellDisplayTextEventArgs e);
    public delegate void GridCurrentCellActivatingEventHandler(object sender, GridCurrentCellActivatingEventArgs e);
    public delegate void GridCutPasteEventHandler(object sender, GridCutPasteEventArgs e);
}
