using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;

namespace RENLAVO.SysDev.Device {

	/// <summary>
	/// Provides a service to import data in a xml doc.
	/// </summary>
	[DefaultServiceAttribute(true)]
	public class ImportDeviceLoaderData : SynchronousService {
		/// <summary>
		/// Sub-devices are asked to run the service with this same id, so the import recurses down
		/// the device tree.
		/// </summary>
		public const string _ServiceId = "ImportDeviceLoaderData";

		const string _SystemConfigFile = "SystemConfigurationFile";
		const string _SystemConfigFileAttribute_TransferMode = "SystemCfgTransferMode";
		const string _SystemConfigFileAttribute_ProductFamilly = "SystemCfgProductID";
		const string _SystemConfigFileComment = "SystemConfigurationFilecomment";

		const string _DeviceNode = "Device";
		const string _DeviceNodeAttribute_DeviceSlot = "DeviceSlot";
		const string _DeviceNodeAttribute_DeviceID = "DeviceID";

		const string _DeviceCompatibilityData = "DeviceCompatibilityData";

		const string _DeviceConfigurationSlot = "ConfigurationSlot";
		const string _DeviceConfigurationSlotAttribute_SlotID = "ConfigurationSlotID";

		const string _ConfigFile = "CfgFile";
		const string _ConfigFileAttribute_DataSize = "DataSize";
		const string _ConfigFileAttribute_FileID = "CfgFileID";
		const string _ConfigFile_Data = "Data";

		private RENLAVO.SysDev.Architecture.IDeviceBrick deviceBrick;

		/// <summary>
		/// Creates a new instance of <see cref="ImportDeviceLoaderData"/>
		/// </summary>
		/// <param name="serviceOwner">The owner of the new instance.</param>
		public ImportDeviceLoaderData(IArchitectureElement serviceOwner) : base(_ServiceId, (IServiceOwner)serviceOwner) {
			deviceBrick = (RENLAVO.SysDev.Architecture.IDeviceBrick)serviceOwner;
		}

		/// <summary>
		/// Executes the service.
		/// </summary>
		/// <param name="arguments">Arguments
		/// <list type="number">
		/// <item><description><see cref="XmlReader"/> in the right position to import data.(The reader must be positioned on the device node and will stop after the node). It is a subtree reader</description></item>
		/// </list>
		/// </param>
		/// <returns>
		/// <list type="number">
		/// <item><description>Import result</description></item>
		/// </list>
		/// </returns>
		protected override object[] DoExecute(params object[] arguments){
			XmlReader reader = (XmlReader)arguments [0];

			bool importResult = true;

			// The reader is a subtree reader, so this loop stops at the end of the device node it
			// was given.
			while (reader.Read()) {
				if (reader.IsStartElement()){

					// The subtree's own Device element, at depth 0, is this device; only nested ones
					// are sub-devices.
					if (reader.Name == _DeviceNode && !reader.IsEmptyElement && reader.Depth > 0){

						RENLAVO.SysDev.Architecture.IDeviceBrick subDevice = findDeviceToConfigure(reader);
						XmlReader subtreeReader = reader.ReadSubtree();

						if (subDevice != null) {
							// ReadSubtree limits the sub-device to its own Device element. Because
							// of &&, once a result is false the remaining sub-devices are not
							// called.
							importResult = importResult && CallImportDeviceLoaderDataOnSubDevice(subDevice, subtreeReader);
						}
						// Closing the subtree reader leaves the reader on the Device end element, so
						// nested slots are not applied to this device.
						subtreeReader.Close();

					}
					else if (reader.Name == _DeviceConfigurationSlot && !reader.IsEmptyElement){
						// Each non-empty ConfigurationSlot element is handed to the overridable
						// configuration step.
						importResult = GetDataAndConfigureDevice(reader) && importResult;
					}
				}
			}

			return new object[]{importResult};
		}


