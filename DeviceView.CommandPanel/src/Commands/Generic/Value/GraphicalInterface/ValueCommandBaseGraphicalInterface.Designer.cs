using DeviceView.CommandPanel.Commands.Generic.GraphicalInterface;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DeviceView.CommandPanel.Commands.Generic.Value.GraphicalInterface
{
    public partial class ValueCommandBaseGraphicalInterface<CommandValueType>
    {
#region Components

        private Label minimumValueLabelControl;

        private Label maximumValueLabelControl;

        private Label valueLabelControl;

        private Label displayedMinimumValueControl;

        private Label displayedMaximumValueControl;

        private HScrollBar valueScrollBarControl;

        private VScrollBar displayedValueScrollBarControl;

        private TextBox displayedValueControl;

        /// <summary>Required designer variable.</summary>
        private System.ComponentModel.IContainer components = null;

#endregion

        /// <summary>Initializes a new instance of the ValueCommandBaseGraphicalInterface class.</summary>
        protected ValueCommandBaseGraphicalInterface()
        {
            this.SetDefaultAndCurrentSize(_ValueCommandDefaultWidth, _ValueCommandDefaultHeight);

            this.InitializeComponent();

            // Set the default original sender.

            this.OriginalSender = this;

            // Listen to the internal senders.

            this.internalSenderTool = new InternalSenderTool(this);

            this.internalSenderTool.RegisterInternalSender(this.ValueScrollBarControl);
            this.internalSenderTool.RegisterInternalSender(this.DisplayedValueScrollBarControl);
            this.internalSenderTool.RegisterInternalSender(this.DisplayedValueControl);             //Important mettre les valuesBar et SetTextArea avant pour pas filtrer les events que l'on veut.
        }

        /// <summary>Releases the unmanaged resources used by the ValueCommandBaseGraphicalInterface and optionally releases the managed resources.</summary>
        ~ValueCommandBaseGraphicalInterface()
        {
            this.internalSenderTool.UnregisterInternalSender();
        }

        /// <summary>Clean up any resources being used.</summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>Required method for Designer support - do not modify the contents of this method with the code editor.</summary>
        private void InitializeComponent()
        {
            this.minimumValueLabelControl = new System.Windows.Forms.Label();
            this.valueLabelControl = new System.Windows.Forms.Label();
            this.maximumValueLabelControl = new System.Windows.Forms.Label();
            this.displayedMinimumValueControl = new System.Windows.Forms.Label();
            this.displayedMaximumValueControl = new System.Windows.Forms.Label();
            this.valueScrollBarControl = new System.Windows.Forms.HScrollBar();
            this.displayedValueControl = new System.Windows.Forms.TextBox();
            this.displayedValueScrollBarControl = new System.Windows.Forms.VScrollBar();
            this.SuspendLayout();
            // 
            // ControlsPanel
            // 
            this.ControlsPanel.Controls.Add(this.valueScrollBarControl);
            this.ControlsPanel.Controls.Add(this.displayedMaximumValueControl);
            this.ControlsPanel.Controls.Add(this.displayedMinimumValueControl);
            this.ControlsPanel.Controls.Add(this.displayedValueControl);
            this.ControlsPanel.Controls.Add(this.displayedValueScrollBarControl);
            this.ControlsPanel.Controls.Add(this.maximumValueLabelControl);
            this.ControlsPanel.Controls.Add(this.valueLabelControl);
            this.ControlsPanel.Controls.Add(this.minimumValueLabelControl);
            // 
            // minimumValueLabelControl
            // 
            this.minimumValueLabelControl.Location = new System.Drawing.Point(4, 6);
            this.minimumValueLabelControl.Name = "minimumValueLabelControl";
            this.minimumValueLabelControl.Size = new System.Drawing.Size(53, 13);
            this.minimumValueLabelControl.TabIndex = 0;
            this.minimumValueLabelControl.Text = "minimumValueLabelControl";
            this.minimumValueLabelControl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // valueLabelControl
            // 
            this.valueLabelControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.valueLabelControl.Location = new System.Drawing.Point(63, 6);
            this.valueLabelControl.Name = "valueLabelControl";
            this.valueLabelControl.Size = new System.Drawing.Size(90, 13);
            this.valueLabelControl.TabIndex = 1;
            this.valueLabelControl.Text = "valueLabelControl";
            this.valueLabelControl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // maximumValueLabelControl
            // 
            this.maximumValueLabelControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.maximumValueLabelControl.Location = new System.Drawing.Point(159, 6);
            this.maximumValueLabelControl.Name = "maximumValueLabelControl";
            this.maximumValueLabelControl.Size = new System.Drawing.Size(53, 13);
            this.maximumValueLabelControl.TabIndex = 2;
            this.maximumValueLabelControl.Text = "maximumValueLabelControl";
            this.maximumValueLabelControl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // displayedMinimumValueControl
            // 
            this.displayedMinimumValueControl.Location = new System.Drawing.Point(3, 31);
            this.displayedMinimumValueControl.Name = "displayedMinimumValueControl";
            this.displayedMinimumValueControl.Size = new System.Drawing.Size(53, 13);
            this.displayedMinimumValueControl.TabIndex = 4;
            this.displayedMinimumValueControl.Text = "displayedMinimumValueControl";
            this.displayedMinimumValueControl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // displayedMaximumValueControl
            // 
            this.displayedMaximumValueControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.displayedMaximumValueControl.Location = new System.Drawing.Point(159, 31);
            this.displayedMaximumValueControl.Name = "displayedMaximumValueControl";
            this.displayedMaximumValueControl.Size = new System.Drawing.Size(53, 13);
            this.displayedMaximumValueControl.TabIndex = 5;
            this.displayedMaximumValueControl.Text = "displayedMaximumValueControl";
            this.displayedMaximumValueControl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // valueScrollBarControl
            // 
            this.valueScrollBarControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.valueScrollBarControl.Location = new System.Drawing.Point(4, 57);
            this.valueScrollBarControl.Name = "valueScrollBarControl";
            this.valueScrollBarControl.Size = new System.Drawing.Size(208, 15);
            this.valueScrollBarControl.TabIndex = 6;
            this.valueScrollBarControl.ValueChanged += new System.EventHandler(this.valueScrollBarControl_ValueChanged);
            // 
            // displayedValueControl
            // 
            this.displayedValueControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.displayedValueControl.Location = new System.Drawing.Point(63, 28);
            this.displayedValueControl.Name = "displayedValueControl";
            this.displayedValueControl.Size = new System.Drawing.Size(79, 20);
            this.displayedValueControl.TabIndex = 7;
            this.displayedValueControl.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.displayedValueControl.TextChanged += new System.EventHandler(this.displayedValueControl_TextChanged);
            this.displayedValueControl.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.displayedValueControl_KeyPress);
            this.displayedValueControl.LostFocus += new System.EventHandler(this.displayedValueControl_TextValidated);
            // 
            // displayedValueScrollBarControl
            // 
            this.displayedValueScrollBarControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.displayedValueScrollBarControl.Location = new System.Drawing.Point(143, 28);
            this.displayedValueScrollBarControl.Name = "displayedValueScrollBarControl";
            this.displayedValueScrollBarControl.Size = new System.Drawing.Size(10, 20);
            this.displayedValueScrollBarControl.TabIndex = 8;
            this.displayedValueScrollBarControl.ValueChanged += new System.EventHandler(this.displayedValueScrollBarControl_ValueChanged);
            // 
            // ValueCommandBaseGraphicalInterface
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "ValueCommandBaseGraphicalInterface";
            this.Size = new System.Drawing.Size(_ValueCommandDefaultWidth, _ValueCommandDefaultHeight);
            this.ResumeLayout(false);

        }

        #endregion
        bool ICommandBaseGraphicalInterface.Enabled { get => this.Enabled; set => this.Enabled = value; }
        bool ICommandBaseGraphicalInterface.Visible { get => this.Visible; set => this.Visible = value; }
    }
}
