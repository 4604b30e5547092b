/*
 * Drives a scope screen: it attaches presenters for the capture, settings, trace, trigger and
 * channel panels to the view, switches between slow and fast scope, and saves, loads, imports and
 * exports scope configuration and trace files. Loading checks a file's device identity against the
 * current device, then parses the XML with OpenConfiguration and a family of Get* readers that
 * write straight into the shared IScopeConfiguration model. The chosen scope type is cached in a
 * field and kept in step with IScopeConfiguration.ActiveScopeType and the device parameter
 * service. Paths that touch View expect a view to have been set first.
 */
using System;
using System.Collections.Generic;
using RENLAVO.FM;
using GUILibraryInterfaces.DialogBox;
using ScopeGUI.Architecture;
using ScopeGUI.Properties;
using ScopeGUI.Services;
using System.IO;
using System.Xml;
using System.Drawing;
using ScopeGUI.Architecture.ScopeModel;
using System.Windows.Forms;
using ScopeGUI.ScopeData;
using System.Diagnostics;

namespace ScopeGUI.Controller
{
    /// <summary>
    /// Scope Controller.
    /// </summary>
    public class ScopeController : Controller<ScopeGUI.IView.IScopeView>
    {
        #region Variables

        /// <summary>
        /// Obtained once in the constructor; its OnChanged event is hooked there so every device
        /// parameter change reloads the view's data.
        /// </summary>
        private readonly IDeviceParameterService iDeviceParameterService;
        /// <summary>
        /// Shared scope model that loading writes into and saving reads from; the same service is
        /// also fetched again locally by ExportTrace, GetFftConfiguration and HasTrace.
        /// </summary>
        private readonly ScopeGUI.Architecture.ScopeModel.IScopeConfiguration iScopeConfiguration;
        private readonly ScopeGUIBrick scopeGUIBrick;

        /// <summary>
        /// These four data objects are created once per controller and handed to freshly built
        /// presenters each time OnViewSet runs, so their state outlives any single view.
        /// </summary>
        private readonly ScopeGUI.ScopeData.CaptureData captureData;
        private readonly ScopeGUI.ScopeData.ChannelData channelData;
        private readonly SettingsData settingsData;
        private readonly ScopeGUI.ScopeData.TriggerData triggerData;

        /// <summary>
        /// Cached copy of the scope type; the SelectedScopeType getter resyncs it from the
        /// configuration, and OpenConfiguration sets it directly.
        /// </summary>
        private ScopeType selectedScopeType;

        /// <summary>
        /// Absolute schema path, built once in the constructor by joining the kernel's data root
        /// with the relative schema path below.
        /// </summary>
        private readonly string scopeConfigurationFileSchemaPath;
        /// <summary>
        /// Schema Path to Validate Configuration File.
        /// </summary>
        private const string _ScopeConfigSchemaPath = @".\data\Schemas\DtmFmk\DeviceDomain\ScopeGUI\ScopeConfig.xsd";

        /// <summary>
        /// Set only in OnViewSet, so it stays null until a view is attached.
        /// </summary>
        private ChannelController channelController;
        
        /// <summary>
        /// Null until OnViewSet runs; GetFftConfiguration checks for that before redrawing traces.
        /// </summary>
        private TraceController traceController;
        /// <summary>
        /// Filled by OpenConfiguration from the file's UserPreference section, or through the
        /// UserPreferenceData setter.
        /// </summary>
        private UserPreference userPreferenceData;

        #endregion Variables

        #region Constructor

        /// <summary>
        /// Scope Controller.
        /// </summary>
        /// <param name="scopeGUIBrick">Brick.</param>
        /// <param name="servicesManager">ServiceManager.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if arguments passed are null.</exception>        
        public ScopeController(ScopeGUIBrick scopeGUIBrick, ServiceManager servicesManager)
            : base(servicesManager)
        {
            // Only the brick is checked here; a null servicesManager would fail at the GetService
            // call below instead.
            if (scopeGUIBrick == null)
            {
                throw new ArgumentNullException(Resources.Exception_NullArgs);
            }

            this.scopeGUIBrick = scopeGUIBrick;
            // The service must be fetched and subscribed before any view exists, so the handler
            // below copes with a null View.
            iDeviceParameterService = servicesManager.GetService<IDeviceParameterService>();
            iDeviceParameterService.OnChanged += DeviceParameterService_OnChanged;
            iScopeConfiguration = servicesManager.GetService<IScopeConfiguration>();
            channelData = new ScopeGUI.ScopeData.ChannelData(servicesManager);
            settingsData = new SettingsData(servicesManager);
            triggerData = new ScopeGUI.ScopeData.TriggerData(servicesManager);
            captureData = new ScopeGUI.ScopeData.CaptureData(servicesManager);

            // The kernel's data root is combined with the relative schema path, so validation does
            // not depend on the process's current directory.
            scopeConfigurationFileSchemaPath = System.IO.Path.Combine(scopeGUIBrick.Kernel.GetFullAbsoluteDataPath(null, String.Empty), _ScopeConfigSchemaPath);
        }

        private void DeviceParameterService_OnChanged(object sender)
        {
            // Device changes can arrive while no view is attached; in that case nothing is
            // reloaded.
            if (View != null)
            {
                View.ReloadData();
            }
        }

        /// <summary>
        /// Fast Scope Capabilities Scope Type Supported.
        /// </summary>
        public bool FastScopeSupported
        {
            // Reads the capability object directly with no null check, unlike the active-scope
            // capability properties below.
            get { return iDeviceParameterService.FastScopeCapabilities.ScopeTypeSupported; }
        }

        /// <summary>
        /// Slow Scope Capabilities Scope Type Supported.
        /// </summary>
        public bool SlowScopeSupported
        {
            get { return iDeviceParameterService.SlowScopeCapabilities.ScopeTypeSupported; }
        }

