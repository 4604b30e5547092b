// The resources the scope panel reads: the text of a message that the code does not hold is its key, the images
// are blank placeholders.
namespace ScopePanel.Properties
{
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("ScopePanel.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string CANNOT_DELETE_PRIMARY_TRACE { get { return ResourceManager.GetString("CANNOT_DELETE_PRIMARY_TRACE", Culture); } }
        internal static string CANNOT_DELETE_PRIMARY_TRACE_TITLE { get { return ResourceManager.GetString("CANNOT_DELETE_PRIMARY_TRACE_TITLE", Culture); } }
        internal static string Command_KeepTrace_Apply { get { return ResourceManager.GetString("Command_KeepTrace_Apply", Culture); } }
        internal static string Command_Parameter_Add { get { return ResourceManager.GetString("Command_Parameter_Add", Culture); } }
        internal static string Command_Parameter_Select { get { return ResourceManager.GetString("Command_Parameter_Select", Culture); } }
        internal static string CopyTrace_Filter { get { return ResourceManager.GetString("CopyTrace_Filter", Culture); } }
        internal static string Exception_DialogPanelNotDefined { get { return ResourceManager.GetString("Exception_DialogPanelNotDefined", Culture); } }
        internal static string Exception_ExportTrace_Failed { get { return ResourceManager.GetString("Exception_ExportTrace_Failed", Culture); } }
        internal static string Exception_ImportTrace_Failed { get { return ResourceManager.GetString("Exception_ImportTrace_Failed", Culture); } }
        internal static string Exception_ImportTrace_InvalidFile { get { return ResourceManager.GetString("Exception_ImportTrace_InvalidFile", Culture); } }
        internal static string Exception_OpenConfig_DeviceMisMatch { get { return ResourceManager.GetString("Exception_OpenConfig_DeviceMisMatch", Culture); } }
        internal static string Exception_OpenConfig_Failed { get { return ResourceManager.GetString("Exception_OpenConfig_Failed", Culture); } }
        internal static string Exception_OpenConfig_InvalidFile { get { return ResourceManager.GetString("Exception_OpenConfig_InvalidFile", Culture); } }
        internal static string Exception_SaveConfig_Failed { get { return ResourceManager.GetString("Exception_SaveConfig_Failed", Culture); } }
        internal static string Exception_UnAuthorisedFileAccess { get { return ResourceManager.GetString("Exception_UnAuthorisedFileAccess", Culture); } }
        internal static string LEVELH_LABEL { get { return ResourceManager.GetString("LEVELH_LABEL", Culture); } }
        internal static string LEVELL_LABLE { get { return ResourceManager.GetString("LEVELL_LABLE", Culture); } }
        internal static string MASK_LABEL { get { return ResourceManager.GetString("MASK_LABEL", Culture); } }
        internal static string Message_ChooseAnotherColor { get { return ResourceManager.GetString("Message_ChooseAnotherColor", Culture); } }
        internal static string Message_ConfigOverwrite { get { return ResourceManager.GetString("Message_ConfigOverwrite", Culture); } }
        internal static string Message_DeleteAllTraces { get { return ResourceManager.GetString("Message_DeleteAllTraces", Culture); } }
        internal static string Message_LevelHValuesValidation { get { return ResourceManager.GetString("Message_LevelHValuesValidation", Culture); } }
        internal static string Message_LevelLValuesValidation { get { return ResourceManager.GetString("Message_LevelLValuesValidation", Culture); } }
        internal static string Message_Save_Scope_Configuration_Trace { get { return ResourceManager.GetString("Message_Save_Scope_Configuration_Trace", Culture); } }
        internal static string Message_Title_DeleteAllTrace { get { return ResourceManager.GetString("Message_Title_DeleteAllTrace", Culture); } }
        internal static string Message_Title_Error { get { return ResourceManager.GetString("Message_Title_Error", Culture); } }
        internal static string Message_Title_Information { get { return ResourceManager.GetString("Message_Title_Information", Culture); } }
        internal static string Message_Title_Warning { get { return ResourceManager.GetString("Message_Title_Warning", Culture); } }
        internal static string Setting_Untitled_FileName { get { return ResourceManager.GetString("Setting_Untitled_FileName", Culture); } }
        internal static string Switch_Trigger_View { get { return ResourceManager.GetString("Switch_Trigger_View", Culture); } }
        internal static string Title_Capture_Data { get { return ResourceManager.GetString("Title_Capture_Data", Culture); } }
        internal static string Title_Channels { get { return ResourceManager.GetString("Title_Channels", Culture); } }
        internal static string Title_Fft_Configuration_Dialog { get { return ResourceManager.GetString("Title_Fft_Configuration_Dialog", Culture); } }
        internal static string Title_Select_Scope_Parameter_Dialog { get { return ResourceManager.GetString("Title_Select_Scope_Parameter_Dialog", Culture); } }
        internal static string Title_Settings { get { return ResourceManager.GetString("Title_Settings", Culture); } }
        internal static string Title_Trace_Comment_Dialog { get { return ResourceManager.GetString("Title_Trace_Comment_Dialog", Culture); } }
        internal static string Title_Trigger { get { return ResourceManager.GetString("Title_Trigger", Culture); } }
        internal static string Tooltip_Command_CaptureData_Add { get { return ResourceManager.GetString("Tooltip_Command_CaptureData_Add", Culture); } }
        internal static string Tooltip_Command_CaptureData_Edit { get { return ResourceManager.GetString("Tooltip_Command_CaptureData_Edit", Culture); } }
        internal static string Tooltip_Command_CaptureData_Help { get { return ResourceManager.GetString("Tooltip_Command_CaptureData_Help", Culture); } }
        internal static string Tooltip_Command_CaptureData_Remove { get { return ResourceManager.GetString("Tooltip_Command_CaptureData_Remove", Culture); } }
        internal static string Tooltip_Command_Channel_Add { get { return ResourceManager.GetString("Tooltip_Command_Channel_Add", Culture); } }
        internal static string Tooltip_Command_Channel_Edit { get { return ResourceManager.GetString("Tooltip_Command_Channel_Edit", Culture); } }
        internal static string Tooltip_Command_Channel_Help { get { return ResourceManager.GetString("Tooltip_Command_Channel_Help", Culture); } }
        internal static string Tooltip_Command_Channel_Remove { get { return ResourceManager.GetString("Tooltip_Command_Channel_Remove", Culture); } }
        internal static string Tooltip_Command_Find_Next { get { return ResourceManager.GetString("Tooltip_Command_Find_Next", Culture); } }
        internal static string Tooltip_Command_KeepTrace_Apply { get { return ResourceManager.GetString("Tooltip_Command_KeepTrace_Apply", Culture); } }
        internal static string Tooltip_Command_SettingsAdd { get { return ResourceManager.GetString("Tooltip_Command_SettingsAdd", Culture); } }
        internal static string Tooltip_Command_SettingsEdit { get { return ResourceManager.GetString("Tooltip_Command_SettingsEdit", Culture); } }
        internal static string Tooltip_Command_SettingsHelp { get { return ResourceManager.GetString("Tooltip_Command_SettingsHelp", Culture); } }
        internal static string Tooltip_Command_SettingsRemove { get { return ResourceManager.GetString("Tooltip_Command_SettingsRemove", Culture); } }
        internal static string Tooltip_Command_TraceRecordingStatus { get { return ResourceManager.GetString("Tooltip_Command_TraceRecordingStatus", Culture); } }
        internal static string Tooltip_Command_Trace_ForceTrigger { get { return ResourceManager.GetString("Tooltip_Command_Trace_ForceTrigger", Culture); } }
        internal static string Tooltip_Command_Trace_KeeTrace { get { return ResourceManager.GetString("Tooltip_Command_Trace_KeeTrace", Culture); } }
        internal static string Tooltip_Command_Trace_RemainingTimeStatus { get { return ResourceManager.GetString("Tooltip_Command_Trace_RemainingTimeStatus", Culture); } }
        internal static string Tooltip_Command_Trace_StartTrace { get { return ResourceManager.GetString("Tooltip_Command_Trace_StartTrace", Culture); } }
        internal static string Tooltip_Command_Trace_StopTrace { get { return ResourceManager.GetString("Tooltip_Command_Trace_StopTrace", Culture); } }
        internal static string Tooltip_Command_Trace_ToggleFullScreen { get { return ResourceManager.GetString("Tooltip_Command_Trace_ToggleFullScreen", Culture); } }
        internal static string Tooltip_Command_Trace_ToggleGridLine { get { return ResourceManager.GetString("Tooltip_Command_Trace_ToggleGridLine", Culture); } }
        internal static string Tooltip_Command_Trace_ToggleMultiView { get { return ResourceManager.GetString("Tooltip_Command_Trace_ToggleMultiView", Culture); } }
        internal static string Tooltip_Command_Trigger_Add { get { return ResourceManager.GetString("Tooltip_Command_Trigger_Add", Culture); } }
        internal static string Tooltip_Command_Trigger_Delete { get { return ResourceManager.GetString("Tooltip_Command_Trigger_Delete", Culture); } }
        internal static string Tooltip_Command_Trigger_Edit { get { return ResourceManager.GetString("Tooltip_Command_Trigger_Edit", Culture); } }
        internal static string Tooltip_Command_Trigger_Help { get { return ResourceManager.GetString("Tooltip_Command_Trigger_Help", Culture); } }
        internal static string Tooltip_Command_Widget_Close { get { return ResourceManager.GetString("Tooltip_Command_Widget_Close", Culture); } }
        internal static string TraceExport_FileFilter { get { return ResourceManager.GetString("TraceExport_FileFilter", Culture); } }
        internal static string TraceImage_FileName { get { return ResourceManager.GetString("TraceImage_FileName", Culture); } }
        internal static string TraceImport_FileFilter { get { return ResourceManager.GetString("TraceImport_FileFilter", Culture); } }
        internal static string USER_CONFIRMATION_ON_TYPE_CHANGE { get { return ResourceManager.GetString("USER_CONFIRMATION_ON_TYPE_CHANGE", Culture); } }
        internal static string USER_CONFIRMATION_ON_TYPE_CHANGE_TITLE { get { return ResourceManager.GetString("USER_CONFIRMATION_ON_TYPE_CHANGE_TITLE", Culture); } }
        internal static string VALUE_LABEL { get { return ResourceManager.GetString("VALUE_LABEL", Culture); } }
        internal static global::System.Drawing.Bitmap capturedata1 { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("capturedata1", Culture); } }
        internal static global::System.Drawing.Bitmap capturedata2 { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("capturedata2", Culture); } }
        internal static global::System.Drawing.Bitmap channel { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("channel", Culture); } }
        internal static global::System.Drawing.Bitmap channel_disable { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("channel_disable", Culture); } }
        internal static global::System.Drawing.Bitmap channel_enable { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("channel_enable", Culture); } }
        internal static global::System.Drawing.Bitmap close_sampling { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("close_sampling", Culture); } }
        internal static global::System.Drawing.Bitmap find_next { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("find_next", Culture); } }
        internal static global::System.Drawing.Bitmap force_trigger { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("force_trigger", Culture); } }
        internal static global::System.Drawing.Bitmap fullscreen { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("fullscreen", Culture); } }
        internal static global::System.Drawing.Bitmap help { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("help", Culture); } }
        internal static global::System.Drawing.Bitmap keep_trace { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("keep_trace", Culture); } }
        internal static global::System.Drawing.Bitmap multiview { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("multiview", Culture); } }
        internal static global::System.Drawing.Bitmap open_sampling { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("open_sampling", Culture); } }
        internal static global::System.Drawing.Bitmap settings { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("settings", Culture); } }
        internal static global::System.Drawing.Bitmap show_grid { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("show_grid", Culture); } }
        internal static global::System.Drawing.Bitmap start_trace { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("start_trace", Culture); } }
        internal static global::System.Drawing.Bitmap stop_trace { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("stop_trace", Culture); } }
        internal static global::System.Drawing.Bitmap trigger { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("trigger", Culture); } }
        internal static global::System.Drawing.Bitmap trigger_disable { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("trigger_disable", Culture); } }
        internal static global::System.Drawing.Bitmap trigger_enable { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("trigger_enable", Culture); } }
    }
}
