/*
 * Starts a device download as an asynchronous service and reports its outcome as an event.
 * BeforeRun must run first, because it stores the invoke id that the final event carries. OnRun
 * refuses to start unless the Synchronized state is "NO". It then runs three checks in order
 * (operation allowed, physical reference, physical topology), locks the protocol and launches the
 * device's DownloadSystem service with this object as its launcher. Every outcome ends in
 * NotifyAsynchronousServiceExecutionFinished, which releases the protocol lock, publishes
 * OnDownloadFinished with the invoke id and a success flag, and re-enables user actions.
 */
namespace RENLAVO.SysDev.System
{
    using global::System;
    using global::System.Diagnostics;
    using global::System.Text;
    using global::System.Xml;
    using ArchitectureLayer.Services;
    using RENLAVO.SysDev.Architecture;
    using ParametersManager.Valorizations.Attributes;
    using RENLAVO.SysDev.Device;
    using RENLAVO.SysDev.Properties;
    using Tools.Xml;

    /// <summary>
    /// Service to Download data to the device.
    /// </summary>
    public class DownloadServiceAsync : AsynchronousService, IAsynchronousServiceLauncher
    {
        public const string SERVICE_ID = "DownloadServiceAsync";

        #region Members

        private readonly SystemDeviceBrick systemDevice;

        /// <summary>
        /// Invoke id given to BeforeRun and written as the invokeId attribute of the
        /// OnDownloadFinished event; each launch overwrites it.
        /// </summary>
        private string downloadInvokeId;

        #endregion Members

        #region Constructor
        /// <summary>
        /// Creates the service.
        /// </summary>
        /// <param name="serviceOwner">The system device.</param>
        public DownloadServiceAsync(SystemDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }
        #endregion Constructor

        #region ServiceOwner overriden methods
        /// <summary>
        /// Launches the service.
        /// </summary>
        /// <param name="arguments">Empty array.</param>
        /// <returns>Whether the service was launched.</returns>
        public override bool BeforeRun(params object[] arguments)
        {
            Debug.Assert(arguments != null);
            Debug.Assert(arguments.Length == 1);
            // Expects exactly one argument, the invoke id; a non-string argument makes this cast
            // throw InvalidCastException.
            this.downloadInvokeId = (string)arguments[0];
            return true;
        }

        /// <summary>
        /// After the service has run.
        /// </summary>
        /// <param name="interupted">Whether the service was interupted before it ended.</param>
        /// <param name="arguments">Results of the service.</param>
        /// <returns>Empty array.</returns>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // No results are returned here; the download outcome is published only through the
            // OnDownloadFinished event.
            return new object[] { };
        }

