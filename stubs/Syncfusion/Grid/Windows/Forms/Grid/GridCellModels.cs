// Stand-in for the Syncfusion grid library: the built-in cell types (static text, text box, check box,
// combo box, numeric up-down), each a cell model with its renderer.
using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    [Serializable]
    public class GridStaticCellModel : GridCellModelBase
    {
        public GridStaticCellModel(GridModel grid) : base(grid)
        {
        }

        protected GridStaticCellModel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            return new GridStaticCellRenderer(control, this);
        }
    }

    /// <summary>Shows the cell's text; it is not edited.</summary>
    public class GridStaticCellRenderer : GridCellRendererBase
    {
        public GridStaticCellRenderer(GridControlBase grid, GridCellModelBase cellModel) : base(grid, cellModel)
        {
        }
    }

    [Serializable]
    public class GridTextBoxCellModel : GridCellModelBase
    {
        public GridTextBoxCellModel(GridModel grid) : base(grid)
        {
        }

        protected GridTextBoxCellModel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            return new GridTextBoxCellRenderer(control, this);
        }
    }

    /// <summary>Edits the cell's text in a text box: typing or a double click starts, Enter saves, Escape cancels.</summary>
    public class GridTextBoxCellRenderer : GridCellRendererBase
    {
        public GridTextBoxCellRenderer(GridControlBase grid, GridCellModelBase cellModel) : base(grid, cellModel)
        {
            TextBox textBox = new TextBox();
            textBox.BorderStyle = BorderStyle.None;
            textBox.Visible = false;
            textBox.KeyDown += OnEditorKeyDown;
            textBox.KeyPress += (sender, e) =>
            {
                string text = textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, e.KeyChar.ToString());
                if (!char.IsControl(e.KeyChar) && !ValidateString(text))
                {
                    e.Handled = true;
                }
            };
            textBox.TextChanged += (sender, e) =>
            {
                if (IsEditing && textBox.Focused)
                {
                    CurrentCell.NotifyChanged();
                }
            };
            textBox.Leave += (sender, e) => CurrentCell.EndEdit();
            Control = textBox;
        }

        public string TextBoxText
        {
            get { return ControlText; }
            set { ControlText = value; }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !IsEditing)
            {
                CurrentCell.BeginEdit();
                if (IsEditing && ValidateString(e.KeyChar.ToString()))
                {
                    TextBox textBox = (TextBox)Control;
                    textBox.Text = e.KeyChar.ToString();
                    textBox.SelectionStart = textBox.Text.Length;
                }
                e.Handled = true;
            }
        }

        protected virtual void OnEditorKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                CurrentCell.EndEdit();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                CurrentCell.CancelEdit();
                Grid.Focus();
                e.Handled = true;
            }
        }
    }

    [Serializable]
    public class GridCheckBoxCellModel : GridCellModelBase
    {
        public GridCheckBoxCellModel(GridModel grid) : base(grid)
        {
        }

        protected GridCheckBoxCellModel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            return new GridCheckBoxCellRenderer(control, this);
        }
    }

    /// <summary>Shows the cell's value as a check box; a click or the space key toggles and saves it.</summary>
    public class GridCheckBoxCellRenderer : GridCellRendererBase
    {
        private bool pressed;

        public GridCheckBoxCellRenderer(GridControlBase grid, GridCellModelBase cellModel) : base(grid, cellModel)
        {
        }

        internal override bool HandlesCurrentCellMove
        {
            get { return true; }
        }

        /// <summary>
        /// Only a bool, or text that parses as true, counts as checked in this stub. Syncfusion's
        /// check box cell compares the value with the checked and unchecked values in the style's
        /// CheckBoxOptions instead.
        /// </summary>
        public static bool IsChecked(object value)
        {
            bool result;
            return value is bool ? (bool)value : bool.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), out result) && result;
        }

        /// <summary>The box, centred in the cell.</summary>
        protected Rectangle GetCachedCheckerBounds(int rowIndex, int colIndex)
        {
            return GridUtil.CenterInRect(Grid.GetCellBounds(rowIndex, colIndex), new Size(13, 13));
        }

        protected override void OnDraw(Graphics g, Rectangle clientRectangle, int rowIndex, int colIndex, GridStyleInfo style)
        {
            ButtonState state = IsChecked(style.CellValue) ? ButtonState.Checked : ButtonState.Normal;
            if (style.ReadOnly || !style.Enabled)
            {
                state |= ButtonState.Inactive;
            }
            ControlPaint.DrawCheckBox(g, GridUtil.CenterInRect(clientRectangle, new Size(13, 13)), state | ButtonState.Flat);
        }

        /// <summary>Raises CheckBoxClick, then toggles the current cell's value and saves it in the model.</summary>
        protected virtual void OnClickedCheckBox()
        {
            int rowIndex = CurrentCell.RowIndex, colIndex = CurrentCell.ColIndex;
            if (Grid.RaiseCellClick(rowIndex, colIndex, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0), true))
            {
                // The toggled value is always stored as a bool here, not as the style's checked or
                // unchecked value as Syncfusion does.
                bool value = !IsChecked(Grid.Model[rowIndex, colIndex].CellValue);
                Grid.Model.SetCellValue(rowIndex, colIndex, value);
                Grid.Invalidate();
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (e.KeyChar == ' ' && !IsReadOnly() && CurrentCell.NotifyChanging())
            {
                OnClickedCheckBox();
                CurrentCell.NotifyChanged();
                e.Handled = true;
            }
        }

        protected override void OnMouseDown(int rowIndex, int colIndex, MouseEventArgs e)
        {
            pressed = false;
            if (GetCachedCheckerBounds(rowIndex, colIndex).Contains(e.Location) && CurrentCell.MoveTo(rowIndex, colIndex))
            {
                pressed = !IsReadOnly() && CurrentCell.NotifyChanging();
            }
        }

        protected override void OnMouseUp(int rowIndex, int colIndex, MouseEventArgs e)
        {
            if (pressed && GetCachedCheckerBounds(rowIndex, colIndex).Contains(e.Location))
            {
                OnClickedCheckBox();
                CurrentCell.NotifyChanged();
            }
            pressed = false;
            RaiseClick(rowIndex, colIndex, e);
        }
    }

    [Serializable]
    public class GridComboBoxCellModel : GridCellModelBase
    {
        public GridComboBoxCellModel(GridModel grid) : base(grid)
        {
        }

        protected GridComboBoxCellModel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            return new GridComboBoxCellRenderer(control, this);
        }
    }

    /// <summary>Edits the cell in a combo box filled from the style's choice list.</summary>
    public class GridComboBoxCellRenderer : GridCellRendererBase
    {
        private readonly ComboBox comboBox = new ComboBox();

        public GridComboBoxCellRenderer(GridControlBase grid, GridCellModelBase cellModel) : base(grid, cellModel)
        {
            comboBox.Visible = false;
            comboBox.SelectionChangeCommitted += (sender, e) => CurrentCell.EndEdit();
            comboBox.Leave += (sender, e) => CurrentCell.EndEdit();
            comboBox.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Enter) CurrentCell.EndEdit();
                else if (e.KeyCode == Keys.Escape) { CurrentCell.CancelEdit(); Grid.Focus(); }
            };
            Control = comboBox;
        }

        protected override void OnBeginEdit()
        {
            string text = CurrentStyle.Text;
            comboBox.Items.Clear();
            // Only the style's choice list fills the box, so a style that gives its items through
            // DataSource, DisplayMember and ValueMember shows an empty list in this stub.
            // Syncfusion's combo box cell reads those members.
            if (CurrentStyle.ChoiceList != null)
            {
                foreach (string choice in CurrentStyle.ChoiceList)
                {
                    comboBox.Items.Add(choice);
                }
            }
            comboBox.DropDownStyle = CurrentStyle.DropDownStyle == GridDropDownStyle.Exclusive ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
            comboBox.SelectedIndex = comboBox.Items.IndexOf(text);
            if (comboBox.DropDownStyle == ComboBoxStyle.DropDown)
            {
                comboBox.Text = text;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !IsEditing)
            {
                CurrentCell.BeginEdit();
                e.Handled = true;
            }
        }
    }

    [Serializable]
    public class GridNumericUpDownCellModel : GridTextBoxCellModel
    {
        public GridNumericUpDownCellModel(GridModel grid) : base(grid)
        {
        }

        protected GridNumericUpDownCellModel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>Whether other characters than digits may be typed.</summary>
        public bool AcceptAlphaKeys { get; set; } = true;

        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            return new GridNumericUpDownCellRenderer(control, this);
        }
    }

    /// <summary>A text box with up and down buttons that step the number by one.</summary>
    public class GridNumericUpDownCellRenderer : GridTextBoxCellRenderer
    {
        public GridNumericUpDownCellRenderer(GridControlBase grid, GridCellModelBase cellModel) : base(grid, cellModel)
        {
            AddButton(new GridCellUpDownButton(this, ScrollButton.Up));
            AddButton(new GridCellUpDownButton(this, ScrollButton.Down));
        }

        protected override void OnButtonClicked(int rowIndex, int colIndex, int button)
        {
            CurrentCell.BeginEdit();
            decimal value;
            if (IsEditing && decimal.TryParse(TextBoxText, NumberStyles.Number, CultureInfo.CurrentCulture, out value))
            {
                // Each click steps by exactly one, with no minimum, maximum or wrap. Syncfusion
                // takes the step and range from the style's NumericUpDown settings.
                TextBoxText = (button == 0 ? value + 1 : value - 1).ToString(CultureInfo.CurrentCulture);
            }
            base.OnButtonClicked(rowIndex, colIndex, button);
        }
    }
}
