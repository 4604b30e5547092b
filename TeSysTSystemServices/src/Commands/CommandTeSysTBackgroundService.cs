using System.Collections.Generic;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture.Attributes;

namespace TeSysTSystemServices.Commands
{
    /// <summary>
    /// Class to manage Device Command
    /// </summary>
    public class CommandTeSysTBackgroundService : SynchronousService
    {
        #region Constants

        /// <summary>
        /// The service identifier
        /// </summary>
        public const string _ServiceId = "CommandBackgroundService";

        #endregion Constants

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandTeSysTBackgroundService"/> class.
        /// </summary>
        /// <param name="serviceOwner">The service owner.</param>
        public CommandTeSysTBackgroundService(IArchitectureElement serviceOwner)
            : base(_ServiceId, serviceOwner)
        {
        }
        #endregion Constructors

        #region Service Methods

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
            // The arguments are ignored and the result is always true.
            bool success = true;

            return new object[] { success };
        }
        #endregion Service Methods
    }
}
