/*
 * Represents one device in a tree of devices and holds its slow and fast scope settings, both
 * built from the parameters port during construction. The device id is split at its last comma
 * into a name and a label. The active scope type chooses which settings ActiveScopeSettings
 * returns, and changing it pushes the new type down to every sub-device. Sub-devices are held in
 * DeviceModels and searched depth-first by id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ParametersManager.Architecture;

namespace ScopeGUI.Architecture
{
  public class DeviceModel : IDeviceModel, IParameterModelAware
  {
    private readonly List<IDeviceModel> deviceModels;
    private ScopeType activeScopeType;
    private ScopeSettings fastScopeSettings;
    private readonly string id;
    private readonly string deviceName;
    private IDeviceModel parent;
    private ScopeSettings slowScopeSettings;
    private readonly string deviceLabel;

    /// <summary>
    /// Creates a new instance of the <see cref="DeviceModel"/> class.
    /// </summary>
    /// <param name="devId">Device id</param>
    /// <param name="deviceParameter">Parameters</param>
    /// <param name="parent">Parent device model</param>
    /// <param name="servicesManager">Service Manager</param>
    public DeviceModel(string devId, IParametersManagerPort deviceParameter, IDeviceModel parent, ScopeGUI.Services.ServiceManager servicesManager)
    {
      this.deviceModels = new List<IDeviceModel>();
      this.parent = parent;
      this.id = devId;

      string deviceNameGroup = null;

      // The part after the last comma becomes the device name and the part before it the label.
      // "Rack1,Dev2" gives name "Dev2" and label "Rack1", while ",Dev2" (comma at 0) gives "Dev2"
      // for both. With no comma the index is -1, so the whole id becomes the name and the label
      // stays null.
      int commaPosition = devId.LastIndexOf(',');
      string endString = devId.Substring(commaPosition + 1);
      if (commaPosition == 0)
      {
        deviceNameGroup = endString;
      }
      else if (commaPosition > 0)
      {
        deviceNameGroup = devId.Substring(0, commaPosition);
      }


      Debug.Assert(endString != null);
      Debug.Assert(deviceNameGroup != null);
      this.deviceName = endString;
      this.deviceLabel = deviceNameGroup;

      // Loading in the constructor means both scope settings exist before the object is returned
      // to the caller.
      LoadFromModel(deviceParameter, servicesManager);
    }

    public ScopeType ActiveScopeType
    {
      get
      {
        return activeScopeType;
      }

      set
      {
        // Sub-devices are updated only when the value changes; assigning the current value does
        // nothing.
        if (!(activeScopeType == value))
        {
          activeScopeType = value;
          foreach (IDeviceModel dm in this.deviceModels)
          {
            this.ChangeScopeType(dm);
          }
        }
      }
    }

    public ScopeSettings FastScopeSettings
    {
      get
      {
        return fastScopeSettings;
      }

      set
      {
        fastScopeSettings = value;
      }
    }

    public ScopeSettings SlowScopeSettings
    {
      get
      {
        return slowScopeSettings;
      }

      set
      {
        slowScopeSettings = value;
      }
    }


    #region IDeviceModel members

    public ScopeSettings ActiveScopeSettings
    {
      get
      {
        // Any type other than SlowScope selects the fast settings.
        return ActiveScopeType == ScopeType.SlowScope ? slowScopeSettings : fastScopeSettings;
      }
    }
    public List<IDeviceModel> DeviceModels
    {
      get
      {
        return deviceModels;
      }
    }

    public string DeviceName
    {
      get
      {
        return deviceName;
      }
    }

    public string DeviceLabel
    {
      get
      {
        return deviceLabel;
      }
    }

    public string Id
    {
      get
      {
        return id;
      }
    }

    public IDeviceModel Parent
    {
      get
      {
        return parent;
      }
      set
      {
        parent = value;
      }
    }

    public IDeviceModel GetSubDeviceById(string subDeviceId)
    {
      // The search is depth-first: each child is compared, then its own subtree is searched,
      // before the next sibling is tried. The first match in that order is returned, and null
      // means no device below has the id. This device's own id is not compared.
      IDeviceModel returnSubDevice = null;
      foreach (IDeviceModel dev in this.DeviceModels)
      {
        if (dev.Id == subDeviceId)
        {
          returnSubDevice = dev;
          break;
        }
        returnSubDevice = dev.GetSubDeviceById(subDeviceId);
        if (returnSubDevice != null)
        {
          break;
        }
      }

      return returnSubDevice;
    }

    #endregion

    #region IParameterModelAware members

    /// <summary>
    /// Reloads values from the model.
    /// </summary>
    /// <param name="deviceParameterProvider">Parameters</param>
    /// <param name="servicesManager">Service Manager</param>
    /// <returns>True for success, false otherwise</returns>
    public bool LoadFromModel(ParametersManager.Architecture.IParametersManagerPort deviceParameterProvider, ScopeGUI.Services.ServiceManager servicesManager)
    {
      System.Diagnostics.Debug.WriteLine("Scope::DeviceModel::Creating Slow Scope Settings");
      // Each call builds new settings objects and replaces the previous ones, and the result is
      // always true.
      this.SlowScopeSettings = new ScopeSettings(ScopeType.SlowScope, deviceParameterProvider, this.deviceName, servicesManager);

      System.Diagnostics.Debug.WriteLine("Scope::DeviceModel::Creating Fast Scope Settings");
      this.FastScopeSettings = new ScopeSettings(ScopeType.FastScope, deviceParameterProvider, this.deviceName, servicesManager);

      return true;
    }

    private void ChangeScopeType(IDeviceModel parentDevice)
    {
      // Sets the type on this device and then recurses into its children, so every level below the
      // changed device receives the same type.
      parentDevice.ActiveScopeType = activeScopeType;
      foreach (IDeviceModel dm in parentDevice.DeviceModels)
      {
        this.ChangeScopeType(dm);
      }
    }

    #endregion
  }
}
