/*
 * Numeric up/down cell type for the grid whose edit text, starting value and step results come
 * from the cell's Tag when it implements ICellConversion. The model only creates a
 * NumericUpDownCellRenderer. The renderer is a text box with two GridCellUpDownButtons; it looks
 * up the ICellConversion in OnInitialize and uses it in OnBeginEdit and OnButtonClicked. OnLayout
 * stacks the two buttons in one column, and ValidateString can restrict typed text to digits.
 * Without an ICellConversion tag the cell edits like a plain text box with buttons.
 */
using System;
using Syncfusion.Windows.Forms.Grid;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.Serialization;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    #region NumericUpDownCell

    /// <summary>
    /// Create NumericUpDownCell
    /// </summary>
    [Serializable]
    internal sealed class NumericUpDownCellModel : GridNumericUpDownCellModel
    {
        /// <summary>
        /// Serialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public NumericUpDownCellModel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="grid">a parameter grid</param>
        public NumericUpDownCellModel(GridModel grid) : base(grid)
        {
        }

        /// <summary>
        /// Create Renderer
        /// </summary>
        /// <param name="control">a parameter control</param>
        /// <returns></returns>
        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            return new NumericUpDownCellRenderer(control, this);
        }
    }

    #endregion

    #region NumericUpDownCellRenderer
    /// <summary>
    /// Renderer for the NumericUpDown Cell
    /// </summary>
    internal sealed class NumericUpDownCellRenderer : GridTextBoxCellRenderer
    {
        // member variables
        private GridCellUpDownButton m_upArrowButton;
        private GridCellUpDownButton m_downArrowButton;
        /// <summary>
        /// Conversion object of the cell last initialized; null when its Tag doesn't implement
        /// ICellConversion, which turns off the text replacement and stepping below.
        /// </summary>
        private ICellConversion m_cell;

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="grid">a parameter grid</param>
        /// <param name="cellModel">a parameter cellModel</param>
        public NumericUpDownCellRenderer(GridControlBase grid, GridCellModelBase cellModel)
            : base(grid, cellModel)
        {
            // Buttons are added up first, then down, the same order in which OnLayout fills
            // buttonsBounds.
            m_upArrowButton = new GridCellUpDownButton(this, ScrollButton.Up);
            AddButton(m_upArrowButton);
            m_downArrowButton = new GridCellUpDownButton(this, ScrollButton.Down);
            AddButton(m_downArrowButton);
        }

        /// <summary>
        /// Work when do the OnInitialize
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        protected override void OnInitialize(int rowIndex, int colIndex)
        {
            base.OnInitialize(rowIndex, colIndex);

            // The button areas are invalidated so they repaint for the newly initialized cell.
            Grid.InternalInvalidate(m_upArrowButton.Bounds);
            Grid.InternalInvalidate(m_downArrowButton.Bounds);

            // Read per cell with "as", so a cell without a conversion tag resets m_cell to null
            // instead of keeping the previous cell's.
            m_cell = this.Grid.Model[rowIndex, colIndex].Tag as ICellConversion;
        }

        /// <summary>
        /// Override ProcessMouseWheel
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool ProcessMouseWheel(MouseEventArgs e)
        {
            base.ProcessMouseWheel(e);

            // Reports the wheel event as handled, whatever the base returned.
            return true;
        }

        /// <summary>
        /// Override OnBeginEdit
        /// </summary>
        protected override void OnBeginEdit()
        {
            base.OnBeginEdit();

            if (m_cell == null)
                return;

            // Update the text
            this.ControlText = m_cell.GetEditModeValueOfEditionAttribute() + " ";
            // Appending a space and cutting the last character leaves the returned string
            // unchanged, or empty when it is null.
            this.ControlText = this.ControlText.Substring(0, this.ControlText.Length - 1);
        }

        /// <summary>
        /// Override OnLayout
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        /// <param name="style"></param>
        /// <param name="innerBounds"></param>
        /// <param name="buttonsBounds"></param>
        /// <returns></returns>
        protected override Rectangle OnLayout(int rowIndex, int colIndex, GridStyleInfo style, Rectangle innerBounds, Rectangle[] buttonsBounds)
        {
            // The buttons take a column ButtonBarSize.Width wide on one side of the text area,
            // split into upper and lower halves.
            if (OnQueryShowButtons(rowIndex, colIndex, style))
            {
                int butonBarWidth = Model.ButtonBarSize.Width;
                Rectangle resultButtonBounds;
                // The buttons go on the left when text is right-aligned in a left-to-right grid or
                // not right-aligned in a right-to-left one; otherwise they go on the right.
                if (!((style.TextAlign == GridTextAlign.Right) == Grid.IsRightToLeft()))
                {
                    resultButtonBounds = new Rectangle(innerBounds.Left, innerBounds.Top, butonBarWidth, innerBounds.Height);
                    GridUtil.OffsetLeft(ref innerBounds, butonBarWidth);
                }
                else
                {
                    resultButtonBounds = new Rectangle(innerBounds.Right - butonBarWidth, innerBounds.Top, butonBarWidth, innerBounds.Height);
                }

                // Example: a 20 px high area loses one pixel at top and bottom (18), each button
                // gets 9 px, the up one at Top+1 and the down one 9 px lower.
                resultButtonBounds.Inflate(0, -1);
                resultButtonBounds.Height = resultButtonBounds.Height / 2;
                buttonsBounds[0] = resultButtonBounds;

                resultButtonBounds.Offset(0, resultButtonBounds.Height);
                buttonsBounds[1] = resultButtonBounds;

                innerBounds.Width = innerBounds.Width - butonBarWidth;
            }
            // What is returned is the area left for the text.
            return innerBounds;
        }

        /// <summary>
        /// Override OnButtonClicked
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        /// <param name="button"></param>
        protected override void OnButtonClicked(int rowIndex, int colIndex, int button)
        {
            // NumericUpDown cell type will always change edit mode to continuous.
            CurrentCell.BeginEdit();

            // Stepping starts from the edit box text, or from the conversion's edit value when the
            // box is empty.
            string boxText = TextBoxText;

            if (!IsReadOnly() && m_cell != null)
            {
                string newText = m_cell.GetEditModeValueOfEditionAttribute();

                if (GridUtil.IsEmpty(boxText))
                    boxText = newText;

                try
                {
                    // Button 0 is the upper button and steps up; any other index steps down; a
                    // null result from the conversion keeps the current text.
                    if (button == 0)
                    {
                        string incrValue = m_cell.GetEditModeIncrementedValueOfEditionAttribute(boxText);

                        if (incrValue != null)
                        {
                            newText = incrValue;
                        }
                        else
                        {
                            newText = boxText;
                        }
                    }
                    else
                    {
                        string decValue = m_cell.GetEditModeDecrementedValueOfEditionAttribute(boxText);
                        if (decValue != null)
                        {
                            newText = decValue;
                        }
                        else
                        {
                            newText = boxText;
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Exceptions are traced and rethrown unless RaiseExceptionCatched returns
                    // true, in which case newText keeps the conversion's edit value.
                    global::Syncfusion.Diagnostics.TraceUtil.TraceExceptionCatched(exc);

                    if (!global::Syncfusion.Windows.Forms.ExceptionManager.RaiseExceptionCatched(this, exc))
                        throw;
                }

                // The stepped value is written before the base handler runs; read-only cells and
                // cells without a conversion go straight to the base.
                TextBoxText = newText;
            }

            base.OnButtonClicked(rowIndex, colIndex, button);
        }

        /// <summary>
        /// Override ValidateString
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public override bool ValidateString(string text)
        {
            // If the AcceptAlphaKeys is true can accept any string. Otherwise check for valid numeric input.
            bool includeAlphaKeys = true;
            // With AcceptAlphaKeys off, any non-digit character rejects the text without asking
            // the base, e.g. "12a" fails while "120" goes on to base.ValidateString; an empty
            // string has no character to fail and also reaches the base.
            GridNumericUpDownCellModel numericModel = Model as GridNumericUpDownCellModel;
            if (numericModel != null)
            {
                if (!numericModel.AcceptAlphaKeys)
                {
                    foreach (char ch in text)
                    {
                        if (!Char.IsDigit(ch))
                        {
                            includeAlphaKeys = false;
                            break;
                        }
                    }
                }
            }

            if (includeAlphaKeys)
            {
                includeAlphaKeys = base.ValidateString(text);
            }

            return includeAlphaKeys;
        }
    }

    #endregion
}
