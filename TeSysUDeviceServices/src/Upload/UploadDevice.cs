using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Threading;
using System.Globalization;

using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Architecture;

using RENLAVO.DefaultServicesModbus.Common;
using RENLAVO.ProtMgr.Architecture;

using TeSysUSystemServices.Common;

using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;

using TeSysUResources.Properties;

namespace TeSysUDeviceServices.Upload
{
    /// <summary>
    /// Service allowing to upload a device.
    /// </summary>
    [DefaultService(true)]
    public class UploadDevice : CommonSyncMBService
    {
        #region Variables

        // id of the service.
        private const string UPLOAD_DEVICE_SERVICE_ID = "UploadDevice";

        // name of the tag attribute.
        private const string TITLE_ATTRIBUTE_NAME = "title";

        // name of the percent attribute.
        private const string PERCENT_ATTRIBUTE_NAME = "percent";

        // time out in ms.
        private const int TIME_OUT = 30000;

        // id of Modbus SL protocol.
        private const string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";

        // name of the group holding the parameters to upload.
        private const string TO_UPLOAD_GROUP = "ModbusSL_UploadDevice";

        // name of the value attribute.
        private const string VALUE_ATTRIBUTE = "Value";

        // id of the connect service.
        private const string CONNECT_SERVICE_ID = "Connect";

        // path of the editing mode attribute.
        private const string EDITING_MODE_ATTRIBUTE = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#EditingMode";

        /// <summary>
        /// Event : reading progress
        /// </summary>
        private const string ON_PROGRESS = "OnProgress";
       
        /// <summary>
        /// Gets the progress title for the current language.
        /// </summary>
        protected static string progressTitle;

        /// <summary>
        /// XML element.
        /// </summary>
        private XmlElement onProgressElement;

        /// <summary>
        /// XML document containing the reading progress.
        /// </summary>
        private XmlDocument progressDocument;

        /// <summary>
        /// Index.
        /// </summary>
        private ushort i;
      
        /// <summary>
        /// Device brick.
        /// </summary>
        private IDeviceBrick deviceBrick;
        /// <summary>
        /// Same object as deviceBrick; kept readonly so the protocol and parameter ports used
        /// during the upload never change after construction.
        /// </summary>
        private readonly IDeviceBrick deviceToUpload;
        // connection id.
        private string connectionId;
        private readonly IProtocolsManagerPort protocolsManager;

        /// <summary>
        /// Indicate if the configuration tool is in online mode or in parameter edition.
        /// </summary>
        private IAttribute editingMode;
        #endregion

        #region Start/Stop background service

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="serviceOwner">Brick</param>
        public UploadDevice(IDeviceBrick serviceOwner)
            :base(UPLOAD_DEVICE_SERVICE_ID, serviceOwner)
        {
            // Both fields hold the owner; deviceBrick is not read anywhere in this class.
            this.deviceBrick = serviceOwner;
            this.deviceToUpload = serviceOwner;
            this.protocolsManager = this.deviceToUpload.ProtocolsManager;

            // The progress XML must exist before any NotifyProgress call, which writes into its
            // attributes without creating them.
            this.CreateProgress();
            // Progress counter shared by every group read in one upload; it is not reset between
            // executions.
            this.i = 0;

            // Looked up once with the UI culture current at construction; a later language change
            // does not update it, and the static is overwritten by each new instance.
            UploadDevice.progressTitle = TeSysUResources.Properties.Resources.ResourceManager.GetString(
                "PROGRESS_TRANSFD2PC", Thread.CurrentThread.CurrentUICulture);
        }

