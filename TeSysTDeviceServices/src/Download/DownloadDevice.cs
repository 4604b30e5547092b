/*
 * Writes the parameters under each model's "ModbusSL_DownloadDevice" group to the owning device
 * through its protocols manager. DoExecute reads the transfer configuration, connects, and scans
 * every such group tree for parameters holding one of the two undefined marker values. If any are
 * found, the user is asked to confirm. It then walks the same trees again and writes each
 * parameter under the protocol lock, raising OnProgress events as it goes. The connection id and
 * the progress XML document are instance state that these methods share.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.DefaultServicesModbus.Common;
using RENLAVO.FM;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Descriptors;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using TeSysTUtilities;
using System.Threading;
using ParametersManager.Valorizations.Configurations;
using System.Globalization;

namespace TeSysTDeviceServices.Download
{
    /// <summary>
    /// Service that writes the model's "ModbusSL_DownloadDevice" groups to the device after the
    /// user confirms any undefined values.
    /// </summary>
    [DefaultServiceAttribute(true)]
    public class DownloadDevice : CommonSyncMBService
    {
        private const string DOWNLOAD_DEVICE_SERVICE_ID = "DownloadDevice";
        /// <summary>
        /// Static, so every constructor overwrites it with the resource text for its own UI
        /// culture, and all instances report the latest one.
        /// </summary>
        protected static string progressTitle;
        private XmlElement onProgressElement;
        private XmlDocument progressDocument;
        private const string TITLE_ATTRIBUTE_NAME = "title";
        private const string PERCENT_ATTRIBUTE_NAME = "percent";

        /// <summary>
        /// Static, so disconnects are serialized across all instances of this service.
        /// </summary>
        private static readonly object syncRoot = new object();
        
        /// <summary>
        /// Progress counter: set to zero only in the constructor and incremented after each
        /// parameter written, across all groups.
        /// </summary>
        private ushort i;
        private readonly IDeviceBrick deviceToDownload;
        private string connectionId;
        private readonly IProtocolsManagerPort protocolsManager;
        private const int TIME_OUT = 30000;
        private const string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        private const string HIDDENPROPERTYNAME = "Hidden";
        private bool isExpantionPresent;
        private const string UNDEFINED_VALUE_CAN = "MXNDEFCO0_UNDEF";
        private const string UNDEFINED_VALUE_PRO = "MXNDEFPB_UNDEF";
        /// <summary>
        /// Keys are long labels; addresses of undefined parameters sharing a label are joined
        /// in one entry during the scan.
        /// </summary>
        private Dictionary<string, string> undefinedValueParamList;

        private const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";

        /// <summary>
        /// The progress document must exist before NotifyProgress runs, which is why CreateProgress
        /// is called here.
        /// </summary>
        public DownloadDevice(IDeviceBrick serviceOwner) : base(DOWNLOAD_DEVICE_SERVICE_ID, serviceOwner)
        {
            this.deviceToDownload = serviceOwner;

            this.protocolsManager = this.deviceToDownload.ProtocolsManager;

            this.CreateProgress();
            this.i = 0;
            progressTitle =   TeSysTResources.Properties.Resources.ResourceManager.GetString("PROGRESS_TRANSFPC2D", Thread.CurrentThread.CurrentUICulture);
        }
       





        /// <summary>
        /// Returns a one-element array holding a bool. It is false when no connection id was
        /// obtained, when the user declines, or when any group's download reports a failure or
        /// timeout; that last case also skips the remaining models.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            this.ReadTransferConfig(kernel);

            this.Connect();
            // A null id means Connect failed, so nothing is scanned or written and false is
            // returned.
            bool result = this.connectionId != null;
            if (this.connectionId != null)
            {
                IList<IModel> models = this.deviceToDownload.ParametersManager.GetModels();

                this.isExpantionPresent = this.deviceToDownload.ParentDevice.SubDevices.ContainsKey("EXPANSION");

                // Recreated on each execution so labels collected by an earlier run are not
                // reported again.
                this.undefinedValueParamList = new Dictionary<string, string>();

                foreach (IModel model in models)
                {
                    var parent = model.GetGroup("ModbusSL_DownloadDevice");
                    if (parent != null)
                    {
                        this.GetParamListWithUndefinedValues(parent);
                    }
                }

                // The whole model is scanned before any write, so declining writes nothing.
                if (!this.NotifyAboutUndefinedValueParam())
                {
                    this.Disconnect();
                    return new object[] { false};
                }

                foreach (IModel model in models)
                {
                    var parent = model.GetGroup("ModbusSL_DownloadDevice");
                    if (parent != null)
                    {
                        bool launchDownload = this.LaunchDownload(parent);
                        if (!launchDownload)
                        {
                            this.Disconnect();
                            return new object[] { false };
                        }
                        result &= launchDownload;
                    }
                }

                this.Disconnect();
            }

            return new object[] { result };
        }



        /// <summary>
        /// On the protocol identified by MODBUS_SL_ID, the first user connection item is used as
        /// the first connect argument; otherwise the fixed byte 0xF8 is sent. The (byte) cast
        /// unboxes, so that item must be a boxed byte.
        /// </summary>
        private void Connect()
        {
            object[] result = null;

            if (this.protocolsManager.GetWorkingPhysicalProtocol() == MODBUS_SL_ID)
            {
                var userParams = this.protocolsManager.GetUserConnectionInfoAsObjects();
                result = this.protocolsManager.Connect(new object[] { (byte)userParams[0], TIME_OUT });
            }
            else
            {
                result = this.protocolsManager.Connect(new object[] { (byte)0xF8, TIME_OUT });
            }

            // A null or empty reply leaves connectionId null, which DoExecute treats as a failed
            // connection.
            if (result != null && result.Length != 0)
            {
                this.connectionId = (string)result[0];
            }
            else
            {
                this.connectionId = null;

            }
        }

        /// <summary>
        /// Only a non-empty id is passed to the protocols manager. The id is cleared afterwards in
        /// every case, so a second call sends nothing.
        /// </summary>
        private void Disconnect()
        {
            lock (syncRoot)
            {
                if (this.connectionId != null && !string.IsNullOrEmpty(this.connectionId))
                {
                    this.protocolsManager.Disconnect(new object[] { this.connectionId, TIME_OUT });
                }
            }

            this.connectionId = null;
        }

        /// <summary>
        /// Depth-first: the group's own parameters are written first, then each subgroup
        /// recursively. A write failure only clears the result and iteration continues. A timeout
        /// returns false from this group, but the parent still visits its next sibling, where the
        /// timeout check runs again.
        /// </summary>
        private bool LaunchDownload(IGroup rootGroup)
        {
            bool result = true;

            foreach (IParameter param in rootGroup.GetParameters())
            {

                if (this.protocolsManager.IsInTimeout())
                {
                    return false;
                }

                result &= this.DownloadOneParameter(param);

                // The post-increment passes the count before this parameter. For a first group of
                // 4 parameters the reports are 0, 25, 50 and 75 percent, and the total is always
                // the current group's own count.
                this.NotifyProgress(progressTitle, (uint)rootGroup.GetParameters().Count, this.i++);
            }

            IList<IGroup> subgroups = rootGroup.GetSubgroups();
            foreach (IGroup subgroup in subgroups)
            {
                result &= this.LaunchDownload(subgroup);
            }

            return result;
        }
        /// <summary>
        /// Visits the tree in the same order as LaunchDownload. The Value attribute is read without
        /// a null check, while a missing LongLabel or mbAddress becomes an empty string. As a
        /// result, all unlabelled undefined parameters share the empty key.
        /// </summary>
        private void GetParamListWithUndefinedValues(IGroup rootGroup)
        {
            foreach (IParameter param in rootGroup.GetParameters())
            {
                IExtendedAttribute attribute = param.GetAttribute("Value");
                IExtendedAttribute attributeLongLabel = param.GetAttribute("LongLabel");
                IExtendedAttribute attributemodbusAddess = param.GetAttribute("mbAddress");

                string value = attribute.AsString();
                string longLabel = string.Empty;
                string modbusAdress = string.Empty;
                if (null != attributeLongLabel)
                {
                    longLabel = attributeLongLabel.AsString();
                }
                if (null != attributemodbusAddess)
                {
                    modbusAdress = attributemodbusAddess.AsString();
                }

                // Only the two undefined marker strings are collected; the value is compared
                // exactly.
                if (value.Equals(UNDEFINED_VALUE_CAN) || value.Equals(UNDEFINED_VALUE_PRO))
                {
                    // Two undefined parameters labelled alike, at addresses 10 and 12, end up as
                    // the single entry "10, 12".
                    if (this.undefinedValueParamList.ContainsKey(longLabel))
                    {
                        this.undefinedValueParamList[longLabel] += ", " + modbusAdress;
                    }
                    else
                    {
                        this.undefinedValueParamList.Add(longLabel, modbusAdress);
                    }
                }
            }

            IList<IGroup> subgroups = rootGroup.GetSubgroups();
            foreach (IGroup subgroup in subgroups)
            {
                this.GetParamListWithUndefinedValues(subgroup);
            }

        }

        /// <summary>
        /// With nothing collected, this returns true without showing a dialog. Otherwise the
        /// message is a header line, then one "label : addresses" line per entry, then a closing
        /// question. Only a Yes answer lets the download continue.
        /// </summary>
        private bool NotifyAboutUndefinedValueParam()
        {
            bool result = true;

            if (this.undefinedValueParamList.Count > 0)
            {
                MsgConf msgConf = new MsgConf(MsgIco.Warning, MsgStyle.YesNo, MsgBt.Yes, TeSysTResources.Properties.Resources.ResourceManager.GetString("MENUID_CONNECT", Thread.CurrentThread.CurrentUICulture));
                List<string> messages = new List<string>();

                messages.Add(TeSysTResources.Properties.Resources.ResourceManager.GetString("REPORT_UNDEFVAL", Thread.CurrentThread.CurrentUICulture));
                
                foreach (string param in this.undefinedValueParamList.Keys)
                {
                    messages.Add(param + " : " + this.undefinedValueParamList[param]);
                }

                messages.Add(TeSysTResources.Properties.Resources.ResourceManager.GetString("ASK_CONTINUE", Thread.CurrentThread.CurrentUICulture));

                // The dialog is shown through the function manager of the system device found at
                // SYSTEMDEVICE_PATH.
                var functionManager = this.deviceToDownload.Kernel.ElementsProvider.GetElement<RENLAVO.SysDev.Architecture.SystemDeviceBrick>(SYSTEMDEVICE_PATH).FunctionManager;

                MsgBt pressedButton = functionManager.DisplayMessageDialogBox(msgConf, messages);

                result = pressedButton.Equals(MsgBt.Yes) ? true : false;

            }
            return result;
        }

        /// <summary>
        /// Returns true for hidden values without writing them. Returns false when the protocol
        /// lock cannot be taken; otherwise it returns whatever WriteOneAttribute returns.
        /// </summary>
        private bool DownloadOneParameter(IParameter param)
        {
            bool result = false;

            // Parsed before the hidden check, so even hidden parameters need an mbAddress in the 0
            // to 65535 range, or this throws.
            ushort regAddr = ushort.Parse(param.GetAttribute("mbAddress").AsString(), CultureInfo.InvariantCulture);

            IExtendedAttribute attribute = param.GetAttribute("Value");

            IAttribute hidden = attribute.GetProperty(HIDDENPROPERTYNAME);
            if (hidden != null && hidden.AsBoolean())
            {
                return true;
            }

            // The value must parse as an Int32, otherwise this throws before the write. The parsed
            // number itself is not used.
            int decimalvalue = Int32.Parse(attribute.AsObject().ToString(), CultureInfo.InvariantCulture);

            if (this.protocolsManager.LockProtocol())
            {
                result = this.WriteOneAttribute(this.protocolsManager, attribute, regAddr, this.connectionId);
                this.protocolsManager.ReleaseProtocolLock();
            }
            return result;
        }


        #region Notify Progress
        /// <summary>
        /// When current is at or above total, the result is fixed at 100, which also avoids
        /// dividing by zero when total is 0. Otherwise integer division truncates: current 3 of
        /// total 8 gives 300 / 8 = 37.
        /// </summary>
        protected void NotifyProgress(string title, uint total, uint current)
        {
            ushort percent = 0;

            // Unlike the upload version, this does not clamp the percentage and always raises the
            // event. Current is counted across all groups.
            if (current >= total)
                percent = 100;
            else
                percent = (ushort)((current * 100) / total);

            this.onProgressElement.Attributes[TITLE_ATTRIBUTE_NAME].Value = title;
            this.onProgressElement.Attributes[PERCENT_ATTRIBUTE_NAME].Value = percent.ToString(CultureInfo.InvariantCulture);

            // The whole document is serialized, so listeners receive the single OnProgress element
            // with its updated attributes.
            this.kernel.ServicesManager.NotifyEvent("OnProgress", this.progressDocument.InnerXml);
        }

        /// <summary>
        /// Builds one OnProgress element with empty title and percent attributes. NotifyProgress
        /// indexes these attributes by name, so it depends on this having run first.
        /// </summary>
        protected void CreateProgress()
        {
            this.progressDocument = new XmlDocument();

            // With no resolver set, the document does not fetch external resources.
            this.progressDocument.XmlResolver = null;

            this.onProgressElement = this.progressDocument.CreateElement("OnProgress");
            this.progressDocument.AppendChild(this.onProgressElement);

            XmlAttribute titleAttribute = this.progressDocument.CreateAttribute(TITLE_ATTRIBUTE_NAME);
            this.onProgressElement.Attributes.Append(titleAttribute);

            XmlAttribute percentAttribute = this.progressDocument.CreateAttribute(PERCENT_ATTRIBUTE_NAME);
            this.onProgressElement.Attributes.Append(percentAttribute);
        }
        #endregion
    }
}
