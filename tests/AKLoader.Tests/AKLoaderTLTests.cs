/*
 * Drives the techno layer through start, service calls, save and stop, standing in for the frame
 * so that every logged message is collected. Most tests start the architecture from the test data
 * folder, whose brick offers Count and CountLater. One test starts the shipped configuration found
 * in the output folder itself. The collected messages become the failure text of each start
 * assertion, so a failed start shows what was logged. The kernel is reached through the shared
 * Kernel.Instance, so tests stop the architecture before they end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;
using AKLoaderTechnoLayer;
using ArchitectureLayer;
using Xunit;

namespace AKLoader.Tests
{
    /// <summary>
    /// The techno layer as the architecture loader frame calls it.
    /// </summary>
    public class AKLoaderTLTests : AKLoaderTL.IDemoFrame
    {
        private static readonly string configFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "AKLoaderTest");

        /// <summary>
        /// LogMessage can be called from threads other than the test's, for instance when an
        /// asynchronous service finishes, so additions take the lock.
        /// </summary>
        private readonly List<string> messages = new List<string>();
        private readonly AKLoaderTL akLoaderTL = new AKLoaderTL();

        public void LogMessage(string messageGroup, string message)
        {
            lock (messages)
            {
                messages.Add(messageGroup + " " + message);
            }
        }

        /// <summary>
        /// No external service is provided: every request answers null.
        /// </summary>
        public string ExecuteExternalService(string serviceId, string arguments)
        {
            return null;
        }

        /// <summary>
        /// A failed start reports every message logged up to that point.
        /// </summary>
        private void Start(string savedData)
        {
            Assert.True(akLoaderTL.StartArchi(this, configFolder, savedData), string.Join("\n", messages));
        }

        [Fact]
        public void ShippedArchitectureStartsWithItsBricks()
        {
            // Uses the output folder rather than the test data folder, so this is the shipped
            // architecture and its bricks.
            Assert.True(akLoaderTL.StartArchi(this, AppDomain.CurrentDomain.BaseDirectory, null), string.Join("\n", messages));
            Assert.Equal("Demo", Kernel.Instance.DomainId);
            // The shipped configuration holds exactly one language key, 1033, which the languages
            // manager below also reports as current.
            Assert.Equal(new[] { "Demo\\Languages\\1033" }, Kernel.Instance.GetPS3DBSubPropertiesKeys("Languages"));
            Assert.Contains("GetServiceId", akLoaderTL.GetSynchronousServices());
            Assert.Contains("GetDocumentation", akLoaderTL.GetSynchronousServices());
            Assert.Contains("59629a40-285f-11db-a98b-0800200c9a66", Kernel.Instance.ElementsProvider.GetElements<RENLAVO.ProtMgr.Architecture.ProtocolsManagerBrick>()[0].protocolsManagerPort.GetPhysicalProtocolsList());
            Assert.NotNull(Kernel.Instance.ElementsProvider.GetElement<GUIManager.Architecture.GUIManagerBrick>("Demo#GUIModule#GUIModule.CD.GUIManager").guiManagerPort);
            Assert.NotNull(Kernel.Instance.ElementsProvider.GetElement<CommonDomain.HelpManager.Architecture.HelpManagerBrick>("Demo#GUIModule#GUIModule.CD.HelpManager").iHelpManagerPort);
            Assert.Equal("1033", Kernel.Instance.ElementsProvider.GetElement<CommonDomain.LanguagesManager.LanguagesManagerBrick>("Demo#GUIModule#GUIModule.CD.LanguagesManager").GetCurrentLanguageId());
            Assert.NotNull(Kernel.Instance.ElementsProvider.GetElement<CommonDomain.WizardManager.Architecture.WizardManagerBrick>("Demo#GUIModule#GUIModule.CD.WizardManager").wizardPort);
            Assert.Equal("<GetServiceIdRet serviceId=\"SafetyPopup.GenericSafetyDialogBox\"/>", akLoaderTL.ExecuteInternalService("GetServiceId", "<GetServiceIdArgs functionId=\"0\"/>"));
            // The saved data must start the architecture again after the stop.
            string savedData = akLoaderTL.Save();
            Assert.True(akLoaderTL.StopArchi());

            Assert.True(akLoaderTL.StartArchi(this, AppDomain.CurrentDomain.BaseDirectory, savedData), string.Join("\n", messages));
            Assert.True(akLoaderTL.StopArchi());
        }

        [Fact]
        public void StartsAgainAfterStop()
        {
            Start(null);
            Assert.True(akLoaderTL.StopArchi());
            Start(null);
            Assert.True(akLoaderTL.StopArchi());
        }

        [Fact]
        public void SavedDataStartsTheArchitectureAgain()
        {
            Start(null);
            // The count becomes 1 before saving, so after the restart from saved data the next
            // Count returns 2.
            akLoaderTL.ExecuteInternalService("Count", "<Arg/>");
            string savedData = akLoaderTL.Save();
            akLoaderTL.StopArchi();
            // The saved data must be well-formed XML; LoadXml throws otherwise.
            new XmlDocument().LoadXml(savedData);

            Start(savedData);
            Assert.Equal("<CountRet count=\"2\"><Arg/></CountRet>", akLoaderTL.ExecuteInternalService("Count", "<Arg/>"));
            akLoaderTL.StopArchi();
        }

        [Fact]
        public void BrickServicesAreListedAndAnswer()
        {
            Start(null);
            // The test brick offers only these two services, so the lists hold nothing else.
            Assert.Equal(new[] { "Count" }, akLoaderTL.GetSynchronousServices());
            Assert.Equal(new[] { "CountLater" }, akLoaderTL.GetAsynchronousServices());

            // As the first call, Count reports 1 and wraps its argument in the reply.
            Assert.Equal("<CountRet count=\"1\"><Arg/></CountRet>", akLoaderTL.ExecuteInternalService("Count", "<Arg/>"));
            // "True" only means the launch was accepted; the result arrives later as a logged
            // message.
            Assert.Equal("True", akLoaderTL.ExecuteAsynchronousService("CountLater", "<Later/>"));
            string finished = "Service CountLater finished :\n<CountLaterRet count=\"2\"><Later/></CountLaterRet>\n";
            // Waits at most about five seconds (100 × 50 ms) for the finish message; CountLater
            // raises the count from 1 to 2.
            for (int i = 0; i < 100 && !messages.Contains(finished); i++)
            {
                Thread.Sleep(50);
            }
            Assert.Contains(finished, messages);
            akLoaderTL.StopArchi();
        }

        [Fact]
        public void UnknownServiceIsNotSupported()
        {
            Start(null);
            // An unknown service gets the notSupported error text when called synchronously and
            // "False" when launched asynchronously.
            Assert.Equal("<Error type=\"notSupported\" />", akLoaderTL.ExecuteInternalService("Unknown", "<Arg/>"));
            Assert.Equal("False", akLoaderTL.ExecuteAsynchronousService("Unknown", "<Arg/>"));
            akLoaderTL.StopArchi();
        }

        [Fact]
        public void DataOfAnotherKindFailsTheStartWithTheErrorLogged()
        {
            // Saved data of another root kind fails the start and logs a KI_ErrorOccured error
            // naming the corruption.
            Assert.False(akLoaderTL.StartArchi(this, configFolder, "<Foo/>"));
            Assert.Contains(messages, m => m.StartsWith("Error KI_ErrorOccured") && m.Contains("SavedData corrupted"));
            // Stop still succeeds after the failed start.
            Assert.True(akLoaderTL.StopArchi());
        }
    }
}
