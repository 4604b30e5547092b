/*
 * Starts a kernel over the TeSysTPM configuration with a fake device as its techno layer,
 * registers the parameters manager services of a new system device brick, and asks those services
 * for the display form of one parameter value. The kernel must be initialised before the service
 * is registered and the attribute is looked up. It is released in the finally block whatever the
 * assertions do.
 */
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

        [Fact]
        public void ASettingIsShownWithItsRatioDecimalsAndUnit()
        {
            FakeDevice technoLayer = new FakeDevice();
            Kernel kernel = new Kernel();
            FilesManager filesManager = new FilesManager("TeSysT.Tests");
            // If initialisation fails, the fake device's recorded events are joined into the
            // assertion message, so the failure shows its cause.
            Assert.True(kernel.Initialize(technoLayer, technoLayer, filesManager, "Tag", Path.Combine(filesManager.BinFolderAbsolutePath, "data\\TeSysTPM\\kernel.config")), string.Join("\n", technoLayer.Events));
            try
            {
                kernel.ServicesManager.RegisterSynchronousService(new TeSysTParametersManagerServices(new SystemDeviceBrick()));
                IAttribute loadCtPrimary = kernel.ElementsProvider.GetElements<ParametersManagerBrick>()[0].parameterManagerPort.GetAttribute(LOAD_CT_PRIMARY);

                // The service answers with an object array whose single element is the value
                // formatted with the setting's ratio, decimals and unit.
                object[] shown = kernel.ServicesManager.ExecuteInternalService("ParametersManagerServices", PMServicesType.GetDisplayModeValueOfAttribute, loadCtPrimary);

                Assert.Equal(new object[] { "12.3 A" }, shown);
            }
            finally
            {
                kernel.PrepareToRelease();
            }
        }
    }
}