        /// <summary>
        /// Selected Scope Type.
        /// </summary>
        public ScopeType SelectedScopeType
        {
            get
            {
                // Keeps the cached field equal to the configuration, because the setter decides
                // whether anything changed by comparing against that field.
                if (selectedScopeType != iScopeConfiguration.ActiveScopeType)
                {
                    selectedScopeType = iScopeConfiguration.ActiveScopeType;
                }

                return iScopeConfiguration.ActiveScopeType;
            }

            // Setting the current value again does nothing. On a real change the order is: clear
            // the drawn traces, switch the device service, store the type in the configuration,
            // then tell the view, so the view redraws only after the model already holds the new
            // type.
            set
            {
                if (selectedScopeType != value)
                {
                    Debug.WriteLine("Scope::SelectedScopeType - " + value);

                    selectedScopeType = value;
                    
                    if (View != null)
                    {
                        View.ClearTraceHMI();
                    }

                    iDeviceParameterService.SetActiveScope(selectedScopeType);

                    iScopeConfiguration.ActiveScopeType = selectedScopeType;

                    if (View != null)
                    {
                        View.ScopeTypeChanged(selectedScopeType);
                    }
                }
            }
        }

        /// <summary>
        /// Selects Slow Scope.
        /// </summary>
        public void SelectSlowScope()
        {
            // Both Select methods only forward to the view; the type change itself happens when
            // the view writes back through SelectedScopeType.
            View.SelectSlowScope();
        }

        /// <summary>
        /// Selects Fast Scope.
        /// </summary>
        public void SelectFastScope()
        {
            View.SelectFastScope();
        }

        /// <summary>
        /// Check if Scope's Capture Data is Supported.
        /// </summary>
        public bool CaptureSupported
        {
            // Each capability property below returns false when no active scope capabilities
            // exist, so callers can use them before a scope is chosen.
            get { return iDeviceParameterService.ActiveScopeCapabilities != null ? iDeviceParameterService.ActiveScopeCapabilities.CaptureDataSupported : false; }
        }

        /// <summary>
        /// Check if Scope's Force Trigger is Supported.
        /// </summary>
        public bool ForceTriggerSupported
        {
            get { return iDeviceParameterService.ActiveScopeCapabilities != null ? iDeviceParameterService.ActiveScopeCapabilities.ForceTriggerSupported : false; }
        }

        /// <summary>
        /// Check if Scope's Trigger Disable is Supported.
        /// </summary>
        public bool TriggerDisableSupported
        {
            get { return iDeviceParameterService.ActiveScopeCapabilities != null ? iDeviceParameterService.ActiveScopeCapabilities.TriggerDisableSupported : false; }
        }

        /// <summary>
        /// Check if Scope's Remaining Recording is supported.
        /// </summary>
        public bool SupportedRemainingRecordingTime
        {
            get { return iDeviceParameterService.ActiveScopeCapabilities != null ? iDeviceParameterService.ActiveScopeCapabilities.RemainingTimeSupported : false; }
        }

        /// <summary>
        /// Check if Method to set Persistence data is supported by FDT.
        /// </summary>
        public bool IsTraceDataPersistenceSuported
        {
            get { return iDeviceParameterService.ActiveScopeCapabilities != null ? iDeviceParameterService.ActiveScopeCapabilities.PersistTraceData : false; }
        }

        /// <summary>
        /// Gets or Sets User Preference Data.
        /// </summary>
        public UserPreference UserPreferenceData
        {
            // Plain storage with no side effects; the view reads it to restore panel visibility
            // and width after a load.
            get { return userPreferenceData; }
            set { userPreferenceData = value; }
        }

