using System;
using System.Diagnostics;
using System.Globalization;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Configurations;
using Tools.Xml;
using ParametersManager.Tools;

namespace DeviceDomain.MacroConfigurationsDefaultServices.Services
{
    /// <summary>
    /// SGH.Data.ApplyMacroConfigurations service.
    /// </summary>
    [DefaultService(true)]
    public class ApplyMacroConfigurationsService : SynchronousService
    {
        #region Service __ Public Attributes

        /// <summary>
        /// The arguments associated to the service.
        /// </summary>
        public enum ServiceArg
        {
            /// <summary>
            /// These values are the indexes into the argument array; OnlineState is present only
            /// here and is not passed on to the step services.
            /// </summary>
            Device,
            OnlineState,
            Hierarchy,
            Version
        }

        /// <summary>
        /// Service definition unique identifier.
        /// </summary>
        public const string _ServiceId = "ApplyMacroConfigurationsService";

        #endregion

        #region Private consts

        /// <summary>
        /// Service offline configuration unique identifier.
        /// </summary>
        private const string _ApplyMacroConfigurationsOfflineServiceId = "ApplyMacroConfigurationsOfflineService";
        /// <summary>
        /// These identifiers must match the _ServiceId constants of the step services, or the
        /// dispatch cannot find them.
        /// </summary>
        private const string _ApplyMacroConfigurationsOnlineServiceId = "ApplyMacroConfigurationsOnlineService";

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
        public ApplyMacroConfigurationsService(IArchitectureElement serviceOwner) : base(_ServiceId, (IServiceOwner) serviceOwner) {}

        #endregion

        #region Service __ IService Implementation

        /// <summary>
        /// Service definition.
        /// <para> Read the file which contains configurations macro descriptions and valorize parameters according to chosen 
        /// macro. This file has to be saved in the repertory provided by ProcessMacroConfigurationsService</para>
        /// </summary>
        /// <param name="arguments">
        /// Architecture Device <see cref="IDeviceBrick"/> which contains the device Id.
        /// <para> Boolean to know if all macro configurations must be applied or only offline configuration.</para>
        /// <para>string : path of the file which contains the macro configurations.</para>
        /// <para>Version : version of the macro configurations data.</para>
        /// </param>
        protected override object[] DoExecute(params object[] arguments)
        {
            Debug.Assert(arguments.Length == Enum.GetValues(typeof(ServiceArg)).Length, string.Format(CultureInfo.InvariantCulture, _ErrorMsgBadArgumentsCountForFunction, GetType().FullName, _FunctionNameDoExecute, arguments.Length, Enum.GetValues(typeof(ServiceArg)).Length));

            // Retrieves parameters.
            IDeviceBrick device = (IDeviceBrick)arguments[(int)ServiceArg.Device];
            // True runs the online step before the offline one; false runs only the offline step.
            bool isOnline = (bool)arguments[(int)ServiceArg.OnlineState];
            string finalConfigurationsFilePath = (string)arguments[(int)ServiceArg.Hierarchy];
            Version versionToManage = (Version)arguments[(int)ServiceArg.Version];

            if (isOnline)
            {
                // The online step comes first, so that the offline step's changes to the model are
                // made last.
                this.kernel.ServicesManager.ExecuteInternalService (_ApplyMacroConfigurationsOnlineServiceId, (IServiceOwner) device, new object[] {device, finalConfigurationsFilePath, versionToManage});
                this.kernel.ServicesManager.ExecuteInternalService (_ApplyMacroConfigurationsOfflineServiceId, (IServiceOwner) device, new object[] {device, finalConfigurationsFilePath, versionToManage});
            }
            else
            {
                // Both branches pass the same three-element array, which follows the step
                // services' ServiceArg order.
                this.kernel.ServicesManager.ExecuteInternalService (_ApplyMacroConfigurationsOfflineServiceId, (IServiceOwner) device, new object[] {device, finalConfigurationsFilePath, versionToManage});
            }

            return null;
        }

        #endregion
    }
}
