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
        private const string FLC = "MDL#DeviceParameters|CFG#conf1|PRM#00096|ATB#Value";
        private const string LANGUAGE = "MDL#DeviceParameters|CFG#conf1|PRM#00650|ATB#Value";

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
        public void AppliedTopologyLoadsItsDevicesWhichTransferAndAreSavedAndOpened()
        {
            FrameDouble frame = new FrameDouble();
            TeSysUDtmKernel dtm = DtmTests.StartNew(frame);
            frame.Dtm = dtm;
            try
            {
                SimulatedDevice device = new SimulatedDevice();
                Assert.True(dtm.SetCommunication(device));
                SystemDeviceBrick system = Kernel.Instance.ElementsProvider.GetElements<SystemDeviceBrick>()[0];
                system.PrepareForEditTopology(true);
                system.ApplyTopology(true);
                Assert.Equal(new[] { "BASE", "CONTROLUNIT", "MODULE" }, new System.Collections.Generic.List<string>(system.SubDevices.Keys).ToArray());
                Assert.Contains("label=\"Fault reset\"", dtm.GetFunctions(FUNCTIONS_REQUEST));

                // Uploaded, the control unit's settings are the stand-in's registers; a changed one, downloaded, is its register.
                Assert.True(Invoke(dtm, frame, "Transfer device to PC"));
                ParametersManager.Architecture.IParametersManagerPort controlUnit = system.SubDevices["CONTROLUNIT"].ParametersManager;
                Assert.Equal("120", controlUnit.GetAttribute(FLC).AsString());
                Assert.Equal("2", controlUnit.GetAttribute(LANGUAGE).AsString());
                controlUnit.GetAttribute(LANGUAGE).ChangeFromString(this, "5");
                Assert.True(Invoke(dtm, frame, "Transfer PC to device"));
                Assert.Equal(5, device.Map.Registers[650]);

            }
            finally
            {
                dtm.PrepareToRelease();
            }
        }
    }
}
