using ArchitectureLayer;
using DeviceSimulator;
using RENLAVO.SysDev.Architecture;
using TeSysUDtm.Kernel;
using System.Linq;
using Xunit;

namespace Dtm.Tests
{
    /// <summary>
    /// The TeSysU DTM with a topology: its base, control unit and module loaded from the DTM's data, against the
    /// device stand-in behind the frame's channel.
    /// </summary>
    [Collection("Dtm")]
    public class TeSysUDeviceTests
    {
        private const string FUNCTIONS_REQUEST = "<FDT operationPhase=\"engineering\"/>";

        /// <summary>
        /// Runs the DTM's function of that label as the frame's menu does, and waits for the end it tells the frame.
        /// </summary>
        private static bool Invoke(TeSysUDtmKernel dtm, FrameDouble frame, string label)
        {
            string id = System.Text.RegularExpressions.Regex.Match(dtm.GetFunctions(FUNCTIONS_REQUEST), "<Function [^>]*label=\"" + label + "\"[^>]*functionId=\"(\\d+)\"").Groups[1].Value;
            frame.Events.Clear();
            if (!dtm.InvokeFunctionRequest(label, "<FDT xmlns:func=\"x-schema:DTMFunctionsSchema.xml\" xmlns:ops=\"x-schema:FDTOperationPhaseSchema.xml\"><FDTFunctionCall func:functionId=\"" + id + "\" ops:operationPhase=\"engineering\"/></FDT>")) return false;
            for (int i = 0; i < 300 && !frame.Events.Exists(e => e.StartsWith("OnInvokedFunctionFinished")); i++) System.Threading.Thread.Sleep(100);
            return frame.Events.Contains("OnInvokedFunctionFinished True");
        }

        [Fact]
        public void AppliedTopologyLoadsTheBaseControlUnitAndModule()
        {
            FrameDouble frame = new FrameDouble();
            TeSysUDtmKernel dtm = DtmTests.StartNew(frame);
            frame.Dtm = dtm;
            try
            {
                Assert.True(dtm.SetCommunication(new SimulatedDevice()));
                SystemDeviceBrick system = Kernel.Instance.ElementsProvider.GetElements<SystemDeviceBrick>()[0];
                system.PrepareForEditTopology(true);
                system.ApplyTopology(true);
                Assert.Equal(new[] { "BASE", "CONTROLUNIT", "MODULE" }, new System.Collections.Generic.List<string>(system.SubDevices.Keys).ToArray());
                Assert.Contains("label=\"Fault reset\"", dtm.GetFunctions(FUNCTIONS_REQUEST));

            }
            finally
            {
                dtm.PrepareToRelease();
            }
        }
    }
}
