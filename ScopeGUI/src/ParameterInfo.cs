/*
 * Wraps a device parameter for the scope views, reading its display value, edit data type, labels,
 * captions and unit from extended attributes whose names come from a DeviceScopeAttributeMapping.
 * Every lookup goes back to the parameter on each read, except the unit. The constructor caches
 * the unit, then keeps it current by listening to the unit attribute's ValueChanged event, and
 * raises UnitChanged for listeners. The subclasses add state for channels, triggers, settings and
 * capture data on top of this shared wrapper. UnitChangedEventArgs carries the device name, path
 * and new unit of such a change.
 */
using System;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Architecture.ScopeModel;
using ParametersManager.Valorizations;
using System.Drawing;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.DataTypes;

namespace ScopeGUI
{
  /// <summary>
  /// Parameters information.
  /// </summary>
  public class ParameterInfo : IParameterInfo
  {
    /// <summary>
    /// Raised only if the unit attribute existed when the object was built, because that is the
    /// only case in which the constructor subscribes to its changes.
    /// </summary>
    public event EventHandler<UnitChangedEventArgs> UnitChanged;

    private string id;

    public string Id
    {
      get { return id; }
      set { id = value; }
    }

    public string DisplayValue
    {
      // Looked up on every access, and null rather than empty when the display attribute is
      // absent, unlike the label properties.
      get
      {
        IExtendedAttribute extendedAttribute = parameter.GetAttribute(scopeMapping.DisplayParamAttribName);
        if (extendedAttribute == null) { return null; }
        else { return extendedAttribute.AsString(); }
      }
    }

    public IDataType DataType
    {
      // Read from the edit attribute, not the display one, and null when that attribute is absent.
      get
      {
        IExtendedAttribute extendedAttribute = parameter.GetAttribute(scopeMapping.EditParamAttribName);
        if (extendedAttribute == null) { return null; }
        else { return extendedAttribute.DataType; }
      }
    }

    public string LongLabel
    {
      get
      {
        IExtendedAttribute extendedAttribute = parameter.GetAttribute(scopeMapping.LongLabel);
        if (extendedAttribute == null) { return string.Empty; }
        else { return extendedAttribute.AsString(); }
      }
    }

    public string ShortLabel
    {
      get
      {
        IExtendedAttribute extendedAttribute = parameter.GetAttribute(scopeMapping.ShortLabel);
        if (extendedAttribute == null) { return string.Empty; }
        else { return extendedAttribute.AsString(); }
      }
    }

    /// <summary>
    /// itemIndex picks the attribute name from the mapping's ParameterCaption list, and a missing
    /// attribute yields an empty string.
    /// </summary>
    public string ParameterCaption(int itemIndex)
    {
      IExtendedAttribute extendedAttribute = parameter.GetAttribute(scopeMapping.ParameterCaption[itemIndex]);
      if (extendedAttribute == null) { return string.Empty; }
      else { return extendedAttribute.AsString(); }
    }

    /// <summary>
    /// The constructor does not set this, so UnitChanged events carry a null device name until it
    /// is assigned.
    /// </summary>
    private string deviceName;

    public string DeviceName
    {
      get { return deviceName; }
      set { deviceName = value; }
    }

    private string tooltip;
    private readonly IParameter parameter;
    private readonly DeviceScopeAttributeMapping scopeMapping;
    /// <summary>
    /// Cached unit text, filled by the constructor and refreshed by attribute_ValueChanged. The
    /// Unit property reads only this cache.
    /// </summary>
    private string _Unit;

    public string Path
    {
      get { return parameter.Path; }
    }

    public string Tooltip
    {
      get { return tooltip; }
      set { tooltip = value; }
    }

    public string Unit
    {
      get { return _Unit; }
    }

    public IParameter Parameter
    {
      get { return parameter; }
    }

    public DeviceScopeAttributeMapping ScopeMapping
    {
      get { return scopeMapping; }
    }

    public ParameterInfo(string id, IParameter parameter, DeviceScopeAttributeMapping scopeMapping)
    {
      // parameter must not be null: the assert fires only in debug builds, and the parameter is
      // dereferenced a few lines below. scopeMapping is dereferenced here as well, so it must be
      // set too.
      System.Diagnostics.Debug.Assert(parameter != null);

      this.Id = id;
      this.parameter = parameter;
      this.scopeMapping = scopeMapping;

      IExtendedAttribute extendedAttribute = parameter.GetAttribute(scopeMapping.UnitLabel);
      // Without a unit attribute, Unit stays empty and no listener is attached, so it stays empty
      // for the life of this object.
      if (extendedAttribute != null)
      {
        this._Unit = extendedAttribute.AsString();
        extendedAttribute.ValueChanged += new IAttributeValueChangedHandler(attribute_ValueChanged);
      }
      else 
      {
        this._Unit = string.Empty;
      }
    }

