// Stand-in for the Syncfusion Windows Forms tools library: the namespace Syncfusion.Windows.Forms.TreeView,
// which PSTreeView imports though it calls none of its types.
namespace Syncfusion.Windows.Forms.TreeView
{
    internal static class TreeViewNamespace
    {
    }
}
