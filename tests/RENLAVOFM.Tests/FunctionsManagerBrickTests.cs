using System.Collections.Generic;
using System.IO;
using ArchitectureLayer;
using CommonTools.IO;
using KernelInterfaces.Architecture;
using KernelInterfaces.Techno;
using Xunit;

namespace RENLAVOFM.Tests
{
    public class FunctionsManagerBrickTests
    {
        private readonly TechnoLayer technoLayer = new TechnoLayer();
        private readonly Kernel kernel = new Kernel();

        /// <summary>
        /// Starts the shipped function module: its parameters manager loads the functions files.
        /// </summary>
        public FunctionsManagerBrickTests()
        {
            FilesManager filesManager = new FilesManager("RENLAVOFM.Tests");
            string kernelConfigPath = Path.Combine(filesManager.BinFolderAbsolutePath, "data\\FM\\kernel.config");
            Assert.True(kernel.Initialize(technoLayer, technoLayer, filesManager, "Tag", kernelConfigPath), string.Join("\n", technoLayer.Events));
        }

        private string GetServiceId(string functionId)
        {
            IInternalServicesProvider services = kernel.GetServiceProvider();
            return services.ExecuteInternalService("GetServiceId", "<GetServiceIdArgs functionId=\"" + functionId + "\"/>");
        }

        [Fact]
        public void FunctionIdOfTheShippedFunctionsFileAnswersItsServiceId()
        {
            Assert.Equal("<GetServiceIdRet serviceId=\"SafetyPopup.GenericSafetyDialogBox\"/>", GetServiceId("0"));
            kernel.PrepareToRelease();
        }

        [Fact]
        public void UnknownFunctionIdAnswersEmptyAndReportsTheError()
        {
            Assert.Equal("", GetServiceId("7"));
            Assert.Contains(technoLayer.Events, e => e.StartsWith("KI_ErrorOccured") && e.Contains("ExecuteInternalService failed"));
            kernel.PrepareToRelease();
        }

        /// <summary>
        /// Techno layer that keeps the events the kernel sends it.
        /// </summary>
        private class TechnoLayer : ITechnoLayer, IRemoteInformationProvider
        {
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
}
