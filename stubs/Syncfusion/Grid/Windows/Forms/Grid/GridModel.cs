// Stand-in for the Syncfusion grid library: the model of a grid (cell styles, row heights, column widths,
// cell models, options, clipboard), read by the grid control that draws it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridModel
    {
        private readonly Dictionary<long, GridStyleInfo> cells = new Dictionary<long, GridStyleInfo>();

        public GridModel()
        {
            RowHeights = new GridRowColSizes(this, 21);
            ColWidths = new GridRowColSizes(this, 80);
            CellModels = new GridCellModelCollection();
            Options = new GridModelOptions();
            Properties = new GridProperties();
            CutPaste = new GridModelCutPaste(this);
            Rows = new GridModelRowOperations(this);
            CellModels.Add(GridCellTypeName.TextBox, new GridTextBoxCellModel(this));
            CellModels.Add(GridCellTypeName.Static, new GridStaticCellModel(this));
            CellModels.Add(GridCellTypeName.Header, new GridStaticCellModel(this));
            CellModels.Add(GridCellTypeName.CheckBox, new GridCheckBoxCellModel(this));
            CellModels.Add(GridCellTypeName.ComboBox, new GridComboBoxCellModel(this));
            CellModels.Add(GridCellTypeName.NumericUpDown, new GridNumericUpDownCellModel(this));
        }

        /// <summary>Raised by CutPaste.Copy; a handler that sets Handled replaces the default copy.</summary>
        public event GridCutPasteEventHandler ClipboardCopy;

        public GridRowColSizes RowHeights { get; }

        public GridRowColSizes ColWidths { get; }

        public GridCellModelCollection CellModels { get; }

        public GridModelOptions Options { get; }

        public GridProperties Properties { get; }

        public GridModelCutPaste CutPaste { get; }

        public GridModelRowOperations Rows { get; }

        /// <summary>The grid control that shows this model.</summary>
        public GridControlBase ActiveGridView { get; internal set; }

        public virtual int RowCount { get; set; }

        public virtual int ColCount { get; set; }

        /// <summary>The style of a cell; the row and column 0 are headers.</summary>
        public GridStyleInfo this[int rowIndex, int colIndex]
        {
            get { return GetCellStyle(rowIndex, colIndex); }
        }

        protected virtual GridStyleInfo GetCellStyle(int rowIndex, int colIndex)
        {
            GridStyleInfo style;
            long key = ((long)rowIndex << 32) | (uint)colIndex;
            if (!cells.TryGetValue(key, out style))
            {
                style = new GridStyleInfo();
                style.CellIdentity = new GridStyleInfoIdentity(rowIndex, colIndex);
                if (rowIndex == 0 || colIndex == 0)
                {
                    style.CellType = GridCellTypeName.Header;
                    style.BackColor = SystemColors.Control;
                }
                cells.Add(key, style);
            }
            return style;
        }

        /// <summary>Stores the value that the current cell's editor saves.</summary>
        public virtual void SetCellValue(int rowIndex, int colIndex, object value)
        {
            GetCellStyle(rowIndex, colIndex).CellValue = value;
        }

        internal bool RaiseClipboardCopy()
        {
            GridCutPasteEventArgs e = new GridCutPasteEventArgs();
            if (ClipboardCopy != null)
            {
                ClipboardCopy(this, e);
            }
            return e.Handled;
        }
    }

    public class GridModelRowOperations
    {
        internal GridModelRowOperations(GridModel model)
        {
            Model = model;
        }

        public GridModel Model { get; }
    }

    public class GridModelOptions
    {
        public GridShowCurrentCellBorder ShowCurrentCellBorderBehavior { get; set; }
    }

    public class GridProperties
    {
        public bool BlackWhite { get; set; }

        public bool DisplayHorizontalLines { get; set; } = true;

        public bool DisplayVerticalLines { get; set; } = true;
    }

    /// <summary>Copy of the current cell's text, unless a ClipboardCopy handler does its own.</summary>
    public class GridModelCutPaste
    {
        private readonly GridModel model;

        internal GridModelCutPaste(GridModel model)
        {
            this.model = model;
        }

        /// <summary>
        /// Only the current cell's text goes to the clipboard here, even when a range of cells is
        /// selected. Syncfusion's own Copy copies the selected ranges.
        /// </summary>
        public void Copy()
        {
            if (!model.RaiseClipboardCopy())
            {
                GridControlBase grid = model.ActiveGridView;
                if (grid != null && grid.CurrentCell.HasCurrentCell)
                {
                    string text = model[grid.CurrentCell.RowIndex, grid.CurrentCell.ColIndex].Text;
                    Clipboard.SetDataObject(new DataObject(text), true);
                }
            }
        }
    }

    /// <summary>Heights of rows or widths of columns, with a default size.</summary>
    public class GridRowColSizes
    {
        private readonly Dictionary<int, int> sizes = new Dictionary<int, int>();
        private readonly GridModel model;

        internal GridRowColSizes(GridModel model, int defaultSize)
        {
            this.model = model;
            DefaultSize = defaultSize;
        }

        public int DefaultSize { get; set; }

        /// <summary>Gives the sizes instead of the stored ones, where the sizes come from elsewhere (columns of a table).</summary>
        internal Func<int, int> Provider { get; set; }

        public int this[int index]
        {
            get
            {
                int size;
                return Provider != null ? Provider(index) : sizes.TryGetValue(index, out size) ? size : DefaultSize;
            }
            set { sizes[index] = value; Invalidate(); }
        }

        public void SetRange(int from, int to, int size)
        {
            for (int i = from; i <= to; i++)
            {
                sizes[i] = size;
            }
            Invalidate();
        }

        /// <summary>Sizes the rows or columns of the range to the text of their cells.</summary>
        public void ResizeToFit(GridRangeInfo range)
        {
            bool rows = this == model.RowHeights;
            using (Graphics g = model.ActiveGridView != null ? model.ActiveGridView.CreateGraphics() : Graphics.FromImage(new Bitmap(1, 1)))
            {
                int from = rows ? range.Top : range.Left;
                int to = rows ? range.Bottom : range.Right;
                for (int i = from; i <= to; i++)
                {
                    int size = 0;
                    int count = rows ? model.ColCount : model.RowCount;
                    for (int j = 0; j <= count; j++)
                    {
                        GridStyleInfo style = rows ? model[i, j] : model[j, i];
                        using (Font font = style.GdipFont)
                        {
                            SizeF text = g.MeasureString(style.Text, font);
                            size = Math.Max(size, (int)(rows ? text.Height : text.Width) + 6);
                        }
                    }
                    sizes[i] = size;
                }
            }
            Invalidate();
        }

        private void Invalidate()
        {
            if (model.ActiveGridView != null)
            {
                model.ActiveGridView.Invalidate();
            }
        }
    }

    /// <summary>The cell models of a grid by cell type name; adding a name again replaces its model, and a name
    /// that no model has is shown as static text.</summary>
    public class GridCellModelCollection
    {
        private readonly Dictionary<string, GridCellModelBase> models = new Dictionary<string, GridCellModelBase>();

        public GridCellModelBase this[string name]
        {
            get
            {
                GridCellModelBase model;
                if (name != null && models.TryGetValue(name, out model))
                {
                    return model;
                }
                return models[GridCellTypeName.Static];
            }
        }

        public void Add(string name, GridCellModelBase model)
        {
            models[name] = model;
        }

        public void Remove(string name)
        {
            models.Remove(name);
        }

        public bool ContainsKey(string name)
        {
            return models.ContainsKey(name);
        }
    }

    /// <summary>A range of cells: rows, columns or a block.</summary>
    public class GridRangeInfo
    {
        private GridRangeInfo(int top, int left, int bottom, int right)
        {
            Top = top;
            Left = left;
            Bottom = bottom;
            Right = right;
        }

        public int Top { get; }

        public int Left { get; }

        public int Bottom { get; }

        public int Right { get; }

        public static GridRangeInfo Row(int rowIndex)
        {
            return new GridRangeInfo(rowIndex, 0, rowIndex, int.MaxValue);
        }

        public static GridRangeInfo Rows(int top, int bottom)
        {
            return new GridRangeInfo(top, 0, bottom, int.MaxValue);
        }

        public static GridRangeInfo Col(int colIndex)
        {
            return new GridRangeInfo(0, colIndex, int.MaxValue, colIndex);
        }

        public static GridRangeInfo Cols(int left, int right)
        {
            return new GridRangeInfo(0, left, int.MaxValue, right);
        }

        public static GridRangeInfo Cell(int rowIndex, int colIndex)
        {
            return new GridRangeInfo(rowIndex, colIndex, rowIndex, colIndex);
        }
    }

    /// <summary>Drawing and layout helpers of the cell renderers.</summary>
    public sealed class GridUtil
    {
        private GridUtil()
        {
        }

        public static void OffsetLeft(ref Rectangle rect, int offset)
        {
            rect.X += offset;
            rect.Width -= offset;
        }

        public static bool IsEmpty(string text)
        {
            return string.IsNullOrEmpty(text);
        }

        public static Rectangle CenterInRect(Rectangle rect, Size size)
        {
            return new Rectangle(rect.X + (rect.Width - size.Width) / 2, rect.Y + (rect.Height - size.Height) / 2, size.Width, size.Height);
        }

        public static void Draw3dFrame(Graphics g, int left, int top, int right, int bottom, int width, Color topLeft, Color bottomRight)
        {
            using (Pen light = new Pen(topLeft, width))
            using (Pen dark = new Pen(bottomRight, width))
            {
                g.DrawLine(light, left, top, right, top);
                g.DrawLine(light, left, top, left, bottom);
                g.DrawLine(dark, right, top, right, bottom);
                g.DrawLine(dark, left, bottom, right, bottom);
            }
        }

        public static StringAlignment ConvertToStringAlignment(GridHorizontalAlignment alignment)
        {
            return alignment == GridHorizontalAlignment.Left ? StringAlignment.Near
                : alignment == GridHorizontalAlignment.Center ? StringAlignment.Center : StringAlignment.Far;
        }

        public static StringAlignment ConvertToStringAlignment(GridVerticalAlignment alignment)
        {
            return alignment == GridVerticalAlignment.Top ? StringAlignment.Near
                : alignment == GridVerticalAlignment.Middle ? StringAlignment.Center : StringAlignment.Far;
        }
    }
}
