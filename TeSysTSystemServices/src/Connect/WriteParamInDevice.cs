using System.Collections.Generic;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace TeSysTSystemServices.Connect
{
    /// <summary>
    /// Service WriteParamInDevice
    /// </summary>
    [ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]
    public class WriteParamInDevice : SynchronousService
    {
        #region Constants
        /// <summary>
        /// Service id
        /// </summary>
        const string SERVICE_ID = "WriteSynchronizedParameter";
        #endregion Constants

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="WriteParamInDevice" /> class.
        /// </summary>
        /// <param name="serviceOwner">The service owner.</param>
        public WriteParamInDevice(
            IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
        } // WriteParamInDevice
        #endregion Constructors

        /// <summary>
        /// Executes the service.
        /// </summary>
        /// <param name="arguments">Arguments list.</param>
        /// <returns>
        /// List of execution result values.
        /// </returns>
        protected override object[] DoExecute(
            params object[] arguments)
        {
            // Always reports success and never writes to the device; the service only answers for
            // the WriteSynchronizedParameter id.
            return new object[] { true };
        } // DoExecute
    } // WriteParamInDevice
}// TeSysTSystemServices.Connect
