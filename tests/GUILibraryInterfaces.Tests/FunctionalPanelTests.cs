/*
 * Sends presenter events to a functional panel from a worker thread and checks that they arrive as
 * functional properties. The properties can be read, are updated only when the name is already
 * stored, and are all dropped when the panel unloads.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using GUILibraryInterfaces.UIPresenter;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;
using ExtGUILibrary.Tests;
using Xunit;

namespace GUILibraryInterfaces.Tests
{
    using FunctionalPanel = GUILibraryInterfaces.FunctionalPanel.FunctionalPanel;

    public class FunctionalPanelTests
    {
        [Fact]
        public void PresenterEventsFromAnotherThreadBecomeFunctionalProperties()
        {
            UiThread.Run(() =>
            {
                var panel = new FunctionalPanel();
                // Creates the handle that Invoke needs to marshal the first event onto this
                // thread.
                panel.CreateControl();
                HMIPresenter presenter = panel.CreateHMIPresenter("panel1");
                var events = new UiEventMessage[]
                {
                    // Marshalled to the panel's thread through Invoke.
                    new HMIEventMessage("panel1", "EDITING_MODE", true),
                    // Applied on the calling thread, under the name without its client suffix.
                    new HMIEventMessage("panel1", "REGISTER_CLIENT#7", "client7"),
                };

                // The worker waits on Invoke, so this thread must keep pumping messages with
                // DoEvents until the worker finishes. Blocking on Wait instead would never let the
                // marshalled call run.
                Task worker = Task.Run(() => presenter.SetMessagesFromExternal(events));
                while (!worker.IsCompleted)
                {
                    Application.DoEvents();
                    Thread.Sleep(1);
                }
                // A fault inside the worker is kept in Exception rather than thrown here.
                Assert.Null(worker.Exception);

                Assert.Equal(true, panel.GetPropertyValue("EDITING_MODE"));
                Assert.Equal("client7", panel.GetPropertyValue("REGISTER_CLIENT"));
                Assert.True(panel.UpdatePropertyValue("EDITING_MODE", false));
                Assert.Equal(false, panel.GetPropertyValue("EDITING_MODE"));
                // Only stored names are updated; unloading forgets them all.
                Assert.False(panel.UpdatePropertyValue("UNKNOWN", 1));
                panel.Unload();
                Assert.Null(panel.GetPropertyValue("REGISTER_CLIENT"));
            });
        }
    }
}
