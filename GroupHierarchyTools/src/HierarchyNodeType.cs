/*
 * Kinds of hierarchy node, with None as the zero default value.
 */
namespace GroupHierarchyTools.Tools
{
    public enum HierarchyNodeType
    {
        None = 0,
        Device = 1,
        Group = 2,
    }
}
