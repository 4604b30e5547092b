/*
 * These tests check the tabs panel of the device view. A device is registered with a tab page list
 * that Page builds, and Texts reads the resulting page titles back. The test changes a title
 * attribute, calls the panel's ShowTab and ActivateTab services, registers a second device with a
 * clashing page id, and unregisters the first device. DeviceViewKernel starts the kernel that all
 * the DeviceView tests share as a pattern.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ArchitectureLayer;
using CommonTools.IO;
using ExtGUILibrary.Tests;
using ParametersManager.Architecture;
using CommonDomain.Tests;
using Xunit;

namespace DeviceView.Tests
{
    /// <summary>
    /// The device view's tabs panel builds its pages from the tab page list a device registers, with
    /// titles from that device's parameters manager, as the device brick registers itself.
    /// </summary>
    public class TabsPanelTests
    {
        /// <summary>
        /// Each page title sits at this prefix followed by the page id and "|ATB#label".
        /// </summary>
        private const string Titles = "MDL#Environment|CFG#Titles|PRM#";
        private readonly Kernel kernel = DeviceViewKernel.Start();
        private readonly IParametersManagerPort pm;

        public TabsPanelTests()
        {
            pm = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + "#MainModule#PM").parameterManagerPort;
        }

        private string Page(string id, string extra)
        {
            // For example, Page("Debug", "visible=\"false\"") yields tabPageId "Debug", the title
            // path pm.PMId|MDL#Environment|CFG#Titles|PRM#Debug|ATB#label, panelId "DebugPanel"
            // and the extra attribute.
            return "<TabPageDescription tabPageId=\"" + id + "\" titleAttributeFullPath=\"" + pm.PMId + "|" + Titles + id + "|ATB#label\" panelId=\"" + id + "Panel\" " + extra + "/>";
        }

        private static string[] Texts(TabsPanel.TabsPanel panel)
        {
            // Texts takes the first control named "tabControl" and returns its page titles in
            // display order.
            return ((TabControl)panel.Controls.Find("tabControl", true)[0]).TabPages.Cast<TabPage>().Select(p => p.Text).ToArray();
        }

        [Fact]
        public void PagesOfARegisteredDeviceFollowTheirListAndTitlesAndGoWithTheDevice()
        {
            UiThread.Run(() =>
            {
                var panel = new TabsPanel.TabsPanel();
                panel.SetPropertyValue("KERNEL", kernel);
                string list = "<TabPageDescriptionList defaultActivatedTabPageIdReference=\"Settings\">"
                    + Page("Monitoring", "") + Page("Debug", "visible=\"false\"") + Page("Settings", "tabOrder=\"0\"")
                    + "</TabPageDescriptionList>";
                // The fourth item of the array is the tab page list.
                panel.ApplyProperty("REGISTER_CLIENT", new object[] { "Dev", pm, pm, list });
                panel.BuildLayout("");

                // Debug is left out because it is marked visible="false", Settings comes first
                // because of tabOrder="0", and as the default page it is written to ActiveTab.
                Assert.Equal(new[] { "Settings", "Monitoring" }, Texts(panel));
                Assert.Equal("Settings", pm.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ActiveTab").AsString());
                // A change to a title label renames the page that is already shown.
                Assert.True(pm.GetAttribute(Titles + "Monitoring|ATB#label").ChangeFromString(this, "Watch"));
                Assert.Equal(new[] { "Settings", "Watch" }, Texts(panel));

                // Other screens reach the pages through the panel's services.
                kernel.ServicesManager.ExecuteInternalService("DeviceView.TabsPanel.ShowTab", "Dev", "Debug", true);
                Assert.Equal(new[] { "Settings", "Watch", "Debug" }, Texts(panel));
                kernel.ServicesManager.ExecuteInternalService("DeviceView.TabsPanel.ActivateTab", "Dev", "Debug");
                Assert.Equal("Debug", pm.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ActiveTab").AsString());

                // A second device can't take a page id that is already shown; its own pages join.
                panel.ApplyProperty("REGISTER_CLIENT", new object[] { "Other", pm, pm,
                    "<TabPageDescriptionList>" + Page("Settings", "") + "</TabPageDescriptionList>" });
                // The page count stays at three because the second device's "Settings" page is
                // refused.
                Assert.Equal(3, Texts(panel).Length);

                panel.ApplyProperty("UNREGISTER_CLIENT", new object[] { "Dev" });
                // Unregistering "Dev" removes its pages, and "Other" has none left, since its only
                // page was refused.
                Assert.Empty(Texts(panel));
                panel.DestroyLayout();
                // DestroyLayout removes the panel's services from the kernel.
                Assert.False(kernel.ServicesManager.SynchronousServiceRegistered("DeviceView.TabsPanel.ActivateTab"));
                panel.Dispose();
            });
            kernel.PrepareToRelease();
        }
    }

    internal static class DeviceViewKernel
    {
        public static Kernel Start()
        {
            var kernel = new Kernel();
            var technoLayer = new TechnoLayer();
            var filesManager = new FilesManager("DeviceView.Tests");
            // If initialization fails, the assertion message lists the techno layer's events, one
            // per line.
            Assert.True(kernel.Initialize(technoLayer, technoLayer, filesManager, "Tag", Path.Combine(filesManager.BinFolderAbsolutePath, "data\\DVTest\\kernel.config")), string.Join("\n", technoLayer.Events));
            return kernel;
        }
    }
}
