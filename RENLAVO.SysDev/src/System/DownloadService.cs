/*
 * Input service that starts an asynchronous download on the system device. DecodeParameters reads
 * the invokeId from a DownloadArgs XML buffer and keeps it in a field. ExecuteService takes the
 * protocol lock and launches "DownloadServiceAsync" with that id, and EncodeResult wraps the
 * outcome in a DownloadRet element. The protocol lock stays held across the asynchronous run; it
 * is released in NotifyAsynchronousServiceExecutionFinished, or at once if the launch fails.
 */
using System;
using System.Text;
using RENLAVO.SysDev.Device;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using Tools.Xml;
using System.Xml;
using ArchitectureLayer.Services;

namespace RENLAVO.SysDev.System
{
    [DefaultService(false)]
    class DownloadService : InputService, IAsynchronousServiceLauncher
    {
        private readonly SystemDeviceBrick systemDevice;

        public DownloadService(SystemDeviceBrick serviceOwner)
            : base("Download", (SystemDeviceBrick)serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }

        #region SpecializedServices Membres

        /// <summary>
        /// State shared between DecodeParameters and ExecuteService. It holds whatever the last
        /// decoded request carried, or null if the DownloadArgs element had no invokeId attribute.
        /// </summary>
        string invokeId;
        protected override object[] DecodeParameters(object[] parameters)
        {
            global::System.Diagnostics.Debug.Assert(parameters.Length == 1);

            XmlReader reader = Tools.Xml.Reading.CreateXmlReader((String)parameters[0], true, true, true);

            Tools.Xml.Reading.ReadToMandatoryElement(reader, "DownloadArgs");

            invokeId = reader.GetAttribute("invokeId");

            // No decoded parameters are passed on; ExecuteService reads the id from the field
            // instead.
            return new object[0];
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            bool success = false;

            ParametersManager.Valorizations.Attributes.IAttribute syncrhroAtt = this.systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value");
            global::System.Diagnostics.Debug.Assert(syncrhroAtt != null);

            systemDevice.ProtocolManager.SetTimeoutFlag(false);
            success = true;

            systemDevice.protocolsManager.LockProtocol();
            // A download that does not start never notifies its end, so the lock is released here.
            if (!systemDevice.ExecuteAsynchronousDeviceService("DownloadServiceAsync", this, this.invokeId))
            {
                systemDevice.protocolsManager.ReleaseProtocolLock();
            }

            return new object[] { success };
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            bool success = (bool)parameters[0];

            StringBuilder newBuffer = new StringBuilder();
            XmlWriter writer = Tools.Xml.Writing.CreateXmlWriter(true, true, newBuffer);

            Tools.Xml.Writing.StartBuffer(writer, "DownloadRet");
            // bool.ToString writes "True" or "False".
            writer.WriteAttributeString("started", success.ToString());
            Tools.Xml.Writing.CloseBuffer(writer);

            return new object[] { newBuffer.ToString() };
        }
        #endregion

        #region IAsynchronousServiceLauncher Membres

        /// <summary>
        /// Called when the launched download ends, and pairs with the LockProtocol call in
        /// ExecuteService.
        /// </summary>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
            this.systemDevice.protocolsManager.ReleaseProtocolLock();
        }

        #endregion
    }
}
