using System.Windows.Forms;

using GUILibraryInterfaces.FunctionalPanel;

namespace GUILibrary.Panels
{
    /// <summary>
    /// A board where a click places the child prepared for the current selection, at the point
    /// clicked; a child's close button takes it off the board.
    /// </summary>
    public class DynamicPanel : FunctionalPanel
    {
        private DynamicPanelChild currentCachedChild;

        public DynamicPanel()
        {
            this.AutoScroll = true;
        }

        /// <summary>
        /// The child the next click places; null when the selection has none.
        /// </summary>
        protected DynamicPanelChild CurrentCachedChild
        {
            get { return currentCachedChild; }
            set
            {
                if (currentCachedChild != null && currentCachedChild != value && currentCachedChild.Parent == null)
                {
                    currentCachedChild.Dispose();
                }
                currentCachedChild = value;
            }
        }

        /// <summary>
        /// Prepares the child for the selection given as context.
        /// </summary>
        public virtual void SetNextChildToDisplay(object context)
        {
        }

        /// <summary>
        /// Takes the child off the board and releases it.
        /// </summary>
        protected virtual void OnChildClose(object child)
        {
            DynamicPanelChild closedChild = child as DynamicPanelChild;
            if (closedChild != null)
            {
                closedChild.CloseRequested -= Child_CloseRequested;
                this.Controls.Remove(closedChild);
                closedChild.Dispose();
            }
        }

        /// <summary>
        /// Places the prepared child once; a new selection prepares the next one.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            DynamicPanelChild child = currentCachedChild;
            if (child != null)
            {
                currentCachedChild = null;
                child.Location = e.Location;
                child.CloseRequested += Child_CloseRequested;
                this.Controls.Add(child);
                child.BringToFront();
            }

            base.OnMouseClick(e);
        }

        private void Child_CloseRequested(object sender, System.EventArgs e)
        {
            OnChildClose(sender);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CurrentCachedChild = null;
            }
            base.Dispose(disposing);
        }
    }
}
