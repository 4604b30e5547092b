// Stand-in for the Syncfusion Windows Forms tools library: the controls that add nothing to their
// Windows Forms base but stored settings (TextBoxExt, SplitContainerAdv, ToolStripEx).
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TextBoxExt : TextBox
    {
        public string OverflowIndicatorToolTipText { get; set; }
    }

    public class SplitContainerAdv : SplitContainer
    {
    }

    public enum LauncherStyle
    {
        Office12,
        Office2007,
        NextTask
    }

    public class ToolStripEx : ToolStrip
    {
        public enum ColorScheme
        {
            Default,
            Blue,
            Silver,
            Black,
            Office2007White
        }

        /// <summary>The image of the caption.</summary>
        public Image Image { get; set; }

        public LauncherStyle LauncherStyle { get; set; }

        public bool Office12Mode { get; set; }

        public ColorScheme OfficeColorScheme { get; set; }

        public bool ShowCaption { get; set; }

        public bool ShowLauncher { get; set; }
    }
}
