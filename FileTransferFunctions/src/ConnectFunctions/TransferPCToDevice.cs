#region library
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using RENLAVO.SysDev.Models.Modbus;
using RENLAVO.FM;
using DD.Notif;
using System.ServiceModel;
using ArchitectureLayer.Architecture;
#endregion library

namespace ConnectFunctions
{
    /// <summary>
    /// Classe permettant la gestion de la fonction 'TransferPCToDevice'
    /// </summary>
    internal class TransferPCToDevice : FunctionService
    {
        #region Variable declarations
        /// <summary>
        /// Service id.
        /// </summary>
        const string _ServiceId = "TransferPCToDevice";

        /// <summary>
        /// functional model id
        /// </summary>
        private const string _functionalModelId = "TransferPCToDevice";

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
        /// Constructs an TransferPCToDevice service instance.
        /// </summary>
        /// <param name="serviceOwner">The instance of the service generator.</param>
        public TransferPCToDevice(IArchitectureElement serviceOwner)
            : base(TransferPCToDevice._ServiceId, TransferPCToDevice._functionalModelId, serviceOwner)
        {
            // Init launched instance
            deviceBrick = (IDeviceBrick)serviceOwner;
            // The constructor assumes the owner is an IDeviceBrick; any other owner makes this
            // cast throw an InvalidCastException before the service exists.
            this.functionModelId = TransferPCToDevice._functionalModelId;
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
            // Nothing is checked before running, so this always lets the function proceed whatever
            // arguments are passed.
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
            // No transfer is carried out here; the function always reports success so that the
            // menu entry completes without touching the device.
            return m_bResult;
        }

        #endregion - Protected functions
    }
}
