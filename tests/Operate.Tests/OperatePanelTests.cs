using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ArchitectureLayer;
using ExtGUILibrary.Tests;
using KernelInterfaces.Techno;
using Operate.HMI;
using Operate.HMIControls;
using ParametersManager.Architecture;
using Xunit;

namespace Operate.Tests
{
    /// <summary>
    /// The operate tab (Operate.HMI) over the TeSysT business presenter, its requests carried as the HMI manager's messenger
    /// carries them: straight to the business presenter, whose events come back to the panel.
    /// </summary>
    public class OperatePanelTests
    {
        private sealed class Sent : IAsyncResult
        {
            public UiResponseMessage[] Responses;
            public object AsyncState => null;
            public System.Threading.WaitHandle AsyncWaitHandle => null;
            public bool CompletedSynchronously => true;
            public bool IsCompleted => true;
        }

        /// <summary>Builds the tab over the TeSysT business presenter on a UI thread, runs the check, then releases all.</summary>
        private static void OnTab(Action<OperatePanel, Kernel> check)
        {
            var kernel = OperateModelTests.Start();
            try
            {
                var business = OperateModelTests.Presenter(kernel, "TeSysTDevicePresenters.Operate.dll", "TeSysTDevicePresenters.Operate.TeSysTOperateBusinessPresenter");
                UiThread.Run(() =>
                {
                    var panel = new OperatePanel();
                    panel.SetKernel(kernel);
                    var hmi = (OperateHMIPresenter)panel.CreateHMIPresenter("OperatePanel");
                    hmi.sendUIRequestHandler += (sender, requests, callback) => new Sent { Responses = requests.Select(business.TreatCurrentRequest).ToArray() };
                    hmi.waitUIResponseHandler += (sender, sent) => ((Sent)sent).Responses;
                    business.BusinessEventOccured += hmi.SetMessagesFromExternal;
                    panel.BuildLayout("");
                    check(panel, kernel);
                    business.BusinessEventOccured -= hmi.SetMessagesFromExternal;
                    panel.Dispose();
                });
                business.ReleasePresenter();
            }
            finally
            {
                kernel.PrepareToRelease();
            }
        }

        [Fact]
        public void TheTabShowsTheValuesAndWritesASetting()
        {
            OnTab((panel, kernel) =>
            {
                var setting = (SettingParameterControl)panel.Controls.Find("Setting_FLC", true).Single();
                var monitoring = (MonitoringParameterControl)panel.Controls.Find("Monitoring_Load", true).Single();
                Assert.Equal(new object[] { "Full load current", "12", "80" }, new[] { setting.LongLabel, setting.Value, monitoring.Value });

                setting.Value = "15";
                typeof(Control).GetMethod("OnValidated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(setting, new object[] { new KeyEventArgs(Keys.Return) });

                Assert.Equal("15", kernel.ElementsProvider.GetElements<ParametersManagerBrick>()[0].parameterManagerPort.GetAttribute("MDL#DeviceParameters|CFG#conf1|PRM#FLC|ATB#Value").AsString());
                Assert.Equal("15", setting.Value);
            });
        }

        /// <summary>The tab built again after its layout was destroyed shows each parameter once.</summary>
        [Fact]
        public void TheTabBuiltAgainShowsEachParameterOnce()
        {
            OnTab((panel, kernel) =>
            {
                panel.DestroyLayout();
                panel.BuildLayout("");

                Assert.Single(panel.Controls.Find("Setting_FLC", true));
                Assert.Single(panel.Controls.Find("Monitoring_Load", true));
            });
        }
    }
}
