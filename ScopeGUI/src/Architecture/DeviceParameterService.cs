using System;
using System.Collections.Generic;
#if DEBUG
using System.Diagnostics;
#endif
using System.Linq;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.tools;
using ScopeGUI.Controller;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture
{
    /// <summary>
    /// Service to get the scope information about the devices of the tree
    /// </summary>
    internal class DeviceParameterService : IDeviceParameterService
    {
        #region Private Fields

        private readonly IDevicesScopeCapabilities m_fastScopeCapabilities = new DevicesScopeCapabilities(ScopeType.FastScope);
        private readonly IDevicesScopeCapabilities m_slowScopeCapabilities = new DevicesScopeCapabilities(ScopeType.SlowScope);
        private IDevicesScopeCapabilities m_activeScopeCapabilities = null;

        private const string scopeSupportedAttributePath = "MDL#DeviceParameters|GRP#Scope|ATB#ScopeFunctionSupported";
        private readonly ServiceManager servicesManager;
        private readonly Dictionary<string, IParametersManagerPort> m_deviceParameterTree;
        private readonly List<IDeviceModel> m_deviceModels;
        private readonly IDeviceModel m_rootDeviceModel;
        private bool m_scopeTypeSet = false;

        #endregion

        #region Properties

        #region IDeviceParameterService impl

        /// <summary>
        /// Returns the Fast Scope Capabilities of the tree (capabilities shared by the devices)
        /// </summary>
        public IDevicesScopeCapabilities FastScopeCapabilities
        {
            get
            {
                return m_fastScopeCapabilities;
            }
        }

        /// <summary>
        /// Returns the Slow Scope Capabilities of the tree (capabilities shared by the devices)
        /// </summary>
        public IDevicesScopeCapabilities SlowScopeCapabilities
        {
            get
            {
                return m_slowScopeCapabilities;
            }
        }

        public IDevicesScopeCapabilities ActiveScopeCapabilities
        {
            get { return m_activeScopeCapabilities; }
        }

        /// <summary>
        /// RootDeviceModel of the device tree
        /// </summary>
        public IDeviceModel RootDeviceModel
        {
            get
            {
                return m_rootDeviceModel;
            }
        }

        ///<summary>
        /// DeviceModels of the device tree
        ///</summary>
        public List<IDeviceModel> DeviceModels
        {
            get
            {
                return m_deviceModels;
            }
        }
        
        public Dictionary<string, IParametersManagerPort> DeviceParameterTreeCollection
        {
            get
            {
                return m_deviceParameterTree;
            }
        }
        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public DeviceParameterService(ITreeElement deviceTree, ServiceManager servicesManager)
        {
            this.servicesManager = servicesManager;
            #if DEBUG
            var clock = new Stopwatch();
            clock.Start();
            Debug.WriteLine("Scope::DeviceParameterService::Start");
            #endif

            if (deviceTree == null)
            {
                throw new ArgumentNullException("deviceTree", "Device Tree is null");
            }
            
            m_deviceModels = new List<IDeviceModel>();
            m_deviceParameterTree = new Dictionary<string, IParametersManagerPort>();
            
            IParametersManagerPort deviceParameters;
            deviceParameters = deviceTree.Element as IParametersManagerPort;

            m_deviceParameterTree.Add(deviceTree.Id, deviceParameters);     
            #if DEBUG
            Debug.WriteLine("Scope::DeviceParameterService::Loading Device Model for " + deviceTree.Id);
            #endif
            m_rootDeviceModel = new DeviceModel
			(
				deviceTree.Id,
				deviceParameters,
				null,
				servicesManager
			);

            deviceTree.OnChildAdded += DeviceTree_OnChildAdded;
            deviceTree.OnChildRemoved += DeviceTree_OnChildRemoved;
            deviceTree.OnAllChildsRemoved += DeviceTree_OnAllChildsRemoved;

            m_deviceModels.Add(m_rootDeviceModel);
            LoadFromModel(deviceTree, m_rootDeviceModel, servicesManager);
            UpdateCapabilities();

            #if DEBUG
            Debug.WriteLine("Scope::DeviceParameterService::End " + clock.ElapsedMilliseconds);
            #endif
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the parameter at the given path of the given device
        /// </summary>
        public IParameter GetParameter<T>(string parameterPath, string deviceName)
        {
            IParameter parameter = null;
            foreach (var entry in m_deviceParameterTree)
            {
                if (entry.Key.Equals(deviceName))
                {
                    parameter = entry.Value.GetElement(parameterPath) as IParameter;
                    return parameter;
                }
            }
            return parameter;
        }

        /// <summary>
        /// Sets the scope to the type parameter specified
        /// </summary>
        /// <param name="scopeType"></param>
        public void SetActiveScope(ScopeType scopeType)
        {
            if (scopeType == ScopeType.FastScope)
            {
                m_activeScopeCapabilities = m_fastScopeCapabilities;
            }
            else if (scopeType == ScopeType.SlowScope)
            {
                m_activeScopeCapabilities = m_slowScopeCapabilities;
            }
            else
            {
                #region Debug
                #if DEBUG
                Debug.WriteLine("Scope::DeviceParameterService::DeviceParameterService.SetActiveScope: Scope type unknown");
                #endif
                #endregion
            }
            foreach (var devMod in m_deviceModels)
            {
                devMod.ActiveScopeType = scopeType;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Recursion function to go through the whole Tree
        /// </summary>
        /// <param name="iTreeElement"></param>
        /// <param name="parentDevice"></param>
        /// <param name="serviceManager"></param>
        private void LoadFromModel(ITreeElement iTreeElement, IDeviceModel parentDevice, ServiceManager serviceManager)
        {
            var enumerator = iTreeElement.GetChilds().GetEnumerator();
            while (enumerator.MoveNext())
            {
                var iTreeElementIter = enumerator.Current;
                var deviceParameters = iTreeElementIter.Value.Element as IParametersManagerPort;

                #region Debug
                #if DEBUG
                Debug.WriteLine("Scope::DeviceParameterService::Loading Device Model for " + iTreeElementIter.Value.Id);
                #endif
                #endregion
                IDeviceModel deviceModel = new DeviceModel
				(
					iTreeElementIter.Value.Id,
					deviceParameters,
					parentDevice,
					serviceManager
				);

                iTreeElementIter.Value.OnChildAdded += DeviceTree_OnChildAdded;
                iTreeElementIter.Value.OnChildRemoved += DeviceTree_OnChildRemoved;
                iTreeElementIter.Value.OnAllChildsRemoved += DeviceTree_OnAllChildsRemoved;

                parentDevice.DeviceModels.Add(deviceModel);
                m_deviceParameterTree.Add(iTreeElementIter.Value.Id, deviceParameters);
                if (iTreeElementIter.Value.GetChilds().Count > 0)
                {
                    LoadFromModel(iTreeElementIter.Value, deviceModel, servicesManager);
                }
            }
        }

        #endregion

        #region ITreeElement events handling

        #region DeviceTree_OnChildRemoved(ITreeElement parent, string childId)
        /// <summary>
        /// When a tree element has a child removed
        /// </summary>
        /// <param name="parent">The parent tree element</param>
        /// <param name="childId">Id of the removed child</param>
        private void DeviceTree_OnChildRemoved(ITreeElement parent, string childId)
        {
            var reloadDeviceModel = false;

            foreach (var devMod in m_deviceModels)
            {
                if (String.Equals(devMod.Id, childId))
                {
                    m_deviceModels.Remove(devMod);
                    m_deviceParameterTree.Remove(devMod.Id);
                    reloadDeviceModel = true;
                    break;
                }

                var subDev = devMod.GetSubDeviceById(childId);
                if (subDev != null)
                {
                    RemoveSubDevicesModels(subDev);
                    subDev.Parent.DeviceModels.Remove(subDev);
                    m_deviceParameterTree.Remove(subDev.Id);
                    reloadDeviceModel = true;
                    servicesManager.GetService<IScopeConfiguration>().RemovedFromUsedDevices(subDev.DeviceName);
                    break;
                }
            }

            if (reloadDeviceModel == true)
            {
                UpdateCapabilities();

                if (OnChanged != null)
                {
                    OnChanged(this);
                }
            }
        }

        #endregion

        #region DeviceTree_OnChildAdded(ITreeElement parent, string childId)
        /// <summary>
        /// When a tree element has a child added
        /// </summary>
        /// <param name="parent">The parent tree element</param>
        /// <param name="childId">Id of the added child</param>
        private void DeviceTree_OnChildAdded(ITreeElement parent, string childId)
        {
            var deviceChanged = false;

            var added = parent.GetChild(childId);

            var deviceParameters = added.Element as IParametersManagerPort;

            IDeviceModel parentFound = null;
        
            foreach (var devMod in m_deviceModels)
            {
                if (String.Equals(devMod.Id, parent.Id))
                {
                    parentFound = devMod;
                    break;
                }
                else
                {
                    var subDev = devMod.GetSubDeviceById(parent.Id);
                    if (subDev != null)
                    {
                        parentFound = subDev;
                        break;
                    }
                }
            }

            if (parentFound != null)
            {
                if (deviceParameters != null)
                {
                    var scopeSupportedAttribute = deviceParameters.GetElement(scopeSupportedAttributePath) as IExtendedAttribute;
                    if (scopeSupportedAttribute != null)
                    {
                        IDeviceModel deviceModel = new DeviceModel
						(
							added.Id,
							deviceParameters,
							parentFound,
							servicesManager
						);
                        servicesManager.GetService<IScopeConfiguration>().AddToUsedDevices(deviceModel.DeviceName);
                        added.OnChildAdded += DeviceTree_OnChildAdded;
                        added.OnChildRemoved += DeviceTree_OnChildRemoved;
                        added.OnAllChildsRemoved += DeviceTree_OnAllChildsRemoved;

                        parentFound.DeviceModels.Add(deviceModel);
                        if (m_scopeTypeSet)
                        {
                            deviceModel.ActiveScopeType=parentFound.ActiveScopeType;
                        }
                        m_deviceParameterTree.Add(added.Id, deviceParameters);


                        deviceChanged = true;
                    }
                }
            }

            if (deviceChanged == true)
            {
                UpdateCapabilities();

                if (OnChanged != null)
                {
                    OnChanged(this);
                }
            }
        }

        #endregion

        #region DeviceTree_OnAllChildsRemoved(ITreeElement parent)
        /// <summary>
        /// When all children of a tree element are removed
        /// </summary>
        /// <param name="parent">The parent tree element</param>
        private void DeviceTree_OnAllChildsRemoved(ITreeElement parent)
        {
            var removed = false;
            foreach (var devMod in m_deviceModels)
            {
                if (String.Equals(devMod.Id, parent.Id))
                {
                    RemoveSubDevicesModels(devMod);
                    removed = true;
                    break;
                }
                else
                {
                    var subDev = devMod.GetSubDeviceById(parent.Id);
                    if (subDev != null)
                    {
                        RemoveSubDevicesModels(subDev);
                        removed = true;
                        break;
                    }
                }
            }

            if (removed)
            {
                UpdateCapabilities();

                if (OnChanged != null)
                {
                    OnChanged(this);
                }
            }
        }
        #endregion

        private void RemoveSubDevicesModels(IDeviceModel parentDevModel)
        {
            foreach (var devMod in parentDevModel.DeviceModels)
            {
                RemoveSubDevicesModels(devMod);
                m_deviceParameterTree.Remove(devMod.Id);
                servicesManager.GetService<IScopeConfiguration>().RemovedFromUsedDevices(devMod.DeviceName);
            }
            parentDevModel.DeviceModels.Clear();
        }

        #endregion

        public void UpdateCapabilities()
        {
            m_slowScopeCapabilities.ResetAll();
            m_fastScopeCapabilities.ResetAll();

            foreach (IDeviceModel deviceModel in m_deviceModels)
            {
                GetDeviceAndSubDevicesModelCapabilities(deviceModel);
            }

            var scopeConfigurationModel = servicesManager.GetService<IScopeConfiguration>();
            if (scopeConfigurationModel != null)
            {
                scopeConfigurationModel.SlowScope.Capture.ReloadParameterList(ScopeType.SlowScope);
                scopeConfigurationModel.SlowScope.SettingsData.ReloadParameterList(ScopeType.SlowScope);
                foreach (ChannelInfo channel in scopeConfigurationModel.SlowScope.Channels)
                {
                    if (!String.IsNullOrEmpty(channel.ParameterPath))
                    {
                        channel.ReloadParameterList(ScopeType.SlowScope);
                    }
                }
                scopeConfigurationModel.SlowScope.Triggers.ReloadParameterList(ScopeType.SlowScope);
                scopeConfigurationModel.FastScope.Capture.ReloadParameterList(ScopeType.FastScope);
                scopeConfigurationModel.FastScope.SettingsData.ReloadParameterList(ScopeType.FastScope);
                foreach (ChannelInfo channel in scopeConfigurationModel.FastScope.Channels)
                {
                    if (!String.IsNullOrEmpty(channel.ParameterPath))
                    {
                        channel.ReloadParameterList(ScopeType.FastScope);
                    }
                }
                scopeConfigurationModel.FastScope.Triggers.ReloadParameterList(ScopeType.FastScope);

                if (!m_scopeTypeSet)
                {
                    m_scopeTypeSet = true;
                    if (!scopeConfigurationModel.IsModelReloadedFromfile)
                    {
                        if (FastScopeCapabilities.ScopeTypeSupported)
                        {
                            SetActiveScope(ScopeType.FastScope);
                            scopeConfigurationModel.ActiveScopeType = ScopeType.FastScope;
                        }
                        else
                        {
                            SetActiveScope(ScopeType.SlowScope);
                            scopeConfigurationModel.ActiveScopeType = ScopeType.SlowScope;
                        }
                    }
                }
            }
        }

        private void GetDeviceAndSubDevicesModelCapabilities(IDeviceModel devModel)
        {
            GetDeviceModelCapabilities(m_fastScopeCapabilities,devModel.FastScopeSettings);
            GetDeviceModelCapabilities(m_slowScopeCapabilities, devModel.SlowScopeSettings);

            foreach (IDeviceModel devMod in devModel.DeviceModels)
            {
                GetDeviceAndSubDevicesModelCapabilities(devMod);
            }
        }

        public void GetDeviceModelCapabilities(IDevicesScopeCapabilities scopeCapabilities, ScopeSettings scopeSettings)
        {
            if (scopeSettings.ScopeTypeSupported)
            {
                scopeCapabilities.ScopeTypeSupported = true;

                if (scopeCapabilities.IsReseted)
                {
                    scopeCapabilities.RemainingTimeSupported = scopeSettings.RemainingTimeSupported;
                    scopeCapabilities.RemainingTimeUnit = scopeSettings.RemainingTimeUnit;
                    scopeCapabilities.PersistTraceData = scopeSettings.PersistTraceData;
                    scopeCapabilities.MaxSupportedChannels = scopeSettings.Channels.MaxChannels;
                    scopeCapabilities.SupportedDurations.AddRange(scopeSettings.Channels.SupportedDurations);
                    scopeCapabilities.SupportedPresetRates.AddRange(scopeSettings.Channels.SupportedPresets);
                    scopeCapabilities.SupportedRdc.AddRange(scopeSettings.Channels.SupportedRateDurationCompatibilities);
                    scopeCapabilities.SupportedRates.AddRange(scopeSettings.Channels.SupportedRates);

                    scopeCapabilities.MaxSupportedSettings = scopeSettings.ConfigurableParameters.Count;

                    scopeCapabilities.CaptureDataSupported = scopeSettings.DataCapture.DataCaptureSupported;
                    scopeCapabilities.MaxSupportedCapturedData = scopeSettings.DataCapture.MaxDataCapture;

                    scopeCapabilities.ForceTriggerSupported = scopeSettings.Triggers.IsForceTriggerSupported;
                    scopeCapabilities.TriggerDisableSupported = scopeSettings.Triggers.IsTriggerDisableSupported;
                    scopeCapabilities.MultiTriggerSupported = scopeSettings.Triggers.MultiConditionSupported;
                    scopeCapabilities.SupportedTriggerConditions.AddRange(scopeSettings.Triggers.SupportedConditions);
                    scopeCapabilities.SupportedTriggerDelays.AddRange(scopeSettings.Triggers.SupportedDelays);
                    scopeCapabilities.SupportedTriggerFilters.AddRange(scopeSettings.Triggers.SupportedFilters);
                    scopeCapabilities.SupportedTriggerModes.AddRange(scopeSettings.Triggers.SupportedModes);
                    scopeCapabilities.SupportedTriggerTypes.AddRange(scopeSettings.Triggers.SupportedTypes);

                    scopeCapabilities.IsReseted = false;
                }
                else
                {
                    scopeCapabilities.RemainingTimeSupported = scopeCapabilities.RemainingTimeSupported && scopeSettings.RemainingTimeSupported;
                    if (scopeCapabilities.RemainingTimeSupported)
                    {
                        if (scopeCapabilities.RemainingTimeUnit == null)
                        {
                            scopeCapabilities.RemainingTimeUnit = scopeSettings.RemainingTimeUnit;
                        }
                        else
                        {
                            if (scopeCapabilities.RemainingTimeUnit != scopeSettings.RemainingTimeUnit)
                            {
                                scopeCapabilities.RemainingTimeUnit = null;
                                scopeCapabilities.RemainingTimeSupported = false;
                            }
                        }
                    }
                    else
                    {
                        scopeCapabilities.RemainingTimeUnit = null;
                    }
                    scopeCapabilities.PersistTraceData = scopeSettings.PersistTraceData;
                    scopeCapabilities.MaxSupportedChannels = Math.Min(scopeCapabilities.MaxSupportedChannels, scopeSettings.Channels.MaxChannels);

                    List<RateDuration> mergedDurations = CalculateObjectListIntersection<RateDuration>(scopeCapabilities.SupportedDurations, scopeSettings.Channels.SupportedDurations);
                    scopeCapabilities.SupportedDurations.Clear();
                    scopeCapabilities.SupportedDurations.AddRange(mergedDurations);

                    List<Preset> mergedPresetRates = CalculateObjectListIntersection<Preset>(scopeCapabilities.SupportedPresetRates, scopeSettings.Channels.SupportedPresets);
                    scopeCapabilities.SupportedPresetRates.Clear();
                    scopeCapabilities.SupportedPresetRates.AddRange(mergedPresetRates);

                    List<Rdc> mergedRdc = CalculateObjectListIntersection<Rdc>(scopeCapabilities.SupportedRdc, scopeSettings.Channels.SupportedRateDurationCompatibilities);
                    scopeCapabilities.SupportedRdc.Clear();
                    scopeCapabilities.SupportedRdc.AddRange(mergedRdc);

                    List<RateDuration> mergedRates = CalculateObjectListIntersection<RateDuration>(scopeCapabilities.SupportedRates,
                                                                                    scopeSettings.Channels.SupportedRates);

                    scopeCapabilities.SupportedRates.Clear();
                    scopeCapabilities.SupportedRates.AddRange(mergedRates);

                    scopeCapabilities.MaxSupportedSettings += scopeSettings.ConfigurableParameters.Count;

                    scopeCapabilities.CaptureDataSupported = scopeCapabilities.CaptureDataSupported || scopeSettings.DataCapture.DataCaptureSupported;
                    if (scopeSettings.DataCapture.DataCaptureSupported)
                    {
                        scopeCapabilities.MaxSupportedCapturedData = Math.Min(scopeCapabilities.MaxSupportedCapturedData, scopeSettings.DataCapture.MaxDataCapture);
                    }

                    scopeCapabilities.ForceTriggerSupported = scopeCapabilities.ForceTriggerSupported || scopeSettings.Triggers.IsForceTriggerSupported;
                    scopeCapabilities.TriggerDisableSupported = scopeCapabilities.TriggerDisableSupported || scopeSettings.Triggers.IsTriggerDisableSupported;

                    List<EnumDataObject> mergedTriggerConditions = CalculateObjectListIntersection<EnumDataObject>(scopeCapabilities.SupportedTriggerConditions, scopeSettings.Triggers.SupportedConditions);
                    scopeCapabilities.SupportedTriggerConditions.Clear();
                    scopeCapabilities.SupportedTriggerConditions.AddRange(mergedTriggerConditions);

                    List<RateDuration> mergedTriggerDelays = CalculateObjectListIntersection<RateDuration>(scopeCapabilities.SupportedTriggerDelays, scopeSettings.Triggers.SupportedDelays);
                    scopeCapabilities.SupportedTriggerDelays.Clear();
                    scopeCapabilities.SupportedTriggerDelays.AddRange(mergedTriggerDelays);

                    List<RateDuration> mergedTriggerFilters = CalculateObjectListIntersection<RateDuration>(scopeCapabilities.SupportedTriggerFilters, scopeSettings.Triggers.SupportedFilters);
                    scopeCapabilities.SupportedTriggerFilters.Clear();
                    scopeCapabilities.SupportedTriggerFilters.AddRange(mergedTriggerFilters);

                    List<EnumDataObject> mergedTriggerModes = CalculateObjectListIntersection<EnumDataObject>(scopeCapabilities.SupportedTriggerModes, scopeSettings.Triggers.SupportedModes);
                    scopeCapabilities.SupportedTriggerModes.Clear();
                    scopeCapabilities.SupportedTriggerModes.AddRange(mergedTriggerModes);

                    List<EnumDataObject> mergedTriggerTypes = CalculateObjectListIntersection<EnumDataObject>(scopeCapabilities.SupportedTriggerTypes, scopeSettings.Triggers.SupportedTypes);
                    scopeCapabilities.SupportedTriggerTypes.Clear();
                    scopeCapabilities.SupportedTriggerTypes.AddRange(mergedTriggerTypes);
                }
            }
        }

        private static List<T> CalculateObjectListIntersection<T>(List<T> list1, List<T> list2)
        {
            var mergedList = new List<T>();
            foreach(var firstValue in list1)
            {
                foreach(var secondValue in list2)
                {
                    if(firstValue.Equals(secondValue))
                    {
                        mergedList.Add(firstValue);
                    }
                }
            }
            return mergedList;
        }

        public event Changed OnChanged;
    }
}
