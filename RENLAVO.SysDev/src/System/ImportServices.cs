/*
 * Imports a loader configuration file and applies it to the system. ImportLoaderData.DoExecute
 * prepares topology editing, finds the SystemConfigurationFile root, and parses the Device tree
 * into a DeviceStructure with ParseDeviceNode. It then checks the tree's compatibility data, sets
 * the topology from it and, if that succeeds, applies the topology and configures the devices.
 * DeviceStructure is the tree shared with ExportLoaderData, and HexaTool converts between byte
 * arrays and hexadecimal strings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using ArchitectureLayer.Services;
using System.Xml;
using ArchitectureLayer.Architecture.Attributes;

namespace RENLAVO.SysDev.System
{
    [DefaultService(true)]
    public class ImportLoaderData : SynchronousService
    {
        #region Constants
        /// <summary>
        /// Service identifier.
        /// </summary>
        public const String _ServiceId = "ImportLoaderData";

        private const string _CheckCompatibilityData = "CheckCompatibilityData";
        private const string _LoaderConfigureDevices = "LoaderConfigureDevices";
        private const string _LoaderSetTopology = "LoaderSetTopology";
        private const string _TopologyModel = "MDL#Topology|CFG#Drive_Temp";
        #endregion

        #region Attributes
        private readonly SystemDeviceBrick systemDevice;
        #endregion

        #region Loader config file constants
        private const string _ConfigFile = "CfgFile";
        private const string _ConfigFile_Data = "Data";
        private const string _ConfigFileAttribute_FileID = "CfgFileID";
        private const string _DeviceCompatibilityData = "DeviceCompatibilityData";
        private const string _DeviceConfigurationSlot = "ConfigurationSlot";
        private const string _DeviceConfigurationSlotAttribute_SlotID = "ConfigurationSlotID";
        private const string _DeviceNode = "Device";
        private const string _DeviceNodeAttribute_DeviceID = "DeviceID";
        private const string _DeviceNodeAttribute_DeviceSlot = "DeviceSlot";
        private const string _SystemConfigFile = "SystemConfigurationFile";
        protected const string _XmlFormatVersion = "http://schemas.vendor.example/ML/configuration/1.0";
        protected const string _XmlFormatVersionNamespace = "n1";
        #endregion

        #region Constructor
        /// <summary>
        ///  Constructor.
        /// </summary>
        /// <param name="serviceOwner">Architecture element owning the service.</param>
        public ImportLoaderData(SystemDeviceBrick serviceOwner)
            : base(_ServiceId, (IServiceOwner)serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }
        #endregion

        #region Class methods
        /// <summary>
        /// Each step runs only if the previous one succeeded. A Rejected compatibility result stops
        /// before the topology is set, and a false from LoaderSetTopology stops before
        /// ApplyTopology and device configuration. The returned array holds only the final flag.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            bool success = true;

            global::System.IO.StringReader sr = new global::System.IO.StringReader((string)arguments[0]);
            // Parsing errors throw from the reader calls below and are not caught here.
            XmlReader reader = XmlReader.Create(sr);

            // Called before any parsing, so it runs even when the file is later rejected.
            systemDevice.PrepareForEditTopology(true);

            // Leaves the reader on the root element, where ParseDeviceNode continues.
            string versionOfFile = GetLoaderConfigFileVersion(reader);

            DeviceStructure ds = GetConfigDataFromLoaderFile(reader, versionOfFile);

            // Only Rejected stops the import; any other result lets it go on.
            CompatibilityTestResult ctr = CheckCompatibilityData(ds);
            if (ctr == CompatibilityTestResult.Rejected)
            {
                success = false;
            }

            
            if (success)
            {
                success = SetTopologyPM(ds);
            }

            if (success)
            {
                systemDevice.ApplyTopology(true);
                object[] result = systemDevice.ExecuteSynchronousDeviceService(_LoaderConfigureDevices, ds);
                success = (bool)(result[0]);
            }

            return new object[] { success };
        }

        /// <summary>
        /// Normalizes a dotted numeric id by parsing each part as an int, which drops leading
        /// zeros: "01.002" gives "1.2". A part that is not a number throws FormatException, and a
        /// null id throws when Split is called.
        /// </summary>
        private static string parseFileID(string fileID)
        {
            StringBuilder stringBuilder = new StringBuilder();
            string[] array = fileID.Split(new char[]
            {
                '.'
            });
            for (int i = 0; i < array.Length; i++)
            {
                stringBuilder.Append(int.Parse(array[i]).ToString());
                if (i < array.Length - 1)
                {
                    stringBuilder.Append(".");
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Reads forward to the first SystemConfigurationFile start element and returns "n1" when
        /// it is found. If there is none, the reader is consumed to the end and "" is returned.
        /// Both assignments inside set the same value.
        /// </summary>
        public string GetLoaderConfigFileVersion(XmlReader reader)
        {
            string versionOfFile = "";

            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    if (reader.LocalName == _SystemConfigFile)
                    {
                        versionOfFile = _XmlFormatVersionNamespace;
                        if (!string.IsNullOrEmpty(reader.GetAttribute("n1:xmlns")))
                            versionOfFile = _XmlFormatVersionNamespace;
                        break;
                    }
                }
            }
            return versionOfFile;
        }

        public DeviceStructure GetConfigDataFromLoaderFile(XmlReader reader, string version)
        {
            return ParseDeviceNode(reader, version);
        }

        /// <summary>
        /// Builds one DeviceStructure from the reader's current position to its end. The first
        /// Device element fills this structure's slot and id; every later Device start element is
        /// handed, as its own subtree, to a recursive call and added as a sub-device. CfgFile
        /// entries go to the most recent ConfigurationSlot, and files seen before any slot are
        /// dropped.
        /// </summary>
        public DeviceStructure ParseDeviceNode(XmlReader reader, string version)
        {
            DeviceStructure ds = new DeviceStructure();
            LoaderConfigWrapper configObject = null;
            bool isDevice = false;
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    switch (reader.LocalName)
                    {
                        case _DeviceNode:
                            if (isDevice)
                            {
                                // The recursive call reads only this element's subtree, so the
                                // elements after it go back to the parent.
                                XmlReader subReader = reader.ReadSubtree();
                                ds.SubDevices.Add(ParseDeviceNode(subReader, version));
                                subReader.Close();
                            }
                            else
                            {
                                isDevice = true;
                                ds.Slot = reader.GetAttribute(_DeviceNodeAttribute_DeviceSlot);
                                ds.DeviceID = reader.GetAttribute(_DeviceNodeAttribute_DeviceID);

                            }
                            break;
                        case _DeviceCompatibilityData:
                            // Moves to the text node, so the trimmed value is the element's
                            // content.
                            reader.Read();
                            ds.CompatibilityData = reader.Value.Trim();
                            break;
                        case _DeviceConfigurationSlot:
                            LoaderConfigWrapper lcw = new LoaderConfigWrapper();
                            configObject = lcw;
                            ds.Configuration.Add(lcw);
                            configObject.ConfigName = reader.GetAttribute(_DeviceConfigurationSlotAttribute_SlotID);
                            break;
                        case _ConfigFile:
                            // Normalized so that ids written with leading zeros match, as
                            // parseFileID shows.
                            string fileID = parseFileID(reader.GetAttribute(_ConfigFileAttribute_FileID));
                            string fileData = "";

                            // The subtree reader keeps the search for Data inside this CfgFile.
                            // When it ends, the main reader is on the CfgFile end tag.
                            XmlReader fileReader = reader.ReadSubtree();
                            while (fileReader.Read())
                            {
                                if (fileReader.IsStartElement())
                                {
                                    if (fileReader.LocalName == _ConfigFile_Data)
                                    {
                                        fileReader.Read();
                                        fileData = fileReader.Value.Trim();
                                    }
                                }
                            }
                            if (configObject != null)
                            {
                                // Dictionary.Add throws ArgumentException if two files in one slot
                                // normalize to the same id.
                                configObject.ConfigFiles.Add(fileID, fileData);
                            }
                            break;
                    }
                }
            }

            return ds;
        }

        public CompatibilityTestResult CheckCompatibilityData(DeviceStructure data)
        {
            // The device service's first result is cast to CompatibilityTestResult.
            object[] res = systemDevice.ExecuteSynchronousDeviceService(_CheckCompatibilityData, data.CompatibilityData);
            return (CompatibilityTestResult)res[0];
        }

        public bool SetTopologyPM(DeviceStructure data)
        {
            // Passes the whole tree to LoaderSetTopology and returns its first result as a bool.
            object[] result = systemDevice.ExecuteSynchronousDeviceService(_LoaderSetTopology, data);
            return (bool)result[0];
        }
        #endregion
    }

    /// <summary>
    /// Tree of devices as laid out in the loader configuration file. Each node has a slot, an id,
    /// compatibility data, a list of configuration slots and a list of sub-devices. The strings and
    /// lists start empty, not null.
    /// </summary>
    public class DeviceStructure
    {
        private string compatData = "";
        private List<LoaderConfigWrapper> deviceConfiguration = new List<LoaderConfigWrapper>();
        private string deviceID = "";
        private string slot = "";
        private List<DeviceStructure> subDevices = new List<DeviceStructure>();

        public string Slot
        {
            set { slot = value; }
            get { return slot; }
        }

        public string DeviceID
        {
            set { deviceID = value; }
            get { return deviceID; }
        }

        public string CompatibilityData
        {
            set { compatData = value; }
            get { return compatData; }
        }

        public List<LoaderConfigWrapper> Configuration
        {
            set { deviceConfiguration = value; }
            get { return deviceConfiguration; }
        }

        public List<DeviceStructure> SubDevices
        {
            set { subDevices = value; }
            get { return subDevices; }
        }
    }

    public static class HexaTool
    {
        /// <summary>
        /// Reads two characters per byte: "0A1F" gives { 0x0A, 0x1F }. With an odd length the last
        /// character is ignored, since 5 / 2 is 2, and a pair that is not hex throws
        /// FormatException.
        /// </summary>
        public static byte[] HexaStringToByteArray(string hexaString)
        {
            int nbBytes = hexaString.Length / 2;
            byte[] bytes = new byte[nbBytes];

            for (int i = 0; i < nbBytes; ++i)
            {
                bytes[i] = byte.Parse(hexaString.Substring(i * 2, 2),global::System.Globalization.NumberStyles.AllowHexSpecifier); 
            }

            return bytes;
        }

        /// <summary>
        /// BitConverter.ToString on a one-byte array gives two uppercase hex digits with no
        /// separator, so { 0x0A, 0x1F } gives "0A1F", the inverse of HexaStringToByteArray. An
        /// empty array gives an empty string.
        /// </summary>
        public static string ByteArrayToHexaString(byte[] byteArray)
        {
            string hex = "";
            byte[] value = new byte[1];
            int size = byteArray.Length;
            for (int i = 0; i < size; i++)
            {
                value[0] = byteArray[i];
                hex += BitConverter.ToString(value);
            }
            return hex;
        }
    }
}
