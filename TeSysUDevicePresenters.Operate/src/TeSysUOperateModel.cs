/*
 * Adapts the generic operate business model to one device by building three sets of controls from
 * device-model parameter groups: settings, monitoring and I/O terminals. Each control is linked to
 * the live attribute that feeds it. For settings and monitoring, initialization reads the saved
 * current group once the operate tab has been visited and the default group otherwise. Each
 * parameter gets a control info with a prefixed id, a linker registered under that id and a first
 * refresh. Later value changes come back through NotificationLinkedDataHasChanged, which routes on
 * the id prefix to the matching update method. Synchronization flags set by the attribute handlers
 * decide whether I/O terminals show as activated, and the active tab and online state decide
 * whether the monitoring service starts, resumes, pauses or stops.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Operate.Common;
using Operate.Model;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev.Architecture;
using Utilities = Operate.Common.Utilities;

namespace TeSysUDevicePresenters.Operate
{
    /// <summary>
    /// Class specializing BusinessModel for TESYS U.
    /// </summary>
    public class TeSysUOperateModel : BusinessModel
    {
        #region Consts
        private const string ObserverUserLevel = "observer";

        /// <summary>
        /// Ordinal match against the active-tab attribute text; only this value lets the monitoring
        /// service start or resume, and any other tab value pauses it.
        /// </summary>
        private const string OperateTabName = "OperateTab";

        /// <summary>
        /// Returned by SupportedSettingsGroupName, so InitializeSettingParameters reads the list of
        /// supported settings from this device-model group.
        /// </summary>
        private const string TeSysUSettingsGroupName = "OperateSettingsSupportedParameters";
        /// <summary>
        /// Path of the connection status attribute, read from the device's extra-data manager on
        /// every UpdateIOParameterInfo call and compared with STATUS_ONLINE.
        /// </summary>
        private const string CONNECTION_STATUS_ATTRIBUT_PATH = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

        /// <summary>
        /// Compared case-sensitively with the connection status; only this exact text lets
        /// UpdateIOParameterInfo set isSynchronizing.
        /// </summary>
        private const string STATUS_ONLINE = "ONLINE";
        #endregion

        #region public properties
        public bool UserIsObserver { get; private set; }
        #endregion

        /// <summary>
        /// Device-model group holding the settings chosen for the operate tab; AddSettingParameter
        /// appends to it, UnlinkSettingParameterNotifications removes from it, and
        /// InitializeSettingParameters reads it back once the tab has been visited.
        /// </summary>
        private IGroup currentSettingsParametersGroup;
        /// <summary>
        /// Monitoring counterpart of currentSettingsParametersGroup, appended to by
        /// AddMonitoringParameter, trimmed by UnlinkMonitoringParameterNotifications and read back
        /// after the tab was visited.
        /// </summary>
        private IGroup currentMonitoringParametersGroup;
        /// <summary>
        /// Gate for showing a terminal as activated. UpdateIOParameterInfo sets it when the
        /// connection is online and the synchronized state is not NO.
        /// OnSynchronizedAttributeValueChanged sets it on YES and clears it on NO.
        /// </summary>
        private bool isSynchronizing;
        /// <summary>
        /// True after the synchronized attribute reported NO; while it is set, an online connection
        /// alone does not turn isSynchronizing on.
        /// </summary>
        private bool synchronizedStateIsNo;
        /// <summary>
        /// Its text is sent by UpdateStatusLabel as the second element of the status payload.
        /// </summary>
        IAttribute synchronizedAttribute;
        /// <summary>
        /// Copied from the base SystemDevice property in InitializeDevice.
        /// </summary>
        private SystemDeviceBrick systemDevice;
        private IAttribute editingMode;
        private IAttribute currentDCInjection;
        private IAttribute motorRunningStatus;
        private IAttribute datasetStateAttribute;
        private IAttribute activeTab;
        /// <summary>
        /// Its text is sent by UpdateStatusLabel as the third element of the status payload.
        /// </summary>
        private IAttribute SettingPanelStatus;
        /// <summary>
        /// Copied from the base Device property in InitializeDevice; UpdateIOParameterInfo reads
        /// the connection status through its extra-data manager.
        /// </summary>
        private IDeviceBrick deviceBrick;
        /// <summary>
        /// Monitored I/O parameters, assigned only when the group returns a concrete List;
        /// OnSynchronizedAttributeValueChanged walks it to refresh every terminal.
        /// </summary>
        private IList<IParameter> supportedIOParamList;


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="businessPresenter">The owner presenter.</param>
        public TeSysUOperateModel(BusinessPresenter businessPresenter)
            : base(businessPresenter)
        {
        }

        /// <summary>
        /// Caches the device objects after the base initialization has produced them, so the base
        /// call must run first.
        /// </summary>
        protected override void InitializeDevice()
        {
            base.InitializeDevice();
            this.systemDevice = this.SystemDevice;
            this.deviceBrick = this.Device;
        }

        /// <summary>
        /// Gets the name of the supported settings group.
        /// </summary>
        protected override string SupportedSettingsGroupName
        {
            get { return TeSysUSettingsGroupName; }
        }

        /// <summary>
        /// Set by InitializeIOParameters to the monitored I/O group; stays null when no device
        /// model is present.
        /// </summary>
        protected IGroup IOParametersGroup { get; private set; }

        #region Public methods

        /// <summary>
        /// Receive modified value to update, call by <see cref="ParametersManager.Valorizations.NotificationManager"/> when a control link data have changed.
        /// </summary>
        /// <param name="objectId">The modified data Id.</param>
        /// <param name="newValue">The new value.</param>
        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            // Notifications with a null id or a null value are dropped, so a linked attribute that
            // reports null leaves its control unchanged.
            if (objectId != null && newValue != null)
            {
                string id = objectId.ToString();
                // Routing relies on the prefixes given when controls were added: Setting_,
                // Monitoring_ and InputOutputTerminal_. An id with any other prefix is ignored.
                if (id.StartsWith("Setting_"))
                {
                    // AddSettingParameter registers the range linker under the control id plus
                    // _Range, so a range change and a value change of one setting arrive under
                    // different ids.
                    if (id.EndsWith("_Range"))
                    {
                        this.UpdateOnSettingRangeChange(id);
                    }
                    else
                    {
                        this.UpdateOnSettingParameterValueChange(id);
                    }
                }
                else if (id.StartsWith("Monitoring_"))
                {
                    this.UpdateOnMonitoringParameterValueChange(id);
                }
                else if (id.StartsWith("InputOutputTerminal_"))
                {
                    // Analog terminals also have a RegisterBit linker registered as id plus
                    // _Analog. The suffix is stripped so both linkers refresh one entry; for
                    // example, InputOutputTerminal_X_Analog becomes InputOutputTerminal_X.
                    this.UpdateOnIOParameterValueChange(id.EndsWith("_Analog") ? id.Substring(0, id.Length - "_Analog".Length) : id);
                }
            }
        }
        #endregion

        #region Private service methods

        /// <summary>
        /// Update control corresponding to the updated parameter.
        /// </summary>
        /// <param name="controlId">The name of the updated parameter.</param>
        protected override void UpdateOnIOParameterValueChange(string controlId)
        {
            IOParamControlInfo paramIOInfo;
            // The info is refreshed in place first. It is pushed to the HMI only when the refresh
            // succeeds and the id is registered, so a terminal with a missing or empty Value
            // attribute sends nothing.
            bool bSuccess = this.UpdateIOParameterInfo(controlId);
            if (bSuccess && this.CurrentIOParameters.TryGetValue(controlId, out paramIOInfo))
            {
                this.SendInfoToHMI("SetControlValue", paramIOInfo);
            }
        }

        /// <summary>
        /// Builds the monitoring controls. A missing device model, supported group, current group
        /// or non-List parameter result ends the method without touching the control dictionary.
        /// </summary>
        protected override void InitializeMonitoringParameters()
        {
            if (this.DeviceModel != null)
            {
                IGroup supportedMonitoringParamsGroup = this.DeviceModel.GetGroup("OperateMonitoringSupportedParameters");
                if (supportedMonitoringParamsGroup != null)
                {
                    this.currentMonitoringParametersGroup = this.DeviceModel.GetGroup("OperateMonitoringCurrentParameters");
                    if (this.currentMonitoringParametersGroup != null)
                    {
                        // The as-cast yields null unless GetParameters returns a concrete List,
                        // and then nothing further is initialized.
                        List<IParameter> parameters = supportedMonitoringParamsGroup.GetParameters() as List<IParameter>;
                        if ((this.supportedMonitoringParamList = parameters) != null)
                        {
                            // Recreated on each call with room for every supported parameter,
                            // discarding earlier entries.
                            this.currentMonitoringParameters = new Dictionary<string, ParamControlInfo>(this.supportedMonitoringParamList.Count);
                            IList<IParameter> currentMonitoringParameterList;

                            // After the first visit the saved current group is restored; before it
                            // the default group seeds the controls. Because AddMonitoringParameter
                            // also appends to the current group, the defaults become the saved
                            // selection.
                            if (this.OperateTabVisited)
                            {
                                currentMonitoringParameterList = this.currentMonitoringParametersGroup.GetParameters();
                            }
                            else
                            {
                                currentMonitoringParameterList = this.DeviceModel.GetGroup("OperateMonitoringDefaultParameters").GetParameters();
                            }

                            if (currentMonitoringParameterList != null)
                            {
                                foreach (IParameter param in currentMonitoringParameterList)
                                {
                                    // Registers the control and its value linker, then fills in
                                    // its displayed value.
                                    string controlId = this.AddMonitoringParameter(param.Id);
                                    this.UpdateMonitoringParameterInfo(controlId);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same flow as InitializeMonitoringParameters, but with the supported group
        /// named by SupportedSettingsGroupName and the settings current and default groups.
        /// </summary>
        protected override void InitializeSettingParameters()
        {
            if (this.DeviceModel != null)
            {
                IGroup supportedSettingsParamsGroup = this.DeviceModel.GetGroup(this.SupportedSettingsGroupName);
                if (supportedSettingsParamsGroup != null)
                {
                    this.currentSettingsParametersGroup = this.DeviceModel.GetGroup("OperateSettingsCurrentParameters");
                    if (this.currentSettingsParametersGroup != null)
                    {
                        List<IParameter> parameters = supportedSettingsParamsGroup.GetParameters() as List<IParameter>;
                        if ((this.supportedSettingParamList = parameters) != null)
                        {
                            IList<IParameter> currentSettingsParameterList = new List<IParameter>();
                            this.currentSettingsParameters = new Dictionary<string, SettingParamControlInfo>(this.supportedSettingParamList.Count);

                            if (this.OperateTabVisited)
                            {
                                currentSettingsParameterList = this.currentSettingsParametersGroup.GetParameters();   
                            }
                            else
                            {
                                currentSettingsParameterList = this.DeviceModel.GetGroup("OperateSettingsDefaultParameters").GetParameters();
                            }

                            if (currentSettingsParameterList != null)
                            {
                                foreach (IParameter param in currentSettingsParameterList)
                                {
                                    // A parameter id that is already registered yields a null
                                    // control id, which UpdateSettingParameterInfo rejects by
                                    // returning false.
                                    string controlId = this.AddSettingParameter(param.Id);
                                    this.UpdateSettingParameterInfo(controlId);
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Create and register a setting parameter info.
        /// </summary>
        /// <param name="parameterId">Id of the new setting parameter.</param>
        /// <returns>Return the Id of the info created, returns null if nothing created.</returns>
        protected override string AddSettingParameter(string parameterId)
        {
            // A null or empty id creates nothing and returns null.
            if (string.IsNullOrEmpty(parameterId))
                return null;

            IAttribute attrMnemo = this.GetAttributeOfParameterFromRAM(parameterId, "Mnemo");

            string paramMnemo = attrMnemo.AsString();
            // NotificationLinkedDataHasChanged routes on the Setting_ prefix. Adding the same
            // parameter twice returns null and changes nothing.
            string controlId = "Setting_" + parameterId;
            if (!this.currentSettingsParameters.ContainsKey(controlId))
            {
                SettingParamControlInfo paramInfo = new SettingParamControlInfo()
                {
                    Id = controlId,
                    Code = parameterId
                };

                // All three attributes are optional. A missing label leaves LongLabel unset, and a
                // missing RangeChanged or Value attribute simply registers no linker.
                IAttribute attrLabel = this.GetAttributeOfParameterFromRAM(paramInfo.Code, "LongLabel");
                IAttribute attrRange = this.GetAttributeOfParameterFromRAM(paramInfo.Code, "RangeChanged");
                IAttribute attrValue = this.GetAttributeOfParameterFromRAM(paramInfo.Code, "Value");

                if (attrLabel != null)
                {
                    paramInfo.LongLabel = attrLabel.AsString();
                }
                if (attrRange != null)
                {
                    // The _Range suffix lets the router tell range notifications apart from value
                    // notifications of the same setting.
                    this.RegisterLinker(paramInfo.Id + "_Range", attrRange);
                }
                if (attrValue != null)
                {
                    this.RegisterLinker(paramInfo.Id, attrValue);
                }

                // The info is stored before the group is touched, so it stays registered even when
                // the RAM configuration has no parameter with this id.
                this.currentSettingsParameters.Add(paramInfo.Id, paramInfo);
                // Appending to the current group keeps the selection for the next
                // InitializeSettingParameters after the tab has been visited.
                if (this.currentSettingsParametersGroup != null)
                {
                    IParameter param;
                    if ((param = this.GetParameterFromRAM(parameterId)) != null)
                    {
                        this.currentSettingsParametersGroup.AddParameter(param, param.Id);
                    }
                }

                return paramInfo.Id;
            }

            return null;
        }

        /// <summary>
        /// Create and register a monitoring parameter info.
        /// </summary>
        /// <param name="parameterId">Id of the new monitoring parameter.</param>
        /// <returns>Return the Id of the info created, returns null if nothing created.</returns>
        protected override string AddMonitoringParameter(string parameterId)
        {
            // A null or empty id creates nothing and returns null.
            if (string.IsNullOrEmpty(parameterId))
                return null;

            IAttribute attrMnemo = this.GetAttributeOfParameterFromRAM(parameterId, "Mnemo");

            string paramMnemo = attrMnemo.AsString();
            // Monitoring controls get only a value linker under the Monitoring_ id and no range
            // linker; a duplicate id returns null.
            string controlId = "Monitoring_" + parameterId;
            if (!this.currentMonitoringParameters.ContainsKey(controlId))
            {
                ParamControlInfo paramInfo = new ParamControlInfo()
                {
                    Id = controlId,
                    Code = parameterId
                };

                IAttribute attrLabel = this.GetAttributeOfParameterFromRAM(paramInfo.Code, "LongLabel");
                IAttribute attrValue = this.GetAttributeOfParameterFromRAM(paramInfo.Code, "Value");

                if (attrLabel != null)
                {
                    paramInfo.LongLabel = attrLabel.AsString();
                }
                if (attrValue != null)
                {
                    this.RegisterLinker(paramInfo.Id, attrValue);
                }

                // Stored before the group update, which is skipped when the RAM configuration
                // lacks the parameter.
                this.currentMonitoringParameters.Add(paramInfo.Id, paramInfo);
                if (this.currentMonitoringParametersGroup != null)
                {
                    IParameter param;
                    if ((param = this.GetParameterFromRAM(parameterId)) != null)
                    {
                        this.currentMonitoringParametersGroup.AddParameter(param, param.Id);
                    }
                }

                return paramInfo.Id;
            }

            return null;
        }

        /// <summary>
        /// Unregister a monitoring parameter info.
        /// </summary>
        /// <param name="controlId">Control id.</param>
        public override void UnlinkMonitoringParameterNotifications(string controlId)
        {
            // Links are removed by control id even if the id is unknown. Group removal and the
            // parameter-change notification happen only for an id found in the dictionary.
            if (!string.IsNullOrEmpty(controlId))
            {
                this.BusinessPresenter.UnRegisterLink(controlId);
                ParamControlInfo paramInfo;
                if (this.currentMonitoringParameters.TryGetValue(controlId, out paramInfo))
                {
                    // Removal uses the parameter code, the same value AddMonitoringParameter added
                    // under as param.Id.
                    this.currentMonitoringParametersGroup.RemoveParameter(paramInfo.Code);
                    this.currentMonitoringParameters.Remove(controlId);
                    this.NotifyToFDTOnParameterChanged();
                }
            }
        }

        /// <summary>
        /// Unregister a setting parameter info.
        /// </summary>
        /// <param name="controlId">Control id.</param>
        public override void UnlinkSettingParameterNotifications(string controlId)
        {
            if (!string.IsNullOrEmpty(controlId))
            {
                // Both the value link and the _Range link are dropped, matching the two linkers
                // AddSettingParameter may have registered.
                this.BusinessPresenter.UnRegisterLink(controlId);
                this.BusinessPresenter.UnRegisterLink(controlId + "_Range");
                SettingParamControlInfo paramInfo;
                if (this.currentSettingsParameters.TryGetValue(controlId, out paramInfo))
                {
                    // Removal uses the parameter code, the same value AddSettingParameter added
                    // under as param.Id; the notification is raised only when an entry was
                    // actually removed.
                    this.currentSettingsParametersGroup.RemoveParameter(paramInfo.Code);
                    this.currentSettingsParameters.Remove(controlId);
                    this.NotifyToFDTOnParameterChanged();
                }
            }
        }

        /// <summary>
        /// Updates infos linked to a given parameter.
        /// </summary>
        /// <param name="controlId">The control id.</param>
        /// <returns>Returns true if success, else otherwise.</returns>
        protected override bool UpdateSettingParameterInfo(string controlId)
        {
            // Returns false for a null or unknown id, a missing Value attribute or a value without
            // a data type. Otherwise it updates the info in place and returns true.
            bool bSuccess = false;
            SettingParamControlInfo paramInfo;
            if (!string.IsNullOrEmpty(controlId) && this.currentSettingsParameters.TryGetValue(controlId, out paramInfo))
            {
                IAttribute attrValue;
                if ((attrValue = this.GetAttributeOfParameterFromRAM(paramInfo.Code, "Value")) != null)
                {
                    IDataType dataType;
                    if ((dataType = attrValue.DataType) != null)
                    {
                        // The control type is chosen from the base class name of the data type. A
                        // base class whose name starts with Enum gives an enumerator control
                        // filled with the possible values; anything else gives a text control.
                        Type baseType = dataType.GetType().BaseType;
                        if (baseType != null && baseType.Name.StartsWith("Enum"))
                        {
                            paramInfo.ValueControlType = global::Operate.Common.ValueControlType.Enumerator;
                            Collection<string> enumItems = new Collection<string>(BusinessModel.GetPossibleValues(attrValue));
                            // EnumItems is replaced only when the items differ, so an unchanged
                            // list keeps its earlier collection instance.
                            if (!Utilities.AreEnumItemsEqual(paramInfo.EnumItems, enumItems))
                            {
                                paramInfo.EnumItems = enumItems;
                            }
                        }
                        else
                        {
                            paramInfo.ValueControlType = global::Operate.Common.ValueControlType.Text;
                        }

                        // A null or empty display value keeps the previous Value instead of
                        // blanking it.
                        string newValue = this.GetDisplayModeValue(attrValue);
                        if (!string.IsNullOrEmpty(newValue))
                        {
                            paramInfo.Value = newValue;
                        }

                        // Enabled is set on every successful refresh, whatever the connection
                        // state.
                        paramInfo.ValueControlEnabled = true;
                        bSuccess = true;
                    }
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Initialize I/O monitoring service parameters.
        /// </summary>
        protected override void InitializeIOParameters()
        {
            // Nothing is initialized when the device model is null.
            if (this.DeviceModel != null)
            {
                // AddIOParameter checks each parameter id against this list of Mnemo values to
                // choose an analog or bit info; it stays null if the analog group is absent.
                this.SupportedIOAnalogParamIds = GetGroupParametersMnemo("OperateIOAnalogParameters");
                // IOParametersGroup, IOOutputParametersGroup and the supported list all come from
                // the same monitored group.
                this.IOParametersGroup = this.DeviceModel.GetGroup("OperateIOMonitoredParameters");
                this.IOLIParametersGroup = this.DeviceModel.GetGroup("OperateIOLIParameters");
                this.IOOutputParametersGroup = this.DeviceModel.GetGroup("OperateIOMonitoredParameters");
                IGroup supportedIOParamsGroup = this.DeviceModel.GetGroup("OperateIOMonitoredParameters");
                if (supportedIOParamsGroup != null)
                {
                    List<IParameter> parameters = supportedIOParamsGroup.GetParameters() as List<IParameter>;
                    if ((this.supportedIOParamList = parameters) != null)
                    {
                        // Recreated on each call, with capacity matching the number of monitored
                        // parameters.
                        this.CurrentIOParameters = new Dictionary<string, IOParamControlInfo>(this.supportedIOParamList.Count);
                        foreach (IParameter param in this.supportedIOParamList)
                        {
                            // Every monitored parameter becomes a terminal; there is no visited or
                            // default choice as for settings and monitoring.
                            string controlId = this.AddIOParameter(param.Id);
                            this.UpdateIOParameterInfo(controlId);
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Update parameter status.
        /// </summary>
        /// <param name="controlId">The control id.</param>
        /// <returns>Returns true if success, else otherwise.</returns>
        protected override bool UpdateIOParameterInfo(string controlId)
        {
            // The connection status is read before the id is checked, so every call requires
            // deviceBrick to have been set by InitializeDevice.
            bool bSuccess = false;
            IOParamControlInfo paramIOInfo;
            IAttribute attrValue;
            IAttribute attrConnectionStatus = deviceBrick.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH);
            string status = attrConnectionStatus.AsString();

            if (!string.IsNullOrEmpty(controlId) && this.CurrentIOParameters.TryGetValue(controlId, out paramIOInfo))
            {
                if ((attrValue = this.GetAttributeOfParameterFromRAM(paramIOInfo.Code, "Value")) != null)
                {
                    string applicativeState = attrValue.AsString();

                    // Online with no NO state turns isSynchronizing on. This method never turns it
                    // off; only OnSynchronizedAttributeValueChanged clears it.
                    if (status.Equals(STATUS_ONLINE) && !this.synchronizedStateIsNo)
                    { 
                        isSynchronizing = true;
                    }

                    // An empty Value leaves the info untouched and returns false, so
                    // UpdateOnIOParameterValueChange sends nothing.
                    if (!string.IsNullOrEmpty(applicativeState))
                    {
                        var switching = attrValue.AsString();


                        // Any text other than False, ignoring case, counts as switched on, but
                        // only while synchronizing. For example, True with isSynchronizing false
                        // gives Activated false.
                        if (!switching.Equals("False", StringComparison.OrdinalIgnoreCase) && isSynchronizing)
                        {
                            paramIOInfo.Available = true;
                            paramIOInfo.Value = null;
                            paramIOInfo.Activated = true;
                        }
                        else
                        {
                            paramIOInfo.Available = true;
                            paramIOInfo.Value = null;
                            paramIOInfo.Activated = false;
                        }

                        IOBitParamControlInfo ioBitParamInfo;
                        IOAnalogParamControlInfo ioAnalogParamInfo;
                        // Bit terminals apply the same activation rule to their own Activated
                        // member.
                        if ((ioBitParamInfo = (paramIOInfo as IOBitParamControlInfo)) != null)
                        {
                            if (!switching.Equals("False", StringComparison.OrdinalIgnoreCase) && isSynchronizing)
                            {
                                ioBitParamInfo.Activated = true;
                            }
                            else
                            {
                                ioBitParamInfo.Activated = false;
                            }
                        }
                        else if ((ioAnalogParamInfo = (paramIOInfo as IOAnalogParamControlInfo)) != null)
                        {
                            // Analog terminals take activation from the RegisterBit attribute of
                            // their analog-group parameter, overriding the rule above when the
                            // reading parses.
                            IParameter param;
                            if ((param = this.IOAnalogParametersGroup.GetParameter(paramIOInfo.Code)) != null)
                            {
                                IAttribute attrValueBit = param.GetAttribute("RegisterBit"); ;
                                if (attrValueBit != null)
                                {
                                    string newValue = this.GetDisplayModeValue(attrValueBit);
                                    if (!string.IsNullOrEmpty(newValue))
                                    {
                                        ioAnalogParamInfo.AnalogValue = newValue;
                                        float fValue;
                                        // The unit is stripped and the number parsed with
                                        // invariant culture. For example, 12.5 while Online gives
                                        // Activated true, and 0 or a negative reading gives false.
                                        // An unparsable reading keeps the earlier activation.
                                        if (float.TryParse(Utilities.GetValueWithoutUnit(ioAnalogParamInfo.AnalogValue), NumberStyles.Float, CultureInfo.InvariantCulture, out fValue))
                                        {
                                            ioAnalogParamInfo.Activated = fValue > 0.0f && Online;
                                        }
                                    }
                                }
                            }
                        }

                        // Success is reported even if the analog lookup found nothing.
                        bSuccess = true;
                    }
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Returns null when the model, name, group or parameter list is missing, and an empty list
        /// when no parameter has a Mnemo attribute; duplicate Mnemo values are kept.
        /// </summary>
        private IList<string> GetGroupParametersMnemo(string groupName)
        {
            IList<string> mnemos = null;
            if (this.DeviceModel != null && !string.IsNullOrEmpty(groupName))
            {
                IGroup parametersGroup;
                if ((parametersGroup = this.DeviceModel.GetGroup(groupName)) != null)
                {
                    IList<IParameter> parameters = parametersGroup.GetParameters();
                    if (parameters != null)
                    {
                        mnemos = new List<string>(parameters.Count);
                        IExtendedAttribute attrMnemo;
                        foreach (IParameter param in parameters)
                        {
                            attrMnemo = param.GetAttribute("Mnemo");
                            if (attrMnemo != null)
                            {
                                mnemos.Add(attrMnemo.AsString());
                            }
                        }
                    }
                }
            }

            return mnemos;
        }


        /// <summary>
        /// Create and register an I/O parameter info.
        /// </summary>
        /// <param name="parameterId">Id of parameter.</param>
        /// <returns>Return the Id of the info created, returns null if nothing created.</returns>
        protected override string AddIOParameter(string parameterId)
        {
            // A null or empty id creates nothing and returns null.
            if (string.IsNullOrEmpty(parameterId))
                return null;

            IAttribute attrMnemo = this.GetAttributeOfParameterFromRAM(parameterId, "Mnemo");
            string paramMnemo = attrMnemo.AsString();
            // The router and OnSynchronizedAttributeValueChanged both rebuild ids with this same
            // InputOutputTerminal_ prefix.
            string controlId = "InputOutputTerminal_" + parameterId;
            if (!this.CurrentIOParameters.ContainsKey(controlId))
            {
                IOParamControlInfo paramInfo = null;
                // Requires InitializeIOParameters to have filled SupportedIOAnalogParamIds first;
                // a match gives an analog info, anything else a bit info.
                if (this.SupportedIOAnalogParamIds.Contains(parameterId))
                {
                    IOAnalogParamControlInfo paramIOAnalogInfo = new IOAnalogParamControlInfo()
                    {
                        Id = controlId,
                        Code = parameterId
                    };

                    paramInfo = paramIOAnalogInfo;
                }
                else
                {
                    IOBitParamControlInfo paramIOBitInfo = new IOBitParamControlInfo()
                    {
                        Id = controlId,
                        Code = parameterId
                    };

                    paramInfo = paramIOBitInfo;
                }

                IAttribute attrValue = this.GetAttributeOfParameterFromRAM(parameterId, "Value");
                IAttribute attrLabel = this.GetAttributeOfParameterFromRAM(parameterId, "LongLabel");
                // Value changes arrive under the bare control id.
                this.RegisterLinker(paramInfo.Id, attrValue);
                if (attrLabel != null)
                {
                    paramInfo.LongLabel = attrLabel.AsString();
                }

                // Analog terminals get a second linker on RegisterBit under id plus _Analog. The
                // router strips that suffix so both linkers refresh the same info.
                if (paramInfo is IOAnalogParamControlInfo)
                {
                    IParameter param = this.IOAnalogParametersGroup.GetParameter(parameterId);
                    IExtendedAttribute attrValueBit = param.GetAttribute("RegisterBit");
                    if (attrValueBit != null)
                    {
                        this.RegisterLinker(paramInfo.Id + "_Analog", attrValueBit as IAttribute);
                    }
                }

                // The ContainsKey check above means this Add never receives an existing id.
                this.CurrentIOParameters.Add(paramInfo.Id, paramInfo);
                return paramInfo.Id;
            }

            return null;
        }

        /// <summary>
        /// Returns null for an empty id or when no RAM configuration is loaded; otherwise returns
        /// the configuration's own lookup result.
        /// </summary>
        protected override IParameter GetParameterFromRAM(string parameterId)
        {
            if (!string.IsNullOrEmpty(parameterId))
            {
                if (this.ramConfiguration != null)
                {
                    return this.ramConfiguration.GetParameter(parameterId);
                }
            }
            return null;
        }

        /// <summary>
        /// Sends a three-element string array: the fixed name SynchronizedStatus, the synchronized
        /// attribute text and the setting panel status text. Both attributes must be set before
        /// this is called.
        /// </summary>
        public void UpdateStatusLabel()
        {
            this.SendInfoToHMI("SetControlValue", new[] { "SynchronizedStatus", synchronizedAttribute.AsString(), SettingPanelStatus.AsString() });
        }

        #endregion

        #region Private event services methods
        /// <summary>
        /// Only resends the status label with the current attribute texts.
        /// </summary>
        private void OnSettingPanelStatusChanged(object sender, IAttribute attribute)
        {
            this.UpdateStatusLabel();
        }

        /// <summary>
        /// Only a true editing mode triggers a gating-off refresh; switching editing mode off does
        /// nothing here.
        /// </summary>
        private void OnEditingModeValueChanged(object sender, IAttribute attribute)
        {
            if (attribute.AsBoolean())
                this.UpdateGatingOffStatus();
        }

        /// <summary>
        /// YES and NO set the two flags in opposite ways. Any other value leaves both flags
        /// unchanged but still refreshes all terminals and the service state.
        /// </summary>
        private void OnSynchronizedAttributeValueChanged(object sender, IAttribute attribute)
        {
            if (attribute.AsString().Equals("NO"))
            {
                this.isSynchronizing = false;
                this.synchronizedStateIsNo = true;
            }
            else if (attribute.AsString().Equals("YES"))
            {
                this.isSynchronizing = true;
                this.synchronizedStateIsNo = false;
            }

            // Rebuilds each terminal id with the AddIOParameter prefix so every terminal is
            // re-evaluated with the new flags and resent; requires supportedIOParamList to be set.
            foreach (IParameter param in this.supportedIOParamList)
            {
                this.UpdateOnIOParameterValueChange("InputOutputTerminal_" + param.Id);
            }

            // Terminals are refreshed before the gating status and the service state, so both see
            // the updated flags.
            this.UpdateGatingOffStatus();
            this.ActivateMonitoringService();
        }

        private void OnStatusAttributeValueChanged(object sender, IAttribute attribute)
        {
            this.UpdateStatusLabel();
        }

        /// <summary>
        /// Does nothing while offline; unlike ActivateMonitoringService it never stops the service.
        /// </summary>
        private void OnActiveTabValueChanged(object sender, IAttribute attribute)
        {
            if (this.Online && this.activeTab != null)
            {
                if (String.Equals(this.activeTab.AsString(), OperateTabName))
                {
                    // A service in any other state is left as is: only NOT_STARTED starts and only
                    // PAUSED resumes.
                    if (this.ServiceState == MonitoringServiceState.NOT_STARTED)
                    {
                        this.StartMonitoringService();
                    }
                    else if (this.ServiceState == MonitoringServiceState.PAUSED)
                    {
                        this.ContinueMonitoringService();
                    }
                }
                else
                {
                    this.PauseMonitoringService();
                }
            }
        }

        /// <summary>
        /// With no active-tab attribute, nothing happens. Offline stops the service. Online on the
        /// operate tab starts or resumes it, and online on any other tab pauses it.
        /// </summary>
        private void ActivateMonitoringService()
        {
            if (this.activeTab != null)
            {
                if (this.Online)
                {
                    if (String.Equals(this.activeTab.AsString(), OperateTabName))
                    {
                        if (this.ServiceState == MonitoringServiceState.NOT_STARTED)
                        {
                            this.StartMonitoringService();
                        }
                        else if (this.ServiceState == MonitoringServiceState.PAUSED)
                        {
                            this.ContinueMonitoringService();
                        }
                    }
                    else
                    {
                        this.PauseMonitoringService();
                    }
                }
                else
                {
                    this.StopMonitoringService();
                }
            }
        }
        #endregion

    }
}
