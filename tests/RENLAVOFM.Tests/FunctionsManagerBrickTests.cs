using System.Collections.Generic;
using System.IO;
using ArchitectureLayer;
using CommonTools.IO;
using KernelInterfaces.Architecture;
using KernelInterfaces.Techno;
using CommonDomain.Tests;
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
    }
}
