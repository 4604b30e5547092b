/*
 * Checks whether the physical device matches its configuration and returns that verdict together
 * with whether the system device has sub-devices. With sub-devices, it reads reference and
 * firmware version pairs from the device and from the parameters manager into two lists and
 * compares them slot by slot. Without sub-devices, it only checks that the physical controller
 * reference is among the supported values of the configured reference. Both lists are shared
 * fields: each check clears a list before its readers append to it, and the readers must run in
 * the same order on both sides. Each physical reader opens its own connection, reads and
 * disconnects, and a failed check raises a warning through the services manager.
 */
using System;
using System.Collections;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using RENLAVO.ProtMgr.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using TeSysTUtilities;
using TeSysTResources;

namespace TeSysTCANOpenSystemServices.Identification
{
  /// <summary>
  /// Check physical topology
  /// </summary>
  [DefaultService(true)]
  internal partial class CheckPhysicalTopology : SynchronousService
  {
    
    #region Constants
    /// <summary>
    /// empty constant
    /// </summary>
    private const string INVARIANT_EMPTY_ITEM = "empty";

    /// <summary>
    /// Supported Values path property
    /// </summary>
    private const string SUPPORTED_VALUES_PROPERTY = "SupportedValues";

    /// <summary>
    /// Each path ends with a separator and is joined to one of the attribute names below to address
    /// a single value, for example the current controller reference.
    /// </summary>
    private const string PATH_CURRENT_CONTROLLER_IDENTIFICATION = "MDL#Topology|CFG#CONTROLLER_Current|PRM#CONTROLLER_Identification|";
    private const string ATTRIBUTE_CONTROLLER_REFERENCE = "ATB#CONTROLLER_CommercialReference";
    private const string ATTRIBUTE_CONTROLLER_VERSION = "ATB#CONTROLLER_FirmwareVersion";

    private const string PATH_CURRENT_EXPANSION_IDENTIFICATION = "MDL#Topology|CFG#EXPANSION_Current|PRM#EXPANSION_Identification|";
    private const string ATTRIBUTE_EXPANSION_REFERENCE = "ATB#EXPANSION_CommercialReference";
    private const string ATTRIBUTE_EXPANSION_VERSION = "ATB#EXPANSION_FirmwareVersion";

    private const string PATH_CURRENT_NETWORK_IDENTIFICATION = "MDL#Topology|CFG#NETWORK_Current|PRM#NETWORK_Identification|";
    private const string ATTRIBUTE_NETWORK_REFERENCE = "ATB#NETWORK_CommercialReference";
    private const string ATTRIBUTE_NETWORK_VERSION = "ATB#NETWORK_FirmwareVersion";

    private const string PATH_CURRENT_APPLICATION_IDENTIFICATION = "MDL#Topology|CFG#APPLICATION_Current|PRM#APPLICATION_Identification|";
    private const string ATTRIBUTE_APPLICATION_REFERENCE = "ATB#APPLICATION_CommercialReference";
    private const string ATTRIBUTE_APPLICATION_VERSION = "ATB#APPLICATION_FirmwareVersion";

    /// <summary>
    /// Service ID
    /// </summary>
    private const string SERVICE_ID = "CheckPhysicalTopology";
    #endregion Constants

    #region Private Properties

    /// <summary>
    /// contains the values taken from the selected topology
    /// </summary>
    private ArrayList alSelecetedTopology = new ArrayList();

    /// <summary>
    /// contains the values taken from the physical topology
    /// </summary>
    private ArrayList alPhysicalTopology = new ArrayList();

    /// <summary>
    /// Parameters manager
    /// </summary>
    protected readonly IParametersManagerPort parametersManager;

    /// <summary>
    /// Protocols manager
    /// </summary>
    protected readonly IProtocolsManagerPort protocolsManager;

    /// <summary>
    /// system device brick
    /// </summary>
    private readonly SystemDeviceBrick systemDevice;
    #endregion

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="serviceOwner"></param>
    public CheckPhysicalTopology(IDeviceBrick serviceOwner)
        : base(SERVICE_ID, serviceOwner)
    {
      // The owner must be a SystemDeviceBrick; any other IDeviceBrick makes this cast throw.
      systemDevice = (SystemDeviceBrick)serviceOwner;
      // Source of the configured (selected) identification values and of the list of supported
      // controller references.
      parametersManager = systemDevice.ParametersManager;
    }
    
