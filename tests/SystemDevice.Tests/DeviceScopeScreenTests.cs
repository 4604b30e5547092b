using System;
using System.Linq;
using System.Windows.Forms;
using AKLoaderTechnoLayer;
using ArchitectureLayer;
using ExtGUILibrary.Tests;
using KernelInterfaces.Architecture;
using KernelInterfaces.Techno;
using RENLAVO.SysDev.Architecture;
using ScopeGUI;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.IView;
using ScopePanel;
using Xunit;

namespace SystemDevice.Tests
{
    /// <summary>
    /// The generic device's scope function opens the scope screen as the frame's Launch HMI does, the screen holding
    /// the controller of the system device module's scope brick.
    /// </summary>
    [Collection("Frame")]
    public class DeviceScopeScreenTests : AKLoaderTL.IDemoFrame
    {
        /// <summary>The frame's place for a screen.</summary>
        private class Container : IScreenContainer
        {
            public void OnReadyToRelease() { }

            public bool RequestToReleaseScreen() { return true; }
        }

        private readonly System.Collections.Generic.List<string> messages = new System.Collections.Generic.List<string>();
        private readonly AKLoaderTL akLoaderTL = new AKLoaderTL();

        public void LogMessage(string messageGroup, string message) { lock (messages) messages.Add(messageGroup + " " + message); }

        public string ExecuteExternalService(string serviceId, string arguments) { return null; }

        [Fact]
        public void TheDeviceScopeFunctionOpensTheScopeScreen()
        {
            var setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(AppDomain.CurrentDomain);
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
            UiThread.Run(() =>
            {
                Assert.True(akLoaderTL.StartArchi(this, AppDomain.CurrentDomain.BaseDirectory, null), string.Join("\n", messages));
                var hmi = new HMIManager.Manager.HMIManager((IAKUIMessaging)akLoaderTL.ExecuteInternalService("GetUIMessenger")[1]);
                try
                {
                    SystemDeviceBrick system = Kernel.Instance.ElementsProvider.GetElements<SystemDeviceBrick>()[0];
                    system.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Temp|CFG#Slot1_Temp|ATB#DeviceModuleToLoad").ChangeFromString(this, "{data\\GenericDevice}");
                    system.PrepareForEditTopology(true);
                    system.ApplyTopology(true);
                    string functions = akLoaderTL.ExecuteInternalService("GetFunctions", "<GetFunctionsArgs operationPhase=\"online\"/>");
                    string functionId = System.Text.RegularExpressions.Regex.Match(functions, "<Function name=\"Scope\" hasGUI=\"true\" functionId=\"(\\d+)\"").Groups[1].Value;

                    IScreen screen = hmi.RetreiveUseOfScreen("<FDTFunctionCall xmlns:fc=\"x-schema:DTMFunctionsSchema.xml\" fc:functionId=\"" + functionId + "\"/>");
                    Assert.True(screen != null, functions + "\n" + string.Join("\n", messages));
                    var panel = Assert.IsType<ScopePanelContainer>(Assert.Single(((Control)screen).Controls));
                    Assert.NotNull(panel.GetPropertyValue("ScopeController"));

                    // The scope reads the device's capabilities from its model: its current can be a channel.
                    ScopeGUIBrick scope = Kernel.Instance.ElementsProvider.GetElements<ScopeGUIBrick>()[0];
                    IDeviceModel device = scope.ServicesManager.GetService<IDeviceParameterService>().RootDeviceModel.DeviceModels.Single();
                    panel.CreateControl();
                    screen.Display(new Container(), "");
                    ChannelParameterInfo current = device.FastScopeSettings.Channels.ChannelParameters.OfType<ChannelParameterInfo>().Single(p => p.Path.EndsWith("Current"));
                    Assert.True(panel.GetWidget<IChannelView>(WidgetType.Channel).Presenter.AddParameter(current));

                    // The scope's menu functions are served by its function services: the fast scope's id answers its service.
                    string fastId = System.Text.RegularExpressions.Regex.Match(functions, "<Function name=\"ScopeFastService\"[^>]* functionId=\"(\\d+)\"").Groups[1].Value;
                    Assert.Contains("ScopeFastService", akLoaderTL.ExecuteInternalService("GetServiceId", "<GetServiceIdArgs functionId=\"" + fastId + "\"/>"));
                    Assert.True(screen.Releasing());
                }
                finally
                {
                    hmi.Release();
                    akLoaderTL.StopArchi();
                }
            });
        }
    }
}
