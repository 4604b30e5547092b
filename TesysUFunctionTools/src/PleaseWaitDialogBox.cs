/*
 * Borderless modal wait dialog with a marquee progress bar, shown through the functions manager
 * brick and closed from another thread. BuildLayout sets the shared ModalParam's BeforeClosing
 * event and starts a watcher thread that waits on CloseDialogBox. When that event arrives, the
 * watcher sets it again, allows closing and closes the box. The BeforeClosing override waits on
 * the same event before agreeing to close.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

using GUILibraryInterfaces.DialogBox;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture;
using RENLAVO.FM.Architecture;

namespace TesysUFunctionTools.src
{
    public class PleaseWaitDialogBox : PSDialogBoxGeneric
    {
        /// <summary>
        /// This is the identifier of the dialog box.
        /// </summary>
        public const string PLEASE_WAIT_DIALOG_BOX_ID = "PleaseWaitDialogBoxId";
        private const string cFunctionManagerBrickPath = @"TesysU#FunctionModule#FunctionModule.DD.UserFunctions";

        private System.ComponentModel.IContainer components;

        public new delegate void CommandBarActionHandler(object sender, int result);
        public event CommandBarActionHandler ButtonClickedEvent;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// A modal result describes the way a dialog box has been closed.
        /// </summary>
        public enum ModalResult { mrCancel = 0, mrOk = 1, mrNone = 2, mrError = 3 };

        #region Private Attributes

        private Label progressLabel;
        public ProgressBar waitProgress;
        private Label waitLabel;
        /// <summary>
        /// Supplied through SetUserData. BuildLayout, BeforeClosing and OnWaitDialog all
        /// dereference it, so it must be stored before layout.
        /// </summary>
        protected ModalParam modalParam;
        private Thread onCloseDialogThread;

        #endregion

        #region UI settings

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressLabel = new System.Windows.Forms.Label();
            this.waitProgress = new System.Windows.Forms.ProgressBar();
            this.waitLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressLabel
            // 
            this.progressLabel.Location = new System.Drawing.Point(50, 11);
            this.progressLabel.Name = "progressLabel";
            this.progressLabel.Size = new System.Drawing.Size(100, 23);
            this.progressLabel.TabIndex = 2;
            // 
            // waitProgress
            // 
            this.waitProgress.Cursor = System.Windows.Forms.Cursors.Default;
            this.waitProgress.Location = new System.Drawing.Point(230, 173);
            this.waitProgress.MarqueeAnimationSpeed = 75;
            this.waitProgress.Name = "waitProgress";
            this.waitProgress.Size = new System.Drawing.Size(100, 23);
            this.waitProgress.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.waitProgress.TabIndex = 1;
            // 
            // waitLabel
            // 
            this.waitLabel.Location = new System.Drawing.Point(227, 75);
            this.waitLabel.Name = "waitLabel";
            this.waitLabel.Size = new System.Drawing.Size(100, 23);
            this.waitLabel.TabIndex = 0;
            // 
            // PleaseWaitDialogBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.waitLabel);
            this.Controls.Add(this.waitProgress);
            this.Controls.Add(this.progressLabel);
            this.Name = "PleaseWaitDialogBox";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.ShowTitleBar = false;

            this.ResumeLayout(false);

        }

        private void OnClick(object sender, EventArgs e)
        {
            int modalResult = ((int)ModalResult.mrOk);
            ButtonClickedEvent(sender, modalResult);
        }

        #endregion

        /// <summary>
        /// PleaseWaitDialogBox customized constructor
        /// </summary>
        public PleaseWaitDialogBox()
        {
            this.InitializeComponent();
            this.Title = "Please Wait";
        }

        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);

            // Only a ModalParam in the second slot is kept; any other shape leaves modalParam
            // unchanged.
            if (userData != null && userData.Length > 1 &&
                userData[1] is PleaseWaitDialogBox.ModalParam)
            {
                this.modalParam = (PleaseWaitDialogBox.ModalParam)userData[1];
            }
        }

        public override bool BeforeClosing()
        {
            // Holds the closing path until a close request arrives; OnWaitDialog sets the event
            // again so that this wait can still pass.
            this.modalParam.CloseDialogBox.WaitOne();
            this.CanBeClosed = true;
            return true;
        }

        private void OnWaitDialog()
        {
            this.modalParam.CloseDialogBox.WaitOne();
            // The auto-reset event released only this thread and reset itself, so setting it again
            // lets the wait in BeforeClosing pass as well.
            this.modalParam.CloseDialogBox.Set();
            this.CanBeClosed = true;
            this.CloseDialogBox();
        }

        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);

            onCloseDialogThread = new Thread(OnWaitDialog);
            onCloseDialogThread.Start();
            // Closing is refused until a close request arrives. BeforeClosing is set last, so a
            // waiting LaunchWaitDialogBox resumes only after the watcher thread is running.
            this.CanBeClosed = false;
            this.modalParam.BeforeClosing.Set();
        }

        /// <summary>
        /// Modal display method.
        /// </summary>
        /// <param name="kernel">The kernel providing the functions manager</param>
        /// <param name="userData">The data passed to the dialog box</param>
        /// <returns>A ModalResult</returns>
        public static ModalResult ShowModal(IKernel kernel, object[] userData)
        {
            ModalResult modalResult = ModalResult.mrNone;
            try
            {
                FunctionsManagerBrick brick = kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(@"TeSysU#FunctionModule#FunctionModule.DD.UserFunctions");
                if (brick != null)
                {
                    // Wraps the caller's array as the second item after false; for example,
                    // {false, p} becomes {false, {false, p}}.
                    userData = new object[] { false, userData };

                    object[] objRes = brick.DisplayComplexDialogBoxNoBorder(PLEASE_WAIT_DIALOG_BOX_ID, userData);
                    // The result stays mrNone when the brick is missing or returns nothing;
                    // otherwise the first returned item is cast to ModalResult.
                    if (objRes != null && objRes.Length > 0)
                        modalResult = (ModalResult)objRes[0];
                }
            }
            catch (Exception)
            {
                // Any exception from the lookup or the display is reported as mrError instead of
                // being thrown.
                modalResult = ModalResult.mrError;
            }
            return modalResult;
        }

        public class ModalParam
        {
            public ModalParam(object param)
            {
                this.Param = param;
                // Both events start unsignalled and reset automatically, so each Set releases a
                // single WaitOne.
                this.BeforeClosing = new AutoResetEvent(false);
                this.CloseDialogBox = new AutoResetEvent(false);
                this.Result = null;
            }

            public object Param { get; set; }
            public AutoResetEvent BeforeClosing { get; private set; }
            public AutoResetEvent CloseDialogBox { get; private set; }
            public object Result { get; set; }
        }
    }
}
