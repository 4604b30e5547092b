using System.Windows.Forms;
using ArchitectureLayer.HMI;
using GUILibraryInterfaces.BaseClassContainer;

namespace HMIManager.Manager
{
    /// <summary>
    /// The screen handed to the frame for a panel built by the HMIManager: it holds the panel,
    /// lays it out when displayed and asks it whether it may close; it owns the panel, whose
    /// request to unload (a dialog box's OK or Cancel) unloads the screen.
    /// </summary>
    public class GUIUserScreen : UserScreen, IPanelContainerOwner
    {
        private readonly IPanelContainer panel;

        public GUIUserScreen(IPanelContainer panel)
        {
            this.panel = panel;
            panel.PanelContainerOwner = this;
            Control panelControl = (Control)panel;
            this.Size = panelControl.Size;
            panelControl.Dock = DockStyle.Fill;
            this.Controls.Add(panelControl);
        }

        public void RequestUnload()
        {
            Unload();
        }

        protected override void BuildLayout(string context)
        {
            panel.BuildLayout(context);
        }

        protected override void DestroyLayout()
        {
            panel.DestroyLayout();
        }

        protected override bool CanBeClosed
        {
            get { return panel.CanBeClosed; }
            set { panel.CanBeClosed = value; }
        }

        protected override bool DisplayWarningBeforeClosing
        {
            get { return panel.DisplayWarningBeforeClosing; }
            set { panel.DisplayWarningBeforeClosing = value; }
        }

        protected override bool BeforeClosing()
        {
            return panel.BeforeClosing();
        }

        public override void SetPresenterProperty(string type, string propertyValue, string propertyName)
        {
            panel.SetPresenterProperty(propertyName, propertyValue);
        }
    }
}