        /// <summary>
        /// Called on Setting View.
        /// </summary>
        protected override void OnViewSet()
        {
            // A released screen leaves the controller with no view, whose devices' changes then reload none.
            if (View == null) return;
            //Set Capture View's Presenter
            ScopeGUI.IView.ICaptureView captureViewPresenter
                = View.GetWidget<ScopeGUI.IView.ICaptureView>(WidgetType.CaptureData);
            // A new presenter is built on every view set, but it reuses the capture data field, so
            // earlier settings carry over.
            captureViewPresenter.Presenter = new CaptureDataController(captureData, servicesManager);

            //Set Setting View's Presenter
            ScopeGUI.IView.ISettingsView settingsViewPresenter
                = View.GetWidget<ScopeGUI.IView.ISettingsView>(WidgetType.Settings);
            settingsViewPresenter.Presenter = new SettingsController(settingsData, servicesManager);

            //Set Trace View's Presenter
            ScopeGUI.IView.ITraceView traceViewPresenter = View.GetTraceWidget();
            // The trace controller is created before the trigger and channel controllers because
            // both receive it in their constructors.
            traceController = new TraceController(servicesManager);
            traceViewPresenter.Presenter = traceController;

            //Set Trigger View's Presenter
            ScopeGUI.IView.ITriggerView triggerViewPresenter
                = View.GetWidget<ScopeGUI.IView.ITriggerView>(WidgetType.Trigger);
            triggerViewPresenter.Presenter = new TriggerController(triggerData, traceController, servicesManager);

            //Set Channel View's Presenter
            ScopeGUI.IView.IChannelView channelViewPresenter
                = View.GetWidget<ScopeGUI.IView.IChannelView>(WidgetType.Channel);
            // Kept in a field so the trace controller can be given a back reference to it just
            // below.
            channelController = new ChannelController(channelData, traceController, servicesManager);
            channelViewPresenter.Presenter = channelController;
            
            //To set Channel Presenter on Trace Controller.
            traceController.Channel = channelController;
            //End of Channel View Presenter

            base.OnViewSet();
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Save Configuration in File.
        /// </summary>
        /// <param name = "owner">Owner.</param>
        /// <returns>True if Configuration is saved in File.</returns>
        public bool SaveConfig(IWin32Window owner)
        {
            // The owner window is used only to decide whether panel layout is read from the view;
            // it is not passed to the dialog.
            bool isUsedByHMI = owner != null;
            
            // The dialog opens on the desktop with the untitled default name and the scope
            // configuration file filter.
            string fileName = Utility.GetFileOfTypeDialog(scopeGUIBrick.functionManager, scopeGUIBrick.Kernel, new FileDialogSettings
                ("SaveFileDialog", Environment.GetFolderPath(Environment.SpecialFolder.Desktop), Resources.Setting_Untitled_FileName
                , Resources.ScopeConfig_FileFilter, false));

            // A null name means the dialog was cancelled; that returns true, so false is reserved
            // for a save that was attempted and failed.
            if (fileName != null)
            {
                return SaveConfig(fileName, isUsedByHMI); 
            }
            
            return true;
        }

        /// <summary>
        /// Save Configuration in File.
        /// </summary>
        /// <param name = "owner">Owner.</param>
        /// <param name = "fileName">Reference Filename.</param>
        /// <returns>True if Configuration is saved in File.</returns>
        public bool SaveConfig(IWin32Window owner, ref string fileName)
        {
            // Same flow as the overload above, except the chosen path is also handed back through
            // fileName; on cancel the caller's fileName is left untouched.
            bool isUsedByHMI = owner != null;

            string selectedFileName = Utility.GetFileOfTypeDialog(scopeGUIBrick.functionManager, scopeGUIBrick.Kernel, new FileDialogSettings
                ("SaveFileDialog", Environment.GetFolderPath(Environment.SpecialFolder.Desktop), Resources.Setting_Untitled_FileName
                , Resources.ScopeConfig_FileFilter, false));

            if (selectedFileName != null)
            {
                fileName = selectedFileName;
                return SaveConfig(selectedFileName, isUsedByHMI);
            }

            return true;
        }

        /// <summary>
        /// A save made without the screen: widget visibility is not read, so the file gets a
        /// default UserPreference.
        /// </summary>
        public bool SaveConfiguration(string fileName)
        {
            return SaveConfig (fileName, false);
        }

        /// <summary>
        /// Save Configuration to File.
        /// </summary>
        /// <param name="fileName">New FileName to Save Configuration.</param>
        /// <param name="isHMILoaded">Indicates whether GUI is loaded.</param>
        /// <returns>True - Saves Scope Configuration Successfully.
        /// False - Saving Scope Configuration Failed.</returns>
        public bool SaveConfig(string fileName, bool isHMILoaded)
        {
            // Null or empty names fail at once, before any view or file access.
            if (String.IsNullOrEmpty(fileName))
            {
                return false;
            }

            UserPreference userPreference = new UserPreference();

            // Only with a loaded screen are the four panel visibilities and the settings panel
            // width captured; otherwise the preference object keeps its defaults.
            if (isHMILoaded)
            {
                userPreference.CaptureVisible = View.GetWidget<ScopeGUI.IView.ICaptureView>(WidgetType.CaptureData).IsVisible;
                userPreference.TriggerVisible = View.GetWidget<ScopeGUI.IView.ITriggerView>(WidgetType.Trigger).IsVisible;
                userPreference.ChannelVisible = View.GetWidget<ScopeGUI.IView.IChannelView>(WidgetType.Channel).IsVisible;
                userPreference.SettingsVisible = View.GetWidget<ScopeGUI.IView.ISettingsView>(WidgetType.Settings).IsVisible;

                userPreference.SettingPanelWidth = View.SettingPanelWidth;
            }

            // The helper returns a pair: element 0 is a bool flag and element 1 the message text
            // to show; it takes the name by ref and may rewrite it.
            object[] readOnlyOrOpen = Utility.IsFileOpenOrReadOnly(ref fileName);

            // The flag matters only for a file that already exists; a new file goes straight to
            // saving. When it blocks, the user sees an error dialog and false is returned.
            if (File.Exists(fileName) && (bool)readOnlyOrOpen[0])
            {
                List<string> messageList = new List<string>();
                messageList.Add(Resources.Exception_SaveConfig_Failed + "\n" + (string)readOnlyOrOpen[1]);
                MsgConf msgConf = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.None, Resources.Message_Title_Error);
                DialogService.DisplayMessageDialogBox(msgConf, scopeGUIBrick.Kernel, messageList);
                return false;
            }

            // The helper's result is the method's result, so a failure inside the writer reports
            // false to the caller.
            return Utility.SaveScopeConfiguration(iScopeConfiguration, fileName, userPreference);
        }

        /// <summary>
        /// Open Configuration from File.
        /// </summary>
        /// <param name="ownerWindow">Owner.</param>
        /// <returns>True if Configuration File is Opened.</returns>
        public bool OpenConfig(IWin32Window ownerWindow)
        {
            // Same pattern as SaveConfig: owner presence selects the screen-refresh path, and a
            // cancelled dialog returns true.
            bool isUsedByHMI = ownerWindow != null;

            string filePath = Utility.GetFileOfTypeDialog(scopeGUIBrick.functionManager, scopeGUIBrick.Kernel, new FileDialogSettings
                    ("OpenFileDialog", Environment.GetFolderPath(Environment.SpecialFolder.Desktop), string.Empty
                    , Resources.ScopeConfig_FileFilter, false));
            
            if (filePath != null)
            {
                return OpenConfig(filePath, isUsedByHMI);
            }

            return true;
        }

        /// <summary>
        /// Exceptions from OpenConfiguration are not caught here and reach the caller.
        /// </summary>
        public bool OpenConfig(string fileName, bool updateHMI)
        {
            bool result = OpenConfiguration(fileName);

            // The view is reloaded only when both a screen exists and the file loaded; KeepTrace
            // is reapplied after the reload so it acts on the fresh model.
            if (updateHMI && result)
            {
                View.ReloadData();
               
                if (iScopeConfiguration.KeepTrace)
                {
                    iScopeConfiguration.ReconfigureKeepTrace();
                }
            }

            // Runs on every call, whether or not the file was loaded.
            ConfigureScopeService();

            return true;
        }
        
