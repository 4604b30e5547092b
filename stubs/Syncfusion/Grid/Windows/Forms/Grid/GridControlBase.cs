// Stand-in for the Syncfusion grid library: the grid control. It draws the cells of its model through
// their cell renderers, scrolls its rows, moves the current cell with mouse and keys, edits it and raises
// the grid events.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Row 0 is a fixed header, and data rows start at topRowIndex, which SetTopRow clamps and
    /// which the scroll bar, mouse wheel and arrow keys all drive; painting, hit testing and cell
    /// bounds all walk RowHeights and ColWidths in the same order. Each cell's style comes from the
    /// model and is then passed through the PrepareViewStyleInfo handlers, and the renderer of its
    /// cell model draws it and receives the mouse and key input. GridCurrentCell holds the focused
    /// cell and its edit, and it raises the grid's events through the internal Raise methods, which
    /// turn a handler's Cancel into a false result. Model must be set before painting or any mouse
    /// or key input, because those paths read it without a null check.
    /// </summary>
    public class GridControlBase : Control
    {
        private GridModel model;
        private readonly VScrollBarCustomDraw vScrollBar = new VScrollBarCustomDraw();
        private int topRowIndex = 1;
        private GridCellRendererBase hoverRenderer;
        private int hoverRow = -1, hoverCol = -1;
        private GridCellRendererBase mouseDownRenderer;

        public GridControlBase()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint |
                     ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            CurrentCell = new GridCurrentCell(this);
            vScrollBar.Dock = DockStyle.Right;
            vScrollBar.Minimum = 1;
            vScrollBar.Scroll += (sender, e) => SetTopRow(e.NewValue);
        }

        public static bool UseGdiPlusRightAlignedTextWorkaround { get; set; }

        public event GridCellClickEventHandler CellClick;
        public event GridCellClickEventHandler CheckBoxClick;
        public event GridCellButtonClickedEventHandler CellButtonClicked;
        public event GridPrepareViewStyleInfoEventHandler PrepareViewStyleInfo;
        public event GridDrawCellEventHandler DrawCell;
        public event GridDrawCellDisplayTextEventHandler DrawCellDisplayText;
        public event GridCurrentCellActivatingEventHandler CurrentCellActivating;
        public event CancelEventHandler CurrentCellStartEditing;
        public event CancelEventHandler CurrentCellChanging;
        public event EventHandler CurrentCellChanged;
        public event EventHandler CurrentCellEditingComplete;
        public event EventHandler CurrentCellMoved;

        public GridModel Model
        {
            get { return model; }
            protected set
            {
                model = value;
                model.ActiveGridView = this;
            }
        }

        public GridCurrentCell CurrentCell { get; }

        public bool PrintingMode
        {
            // Always false in this stub, unlike Syncfusion, which reports true while the grid is
            // being printed.
            get { return false; }
        }

        public int TopRowIndex
        {
            get { return topRowIndex; }
        }

        public GridScrollbarMode VScrollBehavior { get; set; } = GridScrollbarMode.Automatic;

        public bool Office2007ScrollBars { get; set; }

        public Office2007ColorScheme Office2007ScrollBarsColorScheme { get; set; }

        public bool IsRightToLeft()
        {
            return RightToLeft == RightToLeft.Yes;
        }

        public void InternalInvalidate(Rectangle rect)
        {
            Invalidate(rect);
        }

        public void InvalidateRange(GridRangeInfo range)
        {
            // This stub ignores the range and repaints the whole control, whereas Syncfusion
            // invalidates only the area the range covers.
            Invalidate();
        }

        public void SetTopRow(int rowIndex)
        {
            int last = Math.Max(1, Model.RowCount - VisibleRowCount() + 1);
            topRowIndex = Math.Max(1, Math.Min(rowIndex, last));
            UpdateScrollBar();
            CurrentCell.Relayout();
            Invalidate();
        }

        /// <summary>Scrolls so that the row is in view.</summary>
        public void ScrollCellInView(int rowIndex)
        {
            if (rowIndex >= 1 && rowIndex < topRowIndex)
            {
                SetTopRow(rowIndex);
            }
            else if (rowIndex >= topRowIndex + VisibleRowCount())
            {
                SetTopRow(rowIndex - VisibleRowCount() + 1);
            }
        }

        /// <summary>The style of a cell as it is drawn: the model's style, then the PrepareViewStyleInfo handlers.</summary>
        public GridStyleInfo GetViewStyleInfo(int rowIndex, int colIndex)
        {
            GridStyleInfo style = Model[rowIndex, colIndex];
            OnPrepareViewStyleInfo(new GridPrepareViewStyleInfoEventArgs(rowIndex, colIndex, style));
            return style;
        }

        public GridCellRendererBase GetCellRenderer(GridStyleInfo style)
        {
            return Model.CellModels[style.CellType].GetRenderer(this);
        }

        /// <summary>The bounds of a cell in client coordinates, or empty when it is scrolled out.</summary>
        public Rectangle GetCellBounds(int rowIndex, int colIndex)
        {
            int y;
            if (rowIndex == 0)
            {
                y = 0;
            }
            else if (rowIndex < topRowIndex)
            {
                return Rectangle.Empty;
            }
            else
            {
                y = Model.RowHeights[0];
                for (int r = topRowIndex; r < rowIndex; r++)
                {
                    y += Model.RowHeights[r];
                }
            }
            int x = 0;
            for (int c = 0; c < colIndex; c++)
            {
                x += Model.ColWidths[c];
            }
            return new Rectangle(x, y, Model.ColWidths[colIndex], Model.RowHeights[rowIndex]);
        }

        public bool PointToRowCol(Point point, out int rowIndex, out int colIndex)
        {
            rowIndex = colIndex = -1;
            int y = Model.RowHeights[0];
            if (point.Y < y)
            {
                rowIndex = 0;
            }
            else
            {
                for (int r = topRowIndex; r <= Model.RowCount; r++)
                {
                    y += Model.RowHeights[r];
                    if (point.Y < y)
                    {
                        rowIndex = r;
                        break;
                    }
                }
            }
            int x = 0;
            for (int c = 0; c <= Model.ColCount; c++)
            {
                x += Model.ColWidths[c];
                if (point.X < x)
                {
                    colIndex = c;
                    break;
                }
            }
            return rowIndex >= 0 && colIndex >= 0;
        }

        internal string RaiseDrawCellDisplayText(Graphics g, string text, Rectangle rect, GridStyleInfo style)
        {
            GridDrawCellDisplayTextEventArgs e = new GridDrawCellDisplayTextEventArgs(g, text, rect, style);
            OnDrawCellDisplayText(e);
            return e.Cancel ? null : e.DisplayText;
        }

        internal void RaiseCellButtonClicked(int rowIndex, int colIndex, int buttonIndex, GridCellButton button)
        {
            OnCellButtonClicked(new GridCellButtonClickedEventArgs(rowIndex, colIndex, buttonIndex, button));
        }

        internal bool RaiseCellClick(int rowIndex, int colIndex, MouseEventArgs e, bool checkBox)
        {
            GridCellClickEventArgs args = new GridCellClickEventArgs(rowIndex, colIndex, e);
            if (checkBox)
            {
                OnCheckBoxClick(args);
            }
            else
            {
                OnCellClick(args);
            }
            return !args.Cancel;
        }

        internal bool RaiseCurrentCellActivating(int rowIndex, int colIndex)
        {
            GridCurrentCellActivatingEventArgs e = new GridCurrentCellActivatingEventArgs(rowIndex, colIndex);
            OnCurrentCellActivating(e);
            return !e.Cancel;
        }

        internal bool RaiseCancel(string name)
        {
            CancelEventArgs e = new CancelEventArgs();
            if (name == "StartEditing")
            {
                OnCurrentCellStartEditing(e);
            }
            else
            {
                OnCurrentCellChanging(e);
            }
            return !e.Cancel;
        }

        internal void RaiseCurrentCellEvent(string name)
        {
            if (name == "Changed")
            {
                OnCurrentCellChanged(EventArgs.Empty);
            }
            else if (name == "EditingComplete")
            {
                OnCurrentCellEditingComplete(EventArgs.Empty);
            }
            else
            {
                OnCurrentCellMoved(EventArgs.Empty);
            }
        }

        protected virtual void OnPrepareViewStyleInfo(GridPrepareViewStyleInfoEventArgs e)
        {
            if (PrepareViewStyleInfo != null) PrepareViewStyleInfo(this, e);
        }

        protected virtual void OnDrawCell(GridDrawCellEventArgs e)
        {
            if (DrawCell != null) DrawCell(this, e);
        }

        protected virtual void OnDrawCellDisplayText(GridDrawCellDisplayTextEventArgs e)
        {
            if (DrawCellDisplayText != null) DrawCellDisplayText(this, e);
        }

        protected virtual void OnCellClick(GridCellClickEventArgs e)
        {
            if (CellClick != null) CellClick(this, e);
        }

        protected virtual void OnCheckBoxClick(GridCellClickEventArgs e)
        {
            if (CheckBoxClick != null) CheckBoxClick(this, e);
        }

        protected virtual void OnCellButtonClicked(GridCellButtonClickedEventArgs e)
        {
            if (CellButtonClicked != null) CellButtonClicked(this, e);
        }

        protected virtual void OnCurrentCellActivating(GridCurrentCellActivatingEventArgs e)
        {
            if (CurrentCellActivating != null) CurrentCellActivating(this, e);
        }

        protected virtual void OnCurrentCellStartEditing(CancelEventArgs e)
        {
            if (CurrentCellStartEditing != null) CurrentCellStartEditing(this, e);
        }

        protected virtual void OnCurrentCellChanging(CancelEventArgs e)
        {
            if (CurrentCellChanging != null) CurrentCellChanging(this, e);
        }

        protected virtual void OnCurrentCellChanged(EventArgs e)
        {
            if (CurrentCellChanged != null) CurrentCellChanged(this, e);
        }

        protected virtual void OnCurrentCellEditingComplete(EventArgs e)
        {
            if (CurrentCellEditingComplete != null) CurrentCellEditingComplete(this, e);
        }

        protected virtual void OnCurrentCellMoved(EventArgs e)
        {
            if (CurrentCellMoved != null) CurrentCellMoved(this, e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            UpdateScrollBar();
            Graphics g = e.Graphics;
            int bottom = ClientSize.Height;
            int rowIndex = 0;
            int y = 0;
            while (rowIndex <= Model.RowCount && y < bottom)
            {
                int height = Model.RowHeights[rowIndex];
                if (height > 0)
                {
                    int x = 0;
                    for (int colIndex = 0; colIndex <= Model.ColCount && x < ClientSize.Width; colIndex++)
                    {
                        int width = Model.ColWidths[colIndex];
                        Rectangle bounds = new Rectangle(x, y, width, height);
                        if (width > 0 && bounds.IntersectsWith(e.ClipRectangle))
                        {
                            DrawCellAt(g, rowIndex, colIndex, bounds);
                        }
                        x += width;
                    }
                    y += height;
                }
                rowIndex = rowIndex == 0 ? topRowIndex : rowIndex + 1;
            }
        }

        private void DrawCellAt(Graphics g, int rowIndex, int colIndex, Rectangle bounds)
        {
            GridStyleInfo style = GetViewStyleInfo(rowIndex, colIndex);
            GridCellRendererBase renderer = GetCellRenderer(style);
            GridDrawCellEventArgs e = new GridDrawCellEventArgs(g, renderer, bounds, rowIndex, colIndex, style);
            OnDrawCell(e);
            if (!e.Cancel)
            {
                renderer.Draw(g, bounds, rowIndex, colIndex, style);
            }
            using (Pen pen = new Pen(SystemColors.ControlDark))
            {
                g.DrawLine(pen, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
                g.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
            }
            DrawBorder(g, style.Borders.Left, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom - 1);
            DrawBorder(g, style.Borders.Right, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
            DrawBorder(g, style.Borders.Top, bounds.Left, bounds.Top, bounds.Right - 1, bounds.Top);
            DrawBorder(g, style.Borders.Bottom, bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
            if (rowIndex == CurrentCell.RowIndex && colIndex == CurrentCell.ColIndex &&
                Model.Options.ShowCurrentCellBorderBehavior != GridShowCurrentCellBorder.HideAlways)
            {
                using (Pen pen = new Pen(SystemColors.Highlight, 2))
                {
                    g.DrawRectangle(pen, bounds.X + 1, bounds.Y + 1, bounds.Width - 3, bounds.Height - 3);
                }
            }
        }

        private static void DrawBorder(Graphics g, GridBorder border, int x1, int y1, int x2, int y2)
        {
            if (border != null && border.Style != GridBorderStyle.None)
            {
                using (Pen pen = new Pen(border.Color))
                {
                    g.DrawLine(pen, x1, y1, x2, y2);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            int rowIndex, colIndex;
            if (PointToRowCol(e.Location, out rowIndex, out colIndex))
            {
                GridStyleInfo style = GetViewStyleInfo(rowIndex, colIndex);
                mouseDownRenderer = GetCellRenderer(style);
                if (rowIndex > 0 && colIndex > 0 && !mouseDownRenderer.HandlesCurrentCellMove)
                {
                    CurrentCell.MoveTo(rowIndex, colIndex);
                }
                mouseDownRenderer.RaiseMouseDown(rowIndex, colIndex, e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            int rowIndex, colIndex;
            if (mouseDownRenderer != null && PointToRowCol(e.Location, out rowIndex, out colIndex))
            {
                mouseDownRenderer.RaiseMouseUp(rowIndex, colIndex, e);
            }
            mouseDownRenderer = null;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int rowIndex, colIndex;
            GridCellRendererBase renderer = null;
            if (PointToRowCol(e.Location, out rowIndex, out colIndex))
            {
                renderer = GetCellRenderer(GetViewStyleInfo(rowIndex, colIndex));
            }
            if (hoverRenderer != null && (renderer != hoverRenderer || rowIndex != hoverRow || colIndex != hoverCol))
            {
                hoverRenderer.RaiseMouseHoverLeave(hoverRow, hoverCol, e);
                hoverRenderer = null;
            }
            if (renderer != null)
            {
                if (hoverRenderer == null)
                {
                    hoverRenderer = renderer;
                    hoverRow = rowIndex;
                    hoverCol = colIndex;
                    renderer.RaiseMouseHoverEnter(rowIndex, colIndex);
                }
                renderer.RaiseMouseHover(rowIndex, colIndex, e);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (hoverRenderer != null)
            {
                hoverRenderer.RaiseMouseHoverLeave(hoverRow, hoverCol, e);
                hoverRenderer = null;
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            CurrentCell.BeginEdit();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (CurrentCell.Renderer == null || !CurrentCell.Renderer.ProcessMouseWheel(e))
            {
                SetTopRow(topRowIndex - Math.Sign(e.Delta) * 3);
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;
            return key == Keys.Up || key == Keys.Down || key == Keys.Left || key == Keys.Right || key == Keys.Enter || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled)
            {
                return;
            }
            if (e.Control && e.KeyCode == Keys.C)
            {
                Model.CutPaste.Copy();
                e.Handled = true;
                return;
            }
            int rowIndex = Math.Max(CurrentCell.RowIndex, 1), colIndex = Math.Max(CurrentCell.ColIndex, 1);
            switch (e.KeyCode)
            {
                case Keys.Up: rowIndex--; break;
                case Keys.Down: rowIndex++; break;
                case Keys.Left: colIndex--; break;
                case Keys.Right: colIndex++; break;
                case Keys.F2: CurrentCell.BeginEdit(); return;
                case Keys.Escape: CurrentCell.CancelEdit(); return;
                default: return;
            }
            if (rowIndex >= 1 && rowIndex <= Model.RowCount && colIndex >= 1 && colIndex <= Model.ColCount)
            {
                CurrentCell.MoveTo(rowIndex, colIndex);
                ScrollCellInView(rowIndex);
            }
            e.Handled = true;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (!e.Handled && CurrentCell.HasCurrentCell)
            {
                CurrentCell.Renderer.RaiseKeyPress(e);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (Model != null)
            {
                UpdateScrollBar();
            }
        }

        private int VisibleRowCount()
        {
            int height = ClientSize.Height - Model.RowHeights[0];
            int count = 0;
            for (int r = Math.Max(1, Model.RowCount); r >= 1 && height > 0; r--)
            {
                height -= Model.RowHeights[r];
                if (height >= 0)
                {
                    count++;
                }
            }
            return Math.Max(1, count);
        }

        private void UpdateScrollBar()
        {
            bool needed = VScrollBehavior != GridScrollbarMode.Disabled && Model.RowCount > VisibleRowCount();
            if (needed)
            {
                vScrollBar.Maximum = Math.Max(1, Model.RowCount);
                vScrollBar.LargeChange = VisibleRowCount();
                vScrollBar.Value = Math.Min(Math.Max(topRowIndex, vScrollBar.Minimum), vScrollBar.Maximum);
                if (!Controls.Contains(vScrollBar))
                {
                    Controls.Add(vScrollBar);
                }
            }
            else
            {
                if (topRowIndex != 1)
                {
                    topRowIndex = 1;
                    Invalidate();
                }
                if (Controls.Contains(vScrollBar))
                {
                    Controls.Remove(vScrollBar);
                }
            }
        }
    }

    /// <summary>The cell that has the focus, and its editing.</summary>
    public class GridCurrentCell
    {
        private readonly GridControlBase grid;

        internal GridCurrentCell(GridControlBase grid)
        {
            this.grid = grid;
            RowIndex = ColIndex = -1;
        }

        public int RowIndex { get; private set; }

        public int ColIndex { get; private set; }

        public bool HasCurrentCell
        {
            get { return RowIndex >= 0 && ColIndex >= 0 && Renderer != null; }
        }

        public GridCellRendererBase Renderer { get; private set; }

        public bool IsEditing { get; private set; }

        public bool MoveTo(int rowIndex, int colIndex)
        {
            if (rowIndex == RowIndex && colIndex == ColIndex && Renderer != null)
            {
                return true;
            }
            if (!EndEdit() || !grid.RaiseCurrentCellActivating(rowIndex, colIndex))
            {
                return false;
            }
            RowIndex = rowIndex;
            ColIndex = colIndex;
            Renderer = grid.GetCellRenderer(grid.GetViewStyleInfo(rowIndex, colIndex));
            Renderer.PerformInitialize(rowIndex, colIndex);
            grid.RaiseCurrentCellEvent("Moved");
            grid.Invalidate();
            return true;
        }

        /// <summary>Forgets the current cell, without saving an edit in progress.</summary>
        public void Deactivate()
        {
            CancelEdit();
            RowIndex = ColIndex = -1;
            Renderer = null;
            grid.Invalidate();
        }

        public void BeginEdit()
        {
            if (!HasCurrentCell || IsEditing || !Renderer.CanEdit)
            {
                return;
            }
            GridStyleInfo style = grid.GetViewStyleInfo(RowIndex, ColIndex);
            if (style.ReadOnly || !style.Enabled || !grid.RaiseCancel("StartEditing"))
            {
                return;
            }
            IsEditing = true;
            Renderer.PerformBeginEdit(RowIndex, ColIndex, style);
        }

        /// <summary>Saves the edited value into the model and ends the edit.</summary>
        public bool EndEdit()
        {
            // This stub always returns true, so an edit never blocks MoveTo; Syncfusion returns
            // false when the edited value fails validation, and the cell then stays in edit mode.
            if (IsEditing)
            {
                IsEditing = false;
                object value = Renderer.PerformEndEdit();
                grid.Model.SetCellValue(RowIndex, ColIndex, value);
                grid.RaiseCurrentCellEvent("EditingComplete");
                grid.Focus();
                grid.Invalidate();
            }
            return true;
        }

        public void CancelEdit()
        {
            if (IsEditing)
            {
                IsEditing = false;
                Renderer.PerformEndEdit();
                grid.Invalidate();
            }
        }

        /// <summary>Asks the CurrentCellChanging handlers whether the value may change.</summary>
        public bool NotifyChanging()
        {
            return grid.RaiseCancel("Changing");
        }

        public void NotifyChanged()
        {
            grid.RaiseCurrentCellEvent("Changed");
        }

        internal void Relayout()
        {
            if (IsEditing)
            {
                Renderer.LayoutEditor(grid.GetCellBounds(RowIndex, ColIndex));
            }
        }
    }
}
