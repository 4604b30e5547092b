using System;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;
using ParametersManager.Architecture;
using TeSysTUtilities;
using System.IO;
using System.Collections;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using TeSysTResources;

namespace TeSysTCANOpenSystemServices.Identification
{
  /// <summary>
  /// This service enables to read version of different subdevices (controller, expansion, network, application, expand) from the (sub)device
  /// </summary>
  [DefaultService(true)]
  internal class TeSysTUpdateTopologyFromPhysical : UpdateTopologyFromPhysical
  {

    #region Constants
    /// <summary>
    /// Temporary controller identification path in the Parameters Manager.
    /// </summary>
    private const string PATH_TMP_CONTROLLER_IDENTIFICATION = "MDL#Topology|CFG#CONTROLLER_Temp|PRM#CONTROLLER_Identification|";

    /// <summary>
    /// Reads and writes go either to the Temp configuration or to the Current configuration,
    /// depending on IsTopologyMatch.
    /// </summary>
    private const string PATH_CURRENT_CONTROLLER_IDENTIFICATION = "MDL#Topology|CFG#CONTROLLER_Current|PRM#CONTROLLER_Identification|";
    private const string ATTRIBUTE_CONTROLLER_REFERENCE = "ATB#CONTROLLER_CommercialReference";
    private const string ATTRIBUTE_CONTROLLER_VERSION = "ATB#CONTROLLER_FirmwareVersion";

    /// <summary>
    /// Temporary network identification path in the Parameters Manager.
    /// </summary>
    private const string PATH_TMP_NETWORK_IDENTIFICATION = "MDL#Topology|CFG#DEVICE_INFORMATION_Temp|PRM#DEVICE_INFORMATION_Identification|";

    /// <summary>
    /// Network, application and expand share this parameter and are told apart only by their
    /// attribute names.
    /// </summary>
    private const string PATH_CURRENT_NETWORK_IDENTIFICATION = "MDL#Topology|CFG#DEVICE_INFORMATION_Current|PRM#DEVICE_INFORMATION_Identification|";
    private const string ATTRIBUTE_NETWORK_VERSION = "ATB#DEVICE_INFORMATION_Network";

    /// <summary>
    /// Temporary application identification path in the Parameters Manager.
    /// </summary>
    private const string PATH_TMP_APPLICATION_IDENTIFICATION = "MDL#Topology|CFG#DEVICE_INFORMATION_Temp|PRM#DEVICE_INFORMATION_Identification|";

    private const string PATH_CURRENT_APPLICATION_IDENTIFICATION = "MDL#Topology|CFG#DEVICE_INFORMATION_Current|PRM#DEVICE_INFORMATION_Identification|";
    private const string ATTRIBUTE_APPLICATION_VERSION = "ATB#DEVICE_INFORMATION_Application";

    /// <summary>
    /// Temporary expand identification path in the Parameters Manager.
    /// </summary>
    private const string PATH_TMP_EXPAND_IDENTIFICATION = "MDL#Topology|CFG#DEVICE_INFORMATION_Temp|PRM#DEVICE_INFORMATION_Identification|";

    private const string PATH_CURRENT_EXPAND_IDENTIFICATION = "MDL#Topology|CFG#DEVICE_INFORMATION_Current|PRM#DEVICE_INFORMATION_Identification|";
    private const string ATTRIBUTE_EXPAND_VERSION = "ATB#DEVICE_INFORMATION_Expand";

    /// <summary>
    /// Temporary expansion identification path in the Parameters Manager.
    /// </summary>
    private const string PATH_TMP_EXPANSION_IDENTIFICATION = "MDL#Topology|CFG#EXPANSION_Temp|PRM#EXPANSION_Identification|";

    private const string PATH_CURRENT_EXPANSION_IDENTIFICATION = "MDL#Topology|CFG#EXPANSION_Current|PRM#EXPANSION_Identification|";
    private const string ATTRIBUTE_EXPANSION_REFERENCE = "ATB#EXPANSION_CommercialReference";
    private const string ATTRIBUTE_EXPANSION_VERSION = "ATB#EXPANSION_FirmwareVersion";

