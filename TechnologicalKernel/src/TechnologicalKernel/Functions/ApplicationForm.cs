using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;


namespace TechnologicalKernel.Functions
{

    public class ApplicationForm : Form
    {
        public string invokeId;

        HMIActiveX embeddedHMI;
        SynchronizationContext creationContext;
        bool prepareToReleaseResult;
        public bool closing;
        public Thread thread;

        private System.ComponentModel.IContainer components = null;

        public ApplicationForm()
        {
            // The handle must exist before any cross-thread marshalling to this form, even before
            // it is shown.
            CreateHandle(); // Forcing the control handle creation to prevent exception while trying the call the BeginInvoke method

            InitializeComponent();
            BackColor = Color.Red;

            StartPosition = FormStartPosition.CenterScreen;
            AutoSize = false;
            Size = new Size(500, 500);

            // Captures the creating (UI) thread's context; CanClose and CloseApplicationForm use
            // it to run panel calls on that thread from any caller.
            creationContext = SynchronizationContext.Current;
            thread = Thread.CurrentThread;

            closing = false;
        }


        /// <summary>
        /// Setting the Embedded HMI if any
        /// </summary>
        /// <param name="hmi">The embedde HMI</param>
        public void SetEmbeddedHMI(HMIActiveX hmi)
        {
            embeddedHMI = hmi;
            // The form takes the panel's size only when the panel has child controls; otherwise it
            // keeps 500x500 and the panel is not added.
            if (embeddedHMI != null && embeddedHMI.Controls.Count != 0)
            {
                Size = embeddedHMI.Size;
                this.Controls.Add(hmi);
            }
        }


        /// <summary>
        /// Needs SetEmbeddedHMI to have set a panel first.
        /// </summary>
        private void PrepareToRelease(object o) { prepareToReleaseResult = embeddedHMI.PrepareToRelease(); }
        public bool CanClose()
        {
            Debug.WriteLine("ApplicationForm CanClose started ...");
            // Send blocks until PrepareToRelease has run on the UI thread, so the result read
            // below is current.
            creationContext.Send(PrepareToRelease, null);
            Debug.WriteLine("ApplicationForm CanClose ended ...");
            return prepareToReleaseResult;
        }

        public void CloseApplicationForm()
        {
            // The flag makes repeat requests do nothing, so Close is sent at most once.
            if (!closing)
            {
                closing = true;
                Debug.WriteLine("CloseApplicationForm started ... ");
                creationContext.Send(Close, null);
                Debug.WriteLine("CloseApplicationForm ended ... ");
            }
        }


        private void Close(object obj)
        {
            base.Close();
        }


       /// <summary>
       /// Releases the resources used by the Form.
       /// </summary>
       /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }



        #region Windows Form Designer generated code

        /// <summary>
        /// This method generated automaticly is required for Designer support 
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "ApplicationForm";
        }
        #endregion
    }
}
