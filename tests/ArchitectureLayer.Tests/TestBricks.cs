/*
 * Bricks, ports and a techno layer that KernelTests start from their kernel configurations.
 * TestBrick gives every abstract hook an empty body. CounterBrick provides a counter port and
 * saves its count; UserBrick consumes that port, offers it as the Count service and also offers a
 * loop whose every step throws. CounterConverter carries the count across a change of data format,
 * and RecordingTechnoLayer keeps the kernel's events as text for the tests to search.
 */
using System.Collections.Generic;
using System.Xml;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Architecture.Serialization;
using ArchitectureLayer.Services;
using KernelInterfaces.Techno;

namespace ArchitectureLayer.Tests
{
    /// <summary>
    /// Techno layer that keeps the events the kernel sends it.
    /// </summary>
    public class RecordingTechnoLayer : ITechnoLayer, IRemoteInformationProvider
    {
        /// <summary>
        /// Each entry is the event id, a space and its arguments, kept in the order the kernel sent
        /// them.
        /// </summary>
        public readonly List<string> Events = new List<string>();

        /// <summary>
        /// The other members answer with null, false or nothing, so the kernel never gets an
        /// external service reply or remote information.
        /// </summary>
        public string ExecuteExternalService(string serviceId, string serviceArguments) { return null; }
        public void OnEvent(string eventId, string eventArguments) { Events.Add(eventId + " " + eventArguments); }
        public string GetDtmID() { return "Dtm"; }
        public string GetRemoteInformation(string domainId, string infoId) { return null; }
        public string GetRemoteInformationList(string domainId) { return null; }
        public void NotifyInformationChanged(string infoId, string newValue) { }
        public void NotifyInformationListChanged(string newValue) { }
        public bool SubscribeToRemoteInformationChange(string domainId, string infoId) { return false; }
        public bool UnsubscribeToRemoteInformationChange(string domainId, string infoId) { return false; }
    }

    public abstract class TestBrick : Brick
    {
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
        public override void Start() { }
        public override void Stop() { }
    }

    public class CounterPort : FunctionalPort
    {
        public int Count;

        public CounterPort(IArchitectureElement portOwner) : base(portOwner) { }

        /// <summary>
        /// Pre-increment: the value returned is the count after the step, so from 0 the first call
        /// gives 1.
        /// </summary>
        public int Next() { return ++Count; }

        protected override void DoRelease() { }
    }

    public class OtherPort : FunctionalPort
    {
        public OtherPort(IArchitectureElement portOwner) : base(portOwner) { }

        protected override void DoRelease() { }
    }

    /// <summary>
    /// Provides a counter and saves its count; keeps the version of the data it last loaded.
    /// </summary>
    public class CounterBrick : TestBrick
    {
        /// <summary>
        /// Provided under the id Counter; the mismatch test shows a link from it to a consumed port
        /// of another port type is refused. The field is set in Loading, not at construction.
        /// </summary>
        [ProvidedPort("Counter")]
        public CounterPort counterPort;

        public string LoadedVersion;

        protected override void Loading(XmlDocument architectureElementConfiguration) { counterPort = new CounterPort(this); }
        protected override void Saving(XmlElement savedDataElement) { savedDataElement.SetAttribute("count", counterPort.Count.ToString()); }
        /// <summary>
        /// Keeps the version attribute of the element it is given, which shows the format a
        /// converted load ended in; int.Parse throws if count is missing or not a number.
        /// </summary>
        protected override void LoadingData(XmlElement dataElement) { LoadedVersion = dataElement.GetAttribute("version"); counterPort.Count = int.Parse(dataElement.GetAttribute("count")); }
    }

    /// <summary>
    /// Converts the counter's data to its configured format, which keeps the count as it is.
    /// </summary>
    public class CounterConverter : ISerializationConverter
    {
        /// <summary>
        /// Copies only the count attribute into the target and always reports success; the overload
        /// taking a kernel does the same.
        /// </summary>
        public bool Convert(XmlElement sourceData, XmlElement targetData) { targetData.SetAttribute("count", sourceData.GetAttribute("count")); return true; }
        public bool Convert(XmlElement sourceData, XmlElement targetData, IKernel kernel) { return Convert(sourceData, targetData); }
    }

    /// <summary>
    /// Offers the service "Count" over the counter of another module; tries it while starting.
    /// </summary>
    public class UserBrick : TestBrick
    {
        /// <summary>
        /// Static, so it outlives the brick and is overwritten by every kernel start in the run.
        /// </summary>
        public static object[] ResultDuringStart;

        [ConsumedPort("Counter", InitializationRequired.YES)]
        public CounterPort counterPort;

        /// <summary>
        /// A port of another type: linking the provided Counter to it is the link the kernel
        /// refuses in the mismatch test.
        /// </summary>
        [ConsumedPort("Other")]
        public OtherPort otherPort;

        [ProvidedService]
        private CountService countService;

        [ProvidedService]
        private FailingLoop failingLoop;

        protected override void Loading(XmlDocument architectureElementConfiguration) { countService = new CountService(this); failingLoop = new FailingLoop(this); }

        /// <summary>
        /// Calls Count while the kernel is still starting; the reply kept here is compared with the
        /// not-supported error.
        /// </summary>
        public override void Start() { ResultDuringStart = kernel.ServicesManager.ExecuteInternalService("Count", "start"); }

        private class CountService : SynchronousService
        {
            public CountService(UserBrick owner) : base("Count", owner) { }

            protected override object[] DoExecute(params object[] arguments)
            {
                // Reaches the other module's counter through the owner's consumed port and returns
                // the new count as a string in a one-element array.
                return new object[] { ((UserBrick)owner).counterPort.Next().ToString() };
            }
        }

        /// <summary>
        /// A loop whose step fails, as a synchronization step meeting a device that a mode change has released.
        /// </summary>
        private class FailingLoop : AsynchronousServiceLoop
        {
            public FailingLoop(UserBrick owner) : base("FailingLoop", owner) { }

            public override bool BeforeRun(params object[] arguments) { return true; }
            /// <summary>
            /// Hands the interrupted flag to the launcher as the loop's whole result.
            /// </summary>
            public override object[] AfterRun(bool interupted, params object[] arguments) { return new object[] { interupted }; }
            /// <summary>
            /// Every step throws, so the first step already ends the loop as interrupted.
            /// </summary>
            protected override void DoOneStep() { throw new System.NullReferenceException(); }
        }
    }
}
