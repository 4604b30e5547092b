/*
 * Shows the wait dialog on its own thread, lets the caller block until the dialog is laid out, and
 * later closes it. One ModalParam is shared with the dialog, and its two auto-reset events carry
 * the "shown" and "close" signals. LaunchWaitDialogBox must run before CloseWaitDialogBox, which
 * uses the fields it sets.
 */
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.DialogBox;
using RENLAVO.SysDev.Architecture;
using TesysUFunctionTools.src;

namespace TesysUFunctionTools
{
    public class PleaseDialogBoxManager
    {
        DeviceBrick rootDevice;
        PleaseWaitDialogBox.ModalParam waitParam;
        Thread waitThread;

        public PleaseDialogBoxManager(DeviceBrick systemDevice)
        {
            this.rootDevice = systemDevice;
        }


        private void PleaseWaitDialogBoxLauncher(object param)
        {
            object[] list = new object[] { false, param };

            PleaseWaitDialogBox.ShowModal(rootDevice.Kernel, list);

        }


        public bool LaunchWaitDialogBox()
        {
            waitParam = new PleaseWaitDialogBox.ModalParam(null);
            waitThread = new Thread(new ParameterizedThreadStart(PleaseWaitDialogBoxLauncher));
            waitThread.Start(waitParam);
            // Blocks until the dialog's BuildLayout sets BeforeClosing, so the caller resumes only
            // after the dialog is laid out.
            waitParam.BeforeClosing.WaitOne();

            return true;
        }


        public bool CloseWaitDialogBox()
        {
            waitParam.CloseDialogBox.Set();
            waitThread.Join();
            return true;
        }
    }
}
