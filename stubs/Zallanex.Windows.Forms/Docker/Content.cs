// Stand-in for the in-house Zallanex.Windows.Forms docking library (not in the tree, no package serves it):
// a window that a DockManager shows, stacked from its top down, or floating above its form when only Float
// is allowed.
using System.Windows.Forms;

namespace Zallanex.Windows.Forms.Docker
{
    public class Content : Form
    {
        public ContentStates AllowedStates { get; set; }

        public bool CloseButton
        {
            get { return ControlBox; }
            set { ControlBox = value; }
        }

        public void Show(DockManager manager)
        {
            if (AllowedStates == ContentStates.Float)
            {
                if (Owner == null)
                {
                    Owner = manager.FindForm();
                }
                Show();
                return;
            }
            if (Parent != manager)
            {
                TopLevel = false;
                FormBorderStyle = FormBorderStyle.FixedToolWindow;
                Dock = DockStyle.Top;
                manager.Controls.Add(this);
            }
            Show();
        }
    }
}