    void attribute_ValueChanged(object sender, IAttribute attribute)
    {
      // The cached unit is refreshed whether or not someone listens to UnitChanged.
      _Unit = attribute.AsString();
      if (UnitChanged != null)
      {
        // sender is ignored; the new unit text is read from the attribute argument and sent with
        // this object's current DeviceName and Path.
        UnitChanged(this, new UnitChangedEventArgs(deviceName, this.Path, attribute.AsString()));
      }
    }

    /// <summary>
    /// Recomputes the tooltip on each call and stores it, replacing anything set through the
    /// Tooltip setter. Tooltip itself returns the last stored value without recomputing.
    /// </summary>
    public string GetTooltip()
    {
      this.tooltip = Utility.GetToolTip(this);
      return tooltip;
    }
  }

  /// <summary>
  /// Channel Parameter Info.
  /// </summary>
  public class ChannelParameterInfo : ParameterInfo
  {
    private Color channelColor;
    private bool channelEnabled;
    private string channelName;

    public Color ChannelColor
    {
      get { return channelColor; }
      set { channelColor = value; }
    }

    public bool ChannelEnabled
    {
      get { return channelEnabled; }
      set { channelEnabled = value; }
    }

    public string ChannelName
    {
      get { return channelName; }
      set { channelName = value; }
    }

    public ChannelParameterInfo(string id, IParameter parameter, DeviceScopeAttributeMapping scopeMapping)
      : base(id, parameter, scopeMapping)
    {
      this.Id = id;
      // Channels start enabled, while color and name keep their default values until set.
      this.channelEnabled = true;
    }
  }

  /// <summary>
  /// Trigger parameter info.
  /// </summary>
  public class TriggerParameterInfo : ParameterInfo
  {
    /// <summary>
    /// Triggers start enabled, with delay and filter at zero and the level strings and enum values
    /// null until assigned.
    /// </summary>
    private bool enabled = true;
    private double delay;
    private double filter;
    private EnumDataObject type;
    private string lowLevel;
    private string highLevel;
    private EnumDataObject conditionLinkWithNext;

    public bool Enabled
    {
      get { return enabled; }
      set { enabled = value; }
    }

    public double Delay
    {
      get { return delay; }
      set { delay = value; }
    }

    public double Filter
    {
      get { return filter; }
      set { filter = value; }
    }

    public EnumDataObject Type
    {
      get { return type; }
      set { type = value; }
    }

    public string LowLevel
    {
      get { return lowLevel; }
      set { lowLevel = value; }
    }

    public string HighLevel
    {
      get { return highLevel; }
      set { highLevel = value; }
    }

    public EnumDataObject ConditionLinkWithNext
    {
      get { return conditionLinkWithNext; }
      set { conditionLinkWithNext = value; }
    }

    public TriggerParameterInfo(string id, IParameter parameter, DeviceScopeAttributeMapping scopeMapping)
      : base(id, parameter, scopeMapping)
    {
    }
  }

  /// <summary>
  /// Setting parameter info.
  /// </summary>
  public class SettingParameterInfo : ParameterInfo
  {
    /// <summary>
    /// Untyped value assigned by callers; nothing in this class reads it or writes it to the
    /// parameter.
    /// </summary>
    public object UserValue { get; set; }

    public SettingParameterInfo(string id, IParameter parameter, DeviceScopeAttributeMapping scopeMapping)
      : base(id, parameter, scopeMapping)
    {
    }
  }

  /// <summary>
  /// Capture data parameter info.
  /// </summary>
  public class CaptureDataParameterInfo : ParameterInfo
  {
    /// <summary>
    /// Captured value kept as text, independent of the wrapped parameter's attributes.
    /// </summary>
    public string CaptureValue { get; set; }

    public CaptureDataParameterInfo(string id, IParameter parameter, DeviceScopeAttributeMapping scopeMapping)
      : base(id, parameter, scopeMapping)
    {
    }
  }

  /// <summary>
  /// Unit Changed.
  /// </summary>
  public class UnitChangedEventArgs : EventArgs
  {
    /// <summary>
    /// The private setters mean these three values come only from the constructor.
    /// </summary>
    public string DeviceName { get; private set; }
    public string Path { get; private set; }
    public string Unit { get; private set; }
    /// <summary>
    /// Initializes a new instance of the UnitChangedEventArgs.
    /// </summary>
    /// <param name="deviceName">The device name.</param>
    /// <param name="path">The parameter path.</param>
    /// <param name="unit">The new unit.</param>
    public UnitChangedEventArgs(string deviceName, string path, string unit)
    {
      DeviceName = deviceName;
      Path = path;
      Unit = unit;
    }
  }
}
