/*
 * Runs an upload on the sub-devices of the root system device and reports whether every one of
 * them succeeded. The constructor climbs from the owning device up to the root and keeps that
 * device and its protocols manager. ExecuteFunction calls the synchronous "UploadDevice" service
 * on each sub-device that offers it and combines their boolean results into tranferSuceeded.
 * AfterRun then returns that shared flag as a one-element array, so it is meaningful only after
 * ExecuteFunction has run.
 */
using System;
using System.IO;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using TeSysUUtilities;

namespace TeSysUFactorySettings
{
    internal class TransferDeviceToPCService : FunctionService
    {
        private const string _ServiceId = "TransferDeviceToPC";
        private const string _functionalModelId = "TransferDeviceToPC";
        private const string FACTORYSETTINGS_GROUP = "File transfer";

        protected const string _SynchronizedAttributeParametersManagerPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
        private const string SYNCHRONIZED_VALUE = "YES";

        private readonly IProtocolsManagerPort protocolsManager;
        private SystemDeviceBrick systemDevice;

        /// <summary>
        /// Follows ParentDevice links until a device has no parent or is its own parent, so a
        /// self-referencing root ends the loop instead of spinning; a module under a system device
        /// yields that system device.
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

        public TransferDeviceToPCService(IArchitectureElement serviceOwner)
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
            return true;
        }

        protected override bool ExecuteFunction()
        {
            const string UPLOAD_DEVICE_SERVICE_ID = "UploadDevice";
            object[] objTmp;
            // Resetting to true makes a run with no sub-device offering the service succeed, while
            // any single false result fails it.
            tranferSuceeded = true;
            foreach (IDeviceBrick lDeviceBrick in systemDevice.SubDevices.Values)
            {
                if (lDeviceBrick.SynchronousServiceExists(UPLOAD_DEVICE_SERVICE_ID))
                {
                    //execute device specific service
                    objTmp =
                        (object[])
                        lDeviceBrick.ExecuteSynchronousDeviceService(UPLOAD_DEVICE_SERVICE_ID, null);
                    // Expects the service to return an object array holding a boolean first;
                    // results true, false, true combine to false.
                    tranferSuceeded &= (bool)objTmp[0];
                }
            }

            return tranferSuceeded;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            object[] lReturnedValues = new object[1];
            // Reports the flag from the last ExecuteFunction, whatever interupted says.
            lReturnedValues[0] = tranferSuceeded;
            return lReturnedValues;
        }
    }
}
