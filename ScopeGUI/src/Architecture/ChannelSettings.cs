/*
 * Reads the channel configuration of one scope type from the "DeviceParameters" model: the maximum
 * channel count, one parameter-info entry per channel parameter, and the supported durations,
 * rates, rate-duration pairs and presets. The constructor stores the scope type, device name and
 * mapping and creates the empty lists. LoadFromModel then fills them from either the Slow or the
 * Fast groups. The properties return the list instances themselves, so callers see the loaded
 * content and can change it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Controller;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture
{
  public class ChannelSettings : IParameterModelAware
  {
    /// <summary>
    /// The constructor creates each list once; LoadFromModel appends to these lists, and the public
    /// properties return the same instances.
    /// </summary>
    private readonly IList<IParameterInfo> channelParameters;

    // Local members
    private readonly string deviceName;
    private readonly ScopeType scopeType;
    private readonly List<RateDuration> supportedDurations;
    private readonly List<Preset> supportedPresets;
    private readonly List<Rdc> supportedRateDurationCompatibilities;
    private readonly List<RateDuration> supportedRates;

    // Member from model
    private int maxChannels;
    private ScopeModel.DeviceScopeAttributeMapping scopeMapping;

    // Parameters
    private readonly string _GrpFastChannelParameters = "FastSupportedChannelParameters";
    private readonly string _GrpFastDuration = "FastDurations";
    private readonly string _GrpFastPresets = "FastPresets";
    private readonly string _GrpFastRate = "FastRates";
    private readonly string _GrpFastRateDuration = "FastRateDurationCompatibilities";
    private readonly string _GrpFastSampling = "FastSampling";
    private readonly string _GrpSlowChannelParameters = "SlowSupportedChannelParameters";
    private readonly string _GrpSlowDuration = "SlowDurations";
    private readonly string _GrpSlowPresets = "SlowPresets";
    private readonly string _GrpSlowRate = "SlowRates";
    private readonly string _GrpSlowRateDuration = "SlowRateDurationCompatibilities";
    private readonly string _GrpSlowSampling = "SlowSampling";
    private readonly string _MaxSupportedChannels = "MaxSupportedChannels";
    private readonly string _Rate = "Rate";
    private readonly string _Value = "ScopeValue";

    /// <summary>
    /// Initializes a new instance of the <see cref="ChannelSettings"/> class.
    /// </summary>
    /// <param name="scopeType">Scope Type</param>
    /// <param name="deviceName">Device Name</param>
    /// <param name="scopeMapping">Scope mapping</param>
    public ChannelSettings(ScopeType scopeType, string deviceName, ScopeModel.DeviceScopeAttributeMapping scopeMapping)
    {
      Debug.Assert(scopeMapping != null);
      if (string.IsNullOrEmpty(deviceName))
      {
        throw new ArgumentNullException("deviceName");
      }

      this.scopeType = scopeType;
      this.deviceName = deviceName;
      this.scopeMapping = scopeMapping;
      this.channelParameters = new List<IParameterInfo>();
      this.supportedDurations = new List<RateDuration>();
      this.supportedPresets = new List<Preset>();
      this.supportedRateDurationCompatibilities = new List<Rdc>();
      this.supportedRates = new List<RateDuration>();
    }

    public IList<IParameterInfo> ChannelParameters
    {
      get
      {
        return channelParameters;
      }
    }

    public List<RateDuration> SupportedDurations
    {
      get
      {
        return supportedDurations;
      }
    }

    public List<Preset> SupportedPresets
    {
      get
      {
        return supportedPresets;
      }
    }

    public List<RateDuration> SupportedRates
    {
      get
      {
        return supportedRates;
      }
    }

    public List<Rdc> SupportedRateDurationCompatibilities
    {
      get
      {
        return supportedRateDurationCompatibilities;
      }
    }

    /// <summary>
    /// Stays zero until LoadFromModel parses MaxSupportedChannels.
    /// </summary>
    public int MaxChannels
    {
      get
      {
        return maxChannels;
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
      IGroup scopeGroup = model.GetGroup("Scope").GetSubgroup(this.scopeType.ToString());
      // Returning false this early leaves every list empty and MaxChannels at zero, because
      // nothing has been read yet.
      if (scopeGroup == null)
      {
        return false;
      }

      // This is parsed before the group choice with int.Parse under the current culture;
      // non-integer text throws and ends the whole load.
      this.maxChannels = int.Parse(((IAttribute)scopeGroup.GetAttribute(this._MaxSupportedChannels)).AsString());
      IGroup channelParametersGroup;
      IGroup durationGroup;
      IGroup rateGroup;
      IGroup rateDurationGroup;
      IGroup presetGroup;

      // The channel parameters group sits directly under the scope group, while the four sampling
      // groups sit one level deeper under the Slow or Fast sampling group. Any type other than
      // SlowScope takes the Fast branch.
      if (this.scopeType == ScopeType.SlowScope)
      {
        channelParametersGroup = scopeGroup.GetSubgroup(this._GrpSlowChannelParameters);
        durationGroup = scopeGroup.GetSubgroup(this._GrpSlowSampling).GetSubgroup(this._GrpSlowDuration);
        rateGroup = scopeGroup.GetSubgroup(this._GrpSlowSampling).GetSubgroup(this._GrpSlowRate);
        rateDurationGroup = scopeGroup.GetSubgroup(this._GrpSlowSampling).GetSubgroup(this._GrpSlowRateDuration);
        presetGroup = scopeGroup.GetSubgroup(this._GrpSlowSampling).GetSubgroup(this._GrpSlowPresets);
      }
      else
      {
        channelParametersGroup = scopeGroup.GetSubgroup(this._GrpFastChannelParameters);
        durationGroup = scopeGroup.GetSubgroup(this._GrpFastSampling).GetSubgroup(this._GrpFastDuration);
        rateGroup = scopeGroup.GetSubgroup(this._GrpFastSampling).GetSubgroup(this._GrpFastRate);
        rateDurationGroup = scopeGroup.GetSubgroup(this._GrpFastSampling).GetSubgroup(this._GrpFastRateDuration);
        presetGroup = scopeGroup.GetSubgroup(this._GrpFastSampling).GetSubgroup(this._GrpFastPresets);
      }


      // Each parameter is wrapped in a ChannelParameterInfo with the mapping and passed through
      // the utility, and the result is stored.
      foreach (IParameter param in channelParametersGroup.GetParameters())
      {
        ChannelParameterInfo pi = new ChannelParameterInfo(param.Id, param, this.scopeMapping);
        ChannelParameterInfo pInfo = Utility._GetParameterInfoFromModel(pi, this.deviceName, param, this.scopeMapping);
        channelParameters.Add(pInfo);
      }
      System.Diagnostics.Debug.WriteLine("Scope::ChannelSettings -> scopeType=" + this.scopeType + @"channelParameters.Count=" + channelParameters.Count);

      // Durations and rates are read as one subgroup per entry; an entry for which the utility
      // returns null is dropped, not stored.
      foreach (IGroup dg in durationGroup.GetSubgroups())
      {
        RateDuration rd = Utility.GetRateDurationFromGroup(dg);
        if (rd != null)
        {
          supportedDurations.Add(rd);
        }
      }
      foreach (IGroup rg in rateGroup.GetSubgroups())
      {
        RateDuration rd = Utility.GetRateDurationFromGroup(rg);
        if (rd != null)
        {
          supportedRates.Add(rd);
        }
      }
      foreach (IGroup rdg in rateDurationGroup.GetSubgroups())
      {
        // A compatibility entry must hold exactly two child groups, one rate and one duration. An
        // entry with any other count is skipped without error.
        if (rdg.GetSubgroups().Count != 2)
        {
          continue;
        }
        double rate = 0;
        double duration = 0;
        foreach (IGroup element in rdg.GetSubgroups())
        {
          // An element whose id contains "Rate" anywhere is taken as the rate, and every other
          // element as the duration. With two rate-like children, the duration stays 0 and the
          // last rate wins. Example: children "Rate" = "2.5" and "Duration" = "10" give Rdc(2.5,
          // 10).
          if (element.Id.Contains(this._Rate))
          {
            // Values are parsed with the invariant culture, so a dot is the decimal separator.
            rate = double.Parse(((IAttribute)element.GetAttribute(this._Value)).AsString(), CultureInfo.InvariantCulture);
          }
          else
          {
            duration = double.Parse(((IAttribute)element.GetAttribute(this._Value)).AsString(), CultureInfo.InvariantCulture);
          }
        }
        // One pair is added per accepted entry, in the order the model lists them.
        this.supportedRateDurationCompatibilities.Add(new Rdc(rate, duration));
      }

      foreach (IGroup pg in presetGroup.GetSubgroups())
      {
        // Presets are added as the utility returns them, with no null check, unlike durations and
        // rates.
        this.supportedPresets.Add(Utility.GetPresetFromGroup(pg));
      }

      // Success is reported once every loop has run, even if some lists ended up empty.
      return true;
    }

    #endregion
  }
}
