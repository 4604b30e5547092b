/*
 * These tests start a kernel from a configuration under data\ScopeTest and inspect the first
 * ScopeGUIBrick it creates. Each test calls Initialize before anything else and calls
 * kernel.PrepareToRelease at the end. The checks cover four areas: the device capabilities read
 * from the model, saving a configuration and reopening it against another device, mirroring the
 * acquisition state attribute, and the FFT display of sine traces. The assertion messages join
 * technoLayer.Events, so a failed start prints what the architecture reported.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using ArchitectureLayer;
using CommonDomain.Tests;
using CommonTools.IO;
using ScopeGUI;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using Xunit;

namespace Scope.Tests
{
    /// <summary>
    /// Starts the architecture of data\ScopeTest: the scope brick, the parameters managers of the
    /// device and of the scope, the GUI manager, and a device brick that hands the scope its devices.
    /// </summary>
    public class ScopeTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test gets its own
        /// techno layer, kernel and files manager.
        /// </summary>
        private readonly TechnoLayer technoLayer = new TechnoLayer();
        private readonly Kernel kernel = new Kernel();
        private readonly FilesManager filesManager = new FilesManager("Scope.Tests");

        /// <summary>
        /// Passes the techno layer for both of the first two parameters and resolves the config
        /// under the bin folder; "kernel.config" becomes &lt;bin&gt;\data\ScopeTest\kernel.config.
        /// It returns the kernel's success flag, so a test can also assert a start that must fail.
        /// </summary>
        private bool Initialize(string kernelConfig)
        {
            return kernel.Initialize(technoLayer, technoLayer, filesManager, "Tag",
                                     Path.Combine(filesManager.BinFolderAbsolutePath, "data\\ScopeTest\\" + kernelConfig));
        }

        [Fact]
        public void StartedScopeReadsTheDeviceCapabilitiesFromItsModel()
        {
            Assert.True(Initialize("kernel.config"), string.Join("\n", technoLayer.Events));
            // Index 0 takes the first scope brick of the started architecture and throws if there
            // is none.
            ScopeGUIBrick scope = kernel.ElementsProvider.GetElements<ScopeGUIBrick>()[0];
            // Capabilities come from the device parameter service registered in the scope's
            // services manager, not from the scope configuration.
            IDeviceParameterService devices = scope.ServicesManager.GetService<IDeviceParameterService>();

            Assert.True(scope.BrickIsAlreadyStarted);
            Assert.True(scope.Controller.FastScopeSupported);
            Assert.False(scope.Controller.SlowScopeSupported);
            Assert.Equal("System", scope.ScopeConfiguration.UsedDevices);
            Assert.Equal(4, devices.FastScopeCapabilities.MaxSupportedChannels);
            // Assert.Equal on sequences compares in order, so the durations must come out as 10
            // and then 20, each rendered as label:value.
            Assert.Equal(new[] { "Duration10:10", "Duration20:20" },
                         devices.FastScopeCapabilities.SupportedDurations.Select(d => d.Label + ":" + d.Value));
            // Assert.Single also requires exactly one supported rate.
            Assert.Equal(500, Assert.Single(devices.FastScopeCapabilities.SupportedRates).Value);
            kernel.PrepareToRelease();
        }

        [Fact]
        public void SavedConfigurationOpensOnlyForTheDevicesItWasMadeFor()
        {
            Assert.True(Initialize("kernel.config"), string.Join("\n", technoLayer.Events));
            ScopeGUIBrick scope = kernel.ElementsProvider.GetElements<ScopeGUIBrick>()[0];
            string file = Path.Combine(filesManager.BinFolderAbsolutePath, "Saved.hmxs");
            // The duration is changed before saving so the file carries a value that differs from
            // the model's initial choice.
            scope.ScopeConfiguration.FastScope.Sampling.Duration = 20;

            Assert.True(scope.Controller.SaveConfiguration(file));
            XmlDocument saved = new XmlDocument();
            saved.Load(file);
            // The saved duration is read back through its XML path, as the attribute value of
            // SelectedDuration.
            Assert.Equal(20, double.Parse(saved.SelectSingleNode("ScopeConfig/FastScope/Sampling/SelectedDuration/@value").Value));

            // The device id is changed after saving, so the file no longer matches the scope's
            // device and opening it must throw.
            scope.ScopeConfiguration.DtmId = "OtherDevice";
            Assert.Throws<DeviceMismatchException>(() => scope.Controller.OpenConfiguration(file));
            kernel.PrepareToRelease();
        }

        [Fact]
        public void AcquisitionStateIsTheStateTheScopeModelHolds()
        {
            Assert.True(Initialize("kernel.config"), string.Join("\n", technoLayer.Events));
            ScopeGUIBrick scope = kernel.ElementsProvider.GetElements<ScopeGUIBrick>()[0];
            // The attribute is reached through the scope's parameters manager port: model
            // ExtraDataPM, configuration ScopeAcquisition, attribute ScopeStateCurrent.
            var state = scope.scopeParametersManagerPort.GetModel("ExtraDataPM").GetConfiguration("ScopeAcquisition").GetAttribute("ScopeStateCurrent");

            // After the first state, each write differs from the one before, so every check
            // follows a real change of the attribute.
            foreach (ScopeStates expected in new[] { ScopeStates.TRIGGERING, ScopeStates.STOPPED, ScopeStates.READY })
            {
                // The state is written by its enum name, and the scope's configuration must
                // reflect it right away.
                state.ChangeFromString(this, expected.ToString());
                Assert.Equal(expected, scope.ScopeConfiguration.Acquisition.ScopeStateCurrent);
            }
            kernel.PrepareToRelease();
        }

        [Fact]
        public void TheSpectrumOfASineShowsItsPeakAtTheSineFrequency()
        {
            Assert.True(Initialize("kernel.config"), string.Join("\n", technoLayer.Events));
            ScopeGUIBrick scope = kernel.ElementsProvider.GetElements<ScopeGUIBrick>()[0];
            TraceData trace = scope.ScopeConfiguration.GetFreeTrace();
            // 500 us between samples; 7 periods in the 128 samples of the transform give 109.375 Hz.
            trace.ConfigDescription = "10$500";
            // Exactly 7 whole periods fit in the 128 samples, so the sine's energy falls in a
            // single bin. Sample indices serve as the keys.
            trace.RealData = Enumerable.Range(0, 128).ToDictionary(i => (double)i, i => Math.Sin(2 * Math.PI * 7 * i / 128));

            // Switching the display type to FFT makes Data return the spectrum, keyed by
            // frequency.
            trace.TraceDisplayType = TraceDisplayType.FFT;

            // The key of the largest value is the peak frequency, compared to 6 decimal places.
            Assert.Equal(109.375, trace.Data.OrderByDescending(p => p.Value).First().Key, 6);
            kernel.PrepareToRelease();
        }

        /// <summary>
        /// A small sine's spectrum in decibels lies below 0 dB in every bin, and is shown all the same.
        /// </summary>
        [Fact]
        public void TheSpectrumInDecibelsOfASmallSineShowsItsPeakAtTheSineFrequency()
        {
            Assert.True(Initialize("kernel.config"), string.Join("\n", technoLayer.Events));
            ScopeGUIBrick scope = kernel.ElementsProvider.GetElements<ScopeGUIBrick>()[0];
            // Logarithmic display is set in the scope configuration before the trace is taken from
            // it.
            scope.ScopeConfiguration.FftSetting = new FftSettings(0, 128, FftDisplayMode.Logarithmic);
            TraceData trace = scope.ScopeConfiguration.GetFreeTrace();
            trace.ConfigDescription = "10$500";
            // An amplitude of 0.01 puts every bin below 0 dB.
            trace.RealData = Enumerable.Range(0, 128).ToDictionary(i => (double)i, i => 0.01 * Math.Sin(2 * Math.PI * 7 * i / 128));

            trace.TraceDisplayType = TraceDisplayType.FFT;

            // 64 is half of the 128 transformed samples, so no bin is dropped even though every
            // value is negative.
            Assert.Equal(64, trace.Data.Count);
            Assert.Equal(109.375, trace.Data.OrderByDescending(p => p.Value).First().Key, 6);
            kernel.PrepareToRelease();
        }

        [Fact]
        public void ScopeWithoutDevicesFailsToStart()
        {
            // NoDevice.kernel.config has no scope device, so Initialize must report failure.
            Assert.False(Initialize("NoDevice.kernel.config"));
            // The failure must be explained by this exact event text among the techno layer's
            // events.
            Assert.True(technoLayer.Events.Any(e => e.Contains("Unable to find a Device of type Scope in the model")), string.Join("\n", technoLayer.Events));
        }
    }
}
