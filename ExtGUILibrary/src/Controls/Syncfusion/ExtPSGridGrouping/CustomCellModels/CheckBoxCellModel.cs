using System;
using Syncfusion.Windows.Forms.Grid;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.Serialization;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    #region CheckBoxCell

    /// <summary>
    /// Override GridCheckBoxCellModel
    /// to add serialization supportor
    /// </summary>
    [Serializable]
    public class CheckBoxCellModel : GridCheckBoxCellModel
    {
        /// <summary>
        /// Serialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected CheckBoxCellModel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="grid">a parameter grid</param>
        public CheckBoxCellModel(GridModel grid)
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
            // Each grid control gets its own renderer, which keeps per-control editing state.
            return new CheckBoxCellRenderer(control, this);
        }
    }

    #endregion

    #region CheckBoxCell Renderer

    /// <summary>
    /// Override GridCheckBoxCellRenderer
    /// </summary>
    internal sealed class CheckBoxCellRenderer : GridCheckBoxCellRenderer
    {
        #region Declare Member

        /// <summary>
        /// Remembers where the check box was when a mouse edit started, so the same area is
        /// repainted after the click completes.
        /// </summary>
        private Rectangle cachedCheckerBoundsInEditing;
        /// <summary>
        /// Set only when this renderer itself started a change via NotifyChanging; mouse up toggles
        /// the value only while this is true.
        /// </summary>
        private bool isInCustomizedEditing = false;

        #endregion

        #region Initialize CheckBoxCellRenderer

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="grid">a parameter grid</param>
        /// <param name="cellModel">a parameter cellModel</param>
        public CheckBoxCellRenderer(GridControlBase grid, GridCellModelBase cellModel)
            : base(grid, cellModel)
        {
        }

        #endregion

        #region Overrides Functions

        /// <summary>
        /// Handle the OnInitialize
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        protected override void OnInitialize(int rowIndex, int colIndex)
        {
            if (this.Control != null)
            {
                // Detaching before attaching keeps exactly one LostFocus handler even when
                // OnInitialize runs many times on the same control.
                this.Control.LostFocus -= new EventHandler(OnLostFocus);
            }

            base.OnInitialize(rowIndex, colIndex);

            if (this.Control != null)
            {
                this.Control.LostFocus += new EventHandler(OnLostFocus);
            }
        }

        /// <summary>
        /// Handle the LostFocus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLostFocus(object sender, EventArgs e)
        {
            // Losing focus mid-edit cancels the edit rather than committing a half-made change.
            if (this.IsEditing && Grid.CurrentCell != null)
            {
                Grid.CurrentCell.CancelEdit();
            }
        }

        /// <summary>
        /// Override ProcessMouseWheel
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool ProcessMouseWheel(MouseEventArgs e)
        {
            // Returning true marks the wheel as handled regardless of what the base did, so the
            // event is not passed on.
            base.ProcessMouseWheel(e);

            return true;
        }

        /// <summary>
        /// Click on check box
        /// </summary>
        protected override void OnClickedCheckBox()
        {
            base.OnClickedCheckBox();
            // The change is reported after the base has toggled the value, pairing with the
            // NotifyChanging call made when the edit began.
            this.CurrentCell.NotifyChanged();
            this.Grid.Invalidate(cachedCheckerBoundsInEditing);

            // Reset isInCustomizedEditing
            isInCustomizedEditing = false;
        }

        /// <summary>
        /// Override DrawCellAppearance
        /// </summary>
        /// <param name="g"></param>
        /// <param name="rect"></param>
        /// <param name="style"></param>
        protected override void DrawCellAppearance(Graphics g, Rectangle rect, GridStyleInfo style)
        {
            base.DrawCellAppearance(g, rect, style);
            // The alignment is set after drawing, so it affects later uses of this style object,
            // not the drawing just done.
            style.HorizontalAlignment = GridHorizontalAlignment.Center;
        }

        /// <summary>
        /// Override OnKeyPress
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            bool doDefault = false;
            // Only the space key on a writable cell starts a change; NotifyChanging may still veto
            // it.
            if (!e.Handled && e.KeyChar == ' ' && !IsCurrentCellElementInReadOnly)
            {
                isInCustomizedEditing = true;
                doDefault = this.CurrentCell.NotifyChanging();
            }

            // If select and enable state is false, do nothing
            if (doDefault)
            {
                base.OnKeyPress(e);
            }
            else
            {
                // A vetoed or non-space key is swallowed so the base renderer never toggles the
                // value.
                e.Handled = true;

                // Reset isInCustomizedEditing
                isInCustomizedEditing = false;
            }
        }


        /// <summary>
        /// Override OnMouseDown
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        /// <param name="e"></param>
        protected override void OnMouseDown(int rowIndex, int colIndex, MouseEventArgs e)
        {
            // Move current cell
            bool doDefault = false;
            Rectangle checkBoxBounds = GetCachedCheckerBounds(rowIndex, colIndex);
            Point pointMouse = new Point(e.X, e.Y);
            // Clicks outside the check box area do not move the current cell or start an edit.
            if (checkBoxBounds.Contains(pointMouse))
            {
                Grid.CurrentCell.MoveTo(rowIndex, colIndex);
                if (!IsCurrentCellElementInReadOnly)
                {
                    isInCustomizedEditing = true;
                    // Read-only state is checked after the move, because it is read from the
                    // current cell.
                    doDefault = this.CurrentCell.NotifyChanging();
                    cachedCheckerBoundsInEditing = checkBoxBounds;
                }
            }

            if (doDefault)
            {
                base.OnMouseDown(rowIndex, colIndex, e);
            }
            else
            {
                // Reset isInCustomizedEditing
                isInCustomizedEditing = false;
            }
        }

        /// <summary>
        /// Override OnMouseUp
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        /// <param name="e"></param>
        protected override void OnMouseUp(int rowIndex, int colIndex, MouseEventArgs e)
        {
            Rectangle checkBoxBounds = GetCachedCheckerBounds(rowIndex, colIndex);
            Point pointMouse = new Point(e.X, e.Y);
            if (checkBoxBounds.Contains(pointMouse))
            {
                SetCellScope(rowIndex, colIndex, false);
                Grid.CurrentCell.MoveTo(rowIndex, colIndex);
                if (!IsCurrentCellElementInReadOnly)
                {
                    // Toggling requires a matching mouse down on this renderer; a mouse up alone
                    // never changes the value.
                    if (isInCustomizedEditing)
                    {
                        OnClickedCheckBox();
                    }
                }
            }

            // Double clicks do not raise a second click event.
            if (e.Clicks < 2)
                RaiseClick(rowIndex, colIndex, e);

            SetCellScope(rowIndex, colIndex, false);
        }

        #endregion

        #region Member Functions

        #region Property

        /// <summary>
        /// Is editing mode executed by renderer self
        /// </summary>
        public bool IsInCustomizedEditing
        {
            get { return isInCustomizedEditing; }
        }

        /// <summary>
        /// Check if cell elements are read only
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="ColIndex"></param>
        private bool IsCellElementInReadOnly(int rowIndex, int ColIndex)
        {
            bool isReadOnly = false;
            // A cell without a CellElement tag counts as writable; a tag of another type throws on
            // the cast.
            CellElement cellElement = (CellElement)Grid.Model[rowIndex, ColIndex].Tag;
            if (cellElement != null)
            {
                isReadOnly = cellElement.IsReadOnly;
            }
            return isReadOnly;
        }

        /// <summary>
        /// If current cell element is read only
        /// </summary>
        private bool IsCurrentCellElementInReadOnly
        {
            get { return IsCellElementInReadOnly(Grid.CurrentCell.RowIndex, Grid.CurrentCell.ColIndex); }
        }

        #endregion

        #endregion
    }

    #endregion
}
