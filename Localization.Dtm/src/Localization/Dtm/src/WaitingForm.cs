using System.Windows.Forms;

namespace Localization.Dtm.src
{
    /// <summary>
    /// Shown while a command runs in the background, with the command's state; hidden when it ends,
    /// so that the next command shows it again.
    /// </summary>
    public class WaitingForm : Form
    {
        private readonly Label lblState = new Label();

        public WaitingForm()
        {
            Text = "Please wait";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            ClientSize = new System.Drawing.Size(320, 60);
            lblState.Dock = DockStyle.Fill;
            lblState.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            Controls.Add(lblState);
        }

        public string State
        {
            get { return lblState.Text; }
            set { lblState.Text = value; }
        }

        public void Finish()
        {
            Hide();
        }
    }
}
