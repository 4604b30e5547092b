// Standard
using System.IO;
using System.Xml;

// Architecture
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;

namespace DefaultServiceCANopen
{
    /// <summary>
    /// Synchronous service that returns the EDS file path for its owning device. The path comes
    /// from the device's own configuration XML or, failing that, from the first sub-device able to
    /// supply one.
    /// </summary>
    public class DeviceDefaultEDSProvider : SynchronousService
    {
        private const string CONFIG_FILE_PATH = "./EDSProviderConfiguration.xml";
        private const string SERVICE_ID = "EDSFileProvider";
        private DeviceBrick deviceOwner;

        public DeviceDefaultEDSProvider(IServiceOwner serviceOwner)
            :   base(SERVICE_ID, serviceOwner)
        {
            // The owner must be a DeviceBrick; any other owner makes this cast throw when the
            // service is constructed.
            this.deviceOwner = (DeviceBrick)serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            object[] ret = null;

            XmlReader readerEDS = null;
            try
            {
                string dataFilePath = this.kernel.GetFullAbsoluteDataPath(this.deviceOwner, CONFIG_FILE_PATH);
                bool dataExists = false;

                // When the data folder is zipped, the file lives inside the archive, so existence
                // is checked through the files manager rather than on disk.
                if (this.kernel.FilesManager.DataFolderZipped)
                {
                    dataExists = this.kernel.FilesManager.IsFileExist(dataFilePath);
                }
                else
                {
                    dataExists = File.Exists(dataFilePath);
                }

                // if they exist, we send the paths
                if (dataExists)
                {
                    readerEDS = Tools.Xml.Reading.CreateXmlReaderFromFile(this.kernel.FilesManager, dataFilePath, true, true);
                    // Reads the EDSFilePath attribute of the first EDSProviderServiceConfig
                    // element; that path is relative and is resolved against the device's data
                    // folder, as the configuration file was.
                    readerEDS.ReadToFollowing("EDSProviderServiceConfig");
                    string specificPart = readerEDS.GetAttribute("EDSFilePath");
                    string edsFilePath = this.kernel.GetFullAbsoluteDataPath(deviceOwner, specificPart);
                    readerEDS.Close();

                    ret = new object[] { edsFilePath };
                }
                else
                {
                    // Without a local configuration, sub-devices are asked in dictionary order,
                    // and the first one answering with exactly one element wins; if none does,
                    // null is returned.
                    foreach (IDeviceBrick subDevice  in this.deviceOwner.SubDevices.Values)
                    {
                        if (subDevice.SynchronousServiceExists(DeviceDefaultEDSProvider.SERVICE_ID))
                        {
                            object[] subResult = subDevice.ExecuteSynchronousDeviceService(DeviceDefaultEDSProvider.SERVICE_ID);
                            if (subResult != null && subResult.Length == 1)
                            {
                                ret = subResult;
                                break;
                            }
                        }
                    }
                }

            }
            finally
            {
                if (readerEDS != null)
                {
                    readerEDS.Close();
                }
            }

            return ret;
        }
    }
}
