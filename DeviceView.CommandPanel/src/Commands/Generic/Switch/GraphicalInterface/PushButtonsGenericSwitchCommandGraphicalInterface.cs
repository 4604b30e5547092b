using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace DeviceView.CommandPanel.Commands.Generic.Switch.GraphicalInterface
{
    /// <summary>
    /// Control representing a graphical interface for a 2-states switch command
    /// based on two separate button within the CommandPanel.
    /// Actions as to be implemented by the user through the StateUpdated event.
    /// </summary>
    public class PushButtonsGenericSwitchCommandGraphicalInterface : CheckBoxesGenericSwitchCommandGraphicalInterface
    {
        // Private components.
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Constructor.
        /// </summary>
        public PushButtonsGenericSwitchCommandGraphicalInterface()
        {
            // Runs after the base constructor has built the checkboxes, so it only restyles them
            // as push buttons; events and state handling are inherited unchanged.
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // This class keeps its own components field, separate from the base one, and the base
            // Dispose still runs afterwards.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            FirstStateCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
            FirstStateCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            SecondStateCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
            SecondStateCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        }
        #endregion
    }
}
