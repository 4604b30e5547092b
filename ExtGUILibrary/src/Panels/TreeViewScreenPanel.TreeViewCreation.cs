using System.Windows.Forms;
using ExtGUILibrary.Common;
using ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView;
using ExtGUILibrary.Panels.TreeViewScreenPanelSettings;

namespace ExtGUILibrary.Panels
{
    public partial class TreeViewScreenPanel
    {
        /// <summary>
        /// The tree of a tab, filling its page, with the tab's background image resolved in the
        /// kernel's bitmaps folder.
        /// </summary>
        private ExtPSTreeView CreateTreeView(TabSetting tabSet)
        {
            KernelGetFullAbsoluteBitmapsPath getFullAbsoluteBitmapsPath = null;
            if (kernel != null)
            {
                getFullAbsoluteBitmapsPath = kernel.GetFullAbsoluteBitmapsPath;
            }
            ExtPSTreeView result = new ExtPSTreeView(getFullAbsoluteBitmapsPath, tabSet.TreeViewBackgroundImage);
            result.Name = tabSet.Id;
            result.Dock = DockStyle.Fill;
            return result;
        }
    }
}