    // Attributs definissant le chemin du lien vers le bitmap du produit hardware selectionne par rapport a un produit physique donne\
    private const string IDENTIFICATIONPANELIMAGE_PATH_ATTRIBUT_PATH = "MDL#LocalizableDatas|CFG#DeviceView.IdentificationPanel|ATB#identificationPanel.deviceLogo.bitmapPath";


        #endregion Constants
    
    /// <summary>
    /// These fields are set by UpdateTopologyData before the readers run. curBitmapFileName is
    /// built across two readers.
    /// </summary>
    string pathOfController = "";
    string pathOfNetwork = "";
    string pathOfApplication = "";
    string pathOfExpand = "";
    string pathOfExpansion = "";
    string curBitmapFileName = "";

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="serviceOwner">Owner of service</param>
    public TeSysTUpdateTopologyFromPhysical(IDeviceBrick serviceOwner)
      : base("UpdateTopologyFromPhysical", serviceOwner)
    {
    }

    /// <summary>
    /// When the topology does not match, the values read from the device are written to the Temp
    /// configuration. Otherwise they are written to the Current configuration.
    /// </summary>
    public override bool UpdateTopologyData(object[] updateTopoArguments)
    {
      if (!IsTopologyMatch)
      {
        pathOfController = PATH_TMP_CONTROLLER_IDENTIFICATION;
        pathOfExpansion = PATH_TMP_EXPANSION_IDENTIFICATION;
        pathOfNetwork = PATH_TMP_NETWORK_IDENTIFICATION;
        pathOfApplication = PATH_TMP_APPLICATION_IDENTIFICATION;
        pathOfExpand = PATH_TMP_EXPAND_IDENTIFICATION;
      }
      else
      {
        pathOfController = PATH_CURRENT_CONTROLLER_IDENTIFICATION;
        pathOfExpansion = PATH_CURRENT_EXPANSION_IDENTIFICATION;
        pathOfNetwork = PATH_CURRENT_NETWORK_IDENTIFICATION;
        pathOfApplication = PATH_CURRENT_APPLICATION_IDENTIFICATION;
        pathOfExpand = PATH_CURRENT_EXPAND_IDENTIFICATION;
      }
      // The controller must be read before the expansion: the controller sets the base of
      // curBitmapFileName and the expansion appends the suffix. For example, "MBD" with an
      // expansion reading "empty" gives "LTMRMB+NO_Expansion.png".
      ReadAndUpdateControllerInfo();
      ReadAndUpdateExpansionInfo();
      ReadAndUpdateNetworkInfo();
      ReadAndUpdateApplicationInfo();
      ReadAndUpdateExpandInfo();

      if (!systemDevice.IsPS3FDT()) // Only TeSys T CAN open BrickSystem is displayed in frame, don't read power block stack information
      {

        //Device image : for this attribut path of bitmap source corresponding to the phisical reference
        //-  corresponds to the version of the image associated to the hardware profile of the device selected in the hardware library
        //-  corresponds to the version of the image used by the hardware device selected
        //  -  if the hardware directory in the hardware library is the same directory in hardware device selected, the bitmap path will be the same
        //  - else the conflict must be resolved

        // This attribute is static and corresponds to the hardware directory in hardware library. It is a value which will never be in conflict with
        // the value the hardware device selected. 

        // On conserve le chemin du fichier image initial (selectionné dans la bibliotheque materielle)
        // 1 - Read and update for device Image 

        IAttribute deviceBitmapPath = systemDevice.ExtraDataParametersManager.GetAttribute(IDENTIFICATIONPANELIMAGE_PATH_ATTRIBUT_PATH);
        // The file name replaces only the file part of the stored path. For example,
        // "Img\Dev\old.png" becomes "Img\Dev\LTMRMB+LTMEV40.png".
        string _ConstructedBitmapPath = Path.GetDirectoryName(deviceBitmapPath.AsString()) + "\\" + curBitmapFileName;
        // The attribute changes only if that file exists under the bin path. Otherwise the
        // previous image path is kept.
        if (System.IO.File.Exists(systemDevice.Kernel.GetFullAbsoluteBinPath("") + "\\" + _ConstructedBitmapPath))
          deviceBitmapPath.ChangeFrom(this, _ConstructedBitmapPath);
      }
      // Always true, whatever was read.
      return true;
    }
    
