/*
 * Hierarchy node data that also carries the identifier of a device.
 */
namespace GroupHierarchyTools.Tools
{
   public interface IDeviceNodeData : IHierarchyNodeData
    {
        string DeviceId { get;  }
    }
}
