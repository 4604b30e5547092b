/*
 * Shows a device's fault status in a zone built from a title bar with a status light and a text
 * label. When the zone registers its states, it resolves three device paths to State objects and
 * hooks change handlers to them: two fault label states feed the label text, and the fault flag
 * picks the light image. Both handlers re-post themselves with BeginInvoke when called off the UI
 * thread, so the controls are touched only on the UI thread. DestroyLayout removes the same
 * handlers, and the zone writes no commands.
 */
using DeviceView.ControlPanel.Common;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DeviceView.ControlPanel.ATVZones
{
    /// <summary>
    /// Read-only zone: it only reflects device states and has no button or other control that sends
    /// anything back to the device.
    /// </summary>
    public class ATVFaultZone : BaseZone.ZoneBase
    {
        #region Private Fields

        /// <summary>
        /// Null when its path did not resolve during registration; the text handler checks for this
        /// before reading the value.
        /// </summary>
        private State faultLabel;
        private State mainFaultLabel;
        /// <summary>
        /// NotifyIsInFaultStateChanged reads this without a null check, so it relies on its handler
        /// being attached only after the path resolved.
        /// </summary>
        private State isInFault;

        #endregion


        #region Constructor / Destructor

        /// <summary>
        /// Unlike the autotune zone, this constructor does not call EnabledZone(false).
        /// </summary>
        public ATVFaultZone()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unlike the autotune zone this does not call base.DestroyLayout.
        /// </summary>
        public override void DestroyLayout()
        {
            // Only the paths that resolved during registration have a handler to remove.
            if (faultLabel != null) faultLabel.stateChanged -= NotifyCurrentFaultStateChanged;
            if (mainFaultLabel != null) mainFaultLabel.stateChanged -= NotifyCurrentFaultStateChanged;
            if (isInFault != null) isInFault.stateChanged -= NotifyIsInFaultStateChanged;
        }

        #endregion


        protected override List<State> StatesPathToRegister()
        {

            // Only states whose path resolved are added, so the returned list may be empty but is
            // never null.
            List<State> result = new List<State>();

            // Current fault label; it shares its change handler with the main fault label below,
            // so either change rebuilds the whole text.
            this.faultLabel = this.RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_CurrentFaultLabel|ATB#command.label");

            if (this.faultLabel != null)
            {
                this.faultLabel.stateChanged += NotifyCurrentFaultStateChanged;
                result.Add(this.faultLabel);
            }

            this.mainFaultLabel = this.RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_FaultLabel|ATB#command.label");

            if (this.mainFaultLabel != null)
            {
                this.mainFaultLabel.stateChanged += NotifyCurrentFaultStateChanged;
                result.Add(this.mainFaultLabel);
            }

            // Reuses the autotune zone's fault path so both zones react to the same device state.
            this.isInFault = this.RetreiveStateFromPath(ATVAutotuneZone.STATE_IN_FAULT);

            if (this.isInFault != null)
            {
                this.isInFault.stateChanged += NotifyIsInFaultStateChanged;
                result.Add(this.isInFault);
            }


            return result;
        }

        protected override List<Command> CommandsPathToRegister()
        {
            // This zone writes nothing, so it registers no commands.
            return null;
        }

        public override void Initialize()
        {
        }


        /// <summary>
        /// Shared by both notification handlers to re-post themselves onto the UI thread.
        /// </summary>
        private delegate void NotifyIsInFaultStateChangedDelegate(object sender);

        /// <summary>
        /// Notification method invoked each time the Current Fault state is changed into the Device.
        /// </summary>
        /// <param name="sender"></param>
        public void NotifyCurrentFaultStateChanged(object sender)
        {
            if (InvokeRequired)
            {
                // The call is re-posted with the same sender, and both label values are read only
                // when it runs on the UI thread, so it shows the latest values rather than those
                // at event time.
                BeginInvoke(new NotifyIsInFaultStateChangedDelegate(NotifyCurrentFaultStateChanged), sender);
                return;
            }
            // Text is "<main> : <current>"; a null value concatenates as empty, e.g. main
            // "Overcurrent" and current null gives "Overcurrent : ". An unresolved field is treated
            // as a null value, since either state's change triggers this.
            this.textLabel.Text = (this.mainFaultLabel != null ? this.mainFaultLabel.value : null) + " : " + (this.faultLabel != null ? this.faultLabel.value : null);
        }

        public void NotifyIsInFaultStateChanged(object sender)
        {
            if (InvokeRequired)
            {
                // Returning right after posting keeps the image update from also running on the
                // calling thread.
                BeginInvoke(new NotifyIsInFaultStateChangedDelegate(NotifyIsInFaultStateChanged), sender);
                return;
            }
            // Orange only for the exact string "True"; any other value, including null, shows
            // green.
            this.titlePictureBox.Image = (this.isInFault.value == true.ToString()) ? Properties.Resources.OrangeLight : Properties.Resources.GreenLight;
        }

        #region Ressources

        /// <summary>
        /// The designer container is disposed only on an explicit dispose, and the base is always
        /// called afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ATVFaultZone));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.controlsPanel = new System.Windows.Forms.Panel();
            this.textPanel = new System.Windows.Forms.Panel();
            this.textLabel = new System.Windows.Forms.Label();
            this.tableLayoutPanelTitleBar = new System.Windows.Forms.TableLayoutPanel();
            this.titleLabel = new System.Windows.Forms.Label();
            this.titlePicturePanel = new System.Windows.Forms.Panel();
            this.titlePictureBox = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel.SuspendLayout();
            this.controlsPanel.SuspendLayout();
            this.textPanel.SuspendLayout();
            this.tableLayoutPanelTitleBar.SuspendLayout();
            this.titlePicturePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.titlePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Controls.Add(this.controlsPanel, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.tableLayoutPanelTitleBar, 0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // controlsPanel
            // 
            this.controlsPanel.Controls.Add(this.textPanel);
            resources.ApplyResources(this.controlsPanel, "controlsPanel");
            this.controlsPanel.Name = "controlsPanel";
            // 
            // textPanel
            // 
            this.textPanel.Controls.Add(this.textLabel);
            resources.ApplyResources(this.textPanel, "textPanel");
            this.textPanel.Name = "textPanel";
            // 
            // textLabel
            // 
            resources.ApplyResources(this.textLabel, "textLabel");
            this.textLabel.Name = "textLabel";
            // 
            // tableLayoutPanelTitleBar
            // 
            resources.ApplyResources(this.tableLayoutPanelTitleBar, "tableLayoutPanelTitleBar");
            this.tableLayoutPanelTitleBar.Controls.Add(this.titleLabel, 1, 0);
            this.tableLayoutPanelTitleBar.Controls.Add(this.titlePicturePanel, 0, 0);
            this.tableLayoutPanelTitleBar.Name = "tableLayoutPanelTitleBar";
            // 
            // titleLabel
            // 
            resources.ApplyResources(this.titleLabel, "titleLabel");
            this.titleLabel.Name = "titleLabel";
            // 
            // titlePicturePanel
            // 
            this.titlePicturePanel.Controls.Add(this.titlePictureBox);
            resources.ApplyResources(this.titlePicturePanel, "titlePicturePanel");
            this.titlePicturePanel.Name = "titlePicturePanel";
            // 
            // titlePictureBox
            // 
            resources.ApplyResources(this.titlePictureBox, "titlePictureBox");
            this.titlePictureBox.Name = "titlePictureBox";
            this.titlePictureBox.TabStop = false;
            // 
            // ATVFaultZone
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "ATVFaultZone";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.tableLayoutPanel.ResumeLayout(false);
            this.controlsPanel.ResumeLayout(false);
            this.textPanel.ResumeLayout(false);
            this.tableLayoutPanelTitleBar.ResumeLayout(false);
            this.titlePicturePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.titlePictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Stays null unless the designer adds components, in which case Dispose has nothing extra
        /// to release.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Panel controlsPanel;
        private Label titleLabel;
        private TableLayoutPanel tableLayoutPanelTitleBar;
        private PictureBox titlePictureBox;
        private Panel titlePicturePanel;
        private TableLayoutPanel tableLayoutPanel;
        private Panel textPanel;
        private Label textLabel;

        #endregion

    }

}
