using System.Collections.Generic;
using System.IO;
using ArchitectureLayer;
using ArchitectureLayer.Architecture.Shared;
using CommonTools.IO;
using KernelInterfaces.Techno;
using Operate.Common;
using ParametersManager.Architecture;
using ParametersManager.Services;
using RENLAVO.SysDev.Architecture;
using UIMessagesLibrary.UISpecificMessages;
using Xunit;

namespace Operate.Tests
{
    /// <summary>
    /// The operate tab's business presenters, created by type name as the GUI manager creates them, over a device
    /// model with the operate groups (data\OperatePM).
    /// </summary>
    public class OperateModelTests
    {
        internal static Kernel Start()
        {
            Kernel kernel = new Kernel();
            FilesManager filesManager = new FilesManager("Operate.Tests");
            // The functions manager's module (the panel's dialogs) starts under a frame: the protocols tests' one.
            var frame = new ProtocolsManager.Tests.FakeDevice();
            Assert.True(kernel.Initialize(frame, frame, filesManager, "Tag", Path.Combine(filesManager.BinFolderAbsolutePath, "data\\OperatePM\\kernel.config")), string.Join("\n", frame.Events));
            // The system services register it in the program; it shows values as the device family shows them.
            kernel.ServicesManager.RegisterSynchronousService(new ParametersManagerServices(new SystemDeviceBrick()));
            return kernel;
        }

        internal static GUILibraryInterfaces.UIPresenter.BusinessPresenter Presenter(Kernel kernel, string assembly, string typeName)
        {
            var presenter = (GUILibraryInterfaces.UIPresenter.BusinessPresenter)CsUtils.InstanciateByReflection(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, assembly), typeName);
            presenter.SetKernel(kernel);
            Assert.True(presenter.InitializePresenter("OperatePanel"));
            presenter.TreatCurrentRequest(new PerformActionRqst("OperatePanel") { ActionId = MessageIds.PerformAction.Initialize, Arguments = null });
            return presenter;
        }

        private static object GetInfo(GUILibraryInterfaces.UIPresenter.BusinessPresenter presenter, string infoId)
        {
            return ((GetInfoRsp)presenter.TreatCurrentRequest(new GetInfoRqst("OperatePanel") { InfoId = infoId })).Value;
        }

        [Theory]
        [InlineData("TeSysTDevicePresenters.Operate.dll", "TeSysTDevicePresenters.Operate.TeSysTOperateBusinessPresenter")]
        [InlineData("TeSysUDevicePresenters.Operate.dll", "TeSysUDevicePresenters.Operate.TeSysUOperateBusinessPresenter")]
        public void TheOperateModelListsItsParameters(string assembly, string typeName)
        {
            Kernel kernel = Start();
            try
            {
                var presenter = Presenter(kernel, assembly, typeName);

                var setting = Assert.Single((IList<SettingParamControlInfo>)GetInfo(presenter, MessageIds.GetInfo.CurrentSettingParameters));
                Assert.Equal(new[] { "Setting_FLC", "Full load current", "12" }, new[] { setting.Id, setting.LongLabel, setting.Value });
                Assert.Equal(ValueControlType.NumericUpDown, setting.ValueControlType);
                var monitoring = Assert.Single((IList<ParamControlInfo>)GetInfo(presenter, MessageIds.GetInfo.CurrentMonitoringParameters));
                Assert.Equal(new[] { "Monitoring_Load", "Thermal capacity level", "80" }, new[] { monitoring.Id, monitoring.LongLabel, monitoring.Value });
                Assert.Equal(new[] { "Load" }, (IList<string>)GetInfo(presenter, MessageIds.GetInfo.SupportedMonitoringParameters));
                presenter.ReleasePresenter();
            }
            finally
            {
                kernel.PrepareToRelease();
            }
        }

        [Fact]
        public void AWrittenSettingReachesTheModelAndComesBackToThePanel()
        {
            Kernel kernel = Start();
            try
            {
                var presenter = Presenter(kernel, "TeSysTDevicePresenters.Operate.dll", "TeSysTDevicePresenters.Operate.TeSysTOperateBusinessPresenter");
                var events = new List<UiEventMessage>();
                presenter.BusinessEventOccured += messages => events.AddRange(messages);
                var setting = ((IList<SettingParamControlInfo>)GetInfo(presenter, MessageIds.GetInfo.CurrentSettingParameters))[0];
                setting.Value = "15";

                var written = (PerformActionRspExt)presenter.TreatCurrentRequest(new PerformActionRqst("OperatePanel") { ActionId = MessageIds.PerformAction.WriteEditModeValue, Arguments = new object[] { setting, true } });

                Assert.Equal("15", written.Result);
                Assert.Equal("15", kernel.ElementsProvider.GetElements<ParametersManagerBrick>()[0].parameterManagerPort.GetAttribute("MDL#DeviceParameters|CFG#conf1|PRM#FLC|ATB#Value").AsString());
                var shown = (HMIEventMessage)Assert.Single(events);
                Assert.Equal(MessageIds.Event.SetControlValue, shown.HmiEvent);
                Assert.Equal("15", ((SettingParamControlInfo)shown.Value).Value);
                presenter.ReleasePresenter();
            }
            finally
            {
                kernel.PrepareToRelease();
            }
        }
    }
}
