/*
 * Per-device source of label values: callers read labels by id and subscribe or unsubscribe
 * callbacks for changes to one label, passing the same delegate to both.
 */
namespace GroupHierarchyTools.Tools
{
    public interface IHierarchyDeviceDataProvider
    {
        void SubscribeToLabelValueChanged(string labelId, HierarchyLabelValueChangedDelegate labelValueChangedDelegate);
        void UnSubscribeToLabelValueChanged(string labelId, HierarchyLabelValueChangedDelegate labelValueChangedDelegate);

        string DeviceId { get; }
        string GetLabel(string labelId);

        void Release();

         
    }
}
