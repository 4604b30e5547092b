/*
 * Builds the operate view data for a device by filling dictionaries of setting, monitoring and
 * input/output controls from named parameter groups of the device model. It links each control id
 * to its parameter attributes and pushes refreshed control state to the HMI. Linked-attribute
 * changes come back through NotificationLinkedDataHasChanged, which routes on the control id
 * prefix (Setting_, Monitoring_, InputOutputTerminal_) to the matching update routine. The current
 * setting and monitoring groups record the parameters being shown, so a later initialization after
 * the tab was visited rebuilds that selection instead of the defaults. A synchronizing flag and
 * the connection status decide whether IO controls are shown as activated. Tab and synchronization
 * changes start, pause, resume or stop the monitoring service.
 */
namespace TeSysTDevicePresenters.Operate
{
    using ArchitectureLayer;
    using RENLAVO.SysDev.Architecture;
    using global::Operate.Common;
    using global::Operate.Model;
    using GUIDeviceLibrary;
    using ParametersManager.Descriptors.DataTypes;
    using ParametersManager.Valorizations;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Groups;
    using ParametersManager.Valorizations.Parameters;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;

    public class TeSysTOperateModel : BusinessModel
    {

        #region Private members

        /// <summary>
        /// Device model group that mirrors the settings currently shown. AddSettingParameter
        /// appends to it and UnlinkSettingParameterNotifications removes from it.
        /// InitializeSettingParameters rebuilds from it when it is non-empty and the tab was
        /// visited.
        /// </summary>
        private IGroup currentSettingsParametersGroup;

        /// <summary>
        /// Monitoring counterpart of currentSettingsParametersGroup. It is kept in step by
        /// AddMonitoringParameter and UnlinkMonitoringParameterNotifications and is read back by
        /// InitializeMonitoringParameters.
        /// </summary>
        private IGroup currentMonitoringParametersGroup;

        /// <summary>
        /// Cached in InitializeDevice. UpdateIOParameterInfo reads the connection status through
        /// it, so device initialization has to run before any IO update.
        /// </summary>
        private SystemDeviceBrick systemDevice;

        /// <summary>
        /// Becomes true when the connection status reads ONLINE or the synchronized attribute
        /// reports YES. It becomes false only when that attribute reports NO. While it is false,
        /// every IO control is shown deactivated.
        /// </summary>
        private bool isSynchronizing = false;

        /// <summary>
        /// Its text is the second element of the status label message, and its YES/NO value drives
        /// isSynchronizing through OnSynchronizedAttributeValueChanged.
        /// </summary>
        private IAttribute synchronizedAttribute = null;

        private IAttribute editingMode = null;

        private IAttribute currentDCInjection = null;

        private IAttribute motorRunningStatus = null;

        private IAttribute datasetStateAttribute = null;

        /// <summary>
        /// Name of the active tab. Monitoring is only started or resumed when it equals
        /// OperateTabName, and both tab handlers do nothing while it is null.
        /// </summary>
        private IAttribute activeTab = null;

        /// <summary>
        /// Its text is sent as the third element of the status label message.
        /// </summary>
        private IAttribute SettingPanelStatus = null;

        private IDeviceBrick deviceBrick;

        private const string ObserverUserLevel = "observer";

        public bool UserIsObserver { get; private set; }

        /// <summary>
        /// Expansion group parameters are dropped from the supported lists only when this equals
        /// the literal "empty"; any other value keeps them.
        /// </summary>
        private String expansionMod = string.Empty;

        /// <summary>
        /// Filled by InitializeIOParameters and iterated by OnSynchronizedAttributeValueChanged, so
        /// that handler depends on IO initialization having run first.
        /// </summary>
        private IList<IParameter> supportedIOParamList = null;
        #endregion

        #region Constructor
        public TeSysTOperateModel(BusinessPresenter businessPresenter)
            : base(businessPresenter)
        {
        }

        /// <summary>
        /// Base initialization runs first, so the SystemDevice and Device it exposes are available
        /// to cache here.
        /// </summary>
        protected override void InitializeDevice()
        {
            base.InitializeDevice();
            this.systemDevice = this.SystemDevice;
            this.deviceBrick = this.Device;
        }

        #endregion

        #region Protected implementation

        #region Read only properties

        private const string OperateTabName = "OperateTab";

        private const string TeSysTSettingsGroupName = "OperateSettingsSupportedParameters";

        private const string TeSysTOperateExpansionIOMonitoredGroupName = "OperateExpansionIOMonitoredParameters";

        private const string TeSysTOperateExpansionSettingsGroupName = "OperateExpansionSettingsParameters";

        private const string TeSysTOperateExpansionMonitoringGroupName = "OperateExpansionMonitoringParameters";

