/*
 * Test brick holding one count that two provided services share. Count raises the count and
 * answers at once; CountLater raises it in its own run and answers afterwards. The count is
 * written to the saved data element as attribute "count" and read back from it, so an architecture
 * restarted from saved data goes on counting. Both services are created in Loading and held in the
 * [ProvidedService] fields.
 */
using System.Collections.Generic;
using System.Xml;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;

namespace AKLoader.Tests
{
    /// <summary>
    /// Counts, through a synchronous and an asynchronous service, and saves its count.
    /// </summary>
    public class CounterBrick : Brick
    {
        /// <summary>
        /// Starts at 0; only the two services and LoadingData change it.
        /// </summary>
        private int count;

        [ProvidedService]
        private CountService countService;

        [ProvidedService]
        private CountLaterService countLaterService;

        protected override void Loading(XmlDocument architectureElementConfiguration)
        {
            countService = new CountService(this);
            countLaterService = new CountLaterService(this);
        }

        protected override void Saving(XmlElement savedDataElement) { savedDataElement.SetAttribute("count", count.ToString()); }
        /// <summary>
        /// int.Parse throws when the attribute is missing or not a number.
        /// </summary>
        protected override void LoadingData(XmlElement dataElement) { count = int.Parse(dataElement.GetAttribute("count")); }
        protected override void Initializing() { }
        protected override void Releasing() { }
        protected override void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort) { }
        protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort) { }
        protected override void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations) { }
        protected override void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList) { }
        protected override void RemoteDomainRemoved(string removedRemoteDomainId) { }
        protected override void OnLoadContext(XmlElement elementContext) { }
        public override void BeforeRelease() { }
        public override void Start() { }
        public override void Stop() { }

        private class CountService : SynchronousService
        {
            public CountService(CounterBrick owner) : base("Count", owner) { }

            protected override object[] DoExecute(params object[] arguments)
            {
                // Pre-increment, so the first call answers 1; the first argument is echoed, e.g.
                // "<Arg/>" gives <CountRet count="1"><Arg/></CountRet>.
                return new object[] { "<CountRet count=\"" + ++((CounterBrick)owner).count + "\">" + arguments[0] + "</CountRet>" };
            }
        }

        private class CountLaterService : AsynchronousServiceSingle
        {
            public CountLaterService(CounterBrick owner) : base("CountLater", owner) { }

            public override bool BeforeRun(params object[] arguments) { return true; }
            /// <summary>
            /// The increment is the asynchronous run itself; AfterRun then reads the raised count.
            /// </summary>
            protected override void OnRun(params object[] arguments) { ++((CounterBrick)owner).count; }

            public override object[] AfterRun(bool interupted, params object[] arguments)
            {
                // Reports the count as it stands after OnRun, with the first argument echoed,
                // whether or not the run was interrupted.
                return new object[] { "<CountLaterRet count=\"" + ((CounterBrick)owner).count + "\">" + arguments[0] + "</CountLaterRet>" };
            }
        }
    }
}
