/*
 * Runs the GUI manager inside a real kernel and checks two things: how it loads panel and view
 * descriptions, from a file or from inline XML, and how it answers screen requests sent through
 * its business UI messaging. Each test gets its own instance, so the constructor starts a fresh
 * kernel and every test ends with PrepareToRelease. The test class is also the IServiceOwner of
 * the GetServiceId service it registers.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using ArchitectureLayer;
using ArchitectureLayer.Services;
using CommonFmkBusinessLib.FlatGrid;
using CommonTools.IO;
using GUIManager.Architecture;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using UIMessagesLibrary.UISpecificMessages;
using CommonDomain.Tests;
using Xunit;

namespace GUIManager.Tests
{
    /// <summary>
    /// Starts the architecture of data\GUITest: the parameters manager and the dependencies engine
    /// in one module, the GUI manager and the help manager in the module GUIModule. The screens'
    /// requests go through the GUI manager's UI messaging, as the frame's screens send them.
    /// </summary>
    public class GUIManagerTests : IServiceOwner
    {
        /// <summary>
        /// Passed as both techno layers, and its Events become the assertion message if
        /// initialisation fails.
        /// </summary>
        private readonly TechnoLayer technoLayer = new TechnoLayer();
        private readonly Kernel kernel = new Kernel();
        private readonly GUIManagerBrick brick;
        private readonly IGUIManagerPort port;
        private readonly OwnerUI owner;

        public GUIManagerTests()
        {
            FilesManager filesManager = new FilesManager("GUIManager.Tests");
            string kernelConfig = Path.Combine(filesManager.BinFolderAbsolutePath, "data\\GUITest\\kernel.config");
            Assert.True(kernel.Initialize(technoLayer, technoLayer, filesManager, "Tag", kernelConfig), string.Join("\n", technoLayer.Events));
            // The brick is looked up by its full id, which is built on the kernel's DomainId.
            brick = kernel.ElementsProvider.GetElement<GUIManagerBrick>(kernel.DomainId + "#GUIModule#GUIModule.CD.GUIManager");
            port = brick.guiManagerPort;
            // The views loaded below belong to this owner, and UnLoadGraphicalViews and
            // GetDialogBoxList answer per owner.
            owner = new OwnerUI(brick, "Settings");
        }

        private string DataPath(string relativePath)
        {
            // Resolves a relative path against the kernel's data location.
            return kernel.GetFullAbsoluteDataPath(null, relativePath);
        }

        private void LoadViewsFile()
        {
            port.LoadGraphicalViews("GUIModule", owner, DataPath("data\\GUIManager\\Views.xml"));
        }

        private UiResponseMessage Send(UiRequestMessage request)
        {
            IAKUIMessaging messaging = port.GetBusinessUiMessaging();
            // Sends a single request and ends it at once, so the call returns only when the answer
            // is there; only the first response is returned.
            return messaging.EndSendMessages(messaging.BeginSendMessages(new[] { request }, null, null))[0];
        }

        [Fact]
        public void ViewsFileRegistersItsViewsAsServicesUntilUnloaded()
        {
            LoadViewsFile();

            // The view id is registered as a graphical service, but the panel id it refers to is
            // not.
            Assert.True(kernel.ServicesManager.GraphicalServiceRegistered("MainSettings"));
            Assert.False(kernel.ServicesManager.GraphicalServiceRegistered("MainSettingsPanel"));
            // The size comes from the panel's entry in Views.xml.
            Assert.Equal(new Size(400, 300), port.GetPanelData("MainSettingsPanel").ControlSize);

            Assert.True(port.UnLoadGraphicalViews(owner));
            Assert.False(kernel.ServicesManager.GraphicalServiceRegistered("MainSettings"));
            Assert.Null(port.GetPanelData("MainSettingsPanel"));
            kernel.PrepareToRelease();
        }

        [Fact]
        public void DialogPanelIsAServiceAndAPanelWithoutConfigurationTakesNoneFromTheOneBefore()
        {
            // A panel marked isDialogBox becomes a graphical service by itself, with no view
            // naming it.
            port.LoadGraphicalViews(owner, "<GUIModule><Panels>"
                + "<Panel id=\"Confirm\" assembly=\"A.dll\" className=\"A.Confirm\" isDialogBox=\"true\"><Configuration><Model id=\"M\" /></Configuration></Panel>"
                + "<Panel id=\"Plain\" assembly=\"A.dll\" className=\"A.Plain\" isDialogBox=\"false\" />"
                + "</Panels><Views /></GUIModule>");

            Assert.True(kernel.ServicesManager.GraphicalServiceRegistered("Confirm"));
            Assert.Equal("<Configuration><Model id=\"M\" /></Configuration>", port.GetPanelData("Confirm").Configuration);
            // Plain has no Configuration element, so it gets an empty string rather than Confirm's
            // configuration.
            Assert.Equal("", port.GetPanelData("Plain").Configuration);
            // Only the dialog panel is listed for this owner.
            Assert.Equal(new List<string> { "Confirm" }, port.GetDialogBoxList(owner));
            kernel.PrepareToRelease();
        }

        [Fact]
        public void RegisteringAViewByFunctionIdAnswersItsPanel()
        {
            LoadViewsFile();
            // GetServiceId must be registered before the request, because the function id is
            // resolved through it.
            kernel.ServicesManager.RegisterSynchronousService(new GetServiceIdService(this));

            // With no view id and function 7, the service answers MainSettingsPanel, so the
            // response describes that panel.
            RegisterViewRsp rsp = Assert.IsType<RegisterViewRsp>(Send(new RegisterViewRqst(null, 7)));

            Assert.Equal("MainSettingsPanel", rsp.ViewId);
            Assert.Equal("MainSettingsPanel.dll", rsp.AssemblyPath);
            Assert.Equal("MainSettingsPanel.MainSettingsPanel", rsp.PanelFullNameType);
            Assert.False(rsp.IsDialogBox);
            kernel.PrepareToRelease();
        }

        [Fact]
        public void FunctionalPropertySetBeforeTheScreenReachesItsPresenter()
        {
            LoadViewsFile();
            // The property is stored before any screen is registered for the panel.
            port.SetFunctionalProperty("MainSettingsPanel", "PHASES", 3);

            // Registers the panel by view id, with -1 passed as the function id.
            Send(new RegisterViewRqst("MainSettingsPanel", -1));
            INoComUIMessaging messaging = (INoComUIMessaging)port.GetBusinessUiMessaging();
            // The property list is requested through the NoCom messaging, which the business
            // messaging also implements.
            UiResponseMessage rsp = messaging.EndSendNoComMessages(messaging.BeginSendNoComMessages(new[] { new GetListFunctionnalPropertiesRqst("MainSettingsPanel") }))[0];

            Assert.Equal(3, ((GetListFunctionnalPropertiesRsp)rsp).FunctionalPropertiesDico["PHASES"]);
            kernel.PrepareToRelease();
        }

        [Fact]
        public void FlatGridPresenterLoadsThePanelModelIntoTheParametersManagerItNames()
        {
            // The panel's configuration names this parameters manager by its PMId.
            IParametersManagerPort pmPort = kernel.ElementsProvider.GetElements<ParametersManagerBrick>()[0].parameterManagerPort;
            // The presenter assembly is appended to the bin folder, which ends with a separator in
            // the program but not in the test host.
            port.LoadGraphicalViews(owner, "<GUIModule><Panels><Panel id=\"Grid\" assembly=\"A.dll\" className=\"A.Grid\" isDialogBox=\"false\""
                + " presenterAssemblyName=\"" + Path.DirectorySeparatorChar + "GUIManager.Tests.dll\" presenterClassName=\"GUIManager.Tests.GridPresenter\"><Configuration>"
                + "<ParameterManagerPortId value=\"" + pmPort.PMId + "\" /><Model id=\"Grid\"><Attributes><Attribute id=\"Width\" dataTypeId=\"UInt16\" defaultValue=\"0\" /></Attributes></Model>"
                + "</Configuration></Panel></Panels><Views /></GUIModule>");

            // The view is registered first, and then the presenter is initialised with an empty
            // list of bound PS properties.
            Send(new RegisterViewRqst("Grid", -1));
            InitializePresenterRsp rsp = (InitializePresenterRsp)Send(new InitializePresenterRqst("Grid") { listPSPropertiesAttribute = new List<string>() });

            Assert.True(rsp.Success);
            Assert.IsType<GridPresenter>(port.GetPanelData("Grid").Presenter);
            // Initialising the presenter created the panel's Grid model in that parameters
            // manager.
            Assert.NotNull(pmPort.GetModel("Grid"));
            kernel.PrepareToRelease();
        }

        /// <summary>
        /// Stands for the functions manager's service that turns a function id into a panel id.
        /// </summary>
        private class GetServiceIdService : SynchronousService
        {
            public GetServiceIdService(IServiceOwner owner) : base("GetServiceId", owner) { }

            /// <summary>
            /// Reads functionId from the XML string passed as the first argument. Only 7 gives
            /// MainSettingsPanel; any other id gives an empty serviceId.
            /// </summary>
            protected override object[] DoExecute(params object[] arguments)
            {
                XmlDocument args = new XmlDocument();
                args.LoadXml((string)arguments[0]);
                string panelId = args.DocumentElement.GetAttribute("functionId") == "7" ? "MainSettingsPanel" : "";
                return new object[] { "<GetServiceIdRet serviceId=\"" + panelId + "\" />" };
            }
        }
    }

    /// <summary>
    /// A flat-grid panel's presenter, as a device part writes one.
    /// </summary>
    public class GridPresenter : FlatGridBusinessPresenter
    {
        /// <summary>
        /// Answers every request with null, because only the type and the model loading are tested.
        /// </summary>
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request) { return null; }
    }
}
