using System;
using System.Diagnostics;
using System.Globalization;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;

namespace DeviceDomain.MacroConfigurationsDefaultServices.Services
{
    /// <summary>
    /// Service to apply a set of online configurations on the selected device in order to update its
    /// parameters values.
    /// </summary>
    [DefaultService(true)]
    public class ApplyMacroConfigurationsOnlineService : SynchronousService
    {
        #region Service __ Public Attributes

        /// <summary>
        /// The arguments associated to the service.
        /// </summary>
        public enum ServiceArg
        {
            /// <summary>
            /// The order must match the argument array that the dispatching service builds: device,
            /// file path, version.
            /// </summary>
            Device,
            Hierarchy,
            Version
        }

        /// <summary>
        /// Service definition unique identifier.
        /// </summary>
        public const string _ServiceId = "ApplyMacroConfigurationsOnlineService";

        #endregion

        #region Private consts

        /// <summary>
        /// Function name __ DoExecute.
        /// </summary>
        private const string _FunctionNameDoExecute = "DoExecute";

        /// <summary>
        /// EM __ Bad arguments count for function.
        /// </summary>
        private const string _ErrorMsgBadArgumentsCountForFunction =
            "{0}-{1} : Bad arguments count : found {2} and should be {3}.";

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public ApplyMacroConfigurationsOnlineService(IArchitectureElement serviceOwner) : base(_ServiceId, (IServiceOwner) serviceOwner) {}

        #endregion

        #region Service __ IService Implementation

        /// <summary>
        /// Service definition.
        /// <para> Checks the arguments count; no online configuration is applied.</para>
        /// </summary>
        /// <param name="arguments">
        /// Architecture Device which contains the device Id.
        /// <para>string : path of the file which contains the macro configurations.</para>
        /// <para>Version : version of the macro configurations data.</para>
        /// </param>
        protected override object[] DoExecute(params object[] arguments)
        {
            // Only the argument count is checked, and only in debug builds. This step changes
            // nothing on the device, and the offline step is always run after it.
            Debug.Assert(arguments.Length == Enum.GetValues(typeof(ServiceArg)).Length, string.Format(CultureInfo.InvariantCulture, _ErrorMsgBadArgumentsCountForFunction, GetType().FullName, _FunctionNameDoExecute, arguments.Length, Enum.GetValues(typeof(ServiceArg)).Length));

            // Returns no results, the same as the offline step.
            return null;
        }

        #endregion
    }
}
