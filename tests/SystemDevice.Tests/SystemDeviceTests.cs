using System;
using System.Collections.Generic;
using AKLoaderTechnoLayer;
using ArchitectureLayer;
using RENLAVO.SysDev.Architecture;
using Xunit;

namespace SystemDevice.Tests
{
    /// <summary>
    /// The system device in the program's architecture (AKLoader's kernel.config), started as the frame starts it.
    /// </summary>
    public class SystemDeviceTests : AKLoaderTL.IDemoFrame
    {
        private readonly List<string> messages = new List<string>();
        private readonly AKLoaderTL akLoaderTL = new AKLoaderTL();

        public void LogMessage(string messageGroup, string message)
        {
            lock (messages)
            {
                messages.Add(messageGroup + " " + message);
            }
        }

        public string ExecuteExternalService(string serviceId, string arguments)
        {
            return null;
        }

        private void Start()
        {
            Assert.True(akLoaderTL.StartArchi(this, AppDomain.CurrentDomain.BaseDirectory, null), string.Join("\n", messages));
        }

        [Fact]
        public void GetUIMessengerAnswersTheBusinessMessenger()
        {
            Start();
            try
            {
                object[] answer = akLoaderTL.ExecuteInternalService("GetUIMessenger");
                Assert.True(answer.Length == 2 && (bool)answer[0], string.Join("\n", messages));
                Assert.NotNull(answer[1]);
                Assert.Same(Kernel.Instance.ElementsProvider.GetElements<SystemDeviceBrick>()[0].guiManager.GetBusinessUiMessaging(), answer[1]);
            }
            finally
            {
                akLoaderTL.StopArchi();
            }
        }

        [Fact]
        public void FunctionIdsAreAnsweredThroughTheSystemDevice()
        {
            Start();
            try
            {
                Assert.Equal("<GetServiceIdRet serviceId=\"SafetyPopup.GenericSafetyDialogBox\"/>", akLoaderTL.ExecuteInternalService("GetServiceId", "<GetServiceIdArgs functionId=\"0\"/>"));
                Assert.Contains("<Function", akLoaderTL.ExecuteInternalService("GetFunctions", "<GetFunctionsArgs operationPhase=\"online\"/>"));

                // An unknown function id: no service id, the error is reported, nothing starts.
                Assert.Equal("", akLoaderTL.ExecuteInternalService("GetServiceId", "<GetServiceIdArgs functionId=\"99\"/>"));
                Assert.Contains(messages, m => m.StartsWith("Error KI_ErrorOccured") && m.Contains("ExecuteInternalService failed"));
                Assert.Equal("<InvokeFunctionRequestRet started=\"false\"/>", akLoaderTL.ExecuteInternalService("InvokeFunctionRequest", "<InvokeFunctionRequestArgs functionId=\"99\" operationPhase=\"online\"/>"));
            }
            finally
            {
                akLoaderTL.StopArchi();
            }
        }
    }
}
