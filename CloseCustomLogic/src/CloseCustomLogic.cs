/*
 * When executed, this function service fetches the system device brick at a fixed element path
 * from the owner's kernel and sets the CustomLogicPanel "CloseFile" functional property to 1.
 * BeforeRun always succeeds, and ExecuteFunction returns false instead of throwing if that step
 * fails.
 */
using System;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace CloseCustomLogic
{
    class CloseCustomLogic : FunctionService
    {
        private const string _ServiceId = "CloseCustomLogic";
        private const string _functionalModelId = "CloseCustomLogic";
        private bool m_bResult;
        private const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        private readonly IDeviceBrick deviceBrick;
        public CloseCustomLogic(IArchitectureElement serviceOwner)
            : base(_ServiceId, _functionalModelId, serviceOwner)
        {
            // The explicit cast makes construction throw if the owner does not implement
            // IDeviceBrick.
            deviceBrick = (IDeviceBrick)serviceOwner;
            functionModelId = _functionalModelId;
        }

        public override bool BeforeRun(params object[] arguments)
        {
            m_bResult = true;
            return m_bResult;
        }

        protected override bool ExecuteFunction()
                {
                    m_bResult = true;

                    try
                    {
                        SystemDeviceBrick systemDeviceBrick = deviceBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);

                        systemDeviceBrick.guiManager.SetFunctionalProperty("CustomLogicPanel", "CloseFile", 1);

                    }
                    catch (Exception)
                    {
                        // Any exception from the lookup or the property call, including a null
                        // dereference, is swallowed and reported only through this false result.
                        m_bResult = false;
                    }
                    return m_bResult;
        }
    }
}
