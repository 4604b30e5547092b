using System.IO;
using ArchitectureLayer;
using CommonTools.IO;
using ParametersManager.Architecture;
using ParametersManager.Services;
using ParametersManager.Valorizations.Attributes;
using ProtocolsManager.Tests;
using RENLAVO.SysDev.Architecture;
using TeSysTSystemServices.Common;
using Xunit;

namespace TeSysT.Tests
{
    /// <summary>
    /// TeSysTSystemServices's "ParametersManagerServices", owned by a system device as the device services manager creates it, over a
    /// TeSysT setting of the parameters manager (data\TeSysTPM).
    /// </summary>
    [Collection("Kernel")]
    public class SystemServicesTests
    {
        private const string LOAD_CT_PRIMARY = "MDL#DeviceParameters|CFG#conf1|PRM#00628|ATB#Value";
        private const string MIXED_SETTING = "MDL#DeviceParameters|CFG#conf1|PRM#00632|ATB#Value";
        private const string SETTING_WITHOUT_RATIO = "MDL#DeviceParameters|CFG#conf1|PRM#00620|ATB#Value";

        /// <summary>
        /// The kernel started on data\TeSysTPM, with the parameters manager services registered as a system device owns them.
        /// </summary>
        private static Kernel StartWithTheParametersManagerServices()
        {
            FakeDevice technoLayer = new FakeDevice();
            Kernel kernel = new Kernel();
            FilesManager filesManager = new FilesManager("TeSysT.Tests");
            Assert.True(kernel.Initialize(technoLayer, technoLayer, filesManager, "Tag", Path.Combine(filesManager.BinFolderAbsolutePath, "data\\TeSysTPM\\kernel.config")), string.Join("\n", technoLayer.Events));
            kernel.ServicesManager.RegisterSynchronousService(new TeSysTParametersManagerServices(new SystemDeviceBrick()));
            return kernel;
        }

        [Fact]
        public void ASettingIsShownWithItsRatioDecimalsAndUnit()
        {
            Kernel kernel = StartWithTheParametersManagerServices();
            try
            {
                IAttribute loadCtPrimary = kernel.ElementsProvider.GetElements<ParametersManagerBrick>()[0].parameterManagerPort.GetAttribute(LOAD_CT_PRIMARY);

                object[] shown = kernel.ServicesManager.ExecuteInternalService("ParametersManagerServices", PMServicesType.GetDisplayModeValueOfAttribute, loadCtPrimary);

                Assert.Equal(new object[] { "12.3 A" }, shown);
            }
            finally
            {
                kernel.PrepareToRelease();
            }
        }

        /// <summary>
        /// The up button on a mixed-type setting at its undefined value 0 goes to its minimum, in the units the user
        /// edits: 25 in the register with ratio 0.1 is 2.5.
        /// </summary>
        [Fact]
        public void IncrementingAnUndefinedMixedSettingGivesItsMinimumInUserUnits()
        {
            Kernel kernel = StartWithTheParametersManagerServices();
            try
            {
                IAttribute setting = kernel.ElementsProvider.GetElements<ParametersManagerBrick>()[0].parameterManagerPort.GetAttribute(MIXED_SETTING);
                object[] edited = kernel.ServicesManager.ExecuteInternalService("ParametersManagerServices", PMServicesType.GetEditModeValueOfAttribute, setting);

                object[] incremented = kernel.ServicesManager.ExecuteInternalService("ParametersManagerServices", PMServicesType.GetEditModeIncrementedValue, setting, edited[0]);

                Assert.Equal(new object[] { "0" }, edited);
                Assert.Equal(new object[] { "2.5" }, incremented);
            }
            finally
            {
                kernel.PrepareToRelease();
            }
        }

        /// <summary>
        /// A setting with no ratio or decimals is checked on its own range: 1234 is in +[0;9999], 10000 is not.
        /// </summary>
        [Fact]
        public void ASettingWithoutRatioIsCheckedOnItsRange()
        {
            Kernel kernel = StartWithTheParametersManagerServices();
            try
            {
                IAttribute setting = kernel.ElementsProvider.GetElements<ParametersManagerBrick>()[0].parameterManagerPort.GetAttribute(SETTING_WITHOUT_RATIO);

                Assert.Equal(new object[] { true }, kernel.ServicesManager.ExecuteInternalService("ParametersManagerServices", PMServicesType.IsValueInRangeOfAttribute, setting, "1234"));
                Assert.Equal(new object[] { false }, kernel.ServicesManager.ExecuteInternalService("ParametersManagerServices", PMServicesType.IsValueInRangeOfAttribute, setting, "10000"));
            }
            finally
            {
                kernel.PrepareToRelease();
            }
        }
    }
}
