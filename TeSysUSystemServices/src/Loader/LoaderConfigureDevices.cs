using System;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;
using ParametersManager.Valorizations.Attributes;

namespace TesysUSystemServices.Loader
{
    /// <summary>
    /// Service order to set Identification parameters from Firmware.cff
    /// </summary>
    public class LoaderConfigureDevices: SynchronousService
    {
        /// <summary>
        /// Path of the ID_PNR Parameter in RAM Configuration
        /// </summary>
        private const string ID_PNR_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PNR|ATB#Value";

        /// <summary>
        /// Path of the ID_PVER Parameter in RAM Configuration
        /// </summary>
        private const string ID_PVER_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PVER|ATB#Value";

        /// <summary>
        /// FIRMWARE.CFF ConfigFile Id
        /// </summary>
        private const string LOADER_CONFIG_FILE1 = "1.1.1.1";

        /// <summary>
        /// Hold system device that processed by the service.
        /// </summary>
        private readonly SystemDeviceBrick systemDevice;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serviceOwner">Owner of the service</param>
        public LoaderConfigureDevices(IArchitectureElement serviceOwner):
            base("LoaderConfigureDevices", (IServiceOwner) serviceOwner)
        {
            // The owner must be a SystemDeviceBrick, or this cast throws.
            systemDevice = (SystemDeviceBrick)serviceOwner;
        }

        /// <summary>
        /// arguments[0] must be a DeviceStructure. Only the first sub-device is configured, and
        /// with no sub-device nothing is written.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            IDeviceBrick pDevice = null;
            DeviceStructure devStruct = (DeviceStructure)arguments[0];

            foreach (IDeviceBrick device in systemDevice.SubDevices.Values)
            {
                pDevice = device;
                break;
            }

            LoaderConfigWrapper ldrConfig = devStruct.Configuration[0];

            if (ldrConfig != null && pDevice != null)
            {
                if (ldrConfig.ConfigFiles.ContainsKey(LOADER_CONFIG_FILE1))
                {
                    string strOpCrMPNRR = ldrConfig.ConfigFiles[LOADER_CONFIG_FILE1];
                    // BitConverter reads in host byte order (little-endian on Windows): bytes 0-1
                    // give ID_PNR and bytes 2-3 give ID_PVER, so the file entry needs at least 4
                    // bytes.
                    byte[] c_arr_MPNRR = HexaTool.HexaStringToByteArray(strOpCrMPNRR);
                    UInt16Attribute pnr = (UInt16Attribute)pDevice.ParametersManager.GetElement(ID_PNR_PATH);
                    pnr.Value = BitConverter.ToUInt16(c_arr_MPNRR, 0);
                    UInt16Attribute pver = (UInt16Attribute)pDevice.ParametersManager.GetElement(ID_PVER_PATH);
                    pver.Value = BitConverter.ToUInt16(c_arr_MPNRR, 2);
                }
            }
            return new object[] { true };
        }
    }
}