        /// <summary>
        /// Open Configuration.
        /// </summary>
        /// <returns>True - Open Configuration file Successful.
        /// False - Opening Configuration file Failed.</returns>
        /// <exception cref="InvalidScopeConfigFileException">Thrown if Invalid Scope configuration file supplied.</exception>
        /// <exception cref="DeviceMismatchException">Thrown If Device mismatch.</exception>
        public bool OpenConfiguration(string fileName)
        {
            // A null, empty or missing file returns false without throwing; only files that exist
            // go on to validation and parsing.
            if (String.IsNullOrEmpty(fileName))
            {
                return false;
            }

            if (!File.Exists(fileName))
            {
                return false;
            }

            try
            {
                SchemaValidator schemaValidator = new SchemaValidator(fileName, scopeConfigurationFileSchemaPath);

                if (schemaValidator.Validate())
                {
                    throw new InvalidScopeConfigFileException();
                }

                // XmlResolver is set to null before Load, so no external entities or DTDs
                // referenced by the file are fetched.
                XmlDocument configDoc = new XmlDocument();
                configDoc.XmlResolver = null;
                configDoc.Load(fileName);

                // A bare name with SelectSingleNode on the document matches only a root element
                // called ScopeConfig; any other root skips all parsing below.
                XmlNode configNode = configDoc.SelectSingleNode("ScopeConfig");

                if (configNode != null)
                {
                    // The file's DtmId must equal the current one exactly (ordinal,
                    // case-sensitive); indexing a missing DtmId element or value attribute throws
                    // and is reported as an invalid file.
                    if (!iScopeConfiguration.DtmId.Equals(configNode["DtmId"].Attributes["value"].Value))
                    {
                        throw new DeviceMismatchException(iScopeConfiguration.DtmId, iScopeConfiguration.UsedDevices);
                    }

                    // The current device list is split on commas with no trimming, so "A, B"
                    // yields "A" and " B", and the file must use the same spacing to match.
                    string[] fdtScopeDevices = iScopeConfiguration.UsedDevices.Split(new char[] { ',' });
                    List<string> fdtScopeDevicesList = new List<string>(fdtScopeDevices.Length);

                    foreach (string value in fdtScopeDevices)
                    {
                        fdtScopeDevicesList.Add(value);
                    }

                    // The file's UsedDevices attribute is split on commas, and every part must appear in
                    // the comma-separated UsedDevices list. For example, a file value "A" passes
                    // against UsedDevices "A,B".
                    string[] fileScopeDevices = configNode["UsedDevices"].Attributes["value"].Value.ToString().Split(new char[] { ',' });
                    bool isDeviceMatching = true;

                    // Every file entry is tested; one missing entry marks a mismatch. For example,
                    // file "A,C" against current "A,B" fails on "C".
                    foreach (string value in fileScopeDevices)
                    {
                        if (!fdtScopeDevicesList.Contains(value))
                        {
                            isDeviceMatching = false;
                        }
                    }

                    if (!isDeviceMatching)
                    {
                        throw new DeviceMismatchException(iScopeConfiguration.DtmId, iScopeConfiguration.UsedDevices);
                    }

                    // After the subset check the model adopts the file's device list, which may be
                    // shorter than the current one.
                    iScopeConfiguration.UsedDevices = configNode["UsedDevices"].Attributes["value"].Value;

                    // The scope type is parsed and applied before any section is read, so the
                    // ActiveScope used in the UserPreference channel loop below is the file's
                    // selected scope. Enum.Parse throws on an unknown name, which ends as an
                    // invalid-file error.
                    selectedScopeType = (ScopeType)Enum.Parse(typeof(ScopeType), configNode["SelectedScopeType"].Attributes["value"].Value);
                    iScopeConfiguration.ActiveScopeType = selectedScopeType;
                    iDeviceParameterService.SetActiveScope(selectedScopeType);

                    XmlNode slowScopeNode = configNode["SlowScope"];

                    // Both scope sections are required: a missing SlowScope or FastScope element
                    // gives a null node here, which throws and is reported as an invalid file.
                    // Unrecognised child names are ignored.
                    foreach (XmlNode node in slowScopeNode.ChildNodes)
                    {
                        switch (node.Name)
                        {
                            case "Sampling":
                                GetSampling(iScopeConfiguration.SlowScope.Sampling, node, ScopeType.SlowScope);
                                break;

                            case "ParametersSetting":
                                GetSettingsData(iScopeConfiguration.SlowScope.SettingsData, node);
                                break;

                            case "CaptureData":
                                GetCaptureData(iScopeConfiguration.SlowScope.Capture, node);
                                break;

                            case "SlowChannels":
                                // Channel properties are reset first, so slots the file leaves out
                                // do not keep values from the previous configuration.
                                iScopeConfiguration.ReInitializeChannelProperties(ScopeType.SlowScope);
                                GetChannels(iScopeConfiguration.SlowScope.Channels, node, ScopeType.SlowScope);
                                break;

                            case "SlowTriggers":
                                GetTriggers(iScopeConfiguration.SlowScope.Triggers, node, ScopeType.SlowScope);
                                break;
                        }
                    }

                    XmlNode fastScopeNode = configNode["FastScope"];

                    // Mirrors the slow scope loop, with the Fast channel and trigger element names
                    // and the FastScope model.
                    foreach (XmlNode node in fastScopeNode.ChildNodes)
                    {
                        switch (node.Name)
                        {
                            case "Sampling":
                                GetSampling(iScopeConfiguration.FastScope.Sampling, node, ScopeType.FastScope);
                                break;

                            case "ParametersSetting":
                                GetSettingsData(iScopeConfiguration.FastScope.SettingsData, node);
                                break;

                            case "CaptureData":
                                GetCaptureData(iScopeConfiguration.FastScope.Capture, node);
                                break;

                            case "FastChannels":
                                iScopeConfiguration.ReInitializeChannelProperties(ScopeType.FastScope);
                                GetChannels(iScopeConfiguration.FastScope.Channels, node, ScopeType.FastScope);
                                break;

                            case "FastTriggers":
                                GetTriggers(iScopeConfiguration.FastScope.Triggers, node, ScopeType.FastScope);
                                break;
                        }
                    }

                    // Starts from defaults, so a file without a UserPreference section restores
                    // default panel visibility and width.
                    UserPreference userPreference = new UserPreference();

                    //Support old Configuration
                    XmlNode userPreferenceNode = configNode["UserPreference"];

                    if (userPreferenceNode != null)
                    {
                        foreach (XmlNode node in userPreferenceNode)
                        {
                            switch (node.Name)
                            {
                                case "SettingPanel":
                                    // A missing Width attribute throws; a value that is not a
                                    // number becomes 0 through GetInt.
                                    userPreference.SettingPanelWidth = GetInt(node.Attributes["Width"].Value);
                                    break;

                                case "Channels":
                                    userPreference.ChannelVisible = GetBoolean(node.Attributes["Visible"].Value);
                                    // The i-th child element maps to the i-th channel of the
                                    // active scope. Channels without parameter info are skipped,
                                    // but i still advances so positions stay aligned; more child
                                    // elements than channels makes the indexer throw, reported as
                                    // an invalid file.
                                    int i = 0;

                                    foreach (XmlNode subNode in node)
                                    {
                                        if (iScopeConfiguration.ActiveScope.Channels[i].ChannelParamInfo != null)
                                        {
                                            iScopeConfiguration.ActiveScope.Channels[i].ChannelParamInfo.ChannelEnabled = GetBoolean(subNode.Attributes["Enabled"].Value);
                                            // The stored integer is read as packed ARGB: for
                                            // example, -65536 is 0xFFFF0000, an opaque red (alpha
                                            // 255, red 255, green 0, blue 0).
                                            iScopeConfiguration.ActiveScope.Channels[i].ChannelParamInfo.ChannelColor = Color.FromArgb(GetInt(subNode.Attributes["Color"].Value));
                                        }

                                        i++;
                                    }
                                    break;

                                case "Trigger":
                                    userPreference.TriggerVisible = GetBoolean(node.Attributes["Visible"].Value);
                                    break;

                                case "ParametersSetting":
                                    userPreference.SettingsVisible = GetBoolean(node.Attributes["Visible"].Value);
                                    break;

                                case "Capture":
                                    userPreference.CaptureVisible = GetBoolean(node.Attributes["Visible"].Value);
                                    break;
                            }
                        }
                    }

                    // Replaced only when a ScopeConfig root was found; otherwise the earlier
                    // preference object stays.
                    userPreferenceData = userPreference;
                }

                //Hide traces when config is loaded.
                foreach (ScopeGUI.Architecture.ScopeModel.ChannelData x in iScopeConfiguration.ChannelLinkList)
                {
                    if (x != null)
                    {
                        x.ActiveTrace = 0;
                    }
                }

                //Reset TraceDataTypes.
                foreach (TraceData traceData in iScopeConfiguration.TraceDataList)
                {
                    if (traceData != null)
                    {
                        traceData.Type = TraceType.Free;
                    }
                }

                View.ClearTraceHMI();
            }
            catch (DeviceMismatchException)
            {
                throw;
            }
            catch (Exception)
            {
                throw new InvalidScopeConfigFileException();
            }

            return true;
        }

