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
    /// Returns the EDS file path for a system device, read from its own EDSProviderServiceConfig
    /// file; unlike the device-level provider, it has no fallback to sub-devices.
    /// </summary>
    public class SystemDefaultEDSProvider : SynchronousService
    {
        #region Fields

        private SystemDeviceBrick deviceOwner;

        #endregion

        #region Constructors

        public SystemDefaultEDSProvider(IServiceOwner serviceOwner)
            : base("SystemEDSFileProvider", serviceOwner)
        {
        }
        #endregion

        #region Synchronous Methods

        protected  override object[] DoExecute(params object[] arguments)
        {
            object[] ret = null;
            
            XmlReader readerEDS = null;
            try
            {
                // The owner is cast on each call rather than in the constructor; it must be a
                // SystemDeviceBrick, or the cast throws.
                this.deviceOwner = (SystemDeviceBrick)this.owner;

                string dataFilePath = this.kernel.GetFullAbsoluteDataPath(deviceOwner, "./EDSProviderConfiguration.xml");

                bool dataExists = false;
                if (this.kernel.FilesManager.DataFolderZipped)
                {
                    dataExists = this.kernel.FilesManager.IsFileExist(dataFilePath);
                }
                else
                {
                    dataExists = File.Exists(dataFilePath);
                }
                // Existence is only asserted in debug builds; in release, execution goes on to the
                // read whether or not the file exists.
                System.Diagnostics.Debug.Assert(dataExists);
                

                readerEDS = Tools.Xml.Reading.CreateXmlReaderFromFile(this.kernel.FilesManager, dataFilePath, true, true);
                readerEDS.ReadToFollowing("EDSProviderServiceConfig");
                // The attribute holds a path relative to the owner's data folder, resolved below
                // the same way as the configuration file path.
                string specificPart = readerEDS.GetAttribute("EDSFilePath");
                readerEDS.Close();

                string edsFilePath = this.kernel.GetFullAbsoluteDataPath(deviceOwner, specificPart);
                // Callers receive a one-element array holding the absolute EDS path.
                ret = new object[] { edsFilePath };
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

        #endregion
    }
}
