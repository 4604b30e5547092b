/*
 * Runs the HMI manager over the GUI manager's business UI messaging, in a kernel started for each
 * test. The tests check four cases: a function call opens its screen, an unknown function gets
 * none, a panel bound to an attribute follows that attribute, and a panel requested again during
 * its own pending request is created only once. The constructor loads two panels and one view,
 * registers the function service and GetServiceId, and then builds the shared manager; every test
 * releases the manager and then the kernel. A last test checks the help filter on a referenced
 * panel.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ArchitectureLayer;
using CommonTools.IO;
using GUILibraryInterfaces.BaseClassContainer;
using GUIManager.Architecture;
using KernelInterfaces.Architecture;
using KernelInterfaces.Techno;
using RENLAVO.FM.Architecture;
using CommonDomain.Tests;
using Xunit;

namespace HMIManager.Tests
{
    /// <summary>
    /// Starts the architecture of data\HMITest: the GUI manager and the shipped function module.
    /// The test stands for the owner of the views (a device brick): it loads them and gives the
    /// function of the functions file its panel; and for the system device's "GetServiceId". The screens come from the HMIManager over the
    /// GUI manager's UI messaging, as the frame's "Launch HMI" gets them.
    /// </summary>
    public class HMIManagerTests
    {
        private readonly TechnoLayer technoLayer = new TechnoLayer();
        private readonly Kernel kernel = new Kernel();
        /// <summary>
        /// Built in the constructor over the GUI manager's messaging, and released by every test
        /// before the kernel.
        /// </summary>
        private readonly Manager.HMIManager hmiManager;

        public HMIManagerTests()
        {
            FilesManager filesManager = new FilesManager("HMIManager.Tests");
            string kernelConfig = Path.Combine(filesManager.BinFolderAbsolutePath, "data\\HMITest\\kernel.config");
            // If the kernel fails to start, the techno layer's events become the assertion
            // message.
            Assert.True(kernel.Initialize(technoLayer, technoLayer, filesManager, "Tag", kernelConfig), string.Join("\n", technoLayer.Events));

            GUIManagerBrick guiManager = kernel.ElementsProvider.GetElements<GUIManagerBrick>()[0];
            // The panel assembly is appended to the bin folder, which ends with a separator in the
            // program but not in the test host.
            guiManager.guiManagerPort.LoadGraphicalViews(new OwnerUI(guiManager, "Settings"), "<GUIModule><Panels>"
                + "<Panel id=\"MainSettingsPanel\" assembly=\"MainSettingsPanel.dll\" className=\"MainSettingsPanel.MainSettingsPanel\" isDialogBox=\"false\" />"
                + "<Panel id=\"BoundPanel\" assembly=\"HMIManager.Tests.dll\" className=\"HMIManager.Tests.BoundPanel\" isDialogBox=\"false\" />"
                + "</Panels><Views><View id=\"MainSettings\" panelId=\"MainSettingsPanel\" /></Views></GUIModule>");
            // Registers MainSettings with MainSettingsPanel under SystemFunctions in the functions
            // provider.
            kernel.ElementsProvider.GetElements<FunctionsManagerBrick>()[0].functionsProvider.RegisterFunctionService("SystemFunctions", "MainSettings", "MainSettingsPanel");
            // GetServiceId turns a request's functionId into the functions provider's service for
            // that id.
            kernel.ServicesManager.RegisterSynchronousService(new GetServiceIdService(kernel.ElementsProvider.GetElements<FunctionsManagerBrick>()[0]));

            hmiManager = new Manager.HMIManager(guiManager.guiManagerPort.GetBusinessUiMessaging());
        }

        private static string FunctionCall(string functionId)
        {
            // The functionId attribute is namespace-qualified with the fc prefix.
            return "<FDTFunctionCall xmlns:fc=\"x-schema:DTMFunctionsSchema.xml\" fc:functionId=\"" + functionId + "\"/>";
        }

        [Fact]
        public void FunctionOfTheFunctionsFileOpensItsScreenUntilReleased()
        {
            IScreen screen = hmiManager.RetreiveUseOfScreen(FunctionCall("1"));

            // The screen holds exactly one control, the MainSettingsPanel of function 1.
            MainSettingsPanel.MainSettingsPanel panel = Assert.IsType<MainSettingsPanel.MainSettingsPanel>(Assert.Single(((Control)screen).Controls));
            Assert.True(screen.Releasing());
            // Releasing the manager disposes the panel it created.
            hmiManager.Release();
            Assert.True(panel.IsDisposed);
            kernel.PrepareToRelease();
        }

        [Fact]
        public void UnknownFunctionHasNoScreen()
        {
            Assert.Null(hmiManager.RetreiveUseOfScreen(FunctionCall("7")));
            hmiManager.Release();
            kernel.PrepareToRelease();
        }

        [Fact]
        public void PanelByIdFollowsTheAttributeItsWidgetIsBoundTo()
        {
            // A screen is opened before any panel is requested by id.
            hmiManager.RetreiveUseOfScreen(FunctionCall("1"));
            PanelContainer panel = (PanelContainer)hmiManager.GetPanel("BoundPanel");
            // The panel gets a window handle before the change is pushed to it.
            panel.CreateControl();

            // Sets the Name attribute that the panel's PSBackColor is bound to, and its text
            // 10,20,30 is read as the colour's red, green and blue.
            kernel.ElementsProvider.GetElements<ParametersManager.Architecture.ParametersManagerBrick>()[0].parameterManagerPort
                .GetAttribute("MDL#Example|CFG#Main|ATB#Name").ChangeFromString(null, "10,20,30");
            // Messages are pumped up to 100 times, with 50 ms pauses, which is about five seconds,
            // until the colour shows.
            for (int i = 0; i < 100 && panel.BackColor != Color.FromArgb(10, 20, 30); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }

            Assert.Equal(Color.FromArgb(10, 20, 30), panel.BackColor);
            hmiManager.Release();
            kernel.PrepareToRelease();
        }

        [Fact]
        public void PanelAskedForAgainWhileItsRequestWaitsIsRegisteredOnce()
        {
            // Wraps the real messaging so that a call can run while a request waits for its
            // answer.
            WaitRunningCallMessaging messaging = new WaitRunningCallMessaging(
                kernel.ElementsProvider.GetElements<GUIManagerBrick>()[0].guiManagerPort.GetBusinessUiMessaging());
            Manager.HMIManager manager = new Manager.HMIManager(messaging);
            manager.RetreiveUseOfScreen(FunctionCall("1"));
            IPanelContainer again = null;
            // The next EndSendMessages, reached by the GetPanel call below, first runs a second
            // GetPanel for the same id.
            messaging.DuringNextWait = () => again = manager.GetPanel("BoundPanel");

            IPanelContainer first = manager.GetPanel("BoundPanel");

            Assert.IsType<BoundPanel>(again);
            // Both calls return one instance, so the panel was registered once.
            Assert.Same(again, first);
            manager.Release();
            // The constructor's manager is released too, before the kernel.
            hmiManager.Release();
            kernel.PrepareToRelease();
        }

        [Fact]
        public void HelpKeyOnAReferencedPanelWithoutHelpIdGoesOnToThePanel()
        {
            using (ReferencedPanelContainer container = new ReferencedPanelContainer())
            {
                // The referenced container holds one plain PanelContainer, which has no help id.
                container.Controls.Add(new PanelContainer());
                // A key-down message for the help key, addressed to the container's handle.
                Message helpKey = Message.Create(container.Handle, 0x100, new System.IntPtr(0x70), System.IntPtr.Zero);

                // PreFilterMessage returns false, which leaves the message to be dispatched to the
                // panel, and the topic callback does nothing.
                Assert.False(new HelpManager.HelpFilter(topicId => { }).PreFilterMessage(ref helpKey));
            }
            hmiManager.Release();
            kernel.PrepareToRelease();
        }
    }

    /// <summary>
    /// The GUI manager's messaging, whose next wait first runs a call, as the apartment's wait runs a click's release
    /// dispatched meanwhile.
    /// </summary>
    internal class WaitRunningCallMessaging : IAKUIMessaging, INoComUIMessaging
    {
        private readonly IAKUIMessaging messaging;
        /// <summary>
        /// Run once by the next EndSendMessages and then cleared.
        /// </summary>
        public System.Action DuringNextWait;

        public WaitRunningCallMessaging(IAKUIMessaging messaging) { this.messaging = messaging; }

        public bool IsMultiProc { get { return messaging.IsMultiProc; } }

        public System.IAsyncResult BeginSendMessages(UiRequestMessage[] requests, System.Delegate callback, object asyncState)
        {
            return messaging.BeginSendMessages(requests, callback, asyncState);
        }

        public void CancelSendMessages(System.IAsyncResult asyncResult) { messaging.CancelSendMessages(asyncResult); }

        public UiResponseMessage[] EndSendMessages(System.IAsyncResult asyncResult)
        {
            // The call is taken and cleared before it runs, so an EndSendMessages reached inside
            // it goes straight to the wrapped messaging.
            System.Action call = DuringNextWait;
            DuringNextWait = null;
            if (call != null) call();
            // The wrapped messaging then returns the result of the original request.
            return messaging.EndSendMessages(asyncResult);
        }

        /// <summary>
        /// Subscriptions are added to and removed from the wrapped messaging's event.
        /// </summary>
        public event DtmEventOccuredEventHandler DtmSpecificEventOccured
        {
            add { messaging.DtmSpecificEventOccured += value; }
            remove { messaging.DtmSpecificEventOccured -= value; }
        }

        /// <summary>
        /// The NoCom members cast the wrapped messaging, so it must also implement
        /// INoComUIMessaging.
        /// </summary>
        public void RegisterNoComUICallbackMessaging(INoComUICallBackMessaging callback)
        {
            ((INoComUIMessaging)messaging).RegisterNoComUICallbackMessaging(callback);
        }

        public void UnregisterNoComUICallbackMessaging(INoComUICallBackMessaging callback)
        {
            ((INoComUIMessaging)messaging).UnregisterNoComUICallbackMessaging(callback);
        }

        public System.IAsyncResult BeginSendNoComMessages(UiRequestMessage[] requests)
        {
            return ((INoComUIMessaging)messaging).BeginSendNoComMessages(requests);
        }

        public UiResponseMessage[] EndSendNoComMessages(System.IAsyncResult asyncResult)
        {
            return ((INoComUIMessaging)messaging).EndSendNoComMessages(asyncResult);
        }
    }

    /// <summary>
    /// A panel whose back colour is bound to the name of the example model.
    /// </summary>
    public class BoundPanel : PanelContainer
    {
        public BoundPanel()
        {
            // The path begins with a parameters manager's relative id, which starts with '#',
            // followed by the attribute's path in the Example model.
            PSBackColor.AttributeName = "#MainModule#PM|MDL#Example|CFG#Main|ATB#Name";
        }
    }

    /// <summary>
    /// Stands for the system device's "GetServiceId" (RENLAVO.SysDev): the functions manager's service id of a function id.
    /// </summary>
    internal class GetServiceIdService : ArchitectureLayer.Services.SynchronousService
    {
        private readonly FunctionsManagerBrick functions;

        public GetServiceIdService(FunctionsManagerBrick owner) : base("GetServiceId", owner) { functions = owner; }

        protected override object[] DoExecute(params object[] arguments)
        {
            System.Xml.XmlDocument args = new System.Xml.XmlDocument();
            args.LoadXml((string)arguments[0]);
            // int.Parse throws on a functionId that is not a number, and the answer is the
            // functions provider's service for that id.
            return new object[] { functions.functionsProvider.GetFunctionService(int.Parse(args.DocumentElement.GetAttribute("functionId"))) };
        }
    }
}
