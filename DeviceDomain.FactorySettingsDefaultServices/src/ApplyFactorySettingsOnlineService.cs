    #region PUBLIC
    namespace DeviceDomain.FactorySettingsDefaultServices.Services
    {
        using ArchitectureLayer.Architecture;
        using ArchitectureLayer.Architecture.Attributes;
        using ArchitectureLayer.Services;
        using System;
        using System.Diagnostics;
        using System.Globalization;

        /// <summary>
        /// This service schedule the apply of the factory settings to the device in online state.
        /// </summary>
        [DefaultService(true)]
        public class ApplyFactorySettingsOnlineService : SynchronousService
        {
            #region PUBLIC
            #region CONSTANTS
            #region Service identifier
            /// <summary>
            /// Identifier of the service.
            /// </summary>
            public const string _ServiceId = "ApplyFactorySettingsOnlineService";
            #endregion
            #endregion
            #endregion

            #region INTERNAL
            #region CONSTANTS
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
            /// Enumeration of the arguments for the service 'ApplyFactorySettingsOnlineService'.
            /// </summary>
            public enum ServiceArg
            {
                /// <summary>
                /// Device that owns the service.
                /// </summary>
                Device = 0,

                /// <summary>
                /// Identifier of the factory settings hierarchy.
                /// </summary>
                Hierarchy = 1,

                /// <summary>
                /// Version of the factory settings.
                /// </summary>
                Version = 2,
            }
            #endregion

            #region CONSTRUCTORS
            #region ApplyFactorySettingsService
            /// <summary>
            /// Create a new instance of the service 'ApplyFactorySettingsOnlineService'.
            /// </summary>
            /// <param name="serviceOwner">Owner of the service.</param>
            public ApplyFactorySettingsOnlineService(IArchitectureElement serviceOwner)
                : base(_ServiceId, (IServiceOwner)serviceOwner)
            {
            }
            #endregion
            #endregion

            #region METHODS

            #region DoExecute
            /// <summary>
            /// Online service executed by ApplyFactorySettingsService.
            /// </summary>
            /// <param name="arguments">
            /// Device that owns the service.
            /// </param>        
            /// <returns>
            /// null.
            /// </returns>
            protected override object[] DoExecute(params object[] arguments)
            {
                // Only the argument count is checked, and only in debug builds. The device,
                // hierarchy and version are never read, so this service changes nothing.
                Debug.Assert(arguments.Length == Enum.GetValues(typeof(ServiceArg)).Length,
                string.Format(CultureInfo.InvariantCulture,
                        _ErrorMsgBadArgumentsCountForFunction,
                        this.GetType().FullName,
                        _FunctionNameDoExecute,
                        arguments.Length,
                        Enum.GetValues(typeof(ServiceArg)).Length));

                // It returns null so that its result looks the same as the offline service's.
                return null;
            }
            #endregion
            #endregion
            #endregion
        }
    }
    #endregion
