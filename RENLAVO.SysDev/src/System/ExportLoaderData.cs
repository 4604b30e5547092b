/*
 * Builds the loader configuration file as XML. DoExecute asks the device for the transfer mode and
 * for a DeviceStructure tree, then writes a namespaced SystemConfigurationFile root.
 * WriteDeviceNode walks the tree recursively, emitting each Device with its compatibility data,
 * its ConfigurationSlot elements and their CfgFile entries, with sub-devices nested inside their
 * parent. The element and attribute names match those ImportLoaderData reads back, so a file
 * written here can be imported again. LoaderConfigWrapper holds one configuration slot and its
 * files.
 */
using System;
using System.Text;
using System.Xml;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using System.Collections.Generic;
using ArchitectureLayer.Architecture.Attributes;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Export Loader service :build the xml buffer that represents the configuration of the loader.
    /// </summary>
    [DefaultService(true)]
    public class ExportLoaderData : SynchronousService
    {
        #region Constants
        /// <summary>
        /// Service identifier.
        /// </summary>
        private const String _ServiceID = "ExportLoaderData";

        private const string _SubDevice_ExportLoaderData = "ExportDeviceLoaderData";
        /// <summary>
        /// Device service whose first result is the transfer mode.
        /// </summary>
        private const string _Device_GetProtocolID = "LoaderGetProtocolID";
        /// <summary>
        /// Device service whose first result is the DeviceStructure tree to export.
        /// </summary>
        private const string _GetExportData = "GetDataToExport";

        #endregion

        #region Attributes
        private readonly IDeviceBrick systemDevice;
        #endregion

        #region Loader config file constants
        /// <summary>
        /// Namespace URI of the root element, also used in its schemaLocation attribute.
        /// </summary>
        protected const string _XmlFormatVersion = "http://schemas.vendor.example/ML/configuration/1.0";
        protected const string _XmlFormatVersionNamespace = "n1";
        private const string _SystemConfigFile = "SystemConfigurationFile";
        private const string _SystemConfigFileAttribute_TransferMode = "SystemCfgTransferMode";
        private const string _SystemConfigFileComment = "SystemConfigurationFilecomment";
        private const string _DeviceNode = "Device";
        private const string _DeviceNodeAttribute_DeviceSlot = "DeviceSlot";
        private const string _DeviceNodeAttribute_DeviceID = "DeviceID";
        private const string _DeviceCompatibilityData = "DeviceCompatibilityData";
        private const string _DeviceConfigurationSlot = "ConfigurationSlot";
        private const string _DeviceConfigurationSlotAttribute_SlotID = "ConfigurationSlotID";
        private const string _ConfigFile = "CfgFile";
        private const string _ConfigFileAttribute_DataSize = "DataSize";
        private const string _ConfigFileAttribute_FileID = "CfgFileID";
        private const string _ConfigFile_Data = "Data";
        #endregion

        #region Constructor
        /// <summary>
        ///  Constructor.
        /// </summary>
        /// <param name="serviceOwner">Architecture element owning the service.</param>
        public ExportLoaderData(IArchitectureElement serviceOwner)
            : base(_ServiceID, (IServiceOwner)serviceOwner)
        {
            this.systemDevice = (IDeviceBrick)serviceOwner;
        }
        #endregion

        #region Class methods
        protected override object[] DoExecute(params object[] arguments)
        {
            // Nothing below changes it, so the returned flag is true whenever DoExecute returns.
            bool success = true;

            //Build buffer & writer xml
            //The buffer will be filled with the loader configuration (xml format).
            StringBuilder buffer = new StringBuilder();
            XmlWriter outputWriter = Tools.Xml.Writing.CreateXmlWriter(false, true, buffer);

            //Get transfert mode
            object[] result = this.systemDevice.ExecuteSynchronousDeviceService(_Device_GetProtocolID);
            // result[0] as string gives null when the first result is not a string.
            WriteConfigFileHeader(outputWriter, _XmlFormatVersion, (result[0] as string));


            //Get Device structure (based on the PM)
            DeviceStructure ds = (DeviceStructure)systemDevice.ExecuteSynchronousDeviceService(_GetExportData)[0];
            WriteDeviceNode(outputWriter, _XmlFormatVersion, ds);

            Tools.Xml.Writing.CloseBuffer(outputWriter);
            // Returns the flag and the whole document as a string: the pair that
            // Export.EncodeResult reads at indexes 0 and 1.
            return new object[] { success, (buffer.ToString()) };
        }

        /// <summary>
        /// Starts the document and opens the root element with prefix n1 bound to the format
        /// namespace, then writes the transfer mode and an xsi:schemaLocation attribute pointing at
        /// LoaderConfig.xsd. The root is left open so the device node is written inside it.
        /// </summary>
        protected void WriteConfigFileHeader(XmlWriter writer, String version, String transfertMode)
        {
            global::System.Diagnostics.Debug.Assert(writer != null);
            global::System.Diagnostics.Debug.Assert(version != null);
            writer.WriteStartDocument();
            writer.WriteStartElement(_XmlFormatVersionNamespace, _SystemConfigFile, _XmlFormatVersion);

            switch (version)
            {
                case "n1":
                    break;

                default:
                    break;
            }

            writer.WriteAttributeString(_SystemConfigFileAttribute_TransferMode, transfertMode);
            writer.WriteAttributeString("xsi", "schemaLocation", "http://www.w3.org/2001/XMLSchema-instance", "http://schemas.vendor.example/ML/configuration/1.0 LoaderConfig.xsd");

        }

        /// <summary>
        /// Writes the comment as a SystemConfigurationFilecomment element at the writer's current
        /// position.
        /// </summary>
        protected void WriteConfigFileComment(XmlWriter writer, String version, String comment)
        {
            switch (version)
            {
                case _XmlFormatVersion:
                    break;

                default:
                    break;
            }
            writer.WriteElementString(_SystemConfigFileComment, comment);
        }

        /// <summary>
        /// Writes one Device element and, by recursion, its whole subtree. Compatibility data comes
        /// first, then one ConfigurationSlot per LoaderConfigWrapper with a CfgFile for each entry,
        /// then each sub-device as a nested Device, and finally the closing tag for the element
        /// opened by StartWritingDeviceNode. For example, a device with one slot holding two files
        /// and one sub-device gives Device containing DeviceCompatibilityData, one
        /// ConfigurationSlot with two CfgFile children, and one inner Device.
        /// </summary>
        protected void WriteDeviceNode(XmlWriter writer, String version, DeviceStructure ds)
        {
            StartWritingDeviceNode(writer, _XmlFormatVersion, ds);
            WriteCompatibilityData(writer, _XmlFormatVersion, ds.CompatibilityData);

            foreach (LoaderConfigWrapper lcw in ds.Configuration)
            {
                StartWritingConfigNode(writer, _XmlFormatVersion, lcw.ConfigName);
                foreach (KeyValuePair<string, string> pair in lcw.ConfigFiles)
                {
                    WriteFileNode(writer, _XmlFormatVersion, pair.Key, pair.Value);
                }
                // Closes the ConfigurationSlot opened by StartWritingConfigNode.
                writer.WriteEndElement();
            }

            foreach (DeviceStructure subDs in ds.SubDevices)
            {
                WriteDeviceNode(writer, _XmlFormatVersion, subDs);
            }
            writer.WriteEndElement();

        }

        /// <summary>
        /// Opens the Device element with its slot and id attributes, and leaves it open for
        /// WriteDeviceNode to fill and close.
        /// </summary>
        protected void StartWritingDeviceNode(XmlWriter writer, String version, DeviceStructure ds)
        {
            switch (version)
            {
                case _XmlFormatVersion:
                    break;

                default:
                    break;
            }
            writer.WriteStartElement(_DeviceNode);
            writer.WriteAttributeString(_DeviceNodeAttribute_DeviceSlot, ds.Slot);
            writer.WriteAttributeString(_DeviceNodeAttribute_DeviceID, ds.DeviceID);
        }

        protected void WriteCompatibilityData(XmlWriter writer, String version, String compatData)
        {
            switch (version)
            {
                case _XmlFormatVersion:
                    break;

                default:
                    break;
            }
            writer.WriteElementString(_DeviceCompatibilityData, compatData);
        }

        /// <summary>
        /// Opens a ConfigurationSlot element. The caller writes its files and closes it.
        /// </summary>
        protected void StartWritingConfigNode(XmlWriter writer, String version, String confId)
        {
            switch (version)
            {
                case _XmlFormatVersion:
                    break;

                default:
                    break;
            }

            writer.WriteStartElement(_DeviceConfigurationSlot);
            writer.WriteAttributeString(_DeviceConfigurationSlotAttribute_SlotID, confId);


        }

        

        /// <summary>
        /// Writes a complete CfgFile element. DataSize is the character count of the data string,
        /// so "0A1F" gives DataSize="4", and the data itself goes in a Data child element.
        /// </summary>
        protected void WriteFileNode(XmlWriter writer, String version, String fileId, String fileData)
        {
            switch (version)
            {
                case _XmlFormatVersion:
                    break;

                default:
                    break;
            }
            writer.WriteStartElement(_ConfigFile);
            writer.WriteAttributeString(_ConfigFileAttribute_DataSize, fileData.Length.ToString());
            writer.WriteAttributeString(_ConfigFileAttribute_FileID, fileId);

            writer.WriteElementString(_ConfigFile_Data, fileData);

            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// One configuration slot: its name, written as ConfigurationSlotID, and its files keyed by
    /// file ID with their data as text. Both start as empty values, and the setters accept null.
    /// </summary>
    public class LoaderConfigWrapper
    {
        
        private string configName = "";
        private Dictionary<string, string> configFiles = new Dictionary<string, string>();

        public string ConfigName
        {
            set { configName = value; }
            get { return configName; }
        }

        public Dictionary<string, string> ConfigFiles
        {
            set { configFiles = value; }
            get { return configFiles; }
        }
    }
}
