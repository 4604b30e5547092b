/*
 * A user control made of a caption bar docked at the top and a container that fills the rest. The
 * label fills the bar and the close button is docked to its right. Subclasses put their content in
 * the protected container. Pressing the close button only raises CloseRequested with the child as
 * sender.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GUILibrary.Panels
{
    /// <summary>
    /// A captioned box placed on a DynamicPanel: a title bar with a close button above the
    /// container of its content.
    /// </summary>
    public class DynamicPanelChild : UserControl
    {
        protected Panel pnTop;
        protected Panel pnContainer;
        protected Button btnClose;
        private Label lblCaption;

        /// <summary>
        /// Raised when the close button is pressed; the panel that holds the child takes it off.
        /// </summary>
        public event EventHandler CloseRequested;

        public DynamicPanelChild()
        {
            InitializeComponent();
        }

        public string CaptionTitle
        {
            get { return lblCaption.Text; }
            set { lblCaption.Text = value; }
        }

        public Font CaptionTitleFont
        {
            get { return lblCaption.Font; }
            set { lblCaption.Font = value; }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // The handler is copied to a local first, so an unsubscribe between the check and the
            // call cannot null it.
            EventHandler handler = CloseRequested;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// The container is added before the caption bar, so the bar docks to the top first and the
        /// container fills what remains.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnTop = new Panel();
            this.pnContainer = new Panel();
            this.btnClose = new Button();
            this.lblCaption = new Label();
            this.pnTop.SuspendLayout();
            this.SuspendLayout();
            this.btnClose.Dock = DockStyle.Right;
            this.btnClose.FlatStyle = FlatStyle.Flat;
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(24, 24);
            this.btnClose.Text = "X";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            this.lblCaption.Dock = DockStyle.Fill;
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.TextAlign = ContentAlignment.MiddleLeft;
            this.pnTop.Controls.Add(this.lblCaption);
            this.pnTop.Controls.Add(this.btnClose);
            this.pnTop.Dock = DockStyle.Top;
            this.pnTop.Name = "pnTop";
            this.pnContainer.Dock = DockStyle.Fill;
            this.pnContainer.Name = "pnContainer";
            this.Controls.Add(this.pnContainer);
            this.Controls.Add(this.pnTop);
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Name = "DynamicPanelChild";
            this.pnTop.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