        private const string BRICK_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

        private const string CONNECTION_STATUS_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

        /// <summary>
        /// Pipe-separated path, relative to the extra-data parameter manager, of the connection
        /// status value that UpdateIOParameterInfo compares with ONLINE.
        /// </summary>
        private const string CONNECTION_STATUS_ATTRIBUT_PATH = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

        private const string STATUS_ONLINE = "ONLINE";

        /// <summary>
        /// Names the group that InitializeSettingParameters reads as the list of supported
        /// settings.
        /// </summary>
        protected override string SupportedSettingsGroupName
        {
            get
            {
                return TeSysTSettingsGroupName;
            }
        }
        #endregion

        /// <summary>
        /// Routes a linked-attribute notification by the control id built in the Add methods, and
        /// ignores a null id or a null new value. For example, "Setting_P1_Range" goes to the range
        /// update, while "Setting_P1" and "Setting_P1_Hidden" both go to the value update.
        /// "Monitoring_P1" goes to the monitoring update, and ids with any other prefix are
        /// dropped.
        /// </summary>
        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            if (objectId != null && newValue != null)
            {
                string id = objectId.ToString();
                if (id.StartsWith("Setting_"))
                {
                    if (id.EndsWith("_Range"))
                    {
                        UpdateOnSettingRangeChange(id);
                    }
                    else if (id.EndsWith("_Hidden"))
                    {
                        UpdateOnSettingParameterValueChange(id);
                    }
                    else
                    {
                        UpdateOnSettingParameterValueChange(id);
                    }
                }
                else if (id.StartsWith("Monitoring_"))
                {
                    UpdateOnMonitoringParameterValueChange(id);
                }
                else if (id.StartsWith("InputOutputTerminal_"))
                {
                    if (id.EndsWith("_Analog"))
                    {
                        // "InputOutputTerminal_P1_Analog" becomes "InputOutputTerminal_P1", which
                        // is the dictionary key, so the register-bit notification refreshes the
                        // same entry as the value notification.
                        id = id.Substring(0, id.Length - "_Analog".Length);
                    }
                    this.UpdateOnIOParameterValueChange(id);
                }
            }
        }

        /// <summary>
        /// Sends the IO control to the HMI only when UpdateIOParameterInfo reports a refresh and
        /// the id is still in CurrentIOParameters; otherwise nothing is sent.
        /// </summary>
        protected override void UpdateOnIOParameterValueChange(string controlId)
        {
            IOParamControlInfo ioparamInfo;
            if (this.UpdateIOParameterInfo(controlId))
            {
                if (CurrentIOParameters.TryGetValue(controlId, out ioparamInfo))
                {
                    SendInfoToHMI("SetControlValue", ioparamInfo);
                }
            }
        }

        #region TeSysT specific implementation

