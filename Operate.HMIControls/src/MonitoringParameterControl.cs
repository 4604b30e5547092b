/*
 * Parameter row showing a monitored value as text, in a read-only box that fills the row.
 */
using System.Windows.Forms;

namespace Operate.HMIControls
{
    /// <summary>
    /// A monitored parameter: its value, read only.
    /// </summary>
    public class MonitoringParameterControl : ParameterControl
    {
        private readonly TextBox valueBox = new TextBox { ReadOnly = true, Dock = DockStyle.Fill };

        public MonitoringParameterControl()
        {
            this.Controls.Add(this.valueBox);
            this.valueBox.BringToFront();
        }

        public object Value
        {
            get { return this.valueBox.Text; }
            // Null shows as empty and other values through ToString, so the getter returns that
            // text, not the object that was set.
            set { this.valueBox.Text = value == null ? string.Empty : value.ToString(); }
        }
    }
}
