using System.Collections.Generic;
using System.Xml;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ParametersManager.Architecture;
using ScopeGUI;
using ScopeGUI.tools;

namespace Scope.Tests
{
    /// <summary>
    /// Stands for the system device brick (RENLAVO.SysDev): hands the scope its devices tree, the
    /// system device's parameters manager at the root, before the scope starts.
    /// </summary>
    public class DeviceBrick : Brick
    {
        [ConsumedPort("ParametersManager", InitializationRequired.True)]
        public IParametersManagerPort parametersManager;

        [ConsumedPort("DevicesPMPort", InitializationRequired.True)]
        public IDevicesPMPort devicesPMPort;

        public override void Start()
        {
            TreeElement tree = new TreeElement();
            tree.SetElement(",System", parametersManager);
            // The tree is handed over in Start rather than while loading or initializing, when
            // both consumed ports already hold their initialized values.
            devicesPMPort.SetDevicesPM(tree);
        }

        protected override void Loading(XmlDocument architectureElementConfiguration) { }
        protected override void Initializing() { }
        protected override void LoadingData(XmlElement dataElement) { }
        protected override void Releasing() { }
        protected override void Saving(XmlElement savedDataElement) { }
        protected override void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort) { }
        protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort) { }
        protected override void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations) { }
        protected override void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList) { }
        protected override void RemoteDomainRemoved(string removedRemoteDomainId) { }
        protected override void OnLoadContext(XmlElement elementContext) { }
        public override void BeforeRelease() { }
        public override void Stop() { }
    }
}