        /// <summary>
        /// Executes the service.
        /// </summary>
        /// <param name="arguments">arguments.</param>
        /// <returns>below the returned values.
        /// <list type="number">
        /// <item>
        /// True if the service succeeded otherwise False
        /// </item>
        /// </list>
        /// </returns>
        protected override object[] DoExecute(params object[] arguments)
        {           
            // Loads the transfer configuration whose littleEndian and blockSize settings the reads
            // below depend on.
            this.ReadTransferConfig(this.kernel);

            bool result = true;

            // connect to the device.
            this.Connect();

            // Editing mode is switched off only when the shared device brick is set; otherwise
            // editingMode stays as before and is not touched.
            if (TeSysUParametersManagerServices.s_deviceBrick != null)
            {
                this.editingMode = ((DeviceBrick)TeSysUParametersManagerServices.s_deviceBrick).extraDataParametersManager.GetAttribute(EDITING_MODE_ATTRIBUTE);
                // Editing mode is turned off for the whole upload and turned back on at the end of
                // this method.
                this.editingMode.ChangeFrom(this, false);
            }

            // A null id means Connect got no result, so nothing is read and false is returned.
            if (this.connectionId != null)
            {
                IParametersManagerPort pm = this.deviceToUpload.ParametersManager;
                IList<IModel> models = pm.GetModels();

                foreach (IModel model in models)
                {
                    // Only models that define this group are uploaded; the others are skipped.
                    IGroup rootGroup = model.GetGroup(TO_UPLOAD_GROUP);

                    if (rootGroup != null)
                    {
                        bool res = this.LaunchUpload(rootGroup);

                        if (!res)
                        {
                            // disconnect.
                            this.Disconnect();

                            // Editing mode is turned back on before this early return.
                            if (this.editingMode != null)
                            {
                                this.editingMode.ChangeFrom(this, true);
                            }

                            return new object[] { false };
                        }

                        // res is always true here, so result is unchanged; failure leaves only
                        // through the early return.
                        result &= res;
                    }
                }

                // disconnect.
                this.Disconnect();
            }

            // Turns editing mode back on after a complete pass, whether or not a connection was
            // made.
            if (this.editingMode != null)
            {
                this.editingMode.ChangeFrom(this, true);
            }

            return new object[] { result && this.connectionId != null };
        }

        /// <summary>
        /// Connects to the device.
        /// </summary>
        private void Connect()
        {
            object[] result = null;

            string protocol = this.protocolsManager.GetWorkingPhysicalProtocol();

            // On Modbus serial line the user's configured address is used; any other protocol
            // connects with the fixed address 0xF8.
            if (protocol == MODBUS_SL_ID)
            {
                object[] connectionInfo = this.protocolsManager.GetUserConnectionInfoAsObjects();
                // Assumes the first connection info item is boxed as a byte; any other type throws
                // InvalidCastException.
                result = this.protocolsManager.Connect((byte)connectionInfo[0], TIME_OUT);
            }
            else
            {
                result = this.protocolsManager.Connect((byte)0xF8, TIME_OUT);
            }

            if ((result != null) && (result.Length > 0))
            {
                // Only the first returned item is used as the connection id.
                this.connectionId = (string)result[0];
            }
            else
            {
                // reset connection id.
                this.connectionId = null;
            }
        }

        /// <summary>
        /// Disconnect from the device.
        /// </summary>
        private void Disconnect()
        {
            // syncRoot is static, so disconnects are serialized across all instances of this
            // service.
            lock (syncRoot)
            {
                // IsNullOrEmpty already covers the null test; an empty id is never sent to
                // Disconnect.
                if ((this.connectionId != null) && (!string.IsNullOrEmpty(this.connectionId)))
                {
                    this.protocolsManager.Disconnect(this.connectionId, TIME_OUT);
                }
            }
        }

        /// <summary>
        /// Launches an upload from the root group
        /// </summary>
        /// <param name="rootGroup">root group</param>
        /// <returns>true if upload well completed</returns>
        private bool LaunchUpload(IGroup rootGroup)
        {
            bool result = true;

            // for each parameter in the root group.
            foreach (IParameter param in rootGroup.GetParameters())
            {
                // discover link loss.
                if (this.protocolsManager.IsInTimeout())
                {
                    // A link time-out stops the upload at once; parameters not yet read keep their
                    // old values.
                    return false;
                }

                result &= this.UploadOneParameter(param);
                // total is the parameter count of the current group only, while i runs across all
                // groups, so the percent can reach 100 early; NotifyProgress caps it at 100.
                // Example: 4 parameters, i = 2 gives 50.
                NotifyProgress(progressTitle, (uint)rootGroup.GetParameters().Count, this.i++);
            }

            // for each group in the root group.
            foreach (IGroup group in rootGroup.GetSubgroups())
            {
                // Subgroups are walked depth first after the group's own parameters.
                result &= this.LaunchUpload(group);
            }
            // Per-parameter failures and time-outs in subgroups are gathered in result and
            // returned.
            return result;
        }

