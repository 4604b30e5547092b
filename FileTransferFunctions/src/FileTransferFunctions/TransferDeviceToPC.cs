#region library
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using RENLAVO.SysDev.Models.Modbus;
using RENLAVO.FM;
using DD.Notif;
using System.ServiceModel;
using ArchitectureLayer.Architecture;

#endregion library

namespace FileTransferFunctions
{
    /// <summary>
    /// Classe permettant la gestion de la fonction 'TransferDeviceToPC'
    /// </summary>
    internal class TransferDeviceToPC : FunctionService
    {
        #region Variable declarations
        /// <summary>
        /// Service id.
        /// </summary>
        const string _ServiceId = "TransferDeviceToPC";
        const string _functionalModelId = "TransferDeviceToPC";

        /// <summary>
        /// The bussiness instance
        /// </summary>
        private readonly IDeviceBrick deviceBrick;

        /// <summary>
        /// The function service result
        /// </summary>
        bool m_bResult;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructs an TransferDeviceToPC service instance.
        /// </summary>
        /// <param name="serviceOwner">The instance of the service generator.</param>
        public TransferDeviceToPC(IArchitectureElement serviceOwner)
            : base(TransferDeviceToPC._ServiceId, TransferDeviceToPC._functionalModelId, serviceOwner)
        {
            // Init launched instance
            deviceBrick = (IDeviceBrick)serviceOwner;
            // The owner must implement IDeviceBrick, otherwise this cast throws and the service
            // cannot be built.
            this.functionModelId = TransferDeviceToPC._functionalModelId;
        }
        #endregion Constructor

        //-------------------------------------------------------------------------
        #region Protected functions

        /// <summary>
        /// BeforeRun instructions - Function that is processed before the service is executed
        /// </summary>
        /// <param name="arguments">function arguments</param>
        /// <returns>return result</returns>
        public override bool BeforeRun(params object[] arguments)
        {
            // return result
            m_bResult = true;
            // Nothing is validated before running, so this always returns true.
            return m_bResult;
        }

        /// <summary>
        /// Execute the function
        /// </summary>
        /// <returns>return result</returns>
        protected override bool ExecuteFunction()
        {
            // return result
            m_bResult = true;
            // No data is read from the device here; the function always returns true so the menu
            // action reports success.
            return m_bResult;
        }

        #endregion - Protected functions
    }
}
