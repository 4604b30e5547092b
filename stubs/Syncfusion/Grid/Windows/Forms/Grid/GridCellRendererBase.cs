// Stand-in for the Syncfusion grid library: the base of cell models and cell renderers. A cell model
// makes one renderer per grid control; the renderer lays out, draws, clicks and edits the cells of its type.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    [Serializable]
    public abstract class GridCellModelBase
    {
        [NonSerialized]
        private Dictionary<GridControlBase, GridCellRendererBase> renderers = new Dictionary<GridControlBase, GridCellRendererBase>();

        protected GridCellModelBase(GridModel grid)
        {
            Grid = grid;
        }

        protected GridCellModelBase(SerializationInfo info, StreamingContext context)
        {
        }

        public GridModel Grid { get; }

        /// <summary>The size of the button bar that cells of this type show.</summary>
        public Size ButtonBarSize { get; set; } = new Size(14, 14);

        public abstract GridCellRendererBase CreateRenderer(GridControlBase control);

        public GridCellRendererBase GetRenderer(GridControlBase control)
        {
            if (renderers == null)
            {
                renderers = new Dictionary<GridControlBase, GridCellRendererBase>();
            }
            GridCellRendererBase renderer;
            if (!renderers.TryGetValue(control, out renderer))
            {
                renderer = CreateRenderer(control);
                renderers.Add(control, renderer);
            }
            return renderer;
        }
    }

    public abstract class GridCellRendererBase
    {
        private readonly List<GridCellButton> buttons = new List<GridCellButton>();
        private int pressedButton = -1;
        internal int HoverRow = -1, HoverCol = -1, MouseDownRow = -1, MouseDownCol = -1;

        protected GridCellRendererBase(GridControlBase grid, GridCellModelBase cellModel)
        {
            Grid = grid;
            Model = cellModel;
        }

        public GridControlBase Grid { get; }

        public GridCellModelBase Model { get; }

        public GridCurrentCell CurrentCell
        {
            get { return Grid.CurrentCell; }
        }

        /// <summary>The style of the current cell, taken when the current cell moved here.</summary>
        public GridStyleInfo CurrentStyle { get; private set; }

        /// <summary>The editing control, or null for cells that are not edited in a control.</summary>
        public Control Control { get; protected set; }

        public int RowIndex { get; private set; }

        public int ColIndex { get; private set; }

        public bool IsEditing
        {
            get { return CurrentCell.IsEditing && CurrentCell.Renderer == this; }
        }

        public string ControlText
        {
            get { return Control == null ? string.Empty : Control.Text; }
            set { if (Control != null) Control.Text = value; }
        }

        internal virtual bool CanEdit
        {
            get { return Control != null; }
        }

        internal virtual bool HandlesCurrentCellMove
        {
            get { return false; }
        }

        protected void AddButton(GridCellButton button)
        {
            buttons.Add(button);
        }

        public virtual bool ProcessMouseWheel(MouseEventArgs e)
        {
            return false;
        }

        public virtual bool ValidateString(string text)
        {
            return true;
        }

        protected bool IsReadOnly()
        {
            return CurrentStyle != null && (CurrentStyle.ReadOnly || !CurrentStyle.Enabled);
        }

        internal void Draw(Graphics g, Rectangle bounds, int rowIndex, int colIndex, GridStyleInfo style)
        {
            DrawCellAppearance(g, bounds, style);
            Rectangle[] buttonsBounds = new Rectangle[buttons.Count];
            Rectangle inner = OnLayout(rowIndex, colIndex, style, Rectangle.Inflate(bounds, -1, -1), buttonsBounds);
            OnDraw(g, inner, rowIndex, colIndex, style);
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].Bounds = buttonsBounds[i];
                if (!buttonsBounds[i].IsEmpty)
                {
                    buttons[i].Draw(g, rowIndex, colIndex, rowIndex == CurrentCell.RowIndex && colIndex == CurrentCell.ColIndex, style);
                }
            }
        }

        /// <summary>Fills the cell's background with its interior.</summary>
        protected virtual void DrawCellAppearance(Graphics g, Rectangle rect, GridStyleInfo style)
        {
            if (style.Interior != null)
            {
                style.Interior.Fill(g, rect);
            }
            else
            {
                using (SolidBrush brush = new SolidBrush(style.BackColor))
                {
                    g.FillRectangle(brush, rect);
                }
            }
            if (style.BackgroundImage != null)
            {
                g.DrawImage(style.BackgroundImage, rect.Left + (rect.Width - style.BackgroundImage.Width) / 2, rect.Top + (rect.Height - style.BackgroundImage.Height) / 2);
            }
        }

        /// <summary>Places the buttons (at the right, one square each) and returns the text area.</summary>
        protected virtual Rectangle OnLayout(int rowIndex, int colIndex, GridStyleInfo style, Rectangle innerBounds, Rectangle[] buttonsBounds)
        {
            if (OnQueryShowButtons(rowIndex, colIndex, style))
            {
                for (int i = buttonsBounds.Length - 1; i >= 0; i--)
                {
                    int width = Math.Min(innerBounds.Height, Model.ButtonBarSize.Width + 2);
                    buttonsBounds[i] = new Rectangle(innerBounds.Right - width, innerBounds.Top, width, innerBounds.Height);
                    innerBounds.Width -= width;
                }
            }
            return innerBounds;
        }

        protected virtual bool OnQueryShowButtons(int rowIndex, int colIndex, GridStyleInfo style)
        {
            return true;
        }

        /// <summary>Draws the cell's text, as the DrawCellDisplayText handlers leave it.</summary>
        protected virtual void OnDraw(Graphics g, Rectangle clientRectangle, int rowIndex, int colIndex, GridStyleInfo style)
        {
            if (IsEditing && rowIndex == CurrentCell.RowIndex && colIndex == CurrentCell.ColIndex)
            {
                return;
            }
            string text = Grid.RaiseDrawCellDisplayText(g, style.Text, clientRectangle, style);
            if (!string.IsNullOrEmpty(text))
            {
                using (Font font = style.GdipFont)
                using (SolidBrush brush = new SolidBrush(style.Enabled ? style.TextColor : SystemColors.GrayText))
                using (StringFormat format = new StringFormat())
                {
                    format.Alignment = GridUtil.ConvertToStringAlignment(style.HorizontalAlignment);
                    format.LineAlignment = GridUtil.ConvertToStringAlignment(style.VerticalAlignment);
                    format.Trimming = style.Trimming;
                    if (!style.WrapText)
                    {
                        format.FormatFlags |= StringFormatFlags.NoWrap;
                    }
                    g.DrawString(text, font, brush, clientRectangle, format);
                }
            }
        }

        protected virtual void OnInitialize(int rowIndex, int colIndex)
        {
        }

        protected virtual void OnBeginEdit()
        {
        }

        /// <summary>The value the editor holds when the edit ends.</summary>
        protected virtual object OnGetEditValue()
        {
            return ControlText;
        }

        protected virtual void OnKeyPress(KeyPressEventArgs e)
        {
        }

        protected virtual void OnMouseDown(int rowIndex, int colIndex, MouseEventArgs e)
        {
            pressedButton = FindButton(e.Location);
            Grid.Invalidate();
        }

        protected virtual void OnMouseUp(int rowIndex, int colIndex, MouseEventArgs e)
        {
            int button = pressedButton;
            pressedButton = -1;
            if (button >= 0 && button == FindButton(e.Location))
            {
                OnButtonClicked(rowIndex, colIndex, button);
            }
            RaiseClick(rowIndex, colIndex, e);
            Grid.Invalidate();
        }

        protected virtual void OnMouseHoverEnter(int rowIndex, int colIndex)
        {
        }

        protected virtual void OnMouseHover(int rowIndex, int colIndex, MouseEventArgs e)
        {
        }

        protected virtual void OnMouseHoverLeave(int rowIndex, int colIndex, EventArgs e)
        {
        }

        protected virtual void OnButtonClicked(int rowIndex, int colIndex, int button)
        {
            Grid.RaiseCellButtonClicked(rowIndex, colIndex, button, buttons[button]);
        }

        protected void RaiseClick(int rowIndex, int colIndex, MouseEventArgs e)
        {
            Grid.RaiseCellClick(rowIndex, colIndex, e, false);
        }

        /// <summary>Keeps the mouse captured by the grid while a cell handles a click.</summary>
        protected void SetCellScope(int rowIndex, int colIndex, bool capture)
        {
            Grid.Capture = capture;
        }

        internal void PerformInitialize(int rowIndex, int colIndex)
        {
            RowIndex = rowIndex;
            ColIndex = colIndex;
            CurrentStyle = Grid.GetViewStyleInfo(rowIndex, colIndex);
            OnInitialize(rowIndex, colIndex);
        }

        internal void PerformBeginEdit(int rowIndex, int colIndex, GridStyleInfo style)
        {
            if (CurrentStyle == null || RowIndex != rowIndex || ColIndex != colIndex)
            {
                PerformInitialize(rowIndex, colIndex);
            }
            if (Control != null)
            {
                if (Control.Parent != Grid)
                {
                    Grid.Controls.Add(Control);
                }
                Control.Font = CurrentStyle.GdipFont;
                Control.Text = CurrentStyle.Text;
                LayoutEditor(Grid.GetCellBounds(rowIndex, colIndex));
            }
            OnBeginEdit();
            if (Control != null)
            {
                Control.Show();
                Control.Focus();
            }
        }

        internal void LayoutEditor(Rectangle bounds)
        {
            if (Control != null)
            {
                Rectangle[] buttonsBounds = new Rectangle[buttons.Count];
                Control.Bounds = OnLayout(RowIndex, ColIndex, CurrentStyle, Rectangle.Inflate(bounds, -1, -1), buttonsBounds);
            }
        }

        internal object PerformEndEdit()
        {
            object value = OnGetEditValue();
            if (Control != null)
            {
                Control.Hide();
            }
            return value;
        }

        internal void RaiseKeyPress(KeyPressEventArgs e)
        {
            OnKeyPress(e);
        }

        internal void RaiseMouseDown(int rowIndex, int colIndex, MouseEventArgs e)
        {
            MouseDownRow = rowIndex;
            MouseDownCol = colIndex;
            OnMouseDown(rowIndex, colIndex, e);
        }

        internal void RaiseMouseUp(int rowIndex, int colIndex, MouseEventArgs e)
        {
            OnMouseUp(rowIndex, colIndex, e);
            MouseDownRow = MouseDownCol = -1;
        }

        internal void RaiseMouseHoverEnter(int rowIndex, int colIndex)
        {
            HoverRow = rowIndex;
            HoverCol = colIndex;
            OnMouseHoverEnter(rowIndex, colIndex);
        }

        internal void RaiseMouseHover(int rowIndex, int colIndex, MouseEventArgs e)
        {
            OnMouseHover(rowIndex, colIndex, e);
        }

        internal void RaiseMouseHoverLeave(int rowIndex, int colIndex, EventArgs e)
        {
            HoverRow = HoverCol = -1;
            OnMouseHoverLeave(rowIndex, colIndex, e);
            Grid.Invalidate();
        }

        private int FindButton(Point point)
        {
            return buttons.FindIndex(b => b.Bounds.Contains(point));
        }
    }

    /// <summary>A button drawn inside a cell; a click on it raises CellButtonClicked.</summary>
    public class GridCellButton
    {
        public GridCellButton(GridCellRendererBase control)
        {
            Renderer = control;
        }

        public GridCellRendererBase Renderer { get; }

        public GridControlBase Grid
        {
            get { return Renderer.Grid; }
        }

        public Rectangle Bounds { get; set; }

        public virtual void Draw(Graphics g, int rowIndex, int colIndex, bool bActive, GridStyleInfo style)
        {
            ButtonState state = IsMouseDown(rowIndex, colIndex) ? ButtonState.Pushed : ButtonState.Normal;
            DrawButton(g, Bounds, state, style);
        }

        protected void DrawButton(Graphics g, Rectangle bounds, ButtonState state, GridStyleInfo style)
        {
            ControlPaint.DrawButton(g, bounds, state);
        }

        public bool IsHovering(int rowIndex, int colIndex)
        {
            return Renderer.HoverRow == rowIndex && Renderer.HoverCol == colIndex &&
                   Bounds.Contains(Grid.PointToClient(Cursor.Position));
        }

        public bool IsMouseDown(int rowIndex, int colIndex)
        {
            return Renderer.MouseDownRow == rowIndex && Renderer.MouseDownCol == colIndex &&
                   Bounds.Contains(Grid.PointToClient(Cursor.Position));
        }
    }

    /// <summary>The up or down arrow of a numeric cell.</summary>
    public class GridCellUpDownButton : GridCellButton
    {
        private readonly ScrollButton direction;

        public GridCellUpDownButton(GridCellRendererBase control, ScrollButton direction) : base(control)
        {
            this.direction = direction;
        }

        public override void Draw(Graphics g, int rowIndex, int colIndex, bool bActive, GridStyleInfo style)
        {
            ControlPaint.DrawScrollButton(g, Bounds, direction, IsMouseDown(rowIndex, colIndex) ? ButtonState.Pushed : ButtonState.Normal);
        }
    }
}
