/*
 * Keeps at most one hierarchy device data provider per device id in a dictionary, and serves both
 * the collector and the provider-lookup interfaces from it. SetDeviceDataProvider stores or
 * replaces an entry, GetDeviceDataProvider looks one up, ReleaseDeviceDataProviders calls Release
 * on each stored provider but keeps it registered, and Reset empties the dictionary without
 * releasing anything. A caller that wants providers released and forgotten therefore calls
 * ReleaseDeviceDataProviders before Reset.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GroupHierarchyTools.Tools;
using System.Diagnostics;

namespace RENLAVO.SysDev.SystemTools
{
  /// <summary>
  /// Tool implementation accessible through system bootstrap capacities.
  /// </summary>
  public class HierarchyDataProvidersCollectorDefault : IHierarchyDataProvidersCollector, IHierarchyDeviceDataProvidersProvider
  {
    private readonly Dictionary<string, IHierarchyDeviceDataProvider> deviceDataProviders =
      new Dictionary<string, IHierarchyDeviceDataProvider>();

    protected const string _FunctionNameSetDeviceDataProvider = "SetDeviceDataProvider";
    protected const string _FunctionNameGetDeviceDataProvider = "GetDeviceDataProvider";

    protected const string _ParameterNameDeviceId = "deviceId";
    protected const string _ParameterNameDataProvider = "dataProvider";

    /// <summary>
    /// Assertion message templates: {0} takes the full type name, {1} the function name and {2} the
    /// parameter name.
    /// </summary>
    protected const string _ErrorMsgParameterCanNotBeNull = "{0}-{1} : parameter \"{2}\" can not be null.";
    protected const string _ErrorMsgParameterCanNotBeNullOrEmpty = "{0}-{1} : parameter \"{2}\" can not be null or empty.";

    #region IHierarchyDataProvidersCollector implementation

    /// <see cref="IHierarchyDataProvidersCollector.SetDeviceDataProvider"/>
    public void SetDeviceDataProvider(string deviceId, IHierarchyDeviceDataProvider deviceDataProvider)
    {
      // These assertions fire only in debug builds; the checks below repeat them, so in release
      // builds a null or empty id or a null provider is silently ignored rather than raising.
      Debug.Assert(!String.IsNullOrEmpty(deviceId),
        String.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNullOrEmpty,
        GetType().FullName, _FunctionNameSetDeviceDataProvider, _ParameterNameDeviceId));

      Debug.Assert(deviceDataProvider != null,
        String.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull,
        GetType().FullName, _FunctionNameSetDeviceDataProvider, _ParameterNameDataProvider));

      bool deviceIdContentOk = !String.IsNullOrEmpty(deviceId);

      if (deviceDataProvider != null & deviceIdContentOk )
      {
        bool haveDataProvider = deviceDataProviders.ContainsKey(deviceId);

        // Setting an id again replaces the earlier provider: set("A", p1) then set("A", p2) leaves
        // only p2, and p1 is not released.
        if (haveDataProvider)
        {
          deviceDataProviders[deviceId] = deviceDataProvider;
        }
        else
        {
          deviceDataProviders.Add(deviceId, deviceDataProvider);
        }
      }
    }

    /// <summary>
    /// Releases all registered device data providers.
    /// </summary>
    public void ReleaseDeviceDataProviders()
    {
      // Released providers remain in the dictionary, so GetDeviceDataProvider still returns them
      // until Reset.
      foreach (IHierarchyDeviceDataProvider deviceDataProvider in deviceDataProviders.Values)
      {
        deviceDataProvider.Release();
      }
    }

    /// <see cref="IHierarchyDataProvidersCollector.GetDeviceDataProvider"/>
    public IHierarchyDeviceDataProvider GetDeviceDataProvider(string deviceId)
    {
      Debug.Assert(!String.IsNullOrEmpty(deviceId),
        String.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNullOrEmpty,
        GetType().FullName, _FunctionNameGetDeviceDataProvider, _ParameterNameDeviceId));

      // Null is returned for a null or empty id and for an id with no registered provider.
      IHierarchyDeviceDataProvider hierarchyDeviceDataProvider = null;
      bool deviceIdContentOk = !String.IsNullOrEmpty(deviceId);

      if (deviceIdContentOk)
      {
        bool haveDataProvider = deviceDataProviders.ContainsKey(deviceId);

        if (haveDataProvider)
        {
          hierarchyDeviceDataProvider = deviceDataProviders[deviceId];
        }
      }
      return hierarchyDeviceDataProvider;
    }

    /// <see cref="IHierarchyDataProvidersCollector.Reset"/>
    public void Reset()
    {
      // Removes every entry without calling Release on it.
      deviceDataProviders.Clear();
    }

    #endregion // IHierarchyDataProvidersCollector implementation
  }
}
