/*
 * Runs a download into the sub-devices of the root system device, but only when a check made
 * before the run allows it. BeforeRun asks a read/write helper for the root device whether a
 * download may start and stores the answer in mbLaunchTransfer; without a helper the download is
 * allowed. ExecuteFunction calls the synchronous "DownloadDevice" service on each sub-device that
 * offers it and combines their boolean results. AfterRun ends the launch on the helper and returns
 * the combined result. The calls depend on this order, since each step reads state that the
 * previous one set.
 */
using System;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using TeSysUUtilities;

namespace TeSysUFactorySettings
{
    internal class TransferPCToDeviceService : FunctionService
    {
        private const string _ServiceId = "TransferPCToDevice";
        private const string _functionalModelId = "TransferPCToDevice";
        private const string FACTORYSETTINGS_GROUP = "File transfer";

        protected const string _SynchronizedAttributeParametersManagerPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
        private const string SYNCHRONIZED_VALUE = "YES";

        private readonly IProtocolsManagerPort protocolsManager;
        private SystemDeviceBrick systemDevice;
        private bool mbLaunchTransfer;

        /// <summary>
        /// Stops at a device with no parent or one that is its own parent, which keeps a
        /// self-referencing root from looping forever.
        /// </summary>
        protected IDeviceBrick GetRootDevice(DeviceBrick deviceBrick)
        {
            IDeviceBrick parentDevice = deviceBrick;
            while (parentDevice.ParentDevice != null && parentDevice.ParentDevice != parentDevice)
            {
                parentDevice = parentDevice.ParentDevice;
            }

            return parentDevice;
        }

        private bool tranferSuceeded = true;

        public TransferPCToDeviceService(IArchitectureElement serviceOwner)
            : base(_ServiceId, _functionalModelId, serviceOwner)
        {
            // Throws InvalidCastException unless the owner is a DeviceBrick whose root is a
            // SystemDeviceBrick.
            this.systemDevice = (SystemDeviceBrick)GetRootDevice((DeviceBrick)serviceOwner);
            this.functionModelId = _functionalModelId;
            this.protocolsManager = this.systemDevice.ProtocolsManager;
        }

        public override bool BeforeRun(params object[] arguments)
        {
            // Cleared first so the result of an earlier run does not carry over.
            mbLaunchTransfer = false;
            IReadWriteUtils lReadWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
            // A null helper means no check applies, so the transfer goes ahead unconditionally.
            if (lReadWriteUtils == null)
            {
                mbLaunchTransfer = true;
                return true;
            }
            mbLaunchTransfer = lReadWriteUtils.CanLaunchDownload(systemDevice);
            return true;
        }

        protected override bool ExecuteFunction()
        {
            const string DOWNLOAD_DEVICE_SERVICE_ID = "DownloadDevice";
            object[] objTmp;
            // Seeding the result with the permission makes a refused launch report false through
            // AfterRun as well; with permission but no sub-device offering the service, the result
            // stays true.
            tranferSuceeded = mbLaunchTransfer;
            if (!mbLaunchTransfer)
            {
                return false;
            }
            foreach (IDeviceBrick lDeviceBrick in systemDevice.SubDevices.Values)
            {
                if (lDeviceBrick.SynchronousServiceExists(DOWNLOAD_DEVICE_SERVICE_ID))
                {
                    //execute device specific service
                    objTmp =
                        (object[])
                        lDeviceBrick.ExecuteSynchronousDeviceService(DOWNLOAD_DEVICE_SERVICE_ID, null);
                    // Expects a boolean as the first element of the returned array; a single false
                    // fails the whole transfer.
                    tranferSuceeded &= (bool)objTmp[0];
                }
            }

            return tranferSuceeded;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // The helper is obtained again here, and EndLaunchDownload runs whether the launch was
            // permitted, refused or interrupted.
            IReadWriteUtils lReadWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
            if (lReadWriteUtils != null)
            {
                lReadWriteUtils.EndLaunchDownload();
            }
            object[] lReturnedValues = new object[1];
            // Carries the result of the last ExecuteFunction, or the value it held before if
            // ExecuteFunction did not run.
            lReturnedValues[0] = tranferSuceeded;
            return lReturnedValues;
        }
    }
}