        /// <summary>
        /// Checks that the download is allowed and matches the device, then starts it.
        /// </summary>
        /// <param name="arguments">Arguments of the service.</param>
        protected override void OnRun(params object[] arguments)
        {
            // Both flags start false, so any check that fails or returns no usable result leads to
            // the failure notification at the end of the method.
            bool operationAllowed = false;
            bool topologyMatches = false;

            Debug.Assert(systemDevice.SynchronousServiceExists("CheckOperationAllowed"));
            Debug.Assert(systemDevice.SynchronousServiceExists("CheckPhysicalReference"));
            Debug.Assert(systemDevice.SynchronousServiceExists("CheckPhysicalTopology"));

            IAttribute synchronizedAttribute = systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value");
            Debug.Assert(synchronizedAttribute != null);
            // The download is attempted only when the attribute reads exactly "NO"; any other
            // value takes the error branch.
            if (synchronizedAttribute.AsString() == "NO")
            {
                // User actions are disabled for the transfer here and re-enabled at the end of
                // NotifyAsynchronousServiceExecutionFinished.
                systemDevice.ChangeUserActionsStateDuringTransfer(true);

                // Runs the kernel-level CheckOperationAllowed service with the operation name; a
                // null or empty result leaves operationAllowed false.
                object[] allowedResults = kernel.ServicesManager.ExecuteInternalService("CheckOperationAllowed", new object[] { "Download" });
                if ((allowedResults != null) && (allowedResults.Length > 0))
                {
                    operationAllowed = (bool)allowedResults[0];
                }

                if (operationAllowed)
                {
                    object[] checkArguments = new object[] { systemDevice };
                    // The device itself is passed to both physical checks; the topology is checked
                    // only when the reference check reports true in its first slot.
                    object[] referenceResults = systemDevice.ExecuteSynchronousDeviceService("CheckPhysicalReference", checkArguments);
                    if ((referenceResults != null) && (referenceResults.Length > 0))
                    {
                        bool referenceMatches = (bool)referenceResults[0];
                        if (referenceMatches)
                        {
                            object[] topologyResults = systemDevice.ExecuteSynchronousDeviceService("CheckPhysicalTopology", checkArguments);
                            // The topology service must return at least two booleans, one saying
                            // the check was done and one saying the topology is compatible, and
                            // both must be true. For example, {true, false} leaves topologyMatches
                            // false and nothing is launched.
                            if ((topologyResults != null) && (topologyResults.Length > 1))
                            {
                                bool topologyChecked = (bool)topologyResults[0];
                                bool topologyCompatible = (bool)topologyResults[1];
                                if (topologyChecked && topologyCompatible)
                                {
                                    topologyMatches = true;
                                }
                            }

                            if (topologyMatches)
                            {
                                // topologyMatches is reused for the launch result, so a failed
                                // lock or launch also leads to the failure notification below.
                                topologyMatches = LaunchDownload();
                            }
                        }
                    }
                }

                // After a successful launch nothing is sent here; the device service has this
                // object as its launcher for reporting its end.
                if (!operationAllowed || !topologyMatches)
                {
                    // Passes a one-element {false} result, which meets the length assert in the
                    // callback.
                    NotifyAsynchronousServiceExecutionFinished(string.Empty, null, new object[] { false });
                }
            }
            else
            {
                // A download is refused in synchronized state: an error is raised and a failed
                // result is reported.
                kernel.ServicesManager.NotifyError(ErrorLevel.error, Resources.NOT_SUPPORTED_IN_SYNCHRONIZED);
                NotifyAsynchronousServiceExecutionFinished(string.Empty, null, new object[] { false });
            }
        }
        #endregion ServiceOwner overriden methods

        #region Methods
        /// <summary>
        /// Locks the protocol and starts the device download.
        /// </summary>
        /// <returns>Whether the download was started.</returns>
        private bool LaunchDownload()
        {
            Debug.Assert(systemDevice.AsynchronousServiceExists("DownloadSystem"));
            // The protocol lock is taken before the download starts; if it can't be taken, the
            // device service is never called.
            bool launched = systemDevice.ProtocolManager.LockProtocol();
            if (launched)
            {
                launched = systemDevice.ExecuteAsynchronousDeviceService("DownloadSystem", this, new object[0]);
            }
            return launched;
        }

        /// <summary>
        /// Called when the download has finished; notifies the result.
        /// </summary>
        /// <param name="serviceId">Id of the finished service.</param>
        /// <param name="owner">Owner of the finished service.</param>
        /// <param name="result">Result of the download.</param>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
            // The lock release comes first and runs on every outcome, including failures reported
            // directly from OnRun.
            systemDevice.ProtocolManager.ReleaseProtocolLock();
            Debug.Assert(result.Length == 1);
            bool success = (bool)result[0];

            StringBuilder buffer = new StringBuilder();
            XmlWriter writer = Writing.CreateXmlWriter(true, true, buffer);
            Writing.StartBuffer(writer, "DownloadFinished", null);
            // The DownloadFinished element carries the stored invoke id and the flag from
            // bool.ToString, so success reads "True" or "False".
            writer.WriteAttributeString("invokeId", downloadInvokeId);
            writer.WriteAttributeString("success", success.ToString());
            Writing.CloseBuffer(writer);

            systemDevice.Kernel.ServicesManager.NotifyEvent("OnDownloadFinished", buffer.ToString());
            systemDevice.ChangeUserActionsStateDuringTransfer(false);
        }
        #endregion Methods
    }
}
