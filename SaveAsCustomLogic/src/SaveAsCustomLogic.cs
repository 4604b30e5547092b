/*
 * Executing this service asks the system device's GUI manager to set the "SaveFileAs" functional
 * property of "CustomLogicPanel" to 1, and reports success as a bool. BeforeRun does no work and
 * returns true. ExecuteFunction reaches the system device through the owner's kernel, so the owner
 * must be an IDeviceBrick.
 */
using System;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.HMI;

using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace SaveAsCustomLogic
{
    class SaveAsCustomLogic : FunctionService
    {
        private const string _ServiceId = "SaveAsCustomLogic";

        private const string _functionalModelId = "SaveAsCustomLogic";

        private const string SYSTEMDEVICE_PATH =
            "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";

        // service owner
        readonly IDeviceBrick deviceBrick;

        private bool m_bResult;

        /// <summary>
        /// C'est la 1ère méthode appelée lors de la création du contrôleur
        /// </summary>
        public SaveAsCustomLogic(IArchitectureElement serviceOwner)
            : base(_ServiceId, _functionalModelId, serviceOwner)
        {
            // A direct cast, so construction throws InvalidCastException when the owner does not
            // implement IDeviceBrick.
            deviceBrick = (IDeviceBrick)serviceOwner;
            functionModelId = _functionalModelId;
        }
        /// <summary>
        /// Debut de l'execution
        /// </summary>
        public override bool BeforeRun(params object[] arguments)
        {
            m_bResult = true;
            return m_bResult;
        }

        /// <summary>
        /// Execution de la fonction métier
        /// </summary>
        protected override bool ExecuteFunction()
        {
            m_bResult = true;
            try
            {
                // This is looked up again on each execution. If the lookup throws or yields null,
                // the catch below turns that into a false result.
                SystemDeviceBrick systemDeviceBrick =
                    deviceBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);

                systemDeviceBrick.guiManager.SetFunctionalProperty("CustomLogicPanel", "SaveFileAs", 1);
            }
            catch (Exception)
            {
                // Any exception is swallowed here, so callers see only false.
                m_bResult = false;
            }
            return m_bResult;
        }
    }
}
