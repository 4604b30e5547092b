using System.Windows.Forms;

namespace Oscilloscope.Graph.Components
{
    /// <summary>
    /// Holds one graph control of the scope: the single view's graph, or one channel's graph in multiview.
    /// </summary>
    public class GraphControlContainer : UserControl
    {
        private bool zoomAreaChecked;

        public GraphControlContainer()
        {
            GraphControl = new GraphControl();
            GraphControl.Dock = DockStyle.Fill;
            Controls.Add(GraphControl);
        }

        public GraphControl GraphControl { get; private set; }

        /// <summary>
        /// While checked, a mouse drag zooms the graph on both axes.
        /// </summary>
        public bool ZoomAreaChecked
        {
            get { return zoomAreaChecked; }
            set
            {
                zoomAreaChecked = value;
                GraphControl.EnableXZooming = value;
                GraphControl.EnableYZooming = value;
            }
        }
    }
}
