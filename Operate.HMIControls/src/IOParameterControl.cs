/*
 * Parameter row for an input or output terminal. A bordered lamp on the left turns lime green
 * while ActivatedStatus is true and grey otherwise, and a label fills the rest of the row with the
 * assigned value.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Operate.HMIControls
{
    /// <summary>
    /// An input or output terminal: a lamp lit while it is activated, and its assigned value.
    /// </summary>
    public class IOParameterControl : ParameterControl
    {
        private readonly Label lamp = new Label { Width = 24, Dock = DockStyle.Left, BorderStyle = BorderStyle.FixedSingle };

        private readonly Label assignedValue = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };

        private bool activatedStatus;

        public IOParameterControl()
        {
            this.RemoveButtonEnabled = false;
            this.Controls.Add(this.assignedValue);
            // Docking follows reverse z-order, so bringing the label to the front makes it dock
            // last and fill only the space left beside the lamp.
            this.Controls.Add(this.lamp);
            this.assignedValue.BringToFront();
            this.ActivatedStatus = false;
        }

        public bool ActivatedStatus
        {
            get { return this.activatedStatus; }
            set { this.activatedStatus = value; this.lamp.BackColor = value ? Color.LimeGreen : Color.Gray; }
        }

        public string AssignedValue
        {
            get { return this.assignedValue.Text; }
            set { this.assignedValue.Text = value; }
        }
    }
}
