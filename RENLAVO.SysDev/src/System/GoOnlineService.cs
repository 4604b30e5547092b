using System;
using System.Threading;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture.Attributes;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Brings the device online: connects directly when the topology exists, otherwise runs
    /// DeepIdentify first and connects from its callback.
    /// </summary>
    [DefaultService(true)]
    class GoOnlineService : InputService, IAsynchronousServiceLauncher
    {
        private SystemDeviceBrick systemDevice;

        #region ManualResetEvents

        private ManualResetEvent connectFinishedEvent;

        #endregion

        private bool serviceExResult;

        public GoOnlineService(SystemDeviceBrick serviceOwner)
            : base("GoOnlineService", serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }

        protected override object[] DecodeParameters(object[] parameters)
        {
            return parameters;
        }

        protected override object[] ExecuteService(object[] arguments)
        {
            object[] result = null;
            this.serviceExResult = false;
            // A fresh event per call; the calling thread blocks on it until the asynchronous
            // callback sets it.
            this.connectFinishedEvent = new ManualResetEvent(false);

            if (systemDevice != null && systemDevice.TopologyCreated && !systemDevice.IsPS3FDT())
            {
                ServiceResult res;
                bool connectLaunched = this.systemDevice.functionManager.ExecuteFunctionId("Connect", this, out res);

                // Only a launched connect is waited for; any other result returns straight away.
                if (connectLaunched && res == ServiceResult.Accepted)
                {
                    this.connectFinishedEvent.WaitOne();
                }
            }
            else if (systemDevice != null && !systemDevice.IsPS3FDT())
            {
                // Only a launched DeepIdentify calls back; one that does not start is not waited for.
                if (this.systemDevice.functionManager.ExecuteFunctionId("DeepIdentify", this))
                {
                    this.connectFinishedEvent.WaitOne();
                }
            }
            else
            {
                // Devices identified by IsPS3FDT are treated as already online.
                this.serviceExResult = true;
            }

            // Always null; the caller gets its value from EncodeResult.
            return result;
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            return new object[] { serviceExResult };
        }

        #region IAsynchronousServiceLauncher interface implementation

        // Starting point of the asynchronous callback
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
            if (!string.IsNullOrEmpty(serviceId) && serviceId.Equals("DeepIdentify"))
            {
                if (systemDevice.TopologyCreated)
                {
                    ServiceResult res;
                    bool connectLaunched = this.systemDevice.functionManager.ExecuteFunctionId("Connect", this, out res);
                    // A connect that is not launched (refused, or completed synchronously) releases the
                    // waiting thread here, the result staying false; otherwise the later Connect callback
                    // does, with its result.
                    if (!connectLaunched || res != ServiceResult.Accepted)
                    {
                        connectFinishedEvent.Set();
                    }
                }
                else
                {
                    // Without a topology after identification no connect is tried and the result
                    // stays false.
                    connectFinishedEvent.Set();
                }
            }
            else
            {
                if ((!string.IsNullOrEmpty(serviceId)) && serviceId.Equals("Connect"))
                {
                    if (connectFinishedEvent != null)
                    {
                        //In case one of the subservice of connect failed - serviceExResult will be false.
                        //The actual result of the service is received and notified
                        //to its caller Synchronize Service.
                        if(result.Length == 1 && result[0] is bool)
                        {
                            serviceExResult = (bool)result[0];
                        }
                        connectFinishedEvent.Set();
                    }
                }
            }
        }

        #endregion
    }
}
