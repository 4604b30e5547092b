/*
 * Starts an upload of the system device. DecodeParameters pulls the invokeId from an UploadArgs
 * element and keeps it in a field. ExecuteService clears the protocol manager's timeout flag and
 * launches the asynchronous UploadServiceAsync service with that id. EncodeResult reports the
 * started flag in an UploadRet element. Because the invokeId field links decoding and execution,
 * decoding must run before execution for each request. The completion callback here is empty; the
 * outcome reaches clients through the OnUploadFinished event raised by UploadServiceAsync.
 */
using System;
using System.Text;
using System.Xml;

using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// This Service Uploads the system device : Upload protocol + Identification
    /// </summary>
    [DefaultService(false)]
    class UploadService : InputService, IAsynchronousServiceLauncher
    {
        private readonly SystemDeviceBrick systemDevice;
        private const string CONNECT_ACTION = "ConnectToDevice";
        private const string CREATE_ONLINE_ACTION = "CreateProjectOnlineAction";
        /// <summary>
        /// Set by DecodeParameters and read by ExecuteService, so it holds the id of the most
        /// recently decoded request.
        /// </summary>
        private string invokeId;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serviceOwner"></param>
        public UploadService(SystemDeviceBrick serviceOwner)
            : base("Upload", serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }

        /// <summary>
        /// Arguments : &lt;UploadArgs invokeId=""/&gt;
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        protected override object[] DecodeParameters(object[] parameters)
        {
            // The single-parameter check runs only in debug builds; the element must be an XML
            // string.
            global::System.Diagnostics.Debug.Assert(parameters.Length == 1);
            
            XmlReader reader = Tools.Xml.Reading.CreateXmlReader(
                (string)parameters[0],
                true,
                true,
                true);

            // Positions the reader on the UploadArgs element; XmlReader.GetAttribute returns null
            // when invokeId is absent, and that null is forwarded unchanged.
            Tools.Xml.Reading.ReadToMandatoryElement(reader, "UploadArgs");
            this.invokeId = reader.GetAttribute("invokeId");

            return new object[] { } ;
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            bool success=false;
            IParametersManagerPort dataEntity = this.systemDevice.extraDataParametersManager;
            IAttribute syncState = dataEntity.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value");
            global::System.Diagnostics.Debug.Assert(syncState != null);

            // The timeout flag is cleared before the asynchronous service starts, so it begins
            // from a reset state.
            this.systemDevice.ProtocolManager.SetTimeoutFlag(false);
            // Passes this service as launcher and the invokeId as the only argument, matching
            // UploadServiceAsync.BeforeRun, which expects exactly one string. The started flag is
            // then set true once this call returns.
            this.systemDevice.ExecuteAsynchronousDeviceService("UploadServiceAsync", this, new object[] { this.invokeId });
            success=true;


            return new object[] { success};
        }

        /// <summary>
        /// EncodeResult service parameters
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        protected override object[] EncodeResult(object[] parameters)
        {
            // parameters[0] must be a boxed bool; bool.ToString gives "True" or "False", so the
            // element reads started="True" after a launch.
            bool isStarted = (bool)parameters[0];

            StringBuilder buffer = new StringBuilder();
            XmlWriter writer = Tools.Xml.Writing.CreateXmlWriter(true, true, buffer);
            Tools.Xml.Writing.StartBuffer(writer, "UploadRet");
            writer.WriteAttributeString("started", isStarted.ToString());
            Tools.Xml.Writing.CloseBuffer(writer);

            return new object[] { buffer.ToString() };
        }

        #region IAsynchronousServiceLauncher Members

        /// <summary>
        /// NotifyAsynchronousServiceExecutionFinished
        /// </summary>
        /// <param name="serviceId"></param>
        /// <param name="owner"></param>
        /// <param name="result">result</param>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId,IServiceOwner owner, object[] result)
        {
        }
        #endregion

    }
}
