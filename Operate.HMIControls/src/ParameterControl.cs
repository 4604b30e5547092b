using System;
using System.Drawing;
using System.Windows.Forms;

namespace Operate.HMIControls
{
    /// <summary>
    /// A parameter shown in the operate panel: its label (long label, else code), the value and, where the user may
    /// take the parameter off the panel, a remove button.
    /// </summary>
    public class ParameterControl : UserControl
    {
        private readonly Label label = new Label { AutoSize = false, Width = 220, TextAlign = ContentAlignment.MiddleLeft, Dock = DockStyle.Left };

        private readonly Button removeButton = new Button { Text = "x", Width = 24, Dock = DockStyle.Right };

        private string code;

        private string longLabel;

        public ParameterControl()
        {
            this.Height = 26;
            this.Width = 400;
            this.removeButton.Click += (sender, e) => this.ControlRemoved?.Invoke(this, EventArgs.Empty);
            this.Controls.Add(this.label);
            this.Controls.Add(this.removeButton);
        }

        /// <summary>Raised when the user takes the parameter off the panel.</summary>
        public event EventHandler ControlRemoved;

        public string Code
        {
            get { return this.code; }
            set { this.code = value; this.UpdateLabel(); }
        }

        public string LongLabel
        {
            get { return this.longLabel; }
            set { this.longLabel = value; this.UpdateLabel(); }
        }

        public bool RemoveButtonEnabled
        {
            get { return this.removeButton.Visible; }
            set { this.removeButton.Visible = value; }
        }

        private void UpdateLabel()
        {
            this.label.Text = string.IsNullOrEmpty(this.longLabel) ? this.code : this.longLabel;
        }
    }
}
