/*
 * Defines the string ids by which TeSysT functions are addressed when they are shown, hidden,
 * enabled or disabled. The values, not the constant names, are the ids: renaming a constant
 * changes nothing at run time, while editing a value changes the id. Because these are public
 * const fields, other assemblies copy the values when they compile, so a changed value reaches
 * them only after they are rebuilt.
 */
namespace TeSysTUtilities
{
    /// <summary>
    /// Ids of the TeSysT functions (menu entries) that the services show, hide, enable or disable.
    /// </summary>
    public static class TeSysTFunctionIds
    {
        public const string FUNCTION_CONNECTTODEVICE = "ConnectToDevice";
        public const string FUNCTION_DISCONNECTFROMDEVICE = "DisconnectFromDevice";
        public const string FUNCTION_PROJECTREAD = "ProjectRead";
        public const string FUNCTION_BACKUP = "Backup";
        public const string FUNCTION_RESTORE = "Restore";
        /// <summary>
        /// Upload runs from device to PC and download, on the next line, from PC to device, as
        /// their values show.
        /// </summary>
        public const string FUNCTION_UPLOAD = "TransferDeviceToPC";
        public const string FUNCTION_DOWNLOAD = "TransferPCToDevice";
        /// <summary>
        /// This constant has no FUNCTION_ prefix, yet it belongs to the same set of ids as its
        /// neighbours.
        /// </summary>
        public const string PARTIAL_DOWNLOAD = "PartialDownload";
        public const string FUNCTION_RESET = "Reset";
        public const string FUNCTION_FAULTRESET = "FaultReset";
        public const string FUNCTION_SELF_TEST = "SelfTest";
        public const string FUNCTION_MAINTENANCE = "Maintenance";
        public const string FUNCTION_SET_DEVICE_DATE_TIME = "SetDeviceDateTime";
        public const string FUNCTION_LAUNCH_FIRMWAREUPDATER = "LaunchFirmwareUpdater";
        public const string FUNCTION_CLEAR = "Clear";
        public const string FUNCTION_CLEAR_ALL = "ClearAll";
        public const string FUNCTION_CLEAR_PROTECTION_SETTINGS = "ClearProtectionSettings";
        public const string FUNCTION_CLEAR_NWPORT_SETTINGS = "ClearNWPortSettings";
        public const string FUNCTION_CLEAR_STATISTICS = "ClearStatistics";
        public const string FUNCTION_CLEAR_THERMAL_CAPACITY_LEVEL = "ClearThermalCapacityLevel";
        public const string FUNCTION_PASSWORD = "Password";
        public const string FUNCTION_PASSWORD_CREATE = "CreatePassword";
        public const string FUNCTION_PASSWORD_MODIFY = "ModifyPassword";
        public const string FUNCTION_PASSWORD_DELETE = "DeletePassword";
        public const string FUNCTION_COMMAND = "Command";
        public const string FUNCTION_COMMANDSPANEL = "CommandPanelDisplay";
        /// <summary>
        /// The values of this id and the next end in Service, so they do not mirror their constant
        /// names.
        /// </summary>
        public const string FUNCTION_FACTORYSETTINGS = "ApplyFactorySettingsService";
        public const string FUNCTION_MACRO = "ApplyMacroConfigurationsService";
        public const string FUNCTION_DUAL_STACK_CIP = "DualStackCIP";
        public const string FUNCTION_DUAL_STACK_ETHERNET = "DualStackEthernet";
    }
}
