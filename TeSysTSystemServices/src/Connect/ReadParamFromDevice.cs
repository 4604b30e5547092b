using System.Collections.Generic;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace TeSysTSystemServices.Connect
{
    /// <summary>
    /// Service ReadParamFromDevice
    /// </summary>
    [ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]
    public class ReadParamFromDevice : SynchronousService
    {
        #region Constants
        /// <summary>
        /// Service id
        /// </summary>
        const string SERVICE_ID = "ReadSynchronizedParameter";
        #endregion Constants

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ReadParamFromDevice" /> class.
        /// </summary>
        /// <param name="serviceOwner">The service owner.</param>
        public ReadParamFromDevice(
            IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
        } // ReadParamFromDevice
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
            // Always reports success and never talks to the device; the service only answers for
            // the ReadSynchronizedParameter id.
            return new object[] { true };
        } // DoExecute
    } // ReadParamFromDevice
}// TeSysTSystemServices.Connect