    /// <summary>
    /// Picks the check by whether any sub-device is configured, notifies a warning when it fails,
    /// and returns two booleans.
    /// </summary>
    protected override object[] DoExecute(params object[] arguments)
    {
      bool _bCheckCompatibilityResult = false; // resultat du check de compatibilite carte+ AA
      bool _bContainsSubDevice = false; // TRUE if the system device contains a sub device
      
      // A non-empty sub-device collection triggers the full pairwise comparison; an empty one
      // falls back to the supported-reference check.
      if (systemDevice.SubDevices.Count != 0)
      {  
        _bContainsSubDevice = true;
        _bCheckCompatibilityResult = CompareSelectedToPhysicalTopology();
      }
      else
      {
        _bCheckCompatibilityResult = IsDeviceSupported();
      }
      //Notify error
      if (!_bCheckCompatibilityResult)
      {
        // Warning if not compatible or no selected hardware or no additionnal add-ons
        kernel.ServicesManager.NotifyError(ErrorLevel.Warning, TeSysTResources.Properties.Resources.ResourceManager.GetString("REPORT_COMPATIBILITYNOK", System.Threading.Thread.CurrentThread.CurrentUICulture));
      }

      // Callers read the verdict at index 0 and the sub-device flag at index 1; the flag stays
      // false when the supported-reference check was used.
      return new object[] { _bCheckCompatibilityResult, _bContainsSubDevice };
    }

    /// <summary>
    /// Compare the selected topology against the physical topology
    /// </summary>
    /// <returns></returns>
    private bool CompareSelectedToPhysicalTopology()
    {
      // Cleared first so entries from an earlier execution are not compared again; with two
      // readers per side, each list ends with four entries: controller reference, controller
      // version, expansion reference, expansion version.
      alPhysicalTopology.Clear();
      // 1- Read physical controller information
      ReadPhysicalControllerInfo();
      // 2- Read physical expansion information
      ReadPhysicalExpansionInfo();

      //--------------
      alSelecetedTopology.Clear();
      // 1- Read selected controller information
      ReadSelectedControllerInfo();
      // 2- Read selected expansion information
      ReadSelectedExpansionInfo();

      //--------------
      // Comparison between selected topology and physical topology
      if (alPhysicalTopology.Count == alSelecetedTopology.Count)
      {
        // Positions line up only because physical and selected readers run in the same order, so
        // index 0 holds the controller reference on both sides.
        for (int i = 0; i < alPhysicalTopology.Count; i++)
        {
          // Case-insensitive comparison of the string forms: physical "abc" matches selected
          // "ABC", but "1.2" against "1.20" differs and ends the check at the first mismatching
          // slot.
          if (string.Compare(alPhysicalTopology[i].ToString(), alSelecetedTopology[i].ToString(), true) != 0)
          {
            return false;
          }
        }
      }
      else
        return false;

      return true;
    }

    /// <summary>
    /// Read controller information 
    /// </summary>
    /// <summary>
    /// With no configured sub-devices: the physical controller's reference must be one of the
    /// supported values of the configured controller reference.
    /// </summary>
    private bool IsDeviceSupported()
    {
      // Only the controller pair is read here, so the physical reference sits at index 0 and the
      // version at index 1.
      alPhysicalTopology.Clear();
      ReadPhysicalControllerInfo();
      IExtendedAttribute _reference = (IExtendedAttribute)parametersManager.GetAttribute(PATH_CURRENT_CONTROLLER_IDENTIFICATION + ATTRIBUTE_CONTROLLER_REFERENCE);
      // The allowed references come from a property of the configured controller reference
      // attribute, not from its current value.
      ListOfStringsAttribute _supportedValues = (ListOfStringsAttribute)_reference.GetProperty(SUPPORTED_VALUES_PROPERTY);
      // Membership test on the physical reference alone; the firmware version at index 1 is not
      // consulted.
      return _supportedValues.AsList().Contains(alPhysicalTopology[0]);
    }

    /// <summary>
    /// Appends the physical controller reference, then its version; if no read/write helper is
    /// created or the connection fails, two empty strings are appended instead, so the list keeps
    /// its reference/version layout.
    /// </summary>
    private void ReadPhysicalControllerInfo()
    {
      string _sReference = "";
      string _sVersion = "";

      IReadWriteUtils _rwUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
      if ((_rwUtils != null) && (_rwUtils.ConnectToDevice()))
      {
        // The returned list is expected to hold the reference at index 0 and the version at index
        // 1; fewer entries would make the indexing below throw.
        ArrayList _array = _rwUtils.ReadControllerInfo();
        // Disconnects before converting the values, so the connection is released right after the
        // read, though not if the read itself throws.
        _rwUtils.DisconnectFromDevice();

        _sReference = ((_array[0]).ToString());
        _sVersion = ((_array[1]).ToString());
      }
      alPhysicalTopology.Add(_sReference);
      alPhysicalTopology.Add(_sVersion);
    }

    /// <summary>
    /// Read Expansion function information 
    /// </summary>
    private void ReadPhysicalExpansionInfo()
    {
      // Same connect, read, disconnect pattern as the controller reader, appending the expansion
      // reference and version as the third and fourth entries.
      string _sReference = "";
      string _sVersion = "";

      IReadWriteUtils _rwUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
      if ((_rwUtils != null) && (_rwUtils.ConnectToDevice()))
      {
        ArrayList _array = _rwUtils.ReadExpansionInfo();
        _rwUtils.DisconnectFromDevice();

        _sReference = ((_array[0]).ToString());
        _sVersion = ((_array[1]).ToString());
      }
      alPhysicalTopology.Add(_sReference);
      alPhysicalTopology.Add(_sVersion);
    }

