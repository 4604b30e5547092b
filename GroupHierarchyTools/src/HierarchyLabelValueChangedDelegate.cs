/*
 * Callback signature for being told that a device's label changed to a new value.
 */
namespace GroupHierarchyTools.Tools
{
    public delegate void HierarchyLabelValueChangedDelegate(string deviceId, string labelId, string labelValue);
}
