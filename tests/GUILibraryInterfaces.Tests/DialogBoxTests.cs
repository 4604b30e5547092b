/*
 * Drives the standard dialog's command bar. F1 and the OK button set the dialog's first result,
 * but only a closing button whose input validates asks the panel owner to unload the dialog. A
 * counting owner records those unload requests.
 */
using System.Windows.Forms;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.DialogBox;
using ExtGUILibrary.Tests;
using Xunit;

namespace GUILibraryInterfaces.Tests
{
    public class DialogBoxTests
    {
        /// <summary>
        /// Counts RequestUnload calls, which are the only sign here that the dialog closes.
        /// </summary>
        private class Owner : IPanelContainerOwner
        {
            public int UnloadRequests;

            public void RequestUnload()
            {
                UnloadRequests++;
            }
        }

        [Fact]
        public void CommandBarButtonsSetTheResultAndOnlyOkOrCancelClose()
        {
            UiThread.Run(() =>
            {
                var dialog = new PSDialogBoxStandard();
                var owner = new Owner();
                dialog.PanelContainerOwner = owner;
                // An empty configuration string still builds the command bar used below.
                dialog.BuildLayout(string.Empty);
                Assert.Equal(PSDialogBoxGeneric.NO_DIALOG_RESULT, dialog.Result[0]);
                Assert.Equal("OK", dialog.CommandBar.buttonOK.Text);
                Assert.Equal(DockStyle.Bottom, dialog.CommandBar.Dock);

                // F1 stores the Help result but asks for no unload.
                dialog.CommandBar.OnKeyDown(dialog.CommandBar, new KeyEventArgs(Keys.F1));
                Assert.Equal((int)DialogBoxResult.Help, dialog.Result[0]);
                Assert.Equal(0, owner.UnloadRequests);

                // PerformClick runs OK's click handler, which changes the result and requests one
                // unload.
                dialog.CommandBar.buttonOK.PerformClick();
                Assert.Equal((int)DialogBoxResult.YesOrOK, dialog.Result[0]);
                Assert.NotEqual(PSDialogBoxGeneric.NO_DIALOG_RESULT, dialog.Result[0]);
                Assert.Equal(1, owner.UnloadRequests);
            });
        }

        private class RefusingDialog : PSDialogBoxStandard
        {
            /// <summary>
            /// Refuses every input, so OK never has a valid state to close on.
            /// </summary>
            protected override bool ValidateDialog()
            {
                return false;
            }
        }

        /// <summary>OK on a dialog whose input does not validate keeps it open.</summary>
        [Fact]
        public void OkKeepsTheDialogOpenWhileItsInputDoesNotValidate()
        {
            UiThread.Run(() =>
            {
                using (var dialog = new RefusingDialog())
                {
                    var owner = new Owner();
                    dialog.PanelContainerOwner = owner;
                    dialog.BuildLayout(string.Empty);

                    dialog.CommandBar.buttonOK.PerformClick();
                    // With no unload request, the dialog stayed open.
                    Assert.Equal(0, owner.UnloadRequests);
                }
            });
        }
    }
}
