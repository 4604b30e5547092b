namespace TeSysTSystemServices.Common
{
    /// <summary>
	/// Class <c>TeSysTParametersManagerServices</c> is a overload of <c>ParametersManagerServices</c>.
	/// It is used by the <c>ParametersManagerCore</c> instance to inject TeSysT services.
	/// <see cref="ParametersManager.ParametersManagerCore.Instance"/>
	/// </summary>
    public partial class TeSysTParametersManagerServices : ParametersManager.Services.ParametersManagerServices
    {
		#region Members

		/// <summary>
		/// Member <c>first</c> is used to process specific treatments only in the first call to this service.
		/// </summary>
		private static bool first = true;

        /// <summary>
        /// Constant <c>LOAD_CT_RANGE_MIN</c> contents minimum load CT value.
        /// </summary>
        private static readonly decimal LOAD_CT_RANGE_MIN = 0.2m;
        /// <summary>
        /// Constant <c>LOAD_CT_RANGE_MAX</c> contents maximum load CT value.
        /// </summary>
        private static readonly decimal LOAD_CT_RANGE_MAX = 1000;

        /// <summary>
        /// Constant <c>GROUND_CT_RANGE_MIN</c> contents minimum ground fault CT value.
        /// </summary>
        private static readonly decimal GROUND_CT_RANGE_MIN = 1;

		/// <summary>
		/// Constant <c>GROUND_CT_RANGE_MAX</c> contents maximum ground fault CT value.
		/// </summary>
        private static readonly decimal GROUND_CT_RANGE_MAX = 2000;

        /// <summary>
        /// Menu items to hide.
        /// </summary>
        private static string[] HideMEnuItems = new string[] { "ConnectToDevice", "DisconnectFromDevice", "Reset", "File transfer" };

        /// <summary>
        /// Menu items to hide in SoMachine.
        /// </summary>
        private static string[] HideMenuItemsInSoMachine = new string[]
        {
            "TransferDeviceToParamServer", "TransferParamServerToDevice", "Run1", "Run2", "Stop", "RemoteLocal",
            "Exit Config Mode", "Enter Config Mode", "Reset", "FaultReset", "CreatePassword", "ModifyPassword",
            "DeletePassword", "SetDeviceDateTime", "SelfTest", "LaunchFirmwareUpdater", "NewCustomLogic",
            "OpenCustomLogic", "SaveCustomLogic", "SaveAsCustomLogic", "CloseCustomLogic", "CompileCustomLogic",
            "UploadCustomLogic", "DownloadCustomLogic", "NewGraphicFile", "OpenGraphicFile", "SaveGraphicFileAs",
            "CompileToStructuredText", "Edit", "Copy", "Cut", "Paste", "Delete", "Select All", "Unselect", "View",
            "ShowGridlines", "HideGridlines", "Propertywindow", "Toolbox", "Zoomout", "Zoomin", "ZoomTo",
            "50%", "75%", "100%", "150%", "200%", "400%", "Tools", "Renumberlinks", "Showalllinks", "Hidealllinks",
            "Renumberfunctionblocks", "ClearNWPortSettings", "ClearStatistics", "ClearThermalCapacityLevel",
            "ClearAll", "ClearProtectionSettings"
        };

        /// <summary>
        /// Menu items to show in SoMachine.
        /// </summary>
        private static string[] ShowItemsInSoMachine = new string[]
        {
            "50%", "75%", "100%", "150%", "200%", "400%", "NewCustomLogic", "OpenCustomLogic", "SaveCustomLogic ",
            "SaveAsCustomLogic", "CloseCustomLogic", "CompileCustomLogic", "UploadCustomLogic", "DownloadCustomLogic",
            "NewGraphicFile", "OpenGraphicFile", "SaveGraphicFileAs", "CompileToStructuredText", "Edit", "Copy", "Cut",
            "Paste", "Delete", "Select All", "Unselect", "View", "ShowGridlines", "HideGridlines", "Propertywindow",
            "Toolbox", "Zoomout", "Zoomin", "ZoomTo", "Tools", "Renumberlinks", "Showalllinks", "Hidealllinks",
            "Renumberfunctionblocks"
        };

        /// <summary>
        /// Menu items to disable in Unity.
        /// </summary>
        private static string[] DisableItemsInUnity = new string[] { "Password", "Clear", "Command" };

        /// <summary>
        /// Parent menu items to show in SoMachine.
        /// </summary>
        private static string[] ShowParentItemsInSoMachine = new string[]
        {
            "Password", "Clear", "Custom Logic", "Command", "FunctionBlock Editor", "Maintenance",
            "CommandPanelDisplay", "DeepIdentify"
        };

        /// <summary>
        /// Menu items to show in SoMachine when online.
        /// </summary>
        private static string[] ShowItemsInSoMachineOnline = new string[]
        {
            "TransferDeviceToParamServer", "TransferParamServerToDevice", "Run1", "Run2", "Stop", "RemoteLocal",
            "Exit Config Mode", "Enter Config Mode", "Reset", "FaultReset", "CreatePassword", "ModifyPassword",
            "DeletePassword", "ClearAll", "ClearProtectionSettings", "ClearNWPortSettings", "ClearStatistics",
            "ClearThermalCapacityLevel", "SetDeviceDateTime", "SelfTest"
        };

        /// <summary>
        /// Menu items to hide in SoMachine when online.
        /// </summary>
        private static string[] HideMenuItemsInSoMachineOnline = new string[] { "LaunchFirmwareUpdater" };

        /// <summary>
        /// Topology edition items to hide.
        /// </summary>
        private static string[] HideEditTopo = new string[] { "EditTopologyDialog" };

		#endregion
    }

}
