/*
 * Answers the operate panel's requests about the device family's setting, monitoring and
 * input/output controls, and pushes value changes back to the panel as events. On the first
 * Initialize it searches the kernel's parameters managers for the first model that holds the
 * supported settings group. It takes that model's first configuration as the RAM configuration,
 * then lets the derived class fill the three areas. TreatRequest dispatches each request by type
 * to GetInfo, to PerformAction, or to a plain success answer. Values are read through the derived
 * GetParameterFromRAM and formatted by the parameters manager services, falling back to the
 * attribute's own display. When a linked value changes, the Update methods refresh the control's
 * info and send it back through SendInfoToHMI.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using KernelInterfaces.Techno;
using Operate.Common;
using ParametersManager.Architecture;
using ParametersManager.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev.Architecture;
using UIMessagesLibrary.UISpecificMessages;

namespace Operate.Model
{
    /// <summary>
    /// Business model of the operate tab: finds the device model that holds the device family's operate groups,
    /// keeps the setting, monitoring and input/output controls that the panel shows, answers the panel's
    /// requests (<see cref="MessageIds"/>) and sends it each linked value change.
    /// </summary>
    public abstract class BusinessModel
    {
        /// <summary>
        /// Service id passed to ExecuteInternalService when values are formatted for display. If
        /// that call throws, the attribute's own displayed value is used instead.
        /// </summary>
        private const string PARAMETERS_MANAGER_SERVICES_ID = "ParametersManagerServices";

        /// <summary>
        /// Attribute path in the system device's extra-data parameters manager that Online reads.
        /// Only the exact string ONLINE counts as connected.
        /// </summary>
        private const string CONNECTION_STATUS_PATH = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

        /// <summary>
        /// Set by InitializeDevice to the first configuration of DeviceModel, or to null when the
        /// model has none.
        /// </summary>
        protected IConfiguration ramConfiguration;

        /// <summary>
        /// Not assigned in this class. GetInfo turns it into the list of parameter ids, and null
        /// gives an empty list.
        /// </summary>
        protected IList<IParameter> supportedSettingParamList;

        protected IList<IParameter> supportedMonitoringParamList;

        /// <summary>
        /// Keyed by control id. PerformAction indexes this dictionary with the id returned by
        /// AddSettingParameter, so that method must have added the entry, or the lookup throws.
        /// </summary>
        protected Dictionary<string, SettingParamControlInfo> currentSettingsParameters = new Dictionary<string, SettingParamControlInfo>();

        /// <summary>
        /// Keyed by control id. UpdateMonitoringParameterInfo refreshes the Value of the entries
        /// found here.
        /// </summary>
        protected Dictionary<string, ParamControlInfo> currentMonitoringParameters = new Dictionary<string, ParamControlInfo>();

        protected BusinessModel(BusinessPresenter businessPresenter)
        {
            this.BusinessPresenter = businessPresenter;
            // GetInfo copies this dictionary's values. A derived class may replace the dictionary
            // through the protected setter.
            this.CurrentIOParameters = new Dictionary<string, IOParamControlInfo>();
            // Stays NOT_STARTED until a derived class calls one of the monitoring-service methods.
            this.ServiceState = MonitoringServiceState.NOT_STARTED;
        }

        public BusinessPresenter BusinessPresenter { get; private set; }

        /// <summary>Gets the device model that holds the operate groups.</summary>
        public IModel DeviceModel { get; private set; }

        /// <summary>Gets the system device of the kernel, if any.</summary>
        protected SystemDeviceBrick SystemDevice { get; private set; }

        /// <summary>Gets the device whose parameters manager holds <see cref="DeviceModel"/>, if any.</summary>
        protected IDeviceBrick Device { get; private set; }

        public Dictionary<string, IOParamControlInfo> CurrentIOParameters { get; protected set; }

        protected IList<string> SupportedIOAnalogParamIds { get; set; }

        protected IGroup IOAnalogParametersGroup { get; set; }

        protected IGroup IOLIParametersGroup { get; set; }

        protected IGroup IOOutputParametersGroup { get; set; }

        /// <summary>Gets whether the tab was already shown once: the user's own choice of parameters is then kept.</summary>
        protected bool OperateTabVisited { get; private set; }

        /// <summary>
        /// Apart from the constructor, only the four monitoring-service methods at the end of the
        /// class change it; Start and Continue both give RUNNING.
        /// </summary>
        public MonitoringServiceState ServiceState { get; private set; }

        /// <summary>Gets whether the system device is connected to the device.</summary>
        public bool Online
        {
            get
            {
                // Null when there is no system device or when the path does not resolve; both
                // cases read as offline.
                IAttribute status = this.SystemDevice != null ? this.SystemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_PATH) : null;
                return status != null && status.AsString() == "ONLINE";
            }
        }

        /// <summary>Gets the group of the setting parameters the device family supports.</summary>
        protected abstract string SupportedSettingsGroupName { get; }

        #region Overridden by the device family

        public abstract void NotificationLinkedDataHasChanged(object objectId, object newValue);

        protected abstract void InitializeSettingParameters();

        protected abstract void InitializeMonitoringParameters();

        protected abstract void InitializeIOParameters();

        protected abstract string AddSettingParameter(string parameterId);

        protected abstract string AddMonitoringParameter(string parameterId);

        protected abstract string AddIOParameter(string parameterId);

        protected abstract bool UpdateSettingParameterInfo(string controlId);

        protected abstract bool UpdateIOParameterInfo(string controlId);

        protected abstract void UpdateOnIOParameterValueChange(string controlId);

        protected abstract IParameter GetParameterFromRAM(string parameterId);

        public abstract void UnlinkSettingParameterNotifications(string controlId);

        public abstract void UnlinkMonitoringParameterNotifications(string controlId);

        #endregion

        /// <summary>
        /// Finds the device model (the first model of a parameters manager that holds the supported settings group),
        /// its first configuration as the RAM one, the system device and the device that own it.
        /// </summary>
        protected virtual void InitializeDevice()
        {
            var elements = this.BusinessPresenter.Kernel.ElementsProvider;
            IList<SystemDeviceBrick> systemDevices = elements.GetElements<SystemDeviceBrick>();
            // Only the first system device is kept. With none, SystemDevice is null and Online
            // reads false.
            this.SystemDevice = systemDevices.Count > 0 ? systemDevices[0] : null;
            foreach (ParametersManagerBrick parametersManager in elements.GetElements<ParametersManagerBrick>())
            {
                foreach (IModel model in parametersManager.parameterManagerPort.GetModels())
                {
                    // The DeviceModel check keeps the first matching model. Later managers and
                    // models are still walked but can no longer replace it.
                    if (this.DeviceModel == null && model.GetGroup(this.SupportedSettingsGroupName) != null)
                    {
                        this.DeviceModel = model;
                        IList<IConfiguration> configurations = model.GetConfigurations();
                        this.ramConfiguration = configurations.Count > 0 ? configurations[0] : null;
                        foreach (DeviceBrick device in elements.GetElements<DeviceBrick>())
                        {
                            // Of the devices whose parameters manager is this port, the last one
                            // found is kept as Device. With no match, Device stays null.
                            if (device.parametersManager == parametersManager.parameterManagerPort)
                            {
                                this.Device = device;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>Fills the controls of the three areas; called by the panel's "Initialize".</summary>
        public virtual void Initialize()
        {
            // The device lookup runs until a model is found, so a failed lookup is tried again on
            // the next Initialize.
            if (this.DeviceModel == null)
            {
                InitializeDevice();
            }

            InitializeSettingParameters();
            InitializeMonitoringParameters();
            InitializeIOParameters();
            // Set after the three initializations, so they see false on the first call and true on
            // every later call.
            this.OperateTabVisited = true;
        }

        /// <summary>Answers one request of the panel.</summary>
        public virtual UiResponseMessage TreatRequest(UiRequestMessage request)
        {
            // Request types are tried in turn, and any other type gets a null answer.
            GetInfoRqst getInfo = request as GetInfoRqst;
            if (getInfo != null)
            {
                return new GetInfoRsp(request.PanelId) { InfoId = getInfo.InfoId, Value = GetInfo(getInfo.InfoId) };
            }

            PerformActionRqst performAction = request as PerformActionRqst;
            if (performAction != null)
            {
                // Success is true whatever the action does. A failure can show only as a null
                // Result or as an exception that propagates.
                PerformActionRspExt response = new PerformActionRspExt(request.PanelId) { ActionId = performAction.ActionId, Success = true };
                response.Result = PerformAction(performAction.ActionId, performAction.Arguments);
                return response;
            }

            SetInfoRqst setInfo = request as SetInfoRqst;
            if (setInfo != null)
            {
                // The validated status and the restored value are kept by the panel's controls; nothing to store here.
                return new SetInfoRsp(request.PanelId) { InfoId = setInfo.InfoId, Success = true };
            }

            return null;
        }

        protected virtual object GetInfo(string infoId)
        {
            switch (infoId)
            {
                case MessageIds.GetInfo.UserIsObserver:
                    // Always false in this base model; a derived class may override GetInfo.
                    return false;
                case MessageIds.GetInfo.SupportedSettingParameters:
                    return ParameterIds(this.supportedSettingParamList);
                case MessageIds.GetInfo.SupportedMonitoringParameters:
                    return ParameterIds(this.supportedMonitoringParamList);
                case MessageIds.GetInfo.CurrentSettingParameters:
                    // Each call returns a new list built from the dictionary's values, so later
                    // additions do not change it; the info objects themselves are shared.
                    return new List<SettingParamControlInfo>(this.currentSettingsParameters.Values);
                case MessageIds.GetInfo.CurrentMonitoringParameters:
                    return new List<ParamControlInfo>(this.currentMonitoringParameters.Values);
                case MessageIds.GetInfo.CurrentIOParameters:
                    return new List<IOParamControlInfo>(this.CurrentIOParameters.Values);
                default:
                    return null;
            }
        }

        protected virtual object PerformAction(string actionId, object arguments)
        {
            switch (actionId)
            {
                case MessageIds.PerformAction.Initialize:
                    Initialize();
                    return null;
                case MessageIds.PerformAction.GetEditModeValue:
                    return GetEditModeValue(arguments as ParamControlInfo);
                case MessageIds.PerformAction.WriteEditModeValue:
                    // The panel sends the control's value and whether the user validated it (Return): only then is it
                    // written; else the control gets back the value as it stands.
                    object[] write = (object[])arguments;
                    ParamControlInfo written = write[0] as ParamControlInfo;
                    // Example: with [info, true], info.Value is written and the setting's new
                    // shown value is returned. With [info, false], or with a second item that is
                    // not a bool, the stored value is returned so the control is restored. If the
                    // first item is not a ParamControlInfo, GetEditModeValue(null) is called and
                    // null is returned.
                    return write[1] is bool && (bool)write[1] && written != null ? WriteEditModeValue(written, written.Value) : GetEditModeValue(written);
                case MessageIds.PerformAction.GetIncrementedEditModeValue:
                    // Steps only the value the control holds; nothing reaches the parameter until
                    // WriteEditModeValue.
                    return StepEditModeValue(arguments as ParamControlInfo, 1);
                case MessageIds.PerformAction.GetDecrementedEditModeValue:
                    return StepEditModeValue(arguments as ParamControlInfo, -1);
                case MessageIds.PerformAction.AddSettingParameters:
                    List<SettingParamControlInfo> settings = new List<SettingParamControlInfo>();
                    // The arguments must be a sequence of parameter ids; any other type throws on
                    // the cast.
                    foreach (string parameterId in (IEnumerable<string>)arguments)
                    {
                        string controlId = AddSettingParameter(parameterId);
                        // A null control id means the parameter was not added, and it gets no
                        // entry in the returned list.
                        if (controlId != null)
                        {
                            UpdateSettingParameterInfo(controlId);
                            settings.Add(this.currentSettingsParameters[controlId]);
                        }
                    }

                    // Called once after the loop, even when no parameter was added.
                    NotifyToFDTOnParameterChanged();
                    return settings;
                case MessageIds.PerformAction.AddMonitoringParameters:
                    List<ParamControlInfo> monitorings = new List<ParamControlInfo>();
                    foreach (string parameterId in (IEnumerable<string>)arguments)
                    {
                        string controlId = AddMonitoringParameter(parameterId);
                        if (controlId != null)
                        {
                            // Its result is ignored, so a control whose value cannot be read is
                            // still returned with its Value unchanged.
                            UpdateMonitoringParameterInfo(controlId);
                            monitorings.Add(this.currentMonitoringParameters[controlId]);
                        }
                    }

                    NotifyToFDTOnParameterChanged();
                    return monitorings;
                case MessageIds.PerformAction.Unlink.SettingParameterNotifications:
                    // The arguments must be the control's ParamControlInfo, and its Id, not its
                    // Code, names the links to drop.
                    UnlinkSettingParameterNotifications(((ParamControlInfo)arguments).Id);
                    return null;
                case MessageIds.PerformAction.Unlink.MonitoringParameterNotifications:
                    UnlinkMonitoringParameterNotifications(((ParamControlInfo)arguments).Id);
                    return null;
                case MessageIds.PerformAction.Unlink.AllParameterNotifications:
                    // The presenter drops every link; the chosen parameters stay in the current groups for the next visit.
                    this.BusinessPresenter.UnRegisterAllLinks();
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>Gets the value of a setting as it is edited.</summary>
        protected string GetEditModeValue(ParamControlInfo controlInfo)
        {
            // Reads the Value attribute of the parameter named by the control's Code. A null
            // control, or a missing parameter or attribute, gives null.
            IAttribute value = controlInfo != null ? GetAttributeOfParameterFromRAM(controlInfo.Code, "Value") : null;
            return value != null ? GetDisplayModeValue(value) : null;
        }

        /// <summary>Writes a displayed value into a setting and gives back its value as it now stands.</summary>
        protected string WriteEditModeValue(ParamControlInfo controlInfo, string displayedValue)
        {
            IAttribute value = controlInfo != null ? GetAttributeOfParameterFromRAM(controlInfo.Code, "Value") : null;
            if (value == null)
            {
                return null;
            }

            // Passes the model as the source of the change. Reading the value back afterwards
            // returns what the attribute holds after the change, not the string that was sent.
            value.ChangeFromDisplayedString(this, displayedValue);
            return GetDisplayModeValue(value);
        }

        /// <summary>Gets the value shown in a control one step up or down, not written until validated.</summary>
        protected static string StepEditModeValue(ParamControlInfo controlInfo, int step)
        {
            double value;
            // Parses with the invariant culture after GetValueWithoutUnit. For example, a control
            // value of 12.5 with a step of -1 gives the plain string 11.5, with no unit added
            // back.
            if (controlInfo != null && double.TryParse(Operate.Common.Utilities.GetValueWithoutUnit(controlInfo.Value), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return (value + step).ToString(CultureInfo.InvariantCulture);
            }

            // A value that does not parse as a number is returned unchanged, so the step has no
            // effect.
            return controlInfo != null ? controlInfo.Value : null;
        }

        private static IList<string> ParameterIds(IList<IParameter> parameters)
        {
            List<string> ids = new List<string>();
            if (parameters != null)
            {
                foreach (IParameter parameter in parameters)
                {
                    ids.Add(parameter.Id);
                }
            }

            return ids;
        }

        #region Values and links

        /// <summary>Gets an attribute of a parameter of the RAM configuration, or null.</summary>
        protected IAttribute GetAttributeOfParameterFromRAM(string parameterId, string attributeId)
        {
            IParameter parameter = GetParameterFromRAM(parameterId);
            // GetParameterFromRAM is supplied by the derived class. A null parameter gives null
            // rather than an exception.
            return parameter != null ? parameter.GetAttribute(attributeId) : null;
        }

        /// <summary>Gets an attribute's value as shown, through the parameters manager services when registered.</summary>
        protected string GetDisplayModeValue(IAttribute attribute)
        {
            object[] shown = null;
            try
            {
                // Any exception from the service call is swallowed, and the attribute's own
                // AsDisplayedValue is used instead.
                shown = this.BusinessPresenter.Kernel.ServicesManager.ExecuteInternalService(PARAMETERS_MANAGER_SERVICES_ID, PMServicesType.GetDisplayModeValueOfAttribute, attribute);
            }
            catch (Exception)
            {
                shown = null;
            }

            // The service's answer is used only when its first item is a string; a null, empty or
            // non-string answer also falls back.
            return shown != null && shown.Length > 0 && shown[0] is string ? (string)shown[0] : attribute.AsDisplayedValue();
        }

        /// <summary>Gets the values an enumerated attribute allows, as shown.</summary>
        public static IList<string> GetPossibleValues(IAttribute attribute)
        {
            List<string> values = new List<string>();
            // A null attribute or a null range gives an empty list.
            if (attribute != null && attribute.Range != null)
            {
                foreach (IValueRange allowed in attribute.Range.AllowedValues)
                {
                    // Only set ranges contribute values; allowed ranges of other kinds are
                    // skipped.
                    ISetRange set = allowed as ISetRange;
                    if (set != null)
                    {
                        foreach (object value in set.Values)
                        {
                            values.Add(Convert.ToString(value, CultureInfo.InvariantCulture));
                        }
                    }
                }

                foreach (IValueRange forbidden in attribute.Range.ForbiddenValues)
                {
                    ISetRange set = forbidden as ISetRange;
                    if (set != null)
                    {
                        foreach (object value in set.Values)
                        {
                            // List.Remove drops only the first match, so a value listed twice as
                            // allowed survives one forbidding. For example, allowed {1, 2, 2} with
                            // 2 forbidden leaves 1 and 2.
                            values.Remove(Convert.ToString(value, CultureInfo.InvariantCulture));
                        }
                    }
                }

                IEnumerableAttribute enumerable = attribute as IEnumerableAttribute;
                if (enumerable != null)
                {
                    // Codes are turned into displayed values only after the forbidden ones are
                    // removed, because the removal compares the invariant strings of the raw
                    // codes.
                    values = values.ConvertAll(code => enumerable.GetDisplayedValueFromCode(code));
                }
            }

            return values;
        }

        protected void RegisterLinker(string controlId, IAttribute attribute)
        {
            // A null attribute registers nothing, so a parameter missing from the RAM
            // configuration leaves its control without a link.
            if (attribute != null)
            {
                this.BusinessPresenter.RegisterLink(controlId, attribute);
            }
        }

        /// <summary>Sends an event to the panel.</summary>
        protected void SendInfoToHMI(string eventId, object value)
        {
            // The event carries the presenter's panel id. On the view side, OperateHMIPresenter
            // passes SetControlValue, SetSynchronizedValue and SetRefreshTimeStampValue events to
            // the panel's setters.
            this.BusinessPresenter.NotifyHMIEventOccured(new UiEventMessage[] { new HMIEventMessage(this.BusinessPresenter.PanelId, eventId, value) });
        }

        /// <summary>
        /// Tells that the chosen parameters changed; they live in the device model's current groups, which the
        /// frame's save takes, so the base has nothing more to do.
        /// </summary>
        protected virtual void NotifyToFDTOnParameterChanged()
        {
        }

        /// <summary>Refreshes the gating-off state of the settings; the base model has none.</summary>
        protected virtual void UpdateGatingOffStatus()
        {
        }

        #endregion

        #region Updates

        protected virtual bool UpdateMonitoringParameterInfo(string controlId)
        {
            ParamControlInfo info;
            // A null or unknown control id returns false without touching any entry.
            if (controlId != null && this.currentMonitoringParameters.TryGetValue(controlId, out info))
            {
                IAttribute value = GetAttributeOfParameterFromRAM(info.Code, "Value");
                if (value != null)
                {
                    // Updates the info object in place; the caller decides whether to send it.
                    info.Value = GetDisplayModeValue(value);
                    return true;
                }
            }

            return false;
        }

        protected virtual void UpdateOnSettingParameterValueChange(string controlId)
        {
            SettingParamControlInfo info;
            // UpdateSettingParameterInfo gets the id as given, including any _Hidden part, while
            // the lookup removes _Hidden. For example, Speed_Hidden is refreshed and then the
            // entry kept under Speed is sent.
            string id = controlId.Replace("_Hidden", "");
            if (UpdateSettingParameterInfo(controlId) && this.currentSettingsParameters.TryGetValue(id, out info))
            {
                SendInfoToHMI(MessageIds.Event.SetControlValue, info);
            }
        }

        protected virtual void UpdateOnSettingRangeChange(string controlId)
        {
            // Drops the last six characters, the length of _Range, without checking them, so
            // Speed_Range becomes Speed. An id shorter than six characters throws.
            UpdateOnSettingParameterValueChange(controlId.Substring(0, controlId.Length - "_Range".Length));
        }

        protected virtual void UpdateOnMonitoringParameterValueChange(string controlId)
        {
            if (UpdateMonitoringParameterInfo(controlId))
            {
                // Sent only when the value could be read, so an unreadable parameter sends no
                // event to the panel.
                SendInfoToHMI(MessageIds.Event.SetControlValue, this.currentMonitoringParameters[controlId]);
            }
        }

        #endregion

        #region Monitoring service

        // The linked values reach the panel as they change; these only keep the state that the tab's models read.
        protected void StartMonitoringService()
        {
            this.ServiceState = MonitoringServiceState.RUNNING;
        }

        /// <summary>
        /// Resuming sets the same RUNNING state as starting, so a resumed service cannot be told
        /// apart from a fresh one.
        /// </summary>
        protected void ContinueMonitoringService()
        {
            this.ServiceState = MonitoringServiceState.RUNNING;
        }

        protected void PauseMonitoringService()
        {
            this.ServiceState = MonitoringServiceState.PAUSED;
        }

        protected void StopMonitoringService()
        {
            // Stopping returns to the constructor's NOT_STARTED state rather than to a separate
            // stopped state.
            this.ServiceState = MonitoringServiceState.NOT_STARTED;
        }

        #endregion
    }
}