    /// <summary>
    /// Read Network information 
    /// </summary>
    private void ReadPhysicalNetworkInfo()
    {
      // Adding this reader to the comparison requires calling ReadSelectedNetworkInfo at the same
      // position on the selected side, or the list lengths and slot order no longer line up.
      string _sReference = "";
      string _sVersion = "";

      IReadWriteUtils _rwUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
      if ((_rwUtils != null) && (_rwUtils.ConnectToDevice()))
      {
        ArrayList _array = _rwUtils.ReadNetworkInfo();
        _rwUtils.DisconnectFromDevice();

        _sReference = ((_array[0]).ToString());
        _sVersion = ((_array[1]).ToString());
      }
      alPhysicalTopology.Add(_sReference);
      alPhysicalTopology.Add(_sVersion);
    }

    /// <summary>
    /// Read Expand information
    /// </summary>
    private void ReadPhysicalExpandInfo()
    {
      // Unlike the other physical readers, this one has no selected-side counterpart in this
      // class, so it cannot join the pairwise comparison without one.
      string _sReference = "";
      string _sVersion = "";

      IReadWriteUtils _rwUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
      if ((_rwUtils != null) && (_rwUtils.ConnectToDevice()))
      {
        ArrayList _array = _rwUtils.ReadExpandInfo();
        _rwUtils.DisconnectFromDevice();

        _sReference = ((_array[0]).ToString());
        _sVersion = ((_array[1]).ToString());
      }
      alPhysicalTopology.Add(_sReference);
      alPhysicalTopology.Add(_sVersion);
    }

    /// <summary>
    /// Read Application information
    /// </summary>
    private void ReadPhysicalApplicationInfo()
    {
      // Pairs with ReadSelectedApplicationInfo; both must be added at matching positions for their
      // slots to be compared against each other.
      string _sReference = "";
      string _sVersion = "";

      IReadWriteUtils _rwUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
      if ((_rwUtils != null) && (_rwUtils.ConnectToDevice()))
      {
        ArrayList _array = _rwUtils.ReadApplicationInfo();
        _rwUtils.DisconnectFromDevice();

        _sReference = ((_array[0]).ToString());
        _sVersion = ((_array[1]).ToString());
      }
      alPhysicalTopology.Add(_sReference);
      alPhysicalTopology.Add(_sVersion);
    }

    /// <summary>
    /// Read selected controller information 
    /// </summary>
    private void ReadSelectedControllerInfo()
    {
      // Reads the configured controller values as strings from the current controller
      // configuration, reference first and version second, mirroring ReadPhysicalControllerInfo.
      alSelecetedTopology.Add(parametersManager.GetAttribute(PATH_CURRENT_CONTROLLER_IDENTIFICATION + ATTRIBUTE_CONTROLLER_REFERENCE).AsString());
      alSelecetedTopology.Add(parametersManager.GetAttribute(PATH_CURRENT_CONTROLLER_IDENTIFICATION + ATTRIBUTE_CONTROLLER_VERSION).AsString());
    }

    /// <summary>
    /// Read selected Expansion module information 
    /// </summary>
    private void ReadSelectedExpansionInfo()
    {
      // Expansion values follow the controller pair, matching the position of
      // ReadPhysicalExpansionInfo in the physical list.
      alSelecetedTopology.Add(parametersManager.GetAttribute(PATH_CURRENT_EXPANSION_IDENTIFICATION + ATTRIBUTE_EXPANSION_REFERENCE).AsString());
      alSelecetedTopology.Add(parametersManager.GetAttribute(PATH_CURRENT_EXPANSION_IDENTIFICATION + ATTRIBUTE_EXPANSION_VERSION).AsString());
    }

    /// <summary>
    /// Read selected Network information 
    /// </summary>
    private void ReadSelectedNetworkInfo()
    {
      alSelecetedTopology.Add(parametersManager.GetAttribute(PATH_CURRENT_NETWORK_IDENTIFICATION + ATTRIBUTE_NETWORK_REFERENCE).AsString());
      alSelecetedTopology.Add(parametersManager.GetAttribute(PATH_CURRENT_NETWORK_IDENTIFICATION + ATTRIBUTE_NETWORK_VERSION).AsString());
    }

    /// <summary>
    /// Read selected Application information
    /// </summary>
    private void ReadSelectedApplicationInfo()
    {
      alSelecetedTopology.Add(parametersManager.GetAttribute(PATH_CURRENT_APPLICATION_IDENTIFICATION + ATTRIBUTE_APPLICATION_REFERENCE).AsString());
      alSelecetedTopology.Add(parametersManager.GetAttribute(PATH_CURRENT_APPLICATION_IDENTIFICATION + ATTRIBUTE_APPLICATION_VERSION).AsString());
    }

  }
}
