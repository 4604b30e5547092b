    #region PUBLIC
    #region USING
    using ArchitectureLayer.Architecture;
    using ArchitectureLayer.Architecture.Attributes;
    using RENLAVO.SysDev.Architecture;
    using System;
    using System.Diagnostics;
    using System.Globalization;
    #endregion

    namespace DeviceDomain.FactorySettingsDefaultServices.Services
    {
        using ArchitectureLayer.Services;

        /// <summary>
        /// This service is used to schedule the commit of the factory settings in the device.
        /// </summary>
        [DefaultService(true)]
        public class ApplyFactorySettingsService : SynchronousService
        {
            #region PUBLIC
            #region CONSTANTS
            #region Service identifier
           /// <summary>
            /// Identifier of the service.
            /// </summary>
            public const string _ServiceId = "ApplyFactorySettingsService";
            #endregion
            #endregion
            #endregion

            #region INTERNAL
            #region CONSTANTS
            #region Services identifier
            /// <summary>
            /// Identifier of the service to execute when the device is offline.
            /// </summary>
            private const string _ApplyFactorySettingsOfflineServiceId = "ApplyFactorySettingsOfflineService";

            /// <summary>
            /// Identifier of the service to execute when the device is online.
            /// </summary>
            private const string _ApplyFactorySettingsOnlineServiceId = "ApplyFactorySettingsOnlineService";
            #endregion
            #region Functions name
            /// <summary>
            /// Name of the function 'DoExecute'.
            /// </summary>
            private const string _FunctionNameDoExecute = "DoExecute";
            #endregion

            #region Error messages
            /// <summary>
            /// Format of the error message when arguments count differs from what's expected.
            /// </summary>
            private const string _ErrorMsgBadArgumentsCountForFunction =
                "{0}-{1} : Bad arguments count : found {2} and should be {3}.";
            #endregion
            #endregion

            #region SERVICE ARGUMENTS
            /// <summary>
            /// Enumeration of the arguments for the service 'ApplyFactorySettingsService'.
            /// </summary>
            public enum ServiceArg
            {
                /// <summary>
                /// Device that owns the service.
                /// </summary>
                Device = 0,

                /// <summary>
                /// Determinate if the device is online or not.
                /// </summary>
                OnlineState = 1,

                /// <summary>
                /// Identifier of the factory settings hierarchy.
                /// </summary>
                Hierarchy = 2,

                /// <summary>
                /// Version of the factory settings that we want to apply.
                /// </summary>
                Version = 3,
            }
            #endregion
            #endregion

            #region PUBLIC
            #region CONSTRUCTORS
            #region ApplyFactorySettingsService
            /// <summary>
            /// Create a new instance of the service 'ApplyFactorySettingsService'.
            /// </summary>
            /// <param name="serviceOwner">Owner of the service.</param>
            public ApplyFactorySettingsService(IArchitectureElement serviceOwner)
                : base(_ServiceId, (IServiceOwner)serviceOwner)
            {
            }
            #endregion
            #endregion
            #endregion

            #region INTERNAL
            #region METHODS
            #region DoExecute
            /// <summary>
            /// Executes the online service when the device is online, then the offline service.
            /// </summary>
            /// <param name="arguments">
            /// Device that owns the service.
            /// </param>        
            /// <returns>
            /// null.
            /// </returns>
            protected override object[] DoExecute(params object[] arguments)
            {
                // Four arguments are expected. The online flag sits at index 1 and is dropped
                // before calling the other services, which take three arguments.
                Debug.Assert(arguments.Length == Enum.GetValues(typeof(ServiceArg)).Length,
                string.Format(CultureInfo.InvariantCulture,
                        _ErrorMsgBadArgumentsCountForFunction,
                        this.GetType().FullName,
                        _FunctionNameDoExecute,
                        arguments.Length,
                        Enum.GetValues(typeof(ServiceArg)).Length));

                IDeviceBrick device = (IDeviceBrick)arguments[(int)ServiceArg.Device];
                // The cast throws if the flag is missing or is not a bool; a null value is not
                // treated as offline.
                bool onlineState = (bool)arguments[(int)ServiceArg.OnlineState];
                string hierarchy = (string)arguments[(int)ServiceArg.Hierarchy];
                Version version = (Version)arguments[(int)ServiceArg.Version];

                if (onlineState)
                {
                    // The online service runs before the offline one. The offline one always runs
                    // in both branches, so the parameter copy never depends on whether the device
                    // is online.
                    kernel.ServicesManager.ExecuteInternalService(_ApplyFactorySettingsOnlineServiceId, (IServiceOwner)device, device, hierarchy, version);
                    kernel.ServicesManager.ExecuteInternalService(_ApplyFactorySettingsOfflineServiceId, (IServiceOwner)device, device, hierarchy, version);
                }
                else
                {
                    kernel.ServicesManager.ExecuteInternalService(_ApplyFactorySettingsOfflineServiceId, (IServiceOwner)device, device, hierarchy, version);
                }

                // The results of the services it calls are thrown away, and this service always
                // returns null.
                return null;
            }
            #endregion
            #endregion
            #endregion
        }
    }
    #endregion
