namespace Operate.Common
{
    /// <summary>
    /// List of agreed message id for message exchange with HMI_Panels.
    /// </summary>
    public static class MessageIds
    {
        /// <summary>
        /// Type of message id used exclusively for subsequent informational events.
        /// ie. Sent via sendEvent from Terminal to HMI Panels.
        /// </summary>
        public static class Event
        {
            /// <summary>
            /// An event to notify HMI_Panel of the modified value .
            /// </summary>
            public const string SetControlValue = "SetControlValue";

            /// <summary>
            /// An event to notify HMI_Panel of the modified value .
            /// </summary>
            public const string SetSynchronizedValue = "SetSynchronizedValue";

            /// <summary>
            /// An event to notify HMI_Panel of the modified value .
            /// </summary>
            public static string SetRefreshTimeStampValue = "SetRefreshTimeStampValue";
        }

        /// <summary>
        /// Type of message id used exclusively for informational get requests.
        /// ie. Sent via sendRequest(Get...) from HMI Panels to Terminal.
        /// </summary>
        public static class GetInfo
        {
            /// <summary>
            /// A Get message used to ask to HMI_Panel, if the connect user is an observer.
            /// </summary>
            public const string UserIsObserver = "UserIsObserver";

            /// <summary>
            /// A Get message used to ask to terminal the list of available monitoring parameters.
            /// </summary>
            public const string SupportedMonitoringParameters = "GetSupportedMonitoringParameters";

            /// <summary>
            /// A Get message used to ask to terminal the list of available setting parameters.
            /// </summary>
            public const string SupportedSettingParameters = "GetSupportedSettingParameters";

            /// <summary>
            /// A Get message used to ask to terminal the current monitoring parameters values.
            /// </summary>
            public const string CurrentMonitoringParameters = "GetCurrentMonitoringParameters";

            /// <summary>
            /// A Get message used to ask to terminal the current setting parameters values.
            /// </summary>
            public const string CurrentSettingParameters = "GetCurrentSettingParameters";

            /// <summary>
            /// A Get message used to ask to terminal the current I/O terminal parameters values.
            /// </summary>
            public const string CurrentIOParameters = "GetCurrentInputOutputTerminalParameters";
        }

        /// <summary>
        /// Type of message id used for action requests (requiring a response).
        /// ie. Sent via performAction / receivePerformActionResp via HMI Panel and Terminal.
        /// </summary>
        public static class PerformAction
        {
            /// <summary>
            /// A message to initialize the HMI_Panel to access the list of available parameters
            /// </summary>
            public const string Initialize = "Initialize";

            /// <summary>
            /// A message to get the incremented edit mode value
            /// </summary>
            public const string GetIncrementedEditModeValue = "GetIncrementedEditModeValue";

            /// <summary>
            /// A message to get the decremented edit mode value
            /// </summary>
            public const string GetDecrementedEditModeValue = "GetDecrementedEditModeValue";

            /// <summary>
            /// A message to get the Safety message form the server pannel (HMI_Panels)
            /// </summary>
            public const string GetSafetyMessage = "GetSafetyMessage";

            /// <summary>
            /// A message to get the edit mode value
            /// </summary>
            public const string GetEditModeValue = "GetEditModeValue";

            /// <summary>
            /// A message to write the edit mode value
            /// </summary>
            public const string WriteEditModeValue = "WriteEditModeValue";

            /// <summary>
            /// A message to get authorisation to add  monitoring parameters from terminal
            /// </summary>
            public const string AddMonitoringParameters = "AddMonitoringParameters";

            /// <summary>
            /// A message to get authorisation to add  setting parameters from terminal
            /// </summary>
            public const string AddSettingParameters = "AddSettingParameters";

            /// <summary>
            /// Voluntary unlink messages.
            /// </summary>
            public static class Unlink
            {
                /// <summary>
                /// A message to stop the monitoring parameter from terminal
                /// </summary>
                public const string MonitoringParameterNotifications = "UnlinkMonitoringParameterNotifications";

                /// <summary>
                /// A message to stop the setting parameter from terminal
                /// </summary>
                public const string SettingParameterNotifications = "UnlinkSettingParameterNotifications";

                /// <summary>
                /// A message to stop all parameter from terminal
                /// </summary>
                public const string AllParameterNotifications = "UnlinkAllParameterNotifications";

                /// <summary>
                /// A message to stop the I/O terminal parameters
                /// </summary>
                public const string IOParameterNotifications = "UnlinkInputOutputTerminalParameterNotifications";
            }
        }

        /// <summary>
        /// Type of message id used for exclusive information set requests (no response).
        /// ie. Sent via setInfo from HMI Panels to Terminal.
        /// </summary>
        public static class SetInfo
        {
            /// <summary>
            /// A Set message used to disable the parameter validation validation test.
            /// (modification and the validation process won't be hold this/those  parameter) 
            /// </summary>
            public const string MarkParameterValidatedStatusChanged = "MarkParameterValidatedStatusChanged";

            /// <summary>
            /// A Set message used to reset the parameter to its old value.
            /// </summary>
            public const string RestorePreviouslyValidatedNumericValue = "RestorePreviouslyValidatedNumericValue";
        }
    }
}
