/*
 * Checks whether the hardware reached through a device connection matches the configured topology,
 * and returns an array of two flags: isSupported, then exists. DoExecute opens a connection. When
 * the owner has sub-devices, it fills two parallel lists in the same order: one read from the
 * hardware and one read from parameter attributes. Each list holds a controller reference/version
 * pair and then an expansion pair, and the lists are compared slot by slot. Without sub-devices,
 * it only checks that the physical controller reference is one of the supported values of the
 * configured reference. A mismatch in versions alone leads to either a firmware dialog or an
 * information box. The two lists and firmwareCompatabilityStatus are instance state that is
 * refilled or reset on each run, and the status decides whether the generic compatibility error is
 * reported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using System.Threading;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using CommonTools.IO;
using RENLAVO.FM;
using RENLAVO.FM.Architecture;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using TeSysTResources.Properties;
using TeSysTUtilities;

namespace TeSysTSystemServices.Identification
{
    [DefaultService(true)]
    partial class CheckPhysicalTopology : SynchronousService
    {
        /// <summary>
        /// Taken from the owning system device in the constructor. It supplies the configured
        /// attribute values that are compared with the hardware.
        /// </summary>
        protected readonly IParametersManagerPort parametersManager;
        protected readonly IProtocolsManagerPort protocolsManager;
        private const string INVARIANT_EMPTY_ITEM = "empty";
        private const string SUPPORTED_VALUES_PROPERTY = "SupportedValues";
        private readonly SystemDeviceBrick systemDevice;
        private const string SERVICE_ID = "CheckPhysicalTopology";
        /// <summary>
        /// Attribute paths are built by joining a PATH_ prefix with an ATTRIBUTE_ suffix. For
        /// example, PATH_CURRENT_CONTROLLER_IDENTIFICATION + ATTRIBUTE_CONTROLLER_REFERENCE
        /// addresses the configured controller reference.
        /// </summary>
        private const string PATH_CURRENT_CONTROLLER_IDENTIFICATION = "MDL#Topology|CFG#CONTROLLER_Current|PRM#CONTROLLER_Identification|";
        private const string ATTRIBUTE_CONTROLLER_REFERENCE = "ATB#CONTROLLER_CommercialReference";
        private const string ATTRIBUTE_CONTROLLER_VERSION = "ATB#CONTROLLER_FirmwareVersion";
        private const string PATH_CURRENT_NETWORK_IDENTIFICATION = "MDL#Topology|CFG#NETWORK_Current|PRM#NETWORK_Identification|";
        private const string ATTRIBUTE_NETWORK_REFERENCE = "ATB#NETWORK_CommercialReference";
        private const string ATTRIBUTE_NETWORK_VERSION = "ATB#NETWORK_FirmwareVersion";
        private const string PATH_CURRENT_APPLICATION_IDENTIFICATION = "MDL#Topology|CFG#APPLICATION_Current|PRM#APPLICATION_Identification|";
        private const string ATTRIBUTE_APPLICATION_REFERENCE = "ATB#APPLICATION_CommercialReference";
        private const string ATTRIBUTE_APPLICATION_VERSION = "ATB#APPLICATION_FirmwareVersion";
        private const string PATH_CURRENT_EXPANSION_IDENTIFICATION = "MDL#Topology|CFG#EXPANSION_Current|PRM#EXPANSION_Identification|";
        private const string ATTRIBUTE_EXPANSION_REFERENCE = "ATB#EXPANSION_CommercialReference";
        private const string ATTRIBUTE_EXPANSION_VERSION = "ATB#EXPANSION_FirmwareVersion";

        /// <summary>
        /// Configured topology as a flat list of reference/version pairs. After
        /// CompareSelectedToPhysicalTopology it holds four entries: 0 controller reference, 1
        /// controller version, 2 expansion reference, 3 expansion version.
        /// </summary>
        private ArrayList alSelecetedTopology = new ArrayList();
        /// <summary>
        /// Hardware topology in the same slot order as alSelecetedTopology. Slots 1 and 3 (the
        /// versions) are passed to the firmware dialog.
        /// </summary>
        private ArrayList alPhysicalTopology = new ArrayList();

        private const string FIRMWARE_STORE_TO_DEVICE_SERVICEID = "FirmwareStoreToDeviceServiceId";
        /// <summary>
        /// Attribute whose value is replaced with a localized label before the firmware dialog is
        /// displayed.
        /// </summary>
        private const string FIRMWARE_STOREDEVICE_DIALOG_HEADER = "MDL#SystemFunctions|CFG#SystemFunctions|CFG#SystemDeviceFunctions|CFG#DialogBoxFunction_FirmwareStoreToDeviceServiceId|ATB#labelId";
        private FunctionsManagerBrick functionManager;
        private const string TESYST_FM_USRFUNCTIONS_PATH = "TeSysT#FunctionModule#FunctionModule.DD.UserFunctions";
        private const string UPD_TOPO_FROM_PHY_SERVICE_ID = "UpdateTopologyFromPhysical";
        /// <summary>
        /// Set to true at the start of every DoExecute, and set by ShowFirmwareCompatibilityDialog
        /// when that dialog is shown. When it ends false, DoExecute does not report the
        /// REPORT_COMPATIBILITYNOK error.
        /// </summary>
        private bool firmwareCompatabilityStatus = false;


        #region Constructor & descructor

        /// <summary>
        /// The owner must be a SystemDeviceBrick; any other type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public CheckPhysicalTopology(IDeviceBrick serviceOwner)
            : base("CheckPhysicalTopology", serviceOwner) 
        {
            systemDevice = (SystemDeviceBrick)serviceOwner;
            parametersManager = systemDevice.ParametersManager;
            protocolsManager = systemDevice.protocolsManager;
        }
        #endregion

        protected override object[] DoExecute(params object[] arguments)
        {
            bool isSupported = false;
            bool exists = false;
            // The field persists across executions, so it is reset here before any dialog can
            // change it.
            firmwareCompatabilityStatus = true;
            IReadWriteUtils readWriteutils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);

            // If no utility instance can be created or the connection fails, the result is {false,
            // false} and a connection error is reported.
            if (readWriteutils != null && readWriteutils.ConnectToDevice())
            {
                try
                {
                    // exists is true only on this branch, and ShowModifyMessageBox may change it
                    // through the ref parameter.
                    if (systemDevice.SubDevices.Count != 0)
                    {
                        exists = true;
                        isSupported = CompareSelectedToPhysicalTopology(ref exists);
                    }
                    else
                    {
                        isSupported = IsDeviceSupported();
                    }
                    // An unsupported topology is reported only when the firmware dialog did not
                    // leave the status false.
                    if (firmwareCompatabilityStatus && !isSupported)
                    {
                        kernel.ServicesManager.NotifyError(ErrorLevel.Error, Resources.ResourceManager.GetString("REPORT_COMPATIBILITYNOK", Thread.CurrentThread.CurrentUICulture));
                    }
                }
                finally
                {
                    // The finally block disconnects even if the comparison or a dialog throws.
                    readWriteutils.DisconnectFromDevice();
                }
            }
            else
            {
                isSupported = false;
                kernel.ServicesManager.NotifyError(ErrorLevel.Error, Resources.ResourceManager.GetString("REPORT_CONNECTNOK", Thread.CurrentThread.CurrentUICulture));
            }

            return new object[] { isSupported, exists };
        }
        /// <summary>
        /// Rebuilds both lists and compares them slot by slot, ignoring case. A differing reference
        /// (slot 0 or 2) returns false at once, and lists of unequal length also return false.
        /// Differing versions (slot 1 or 3) only set ret, so the loop goes on. Example: hardware
        /// {"R1","2","E1","1"} against configured {"r1","3","E1","1"}. Slot 0 matches ignoring
        /// case, and slot 1 differs, so the result comes from a dialog. If no slot differs, the
        /// result is true.
        /// </summary>
        private bool CompareSelectedToPhysicalTopology(ref bool topoExists)
        {
            bool ret = false;
            bool isFMVersiondiffer = false;
            // The running state of these services is sampled before the hardware reads. A running
            // download service selects the firmware dialog; otherwise Connect selects the wording
            // and behaviour of the information box.
            bool downloadCompleted = systemDevice.IsServiceRunning("DownloadServiceAsync");
            bool uploadCompleted = systemDevice.IsServiceRunning("UploadServiceAsync");
            bool isConnectstarted = systemDevice.IsServiceRunning("Connect");

            // Clearing first matters because the lists are fields: without it, entries from a
            // previous run would shift the slot positions.
            alPhysicalTopology.Clear();
            ReadPhysicalControllerInfo();
            ReadPhysicalExpansionInfo();
            alSelecetedTopology.Clear();
            ReadSelectedControllerInfo();
            ReadSelectedExpansionInfo();

            if (alPhysicalTopology.Count == alSelecetedTopology.Count)
            {
                for (int i = 0; i < alPhysicalTopology.Count; i++)
                {
                    // Odd slots 1 and 3 hold the firmware versions.
                    isFMVersiondiffer = (i == 1) || (i == 3) ? true : false;
                    if (!isFMVersiondiffer && (string.Compare(alPhysicalTopology[i].ToString(), alSelecetedTopology[i].ToString(), true) != 0))
                    {
                        return false;
                    }
                    if (isFMVersiondiffer && (string.Compare(alPhysicalTopology[i].ToString(), alSelecetedTopology[i].ToString(), true) != 0))
                    {
                        ret = true;
                    }
                }

                // Reaching this point means every reference matched and at least one version
                // differed.
                if (ret)
                {
                    if (downloadCompleted)
                        return ShowFirmwareCompatibilityDialog();
                    else
                        return ShowModifyMessageBox(ref topoExists, isConnectstarted);
                }
            }
            else
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Shows an information box with a single Ok button, titled from the Connect or the
        /// transfer resource. On Ok it returns true and sets topoExists to false. For a Connect, it
        /// then runs UpdateTopologyFromPhysical and stores the service's first result in
        /// topoExists. Cancel or any other answer returns false and leaves topoExists unchanged.
        /// </summary>
        private bool ShowModifyMessageBox(ref bool topoExists, bool isConnect)
        {
            bool retval = false;
            MsgConf msgConf;
            if (isConnect)
                msgConf = new MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok, Resources.ResourceManager.GetString("MENUID_CONNECT", Thread.CurrentThread.CurrentUICulture));
            else
                msgConf = new MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok, Resources.ResourceManager.GetString("MENUID_TRANSFD2PC", Thread.CurrentThread.CurrentUICulture));
            List<string> argsDialogBox = new List<string>();
            argsDialogBox.Add(Resources.ResourceManager.GetString("ASK_P2DCONVERT2", Thread.CurrentThread.CurrentUICulture));
            MsgBt result = systemDevice.FunctionManager.DisplayMessageDialogBox(msgConf, argsDialogBox);
            if (result == MsgBt.Cancel)
            {
                retval = false;
            }
            if (result == MsgBt.Ok)
            {
                topoExists = false;
                retval = true;
                if (isConnect)
                {
                    bool param = topoExists;
                    // The service's argument array holds one element, which is itself an object[]
                    // carrying the flag. This flag is always false at this point.
                    object[] arg = new object[] { new object[] { param } };
                    object[] updateTopologyServices = systemDevice.ExecuteSynchronousDeviceService(UPD_TOPO_FROM_PHY_SERVICE_ID, arg);
                    if (updateTopologyServices != null && updateTopologyServices.Length > 0)
                    {
                        // If the service returns null or an empty array, topoExists stays false.
                        param = (bool)updateTopologyServices[0];
                    }
                    topoExists = param;
                }
            }
            return retval;
        }

        /// <summary>
        /// Shows the firmware store-to-device dialog and turns its first result into the status. If
        /// that result is an int, 0 gives false and any other value gives true. If it is an
        /// object[] whose first element is a bool, both flags read that bool, so the method returns
        /// that bool. Any other first element leaves the result true. The dialog needs
        /// alPhysicalTopology to already hold four entries.
        /// </summary>
        private bool ShowFirmwareCompatibilityDialog()
        {
            firmwareCompatabilityStatus = true;
            // Assigned before the header update, which reads parametersManager from this field.
            functionManager = systemDevice.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(TESYST_FM_USRFUNCTIONS_PATH);

            UpdateFirmwareStoreToDeviceDialogHeaderTextFromResource();

            // The dialog receives the owner plus the hardware controller and expansion versions,
            // from slots 1 and 3.
            object[] routines = functionManager.DisplayComplexDialogBox(FIRMWARE_STORE_TO_DEVICE_SERVICEID, new object[] { systemDevice, alPhysicalTopology[1].ToString(), alPhysicalTopology[3].ToString() });
            bool isOkButtonClicked = true;
            bool isCancelButtonClicked = false;
            int buttonSelected = 1;
            if (routines[0] is int)
                buttonSelected = (int)routines[0];
            else
            {
                object[] userSelection = (object[])routines[0];
                if (userSelection[0] is bool)
                    isOkButtonClicked = (bool)userSelection[0];
                if (userSelection[0] is bool)
                    isCancelButtonClicked = (bool)userSelection[0];
            }
            if (buttonSelected == 0 || !isOkButtonClicked)
                firmwareCompatabilityStatus = false;

            if (isCancelButtonClicked)
                firmwareCompatabilityStatus = true;

            return firmwareCompatabilityStatus;

        }

        /// <summary>
        /// Replaces the dialog header attribute's value with the localized MENUID_TRANSFPC2D text.
        /// If the attribute is not found, nothing changes.
        /// </summary>
        private void UpdateFirmwareStoreToDeviceDialogHeaderTextFromResource()
        {
            if (systemDevice != null)
            {
                IAttribute attr = functionManager.parametersManager.GetAttribute(FIRMWARE_STOREDEVICE_DIALOG_HEADER);
                if (attr != null)
                    attr.ChangeFrom(this, Resources.ResourceManager.GetString("MENUID_TRANSFPC2D", Thread.CurrentThread.CurrentUICulture));
            }
        }
        /// <summary>
        /// Always appends exactly two entries, empty strings when the device cannot be reached, to
        /// keep slot positions fixed.
        /// </summary>
        /// <summary>
        /// With no configured sub-devices: the physical controller's reference must be one of the
        /// supported values of the configured controller reference.
        /// </summary>
        private bool IsDeviceSupported()
        {
            // Only the controller pair is read, so slot 0 is the hardware reference.
            alPhysicalTopology.Clear();
            ReadPhysicalControllerInfo();
            // Both casts assume the attribute is extended and that its SupportedValues property is
            // a list of strings; otherwise they throw.
            IExtendedAttribute reference = (IExtendedAttribute)parametersManager.GetAttribute(PATH_CURRENT_CONTROLLER_IDENTIFICATION + ATTRIBUTE_CONTROLLER_REFERENCE);
            ListOfStringsAttribute supportedValues = (ListOfStringsAttribute)reference.GetProperty(SUPPORTED_VALUES_PROPERTY);
            return supportedValues.AsList().Contains(alPhysicalTopology[0]);
        }

        /// <summary>
        /// Uses its own connection, separate from the one DoExecute holds open. retArr must have at
        /// least two entries: index 0 is taken as the reference and index 1 as the version.
        /// </summary>
        private void ReadPhysicalControllerInfo()
        {
            string commercial = "";
            string version = "";
            IReadWriteUtils readWriteutils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
            if (readWriteutils != null && readWriteutils.ConnectToDevice())
            {
                ArrayList retArr = readWriteutils.ReadControllerInfo();
                // The connection is closed before the values are used. Even if a later conversion
                // throws, the connection is already released.
                readWriteutils.DisconnectFromDevice();
                commercial = retArr[0].ToString();
                version = retArr[1].ToString();
            }
            alPhysicalTopology.Add(commercial);
            alPhysicalTopology.Add(version);
        }

        /// <summary>
        /// Follows the same pattern as ReadPhysicalControllerInfo, reading the network reference
        /// and version.
        /// </summary>
        private void ReadPhysicalNetworkInfo()
        {
            string commercial = "";
            string version = "";

            IReadWriteUtils readWriteutils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
            if (readWriteutils != null && readWriteutils.ConnectToDevice())
            {
                ArrayList retArr = readWriteutils.ReadNetworkInfo();
                readWriteutils.DisconnectFromDevice();
                commercial = retArr[0].ToString();
                version = retArr[1].ToString();
            }
            alPhysicalTopology.Add(commercial);
            alPhysicalTopology.Add(version);
        }

        /// <summary>
        /// Follows the same pattern, using ReadExpandInfo.
        /// </summary>
        private void ReadPhysicalExpandInfo()
        {
            string commercial = "";
            string version = "";

            IReadWriteUtils readWriteutils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
            if (readWriteutils != null && readWriteutils.ConnectToDevice())
            {
                ArrayList retArr = readWriteutils.ReadExpandInfo();
                readWriteutils.DisconnectFromDevice();
                commercial = retArr[0].ToString();
                version = retArr[1].ToString();
            }
            alPhysicalTopology.Add(commercial);
            alPhysicalTopology.Add(version);
        }

        /// <summary>
        /// Called after the controller read, so its pair lands in slots 2 and 3.
        /// </summary>
        private void ReadPhysicalExpansionInfo()
        {
            string commercial = "";
            string version = "";

            IReadWriteUtils readWriteutils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
            if (readWriteutils != null && readWriteutils.ConnectToDevice())
            {
                ArrayList retArr = readWriteutils.ReadExpansionInfo();
                readWriteutils.DisconnectFromDevice();
                commercial = retArr[0].ToString();
                version = retArr[1].ToString();
            }
            alPhysicalTopology.Add(commercial);
            alPhysicalTopology.Add(version);
        }

        /// <summary>
        /// Follows the same pattern, reading the application reference and version.
        /// </summary>
        private void ReadPhysicalApplicationInfo()
        {
            string commercial = "";
            string version = "";

            IReadWriteUtils readWriteutils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
            if (readWriteutils != null && readWriteutils.ConnectToDevice())
            {
                ArrayList retArr = readWriteutils.ReadApplicationInfo();
                readWriteutils.DisconnectFromDevice();
                commercial = retArr[0].ToString();
                version = retArr[1].ToString();
            }
            alPhysicalTopology.Add(commercial);
            alPhysicalTopology.Add(version);
        }

        /// <summary>
        /// Values come from the configured attributes; a missing attribute makes the AsString call
        /// throw.
        /// </summary>
        private void ReadSelectedControllerInfo()
        {
            alSelecetedTopology.Add(parametersManager.GetAttribute(PATH_CURRENT_CONTROLLER_IDENTIFICATION + ATTRIBUTE_CONTROLLER_REFERENCE).AsString());
            alSelecetedTopology.Add(parametersManager.GetAttribute(PATH_CURRENT_CONTROLLER_IDENTIFICATION + ATTRIBUTE_CONTROLLER_VERSION).AsString());
        }

        /// <summary>
        /// Follows the same pattern for the configured network pair.
        /// </summary>
        private void ReadSelectedNetworkInfo()
        {
            alSelecetedTopology.Add(parametersManager.GetAttribute(PATH_CURRENT_NETWORK_IDENTIFICATION + ATTRIBUTE_NETWORK_REFERENCE).AsString());
            alSelecetedTopology.Add(parametersManager.GetAttribute(PATH_CURRENT_NETWORK_IDENTIFICATION + ATTRIBUTE_NETWORK_VERSION).AsString());
        }

        /// <summary>
        /// Called after the controller pair, so the expansion values land in slots 2 and 3 to line
        /// up with the hardware list.
        /// </summary>
        private void ReadSelectedExpansionInfo()
        {
            alSelecetedTopology.Add(parametersManager.GetAttribute(PATH_CURRENT_EXPANSION_IDENTIFICATION + ATTRIBUTE_EXPANSION_REFERENCE).AsString());
            alSelecetedTopology.Add(parametersManager.GetAttribute(PATH_CURRENT_EXPANSION_IDENTIFICATION + ATTRIBUTE_EXPANSION_VERSION).AsString());
        }

        /// <summary>
        /// Follows the same pattern for the configured application pair.
        /// </summary>
        private void ReadSelectedApplicationInfo()
        {
            alSelecetedTopology.Add(parametersManager.GetAttribute(PATH_CURRENT_APPLICATION_IDENTIFICATION + ATTRIBUTE_APPLICATION_REFERENCE).AsString());
            alSelecetedTopology.Add(parametersManager.GetAttribute(PATH_CURRENT_APPLICATION_IDENTIFICATION + ATTRIBUTE_APPLICATION_VERSION).AsString());
        }
    }
}
