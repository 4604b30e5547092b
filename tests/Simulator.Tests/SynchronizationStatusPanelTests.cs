/*
 * Each instance starts a kernel from data\SimTest\kernel.config and keeps the parameters manager
 * port of the domain's MainModule#PM brick. Tests drive the strip only by writing attributes
 * through that port, and then read its named gradient labels. Controls are built, changed and
 * checked inside UiThread.Run, and the kernel is released after that returns. The strip gets its
 * KERNEL property before BuildLayout, and DestroyLayout ends its following of the model.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ArchitectureLayer;
using CommonTools.IO;
using DeviceViewSynchronizationStatusPanel;
using ExtGUILibrary.Tests;
using GUILibrary.Controls.Syncfusion;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using CommonDomain.Tests;
using Xunit;

namespace Simulator.Tests
{
    /// <summary>
    /// The strip follows the environment model's synchronization state, as the tabs panel sets it
    /// up: it hands the kernel over, then lays the strip out.
    /// </summary>
    public class SynchronizationStatusPanelTests
    {
        /// <summary>
        /// Prefix for the Synchronized parameter's attributes; Change appends the attribute name
        /// after ATB#, as in value or synchronizedLabel.
        /// </summary>
        private const string StatePath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#";

        private readonly Kernel kernel = new Kernel();
        private readonly IParametersManagerPort pm;

        public SynchronizationStatusPanelTests()
        {
            var technoLayer = new TechnoLayer();
            var filesManager = new FilesManager("Simulator.Tests");
            Assert.True(kernel.Initialize(technoLayer, technoLayer, filesManager, "Tag", Path.Combine(filesManager.BinFolderAbsolutePath, "data\\SimTest\\kernel.config")), string.Join("\n", technoLayer.Events));
            // The brick id is the kernel's domain id followed by #MainModule#PM.
            pm = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + "#MainModule#PM").parameterManagerPort;
        }

        private void Change(string attribute, string value)
        {
            // Asserting the write's result makes a rejected path or value fail here, rather than
            // as a stale label later.
            Assert.True(pm.GetAttribute(StatePath + attribute).ChangeFromString(this, value));
        }

        private static PSGradientLabel Part(Control strip, string name)
        {
            // Find searches all descendants; [0] throws if no control has that name, and the cast
            // throws if it is not a PSGradientLabel.
            return (PSGradientLabel)strip.Controls.Find(name, true)[0];
        }

        [Fact]
        public void StripShowsTheSynchronizationStateAndItsLabelUntilTheLayoutIsDestroyed()
        {
            UiThread.Run(() =>
            {
                var strip = new SynchronizationStatusPanel();
                strip.SetPropertyValue("KERNEL", kernel);
                strip.BuildLayout(null);
                Assert.Equal("Not in sync", Part(strip, "synchronizationLabel").Text);
                // The line's colour marks the state: (0, 153, 203) while not in sync and (254,
                // 159, 65) once synchronized.
                Assert.Equal(Color.FromArgb(0, 153, 203), Part(strip, "synchronizationLine").BackgroundColor.ForeColor);
                // No right icon: the right area is collapsed.
                Assert.Equal(0, Part(strip, "rightBitmap").Width);

                Change("value", "Synchronized");
                Assert.Equal("In sync", Part(strip, "synchronizationLabel").Text);
                Assert.Equal(Color.FromArgb(254, 159, 65), Part(strip, "synchronizationLine").BackgroundColor.ForeColor);
                // Only the synchronized state shows a bitmap in the state area.
                Assert.NotNull(Part(strip, "synchronizationBitmap").Image);
                // Only the label of the current state is shown.
                Change("nonSynchronizedLabel", "Offline");
                Assert.Equal("In sync", Part(strip, "synchronizationLabel").Text);
                Change("synchronizedLabel", "Online");
                // Writing the current state's label shows at once, without a state change.
                Assert.Equal("Online", Part(strip, "synchronizationLabel").Text);
                // A state that is neither keeps the last look.
                Change("value", "Unknown");
                Assert.Equal("Online", Part(strip, "synchronizationLabel").Text);
                Assert.Equal(Color.FromArgb(254, 159, 65), Part(strip, "synchronizationLine").BackgroundColor.ForeColor);

                strip.DestroyLayout();
                // The strip no longer follows the model: otherwise NonSynchronized would now show
                // the Offline label set above.
                Change("value", "NonSynchronized");
                Assert.Equal("Online", Part(strip, "synchronizationLabel").Text);
                strip.Dispose();
            });
            kernel.PrepareToRelease();
        }

        [Fact]
        public void RightIconShowsAnImageFileAndCollapsesOnAFileThatIsNoImage()
        {
            // One temp file holds a real 4x4 bitmap and the other plain text that cannot load as
            // an image; both are deleted after the UI work.
            string image = Path.GetTempFileName();
            new Bitmap(4, 4).Save(image);
            string text = Path.GetTempFileName();
            File.WriteAllText(text, "no image");
            UiThread.Run(() =>
            {
                var strip = new SynchronizationStatusPanel();
                strip.SetPropertyValue("KERNEL", kernel);
                strip.BuildLayout(null);
                // Writing icon.Path of the Right_Area parameter in DTMSynchroBar loads the file
                // into the right icon and widens its area from 0 to 26 pixels.
                Assert.True(pm.GetAttribute("MDL#Environment|CFG#DTMSynchroBar|PRM#Right_Area|ATB#icon.Path").ChangeFromString(this, image));
                Assert.Equal(26, Part(strip, "rightBitmap").Width);
                Assert.NotNull(Part(strip, "rightBitmap").Image);

                // A file that is no image clears the image and collapses the area back to 0, with
                // no exception reaching the test.
                Assert.True(pm.GetAttribute("MDL#Environment|CFG#DTMSynchroBar|PRM#Right_Area|ATB#icon.Path").ChangeFromString(this, text));
                Assert.Equal(0, Part(strip, "rightBitmap").Width);
                Assert.Null(Part(strip, "rightBitmap").Image);
                strip.DestroyLayout();
                strip.Dispose();
            });
            File.Delete(image);
            File.Delete(text);
            kernel.PrepareToRelease();
        }
    }
}
