namespace CommonDomain.WizardManager.HMI
{
    public partial class WizardControl
    {
        private Syncfusion.Windows.Forms.Tools.WizardControl syncFusionWizardControl;
        private System.Windows.Forms.PictureBox pictureBox1;
        private Syncfusion.Windows.Forms.Tools.GradientPanel gradientPanel1;
        private PageSequenceControl pageSequenceControl1;
        private GUILibrary.Controls.WindowsForms.PSLabel psLabelTitle;
        private GUILibrary.Controls.WindowsForms.PSLabel psLabelDescription;
        private Syncfusion.Windows.Forms.Tools.WizardContainer wizardContainer1;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.syncFusionWizardControl = new Syncfusion.Windows.Forms.Tools.WizardControl();
            this.gradientPanel1 = new Syncfusion.Windows.Forms.Tools.GradientPanel();
            this.psLabelDescription = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.psLabelTitle = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.pageSequenceControl1 = new PageSequenceControl(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.wizardContainer1 = new Syncfusion.Windows.Forms.Tools.WizardContainer();
            ((System.ComponentModel.ISupportInitialize)(this.syncFusionWizardControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.syncFusionWizardControl.GridBagLayout)).BeginInit();
            this.syncFusionWizardControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gradientPanel1)).BeginInit();
            this.gradientPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // syncFusionWizardControl
            // 
            this.syncFusionWizardControl.BackButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.syncFusionWizardControl.BackButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2003;
            this.syncFusionWizardControl.BackButton.Location = new System.Drawing.Point(482, 572);
            this.syncFusionWizardControl.BackButton.Name = "backButton";
            this.syncFusionWizardControl.BackButton.Text = "<< Back";
            this.syncFusionWizardControl.BackButton.Click += new System.EventHandler(this.syncFusionWizardControl_BackButton_Click);
            this.syncFusionWizardControl.Banner = null;
            this.syncFusionWizardControl.BannerPanel = this.gradientPanel1;
            this.syncFusionWizardControl.CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.syncFusionWizardControl.CancelButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2003;
            this.syncFusionWizardControl.CancelButton.Location = new System.Drawing.Point(402, 572);
            this.syncFusionWizardControl.CancelButton.Name = "cancelButton";
            this.syncFusionWizardControl.CancelButton.Text = "Cancel";
            this.syncFusionWizardControl.CancelButton.Click += new System.EventHandler(this.syncFusionWizardControl_CancelButton_Click);
            this.syncFusionWizardControl.Controls.Add(this.wizardContainer1);
            this.syncFusionWizardControl.Controls.Add(this.gradientPanel1);
            this.syncFusionWizardControl.Description = null;
            this.syncFusionWizardControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.syncFusionWizardControl.FinishButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.syncFusionWizardControl.FinishButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2003;
            this.syncFusionWizardControl.FinishButton.Location = new System.Drawing.Point(637, 572);
            this.syncFusionWizardControl.FinishButton.Name = "finishButton";
            this.syncFusionWizardControl.FinishButton.Text = "Finish";
            this.syncFusionWizardControl.FinishButton.Click += new System.EventHandler(this.syncFusionWizardControl_FinishButton_Click);
            this.syncFusionWizardControl.GridBagLayout.ContainerControl = this.syncFusionWizardControl;
            this.syncFusionWizardControl.HelpButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2003;
            this.syncFusionWizardControl.HelpButton.Location = new System.Drawing.Point(717, 572);
            this.syncFusionWizardControl.HelpButton.Name = "helpButton";
            this.syncFusionWizardControl.HelpButton.Text = "Help";
            this.syncFusionWizardControl.HelpButton.Click += new System.EventHandler(this.syncFusionWizardControl_HelpButton_Click);
            this.syncFusionWizardControl.Location = new System.Drawing.Point(0, 0);
            this.syncFusionWizardControl.Name = "syncFusionWizardControl";
            this.syncFusionWizardControl.NextButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.syncFusionWizardControl.NextButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2003;
            this.syncFusionWizardControl.NextButton.Location = new System.Drawing.Point(557, 572);
            this.syncFusionWizardControl.NextButton.Name = "nextButton";
            this.syncFusionWizardControl.NextButton.Text = "Next >>";
            this.syncFusionWizardControl.NextButton.Click += new System.EventHandler(this.syncFusionWizardControl_NextButton_Click);
            this.syncFusionWizardControl.SelectedWizardPage = null;
            this.syncFusionWizardControl.Size = new System.Drawing.Size(797, 600);
            this.syncFusionWizardControl.TabIndex = 0;
            this.syncFusionWizardControl.Title = null;
            this.syncFusionWizardControl.WizardPageContainer = this.wizardContainer1;
            this.syncFusionWizardControl.WizardPages = new Syncfusion.Windows.Forms.Tools.WizardControlPage[0];
            this.syncFusionWizardControl.BeforeBack += new System.ComponentModel.CancelEventHandler(this.syncFusionWizardControl_BeforeBack);
            this.syncFusionWizardControl.BeforeNext += new System.ComponentModel.CancelEventHandler(this.syncFusionWizardControl_BeforeNext);
            this.syncFusionWizardControl.BeforeFinish += new System.ComponentModel.CancelEventHandler(this.syncFusionWizardControl_BeforeFinish);
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.AutoSize = true;
            this.gradientPanel1.BorderColor = System.Drawing.Color.Black;
            this.gradientPanel1.Controls.Add(this.psLabelDescription);
            this.gradientPanel1.Controls.Add(this.psLabelTitle);
            this.gradientPanel1.Controls.Add(this.pageSequenceControl1);
            this.gradientPanel1.Controls.Add(this.pictureBox1);
            this.gradientPanel1.Location = new System.Drawing.Point(0, 0);
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.Size = new System.Drawing.Size(797, 96);
            this.gradientPanel1.TabIndex = 12;
            // 
            // psLabelDescription
            // 
            this.psLabelDescription.Location = new System.Drawing.Point(17, 21);
            this.psLabelDescription.Name = "psLabelDescription";
            this.psLabelDescription.PropertyObjectType = null;
            this.psLabelDescription.PSText.AttributeName = "";
            this.psLabelDescription.PSText.AttributeType = "";
            this.psLabelDescription.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.psLabelDescription.Size = new System.Drawing.Size(210, 15);
            this.psLabelDescription.TabIndex = 5;
            this.psLabelDescription.Text = "This is the description of the Wizard Page.";
            this.psLabelDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // psLabelTitle
            // 
            this.psLabelTitle.AutoSize = true;
            this.psLabelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.psLabelTitle.Location = new System.Drawing.Point(3, 3);
            this.psLabelTitle.Name = "psLabelTitle";
            this.psLabelTitle.PropertyObjectType = null;
            this.psLabelTitle.PSText.AttributeName = "";
            this.psLabelTitle.PSText.AttributeType = "";
            this.psLabelTitle.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.psLabelTitle.Size = new System.Drawing.Size(208, 13);
            this.psLabelTitle.TabIndex = 4;
            this.psLabelTitle.Text = "This is the title of the Wizard Page.";
            // 
            // pageSequenceControl1
            // 
            this.pageSequenceControl1.Location = new System.Drawing.Point(4, 40);
            this.pageSequenceControl1.Name = "pageSequenceControl1";
            this.pageSequenceControl1.Size = new System.Drawing.Size(706, 49);
            this.pageSequenceControl1.TabIndex = 3;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox1.Location = new System.Drawing.Point(729, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(61, 61);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // wizardContainer1
            // 
            this.wizardContainer1.Location = new System.Drawing.Point(0, 96);
            this.wizardContainer1.Name = "wizardContainer1";
            this.wizardContainer1.Size = new System.Drawing.Size(797, 463);
            this.wizardContainer1.TabIndex = 1;
            // 
            // WizardControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.syncFusionWizardControl);
            this.Name = "WizardControl";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.Size = new System.Drawing.Size(797, 600);
            ((System.ComponentModel.ISupportInitialize)(this.syncFusionWizardControl.GridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.syncFusionWizardControl)).EndInit();
            this.syncFusionWizardControl.ResumeLayout(false);
            this.syncFusionWizardControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gradientPanel1)).EndInit();
            this.gradientPanel1.ResumeLayout(false);
            this.gradientPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
