// Stand-in for the in-house Zallanex.Windows.Forms docking library (not in the tree, no package serves it):
// where a Content may stand. Docked is the default; Float keeps it in a window of its own.
namespace Zallanex.Windows.Forms.Docker
{
    public enum ContentStates
    {
        Docked,
        Float
    }
}
