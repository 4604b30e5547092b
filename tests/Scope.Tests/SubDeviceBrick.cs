/*
 * Once started, the brick wraps its own parameters manager in a tree element named Device, hangs
 * it under the scope's devices tree and subscribes to the scope model's SystemStartAcquisition
 * attribute. Each time that attribute turns to ExecuteServiceAsked, the handler walks the
 * ScopeTraces parameters and reads, from its own parameters manager, the Value of the parameter
 * each trace's ParameterPath names. It appends one point per trace and then answers
 * ExecutionSucceeded on the same attribute. A single counter numbers the points across all traces
 * and requests.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI;
using ScopeGUI.tools;

namespace Scope.Tests
{
    /// <summary>
    /// Stands for a device that the system device brick (RENLAVO.SysDev) adds under the system in the scope's
    /// devices tree once the scope runs, as a device added to the topology is, and for RENLAVO.SysDev's scope acquisition: asked
    /// to start, it reads each trace's parameter from the device and adds the value to the trace.
    /// </summary>
    public class SubDeviceBrick : Brick
    {
        /// <summary>
        /// Declared as a consumed port that must be initialized; Start wraps it as the Device tree
        /// element, and the handler resolves trace paths against it.
        /// </summary>
        [ConsumedPort("ParametersManager", InitializationRequired.True)]
        public IParametersManagerPort parametersManager;

        public override void Start()
        {
            TreeElement device = new TreeElement();
            device.SetElement("Device", parametersManager);
            // The cast on the next line throws unless the scope's devices tree port is a
            // TreeElement.
            ScopeGUIBrick scope = kernel.ElementsProvider.GetElements<ScopeGUIBrick>()[0];
            ((TreeElement)scope.devicesTreeParametersManagerPort).AddChild("Device", device);
            scopeModel = scope.scopeParametersManagerPort.GetModel("ExtraDataPM");
            start = scopeModel.GetConfiguration("ScopeServices").GetAttribute("SystemStartAcquisition");
            start.ValueChanged += Start_ValueChanged;
        }

        private IModel scopeModel;
        private IExtendedAttribute start;

        private void Start_ValueChanged(object sender, IAttribute attribute)
        {
            // Only a start request goes on: the ExecutionSucceeded this handler writes raises the
            // event again and returns here.
            if (attribute.AsString() != "ExecuteServiceAsked")
                return;
            foreach (IParameter trace in scopeModel.GetConfiguration("ScopeTraces").GetParameters())
            {
                string path = trace.GetAttribute("ParameterPath").AsString();
                // An empty path, or one that does not name a parameter in this manager, leaves
                // that trace without a new point.
                IParameter parameter = string.IsNullOrEmpty(path) ? null : parametersManager.GetElement(path) as IParameter;
                if (parameter != null)
                {
                    IExtendedAttribute points = trace.GetAttribute("Trace");
                    // Doubled braces give literal ones, so the written text is +{(x;y)}, where x
                    // is the running counter and y the value text; the third point of value 42
                    // reads +{(2;42)}.
                    points.ChangeFromString(this, string.Format(CultureInfo.InvariantCulture, "+{{({0};{1})}}", samples++, parameter.GetAttribute("Value").AsString()));
                }
            }
            // Written only after every trace has been served, so the request counts as done once
            // all points are in.
            start.ChangeFromString(this, "ExecutionSucceeded");
        }

        /// <summary>
        /// Never reset and shared by all traces: two traces served by one request get x 0 and 1,
        /// and the next request continues at 2.
        /// </summary>
        private int samples;

        /// <summary>
        /// The remaining hooks are empty; the brick's work happens only in Start and the value
        /// handler.
        /// </summary>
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
