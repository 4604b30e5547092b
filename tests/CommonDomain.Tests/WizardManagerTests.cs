/*
 * Drives the wizard manager through a shown wizard dialog, without the screen host. The
 * constructor starts the data\WMTest architecture, takes its wizard manager and GUI manager
 * bricks, and loads a view configuration that declares the wizard dialog's panel. Each test
 * registers a provider with the wizard port. ShowWizard then copies the panel's functional
 * properties onto a new dialog, gives it a tool that makes pages, shows it in a form and builds
 * its layout. Clicks on the wizard's buttons go through the provider, and the tests check its
 * recorded actions and its cancel rule.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using ArchitectureLayer;
using CommonDomain.WizardManager.Architecture;
using CommonDomain.WizardManager.Common;
using CommonDomain.WizardManager.HMI;
using CommonTools.IO;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.FunctionalPanel;
using GUIManager.Architecture;
using GUIManager.Common;
using Xunit;
using SyncfusionWizard = Syncfusion.Windows.Forms.Tools.WizardControl;

namespace CommonDomain.Tests
{
    /// <summary>
    /// Starts the architecture of data\WMTest: the wizard manager brick, the parameters manager
    /// that holds its wizard sets, the dependencies engine and the GUI manager, which knows the
    /// wizard dialog's panel "WizardControl".
    /// </summary>
    public class WizardManagerTests
    {
        /// <summary>
        /// Declares a single dialog-box panel, id WizardControl, loaded from the wizard manager's
        /// assembly, and no views.
        /// </summary>
        private const string VIEWS =
            "<GUIModule><Panels><Panel id=\"WizardControl\" assembly=\"CommonDomain.WizardManager.dll\" className=\"CommonDomain.WizardManager.HMI.WizardControl\" isDialogBox=\"true\" /></Panels><Views /></GUIModule>";

        private readonly TechnoLayer technoLayer = new TechnoLayer();
        private readonly Kernel kernel = new Kernel();
        private readonly WizardManagerBrick wizardManager;
        private readonly GUIManagerBrick guiManager;
        private readonly Provider provider = new Provider();

        public WizardManagerTests()
        {
            FilesManager filesManager = new FilesManager("CommonDomain.Tests");
            string kernelConfig = Path.Combine(filesManager.BinFolderAbsolutePath, "data\\WMTest\\kernel.config");
            // The failure message lists the events the kernel sent.
            Assert.True(kernel.Initialize(technoLayer, technoLayer, filesManager, "Tag", kernelConfig), string.Join("\n", technoLayer.Events));
            wizardManager = kernel.ElementsProvider.GetElements<WizardManagerBrick>()[0];
            guiManager = kernel.ElementsProvider.GetElements<GUIManagerBrick>()[0];
            // The views are loaded with the wizard manager as UI owner; GetPanelData later reads
            // the WizardControl panel from them.
            guiManager.LoadGraphicalViews(new OwnerUI(wizardManager, wizardManager.Id), VIEWS);
        }

        /// <summary>
        /// The wizard's provider, which records the actions and may stop Next on one page.
        /// </summary>
        private class Provider : IWizardProvider
        {
            public readonly List<string> Actions = new List<string>();
            /// <summary>
            /// Next is cancelled only when leaving this page; other actions always go on.
            /// </summary>
            public string StopNextOn;
            public string WizardSetId { get; set; } = "TestWizard";

            public void OnBeforeAction(CancelEventArgs cancelArgs, ACTIONTYPE actionType, string pageId, params object[] userData)
            {
                // Cancel is assigned on every call, so any earlier value of the flag is
                // overwritten.
                cancelArgs.Cancel = actionType == ACTIONTYPE.Next && pageId == StopNextOn;
            }

            public object[] OnAfterAction(ACTIONTYPE actionType, string pageId, params object[] userData)
            {
                // Each action is recorded as its type and the page id it reports.
                Actions.Add(actionType + " " + pageId);
                // Hands the user data back unchanged.
                return userData;
            }
        }

        /// <summary>
        /// Hands each page id its own page, as the screen host does.
        /// </summary>
        private class PagesTool : FunctionalPanel.IGUITool
        {
            /// <summary>
            /// Returns a new page on every call, whatever the id.
            /// </summary>
            public IPanelContainer GetPanel(string thePanelId) { return new WizardPage(); }
            public void GetReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer) { }
            public void ReleaseReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer) { }
            public void ChangePanelVisibility(string panelId, bool visible) { }
            public void Unload() { }
        }

        /// <summary>
        /// Shows the wizard dialog with the functional properties that registration left on its
        /// panel, as the screen host does, and returns its wizard.
        /// </summary>
        private SyncfusionWizard ShowWizard()
        {
            WizardControl dialog = new WizardControl();
            // Every group of properties is copied onto the dialog, as registration left it.
            foreach (List<FunctionalProperty> properties in guiManager.GetPanelData("WizardControl").GetFunctionnalProperties().Values)
                foreach (FunctionalProperty property in properties)
                    dialog.SetPropertyValue(property.Name, property.Value);
            dialog.SetGUITool(new PagesTool());
            Form form = new Form();
            form.Controls.Add(dialog);
            form.Show();
            dialog.BuildLayout("");
            // The wizard is the dialog's child control named syncFusionWizardControl.
            return (SyncfusionWizard)dialog.Controls["syncFusionWizardControl"];
        }

        [Fact]
        public void WizardStepsThroughItsPagesInTheOrderOfItsConfiguration()
        {
            Assert.True(wizardManager.wizardPort.RegisterWizard(wizardManager, provider));
            SyncfusionWizard wizard = ShowWizard();
            // Records the page selected on show, then the page after each click.
            List<string> pages = new List<string> { wizard.SelectedPage.Name };

            wizard.NextButton.PerformClick();
            pages.Add(wizard.SelectedPage.Name);
            wizard.NextButton.PerformClick();
            pages.Add(wizard.SelectedPage.Name);
            wizard.BackButton.PerformClick();

            // The configured order is not the pages' alphabetical order: First, Third, Second;
            // Back moves from Second to Third.
            Assert.Equal(new[] { "First", "Third", "Second" }, pages);
            Assert.Equal("Third", wizard.SelectedPage.Name);
            // Init is reported for the first page on show, and each action names the page it
            // arrived at.
            Assert.Equal(new[] { "Init First", "Next Third", "Next Second", "Back Third" }, provider.Actions);
            kernel.PrepareToRelease();
        }

        [Fact]
        public void ProviderStopsNextAndAnUnknownSetIsNotRegistered()
        {
            provider.StopNextOn = "First";
            Assert.True(wizardManager.wizardPort.RegisterWizard(wizardManager, provider));
            SyncfusionWizard wizard = ShowWizard();

            // Next is cancelled on First, so the selected page does not change.
            wizard.NextButton.PerformClick();
            Assert.Equal("First", wizard.SelectedPage.Name);

            // A wizard set id that the parameters manager does not hold is refused.
            Assert.False(wizardManager.wizardPort.RegisterWizard(wizardManager, new Provider { WizardSetId = "NoSuchWizard" }));
            kernel.PrepareToRelease();
        }
    }
}
