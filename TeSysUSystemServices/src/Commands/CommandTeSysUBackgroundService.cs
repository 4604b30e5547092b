/*
 * Registers a synchronous service under one fixed id; its execution ignores all arguments and
 * always reports success as a one-element result array.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;


namespace TeSysUSystemServices.Commands
{
    public class CommandTeSysUBackgroundService : SynchronousService
    {
        /// <summary>
        /// Handed to the base constructor by every instance, so all instances share this id.
        /// </summary>
        public const string _ServiceId = "CommandBackgroundService";

        #region Constructor
        public CommandTeSysUBackgroundService(IArchitectureElement serviceOwner) : base(_ServiceId, serviceOwner)
        { }
        #endregion

        #region Protected methods
        /// <summary>
        /// Service execution
        /// </summary>
        /// <returns>true</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            bool result = true;

            // The success flag is boxed into a one-element object array, and the arguments are
            // never read.
            return new object[1] { result };
        }
        #endregion        
    }
}
