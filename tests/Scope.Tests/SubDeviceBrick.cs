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
    /// Stands for a device that the system device brick (051, not yet built) adds under the system in the scope's
    /// devices tree once the scope runs, as a device added to the topology is.
    /// </summary>
    public class SubDeviceBrick : Brick
    {
        [ConsumedPort("ParametersManager", InitializationRequired.True)]
        public IParametersManagerPort parametersManager;

        public override void Start()
        {
            TreeElement device = new TreeElement();
            device.SetElement("Device", parametersManager);
            ((TreeElement)kernel.ElementsProvider.GetElements<ScopeGUIBrick>()[0].devicesTreeParametersManagerPort).AddChild("Device", device);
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
