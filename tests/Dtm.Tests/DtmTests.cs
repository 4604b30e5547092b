using ArchitectureLayer;
using TeSysUDtm.Kernel;
using Xunit;

namespace Dtm.Tests
{
    /// <summary>
    /// The TeSysU DTM driven through the calls an FDT frame makes. The system device brick (051)
    /// is not in its architecture yet, so what needs it (the device type of InitNew, the user
    /// information of Config) is refused.
    /// </summary>
    public class DtmTests
    {
        private const string DEVICE_TYPE = "<FDT xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"><DtmInit><fdt:VersionInformation name=\"TeSysU\" version=\"1.0\"/></DtmInit></FDT>";
        private const string USER_INFO = "<FDT><FDTUserInformation projectName=\"P\" userName=\"U\" userLevel=\"planningEngineer\"/></FDT>";

        [Fact]
        public void NewDtmIsEnabledByEnvironmentThenLoadedOneRunsWithItsData()
        {
            FrameDouble frame = new FrameDouble();
            TeSysUDtmKernel newDtm = new TeSysUDtmKernel();
            Assert.False(newDtm.Environment("TeSysU_1", frame));
            newDtm.InitNew();
            Assert.True(newDtm.Environment("TeSysU_1", frame));
            Assert.Equal("TeSysU", Kernel.Instance.DomainId);
            // Enabled: a second Environment is refused, and the device type needs the system device.
            Assert.False(newDtm.Environment("TeSysU_1", frame));
            Assert.False(newDtm.InitNew(DEVICE_TYPE));
            string savedData = Kernel.Instance.GetDataToSave();
            Assert.True(newDtm.PrepareToRelease());
            Assert.False(newDtm.PrepareToRelease());

            frame.Bag["DtmConfiguration"] = savedData;
            TeSysUDtmKernel loadedDtm = new TeSysUDtmKernel();
            loadedDtm.Load(frame, null);
            Assert.True(loadedDtm.Environment("TeSysU_2", frame));
            // Running: configured, whatever the system device says of the user, then saved.
            loadedDtm.Config(USER_INFO);
            Assert.Contains("label=\"Main settings\"", loadedDtm.GetFunctions("<FDT operationPhase=\"engineering\"/>"));
            frame.Bag.Clear();
            loadedDtm.Save(frame, true, true);
            Assert.Equal(savedData, frame.Bag["DtmConfiguration"]);
            Assert.True(loadedDtm.PrepareToRelease());
        }
    }
}
