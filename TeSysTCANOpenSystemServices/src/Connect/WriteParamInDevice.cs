/*
 * Provides a default synchronous service that ignores its arguments and always reports success.
 */
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace TeSysTCANOpenSystemServices.Connect
{
    [DefaultService(true)]
    public class WriteParamInDevice : SynchronousService
    {
        #region Members

        const string SERVICE_ID = "WriteSynchronizedParameter";
        #endregion
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serviceOwner">object using this service</param>
        public WriteParamInDevice(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {

        }
        #endregion

        /// <summary>
        /// Returns a one-element array holding true, the shape the loop services check for when
        /// they read a boolean result.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            return new object[] {true};
        }

    }
}
