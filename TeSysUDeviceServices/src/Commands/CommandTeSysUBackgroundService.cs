using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

namespace TeSysUDeviceServices.Commands
{
    #region CommandTeSysUBackgroundService

    /// <summary>
    /// Service CommandTeSysUBackgroundService.
    /// </summary>
    public class CommandTeSysUBackgroundService : SynchronousService
    {
        #region Constructor

        /// <summary>
        /// Service id.
        /// </summary>
        public const string _ServiceId = "CommandBackgroundService";

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="serviceOwner">Brick</param>
        public CommandTeSysUBackgroundService(IArchitectureElement serviceOwner) :
            base(CommandTeSysUBackgroundService._ServiceId, serviceOwner)
        { }
        #endregion

        #region Synchronous services

        /// <summary>Executes the service. 
        /// </summary>
        /// <param name="arguments">arguments.</param>
        /// <returns>below the returned values.
        /// <list type="number">
        /// <item>
        /// Always True.
        /// </item>
        /// </list>
        /// </returns>
        protected override object[] DoExecute(params object[] arguments)
        {     
            // The service does no work; callers can rely on it always answering true, whatever the
            // arguments.
            bool result = true;

            // The result is wrapped in an array to match the service return format, where item 0
            // is the success flag.
            return new object[] { result };
        }

        #endregion
    }
    #endregion
}
