/*
 * Starts the kernel from data\FM\kernel.config over a TechnoLayer and queries the functions
 * provider of the first FunctionsManagerBrick. A known function id returns its service id as XML.
 * An unknown id throws on lookup and is refused for execution.
 */
using System.Collections.Generic;
using System.IO;
using ArchitectureLayer;
using CommonTools.IO;
using KernelInterfaces.Techno;
using RENLAVO.FM.Architecture;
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
            // When start-up fails, the TechnoLayer event log becomes the assertion message.
            Assert.True(kernel.Initialize(technoLayer, technoLayer, filesManager, "Tag", kernelConfigPath), string.Join("\n", technoLayer.Events));
        }

        private IFunctionsProvider Port
        {
            // The provider is fetched from the kernel on every access rather than kept in a field.
            get { return kernel.ElementsProvider.GetElements<FunctionsManagerBrick>()[0].functionsProvider; }
        }

        [Fact]
        public void FunctionIdOfTheShippedFunctionsFileAnswersItsServiceId()
        {
            Assert.Equal("<GetServiceIdRet serviceId=\"SafetyPopup.GenericSafetyDialogBox\"/>", Port.GetFunctionService(0));
            kernel.PrepareToRelease();
        }

        [Fact]
        public void UnknownFunctionIdIsRefused()
        {
            Assert.Throws<KeyNotFoundException>(() => Port.GetFunctionService(999));
            // Execution of an unknown id returns started="false" rather than throwing.
            Assert.Equal("<InvokeFunctionRequestRet started=\"false\"/>", Port.RequestFunctionExecution(7, "online"));
            kernel.PrepareToRelease();
        }
    }
}