        /// <summary>
        /// TryParse leaves 0 on failure, so "abc", an empty string or a null attribute value all
        /// read as 0 rather than throwing.
        /// </summary>
        private static int GetInt(string value)
        {
            Int32.TryParse(value, out int result);
            return result;
        }

        /// <summary>
        /// Slow and Fast element names share handlers because the trigger model is the same for
        /// both; scopeType is passed down so parameter lookups search the right scope. A
        /// SelectedDisplay value that is not a TriggerType name throws from Enum.Parse.
        /// </summary>
        private void GetTriggers(Triggers triggers, XmlNode node, ScopeType scopeType)
        {
            foreach (XmlNode subNode in node)
            {
                switch (subNode.Name)
                {
                    case "SelectedDisplay":
                        triggers.SelectedDisplay = (TriggerType)GetEnumValue(typeof(TriggerType), subNode.Attributes["value"].Value);
                        break;

                    case "SlowExpertTriggers":
                    case "FastExpertTriggers":
                        GetExpertTrigger(triggers.Expert, subNode, scopeType);
                        break;

                    case "SlowStandardTriggers":
                    case "FastStandardTriggers":
                        GetStandardTrigger(triggers.Standard, subNode, scopeType);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads one trigger block: SelectedMode picks the mode object, and each numbered trigger
        /// element fills TriggerList entry 0 or 1. Only four child names are recognised, and other
        /// names are ignored, so the list must already hold at least two entries.
        /// </summary>
        private void GetExpertTrigger(StandardExpertTrigger standardExpertTrigger, XmlNode triggerNode, ScopeType scopeType)
        {
            foreach (XmlNode node in triggerNode)
            {
                switch (node.Name)
                {
                    case "SelectedMode":
                        // If no mode Id matches, GetEnumDataObject returns null and Mode is set to
                        // null.
                        standardExpertTrigger.Mode = GetEnumDataObject(iScopeConfiguration.FmkTriggerModeList, node.Attributes["value"].Value);
                        break;

                    case "SlowExpertTrigger1":
                        foreach (XmlNode subNode in node)
                        {
                            switch (subNode.Name)
                            {
                                case "SelectedDelay":
                                    standardExpertTrigger.TriggerList[0].Delay = GetDouble(subNode.Attributes["value"].Value);
                                    break;

                                case "SelectedFilter":
                                    standardExpertTrigger.TriggerList[0].Filter = GetDouble(subNode.Attributes["value"].Value);
                                    break;

                                // Any child other than delay or filter is taken to be a condition
                                // whose element name is the condition Id; an unknown Id makes
                                // AddCondition throw.
                                default:
                                    AddCondition(subNode.Name, subNode, standardExpertTrigger.TriggerList[0], scopeType);
                                    break;
                            }
                        }
                        break;

                    case "SlowExpertTrigger2":
                        foreach (XmlNode subNode in node)
                        {
                            switch (subNode.Name)
                            {
                                case "SelectedDelay":
                                    standardExpertTrigger.TriggerList[1].Delay = GetDouble(subNode.Attributes["value"].Value);
                                    break;

                                case "SelectedFilter":
                                    standardExpertTrigger.TriggerList[1].Filter = GetDouble(subNode.Attributes["value"].Value);
                                    break;

                                default:
                                    AddCondition(subNode.Name, subNode, standardExpertTrigger.TriggerList[1], scopeType);
                                    break;
                            }
                        }
                        break;

                    // The fast scope case mirrors the slow scope handling above, writing into the
                    // same two list positions.
                    case "FastExpertTrigger1":
                        foreach (XmlNode subNode in node)
                        {
                            switch (subNode.Name)
                            {
                                case "SelectedDelay":
                                    standardExpertTrigger.TriggerList[0].Delay = GetDouble(subNode.Attributes["value"].Value);
                                    break;

                                case "SelectedFilter":
                                    standardExpertTrigger.TriggerList[0].Filter = GetDouble(subNode.Attributes["value"].Value);
                                    break;

                                default:
                                    AddCondition(subNode.Name, subNode, standardExpertTrigger.TriggerList[0], scopeType);
                                    break;
                            }
                        }
                        break;

                    case "FastExpertTrigger2":
                        foreach (XmlNode subNode in node)
                        {
                            switch (subNode.Name)
                            {
                                case "SelectedDelay":
                                    standardExpertTrigger.TriggerList[1].Delay = GetDouble(subNode.Attributes["value"].Value);
                                    break;

                                case "SelectedFilter":
                                    standardExpertTrigger.TriggerList[1].Filter = GetDouble(subNode.Attributes["value"].Value);
                                    break;

                                default:
                                    AddCondition(subNode.Name, subNode, standardExpertTrigger.TriggerList[1], scopeType);
                                    break;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Same reading rules as GetExpertTrigger, but it recognises the Standard element names; an
        /// Expert-named block passed here would be skipped.
        /// </summary>
        private void GetStandardTrigger(StandardExpertTrigger standardExpertTrigger, XmlNode triggerNode, ScopeType scopeType)
        {
            foreach (XmlNode node in triggerNode)
            {
                switch (node.Name)
                {
                    case "SelectedMode":
                        standardExpertTrigger.Mode = GetEnumDataObject(iScopeConfiguration.FmkTriggerModeList, node.Attributes["value"].Value);
                        break;

                    case "SlowStandardTrigger1":
                        foreach (XmlNode subNode in node)
                        {
                            switch (subNode.Name)
                            {
                                case "SelectedDelay":
                                    standardExpertTrigger.TriggerList[0].Delay = GetDouble(subNode.Attributes["value"].Value);
                                    break;

                                case "SelectedFilter":
                                    standardExpertTrigger.TriggerList[0].Filter = GetDouble(subNode.Attributes["value"].Value);
                                    break;

                                default:
                                    AddCondition(subNode.Name, subNode, standardExpertTrigger.TriggerList[0], scopeType);
                                    break;
                            }
                        }
                        break;

                    case "SlowStandardTrigger2":
                        foreach (XmlNode subNode in node)
                        {
                            switch (subNode.Name)
                            {
                                case "SelectedDelay":
                                    standardExpertTrigger.TriggerList[1].Delay = GetDouble(subNode.Attributes["value"].Value);
                                    break;

                                case "SelectedFilter":
                                    standardExpertTrigger.TriggerList[1].Filter = GetDouble(subNode.Attributes["value"].Value);
                                    break;

                                default:
                                    AddCondition(subNode.Name, subNode, standardExpertTrigger.TriggerList[1], scopeType);
                                    break;
                            }
                        }
                        break;

                    case "FastStandardTrigger1":
                        foreach (XmlNode subNode in node)
                        {
                            switch (subNode.Name)
                            {
                                case "SelectedDelay":
                                    standardExpertTrigger.TriggerList[0].Delay = GetDouble(subNode.Attributes["value"].Value);
                                    break;

                                case "SelectedFilter":
                                    standardExpertTrigger.TriggerList[0].Filter = GetDouble(subNode.Attributes["value"].Value);
                                    break;

                                default:
                                    AddCondition(subNode.Name, subNode, standardExpertTrigger.TriggerList[0], scopeType);
                                    break;
                            }
                        }
                        break;

                    case "FastStandardTrigger2":
                        foreach (XmlNode subNode in node)
                        {
                            switch (subNode.Name)
                            {
                                case "SelectedDelay":
                                    standardExpertTrigger.TriggerList[1].Delay = GetDouble(subNode.Attributes["value"].Value);
                                    break;

                                case "SelectedFilter":
                                    standardExpertTrigger.TriggerList[1].Filter = GetDouble(subNode.Attributes["value"].Value);
                                    break;

                                default:
                                    AddCondition(subNode.Name, subNode, standardExpertTrigger.TriggerList[1], scopeType);
                                    break;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Fills an existing condition of the trigger, found by Id, from the child elements; a
        /// condition Id the trigger does not hold makes the whole file invalid.
        /// </summary>
        private void AddCondition(string triggerId, XmlNode conditionNode, ScopeGUI.Architecture.ScopeModel.TriggerData trigger, ScopeType scopeType)
        {
            TriggerCondition triggerCondition = GetTriggerCondition(triggerId, trigger);

            if (triggerCondition == null)
            {
                throw new InvalidScopeConfigFileException();
            }

            foreach (XmlNode node in conditionNode)
            {
                switch (node.Name)
                {
                    case "ParameterDeviceName":
                        triggerCondition.ParameterDeviceName = node.Attributes["value"].Value.ToString();
                        break;

                    // The parameter is resolved at the moment ParameterPath is read, using
                    // whatever device name the condition holds then; the ParameterDeviceName
                    // element must come first in the file for its value to be used, or resolution
                    // may be skipped or use the condition's earlier name.
                    case "ParameterPath":
                        triggerCondition.ParameterPath = node.Attributes["value"].Value.ToString();

                        if (!String.IsNullOrEmpty(triggerCondition.ParameterPath) && !String.IsNullOrEmpty(triggerCondition.ParameterDeviceName))
                        {
                            TriggerParameterInfo info = Utility.GetParameterInfoFromDeviceModel<TriggerParameterInfo>(iDeviceParameterService.RootDeviceModel, scopeType,
                                triggerCondition.ParameterDeviceName, triggerCondition.ParameterPath);

                            if (info != null)
                            {
                                // A new TriggerParameterInfo is built from the found one's Id,
                                // Parameter and ScopeMapping, with its DeviceName copied over, so
                                // the condition holds its own instance rather than the one
                                // returned by the device model lookup.
                                TriggerParameterInfo trig = new TriggerParameterInfo(info.Id, info.Parameter, info.ScopeMapping);
                                trig.DeviceName = info.DeviceName;
                                triggerCondition.TriggerParameter = trig;
                            }
                            else
                            {
                                // A path that names no parameter in the device model aborts the
                                // load; OpenConfiguration reports it as an invalid file.
                                throw new ParameterNotFoundException(triggerCondition.ParameterPath);
                            }
                        }
                        break;

                    case "Selected":
                        triggerCondition.Enabled = GetBoolean(node.Attributes["value"].Value);
                        break;

                    case "Type":
                        triggerCondition.Type = GetEnumDataObject(iScopeConfiguration.FmkTriggerConditionTypeList, node.Attributes["value"].Value);
                        break;

                    case "LinkedWithCondition":
                        // An empty value, or a model with no link types, leaves LinkType as it was
                        // instead of setting it to null.
                        if (iScopeConfiguration.FmkTriggerMultiConditionLinksList.Count != 0 && !string.IsNullOrEmpty(node.Attributes["value"].Value))
                        {
                            triggerCondition.LinkType = GetEnumDataObject(iScopeConfiguration.FmkTriggerMultiConditionLinksList, node.Attributes["value"].Value);
                        }
                        break;

                    // Value1 and Value2 are kept as raw strings; no parsing or range check happens
                    // here.
                    case "Value1":
                        triggerCondition.Value1 = node.Attributes["value"].Value;
                        break;

                    case "Value2":
                        triggerCondition.Value2 = node.Attributes["value"].Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Linear search with ordinal, case-sensitive Equals; the first match wins and null means
        /// not found.
        /// </summary>
        private TriggerCondition GetTriggerCondition(string triggerId, ScopeGUI.Architecture.ScopeModel.TriggerData trigger)
        {
            foreach (TriggerCondition x in trigger.Conditions)
            {
                if (x.Id.Equals(triggerId))
                {
                    return x;
                }
            }

            return null;
        }

        /// <summary>
        /// Case-sensitive Enum.Parse: it throws ArgumentException for an unknown name, and a
        /// numeric string is accepted even when no member has that value.
        /// </summary>
        private object GetEnumValue(Type type, string value)
        {
            return Enum.Parse(type, value);
        }

        /// <summary>
        /// Child elements map to list positions in order, and i advances for every element, so
        /// position is what ties a file entry to a channel. For example, paths "p1", "", "p3" fill
        /// slots 0 and 2 and clear slot 1. The list must have at least as many entries as there are
        /// elements, or the indexer throws.
        /// </summary>
        private void GetChannels(List<ChannelInfo> list, XmlNode nodes, ScopeType scopeType)
        {
            int i = 0;

            foreach (XmlNode node in nodes)
            {
                // Both attributes are required on every channel element, including unused ones; a
                // missing attribute throws and is reported as an invalid file.
                string paramPath = node.Attributes["ParameterPath"].Value;
                string deviceName = node.Attributes["ParameterDeviceName"].Value;

                if (!string.IsNullOrEmpty(paramPath))
                {
                    ChannelParameterInfo info = Utility.GetParameterInfoFromDeviceModel<ChannelParameterInfo>(iDeviceParameterService.RootDeviceModel,
                        scopeType, deviceName, paramPath);

                    if (info != null)
                    {
                        list[i].DeviceName = deviceName;
                        list[i].ParameterPath = paramPath;
                        list[i].ChannelParamInfo = info;
                    }
                    else
                    {
                        // A channel naming a parameter the device model does not have aborts the
                        // whole load rather than leaving that slot empty.
                        throw new ParameterNotFoundException(paramPath);
                    }

                    i++;
                }
                else
                {
                    // An empty path marks the slot unused by clearing its parameter info; its
                    // DeviceName and ParameterPath keep whatever values they had.
                    list[i].ChannelParamInfo = null;
                    i++;
                }
            }
        }

        /// <summary>
        /// The lists are copied as raw attribute strings and not split or checked here;
        /// unrecognised child names are ignored.
        /// </summary>
        private void GetCaptureData(ScopeGUI.Architecture.ScopeModel.CaptureData capture, XmlNode nodes)
        {
            foreach (XmlNode node in nodes)
            {
                switch (node.Name)
                {
                    case "CaptureDataEnable":
                        capture.CaptureEnable = GetBoolean(node.Attributes["value"].Value);
                        break;

                    case "ParameterDeviceNamesList":
                        capture.ModelParameterDeviceNamesList = node.Attributes["value"].Value;
                        break;

                    case "ParametersList":
                        capture.ModelParametersList = node.Attributes["value"].Value;
                        break;

                    case "ParametersValues":
                        capture.ModelParametersValues = node.Attributes["value"].Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Same raw copy as GetCaptureData, without the enable flag.
        /// </summary>
        private void GetSettingsData(ScopeParameterSettingsData scopeParameterSettingsData, XmlNode nodes)
        {
            foreach (XmlNode node in nodes)
            {
                switch (node.Name)
                {
                    case "ParameterDeviceNamesList":
                        scopeParameterSettingsData.ModelParameterDeviceNamesList = node.Attributes["value"].Value;
                        break;

                    case "ParametersList":
                        scopeParameterSettingsData.ModelParametersList = node.Attributes["value"].Value;
                        break;

                    case "ParametersValues":
                        scopeParameterSettingsData.ModelParametersValues = node.Attributes["value"].Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Duration and rate go through GetDouble, so an unreadable number becomes 0; the preset
        /// rate is kept as text.
        /// </summary>
        private void GetSampling(SamplingData samplingData, XmlNode nodes, ScopeType scopeType)
        {
            foreach (XmlNode node in nodes)
            {
                switch (node.Name)
                {
                    case "SelectedDuration":
                        samplingData.Duration = GetDouble(node.Attributes["value"].Value);
                        break;

                    case "SelectedRate":
                        samplingData.Rate = GetDouble(node.Attributes["value"].Value);
                        break;

                    case "SelectedPresetRate":
                        samplingData.PresetRate = node.Attributes["value"].Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Accepts "True" or "false" in any letter case; anything else, including "1" or null,
        /// gives false.
        /// </summary>
        private static bool GetBoolean(string value)
        {
            Boolean.TryParse(value, out bool result);
            return result;
        }

        /// <summary>
        /// Parses with the current culture's number format; a value that fails to parse becomes
        /// 0.0.
        /// </summary>
        private static double GetDouble(string value)
        {
            Double.TryParse(value, out double result);
            return result;
        }

        /// <summary>
        /// Unlike GetTriggerCondition, Ids are compared without regard to case, so "rising" matches
        /// an Id "Rising". The first match is returned, and null when none matches or the list is
        /// empty.
        /// </summary>
        private EnumDataObject GetEnumDataObject(IEnumerable<EnumDataObject> list, string value)
        {
            EnumDataObject result = null;

            foreach (EnumDataObject x in list)
            {
                if (x.Id.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    result = x;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Import file with trace data.
        /// </summary>
        /// <param name = "fileName">Scope File Name.</param>
        /// <returns>True - Import Trace Data from File Successful.
        /// False - Import Trace Data from File Failed.</returns>
        public bool ImportTrace (string fileName)
        {
            // Delegates entirely to the configuration; this controller does no file checks for
            // imports.
            return iScopeConfiguration.ImportTrace(fileName);
        }

        /// <summary>
        /// Forwards the flag to the configuration; IsTraceDataPersistenceSuported reports whether
        /// the active scope supports it.
        /// </summary>
        public void SetTraceDataPersistence(bool state)
        {
            iScopeConfiguration.SetTraceDataPersistanceSate(state);
        }

        /// <summary>
        /// Export File to Save Trace Data.
        /// </summary>
        /// <param name = "fileName">Scope Filename.</param>
        public void ExportTrace(string domainId, string fileName)
        {
            IScopeConfiguration scopeConfiguration = servicesManager.GetService<IScopeConfiguration>();

            // Same lock check as SaveConfig: for an existing file that is flagged, an error dialog
            // is shown and nothing is written. The method returns no result either way, so callers
            // cannot tell the two outcomes apart.
            object[] readOnlyOrOpen = Utility.IsFileOpenOrReadOnly(ref fileName);

            if (File.Exists(fileName) && (bool)readOnlyOrOpen[0])
            {
                List<string> messageList = new List<string>();
                messageList.Add(Resources.Exception_SaveTraces_Failed + "\n" + (string)readOnlyOrOpen[1]);
                MsgConf msgConf = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.None, Resources.Message_Title_Error);
                DialogService.DisplayMessageDialogBox(msgConf, scopeGUIBrick.Kernel, messageList);
            }
            else
            {
                // The export carries the DtmId and device list with the traces, which matches the
                // device identity checked when a configuration is opened.
                ExportTraceData.WriteFile(domainId, scopeConfiguration.DtmId, scopeConfiguration.UsedDevices,
                    scopeConfiguration.TraceDataList, fileName);
            }
        }

        public void GetFftConfiguration()
        {
            Debug.WriteLine("Scope::ScopeController::GetFftConfiguration()");

            IScopeConfiguration scopeConfiguration = servicesManager.GetService<IScopeConfiguration>();

            FftSettings fftSettings = new FftSettings(scopeConfiguration.FftSetting);

            // The dialog is opened with a copy built from the current FFT settings, so editing in
            // the dialog does not change the stored settings until OK is handled below.
            object[] paramList = DialogService.ShowDialog("FftConfiguration", scopeGUIBrick.Kernel, fftSettings);

            // A null result means no dialog panel is registered under this name, which is treated
            // as a setup error rather than a cancel.
            if (paramList == null)
            {
                throw new InvalidOperationException(String.Format(Resources.Exception_DialogPanelNotDefined, "FftConfiguration"));
            }
            else
            {
                // Element 0 is expected to be an object array holding the clicked button's name
                // and then the edited settings.
                object[] dialogValues = paramList[0] as object[];

                if (dialogValues != null && dialogValues.Length != 0)
                {
                    string clickedButton = (string)(dialogValues)[0];

                    if (clickedButton.Equals("OK"))
                    {
                        // Settings that compare equal to the current ones end the method without a
                        // redraw.
                        if (scopeConfiguration.FftSetting == (FftSettings)(dialogValues)[1])
                        {
                            return;
                        }
                        scopeConfiguration.FftSetting = (FftSettings)(dialogValues)[1];

                        // Traces are recomputed only while the FFT display is active; in other
                        // display modes only the stored settings change.
                        if (scopeConfiguration.ActiveDisplayType == TraceDisplayType.FFT)
                        {
                            if (traceController != null)
                            {
                                // Drawn points are cleared first, then each trace that is in use
                                // gets the FFT reapplied and its data sent again; Free slots are
                                // skipped. The autoscale runs once at the end, over the new data.
                                traceController.View.ClearDataPoints();

                                foreach (TraceData traceData in iScopeConfiguration.TraceDataList)
                                {
                                    if (traceData.Type != TraceType.Free)
                                    {
                                        traceData.ApplyFFT();
                                        traceController.View.UpdateTraceData(traceData.Id, traceData.Data);
                                    }
                                }

                                traceController.View.AutoScale();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same null-guarded reload as the device change handler, callable from outside.
        /// </summary>
        public void ReloadScopeHmi()
        {
            if (View != null)
            {
                View.ReloadData();
            }
        }

        #endregion Public Methods

        /// <summary>
        /// True when at least one channel link with an active trace has points in its first trace;
        /// all links are scanned even after a hit. The local variable hides the field of the same
        /// name but refers to the same service.
        /// </summary>
        public bool HasTrace
        {
            get
            {
                bool hasTraceData = false;
                IScopeConfiguration iScopeConfiguration = servicesManager.GetService<IScopeConfiguration>();

                foreach (ScopeGUI.Architecture.ScopeModel.ChannelData channelData in iScopeConfiguration.ChannelLinkList)
                {
                    if (channelData.ActiveTrace > 0)
                    {
                        if (channelData.Traces[0].Data.Count > 0) hasTraceData = true;
                    }
                }
                return hasTraceData;
            }
        }
    }
}
