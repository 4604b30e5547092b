using GroupHierarchyTools.Tools;

namespace RENLAVO.SysDev.SystemTools
{
  /// <summary>
  /// Collects, per device, the data provider of a group hierarchy (factory settings, macro configurations).
  /// </summary>
  public interface IHierarchyDataProvidersCollector
  {
    void SetDeviceDataProvider(string deviceId, IHierarchyDeviceDataProvider deviceDataProvider);
    IHierarchyDeviceDataProvider GetDeviceDataProvider(string deviceId);
    void Reset();
  }
}