    #region Private Methods

    /// <summary>
    /// Read controller information 
    /// </summary>
    private void ReadAndUpdateControllerInfo()
    {
      string _sReference = "";
      string _sVersion = "";

      IReadWriteUtils _rwUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
      if ((_rwUtils != null) && (_rwUtils.ConnectToDevice()))
      {
        ArrayList _array = _rwUtils.ReadControllerInfo();
        _rwUtils.DisconnectFromDevice();

        _sReference = ((_array[0]).ToString());
        _sVersion = ((_array[1]).ToString());
      }
      // An empty controller reference, for instance after a failed read, is stored as "empty".
      if (_sReference == "")
      {
        _sReference = "empty";
      }
      else
      {
        // Contains is case-sensitive, and the pairs are tested in this order. The first pair that
        // matches sets the file name.
        if (_sReference.Contains("CBD") || _sReference.Contains("CFM"))
          curBitmapFileName = "LTMRCO";
        else if (_sReference.Contains("MBD") || _sReference.Contains("MFM"))
          curBitmapFileName = "LTMRMB";
        else if (_sReference.Contains("PBD") || _sReference.Contains("PFM"))
          curBitmapFileName = "LTMRPB";
        else if (_sReference.Contains("DBD") || _sReference.Contains("DFM"))
          curBitmapFileName = "LTMRDN";
        else if (_sReference.Contains("EBD") || _sReference.Contains("EFM"))
          curBitmapFileName = "LTMRET";
      }

      parametersManager.GetAttribute(pathOfController + ATTRIBUTE_CONTROLLER_REFERENCE).ChangeFrom(this, _sReference);
      parametersManager.GetAttribute(pathOfController + ATTRIBUTE_CONTROLLER_VERSION).ChangeFrom(this, _sVersion);
    }

    /// <summary>
    /// Read Network information 
    /// </summary>
    private void ReadAndUpdateNetworkInfo()
    {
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
      if (_sReference == "")
      {
        _sReference = "empty";
      }

      // Only the version is written for the network. The reference is not stored.
      parametersManager.GetAttribute(pathOfNetwork + ATTRIBUTE_NETWORK_VERSION).ChangeFrom(this, _sVersion);
    }

    /// <summary>
    /// Read Application information
    /// </summary>
    private void ReadAndUpdateApplicationInfo()
    {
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
      // Only the version is written for the application.
      parametersManager.GetAttribute(pathOfApplication + ATTRIBUTE_APPLICATION_VERSION).ChangeFrom(this, _sVersion);
    }

    /// <summary>
    /// Read Expand information
    /// </summary>
    private void ReadAndUpdateExpandInfo()
    {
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
      // Only the version is written for the expand information.
      parametersManager.GetAttribute(pathOfExpand + ATTRIBUTE_EXPAND_VERSION).ChangeFrom(this, _sVersion);
    }

    /// <summary>
    /// Read Expansion module information 
    /// </summary>
    private void ReadAndUpdateExpansionInfo()
    {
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

      // Only the exact text "empty" counts as no expansion. Any other value, including an empty
      // string, appends "+LTMEV40.png".
      if (_sReference == "empty")
      {
        curBitmapFileName += "+NO_Expansion.png";
      }
      else
        curBitmapFileName += "+LTMEV40.png";

      // The reference is stored as read from the device, without the "empty" substitution applied
      // to the controller.
      parametersManager.GetAttribute(pathOfExpansion + ATTRIBUTE_EXPANSION_REFERENCE).ChangeFrom(this, _sReference);
      parametersManager.GetAttribute(pathOfExpansion + ATTRIBUTE_EXPANSION_VERSION).ChangeFrom(this, _sVersion);
    }

    #endregion
  }
}