        /// <summary>
        /// Initialize the model dictionaries and the default monitoring parameters.
        /// </summary>
        protected override void InitializeMonitoringParameters()
        {
            // Each step is guarded by a null check. A missing device model, a missing supported or
            // current group, or a supported list that is not a concrete List leaves the monitoring
            // dictionary untouched.
            if (DeviceModel != null)
            {
                IGroup componentSupportedMonitoringParameters = DeviceModel.GetGroup("OperateMonitoringSupportedParameters");
                if (componentSupportedMonitoringParameters != null)
                {
                    currentMonitoringParametersGroup = DeviceModel.GetGroup("OperateMonitoringCurrentParameters");

                    if (currentMonitoringParametersGroup != null)
                    {
                        // The as-cast yields null when the group returns another IList
                        // implementation, which ends initialization here. The list obtained is
                        // edited in place by the removal below.
                        supportedMonitoringParamList = componentSupportedMonitoringParameters.GetParameters() as List<IParameter> ;

                        if (supportedMonitoringParamList != null)
                        {
                            List<IParameter> modParamsToBeExcluded = new List<IParameter>();
                            // Expansion parameters are first collected by reference with Contains
                            // and then removed in a second loop. Removing inside the foreach over
                            // the same list would invalidate its enumerator.
                            IList<IParameter> expansionMonitoringParameters = DeviceModel.GetGroup(TeSysTOperateExpansionMonitoringGroupName).GetParameters();
                            if (expansionMod == "empty")
                            {
                                foreach (IParameter item in supportedMonitoringParamList)
                                {
                                    if (expansionMonitoringParameters.Contains(item)) //we get parameters mnemonic associated to the expansion module
                                    {
                                        modParamsToBeExcluded.Add(item);
                                    }
                                }
                            }

                            foreach (IParameter mpt in modParamsToBeExcluded)
                            {
                                supportedMonitoringParamList.Remove(mpt);
                            }

                            // Recreated on every call and sized to the remaining supported count,
                            // so entries from an earlier initialization are discarded.
                            currentMonitoringParameters = new Dictionary<string, ParamControlInfo>(supportedMonitoringParamList.Count);

                            IList<IParameter> parametersToBeUsed = null;

                            // The count chooses between the saved selection and the defaults.
                            // After the tab was visited with three saved parameters, those three
                            // are rebuilt; on a first visit, or with zero saved, the default group
                            // is used.
                            int groupItemCount = 0;
                            foreach (var item in currentMonitoringParametersGroup.GetParameters())
                            {
                                groupItemCount++;
                            }

                            if (OperateTabVisited && groupItemCount>0 )
                            {
                                parametersToBeUsed = currentMonitoringParametersGroup.GetParameters();
                            }
                            else
                            {
                                parametersToBeUsed = this.DeviceModel.GetGroup("OperateMonitoringDefaultParameters").GetParameters();
                            }

                            if (parametersToBeUsed != null)
                            {
                                foreach (IParameter param in parametersToBeUsed)
                                {
                                    // AddMonitoringParameter returns null for an empty id or for
                                    // an id already in the dictionary.
                                    var monitoringParameterId = AddMonitoringParameter(param.Id);
                                    UpdateMonitoringParameterInfo(monitoringParameterId);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Settings counterpart of InitializeMonitoringParameters. It uses
        /// SupportedSettingsGroupName and the settings current and default groups, with the same
        /// null guards, expansion filtering and saved-or-default choice.
        /// </summary>
        protected override void InitializeSettingParameters()
        {
            if (DeviceModel != null)
            {
                IGroup componentSupportedSettingParameters = DeviceModel.GetGroup(SupportedSettingsGroupName);
                if (componentSupportedSettingParameters != null)
                {
                    currentSettingsParametersGroup = DeviceModel.GetGroup("OperateSettingsCurrentParameters");

                    if (currentSettingsParametersGroup != null)
                    {
                        supportedSettingParamList = componentSupportedSettingParameters.GetParameters() as List<IParameter>;

                        if (supportedSettingParamList != null)
                        { 
                            List<IParameter> modParamsToBeExcluded = new List<IParameter>();
                            IList<IParameter> expansionSettingsParameters = DeviceModel.GetGroup(TeSysTOperateExpansionSettingsGroupName).GetParameters();
                            if (expansionMod == "empty")
                            {
                                foreach (IParameter item in supportedSettingParamList)
                                {
                                    if (expansionSettingsParameters.Contains(item)) //we get parameters mnemonic associated to the expansion module
                                    {
                                        modParamsToBeExcluded.Add(item);
                                    }
                                }
                            }

                            foreach (IParameter mpt in modParamsToBeExcluded)
                            {
                                supportedSettingParamList.Remove(mpt);
                            }

                            currentSettingsParameters = new Dictionary<string, SettingParamControlInfo>(supportedSettingParamList.Count);

                            IList<IParameter> parametersToBeUsed = null;

                            int groupItemCount = 0;
                            foreach (var item in currentSettingsParametersGroup.GetParameters())
                            {
                                groupItemCount++;
                            }

                            // The saved settings are restored only when the tab was visited and
                            // the current group is not empty; otherwise the default settings group
                            // is used.
                            if (OperateTabVisited && groupItemCount > 0)
                            {
                                parametersToBeUsed = currentSettingsParametersGroup.GetParameters();
                            }
                            else
                            {
                                parametersToBeUsed = this.DeviceModel.GetGroup("OperateSettingsDefaultParameters").GetParameters();
                            }

                            if (parametersToBeUsed != null)
                            {
                                foreach (IParameter param in parametersToBeUsed)
                                {
                                    var settingParameterId = AddSettingParameter(param.Id);
                                    // A duplicate id makes AddSettingParameter return null, and
                                    // UpdateSettingParameterInfo then returns false without
                                    // touching any control.
                                    UpdateSettingParameterInfo(settingParameterId);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike settings and monitoring, every supported IO parameter gets a control, with no
        /// saved or default subset to choose from.
        /// </summary>
        protected override void InitializeIOParameters()
        {
            if (DeviceModel != null)
            {
                // Collects the Mnemo attribute values of the analog group. AddIOParameter tests
                // parameter ids against this list to pick the analog control type, so the list
                // must be filled before the loop below.
                SupportedIOAnalogParamIds = GetGroupParametersMnemo("OperateIOAnalogParameters");
                IOAnalogParametersGroup = DeviceModel.GetGroup("OperateIOAnalogParameters");
                IOLIParametersGroup = DeviceModel.GetGroup("OperateIOLIParameters");
                // Output controls and the supported IO list are both taken from the same monitored
                // group.
                IOOutputParametersGroup = DeviceModel.GetGroup("OperateIOMonitoredParameters");

                IGroup componentSupportedIOParamList = DeviceModel.GetGroup("OperateIOMonitoredParameters");
                if (componentSupportedIOParamList != null)
                {
                    supportedIOParamList = componentSupportedIOParamList.GetParameters() as List<IParameter>;

                    if (supportedIOParamList != null)
                    {
                        List<IParameter> modParamsToBeExcluded = new List<IParameter>();
                        IList<IParameter> expansionIOMonitoredParameters = DeviceModel.GetGroup(TeSysTOperateExpansionIOMonitoredGroupName).GetParameters();
                        if (expansionMod == "empty")
                        {
                            foreach (IParameter item in supportedIOParamList)
                            {
                                if (expansionIOMonitoredParameters.Contains(item)) //we get parameters mnemonic associated to the expansion module
                                {
                                    modParamsToBeExcluded.Add(item);
                                }
                            }
                        }

                        foreach (IParameter mpt in modParamsToBeExcluded)
                        {
                            supportedIOParamList.Remove(mpt);
                        }

                        // Replaced on each call and sized to the supported count left after
                        // expansion filtering.
                        CurrentIOParameters = new Dictionary<string, IOParamControlInfo>(supportedIOParamList.Count);
                        foreach (IParameter param in supportedIOParamList)
                        {
                            var ioParameterId = AddIOParameter(param.Id);
                            // A duplicate id makes AddIOParameter return null, for which
                            // UpdateIOParameterInfo returns false with no effect.
                            UpdateIOParameterInfo(ioParameterId);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Update IO Parameter value and details.
        /// </summary>
        /// <param name="controlId">Control ID</param>
        /// <returns>True if UI refresh is required, otherwise false.</returns>
        protected override bool UpdateIOParameterInfo(string controlId)
        {
            bool isUIUpdateRequired = false;
            IOParamControlInfo ioparamInfo;
            // Read on every call before the id is checked. An ONLINE status sets isSynchronizing
            // to true here, and it stays true for later calls until the synchronized attribute
            // reports NO.
            var connectionStatus = systemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH).AsString(); //Get connection status with the equipment
             

            // An empty or unknown id returns false without touching any control.
            if (!string.IsNullOrEmpty(controlId) && this.CurrentIOParameters.TryGetValue(controlId, out ioparamInfo))
            {
                IAttribute attribute = GetAttributeOfParameterFromRAM(ioparamInfo.Code, "Value");
                                                             
                if ((attribute) != null)
                {
                    string mnemo = attribute.AsString();
                    
                    if (connectionStatus.Equals("ONLINE"))
                    {
                        isSynchronizing = true;
                    }
                    // An empty value string leaves the control unchanged, and the method returns
                    // false.
                    if (!string.IsNullOrEmpty(mnemo))
                    {
                        string strDisplayModeValue = attribute.AsString();
                        // Activated is true unless the value reads "False" in any letter case or
                        // synchronization is off. For example, "TRUE" while synchronizing gives
                        // true, and "false" gives false. Available is set and Value cleared in
                        // both branches.
                        if (!string.Equals(strDisplayModeValue, "False", StringComparison.OrdinalIgnoreCase) && isSynchronizing) //Status
                        {
                            ioparamInfo.Available = true;
                            ioparamInfo.Value = null;
                            ioparamInfo.Activated = true;
                        }
                        else
                        {
                            ioparamInfo.Available = true;
                            ioparamInfo.Value = null;
                            ioparamInfo.Activated = false;
                        }
                        
                        var disctreteParam = ioparamInfo as IOBitParamControlInfo;
                       
                        // Discrete controls repeat the same rule on the derived type, while analog
                        // controls take the else branch instead.
                        if (disctreteParam != null) //Discrete parameter status
                        {

                            if (!string.Equals(strDisplayModeValue, "False", StringComparison.OrdinalIgnoreCase) && isSynchronizing)
                            {
                                disctreteParam.Activated = true;     
                            }
                            else
                            {
                                disctreteParam.Activated = false;
                            }

                        }
                        else
                        {
                            //We can use RegisterBit attribute to get the value in analog case
                            var analogParam = ioparamInfo as IOAnalogParamControlInfo;
                            if (analogParam != null)
                            {
                                                               
                                // For analog controls, activation comes from the RegisterBit
                                // attribute of the analog group parameter, not from the Value
                                // attribute read above.
                                IParameter param = IOAnalogParametersGroup.GetParameter(ioparamInfo.Code);
                                
                                if (param != null)
                                {
                                    var registerbitAttribute = param.GetAttribute("RegisterBit");
                                    var registerBitAttribute = registerbitAttribute as IAttribute;

                                    if (registerbitAttribute != null)
                                    {
                                        string strAnalogDisplayModeValue = GetDisplayModeValue(registerBitAttribute);
                                        // An empty display string keeps the previous AnalogValue
                                        // and the Activated state set above.
                                        if (!string.IsNullOrEmpty(strAnalogDisplayModeValue))
                                        {
                                            analogParam.AnalogValue = strAnalogDisplayModeValue;
                                            float value;
                                            // The text returned by GetValueWithoutUnit is parsed
                                            // with invariant culture. A value of 12.5 sets
                                            // Activated to true when online, while 0 or a negative
                                            // number sets it to false. Text that cannot be parsed
                                            // leaves Activated as set earlier.
                                            if (float.TryParse(global::Operate.Common.Utilities.GetValueWithoutUnit(analogParam.AnalogValue), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                                            {
                                                analogParam.Activated = value > 0 && Online;
                                            }
                                        }
                                    }
                                }
                              
                            }

                        }

                       // Any control with a non-empty value reports a refresh, whether or not its
                       // state actually changed.
                       isUIUpdateRequired = true;
                    }
                }
            }

            return isUIUpdateRequired;
        }

        /// <summary>
        /// Get list of mnemo from the specified group
        /// </summary>
        /// <param name="groupName">Group name</param>
        /// <returns>List of mnemo of the group; otherwise null.</returns>
        private IList<string> GetGroupParametersMnemo(string groupName)
        {
            // Returns null when there is no device model, no group name, no group or no parameter
            // list. Otherwise the list skips parameters without a Mnemo attribute, so it can be
            // shorter than the group.
            IList<string> mnemoList = null;

            if (DeviceModel != null)
            {
                if (!string.IsNullOrEmpty(groupName))
                {
                    IGroup group = DeviceModel.GetGroup(groupName);
                    if (group != null)
                    {
                        IList<IParameter> parameterList = group.GetParameters();
                        if (parameterList != null)
                        {
                            mnemoList = new List<string>(parameterList.Count);
                            foreach (IParameter parameter in parameterList)
                            {
                                var mnemoAttribute = parameter.GetAttribute("Mnemo");
                                if (mnemoAttribute != null)
                                {
                                    mnemoList.Add(mnemoAttribute.AsString());
                                }
                            }
                        }
                    }
                }
            }

            return mnemoList;
        }

        #region Setting

        protected override string AddSettingParameter(string parameterId)
        {
            // Builds a control with id "Setting_" plus the parameter id and links up to three ids
            // to it. The plain id follows Value, id plus "_Range" follows RangeChanged, and id
            // plus "_Hidden" follows the Hidden property of Value. These are the ids
            // NotificationLinkedDataHasChanged routes and UnlinkSettingParameterNotifications
            // removes. An empty or already present id returns null.
            if (string.IsNullOrEmpty(parameterId))
            {
                return null;
            }

            var mnemoAttr = GetAttributeOfParameterFromRAM(parameterId, "Mnemo").AsString();

            string controlId = "Setting_" + parameterId;
            if (!this.currentSettingsParameters.ContainsKey(controlId))
            {
                SettingParamControlInfo settingParamInfo = new SettingParamControlInfo()
                {
                    Id = controlId,
                    Code = parameterId
                };

                var longLabelAttr = GetAttributeOfParameterFromRAM(settingParamInfo.Code, "LongLabel");
                var rangeChangedAttr = GetAttributeOfParameterFromRAM(settingParamInfo.Code, "RangeChanged");
                var valueAttr = GetAttributeOfParameterFromRAM(settingParamInfo.Code, "Value");

                IAttribute valueHiddenAttr = GetParameterFromRAM(settingParamInfo.Code).GetAttribute("Value").GetProperty("Hidden");
                if (valueHiddenAttr != null)
                {
                    this.RegisterLinker(settingParamInfo.Id + "_Hidden", valueHiddenAttr);
                }

                if (longLabelAttr != null)
                {
                    settingParamInfo.LongLabel = longLabelAttr.AsString();
                }

                if (rangeChangedAttr != null)
                {
                    this.RegisterLinker(settingParamInfo.Id + "_Range", rangeChangedAttr);
                }

                if (valueAttr != null)
                {
                    this.RegisterLinker(settingParamInfo.Id, valueAttr);
                }


                this.currentSettingsParameters.Add(settingParamInfo.Id, settingParamInfo);
                // Adding the parameter to the current group records the selection, which
                // InitializeSettingParameters restores on a later visit.
                if (this.currentSettingsParametersGroup != null)
                {
                    IParameter param = GetParameterFromRAM(parameterId);
                    if (param != null)
                    {
                        this.currentSettingsParametersGroup.AddParameter(param, param.Id);
                    }
                }

                return settingParamInfo.Id;
            }

            return null;
        }

        #endregion Setting  

        #region Monitoring

        protected override string AddMonitoringParameter(string parameterId)
        {
            // Same pattern as AddSettingParameter, but with the "Monitoring_" prefix and only the
            // Value link, since monitoring controls carry no range or hidden state.
            if (string.IsNullOrEmpty(parameterId))
            {
                return null;
            }

            var mnemoAttr = GetAttributeOfParameterFromRAM(parameterId, "Mnemo").AsString();

            string controlId = "Monitoring_" + parameterId;
            if (!this.currentMonitoringParameters.ContainsKey(controlId))
            {
                ParamControlInfo monitoringParamInfo = new ParamControlInfo()
                {
                    Id = controlId,
                    Code = parameterId
                };

                var longLabelAttr = GetAttributeOfParameterFromRAM(monitoringParamInfo.Code, "LongLabel");
                var valueAttr = GetAttributeOfParameterFromRAM(monitoringParamInfo.Code, "Value");

                if (longLabelAttr != null)
                {
                    monitoringParamInfo.LongLabel = longLabelAttr.AsString();
                }

                if (valueAttr != null)
                {
                    this.RegisterLinker(monitoringParamInfo.Id, valueAttr);
                }


                this.currentMonitoringParameters.Add(monitoringParamInfo.Id, monitoringParamInfo);
                // Records the monitored parameter in the current group so
                // InitializeMonitoringParameters can rebuild it after the tab was visited.
                if (this.currentMonitoringParametersGroup != null)
                {
                    IParameter param = GetParameterFromRAM(parameterId);

                    if (param != null)
                    {
                        this.currentMonitoringParametersGroup.AddParameter(param, param.Id);
                    }
                }

                return monitoringParamInfo.Id;
            }

            return null;
        }

        #endregion Monitoring

        #region Unlink
        /// <summary>
        /// Unlink the property of a monitoring parameters in the Model
        /// Handle model RAM configuration updates
        /// </summary>
        /// <param name="controlId">Control Id</param>
        public override void UnlinkMonitoringParameterNotifications(string controlId)
        {
            
                // The link is unregistered even for an id not in the dictionary. The group, the
                // dictionary and the change notification are only touched for a known id.
                if (!string.IsNullOrEmpty(controlId))
                {
                    this.BusinessPresenter.UnRegisterLink(controlId);

                    ParamControlInfo info = null;
                    if (currentMonitoringParameters.TryGetValue(controlId, out info))
                    {
                        currentMonitoringParametersGroup.RemoveParameter(info.Code);
                        currentMonitoringParameters.Remove(controlId);
                        NotifyToFDTOnParameterChanged();
                    }
                }
        }

        /// <summary>
        /// Unlink the property of a setting parameters in the Model
        /// Handle model RAM configuration updates
        /// </summary>
        /// <param name="controlId">Control Id</param>
        public override void UnlinkSettingParameterNotifications(string controlId)
        {
                if (!string.IsNullOrEmpty(controlId))
                {
                    // Unregisters all three link ids that AddSettingParameter may have registered
                    // for this control.
                    this.BusinessPresenter.UnRegisterLink(controlId);
                    this.BusinessPresenter.UnRegisterLink(controlId + "_Range");
                    this.BusinessPresenter.UnRegisterLink(controlId + "_Hidden");

                    SettingParamControlInfo info = null;
                    if (currentSettingsParameters.TryGetValue(controlId, out info))
                    {
                        // Removing from the current group keeps the saved selection in step with
                        // the visible controls, so a removed setting is not restored later.
                        currentSettingsParametersGroup.RemoveParameter(info.Code);

                        currentSettingsParameters.Remove(controlId);
                        NotifyToFDTOnParameterChanged();
                    }
                }
        }
        #endregion Unlink

        #region Update Setting Parameter Info

        protected override bool UpdateSettingParameterInfo(string controlId)
        {
            bool isUIUpdateRequired = false;

            // Accepts the control id or its "_Hidden" variant, so "Setting_P1_Hidden" becomes
            // "Setting_P1" and a hidden-state notification refreshes the same control.
            if (controlId != null && controlId.EndsWith("_Hidden"))
            {
                controlId = controlId.Replace("_Hidden", "");
            }

            SettingParamControlInfo settingParamInfo;
            // The method returns true only when the control exists, its Value attribute is found,
            // and both the data type and the Hidden property are present.
            if (!string.IsNullOrEmpty(controlId) && currentSettingsParameters.TryGetValue(controlId, out settingParamInfo))
            {
                IAttribute valueAttribute = GetAttributeOfParameterFromRAM(settingParamInfo.Code, "Value");
                if (valueAttribute != null)
                {

                
                    IAttribute valueHiddenAttribute = GetParameterFromRAM(settingParamInfo.Code).GetAttribute("Value").GetProperty("Hidden");
                    IDataType dataType = valueAttribute.DataType;
                    if (dataType != null && valueHiddenAttribute != null)
                    {
                        Type dataTypeBaseType = dataType.GetType().BaseType;
                        // The control type follows the runtime base type name of the data type. A
                        // name starting with "Enum" gives an enumeration control; anything else
                        // gives an integer control.
                        if (dataTypeBaseType != null && dataTypeBaseType.Name.StartsWith("Enum"))
                        {
                            settingParamInfo.ValueControlType = ValueControlType.Enumeration;
                            var enumCollection = new Collection<string>(BusinessModel.GetPossibleValues(valueAttribute));

                            // The item collection is replaced only when the possible values
                            // differ, so an unchanged list keeps its existing instance.
                            if (!global::Operate.Common.Utilities.AreEnumItemsEqual(settingParamInfo.EnumItems, enumCollection))
                            {
                                settingParamInfo.EnumItems = enumCollection;
                            }
                        }
                        else
                        {
                            settingParamInfo.ValueControlType = ValueControlType.Integer;
                        }

                        string strDisplayModeValue = GetDisplayModeValue(valueAttribute);
                        // A blank display value keeps the previously shown Value.
                        if (!string.IsNullOrEmpty(strDisplayModeValue))
                        {
                            settingParamInfo.Value = strDisplayModeValue;
                        }

                        if (valueHiddenAttribute != null)
                        {
                            // A hidden value disables its control, and a visible one enables it.
                            settingParamInfo.ValueControlEnabled = !valueHiddenAttribute.AsBoolean();
                        }


                        isUIUpdateRequired = true;
                    }
                }
            }

            return isUIUpdateRequired;
        }

        #endregion Update Setting Parameter Info  

        #region Add IO  Parameter
        /// <summary>
        /// Add an input/ouput parameter.
        /// </summary>
        /// <param name="parameterId">Identifier of the parameter</param>
        /// <returns>Id of control on HMI if found, otherwise null. </returns>
        protected override string AddIOParameter(string parameterId)
        {
            if (string.IsNullOrEmpty(parameterId))
            {
                return null;
            }
            var mnemoAttr = GetAttributeOfParameterFromRAM(parameterId, "Mnemo").AsString();

            // The control id is "InputOutputTerminal_" plus the parameter id, which is the prefix
            // NotificationLinkedDataHasChanged routes to the IO update.
            string controlId = "InputOutputTerminal_" + parameterId;
            if (!this.CurrentIOParameters.ContainsKey(controlId))
            {
                IOParamControlInfo ioParamInfo = null;
                // Membership in the analog Mnemo list decides the control type; any other
                // parameter becomes a bit control.
                if (this.SupportedIOAnalogParamIds.Contains(parameterId))
                {
                    ioParamInfo = new IOAnalogParamControlInfo()
                    {
                        Id = controlId,
                        Code = parameterId
                    };
                }
                else
                {
                    ioParamInfo = new IOBitParamControlInfo()
                    {
                        Id = controlId,
                        Code = parameterId
                    };
                }

                var valueAttr = GetAttributeOfParameterFromRAM(parameterId, "Value");
                var longLabelAttr = GetAttributeOfParameterFromRAM(parameterId, "LongLabel");

                RegisterLinker(ioParamInfo.Id, valueAttr);
                if (longLabelAttr != null)
                {
                    ioParamInfo.LongLabel = longLabelAttr.AsString();
                }

                // Only analog controls get a second link, which is taken from the analog group
                // parameter.
                if (ioParamInfo is IOAnalogParamControlInfo)
                {
                    var registerbitAttribute = IOAnalogParametersGroup.GetParameter(parameterId).GetAttribute("RegisterBit");
                    if (registerbitAttribute != null)
                    {
                        // The notification router strips the "_Analog" suffix from this linker id,
                        // so it takes the same IO path as the value linker.
                        RegisterLinker(ioParamInfo.Id + "_Analog", registerbitAttribute);
                    }
                }

                // No values are computed here. InitializeIOParameters calls UpdateIOParameterInfo
                // right after adding each control.
                this.CurrentIOParameters.Add(ioParamInfo.Id, ioParamInfo);

                return ioParamInfo.Id;
            }

            return null;
        }

        #endregion Add IO Parameter  


        #region GetParameterFromRam
        
        /// <summary>
        /// Get a parameter in current Model RAM
        /// </summary>
        /// <param name="parameterId">Parameter mnemo</param>
        /// <returns>Coresponding parameter if found, otherwise null.</returns>
        protected override IParameter GetParameterFromRAM(string parameterId)
        {

            // Returns null for an empty id or when no RAM configuration is loaded; otherwise it
            // returns the configuration's lookup result.
            if (!string.IsNullOrEmpty(parameterId))
            {
                if (this.ramConfiguration != null)
                {
                    return this.ramConfiguration.GetParameter(parameterId);
                }
            }
            return null;
        }
        #endregion

        #endregion

        #endregion

        #region Overloaded

        private void OnRefreshTimeStampAttributeValueChanged(object sender, IAttribute attribute)
        {
            // Forwards the new time stamp text to the HMI under the refresh time stamp event id.
            UpdateRefreshTimeStamp(MessageIds.Event.SetRefreshTimeStampValue, attribute.AsString());
        }

        private void UpdateRefreshTimeStamp(string attributeID, string value)
        {
            SendInfoToHMI(attributeID, value);
        }

        public void UpdateStatusLabel()
        {
            // Sends a three-element array made of the label id, the synchronized attribute text
            // and the setting panel status text.
            SendInfoToHMI("SetControlValue", new[] { "SynchronizedStatus", synchronizedAttribute.AsString(), SettingPanelStatus.AsString() });
        }

        private void OnSettingPanelStatusChanged(object sender, IAttribute attribute)
        {
            UpdateStatusLabel();  
        }

        private void OnEditingModeValueChanged(object sender, IAttribute attribute)
        {
            // Gating-off status is refreshed only when editing mode turns true; a false value is
            // ignored.
            if (attribute.AsBoolean())
            {
                UpdateGatingOffStatus();
            }
        }

        private void OnSynchronizedAttributeValueChanged(object sender, IAttribute attribute)
        {
            // Only the exact strings "NO" and "YES" change isSynchronizing. Any other value keeps
            // the flag, but the IO refresh and service update below still run.
            if (attribute.AsString().Equals("NO"))
            {
                isSynchronizing = false;
            }
            else if (attribute.AsString().Equals("YES"))
            {
                isSynchronizing = true;
            }

            // Every supported IO control is refreshed, because the activation rule in
            // UpdateIOParameterInfo depends on isSynchronizing.
            foreach (IParameter param in supportedIOParamList)
            {   
                this.UpdateOnIOParameterValueChange("InputOutputTerminal_" +param.Id);

            }

            this.UpdateGatingOffStatus();

            // Reconciles the monitoring service with the connection state and the active tab after
            // synchronization changes.
            ActivateMonitoringService();
        }

        private void OnStatusAttributeValueChanged(object sender, IAttribute attribute)
        {
            UpdateStatusLabel();
        }

        private void OnActiveTabValueChanged(object sender, IAttribute attribute)
        {
            // Acts only while online and with a known tab. Entering the Operate tab starts a
            // stopped service or resumes a paused one, and any other tab pauses it. Tab changes
            // while offline do nothing.
            if (Online && activeTab != null)
            {
                if (string.Equals(activeTab.AsString(), OperateTabName))
                {
                    if (ServiceState == MonitoringServiceState.SERVICE_NOT_RUNNING)
                    {
                        StartMonitoringService();
                    }
                    else if (ServiceState == MonitoringServiceState.SERVICE_PAUSED)
                    {
                        ContinueMonitoringService();
                    }
                }
                else
                {
                    PauseMonitoringService();
                }
            }
        }

        /// <summary>
        /// Manage polling monitoring service actions.
        /// </summary>
        private void ActivateMonitoringService()
        {
            // Applies the same tab rule as OnActiveTabValueChanged, and additionally stops the
            // service when offline. The online state is sent to the HMI whenever the active tab is
            // known, even when the service state is left as it was.
            if (activeTab != null)
            {
                if (Online)
                {
                    if (string.Equals(activeTab.AsString(), OperateTabName))
                    {
                        if (ServiceState == MonitoringServiceState.SERVICE_NOT_RUNNING)
                        {
                            StartMonitoringService();
                        }
                        else if (ServiceState == MonitoringServiceState.SERVICE_PAUSED)
                        {
                            ContinueMonitoringService();
                        }
                    }
                    else
                    {
                        PauseMonitoringService();
                    }
                }
                else
                {
                    StopMonitoringService();
                }

                //Notify HMI about connection status
                 
                SendInfoToHMI("SetSynchronizedValue", Online);
            }
        }
       

       
        #endregion Overloaded
    }
}
