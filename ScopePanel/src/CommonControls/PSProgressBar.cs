using System.Windows.Forms;

namespace ScopePanel.CommonControls
{
    /// <summary>
    /// The progress bar that shows the remaining recording time on the trace widget's toolbar.
    /// </summary>
    public class PSProgressBar : ProgressBar
    {
    }
}
