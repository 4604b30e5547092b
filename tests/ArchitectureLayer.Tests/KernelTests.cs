/*
 * Starts a Kernel from a configuration under the test binary folder and, through the bricks of
 * TestBricks, checks several behaviours: a service that crosses modules, a call made during start,
 * a refused port link, and saved data that is written, reloaded, refused or converted. It also
 * runs a loop whose step throws. xUnit builds a new instance for each test, so each test records
 * events into its own techno layer.
 */
using System;
using System.IO;
using ArchitectureLayer.Services;
using CommonTools.IO;
using Xunit;

namespace ArchitectureLayer.Tests
{
    public class KernelTests
    {
        /// <summary>
        /// The reply to a service call the kernel will not run; the start-time call expects it
        /// alone in a one-element array.
        /// </summary>
        private const string NOT_SUPPORTED = "<Error type=\"notSupported\" />";

        private readonly RecordingTechnoLayer technoLayer = new RecordingTechnoLayer();
        private readonly FilesManager filesManager = new FilesManager("ArchitectureLayer.Tests");

        private Kernel Start(string kernelConfig, bool expectedStarted)
        {
            Kernel kernel = new Kernel();
            string kernelConfigPath = Path.Combine(filesManager.BinFolderAbsolutePath, kernelConfig);
            // Initialize's result must equal expectedStarted; on a mismatch the message lists
            // every recorded event, which carries the kernel's errors.
            Assert.True(expectedStarted == kernel.Initialize(technoLayer, technoLayer, filesManager, "Tag", kernelConfigPath), string.Join("\n", technoLayer.Events));
            return kernel;
        }

        /// <summary>
        /// Runs UserBrick's Count service through the kernel's service provider; each call raises
        /// the shared counter by one and returns the new value as text.
        /// </summary>
        private static string Count(Kernel kernel)
        {
            return kernel.GetServiceProvider().ExecuteInternalService("Count", "");
        }

        [Fact]
        public void BrickServiceRunsThroughThePortOfAnotherModule()
        {
            Kernel kernel = Start("data\\Test\\kernel.config", true);

            // The count lives in CounterBrick's port and UserBrick reaches it through its consumed
            // port, so the first call gives 1 and the second 2.
            Assert.Equal("1", Count(kernel));
            Assert.Equal("2", Count(kernel));
            kernel.PrepareToRelease();
        }

        [Fact]
        public void ServiceCallIsRefusedBeforeExchangesAreAllowed()
        {
            Kernel kernel = Start("data\\Test\\kernel.config", true);

            Assert.Equal(new object[] { NOT_SUPPORTED }, UserBrick.ResultDuringStart);
            kernel.PrepareToRelease();
        }

        [Fact]
        public void TopologyLinkingPortsOfOtherTypesIsRefused()
        {
            Start("data\\Test\\Mismatch.kernel.config", false);

            // Event arguments arrive XML-escaped, so the link's arrow is matched as ==&gt;.
            Assert.Contains(technoLayer.Events, e => e.StartsWith("KI_ErrorOccured") && e.Contains("Module (Test) invalid link : Provider/Counter ==&gt; Consumer/Other"));
        }

        [Fact]
        public void SavedDataWrittenByTheKernelLoadsBack()
        {
            Kernel kernel = Start("data\\Test\\kernel.config", true);
            Count(kernel);
            Count(kernel);
            string savedData = kernel.GetDataToSave();
            kernel.PrepareToRelease();

            kernel = Start("data\\Test\\kernel.config", true);
            Assert.True(kernel.SetDataToLoad(savedData));
            // The saved data holds a count of 2, so after it loads into a freshly started kernel
            // the next call gives 3.
            Assert.Equal("3", Count(kernel));
            kernel.PrepareToRelease();
        }

        [Fact]
        public void SavedDataOfANewerVersionIsRefused()
        {
            Kernel kernel = Start("data\\Test\\kernel.config", true);

            Assert.False(kernel.SetDataToLoad("<SavedData name=\"Test\" version=\"9.0.0.0\" compatibiltyVersion=\"9.0.0.0\" />"));
            Assert.Contains(technoLayer.Events, e => e.Contains("Saved data version(9.0.0.0) is bigger than generated version(1.0.0.0)"));
            kernel.PrepareToRelease();
        }

        [Fact]
        public void SavedDataLoadsAfterANewerOneWasRefused()
        {
            Kernel kernel = Start("data\\Test\\kernel.config", true);
            Count(kernel);
            Count(kernel);
            string savedData = kernel.GetDataToSave();
            Count(kernel);
            Assert.False(kernel.SetDataToLoad("<SavedData name=\"Test\" version=\"9.0.0.0\" compatibiltyVersion=\"9.0.0.0\" />"));

            // The refused newer data must leave the kernel able to load: the count saved at 2
            // comes back although the live count had reached 3, so the next call gives 3 again.
            Assert.True(kernel.SetDataToLoad(savedData));
            Assert.Equal("3", Count(kernel));
            kernel.PrepareToRelease();
        }

        [Fact]
        public void SavedDataOfAnOlderFormatIsConvertedToTheConfiguredFormat()
        {
            Kernel kernel = Start("data\\Test\\kernel.config", true);
            Count(kernel);
            string savedData = kernel.GetDataToSave().Replace("compatibilityVersion=\"2.0.0.0\"", "compatibilityVersion=\"1.0.0.0\"");

            Assert.True(kernel.SetDataToLoad(savedData));
            Assert.Equal("2.0.0.0", kernel.ElementsProvider.GetElements<CounterBrick>()[0].LoadedVersion);
            Assert.Equal("2", Count(kernel));
            kernel.PrepareToRelease();
        }

        /// <summary>
        /// A loop whose step throws ends as interrupted: its launcher is told, it no longer runs, and a stop (a
        /// disconnect's) returns instead of waiting for ever.
        /// </summary>
        [Fact]
        public void LoopWhoseStepThrowsEndsAndItsStopReturns()
        {
            Kernel kernel = Start("data\\Test\\kernel.config", true);
            UserBrick owner = kernel.ElementsProvider.GetElements<UserBrick>()[0];
            Launcher launcher = new Launcher();

            Assert.True(kernel.ServicesManager.Start("FailingLoop", owner, launcher));
            Assert.True(launcher.Finished.WaitOne(10000));
            Assert.Equal(new object[] { true }, launcher.Result);
            // Once AfterRun has reported interupted as true, the loop must no longer run, and Stop
            // must still set its event rather than wait on a loop that has ended.
            Assert.False(kernel.ServicesManager.IsRunning("FailingLoop"));
            System.Threading.ManualResetEvent stopped = new System.Threading.ManualResetEvent(false);
            kernel.ServicesManager.Stop("FailingLoop", owner, stopped);
            Assert.True(stopped.WaitOne(10000));
            kernel.PrepareToRelease();
        }

        private class Launcher : IAsynchronousServiceLauncher
        {
            public readonly System.Threading.ManualResetEvent Finished = new System.Threading.ManualResetEvent(false);
            public object[] Result;

            public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
            {
                Result = result;
                Finished.Set();
            }
        }
    }
}
