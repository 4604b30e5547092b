using System.Collections.Generic;
using KernelInterfaces.Techno;
using ProtocolsManager.Tests;

namespace TeSysT.Tests
{
    /// <summary>
    /// The host of a TeSysT architecture in the tests: its channel is the fake device ("ComRequest"), and it answers
    /// the message boxes that the functions manager sends it ("OpenScreenMessageInModalWindow") with one button.
    /// </summary>
    public class TestHost : ITechnoLayer, IRemoteInformationProvider
    {
        public readonly FakeDevice Device = new FakeDevice(1300);
        public readonly List<string> Messages = new List<string>();
        public string Button = "buttonOk";

        public string ExecuteExternalService(string serviceId, string serviceArguments)
        {
            if (serviceId != "OpenScreenMessageInModalWindow") return Device.ExecuteExternalService(serviceId, serviceArguments);
            lock (Messages) Messages.Add(serviceArguments);
            return "<OpenScreenMessageInModalWindowRet result=\"" + Button + "\" status=\"\"/>";
        }

        public void OnEvent(string eventId, string eventArguments) { Device.OnEvent(eventId, eventArguments); }
        public string GetDtmID() { return "Dtm"; }
        public string GetRemoteInformation(string domainId, string infoId) { return null; }
        public string GetRemoteInformationList(string domainId) { return null; }
        public void NotifyInformationChanged(string infoId, string newValue) { }
        public void NotifyInformationListChanged(string newValue) { }
        public bool SubscribeToRemoteInformationChange(string domainId, string infoId) { return false; }
        public bool UnsubscribeToRemoteInformationChange(string domainId, string infoId) { return false; }
    }
}
