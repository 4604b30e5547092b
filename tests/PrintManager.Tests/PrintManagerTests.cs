using System.Collections.Generic;
using System.IO;
using ArchitectureLayer;
using CommonTools.IO;
using KernelInterfaces.Architecture;
using KernelInterfaces.Techno;
using SYSATIX.PrintManager.Architecture;
using SYSATIX.PrintManager.Tools;
using Xunit;

namespace PrintManager.Tests
{
    /// <summary>
    /// Starts the architecture of data\PrintTest: the GUI manager, the functions manager's module and
    /// the print manager's module. A device model is registered through the port "PrintManager" as
    /// the device bricks do, and the data to print is asked of the service "GetDocumentation" as the
    /// technological kernel does.
    /// </summary>
    public class PrintManagerTests
    {
        private readonly TechnoLayer technoLayer = new TechnoLayer();
        private readonly Kernel kernel = new Kernel();
        private readonly PrintManagerBrick brick;
        private readonly IPrintManagerPort port;
        private readonly DataToPrintProvider provider = new DataToPrintProvider();

        public PrintManagerTests()
        {
            FilesManager filesManager = new FilesManager("PrintManager.Tests");
            string kernelConfig = Path.Combine(filesManager.BinFolderAbsolutePath, "data\\PrintTest\\kernel.config");
            Assert.True(kernel.Initialize(technoLayer, technoLayer, filesManager, "Tag", kernelConfig), string.Join("\n", technoLayer.Events));
            brick = kernel.ElementsProvider.GetElement<PrintManagerBrick>(kernel.DomainId + "#PrintManagerModule#PrintManagerModule.CD.PrintManager");
            port = brick.printManagerPort;
            provider.RegisterProvider("Parameters", (title, source, representation, filters) => "<Parameters source=\"" + source + "\" group=\"" + (filters.ContainsKey("group") ? filters["group"] : "") + "\" />");
        }

        private string DataPath(string relativePath)
        {
            return kernel.GetFullAbsoluteDataPath(null, relativePath);
        }

        private string GetDocumentation()
        {
            return kernel.GetServiceProvider().ExecuteInternalService("GetDocumentation", string.Empty);
        }

        [Fact]
        public void DataToPrintOfTheActiveContextHoldsItsSelectedDataThenTheStyle()
        {
            port.RegisterPrintableDataModelFromBuffer("PrintManagerModule", "Device", provider, DataPath("data\\PrintTest\\Device.Print.xml"), "Device");
            port.ActivateContext("Device");

            string documentation = GetDocumentation();

            Assert.StartsWith("<GetDatasToPrintRet><DataToPrint><Parameters source=\"Settings\" group=\"Motor\" /></DataToPrint><DataToPrint><xsl:stylesheet", documentation);
            Assert.DoesNotContain("Faults", documentation);

            port.RestorePreviousContext();
            Assert.StartsWith("<GetDatasToPrintRet><DataToPrint><xsl:stylesheet", GetDocumentation());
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
