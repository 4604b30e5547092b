/*
 * Holds the scope's runtime state built from the ExtraDataPM parameter model: the fast and slow
 * scope information, a fixed pool of TraceData slots, and the list of ChannelData links that tie
 * channels to slots. LoadModel or one of the ReLoadModel overloads must run before the
 * attribute-backed properties are used, because it binds the DtmId, UsedDevices and
 * SelectedScopeType attributes, builds the trigger enum lists and fills both lists. Slots move
 * between Free, Acquired and Imported. GetFreeTrace hands slots to channels for acquisition, while
 * the import paths read XML trace files into Free slots and announce each one through
 * TraceImported. Changing the active scope type, relinking channels or toggling KeepTrace
 * reassigns slots. Update and clear events from each slot are passed on through this object's own
 * events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;



using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;

using ParametersManager.Valorizations.Attributes.Enum;

using ParametersManager.Valorizations.Configurations;

using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;

using ParametersManager.Valorizations.Parameters;

using ArchitectureLayer.Architecture;
using ScopeGUI.Services;
using Tools.Xml;
using System.Xml;


namespace ScopeGUI.Architecture.ScopeModel
{

    /// <summary>
    /// Class holding Scope Configuration Information.This class provides reference to  FastScope, SlowScope, ActiveScopeType, AcquisitionMode information.
    /// This class holds the acquired traces, related the active traces with the channels.
    /// </summary>
    public sealed class ScopeConfiguration : IScopeConfiguration, IDisposable
    {
        /// <summary>
        /// Relative location of the trace-data XSD. The constructor joins it onto the data folder
        /// path, and both import routes validate trace files against the resulting path.
        /// </summary>
        private const string _ScopeTraceDataSchemaPath = @".\data\Schemas\DtmFmk\DeviceDomain\ScopeGUI\TraceData.xsd";

        #region Fields


        /// <summary>
        /// Fast scope which holds information related to FastScope acquisition.
        /// </summary>
        private ScopeInformation fastScope;

        /// <summary>
        /// Slow scope which holds information related to SlowScope acquisition.
        /// </summary>
        private ScopeInformation slowScope;

        /// <summary>
        /// Parameter service that gives access to the ExtraDataPM model. Every load, reload,
        /// persistence and next-active-trace method reads its configurations and attributes through
        /// it.
        /// </summary>
        private readonly IParametersManagerPort scopeParameter;

        /// <summary>
        /// Built at the end of LoadModel from the ScopeAcquisition configuration. It stays null
        /// until then, and neither ReLoadModel overload replaces it.
        /// </summary>
        private ScopeAcquisition acquisition;
        /// <summary>
        /// Last value given to ActiveDisplayType. Assigning the property copies it onto the trace
        /// slots present at that moment.
        /// </summary>
        private TraceDisplayType activeDisplayType;
        /// <summary>
        /// Backing value for ActiveScopeType. LoadModel writes it directly, so no slot reset runs
        /// there, while the property setter frees all slots when the value changes.
        /// </summary>
        private ScopeType activeScopeType;
        /// <summary>
        /// Cached copy of the DtmId attribute value, read in the load methods and kept in step with
        /// the attribute by the DtmId setter.
        /// </summary>
        private string dtmId;

        /// <summary>
        /// Created lazily by the FftSetting getter while still null.
        /// </summary>
        private FftSettings fftSetting;
        /// <summary>
        /// True while extra keep-trace slots are attached to each configured channel; see the
        /// KeepTrace setter for how they are added and removed.
        /// </summary>
        private bool keepTrace;

        /// <summary>
        /// SelectedScopeType attribute of the ScopeConfig configuration. Its string value picks the
        /// active scope on load, and the ActiveScopeType setter writes changes back to it.
        /// </summary>
        private IAttribute selectedScope;
        /// <summary>
        /// Comma-separated device names, for example "A,B". AddToUsedDevices and
        /// RemovedFromUsedDevices maintain it through the UsedDevices setter.
        /// </summary>
        private string usedDevices;
        #endregion

        #region Member Variables



        /// <summary>
        /// Channel link entries in the order of the ScopeTraceChannelLinks parameters. The load and
        /// relink code index this list by each channel's position in the active scope, so it needs
        /// an entry for every such position. 40 is only the starting capacity.
        /// </summary>
        List<ChannelData> channelLinkList = new List<ChannelData>(40);
        /// <summary>
        /// Full path of the trace-data schema, fixed in the constructor and shared by both import
        /// routes.
        /// </summary>
        readonly string scopeConfigurationFileSchemaPath;

        /// <summary>
        /// List of TraceData hold information related hold the traces.
        /// </summary>
        List<TraceData> traceDataList = new List<TraceData>(40);

        ///   <summary>
        /// false by default; holds the last persistence state set for the trace data
        /// </summary>
        private bool isTraceDataPersisted = false;


        /// <summary>
        /// Service Manager
        /// </summary>
        private readonly ServiceManager servicesManager;

        #endregion

        #region Look Up Attributes

        /// <summary>
        /// DtmId Attribute
        /// </summary>
        private IAttribute dtmIdAttribute;

        /// <summary>
        /// UsedDevice Attribute
        /// </summary>
        private IAttribute usedDeviceAttribute;

        /// <summary>
        /// Scope Kernal Object
        /// </summary>
        private IKernel kernel;


        /// <summary>
        /// Enum attributes of the TriggerSpecifications group, each paired with a list that links
        /// every code value to its label attribute. The TriggerViews pair may stay null when the
        /// model has no such attribute; the other three are filled on every load that finds the
        /// group.
        /// </summary>
        private UInt32EnumAttribute fmkTriggerViews;
        private List<EnumDataObject> fmkTriggerViewsList;

        private UInt32EnumAttribute fmkTriggerConditionType;
        private List<EnumDataObject> fmkTriggerConditionTypeList;

        private UInt32EnumAttribute fmkTriggerMultiConditionLinks;
        private List<EnumDataObject> fmkTriggerMultiConditionLinksList;

        private UInt32EnumAttribute fmkTriggerMode;
        private List<EnumDataObject> fmkTriggerModeList;
        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ScopeConfiguration" /> class.
        /// </summary>
        /// <param name="scopeParameter">The parameter service reference.</param>
        /// <param name="dataFolderPath"></param>
        /// <param name="servicesManager">The services manager.</param>
        /// <param name="kernel">The kernal object.</param>
        public ScopeConfiguration(IParametersManagerPort scopeParameter, string dataFolderPath, ServiceManager servicesManager, IKernel kernel)
        {
            // Only stores the services and computes the schema path. Every model-dependent member
            // stays unset until LoadModel or ReLoadModel runs.
            this.servicesManager = servicesManager;
            // Times the construction; the elapsed milliseconds are written to the debug output at
            // the end.
            Stopwatch sw = new Stopwatch();
            sw.Start();
            this.kernel = kernel;
            Debug.WriteLine("Scope::ScopeConfiguration::Start");
            // Path.Combine keeps dataFolderPath in front because the schema constant is not a
            // rooted path.
            scopeConfigurationFileSchemaPath = System.IO.Path.Combine(dataFolderPath, _ScopeTraceDataSchemaPath);

            this.scopeParameter = scopeParameter;

            Debug.WriteLine("Scope::ScopeConfiguration::End " + sw.ElapsedMilliseconds);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the fast scope.
        /// </summary>
        /// <value>The fast scope.</value>
        public ScopeInformation FastScope
        {
            get { return fastScope; }
            set { fastScope = value; }
        }

        /// <summary>
        /// Gets or sets the slow scope.
        /// </summary>
        /// <value>The slow scope.</value>
        public ScopeInformation SlowScope
        {
            get { return slowScope; }
            set { slowScope = value; }
        }

        /// <summary>
        /// Gets or sets the dtm id.
        /// </summary>
        /// <value>The dtm id.</value>
        public string DtmId
        {
            get { return dtmId; }
            set
            {
                dtmId = value;
                // Writes the new value through to the DtmId attribute. Only the load methods bind
                // that attribute, so this setter must be used only after a load has run.
                dtmIdAttribute.ChangeFrom(this, dtmId);
            }
        }

        /// <summary>
        /// Gets or sets the used devices.
        /// </summary>
        /// <value>The used devices.</value>
        public string UsedDevices
        {
            get { return usedDevices; }
            set
            {
                usedDevices = value;
                // Pushes the value to the UsedDevices attribute. AddToUsedDevices and
                // RemovedFromUsedDevices go through this setter, so both also need a completed
                // load.
                usedDeviceAttribute.ChangeFrom(this, usedDevices);
            }
        }

        /// <summary>
        /// Gets or sets the type of the active scope.
        /// </summary>
        /// <value>The type of the active scope.</value>
        public ScopeType ActiveScopeType
        {
            get { return activeScopeType; }
            set
            {
                // Nothing happens when the type is unchanged, so assigning the same scope again
                // keeps every slot assignment and leaves the attribute untouched.
                if (activeScopeType != value)
                {
                    activeScopeType = value;
                    // Stores the new type in the SelectedScopeType attribute before any slot is
                    // freed; the attribute must already be bound by a load.
                    selectedScope.ChangeFrom(this, activeScopeType);
                    // Every channel loses its active trace and every non-null slot becomes Free,
                    // Imported ones included. Callers such as RelinkChannels or the load code then
                    // hand out slots again for the new scope's channels.
                    for (int i = 0; i < ChannelLinkList.Count; i++)
                    {
                        ChannelLinkList[i].ActiveTrace = 0;
                    }
                    foreach (TraceData trace in traceDataList)
                    {
                        if (trace != null)
                        {
                            trace.Type = TraceType.Free;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the active scope.
        /// </summary>
        /// <value>The active scope.</value>
        public ScopeInformation ActiveScope
        {
            // Any type other than SlowScope selects the fast scope, so the fast scope is the
            // fallback for every other value.
            get { return (activeScopeType == ScopeType.SlowScope) ? slowScope : fastScope; }
        }

        /// <summary>
        /// Gets or sets the trace data list.
        /// </summary>
        /// <value>The trace data list.</value>
        public List<TraceData> TraceDataList
        {
            // The setter swaps the slot pool wholesale. Slots in a new list are not subscribed to
            // this object's forwarding handlers, which are attached only in the load methods.
            get { return traceDataList; }
            set { traceDataList = value; }

        }

        /// <summary>
        /// Gets or sets the channel link list.
        /// </summary>
        /// <value>The channel link list.</value>
        public List<ChannelData> ChannelLinkList
        {
            // Replacing the list does not relink anything. The positional indexing in the load and
            // relink code then applies to whatever list was set.
            get { return channelLinkList; }
            set { channelLinkList = value; }

        }

        /// <summary>
        /// Gets the acquisition.
        /// </summary>
        /// <value>The acquisition.</value>
        public ScopeAcquisition Acquisition
        {
            get { return acquisition; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [keep trace].
        /// </summary>
        /// <value><c>true</c> if [keep trace]; otherwise, <c>false</c>.</value>
        public bool KeepTrace
        {
            get { return keepTrace; }
            set
            {
                // Returns early when the value is unchanged, so turning the feature on twice does
                // not claim a second set of slots.
                if (keepTrace == value)
                {
                    return;
                }
                keepTrace = value;
                if (keepTrace)
                {
                    // Each channel with a bound parameter gets three more slots, at positions 2, 3
                    // and 4, each taken from GetFreeTrace. For example, four bound channels use
                    // twelve slots on top of the ones they already hold. When the pool runs dry,
                    // GetFreeTrace takes over Imported slots and then returns null.
                    foreach (ChannelData channelData in ChannelLinkList)
                    {
                        // Channels without a bound parameter are skipped and get neither slots nor
                        // a KeepTraceChanged notification.
                        if (channelData.ChannelParamInfo != null)
                        {
                            channelData.AddTraceData(2, GetFreeTrace(), this); //For 250ms
                            channelData.AddTraceData(3, GetFreeTrace(), this); //For 500ms
                            channelData.AddTraceData(4, GetFreeTrace(), this); //For 1s
                            // Listeners are told about each channel only after its three slots are
                            // attached.
                            KeepTraceChanged(this, new KeepTraceChangedEventArgs(channelData, keepTrace));
                        }
                    }
                }

                else
                {
                    // When the feature is switched off, the event is raised before
                    // RemoveKeepTraceData, so handlers still see the channel with its keep-trace
                    // slots attached.
                    foreach (ChannelData channelData in ChannelLinkList)
                    {
                        if (channelData.ChannelParamInfo != null)
                        {
                            if (KeepTraceChanged != null)
                            {
                                KeepTraceChanged(this, new KeepTraceChangedEventArgs(channelData, keepTrace));
                            }
                            channelData.RemoveKeepTraceData();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reconfiguring keep trace feature in case of ModelChanged
        /// </summary>
        public void ReconfigureKeepTrace()
        {
            // Uses the same slot allocation as switching KeepTrace on, but without the
            // unchanged-value guard. It runs only while keepTrace is already true, so it can
            // attach keep-trace slots again after the channel and slot lists were rebuilt.
            if (keepTrace)
            {
                foreach (ChannelData channelData in ChannelLinkList)
                {
                    if (channelData.ChannelParamInfo != null)
                    {
                        channelData.AddTraceData(2, GetFreeTrace(), this); //For 250ms
                        channelData.AddTraceData(3, GetFreeTrace(), this); //For 500ms
                        channelData.AddTraceData(4, GetFreeTrace(), this); //For 1s
                        KeepTraceChanged(this, new KeepTraceChangedEventArgs(channelData, keepTrace));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the active display.
        /// </summary>
        /// <value>The type of the active display.</value>
        public TraceDisplayType ActiveDisplayType
        {
            get { return activeDisplayType; }
            set
            {
                activeDisplayType = value;
                // Every slot takes the new display type whatever its Type, Free slots included.
                foreach (TraceData trace in traceDataList)
                {
                    trace.TraceDisplayType = activeDisplayType;
                }
            }
        }

        /// <summary>
        /// Gets or sets the FFT setting.
        /// </summary>
        /// <value>The FFT setting.</value>
        public FftSettings FftSetting
        {
            get
            {
                // Lazy default created on the first read when nothing was assigned: FftSettings(0,
                // 128, FftDisplayMode.Linear). Assigning null makes the next read create a fresh
                // default.
                if (fftSetting == null)
                {
                    fftSetting = new FftSettings(0, 0 + 128, FftDisplayMode.Linear);
                }
                return fftSetting;
            }
            set { fftSetting = value; }
        }


        /// <summary>
        /// Get the List of Trigger Views List
        /// </summary>
        public List<EnumDataObject> FmkTriggerViewsList
        {
            get { return fmkTriggerViewsList; }
        }

        /// <summary>
        /// Gets the Fmk trigger condition type.
        /// </summary>
        /// <value>The Fmk trigger condition type.</value>
        public UInt32EnumAttribute FmkTriggerConditionType
        {
            get { return fmkTriggerConditionType; }
        }

        /// <summary>
        /// Gets the List of the Triggers
        /// </summary>
        /// <value>The list of Fmk trigger condition.</value>
        public List<EnumDataObject> FmkTriggerConditionTypeList
        {
            get { return fmkTriggerConditionTypeList; }
        }

        /// <summary>
        /// Gets the List of the Multi Trigger Conditions
        /// </summary>
        /// <value>The list of Fmk trigger conditions</value>
        public List<EnumDataObject> FmkTriggerMultiConditionLinksList
        {
            get { return fmkTriggerMultiConditionLinksList; }
        }

        /// <summary>
        /// Gets the List of the Multi Trigger Conditions Links
        /// </summary>
        /// <value>The list of Fmk trigger Conditions Links.</value>
        public UInt32EnumAttribute FmkTriggerMultiConditionLinks
        {
            get { return fmkTriggerMultiConditionLinks; }
        }

        /// <summary>
        /// Gets the List of the Trigger Modes
        /// </summary>
        /// <value>The list of Fmk trigger modes.</value>
        public List<EnumDataObject> FmkTriggerModeList
        {
            get { return fmkTriggerModeList; }
        }

        /// <summary>
        /// Gets the Fmk trigger mode.
        /// </summary>
        /// <value>The Fmk trigger Mode.</value>
        public UInt32EnumAttribute FmkTriggerMode
        {
            get { return fmkTriggerMode; }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Gets the free trace. If no free trace found it will return an imported trace.
        /// </summary>
        /// <returns />
        public TraceData GetFreeTrace()
        {
            // First pass: the first Free slot in list order is marked Acquired and returned.
            foreach (TraceData trace in TraceDataList)
            {
                if (trace.Type == TraceType.Free)
                {
                    trace.Type = TraceType.Acquired;
                    return trace;
                }
            }
            // Second pass, reached only when no slot is Free: the first Imported slot is taken
            // over. It is set Free before TraceRemoved is raised with its Id, so handlers see it
            // as released, and is then marked Acquired.
            foreach (TraceData trace in TraceDataList)
            {
                if (trace.Type == TraceType.Imported)
                {
                    trace.Type = TraceType.Free;
                    if (TraceRemoved != null)
                    {
                        TraceRemoved(this, new TraceRemovedEventArgs(trace.Id));
                    }
                    trace.Type = TraceType.Acquired;
                    return trace;
                }
            }
            // Returns null when every slot is Acquired. The callers in this class pass that result
            // straight to AddTraceData.
            return null;
        }


        /// <summary>
        /// Imports trace from the specified file name
        /// </summary>
        /// <param name="fileName">Name of the file to insert the trace.</param>
        /// <returns></returns>
        private bool ImportTraceFromDocument(string fileName)
        {
            // Makes relative file names resolve against the application's startup folder. This
            // changes the process-wide current directory.
            Environment.CurrentDirectory = System.Windows.Forms.Application.StartupPath;
            // Null or empty names throw ArgumentNullException; a name that points to no existing
            // file returns false.
            if (String.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName", "Provide the valid file name");
            }
            if (!System.IO.File.Exists(fileName))
            {
                return false;
            }

            // The document is loaded only when Validate returns false. When Validate returns true,
            // the method returns false without reading the file.
            SchemaValidator validator = new SchemaValidator(fileName, scopeConfigurationFileSchemaPath);
            if (validator.Validate())
            {
                return false;
            }
            else
            {
                XmlDocument document = new XmlDocument();
                // With no resolver, loading the document does not fetch external DTDs or entities.
                document.XmlResolver = null;
                document.Load(fileName);
                // Each child of the root ScopeTraces element becomes one imported trace.
                XmlNode traces = document.SelectSingleNode("ScopeTraces");
                foreach (XmlNode node in traces.ChildNodes)
                {
                    if (node != null)
                    {
                        // ImportTrace claims the first Free slot and marks it Imported. A result
                        // of -1 means no slot is Free; the method then returns false and keeps the
                        // traces already copied from earlier nodes.
                        int index = ImportTrace();
                        if (index != -1)
                        {
                            // Every child element except Name must be present with a value
                            // attribute, because each lookup is dereferenced directly.
                            TraceDataList[index].ParameterDeviceName = node["ParameterDeviceName"].Attributes["value"].Value;
                            TraceDataList[index].ParameterPath = node["ParameterPath"].Attributes["value"].Value;
                            TraceDataList[index].Comments = node["Comment"].Attributes["value"].Value;
                            TraceDataList[index].ConfigDescription = node["ConfigDescription"].Attributes["value"].Value;
                            TraceDataList[index].ParametersSettingsDeviceNames = node["ParametersSettingsDeviceNames"].Attributes["value"].Value;
                            TraceDataList[index].ParametersSettingsPaths = node["ParametersSettingsPath"].Attributes["value"].Value;
                            TraceDataList[index].ParametersSettingsValues = node["ParametersSettingsValues"].Attributes["value"].Value;
                            TraceDataList[index].AxisLabelX = node["UnitXLabel"].Attributes["value"].Value;
                            TraceDataList[index].AxisLabelY = node["UnitYLabel"].Attributes["value"].Value;
                            if (node["Name"] != null)
                            {
                                TraceDataList[index].Name = node["Name"].Attributes["value"].Value;
                            }
                            // The raw point string is kept in DataString and also parsed into
                            // RealData by GetDataPoints, which throws InvalidDataException if the
                            // leading bracketed value does not parse.
                            TraceDataList[index].DataString = node["Trace"].Attributes["value"].Value;
                            TraceDataList[index].RealData = GetDataPoints(node["Trace"].Attributes["value"].Value);
                            // Each trace is announced as soon as it is filled, before the next
                            // node is read.
                            this.TraceImported(traceDataList[index], System.EventArgs.Empty);
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Imports the trace form the specified file.
        /// </summary>
        /// <param name="fileName">Name of the file to insert the trace.</param>
        /// <returns>True if success otherwise false.</returns>
        public bool ImportTrace(string fileName)
        {
            // Same argument rules as the document-based import: null or empty throws, a missing
            // file returns false.
            if (String.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName", "Provide the valid file name");
            }
            if (!System.IO.File.Exists(fileName))
            {
                return false;
            }

            // Collects the errors reported by the reader settings' validation handler; IsValid is
            // read only after the full validation pass below.
            ValidationEventHandlerState state = new ValidationEventHandlerState();
            state.UserMessage = String.Format(CultureInfo.InvariantCulture, "",
                                              GetType().FullName, "");

            // The kernel's file manager builds the reader settings with the trace-data schema
            // attached, and ValidationType.Schema turns validation on for both readers.
            XmlReaderSettings settings = kernel.FilesManager.BuildXmlReaderSettings(scopeConfigurationFileSchemaPath,
                                                                                    state.ValidationEventHandler);
            settings.ValidationType = ValidationType.Schema;
            // The whole file is read once with schema validation before any content is loaded, so
            // state.IsValid already tells of every error when the trace is read.
            using (XmlReader validationReader = XmlReader.Create(fileName, settings))
            {
                while (validationReader.Read()) { }
            }
            // The second reader reuses the same settings and is used to load content only when the
            // first pass found no error.
            using (XmlReader reader = XmlReader.Create(fileName, settings))
            {
                if (state.IsValid)
                {
                    // A new reader sits before its first node with an empty Name, so
                    // ReadToFollowing moves it to the first ScopeTraces element.
                    if (reader.Name != "ScopeTraces")
                    {
                        reader.ReadToFollowing("ScopeTraces");
                    }
                    // ReadSubtree keeps LoadTrace inside that element and its descendants.
                    return LoadTrace(reader.ReadSubtree());
                }
                else
                {
                    Debug.WriteLine("");
                }
            }
            // Reached when validation reported any error; nothing is imported in that case.
            return false;
        }

        /// <summary>
        /// Loads TraceData from Xml
        /// </summary>
        /// <param name="reader">Xml Reader for Load Trace Data </param>
        /// <returns></returns>
        private bool LoadTrace(XmlReader reader)
        {
            // Each TraceDatas element claims one slot. When the slots run out, the method stops
            // with false, but traces loaded from earlier elements stay Imported and have already
            // been announced. Example: two Free slots and three TraceDatas elements load two
            // traces and return false.
            while (reader.ReadToFollowing("TraceDatas"))
            {
                int index = ImportTrace();
                if (index != -1)
                {
                    // The subtree reader keeps LoadTraceData from reading past the current
                    // TraceDatas element.
                    LoadTraceData(reader.ReadSubtree(), index);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Loads all the xml elements which belong to the xml trace Datas and creates appropriate data struct
        /// </summary>
        /// <param name="reader">Xml Reader</param>
        /// <param name="index">Specific Index for data load</param>
        private void LoadTraceData(XmlReader reader, int index)
        {
            // Walks every element of one TraceDatas subtree and copies its value attribute to the
            // matching slot property. Unknown element names are ignored, and absent ones leave
            // whatever the slot held before.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "ParameterDeviceName":
                            TraceDataList[index].ParameterDeviceName = reader.GetAttribute("value");
                            break;
                        case "ParameterPath":
                            TraceDataList[index].ParameterPath = reader.GetAttribute("value");
                            break;
                        case "Name":
                            TraceDataList[index].Name = reader.GetAttribute("value");
                            break;
                        case "Trace":
                            // The point string feeds both RealData and the slot's Modeltrace
                            // attribute. For the attribute every comma is replaced by §, so
                            // "(1,5;2)" is stored as "(1§5;2)".
                            TraceDataList[index].RealData = GetDataPoints(reader.GetAttribute("value"));
                            string traceData = reader.GetAttribute("value").Replace(",", "§");
                            ((ParametersManager.Valorizations.Attributes.Attribute)TraceDataList[index].Modeltrace).ChangeFromString(
                                    this, traceData);
                            break;
                        case "Comment":
                            TraceDataList[index].Comments = reader.GetAttribute("value");
                            break;
                        case "ConfigDescription":
                            TraceDataList[index].ConfigDescription = reader.GetAttribute("value");
                            break;
                        case "ParametersSettingsValues":
                            TraceDataList[index].ParametersSettingsValues = reader.GetAttribute("value");
                            break;
                        case "ParametersSettingsDeviceNames":
                            TraceDataList[index].ParametersSettingsDeviceNames = reader.GetAttribute("value");
                            break;
                        case "ParametersSettingsPath":
                            TraceDataList[index].ParametersSettingsPaths = reader.GetAttribute("value");
                            break;
                        case "UnitXLabel":
                            TraceDataList[index].AxisLabelX = reader.GetAttribute("value");
                            break;
                        case "UnitYLabel":
                            TraceDataList[index].AxisLabelY = reader.GetAttribute("value");
                            break;
                    }
                }
            }
            // Raised once per trace, after the whole subtree has been read.
            this.TraceImported(traceDataList[index], System.EventArgs.Empty);
        }
        /// <summary>
        /// Gets the data points from the specific string
        /// </summary>
        /// <param name="dataPoints">Data Points</param>
        /// <returns>Readed Data</returns>
        private Dictionary<Double, Double> GetDataPoints(String dataPoints)
        {
            // Parses a string of the form [y0](x;y)(x;y)… into a map from X to Y.
            Dictionary<Double, Double> returnData = new Dictionary<double, double>();
            double yValue, xValue;
            // The text between the first character and the first ] must parse as a double in the
            // current culture, otherwise InvalidDataException is thrown. That value itself does
            // not end up in the result. A string with no ] makes Substring throw.
            bool trueValue = Double.TryParse(dataPoints.Substring(1, dataPoints.IndexOf("]") - 1), out yValue); // Here we are reading the Y initial value at the starting with Seperator [
            if (!trueValue) {
                throw new System.IO.InvalidDataException(); }

            // Each match takes an X and a Y, each with an optional leading minus, separated by a
            // semicolon inside parentheses; text outside the matches is ignored.
            Regex checkXY = new Regex(@"\(((?<X>-{0,1}\d*.\d*);(?<Y>-{0,1}\d*.\d*))\)");
            foreach (Match match in checkXY.Matches(dataPoints))
            {
                if (match.Success)
                {
                    string pat = match.Groups["X"].Value;
                    string pat2 = match.Groups["Y"].Value;
                    // X and Y have commas turned into dots before the invariant-culture parse. A Y
                    // that fails to parse drops the whole point.
                    pat = pat.Replace(',', '.');
                    pat2 = pat2.Replace(',', '.');
                    bool correctX = Double.TryParse(pat, NumberStyles.Any, CultureInfo.InvariantCulture, out xValue);
                    bool correctY = Double.TryParse(pat2, NumberStyles.Any, CultureInfo.InvariantCulture, out yValue);
                    if (correctX && correctY)
                    {
                        // Duplicate X values keep the first Y. Example: "[0](1.5;2)(1.5;7)(3;4)"
                        // gives {1.5: 2, 3: 4}.
                        if (!returnData.ContainsKey(xValue))
                        {
                            returnData.Add(xValue, yValue);
                        }
                    }
                }
            }
            return returnData;
        }
        /// <summary>
        /// Gets a value indicating whether [active trace].
        /// </summary>
        /// <param name="traceId">The Id of the trace to check</param>
        /// <param name="channelData">The ChannelData Data object for which trace.</param>
        /// <returns>
        /// 	<c>true</c> if [active trace] [the specified active trace key]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsActiveTrace(string traceId, out ChannelData channelData)
        {
            // Checks the active slot of every channel against traceId, skipping channels with no
            // active slot. If several channels hold the trace, the out parameter ends up with the
            // last one in list order. channelData is null when the result is false.
            bool isActive = false;
            channelData = null;
            foreach (ChannelData chData in channelLinkList)
            {
                if (chData != null)
                {
                    if (chData.ActiveTraceData != null)
                    {
                        if (chData.ActiveTraceData.Id.Equals(traceId))
                        {
                            isActive = true;
                            channelData = chData;
                        }
                    }
                }
            }
            return isActive;
        }

        /// <summary>
        /// Sets the free trace by id.
        /// </summary>
        /// <param name="traceId">The trace id.</param>
        public void SetFreeTraceById(string traceId)
        {
            // Frees only the first slot whose Id matches; an unknown Id changes nothing.
            foreach (TraceData trace in TraceDataList)
            {
                if (trace.Id.Equals(traceId))
                {
                    trace.Type = TraceType.Free;
                    break;
                }
            }
        }

        /// <summary>
        /// Sets the free trace by name.
        /// </summary>
        /// <param name="traceName">Name of the trace.</param>
        public void SetFreeTraceByName(string traceName)
        {
            // Matches the name against each slot's TraceId property, not its Id, and frees the
            // first match.
            foreach (TraceData trace in TraceDataList)
            {
                if (trace.TraceId.Equals(traceName))
                {
                    trace.Type = TraceType.Free;
                    break;
                }
            }
        }

        /// <summary>
        /// Sets the free trace the trace at the specifid index.
        /// </summary>
        /// <param name="traceIndex">The trace index.</param>
        public void SetFreeTrace(int traceIndex)
        {
            // traceIndex must lie inside the list, because the List indexer throws for anything
            // else; a null entry is left alone.
            if (traceDataList[traceIndex] != null)
            {
                traceDataList[traceIndex].Type = TraceType.Free;
            }
        }

        /// <summary>
        /// Relinks the trace for channels.
        /// </summary>
        public void RelinkChannels()
        {
            // First pass: clears every channel's active trace and frees each non-null slot it
            // holds, so those slots can be handed out again below. Imported slots not held by a
            // channel keep their state.
            for (int i = 0; i < ChannelLinkList.Count; i++)
            {
                ChannelLinkList[i].ActiveTrace = 0;
                foreach (TraceData trace in ChannelLinkList[i].Traces)
                {
                    if (trace != null)
                    {
                        trace.Type = TraceType.Free;
                    }
                }
            }
            // Second pass: matches the active scope's channels to channel links by position.
            // Channel k, if it has a bound parameter, gets slot 1 from GetFreeTrace and becomes
            // active on trace 1. Channels without a parameter still advance k, so positions stay
            // aligned.
            int k = 0;
            foreach (ChannelInfo channelInfo in ActiveScope.Channels)
            {
                if (channelInfo.ChannelParamInfo != null)
                {
                    ChannelLinkList[k].ActiveTrace = 1;
                    ChannelLinkList[k].AddTraceData(1, channelInfo.ChannelParamInfo, GetFreeTrace(), this);
                }
                k++;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Imports the trace.
        /// </summary>
        /// <returns></returns>
        private int ImportTrace()
        {
            // Returns the list index of the first Free slot after marking it Imported, or -1 when
            // no slot is Free. Unlike GetFreeTrace, it never takes over Imported or Acquired
            // slots.
            int index = 0;
            foreach (TraceData trace in TraceDataList)
            {
                if (trace.Type == TraceType.Free)
                {
                    trace.Type = TraceType.Imported;
                    return index;
                }
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Loads the model.
        /// </summary>
        public void LoadModel()
        {
            // Builds the whole configuration from the ExtraDataPM model; when the model is
            // missing, nothing is touched.
            IModel iExtraModel = scopeParameter.GetModel("ExtraDataPM");
            if (iExtraModel == null)
                //for failure cases return
                return;
            //when upgrading to version 7 model can contain additional groups like TriggerSpecifications
            IGroup iExtraDataTriggers = iExtraModel.GetGroup("TriggerSpecifications");
            // Debug.Assert checks this only in debug builds, so the model is required to contain
            // the TriggerSpecifications group and the three enum attributes asserted below.
            Debug.Assert(iExtraDataTriggers != null);
            fmkTriggerViews = iExtraDataTriggers.GetAttribute("TriggerViews") as UInt32EnumAttribute;
            System.Diagnostics.Debug.WriteLine("TODO::Please define TriggerViews attribute under TriggerSpecifications in ExtraData.PM\r\nPlease check migration doc.");

            // TriggerViews is optional. Without it, the views list keeps its previous value, which
            // is null on a first load.
            if (this.fmkTriggerViews != null)
            {
                // Each displayed value is mapped to its code value, and the label attribute is
                // looked up by a path built from that code. For a code value C the path is
                // MDL#ExtraDataPM|TYP#Enum_TriggerViews|ATB#C_Label. The three lists below follow
                // the same pattern, each with its own TYP part.
                IEnumerable<string> possibleValues = fmkTriggerViews.GetPossibleDisplayedValues();
                fmkTriggerViewsList = new List<EnumDataObject>();
                foreach (string curValue in possibleValues)
                {
                    string triggerView = fmkTriggerViews.GetCodeValueFromDisplayedValue(curValue);
                    IAttribute attributeLabel = scopeParameter.GetAttribute("MDL#ExtraDataPM|TYP#Enum_TriggerViews|ATB#" + triggerView + "_Label");
                    Debug.Assert(attributeLabel != null);
                    EnumDataObject triggerlist = new EnumDataObject(triggerView, attributeLabel);
                    fmkTriggerViewsList.Add(triggerlist);
                }
            }

            fmkTriggerConditionType = iExtraDataTriggers.GetAttribute("TriggerConditionType") as UInt32EnumAttribute;
            Debug.Assert(fmkTriggerConditionType != null);

            IEnumerable<String> possibleConditionValues = fmkTriggerConditionType.GetPossibleDisplayedValues();

            fmkTriggerConditionTypeList = new List<EnumDataObject>();
            foreach (string curValue in possibleConditionValues)
            {
                string triggerConditionType = fmkTriggerConditionType.GetCodeValueFromDisplayedValue(curValue);
                 IAttribute attributeLabel = scopeParameter.GetAttribute("MDL#ExtraDataPM|TYP#Enum_TriggerConditionsTypes|ATB#" + triggerConditionType + "_Label");
                Debug.Assert(attributeLabel != null);
                EnumDataObject triggerConditionlist = new EnumDataObject(triggerConditionType, attributeLabel);
                fmkTriggerConditionTypeList.Add(triggerConditionlist);
            }
            


            fmkTriggerMultiConditionLinks = iExtraDataTriggers.GetAttribute("MultiConditionLinks") as UInt32EnumAttribute;
            Debug.Assert(fmkTriggerMultiConditionLinks != null);

            IEnumerable<String> possibleMultiConditions = fmkTriggerMultiConditionLinks.GetPossibleDisplayedValues();

            fmkTriggerMultiConditionLinksList = new List<EnumDataObject>();
            foreach (string curValue in possibleMultiConditions)
            {
                string triggerMultiLink = fmkTriggerMultiConditionLinks.GetCodeValueFromDisplayedValue(curValue);
                IAttribute multiLink = scopeParameter.GetAttribute("MDL#ExtraDataPM|TYP#Enum_TriggerConditionsLinks|ATB#" + triggerMultiLink + "_Label");
                Debug.Assert(multiLink != null);
                EnumDataObject multiTriggerlist = new EnumDataObject(triggerMultiLink, multiLink);
                fmkTriggerMultiConditionLinksList.Add(multiTriggerlist);
            }

            fmkTriggerMode = iExtraDataTriggers.GetAttribute("TriggerMode") as UInt32EnumAttribute;
            Debug.Assert(fmkTriggerMode != null);

            IEnumerable<String> possibleTriggerMode = fmkTriggerMode.GetPossibleDisplayedValues();

            fmkTriggerModeList = new List<EnumDataObject>();
            foreach (string curValue in possibleTriggerMode)
            {
                string triggerModeIndex = fmkTriggerMode.GetCodeValueFromDisplayedValue(curValue);
                IAttribute triggerMode = scopeParameter.GetAttribute("MDL#ExtraDataPM|TYP#Enum_TriggerModes|ATB#" + triggerModeIndex + "_Label");
                Debug.Assert(triggerMode != null);
                EnumDataObject triggerModeList = new EnumDataObject(triggerModeIndex, triggerMode);
                // Adds through the FmkTriggerModeList property, which returns the list just
                // assigned.
                FmkTriggerModeList.Add(triggerModeList);
            }

            IConfiguration iconfigScope = iExtraModel.GetConfiguration("ScopeConfig");

            // Without ScopeConfig the method stops here. The trigger lists are built, but the
            // scopes, slots, channel links and acquisition stay unset.
            if (iconfigScope == null)
                //for failure cases return
                return;

            dtmIdAttribute = iconfigScope.GetAttribute("DtmId");
            // Binds the attributes that the DtmId, UsedDevices and ActiveScopeType setters later
            // write to, and caches their current values.
            dtmId = dtmIdAttribute.AsString();
            usedDeviceAttribute = iconfigScope.GetAttribute("UsedDevices");
            usedDevices = usedDeviceAttribute.AsString();
            selectedScope = iconfigScope.GetAttribute("SelectedScopeType");
            // Writes the field rather than the property, so no slot reset or attribute write
            // happens. Any stored value other than the text of ScopeType.FastScope selects the
            // slow scope.
            activeScopeType = (selectedScope.AsString().Equals(ScopeType.FastScope.ToString()) ? ScopeType.FastScope : ScopeType.SlowScope);

            Debug.WriteLine("Scope::ScopeConfiguration::Creating Slow Scope Data for Scope PM");
            SlowScope = new ScopeInformation(ScopeType.SlowScope, scopeParameter, servicesManager);

            Debug.WriteLine("Scope::ScopeConfiguration::Creating Fast Scope Data for Scope PM");
            FastScope = new ScopeInformation(ScopeType.FastScope, scopeParameter, servicesManager);

            // Slots and channel links are appended without clearing, so the lists grow if this
            // method runs twice. ScopeTraceChannelLinks is read only when ScopeTraces exists, and
            // is then expected to be present.
            IConfiguration iscopeTrace = iExtraModel.GetConfiguration("ScopeTraces");
            if (iscopeTrace != null)
            {
                IList<IParameter> iscopeTraceList = iscopeTrace.GetParameters();
                IList<IParameter> iChannelLinkList = iExtraModel.GetConfiguration("ScopeTraceChannelLinks").GetParameters();
                for (int i = 0; i < iChannelLinkList.Count; i++)
                {
                    ChannelData channelData = new ChannelData(iChannelLinkList[i]);
                    ChannelLinkList.Add(channelData);
                }
                for (int i = 0; i < iscopeTraceList.Count; i++)
                {
                    TraceData traceData = new TraceData(iscopeTraceList[i], servicesManager);
                    TraceDataList.Add(traceData);
                    // Each slot's update and clear events are passed on through this object's
                    // TraceDataUpdated and TraceDataPointsCleared events.
                    traceData.TraceDataUpdated += new EventHandler<TraceDataUpdateEventArgs>(traceData_TraceDataUpdated);
                    traceData.TraceDataPointsCleared += new EventHandler(traceData_TraceDataPointsCleared);
                }
            }
            // Same positional linking as RelinkChannels, done once the slots exist, so each bound
            // channel starts with one acquired slot.
            int j = 0;
            foreach (ChannelInfo channelInfo in ActiveScope.Channels)
            {
                if (channelInfo.ChannelParamInfo != null)
                {
                    ChannelLinkList[j].ActiveTrace = 1;
                    ChannelLinkList[j].AddTraceData(1, channelInfo.ChannelParamInfo, GetFreeTrace(), this);
                }
                j++;
            }
            // Created last, so Acquisition stays null whenever an earlier step returned.
            acquisition = new ScopeAcquisition(iExtraModel.GetConfiguration("ScopeAcquisition"));
        }

        /// <summary>
        /// Sets the trace status to free
        /// </summary>
        public void SetTraceDataToFree()
        {
            // Marks every slot Free, whatever its current use, including Imported slots.
            foreach (TraceData iTrace in this.TraceDataList)
            {
                iTrace.Type = TraceType.Free;
            }
        }


        /// <summary>
        /// Return the status of the trace data if its being exported or not
        /// </summary>
        public bool IsTraceDataPersisted
        {
            get { return isTraceDataPersisted; }
        }

        /// <summary>
        /// if model is switched and reloaded from the file
        /// </summary>
        public bool IsModelReloadedFromfile
        {
            // Set to true only by ReLoadModel(bool) once ScopeConfig is found; nothing in this
            // class sets it back to false.
            get;
            private set;
        }

        /// <summary>
        /// Set the Trace Data State
        /// </summary>
        /// <param name="state"></param>
        public void SetTraceDataPersistanceSate(bool state)
        {
            // Pushes one persistence state onto the isPersistent attribute and the Persisted flag
            // of each parameter in ScopeTraces and ScopeTraceChannelLinks.
            IModel scopeExtraModel = scopeParameter.GetModel("ExtraDataPM");

            if (scopeExtraModel != null)
            {
                IConfiguration scopeTraceConfiguration = scopeExtraModel.GetConfiguration("ScopeTraces");
                if (scopeTraceConfiguration != null)
                {
                    // GetParameters is cast to List; if it returns another IList type, the whole
                    // configuration is skipped. Parameters without an isPersistent attribute keep
                    // their flag.
                    List<IParameter> traces = scopeTraceConfiguration.GetParameters() as List<IParameter>;
                    if (traces != null)
                    {
                        traces.ForEach(xp =>
                        {
                            IExtendedAttribute isPersistance = xp.GetAttribute("isPersistent");
                            if (isPersistance != null)
                            {
                                isPersistance.ChangeFrom(this, state);
                                xp.Persisted = state;
                            }
                        });
                        // The cached state follows only the ScopeTraces configuration and changes
                        // only when that cast succeeded.
                        isTraceDataPersisted = state;
                    }
                }

                // Channel link parameters receive the same state but have no effect on
                // isTraceDataPersisted.
                IConfiguration scopeTraceChannelLinksConfiguration = scopeExtraModel.GetConfiguration("ScopeTraceChannelLinks");
                if (scopeTraceChannelLinksConfiguration != null)
                {
                    List<IParameter> channels = scopeTraceChannelLinksConfiguration.GetParameters() as List<IParameter>;
                    if (channels != null)
                    {
                        channels.ForEach(xp =>
                        {
                            IExtendedAttribute isPersistance = xp.GetAttribute("isPersistent");
                            if (isPersistance != null)
                            {
                                isPersistance.ChangeFrom(this, state);
                                xp.Persisted = state;
                            }
                        });
                    }
                }
            }
        }


        /// <summary>
        /// Reads the isPersistent attribute of every ScopeTraces parameter and ORs it into
        /// isTraceDataPersisted. The field is never cleared here, so once true it stays true until
        /// SetTraceDataPersistanceSate sets it.
        /// </summary>
        public void InitializeTraceDataPersistedState()
        {
            IModel scopeExtraModel = scopeParameter.GetModel("ExtraDataPM");

            if (scopeExtraModel != null)
            {
                IConfiguration scopeTraceConfiguration = scopeExtraModel.GetConfiguration("ScopeTraces");
                if (scopeTraceConfiguration != null)
                {
                    List<IParameter> traces = scopeTraceConfiguration.GetParameters() as List<IParameter>;
                    if (traces != null)
                    {
                        traces.ForEach(xp =>
                        {
                            IExtendedAttribute isPersistance = xp.GetAttribute("isPersistent");
                            if (isPersistance != null)
                            {
                                //ORed on the assumption that 
                                //if any trace is persisted then trace export files window need to be shown
                                isTraceDataPersisted = isTraceDataPersisted | isPersistance.AsBoolean();
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// reloads parameter model
        /// </summary>
        public void ReLoadModel(bool complete)
        {
            // Rebuilds the configuration from the current ExtraDataPM model. It repeats
            // LoadModel's trigger and scope steps, but clears and refills the channel links and
            // slots instead of appending, and does not recreate Acquisition.
            IModel iExtraModel = scopeParameter.GetModel("ExtraDataPM");

            if (iExtraModel == null)
                //for failure cases return
                return;
            //when upgrading to version 7 model can contain additional groups like TriggerSpecifications
            IGroup iExtraDataTriggers = iExtraModel.GetGroup("TriggerSpecifications");
            Debug.Assert(iExtraDataTriggers != null);
            fmkTriggerViews = iExtraDataTriggers.GetAttribute("TriggerViews") as UInt32EnumAttribute;
            System.Diagnostics.Debug.WriteLine("TODO::Please define TriggerViews attribute under TriggerSpecifications in ExtraData.PM\r\nPlease check migration doc.");

            // Unlike the parameterless ReLoadModel, this overload rebuilds the TriggerViews list
            // as well.
            if (this.fmkTriggerViews != null)
            {
                IEnumerable<string> possibleValues = fmkTriggerViews.GetPossibleDisplayedValues();
                fmkTriggerViewsList = new List<EnumDataObject>();
                foreach (string curValue in possibleValues)
                {
                    string triggerView = fmkTriggerViews.GetCodeValueFromDisplayedValue(curValue);
                    IAttribute attributeLabel = scopeParameter.GetAttribute("MDL#ExtraDataPM|TYP#Enum_TriggerViews|ATB#" + triggerView + "_Label");
                    Debug.Assert(attributeLabel != null);
                    EnumDataObject triggerlist = new EnumDataObject(triggerView, attributeLabel);
                    fmkTriggerViewsList.Add(triggerlist);
                }
            }
            fmkTriggerConditionType = iExtraDataTriggers.GetAttribute("TriggerConditionType") as UInt32EnumAttribute;
            Debug.Assert(fmkTriggerConditionType != null);

            IEnumerable<String> possibleConditionValues = fmkTriggerConditionType.GetPossibleDisplayedValues();

            fmkTriggerConditionTypeList = new List<EnumDataObject>();
            foreach (string curValue in possibleConditionValues)
            {
                string triggerConditionType = fmkTriggerConditionType.GetCodeValueFromDisplayedValue(curValue);
                IAttribute attributeLabel = scopeParameter.GetAttribute("MDL#ExtraDataPM|TYP#Enum_TriggerConditionsTypes|ATB#" + triggerConditionType + "_Label");
                Debug.Assert(attributeLabel != null);
                EnumDataObject triggerConditionlist = new EnumDataObject(triggerConditionType, attributeLabel);
                fmkTriggerConditionTypeList.Add(triggerConditionlist);
            }

            fmkTriggerMultiConditionLinks = iExtraDataTriggers.GetAttribute("MultiConditionLinks") as UInt32EnumAttribute;
            Debug.Assert(fmkTriggerMultiConditionLinks != null);

            IEnumerable<String> possibleMultiConditions = fmkTriggerMultiConditionLinks.GetPossibleDisplayedValues();

            fmkTriggerMultiConditionLinksList = new List<EnumDataObject>();
            foreach (string curValue in possibleMultiConditions)
            {
                string triggerMultiLink = fmkTriggerMultiConditionLinks.GetCodeValueFromDisplayedValue(curValue);
                IAttribute multiLink = scopeParameter.GetAttribute("MDL#ExtraDataPM|TYP#Enum_TriggerConditionsLinks|ATB#" + triggerMultiLink + "_Label");
                Debug.Assert(multiLink != null);
                EnumDataObject multiTriggerlist = new EnumDataObject(triggerMultiLink, multiLink);
                fmkTriggerMultiConditionLinksList.Add(multiTriggerlist);
            }

            fmkTriggerMode = iExtraDataTriggers.GetAttribute("TriggerMode") as UInt32EnumAttribute;
            Debug.Assert(fmkTriggerMode != null);

            IEnumerable<String> possibleTriggerMode = fmkTriggerMode.GetPossibleDisplayedValues();

            fmkTriggerModeList = new List<EnumDataObject>();
            foreach (string curValue in possibleTriggerMode)
            {
                string triggerModeIndex = fmkTriggerMode.GetCodeValueFromDisplayedValue(curValue);
                IAttribute triggerMode = scopeParameter.GetAttribute("MDL#ExtraDataPM|TYP#Enum_TriggerModes|ATB#" + triggerModeIndex + "_Label");
                Debug.Assert(triggerMode != null);
                EnumDataObject triggerModeList = new EnumDataObject(triggerModeIndex, triggerMode);
                FmkTriggerModeList.Add(triggerModeList);
            }
            IConfiguration iconfigScope = iExtraModel.GetConfiguration("ScopeConfig");

            if (iconfigScope == null)
                //for failure cases return
                return;


            // The flag is raised only when ScopeConfig exists, before the attributes are bound
            // again.
            IsModelReloadedFromfile = true;

            dtmIdAttribute = iconfigScope.GetAttribute("DtmId");
            dtmId = dtmIdAttribute.AsString();
            usedDeviceAttribute = iconfigScope.GetAttribute("UsedDevices");
            usedDevices = usedDeviceAttribute.AsString();
            selectedScope = iconfigScope.GetAttribute("SelectedScopeType");
            // Unlike LoadModel, this goes through the property. When the stored type differs from
            // the current one, the selection attribute is written and all existing slots are freed
            // before the lists are rebuilt.
            ActiveScopeType = (selectedScope.AsString().Equals(ScopeType.FastScope.ToString()) ? ScopeType.FastScope : ScopeType.SlowScope);

            Debug.WriteLine("Scope::ScopeConfiguration::Creating Slow Scope Data for Scope PM");
            SlowScope = new ScopeInformation(ScopeType.SlowScope, scopeParameter, servicesManager);

            Debug.WriteLine("Scope::ScopeConfiguration::Creating Fast Scope Data for Scope PM");
            FastScope = new ScopeInformation(ScopeType.FastScope, scopeParameter, servicesManager);

            IConfiguration iscopeTrace = iExtraModel.GetConfiguration("ScopeTraces");
            if (iscopeTrace != null)
            {
                IList<IParameter> iscopeTraceList = iscopeTrace.GetParameters();
                // Read only when ScopeTraces exists; ScopeTraceChannelLinks is then expected to be
                // present too.
                IList<IParameter> iChannelLinkList = iExtraModel.GetConfiguration("ScopeTraceChannelLinks").GetParameters();
                // Channel links and slots are rebuilt from scratch, so ChannelData or TraceData
                // objects obtained earlier no longer belong to these lists.
                ChannelLinkList.Clear();
                for (int i = 0; i < iChannelLinkList.Count; i++)
                {
                    ChannelData channelData = new ChannelData(iChannelLinkList[i]);
                    ChannelLinkList.Add(channelData);
                }
                TraceDataList.Clear();
                for (int i = 0; i < iscopeTraceList.Count; i++)
                {
                    TraceData traceData = new TraceData(iscopeTraceList[i], servicesManager);
                    TraceDataList.Add(traceData);
                    traceData.TraceDataUpdated += new EventHandler<TraceDataUpdateEventArgs>(traceData_TraceDataUpdated);
                    traceData.TraceDataPointsCleared += new EventHandler(traceData_TraceDataPointsCleared);
                }
            }
            // Relinks channels by position against the freshly built lists, exactly as LoadModel
            // does.
            int j = 0;
            foreach (ChannelInfo channelInfo in ActiveScope.Channels)
            {
                if (channelInfo.ChannelParamInfo != null)
                {
                    ChannelLinkList[j].ActiveTrace = 1;
                    ChannelLinkList[j].AddTraceData(1, channelInfo.ChannelParamInfo, GetFreeTrace(), this);
                }
                j++;
            }
        }


        /// <summary>
        /// reloads parameter model
        /// </summary>
        public void ReLoadModel()
        {
            // Lighter reload. It refreshes the three required trigger lists, the bound attributes,
            // the active scope type and both scope objects, but keeps the existing slots, channel
            // links and TriggerViews list.
            IModel iExtraModel = scopeParameter.GetModel("ExtraDataPM");

            if (iExtraModel == null)
                //for failure cases return
                return;
            //when upgrading to version 7 model can contain additional groups like TriggerSpecifications
            IGroup iExtraDataTriggers = iExtraModel.GetGroup("TriggerSpecifications");
            Debug.Assert(iExtraDataTriggers != null);

            fmkTriggerConditionType = iExtraDataTriggers.GetAttribute("TriggerConditionType") as UInt32EnumAttribute;
            Debug.Assert(fmkTriggerConditionType != null);

            IEnumerable<String> possibleConditionValues = fmkTriggerConditionType.GetPossibleDisplayedValues();

            fmkTriggerConditionTypeList = new List<EnumDataObject>();

            foreach (string curValue in possibleConditionValues)
            {
                string triggerConditionType = fmkTriggerConditionType.GetCodeValueFromDisplayedValue(curValue);
                IAttribute attributeLabel = scopeParameter.GetAttribute("MDL#ExtraDataPM|TYP#Enum_TriggerConditionsTypes|ATB#" + triggerConditionType + "_Label");
                Debug.Assert(attributeLabel != null);
                EnumDataObject triggerConditionlist = new EnumDataObject(triggerConditionType, attributeLabel);
                fmkTriggerConditionTypeList.Add(triggerConditionlist);
            }

            fmkTriggerMultiConditionLinks = iExtraDataTriggers.GetAttribute("MultiConditionLinks") as UInt32EnumAttribute;
            Debug.Assert(fmkTriggerMultiConditionLinks != null);

            IEnumerable<String> possibleMultiConditions = fmkTriggerMultiConditionLinks.GetPossibleDisplayedValues();

            fmkTriggerMultiConditionLinksList = new List<EnumDataObject>();
            foreach (string curValue in possibleMultiConditions)
            {
                string triggerMultiLink = fmkTriggerMultiConditionLinks.GetCodeValueFromDisplayedValue(curValue);
                IAttribute multiLink = scopeParameter.GetAttribute("MDL#ExtraDataPM|TYP#Enum_TriggerConditionsLinks|ATB#" + triggerMultiLink + "_Label");
                Debug.Assert(multiLink != null);
                EnumDataObject multiTriggerlist = new EnumDataObject(triggerMultiLink, multiLink);
                fmkTriggerMultiConditionLinksList.Add(multiTriggerlist);
            }

            fmkTriggerMode = iExtraDataTriggers.GetAttribute("TriggerMode") as UInt32EnumAttribute;
            Debug.Assert(fmkTriggerMode != null);

            IEnumerable<String> possibleTriggerMode = fmkTriggerMode.GetPossibleDisplayedValues();

            fmkTriggerModeList = new List<EnumDataObject>();
            foreach (string curValue in possibleTriggerMode)
            {
                string triggerModeIndex = fmkTriggerMode.GetCodeValueFromDisplayedValue(curValue);
                IAttribute triggerMode = scopeParameter.GetAttribute("MDL#ExtraDataPM|TYP#Enum_TriggerModes|ATB#" + triggerModeIndex + "_Label");
                Debug.Assert(triggerMode != null);
                EnumDataObject triggerModeList = new EnumDataObject(triggerModeIndex, triggerMode);
                FmkTriggerModeList.Add(triggerModeList);
            }
            IConfiguration iconfigScope = iExtraModel.GetConfiguration("ScopeConfig");

            // Without ScopeConfig, only the trigger lists are refreshed.
            if (iconfigScope == null)
                //for failure cases return
                return;

            dtmIdAttribute = iconfigScope.GetAttribute("DtmId");
            dtmId = dtmIdAttribute.AsString();
            usedDeviceAttribute = iconfigScope.GetAttribute("UsedDevices");
            usedDevices = usedDeviceAttribute.AsString();
            selectedScope = iconfigScope.GetAttribute("SelectedScopeType");
            // Goes through the property, so a changed scope type frees every slot, Imported ones
            // included, before the re-announcement below.
            ActiveScopeType = (selectedScope.AsString().Equals(ScopeType.FastScope.ToString()) ? ScopeType.FastScope : ScopeType.SlowScope);

            Debug.WriteLine("Scope::ScopeConfiguration::Creating Slow Scope Data for Scope PM");
            SlowScope = new ScopeInformation(ScopeType.SlowScope, scopeParameter, servicesManager);

            Debug.WriteLine("Scope::ScopeConfiguration::Creating Fast Scope Data for Scope PM");
            FastScope = new ScopeInformation(ScopeType.FastScope, scopeParameter, servicesManager);

            // Each slot still Imported is announced again through TraceImported so listeners can
            // show it again.
            foreach (TraceData traces in TraceDataList)
            {
                if (this.TraceImported != null && traces.Type == TraceType.Imported)
                    this.TraceImported(traces, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Provides the UsedTrace from TraceData List
        /// </summary>
        /// <param name="index">index </param>
        /// <returns>Used TraceData</returns>
        public TraceData GetUsedTrace(int index)
        {
            // Returns the slot at position index only when it is Acquired or Imported. A Free
            // slot, or an index outside the list, gives null.
            int i = 0;
            foreach (TraceData trace in TraceDataList)
            {
                if (i == index)
                {
                    if (trace.Type == TraceType.Acquired || trace.Type == TraceType.Imported)
                    {
                        return trace;
                    }
                }
                i++;
            }
            return null;
        }

        /// <summary>
        /// Updates the trace data with the current Scope parameter settings attribute values
        /// </summary>
        public void UpdateTraceDataParameterSettings()
        {
            try
            {
                // Reads the three settings strings of the active scope once and copies them onto
                // the active slot of each channel whose slot is Acquired. Imported slots keep the
                // settings they were loaded with.
                String paths = ActiveScope.SettingsData.ModelParametersList;
                String name = ActiveScope.SettingsData.ModelParameterDeviceNamesList;
                String values = ActiveScope.SettingsData.ModelParametersValues;
                foreach (ChannelData channelData in ChannelLinkList)
                {
                    if (channelData.ActiveTraceData == null)
                        continue;
                    if (channelData.ActiveTraceData.Type == TraceType.Acquired)
                    {
                        channelData.ActiveTraceData.ParametersSettingsPaths = paths;
                        channelData.ActiveTraceData.ParametersSettingsDeviceNames = name;
                        channelData.ActiveTraceData.ParametersSettingsValues = values;
                        System.Diagnostics.Debug.WriteLine("PARAMETER SETTING - item.ActiveTraceData.ParametersSettingsPaths : " + paths + " item.ActiveTraceData.ParametersSettingsValues : " + values);
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception, for example when ActiveScope is still null before a load, is
                // written to the debug output and swallowed; channels already updated keep the new
                // values.
                System.Diagnostics.Debug.WriteLine("Exception in UpdateTraceDataParameterSettings Message=" + ex.Message);
            }
        }
        /// <summary>
        /// Handles the TraceDataPointsCleared event of the TraceData  object.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void traceData_TraceDataPointsCleared(object sender, EventArgs e)
        {
            // Passes a slot's clear event on unchanged. The event starts with an empty handler, so
            // it can be raised without a null check.
            TraceDataPointsCleared(sender, e);
        }
        /// <summary>
        /// Serializes the forwarding of slot update events, so TraceDataUpdated handlers reached
        /// through this class do not run concurrently.
        /// </summary>
        readonly object lockObject = new object();
        /// <summary>
        /// Handles the TraceDataUpdated event of the TraceData object.
        /// Invokes the functions
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="TraceDataUpdateEventArgs" /> instance containing the event data.</param>
        private void traceData_TraceDataUpdated(object sender, TraceDataUpdateEventArgs e)
        {
            lock (lockObject)
            {
                TraceDataUpdated(sender, e);
            }
        }

        /// <summary>
        /// Get Trace Data from the TraceDataList
        /// </summary>
        /// <param name="traceId">The UUID of the Trace</param>
        /// <returns></returns>
        public TraceData GetTraceData(string traceId)
        {
            // Linear search by Id; returns the first match, or null when none matches.
            foreach (TraceData traceData in traceDataList)
            {
                if (traceData.Id.Equals(traceId))
                {
                    return traceData;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds to used devices.
        /// </summary>
        /// <param name="deviceName">The name of the device</param>
        public void AddToUsedDevices(string deviceName)
        {

            // Null or empty names are ignored. The existing list is split on commas and compared
            // exactly and case-sensitively, so a name already present is not added again.
            if (String.IsNullOrEmpty(deviceName))
            {
                return;
            }
            string[] fields = usedDevices.Split(',');
            foreach (string deviceString in fields)
            {
                if (deviceString.Equals(deviceName))
                {
                    return;
                }
            }
            // The first entry gets no leading comma. Example: "" plus "A" gives "A"; "A,B" plus
            // "C" gives "A,B,C". The property is used, not the field, so the attribute is updated
            // too.
            if (usedDevices.Length == 0)
            {
                UsedDevices += String.Format("{0}", deviceName);
            }
            else
            {
                UsedDevices += String.Format(",{0}", deviceName);
            }

        }

        /// <summary>
        /// Removes from used devices.
        /// </summary>
        /// <param name="deviceName">Name of the device.</param>
        public void RemovedFromUsedDevices(string deviceName)
        {
            if (String.IsNullOrEmpty(deviceName))
            {
                return;
            }
            // Nothing changes when the name is not in the list.
            string[] fields = usedDevices.Split(',');
            bool isFound = false;
            foreach (string deviceString in fields)
            {
                if (deviceString.Equals(deviceName))
                {
                    isFound = true;
                    break;
                }
            }
            if (!isFound)
            {
                return;
            }
            // Rebuilds the list without every entry equal to the name, each kept entry followed by
            // a comma, then drops the last comma. Example: "A,B,C" without "B" builds "A,C," and
            // ends as "A,C"; "A" without "A" builds nothing and ends as "".
            StringBuilder builder = new StringBuilder();
            foreach (string devName in fields)
            {
                if (devName.Equals(deviceName))
                {
                    continue;
                }
                builder.Append(String.Format("{0},", devName));
            }
            if (builder.Length > 1)
            {
                builder.Remove(builder.Length - 1, 1);
            }
            // Assigned through the property so the UsedDevices attribute follows the new list.
            UsedDevices = builder.ToString();
            builder = null;
        }

        #endregion

        #region Event
        /// <summary>
        /// Occurs when [keep trace changed].
        /// </summary>
        public event EventHandler<KeepTraceChangedEventArgs> KeepTraceChanged = (e, n) =>
         { };

        /// <summary>
        /// Occurs when [trace imported].
        /// </summary>
        public event EventHandler TraceImported = (e, n) => { };

        /// <summary>
        /// Occurs when [trace data updated].
        /// </summary>
        public event EventHandler<TraceDataUpdateEventArgs> TraceDataUpdated = (e, n) =>
         { };

        /// <summary>
        /// Occurs when [trace data points cleared].
        /// </summary>
        public event EventHandler TraceDataPointsCleared = (e, n) =>
         { };

        /// <summary>
        /// Occurs when [trace removed].
        /// </summary>
        public event EventHandler<TraceRemovedEventArgs> TraceRemoved = (e, n) =>
         { };


        #endregion

        #region IDisposable Members
        /// <summary>
        /// Guards Dispose(bool) so its cleanup runs only once.
        /// </summary>
        bool disposed;
        /// <summary>
        /// Dispose the resource.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Dispose the resource.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        private void Dispose(bool disposing)
        {
            // Cleanup drops the slot list and the bound attributes. Afterwards TraceDataList
            // returns null, and the DtmId, UsedDevices and ActiveScopeType setters can no longer
            // be used.
            if (!disposed)
            {
                if (disposing)
                {
                    selectedScope = null;
                    traceDataList.Clear();
                    traceDataList = null;
                    dtmIdAttribute = null;
                    usedDeviceAttribute = null;
                }
                disposed = true;
            }
        }
        #endregion

        #region Remove Channel Properties

        /// <summary>
        /// Resets the channel specific properties of the scope configuration
        /// </summary>
        public void ReInitializeChannelProperties(ScopeType scopeType)
        {
            // Clears device name, parameter binding and path on every channel of the given scope.
            // Any ScopeType other than SlowScope selects the fast scope, and the empty list
            // created first is always replaced. Cleared channels are then skipped by the linking
            // code, which links only channels with ChannelParamInfo.
            IList<ChannelInfo> channelList = new List<ChannelInfo>();

            if (scopeType == ScopeType.SlowScope)
                channelList = this.slowScope.Channels;
            else
                channelList = this.fastScope.Channels;
            foreach (ChannelInfo channel in channelList)
            {
                channel.DeviceName = "";
                channel.ChannelParamInfo = null;
                channel.ParameterPath = "";
            }
        }
        #endregion

        #region Update Next Active Trace

        /// <summary>
        /// Set the next active trace
        /// </summary>
        public void IncrementNextActiveTrace()
        {
            // Advances the NextActiveTrace attribute of the ScopeAcquisition configuration through
            // 1 to 4 and back to 1: 2 becomes 3, while 4 becomes 5 and wraps to 1. The stored
            // object must be a boxed int for the cast, and a missing attribute leaves everything
            // unchanged.
            string strNextActiveTraceParameterPath = "MDL#ExtraDataPM|CFG#ScopeAcquisition|ATB#NextActiveTrace";
            IAttribute nextActiveTrace = this.scopeParameter.GetAttribute(strNextActiveTraceParameterPath);
            int intNextActiveTraceVal = 0;
            if (nextActiveTrace != null)
            {
                intNextActiveTraceVal = (int)nextActiveTrace.AsObject(); //Get the current value and increment by 1
                intNextActiveTraceVal = intNextActiveTraceVal + 1;
                if (intNextActiveTraceVal > 4) //Revert to 1 when the Active Trace is greater than 4
                    intNextActiveTraceVal = 1;
                nextActiveTrace.ChangeFrom(this, intNextActiveTraceVal);
            }
        }

        /// <summary>
        /// Reset the next active trace
        /// </summary>
        public void ResetNextActiveTrace()
        {
            // Sets the same NextActiveTrace attribute back to 1 when it exists; a missing
            // attribute is ignored.
            string strNextActiveTraceParameterPath = "MDL#ExtraDataPM|CFG#ScopeAcquisition|ATB#NextActiveTrace";
            IAttribute nextActiveTrace = this.scopeParameter.GetAttribute(strNextActiveTraceParameterPath);
            if (nextActiveTrace != null)
                nextActiveTrace.ChangeFrom(this, 1);
        }

        #endregion
    }
}