		bool CallImportDeviceLoaderDataOnSubDevice(RENLAVO.SysDev.Architecture.IDeviceBrick deviceBrick, params object[] arguments) {

			// The sub-device's service must return a bool as its first result, or the cast throws.
			object[] invokeSyncResult = deviceBrick.ExecuteSynchronousDeviceService(_ServiceId, arguments);

			return (bool)invokeSyncResult[0];
		}

		/// <summary>
		/// Device id and slot must both match, and the first match wins. Returns null when no
		/// sub-device matches.
		/// </summary>
		RENLAVO.SysDev.Architecture.IDeviceBrick findDeviceToConfigure(XmlReader reader){
			RENLAVO.SysDev.Architecture.IDeviceBrick subDevice = null;

			string did = reader.GetAttribute (_DeviceNodeAttribute_DeviceID);
			string dslot = reader.GetAttribute (_DeviceNodeAttribute_DeviceSlot);

			foreach (var deviceElement in deviceBrick.SubDevices.Values) {
				if ((deviceElement.DeviceId != did) || (deviceElement.SlotId != dslot))
					continue;
				subDevice = deviceElement;
				break;
			}

			return subDevice;
		}

	    //!Version override this method !
		protected virtual bool GetDataAndConfigureDevice(XmlReader reader){

			return true;
		}

	}

	/// <summary>
	/// Provides a service to export data in a xml doc.
	/// </summary>
	[DefaultServiceAttribute(true)]
	public class ExportDeviceLoaderData : SynchronousService {
		const string _ServiceId = "ExportDeviceLoaderData";

		const string _ServiceId_GetDeviceConfiguration = "LoaderGetDeviceConfiguration";
		const string _ServiceId_GetDeviceIdentification = "LoaderGetDeviceIdentification";

		protected const string _XmlFormatVersion = "http://schemas.vendor.example/ML/configuration/1.0";
		protected const string _XmlFormatVersionNamespace = "V1";

		const string _DeviceNode = "Device";
		const string _DeviceNodeAttribute_DeviceSlot = "DeviceSlot";
		const string _DeviceNodeAttribute_DeviceID = "DeviceID";

		const string _DeviceCompatibilityData = "DeviceCompatibilityData";

		const string _DeviceConfigurationSlot = "ConfigurationSlot";
		const string _DeviceConfigurationSlotAttribute_SlotID = "ConfigurationSlotID";

		const string _ConfigFile = "CfgFile";
		const string _ConfigFileAttribute_DataSize = "DataSize";
		const string _ConfigFileAttribute_FileID = "CfgFileID";
		const string _ConfigFile_Data = "Data";

		private RENLAVO.SysDev.Architecture.IDeviceBrick deviceBrick;

		/// <summary>
		/// Creates a new instance of <see cref="ExportDeviceLoaderData"/>
		/// </summary>
		/// <param name="serviceOwner">The owner of the new instance.</param>
		public ExportDeviceLoaderData(IArchitectureElement serviceOwner) : base(_ServiceId, (IServiceOwner)serviceOwner) {
			deviceBrick = (RENLAVO.SysDev.Architecture.IDeviceBrick)serviceOwner;
		}

