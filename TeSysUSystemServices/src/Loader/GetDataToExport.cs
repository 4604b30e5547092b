/*
 * Builds the export description of a system device for a loader. It returns one DeviceStructure
 * with a fixed device id, slot and compatibility string. The structure holds one loader
 * configuration whose single file entry is the first sub-device's product number and version,
 * written as hexadecimal text.
 */
using RENLAVO.SysDev.Architecture;

using T = TesysUSystemServices;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using ParametersManager.Architecture;



namespace TesysUSystemServices.Loader
{
    public class GetDataToExport : SynchronousService
    {
        private const string _ConfigSlotID = "0";
        private const string _IOCDeviceID = "30801";
        private const string _IOCDeviceSlot = "0";

        private const string ID_PNR_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PNR|ATB#Value";
        private const string ID_PVER_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PVER|ATB#Value";

        // DEVICE STRUCTURE COMPATIBITY DATA
        private const string DEVICE_STRUCTURE_COMPATABILITY_DATA = "00006941000000ff00ff00000000";

        private const string LOADER_CONFIG_FILE1 = "1.1.1.1";
        
        private readonly SystemDeviceBrick systemDevice;

        public GetDataToExport(IArchitectureElement serviceOwner)
            : base("GetDataToExport", (IServiceOwner)serviceOwner)
        {
            this.systemDevice = (SystemDeviceBrick)serviceOwner;
        }
        protected override object[] DoExecute(params object[] arguments)
        {
            IDeviceBrick subDevice = null;
            // Only the first sub-device in enumeration order is used. With no sub-devices,
            // subDevice stays null and the parameter lookup below throws.
            foreach (IDeviceBrick iSubDevice in this.systemDevice.SubDevices.Values)
            {
                subDevice = iSubDevice;
                break;
            }

            RENLAVO.SysDev.System.DeviceStructure deviceStructure = new RENLAVO.SysDev.System.DeviceStructure();
            RENLAVO.SysDev.System.LoaderConfigWrapper loaderConfig = new RENLAVO.SysDev.System.LoaderConfigWrapper();

            loaderConfig.ConfigName = _ConfigSlotID;

            // Both casts require the parameters at these paths to be UInt16 attributes.
            var _PNR_Par = (ParametersManager.Valorizations.Attributes.UInt16Attribute)subDevice.ParametersManager.GetElement(ID_PNR_PATH);
            var _PV_Par = (ParametersManager.Valorizations.Attributes.UInt16Attribute)subDevice.ParametersManager.GetElement(ID_PVER_PATH);

            byte[] _PNR_PV = new byte[4];
            byte[] _PNR = _PNR_Par.AsBytes();
            byte[] _PV = _PV_Par.AsBytes();

            // Packs two product-number bytes followed by two version bytes, keeping the order
            // AsBytes returns. If AsBytes gave 12 34 and 00 05, the array is 12 34 00 05.
            _PNR_PV[0] = _PNR[0];
            _PNR_PV[1] = _PNR[1];
            _PNR_PV[2] = _PV[0];
            _PNR_PV[3] = _PV[1];

            string _PNR_PV_Value = RENLAVO.SysDev.System.HexaTool.ByteArrayToHexaString(_PNR_PV);

            // The key is the fixed file name, so the configuration carries exactly one file entry.
            loaderConfig.ConfigFiles.Add(LOADER_CONFIG_FILE1, _PNR_PV_Value);

            deviceStructure.DeviceID = _IOCDeviceID;
            deviceStructure.Slot = _ConfigSlotID;
            deviceStructure.CompatibilityData = DEVICE_STRUCTURE_COMPATABILITY_DATA;
            deviceStructure.Configuration.Add(loaderConfig);

            return new object[] { deviceStructure };


        }
    }
}
