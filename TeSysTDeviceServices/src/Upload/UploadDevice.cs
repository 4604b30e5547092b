/*
 * Reads every parameter in each model's "ModbusSL_UploadDevice" group from the connected device
 * over Modbus and stores each value back into its parameter. DoExecute loads the transfer
 * settings, opens a connection, turns editing off, walks each group tree through LaunchUpload and
 * UploadOneParameter, then disconnects and turns editing back on. Reads happen one parameter at a
 * time under the protocol lock. Progress is reported as an "OnProgress" XML event built once by
 * CreateProgress and rewritten by NotifyProgress after each parameter.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.DefaultServicesModbus.Common;

using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using TeSysTUtilities;
using System.Threading;
using System.Globalization;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;

namespace TeSysTDeviceServices.Upload
{
    [DefaultServiceAttribute(true)]
    public class UploadDevice : CommonSyncMBService
    {
        private const string UPLOAD_DEVICE_SERVICE_ID = "UploadDevice";
        /// <summary>
        /// Static, so every instance shares the localized title that the most recent constructor
        /// loaded.
        /// </summary>
        protected static string progressTitle;
        private XmlElement onProgressElement;
        private XmlDocument progressDocument;
        private const string TITLE_ATTRIBUTE_NAME = "title";
        private const string PERCENT_ATTRIBUTE_NAME = "percent";

        private static readonly object syncRoot = new object();
        /// <summary>
        /// Running count of parameters visited across the whole upload, passed as the current
        /// position to NotifyProgress; it is set to zero only in the constructor.
        /// </summary>
        private ushort i;
        private readonly IDeviceBrick deviceToUpload;
        private string connectionId;
        private readonly IProtocolsManagerPort protocolsManager;
        private const int TIME_OUT = 30000;
        private const string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        private const string HIDDENPROPERTYNAME = "Hidden";
        private const string READONLYPROPERTYNAME = "ReadOnly";
        private bool isExpantionPresent;

        private IAttribute editingMode;

        public UploadDevice(IDeviceBrick serviceOwner) : base(UPLOAD_DEVICE_SERVICE_ID, serviceOwner)
        {
            this.deviceToUpload = serviceOwner;

            this.protocolsManager = this.deviceToUpload.ProtocolsManager;

            // The progress XML must exist before any NotifyProgress call, because NotifyProgress
            // indexes its attributes by name.
            this.CreateProgress();
            this.i = 0;
            progressTitle = TeSysTResources.Properties.Resources.ResourceManager.GetString("PROGRESS_TRANSFD2PC", Thread.CurrentThread.CurrentUICulture);
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            // Must run before any read, because UploadOneParameter takes the byte order and block
            // size from the transfer configuration loaded here.
            this.ReadTransferConfig(kernel);

            this.Connect();
            // Starts true only when a connection id was obtained, so a failed connect returns
            // false without reading anything.
            bool result = this.connectionId != null;

            if (TeSysTSystemServices.Common.TeSysTParametersManagerServices.s_deviceBrick != null)
            {
                this.editingMode = TeSysTSystemServices.Common.TeSysTParametersManagerServices.s_deviceBrick.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#EditingMode");
                // Editing is switched off for the length of the upload, and only when the shared
                // device brick exists.
                this.editingMode.ChangeFrom(this, false);
            }

            if (this.connectionId != null)
            {
                IList<IModel> models = this.deviceToUpload.ParametersManager.GetModels();

                this.isExpantionPresent = this.deviceToUpload.ParentDevice.SubDevices.ContainsKey("EXPANSION");
                
                foreach (IModel model in models)
                {
                    var parent = model.GetGroup("ModbusSL_UploadDevice");
                    
                    if (parent != null)
                    {
                        // A false result here means a timeout or a failed read anywhere in the
                        // group tree, and it ends the whole upload at once.
                        bool launchUpload = this.LaunchUpload(parent);
                        if (!launchUpload)
                        {
                            this.Disconnect();
                            if (this.editingMode != null)
                            {
                                this.editingMode.ChangeFrom(this, true);
                            }
                            return new object[] { false };
                        }
                        result &= launchUpload;
                    }
                }

                this.Disconnect();
            }

            // Editing is turned back on here, and also on the early return after a timeout or a
            // failed read.
            if (this.editingMode != null)
            {
                this.editingMode.ChangeFrom(this, true);
            }
            
            return new object[] { result };
        }

        #region Bussiness methods

        private void Connect()
        {
            object[] result = null;

            // On the serial Modbus protocol, the slave address is the first user connection value
            // cast to a byte; any other protocol uses the fixed address 0xF8.
            if (this.protocolsManager.GetWorkingPhysicalProtocol() == MODBUS_SL_ID)
            {
                var userParams = this.protocolsManager.GetUserConnectionInfoAsObjects();
                result = this.protocolsManager.Connect(new object[] { (byte)userParams[0], TIME_OUT });
            }
            else
            {
                result = this.protocolsManager.Connect(new object[] { (byte)0xF8, TIME_OUT });
            }

            if (result != null && result.Length != 0)
            {
                // The first element of the connect result is taken as the connection id; a null or
                // empty result leaves the service unconnected.
                this.connectionId = (string)result[0];
            }
            else
            {
                this.connectionId = null;

            }
        }

        private void Disconnect()
        {
            // The lock is static, so disconnects from all instances of this service are
            // serialized.
            lock (syncRoot)
            {
                if (this.connectionId != null && !string.IsNullOrEmpty(this.connectionId))
                {
                    this.protocolsManager.Disconnect(new object[] { this.connectionId, TIME_OUT });
                }
            }
        }
        /// <summary>
        /// Reads parameters depth-first and stops at the first protocol timeout with false. The
        /// counter i runs over the whole upload while the total is the current group's count, so
        /// the percentage is clamped at 100. A failed read makes the result false, but the group's
        /// other parameters are still read.
        /// </summary>
        private bool LaunchUpload(IGroup rootGroup)
        {
            bool result = true;

            foreach (IParameter param in rootGroup.GetParameters())
            {
                if (this.protocolsManager.IsInTimeout())
                {
                    return false;
                }

                result &= this.UploadOneParameter(param);

                // Post-increment passes the count before it is raised. For example, a first group
                // of 4 parameters reports 0, 25, 50 and 75 percent.
                this.NotifyProgress(progressTitle, (uint)rootGroup.GetParameters().Count, this.i++);
            }

            IList<IGroup> subgroups = rootGroup.GetSubgroups();
            foreach (IGroup subgroup in subgroups)
            {
                result &= this.LaunchUpload(subgroup);
            }

            return result;
        }
        private bool UploadOneParameter(IParameter param)
        {
            bool result = false;

            // The Modbus address is parsed with the invariant culture; a non-numeric value throws
            // here.
            ushort regAddr = ushort.Parse(param.GetAttribute("mbAddress").AsString(), CultureInfo.InvariantCulture);

            //Skip modbus address not implemented
            if (regAddr == 0)
            {
                return true;
            }

            //Skip config input & extInput if input not selected
            if (regAddr >= 900 && regAddr <= 998)
            {
                // The selector parameter's id is the address minus 100 with "00" in front. For
                // example, address 905 looks up "00805" in the same configuration, and a selector
                // value of 0 skips the read as successful.
                string tempParamName = "00" + (regAddr - 100);
                if(Int32.Parse(((param.Parent as IConfiguration).GetParameter(tempParamName).GetAttribute("Value")).AsString(),CultureInfo.InvariantCulture) == 0)
                {
                    return true;
                }
            }


            if (param.Id == "03088") //to make it Readonly for E2 module comms
            {
                // Parameter 03088 stays read-only unless parameter 00074, read as hex, equals
                // "5732".
                string commsMod = ((param.Parent as IConfiguration).GetParameter("00074").GetAttribute("Value")).AsHexString();
                IParameter mbApplicationResponseTimeout = (param.Parent as IConfiguration).GetParameter("03088");

                if (commsMod != "5732")
                {
                    mbApplicationResponseTimeout.GetAttribute("Value").GetProperty(READONLYPROPERTYNAME).ChangeFrom(this, true);
                }
                else
                {
                    mbApplicationResponseTimeout.GetAttribute("Value").GetProperty(READONLYPROPERTYNAME).ChangeFrom(this, false);
                }
            }

            IExtendedAttribute attribute = param.GetAttribute("Value");

            IAttribute hidden = attribute.GetProperty(HIDDENPROPERTYNAME);
            if (hidden != null && hidden.AsBoolean())
            {
                return true;
            }

            // Register count: 32-bit signed or unsigned types take two 16-bit registers, and every
            // other type takes one.
            int size = 1;

            if ((attribute.DataType).GetType() == typeof(ParametersManager.Descriptors.DataTypes.UInt32Type) ||
                (attribute.DataType).GetType() == typeof(ParametersManager.Descriptors.DataTypes.Int32Type))
            {
                size = 2;
            }

            string resultReadingValue = null;
            // If the protocol lock is not obtained, the value stays null and the parameter counts
            // as a failed read.
            if (this.protocolsManager.LockProtocol())
            {
                resultReadingValue = ReadAsHexString(this.protocolsManager, this.connectionId, regAddr, (ushort)size, this.transferConfiguration.littleEndian, this.transferConfiguration.blockSize);
                this.protocolsManager.ReleaseProtocolLock();
            }
            if (resultReadingValue != null)
            {
                result = true;

                // Leading zeros are removed and an all-zero reading becomes "0". For example,
                // "00A0" becomes "A0", then "a0" after lowercasing.
                if ((resultReadingValue = resultReadingValue.TrimStart('0')) == "")
                {
                    resultReadingValue = "0";
                }
                resultReadingValue = resultReadingValue.ToLower(CultureInfo.InvariantCulture);

                // The value is changed with the device as its source rather than this service.
                attribute.ChangeFromHexString(this.deviceToUpload, resultReadingValue);
            }
            return result;
        }
        #endregion

        #region Notify Progress
        protected void NotifyProgress(string title, uint total, uint current)
        {
            ushort percent = 0;

            // Checking current against total first also avoids dividing by zero: with a total of
            // 0, any current is at least 0, so the result is 100. Otherwise, current 3 of 8 gives
            // 300 / 8 = 37 percent.
            if (current >= total)
                percent = 100;
            else
                percent = (ushort)((current * 100) / total);

            if (percent > 100)
                percent = 100;

            onProgressElement.Attributes[TITLE_ATTRIBUTE_NAME].Value = title;
            onProgressElement.Attributes[PERCENT_ATTRIBUTE_NAME].Value = percent.ToString(CultureInfo.InvariantCulture);

            // No progress event is raised while the device's "Connect" service is running.
            if (!deviceToUpload.IsServiceRunning("Connect")) //no needed for connnection
            {
                // The same shared document is serialized each time, so each event carries only the
                // latest title and percent.
                kernel.ServicesManager.NotifyEvent("OnProgress", progressDocument.InnerXml); ;
            }
        }

        protected void CreateProgress()
        {
            progressDocument = new XmlDocument();

            // With no resolver set, the document resolves no external resources.
            progressDocument.XmlResolver = null;

            onProgressElement = progressDocument.CreateElement("OnProgress");
            progressDocument.AppendChild(onProgressElement);

            XmlAttribute titleAttribute = progressDocument.CreateAttribute(TITLE_ATTRIBUTE_NAME);
            onProgressElement.Attributes.Append(titleAttribute);

            XmlAttribute percentAttribute = progressDocument.CreateAttribute(PERCENT_ATTRIBUTE_NAME);
            onProgressElement.Attributes.Append(percentAttribute);
        }
        #endregion
    }
}