		/// <summary>
		/// Executes the service.
		/// </summary>
		/// <param name="arguments">Arguments
		/// <list type="number">
		/// <item><description><see cref="XmlWriter"/> to export to.</description></item>
		/// <item><description>Compatibility data written for the device.</description></item>
		/// </list>
		/// </param>
		/// <returns>
		/// <list type="number">
		/// <item><description>Export result</description></item>
		/// </list>
		/// </returns>
		protected override object[] DoExecute(params object[] arguments){
			XmlWriter writer = (XmlWriter)arguments[0];

			bool exportResult = true;

			//First write information concerning the specific device
			// Device serviceType is : ExportDeviceLoaderData

			string versionKey = (string)arguments [1];

			// The configuration service must return a list of LoaderConfigWrapper as its first
			// result.
			List<LoaderConfigWrapper> configurations = (List<LoaderConfigWrapper>)deviceBrick.ExecuteSynchronousDeviceService(_ServiceId_GetDeviceConfiguration, new object[]{})[0];

			// Opens the Device element; slots and files nest inside it until it is closed after
			// the sub-devices run.
			StartWritingDeviceNode(writer, _XmlFormatVersion);

			WriteCompatibilityData(writer, _XmlFormatVersion, versionKey);

			//iterate over config slots with data...
			foreach (LoaderConfigWrapper configuration in configurations) {
				StartWritingConfigNode(writer, _XmlFormatVersion, configuration.ConfigName);
				foreach (KeyValuePair<string, string> configFile in configuration.ConfigFiles) {
					WriteFileNode(writer, _XmlFormatVersion, configFile.Key, configFile.Value);
				}
				// Closes the ConfigurationSlot element opened by StartWritingConfigNode.
				writer.WriteEndElement();
			}


			foreach (var deviceElement in deviceBrick.SubDevices.Values) {

				object[] invokeSyncResult = deviceElement.ExecuteSynchronousDeviceService(_ServiceId, new object[]{writer, versionKey});

				// Because of &&, once a result is false the remaining sub-devices are not asked to
				// export.
				exportResult = exportResult && (bool)invokeSyncResult[0];
			}

			writer.WriteEndElement();

			return new object[]{exportResult};
		}

		protected void StartWritingDeviceNode(XmlWriter writer, string version){
			// No version-specific output yet; every version writes the same element.
			switch(version){

			case _XmlFormatVersion:{
					break;
				}
			}



			writer.WriteStartElement(_DeviceNode);

			object[] invokeSyncResult = deviceBrick.ExecuteSynchronousDeviceService(_ServiceId_GetDeviceIdentification, new object[]{});

			// The identification service returns the device id at index 0 and the slot at index 1.
			writer.WriteAttributeString(_DeviceNodeAttribute_DeviceID, (string)invokeSyncResult[0]);
			writer.WriteAttributeString(_DeviceNodeAttribute_DeviceSlot, (string)invokeSyncResult[1]);
		}

		protected void WriteCompatibilityData(XmlWriter writer, string version, string compatData){
			switch(version){

			case _XmlFormatVersion:{
					break;
				}
			}

			writer.WriteElementString(_DeviceCompatibilityData, compatData);
		}

		protected void StartWritingConfigNode(XmlWriter writer, string version, string confId){
			switch(version){

			case _XmlFormatVersion:{
					break;
				}
			}

			writer.WriteStartElement(_DeviceConfigurationSlot);
			writer.WriteAttributeString(_DeviceConfigurationSlotAttribute_SlotID, confId);
		}

		protected void WriteFileNode(XmlWriter writer, string version, string fileId, string fileData){
			// Each dot-separated part is padded to three digits, so "1.12" becomes "001.012". A
			// non-numeric part makes int.Parse throw FormatException.
			string[] fileIdTableParts = fileId.Split('.');

			StringBuilder sb = new StringBuilder();

			//Convert carFileID from xx to xxx
			for(int i = 0 ; i < fileIdTableParts.Length ; i++){
				sb.Append(int.Parse(fileIdTableParts[i]).ToString("000"));//convert here the parameter

				if(i < fileIdTableParts.Length-1)
					sb.Append(".");
			}

			switch(version){

			case _XmlFormatVersion:{
					break;
				}
			}

			writer.WriteStartElement(_ConfigFile);
			writer.WriteAttributeString(_ConfigFileAttribute_FileID, sb.ToString());
			// DataSize is the character length of the data string, not a byte count.
			writer.WriteAttributeString(_ConfigFileAttribute_DataSize, fileData.Length.ToString());//write here the parameter size
			writer.WriteElementString(_ConfigFile_Data, fileData);// file data 0x0123 0x3adf...
			writer.WriteEndElement();
		}
	}
}
