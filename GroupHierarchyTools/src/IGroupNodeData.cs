/*
 * Hierarchy node data that also carries the identifier of a group.
 */
namespace GroupHierarchyTools.Tools
{
    public interface IGroupNodeData : IHierarchyNodeData 
    {
         string GroupId { get; }
    }
}
