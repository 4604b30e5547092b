/*
 * Stands in for the platform in the common domain tests. Each kernel event is kept as its id and
 * arguments joined by a space. Every other request answers null or false, or does nothing;
 * GetDtmID gives a fixed id.
 */
using System.Collections.Generic;
using ArchitectureLayer.Services;
using KernelInterfaces.Techno;

namespace CommonDomain.Tests
{
    /// <summary>
    /// Techno layer that keeps the events the kernel sends it.
    /// </summary>
    public class TechnoLayer : ITechnoLayer, IRemoteInformationProvider
    {
        /// <summary>
        /// Read to explain a failed start; entries read as "eventId arguments".
        /// </summary>
        public readonly List<string> Events = new List<string>();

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
}
