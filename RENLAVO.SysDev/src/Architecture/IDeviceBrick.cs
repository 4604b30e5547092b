/*
 * Describes one device in a tree of devices: a brick links to its parent and to sub-devices held
 * in a string-keyed dictionary, and hands out its parameters managers, protocols manager,
 * functions provider, dependencies engine and scope settings. Work on a device goes through
 * services named by string ids. Synchronous services are split into init, execute and end calls
 * that pass loose object arrays. Asynchronous services are started with a launcher callback and
 * stopped by id. Callers such as the system services check SynchronousServiceExists before
 * ExecuteSynchronousDeviceService. Macro configurations and factory settings travel as hierarchy
 * strings.
 */
using System.Collections.Generic;
using System.Threading;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using DependenciesEngine;
using GUIManager.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.FM.Architecture;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Scope.ScopeInterface;
using RENLAVO.SysDev.SystemTools;
using ScopeGUI.tools;

namespace RENLAVO.SysDev.Architecture
{
    /// <summary>
    /// One device of the system: its parameters managers, its sub-devices and the services it runs.
    /// </summary>
    public interface IDeviceBrick : IArchitectureElement
    {
        /// <summary>
        /// The new modifier hides the Kernel member inherited from IArchitectureElement, so which
        /// one a caller reaches depends on the static type of the reference it holds.
        /// </summary>
        new IKernel Kernel { get; }
        string DeviceId { get; }
        string SlotId { get; set; }
        IDeviceBrick ParentDevice { get; set; }
        Dictionary<string, IDeviceBrick> SubDevices { get; }
        IParametersManagerPort ParametersManager { get; }
        IParametersManagerPort ExtraDataParametersManager { get; }
        IProtocolsManagerPort ProtocolsManager { get; }
        IFunctionsProvider FunctionManager { get; }
        IDependenciesEngine DependenciesEngine { get; }
        OwnerUI OwnerUI { get; }
        ITreeElement DevicePMTree { get; }
        bool ScopeSupported { get; }
        ScopeInterfaceAttributes ScopeInterface { get; set; }
        List<string> SynchronizedParameterExclusionList { get; }

        void SetSubDevice(string slotId, string deviceId, IDeviceBrick newDevice);
        void SetAdditionalModule(string moduleId, IAdditionalModule additionalModule);
        void InitializeDevice(ISystemDevice systemDevice);
        bool UpdateDeviceServices(string protocolId);
        void AddChildPMTree(string ident, TreeElement devPMTree);
        void RemoveChildPMTree(string ident);

        bool InitSynchronousDeviceService(string serviceId, params object[] arguments);
        /// <summary>
        /// Returns loose results; GetSupportedDevicesService takes element 0 and skips arrays that
        /// are null or empty.
        /// </summary>
        object[] ExecuteSynchronousDeviceService(string serviceId, params object[] arguments);
        void EndSynchronousDeviceService(string serviceId, params object[] arguments);
        bool SynchronousServiceExists(string serviceId);
        bool ExecuteAsynchronousDeviceService(string serviceId, IAsynchronousServiceLauncher callBack, params object[] parameters);
        bool StopAsynchronousDeviceService(string serviceId);
        bool StopAsynchronousDeviceService(string serviceId, ManualResetEvent evtStopped);
        bool AsynchronousServiceExists(string serviceId);
        bool IsServiceRunning(string serviceId);

        string GetMacroConfigurations(IHierarchyDataProvidersCollector dataProvidersCollector);
        void ApplyMacroConfigurations(bool isOnline, string macroConfigurationsHierarchy);
        string GetFactorySettings(IHierarchyDataProvidersCollector dataProvidersCollector);
        void ApplyFactorySettings(bool isOnline, string factorySettingsHierarchy);
        void ReadAndUpdateParameter(IParameter parameter);
    }
}