        /// <summary>
        /// Upload the attribute value from the device.
        /// </summary>
        /// <param name="param">param corresponding to the attribute.</param>
        /// <returns>true if the upload is well completed.</returns>
        private bool UploadOneParameter(IParameter param)
        {
            bool result = false;

            IAttribute mbAddressAttribute = param.GetAttribute("mbAddress");
            string mbAddressString = mbAddressAttribute.AsString();
            // Throws if mbAddress is missing or not a decimal from 0 to 65535.
            ushort mbAddress = ushort.Parse(mbAddressString, CultureInfo.InvariantCulture);

            IAttribute valueAttribute = param.GetAttribute(VALUE_ATTRIBUTE);
            IDataType dataType = valueAttribute.DataType;

            // Size is counted in 16-bit registers: two for 32-bit integer types, one for
            // everything else.
            ushort size = 1;
            if ((dataType.GetType() == typeof(UInt32Type)) ||
                 (dataType.GetType() == typeof(Int32Type)))
            {
                size = 2;
            }

            // read
            string value = null;
            
            // If the lock is not obtained, value stays null and the parameter keeps its previous
            // value.
            if (this.protocolsManager.LockProtocol())
            {
                // The lock is released only if the read returns; an exception leaves the protocol
                // locked.
                value = ReadAsHexString(this.protocolsManager, this.connectionId, mbAddress, size, this.transferConfiguration.littleEndian, this.transferConfiguration.blockSize);
                this.protocolsManager.ReleaseProtocolLock();
            }

            // A null value means the read failed; the attribute keeps its previous value.
            if (value != null)
            {
                result = true;

                // remove leading zero (not relevant)
                if ((value = value.TrimStart('0')) == "") value = "0";

                // changes to value.
                value = value.ToLower(CultureInfo.InvariantCulture);
                // Example: a read of "002A" is written as "2a"; "0000" becomes "0".
                valueAttribute.ChangeFromHexString(this.deviceToUpload, value);
            }

            return result;
        }

        /// <summary>
        /// Notify the progress.
        /// </summary>
        /// <param name="title">service title.</param>
        /// <param name="total">total.</param>
        /// <param name="current">current.</param>
        protected void NotifyProgress(string title, uint total, uint current)
        {
            // Percent from 0 to 100; a total of 0 gives 100, so there is no division by zero.
            ushort percent = 0;

            if (current >= total)
            {
                percent = 100;
            }
            else
            {
                // current * 100 is computed in uint and wraps only above about 42.9 million.
                percent = (ushort)((current * 100) / total);
            }

            this.onProgressElement.Attributes[TITLE_ATTRIBUTE_NAME].Value = title;
            this.onProgressElement.Attributes[PERCENT_ATTRIBUTE_NAME].Value = percent.ToString(CultureInfo.InvariantCulture);

            // Progress events are suppressed while the Connect service runs.
            bool isRunning = this.deviceToUpload.IsServiceRunning(CONNECT_SERVICE_ID);
            if (!isRunning)
            {
                // The same document is reused for every event; listeners receive a copy of its
                // serialized XML.
                this.kernel.ServicesManager.NotifyEvent(UploadDevice.ON_PROGRESS, this.progressDocument.InnerXml);
            }
        }

        /// <summary>
        /// Creates progress element.
        /// </summary>
        protected void CreateProgress()
        {
            this.progressDocument = new XmlDocument();
            this.onProgressElement = this.progressDocument.CreateElement(ON_PROGRESS);
            this.progressDocument.AppendChild(this.onProgressElement);

            // create & initialize title attribute.
            XmlAttribute titleAt = this.progressDocument.CreateAttribute(TITLE_ATTRIBUTE_NAME);
            // The attribute starts empty and is filled on each NotifyProgress call.
            this.onProgressElement.Attributes.Append(titleAt);
            
            // create & initialize percent attribute.
            XmlAttribute at = this.progressDocument.CreateAttribute(PERCENT_ATTRIBUTE_NAME);
            this.onProgressElement.Attributes.Append(at);
        }

        #endregion

        #region Attributes
        /// <summary>
        /// Object used to lock the access to the instance.
        /// </summary>
        private static object syncRoot = new object();
        #endregion
    }
}
