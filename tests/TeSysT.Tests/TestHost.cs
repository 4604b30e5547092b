using System;
using System.Collections.Generic;
using System.Reflection;
using ArchitectureLayer;
using ExtGUILibrary.Tests;
using GUILibraryInterfaces.DialogBox;
using KernelInterfaces.Techno;
using ProtocolsManager.Tests;
using RENLAVO.SysDev.Architecture;
using UIMessagesLibrary.UISpecificMessages;

namespace TeSysT.Tests
{
    /// <summary>
    /// The host of a TeSysT architecture in the tests: its channel is the fake device ("ComRequest"), and it answers
    /// the message boxes that the functions manager sends it ("OpenScreenMessageInModalWindow") with one button, and
    /// shows a dialog ("OpenScreenInModalWindow") as the frame does, the user typing into its text boxes then OK.
    /// </summary>
    public class TestHost : ITechnoLayer, IRemoteInformationProvider
    {
        public readonly FakeDevice Device = new FakeDevice(1300);
        public readonly List<string> Messages = new List<string>();
        public string Button = "buttonOk";
        public Kernel Kernel;
        public string DialogId;
        public int Dialogs;
        public Dictionary<string, string> Typed = new Dictionary<string, string>();

        public string ExecuteExternalService(string serviceId, string serviceArguments)
        {
            if (serviceId == "OpenScreenInModalWindow") return ShowDialog();
            if (serviceId != "OpenScreenMessageInModalWindow") return Device.ExecuteExternalService(serviceId, serviceArguments);
            lock (Messages) Messages.Add(serviceArguments);
            return "<OpenScreenMessageInModalWindowRet result=\"" + Button + "\" status=\"\"/>";
        }

        private string ShowDialog()
        {
            Dialogs++;
            IAKUIMessaging messaging = Kernel.ElementsProvider.GetElements<SystemDeviceBrick>()[0].guiManager.GetBusinessUiMessaging();
            RegisterViewRsp view = (RegisterViewRsp)messaging.EndSendMessages(messaging.BeginSendMessages(new[] { new RegisterViewRqst(DialogId, -1) }, null, null))[0];
            INoComUIMessaging noComMessaging = (INoComUIMessaging)messaging;
            Dictionary<string, object> properties = ((GetListFunctionnalPropertiesRsp)noComMessaging.EndSendNoComMessages(noComMessaging.BeginSendNoComMessages(new[] { new GetListFunctionnalPropertiesRqst(DialogId) }))[0]).FunctionalPropertiesDico;
            object[] result = null;
            UiThread.Run(() =>
            {
                Type screenType = Assembly.LoadFrom(Kernel.GetFullAbsoluteBinPath(view.AssemblyPath)).GetType(view.PanelFullNameType);
                PSDialogBoxStandard screen = (PSDialogBoxStandard)Activator.CreateInstance(screenType);
                foreach (KeyValuePair<string, object> property in properties)
                {
                    screen.SetPropertyValue(property.Key, property.Value);
                }
                screen.BuildLayout(string.Empty);
                foreach (KeyValuePair<string, string> typed in Typed)
                {
                    screen.Controls.Find(typed.Key, true)[0].Text = typed.Value;
                }
                // OK: the dialog validates its entries; closing its window is the frame's part.
                typeof(PSDialogBoxStandard).GetMethod("ValidateDialog", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(screen, null);
                result = screen.Result;
                screen.DestroyLayout();
                screen.Dispose();
            });
            // As the frame's HMI manager does when it releases a dialog: its result goes back to the GUI manager.
            noComMessaging.EndSendNoComMessages(noComMessaging.BeginSendNoComMessages(new[] { new SetDialogResultRqst(DialogId) { DialogResult = result } }));
            return "<OpenScreenInModalWindowRet success=\"true\" />";
        }

        public void OnEvent(string eventId, string eventArguments) { Device.OnEvent(eventId, eventArguments); }
        public string GetDtmID() { return "Dtm"; }
        public string GetRemoteInformation(string domainId, string infoId) { return null; }
        public string GetRemoteInformationList(string domainId) { return null; }
        public void NotifyInformationChanged(string infoId, string newValue) { }
        public void NotifyInformationListChanged(string newValue) { }
        public bool SubscribeToRemoteInformationChange(string domainId, string infoId) { return false; }
        public bool UnsubscribeToRemoteInformationChange(string domainId, string infoId) { return false; }
    }
}
