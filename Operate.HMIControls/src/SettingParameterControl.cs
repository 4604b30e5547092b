/*
 * Edits one setting value with either a drop-down list or a text box, and ValueControlType decides
 * which one is visible. Typing marks the value as not validated. Return or Escape in the text box,
 * or a user choice in the list, raises Validated. The up and down buttons only report the current
 * text, and assigning Value in text mode marks it validated again.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using Operate.Common;

namespace Operate.HMIControls
{
    /// <summary>
    /// A setting: a list of its values for an enumeration, else a text box with up and down buttons. Return
    /// validates the value typed, Escape gives it up (both reach <see cref="Control.Validated"/> with their
    /// <see cref="KeyEventArgs"/>); entering the control can be refused by the <see cref="Enter"/> handlers.
    /// </summary>
    public class SettingParameterControl : ParameterControl
    {
        /// <summary>
        /// DropDownList lets the user pick only from EnumItems; the list is hidden until
        /// ValueControlType selects it.
        /// </summary>
        private readonly ComboBox comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill, Visible = false };

        private readonly TextBox textBox = new TextBox { Dock = DockStyle.Fill };

        private readonly Button upButton = new Button { Text = "+", Width = 24, Dock = DockStyle.Right };

        private readonly Button downButton = new Button { Text = "-", Width = 24, Dock = DockStyle.Right };

        private ValueControlType valueControlType;

        private Collection<string> enumItems;

        private bool numericNotValidated;

        public SettingParameterControl()
        {
            this.Controls.Add(this.textBox);
            this.Controls.Add(this.comboBox);
            this.Controls.Add(this.upButton);
            this.Controls.Add(this.downButton);
            // Both editors dock Fill and must dock after the right-docked buttons, so they are
            // brought to the front; only one of them is visible at a time.
            this.textBox.BringToFront();
            this.comboBox.BringToFront();
            this.textBox.Enter += (sender, e) => this.OnEditorEnter();
            this.comboBox.Enter += (sender, e) => this.OnEditorEnter();
            this.textBox.KeyDown += (sender, e) => this.OnEditorKeyDown(e);
            this.textBox.TextChanged += (sender, e) => this.NumericNotValidated = true;
            // SelectionChangeCommitted fires only on a user choice, so assigning Value in list
            // mode raises no Validated; the Return key arguments make a list choice look like a
            // confirmed entry.
            this.comboBox.SelectionChangeCommitted += (sender, e) => this.OnValidated(new KeyEventArgs(Keys.Return));
            // The buttons never change the text: handlers receive the current text and must assign
            // Value themselves for the shown value to change.
            this.upButton.Click += (sender, e) => this.NumericIncremented?.Invoke(this, new EventArgs<string>(this.textBox.Text));
            this.downButton.Click += (sender, e) => this.NumericDecremented?.Invoke(this, new EventArgs<string>(this.textBox.Text));
        }

        /// <summary>Raised before the value is edited; a handler that cancels it keeps the focus out.</summary>
        public new event CancelEventHandler Enter;

        public event EventHandler NumericNotValidatedChanged;

        public event EventHandler<EventArgs<string>> NumericIncremented;

        public event EventHandler<EventArgs<string>> NumericDecremented;

        public ValueControlType ValueControlType
        {
            get { return this.valueControlType; }
            set
            {
                this.valueControlType = value;
                // Any type other than ComboBox shows the text box, and the buttons appear only for
                // NumericUpDown.
                bool list = value == ValueControlType.ComboBox;
                this.comboBox.Visible = list;
                this.textBox.Visible = !list;
                this.upButton.Visible = this.downButton.Visible = value == ValueControlType.NumericUpDown;
            }
        }

        public Collection<string> EnumItems
        {
            get { return this.enumItems; }
            set
            {
                this.enumItems = value;
                // Items are copied at assignment, so later changes to the collection do not reach
                // the list; null leaves the list empty.
                this.comboBox.Items.Clear();
                if (value != null)
                {
                    foreach (string item in value)
                    {
                        this.comboBox.Items.Add(item);
                    }
                }
            }
        }

        public bool ValueControlEnabled
        {
            get { return this.textBox.Enabled; }
            set { this.textBox.Enabled = this.comboBox.Enabled = this.upButton.Enabled = this.downButton.Enabled = value; }
        }

        /// <summary>Gets whether the text typed is not validated yet.</summary>
        public bool NumericNotValidated
        {
            get { return this.numericNotValidated; }
            private set
            {
                if (this.numericNotValidated != value)
                {
                    this.numericNotValidated = value;
                    this.NumericNotValidatedChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public object Value
        {
            get { return this.valueControlType == ValueControlType.ComboBox ? this.comboBox.SelectedItem : this.textBox.Text; }
            set
            {
                string text = value == null ? string.Empty : value.ToString();
                if (this.valueControlType == ValueControlType.ComboBox)
                {
                    this.comboBox.SelectedItem = text;
                }
                else
                {
                    this.textBox.Text = text;
                    // Order matters: setting the text raises TextChanged, which sets the flag, and
                    // this line clears it. Assigning "5" over "4" while the flag is clear raises
                    // NumericNotValidatedChanged twice, first to true and then to false.
                    this.NumericNotValidated = false;
                }
            }
        }

        private void OnEditorEnter()
        {
            CancelEventArgs e = new CancelEventArgs();
            this.Enter?.Invoke(this, e);
            if (e.Cancel)
            {
                // A cancelled entry moves the focus forward to the next tab stop, searching nested
                // controls and wrapping around; a control without a parent keeps the focus.
                this.Parent?.SelectNextControl(this, true, true, true, true);
            }
        }

        private void OnEditorKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Escape)
            {
                // Suppressing the key keeps the text box from handling it; handlers of Validated
                // tell Return from Escape by the KeyCode of the arguments.
                e.SuppressKeyPress = true;
                this.OnValidated(e);
            }
        }
    }
}
