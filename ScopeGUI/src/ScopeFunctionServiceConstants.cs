/*
 * Names of the functions and services the scope GUI addresses in the functions manager, kept as
 * constants so every caller uses one spelling.
 */
namespace ScopeGUI
{
  public class ScopeFunctionServiceConstants
  {
    /// <summary>
    /// Group name passed first to ChangeFunctionState, with ScopeSlowService or ScopeFastService
    /// naming the function inside it.
    /// </summary>
    public const string SystemFunctions = "SystemFunctions";
    public const string ScopeSlowService = "ScopeSlowService";
    public const string ScopeFastService = "ScopeFastService";
    public const string ScopeImportService = "ScopeImportService";
    public const string ScopeExportService = "ScopeExportService";
    public const string ScopeChannelService = "ScopeChannelService";
    public const string ScopeTriggerService = "ScopeTriggerService";
    public const string ScopeParameterSettingsService = "ScopeParameterSettingsService";
    public const string ScopeCaptureDataService = "ScopeCaptureDataService";
    public const string ScopeSaveConfigurationService = "ScopeSaveConfigurationService";
    public const string ScopeOpenConfigurationService = "ScopeOpenConfigurationService";
    public const string ScopeAddTraceCommentService = "ScopeAddTraceCommentService";
    public const string ScopeCopyTraceImageService = "ScopeCopyTraceImageService";
    public const string ScopeFFTConfigurationService = "ScopeFFTConfigurationService";
    /// <summary>
    /// Unlike the other constants, its value is not the same as its name.
    /// </summary>
    public const string ScopeOscilloscope = "Oscilloscope";
  }
}
