// Stand-in for the in-house Zallanex.Windows.Forms docking library (not in the tree, no package serves it):
// the area that docked Content windows share with the controls it holds, and that reports each Content it
// takes in or lets go.
using System.Windows.Forms;

namespace Zallanex.Windows.Forms.Docker
{
    public class DockManager : Panel
    {
        public delegate void ContentEventHandler(object sender, ContentEventArgs e);

        public event ContentEventHandler ContentAdded;
        public event ContentEventHandler ContentRemoved;

        public Content ActiveAutoHideContent { get; set; }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            Content content = e.Control as Content;
            if (content != null && ContentAdded != null)
            {
                ContentAdded(this, new ContentEventArgs(content));
            }
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            Content content = e.Control as Content;
            if (content != null && ContentRemoved != null)
            {
                ContentRemoved(this, new ContentEventArgs(content));
            }
        }
    }
}
