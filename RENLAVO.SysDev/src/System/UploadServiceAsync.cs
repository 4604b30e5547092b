/*
 * Runs the upload sequence asynchronously. BeforeRun stores the invoke id. OnRun continues only
 * when the synchronized state reads "NO", then chains CheckOperationAllowed,
 * CheckPhysicalReference, CheckPhysicalTopology and UpdateTopologyFromPhysical. Only if all of
 * them succeed does it lock the protocol and launch UploadSystem, passing itself as the launcher.
 * NotifyAsynchronousServiceExecutionFinished releases the lock, raises OnUploadFinished with the
 * invoke id and success flag, and re-enables user actions. OnRun calls it directly on every
 * failure path.
 */
using System;
using System.Text;
using System.Xml;

using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace RENLAVO.SysDev.System
{
    public class UploadServiceAsync : AsynchronousService, IAsynchronousServiceLauncher
    {

        /// <summary>
        /// ServiceId
        /// </summary>
        public const string SERVICE_ID = "UploadServiceAsync";

        #region Fields
        private readonly SystemDeviceBrick systemDevice;
        /// <summary>
        /// Set by BeforeRun and written into the OnUploadFinished event, so the client can match
        /// the event with the invokeId it sent.
        /// </summary>
        private string uploadInvokeId;

        #endregion
        /// <summary>
        /// Instanciate a UploadServiceAsync with the service owner.
        /// </summary>
        /// <param name="serviceOwner">Service owner.</param>
        public UploadServiceAsync(SystemDeviceBrick serviceOwner)
            : base(UploadServiceAsync.SERVICE_ID, serviceOwner)
        {
            systemDevice = serviceOwner;
        }

        /// <summary>
        /// Stores the upload invoke identifier
        /// </summary>
        /// <param name="arguments">
        /// The upload invoke identifier
        /// </param>
        /// <returns>
        /// True
        /// </returns>
        public override bool BeforeRun(params object[] arguments)
        {
            // These checks run only in debug builds; in release a null or empty array throws, and
            // a non-string argument fails the cast.
            global::System.Diagnostics.Debug.Assert(arguments != null);
            global::System.Diagnostics.Debug.Assert(arguments.Length == 1);

            this.uploadInvokeId = (string)arguments[0];
            return true;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // Returns an empty array whether or not the run was interrupted.
            return new object[] { }; 
        }

        protected override void OnRun(params object[] arguments)
        {
            // Despite its name, this array holds the system device and is passed as the argument
            // array to the three device check services.
            object[] emptyParamArray=new object[] { this.systemDevice };
            bool status = false;
            bool success = false; 

            IAttribute syncState = this.systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value");
            global::System.Diagnostics.Debug.Assert(syncState != null);

            // Existence of the required services is checked only in debug builds.
            global::System.Diagnostics.Debug.Assert(systemDevice.SynchronousServiceExists("CheckOperationAllowed"));
            global::System.Diagnostics.Debug.Assert(systemDevice.SynchronousServiceExists("CheckPhysicalReference"));
            global::System.Diagnostics.Debug.Assert(systemDevice.SynchronousServiceExists("CheckPhysicalTopology"));
            global::System.Diagnostics.Debug.Assert(systemDevice.SynchronousServiceExists("UpdateTopologyFromPhysical"));

            // The upload runs only when the synchronized value is exactly "NO"; any other string
            // takes the warning branch.
            if (syncState.AsString()== "NO")
            {
                // User actions are switched for the transfer here; the completion handler switches
                // them back.
                this.systemDevice.ChangeUserActionsStateDuringTransfer(true);

                // Asks the kernel whether an "Upload" operation is allowed. A null or empty result
                // leaves status false, which aborts the upload.
                object[] checkoperationResult = kernel.ServicesManager.ExecuteInternalService("CheckOperationAllowed", new object[] { "Upload" });
                if ((checkoperationResult != null) && (checkoperationResult.Length >= 1))
                {
                    status = (bool)checkoperationResult[0];
                }

                if (status)
                {
                    object[] checkRefResult = this.systemDevice.ExecuteSynchronousDeviceService("CheckPhysicalReference", emptyParamArray);
                    // CheckPhysicalReference must return at least one element, the first being a
                    // bool; a non-bool value throws on the cast.
                    if ((checkRefResult != null) && (checkRefResult.Length >= 1))
                    {
                        bool result = (bool)checkRefResult[0];
                        if(result)
                        {
                            object[] checkTopoResult = this.systemDevice.ExecuteSynchronousDeviceService("CheckPhysicalTopology", emptyParamArray);
                            // This needs at least two elements, an ok flag and a matching flag.
                            // For example, a result of { true, false } gives okResult true and
                            // passes isMatching false on to UpdateTopologyFromPhysical.
                            if ((checkTopoResult != null) && (checkTopoResult.Length > 1))
                            {
                                bool okResult = (bool)checkTopoResult[0];
                                if (okResult)
                                {
                                    // Boucle de synthèse pour la topologie (Matching et Non Matching) 
                                    bool isMatching = (bool)checkTopoResult[1];
                                    // The flag is wrapped in an outer array, so the service
                                    // receives one argument that is itself an object array holding
                                    // isMatching.
                                    object[] checktopoarray = new object[1] { new object[] { isMatching } };
                                    object[] checktopoResult = this.systemDevice.ExecuteSynchronousDeviceService("UpdateTopologyFromPhysical", checktopoarray);
                                    if ((checktopoResult != null) && (checktopoResult.Length >= 1))
                                    {
                                        // When the update returns a result, its first element
                                        // replaces isMatching; otherwise the value from
                                        // CheckPhysicalTopology stands, and success takes that
                                        // final flag.
                                        isMatching = (bool)checktopoResult[0];
                                    }
                                    success = isMatching;
                                }
                            }
                        }
                    }
                }
                //Lancement de l'upload

                if (success)
                {
                    // A failed lock or launch turns success back to false, which leads to the
                    // failure notification below.
                    success = LaunchUpload();
                }
                if (!success)
                {
                    // The failure path reports false through the same handler the successful
                    // upload uses, so the lock release, the event and the user-action restore all
                    // happen here too.
                    NotifyAsynchronousServiceExecutionFinished(String.Empty,null, new Object[]{false});
                }
            }
            else
            {
                // Warns that the operation is not supported while synchronized, then completes
                // with a false result.
                kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.Warning, RENLAVO.SysDev.Properties.Resources.NOT_SUPPORTED_IN_SYNCHRONIZED);
                NotifyAsynchronousServiceExecutionFinished(String.Empty, null, new Object[] { false });
            }
        }

        private bool LaunchUpload()
        {
            global::System.Diagnostics.Debug.Assert(systemDevice.AsynchronousServiceExists("UploadSystem"));

            // The protocol is locked before UploadSystem starts; if locking fails, the launch is
            // skipped and false is returned.
            bool result = this.systemDevice.ProtocolManager.LockProtocol();
            if(result)
            {
                // Passes this object as the launcher with no arguments; the bool returned by the
                // launch becomes the result.
                result = this.systemDevice.ExecuteAsynchronousDeviceService("UploadSystem", this, new object[] { });
            }

            return result;
            
        }
        #region IAsynchronousServiceLauncher Members

        /// <summary>
        /// After execution, inform system device that device is uploaded.
        /// </summary>
        /// <param name="result">Service execution result.</param>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId,IServiceOwner owner, object[] result)
        {
            // The lock is released first, on every completion path.
            this.systemDevice.ProtocolManager.ReleaseProtocolLock();

            global::System.Diagnostics.Debug.Assert(result.Length == 1);

            // result must hold exactly one boxed bool; the assert runs only in debug builds.
            bool bResult = (bool)result[0];

            StringBuilder buffer = new StringBuilder();
            XmlWriter writer = Tools.Xml.Writing.CreateXmlWriter(true, true, buffer);
            Tools.Xml.Writing.StartBuffer(writer, "UploadFinished");
            writer.WriteAttributeString("invokeId",uploadInvokeId);
            // bool.ToString gives "True" or "False", so a failed run publishes invokeId set to the
            // stored id and success="False".
            writer.WriteAttributeString("success", bResult.ToString());
            Tools.Xml.Writing.CloseBuffer(writer);

            // The event is raised through the device kernel's services manager under the name
            // OnUploadFinished, with the XML string as its payload.
            this.systemDevice.Kernel.ServicesManager.NotifyEvent("OnUploadFinished", buffer.ToString());
            
            // User actions are restored last, after the event has been raised.
            this.systemDevice.ChangeUserActionsStateDuringTransfer(false);
        }

        #endregion
    }
}
