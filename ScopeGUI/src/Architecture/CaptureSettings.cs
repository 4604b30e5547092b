/*
 * Reads the data-capture capabilities of one scope type from the "DeviceParameters" model: whether
 * capture is supported, the maximum capture count, and one parameter-info entry per capture
 * parameter. The constructor only stores the scope type, device name and mapping and creates an
 * empty list. Nothing is read until LoadFromModel is called, so until then the properties report
 * false, 0 and an empty list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Controller;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture
{
  public class CaptureSettings : IParameterModelAware
  {
    /// <summary>
    /// Filled only by LoadFromModel and returned as the same instance by CaptureDataParameters, so
    /// callers holding it see entries added later.
    /// </summary>
    private readonly IList<IParameterInfo> captureDataParameters;

    // Local members
    private readonly string deviceName;
    private readonly ScopeType scopeType;

    // Member from model
    private int dataCaptureCount;
    private bool dataCaptureSupported;
    private ScopeModel.DeviceScopeAttributeMapping scopeMapping;

    // Parameters
    private readonly string _CaptureDataSupported = "CaptureDataSupported";
    private readonly string _GrpFastCaptureParameters = "FastSupportedCaptureDataParameters";
    private readonly string _GrpSlowCaptureParameters = "SlowSupportedCaptureDataParameters";
    private readonly string _MaxCaptureDataSupported = "MaxCaptureDataSupported";

    public CaptureSettings(ScopeType scopeType, string deviceName, ScopeModel.DeviceScopeAttributeMapping scopeMapping)
    {
      Debug.Assert(scopeMapping != null);
      // An empty device name is rejected as well as a null one, and both are reported as
      // ArgumentNullException.
      if (string.IsNullOrEmpty(deviceName))
      {
        throw new ArgumentNullException("deviceName");
      }
      if (scopeMapping == null)
      {
        throw new ArgumentNullException("scopeMapping");
      }

      this.scopeType = scopeType;
      this.deviceName = deviceName;
      this.scopeMapping = scopeMapping;
      this.captureDataParameters = new List<IParameterInfo>();
    }

    public IList<IParameterInfo> CaptureDataParameters
    {
      get
      {
        return captureDataParameters;
      }
    }

    public int MaxDataCapture
    {
      get
      {
        return dataCaptureCount;
      }
      set
      {
        this.dataCaptureCount = value;
      }
    }

    public bool DataCaptureSupported
    {
      get
      {
        return dataCaptureSupported;
      }
      set
      {
        dataCaptureSupported = value;
      }
    }


    #region IParameterModelAware members

    public bool LoadFromModel(IParametersManagerPort parametersManagerPort, ServiceManager serviceManager)
    {
      IModel model = parametersManagerPort.GetModel("DeviceParameters");
      if (model == null)
      {
        return false;
      }
      IGroup scopeRootGroup = model.GetGroup("Scope");
      if (scopeRootGroup == null)
      {
        return false;
      }
      // The subgroup is named by the enum member's text, so the model needs a group whose id
      // matches the ScopeType name exactly.
      IGroup scopeGroup = model.GetGroup("Scope").GetSubgroup(this.scopeType.ToString());
      if (scopeGroup == null)
      {
        return false;
      }
      this.dataCaptureSupported = ((IAttribute)scopeGroup.GetAttribute(this._CaptureDataSupported)).AsBoolean();

      // When capture is unsupported the load still counts as successful, but the count and the
      // parameter list keep their earlier values.
      if (!this.DataCaptureSupported)
      {
        return true;
      }
      // int.Parse uses the current culture and throws if the attribute text is not an integer.
      this.dataCaptureCount = int.Parse(((IAttribute)scopeGroup.GetAttribute(this._MaxCaptureDataSupported)).AsString());
      IGroup captureDataParametersGroup;
      // Any scope type other than SlowScope reads the Fast group.
      if (this.scopeType == ScopeType.SlowScope)
      {
        captureDataParametersGroup = scopeGroup.GetSubgroup(this._GrpSlowCaptureParameters);
      }
      else
      {
        captureDataParametersGroup = scopeGroup.GetSubgroup(this._GrpFastCaptureParameters);
      }


      foreach (IParameter param in captureDataParametersGroup.GetParameters())
      {
        CaptureDataParameterInfo pi = new CaptureDataParameterInfo(param.Id, param, this.scopeMapping);
        // Each model parameter is wrapped together with the mapping and then passed through the
        // utility, and whatever it returns is appended. Entries are only added, so a second load
        // appends to the first.
        this.captureDataParameters.Add(Utility._GetParameterInfoFromModel(pi, this.deviceName, param, this.scopeMapping));
      }

      return true;
    }

    #endregion
  }
}
